namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// The MIFARE Plus toolbar; the toolbar presenter hands it its model.
    /// </summary>
    public interface IModuleMfpToolBarView
    {
        IModuleMfpToolBarPresenterModel Model { set; }
    }
}
