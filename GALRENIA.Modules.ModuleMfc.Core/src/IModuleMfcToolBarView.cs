namespace GALRENIA.Modules.ModuleMfc.Core
{
    /// <summary>
    /// The MIFARE Classic toolbar; the toolbar presenter hands it its model.
    /// </summary>
    public interface IModuleMfcToolBarView
    {
        IModuleMfcToolBarPresenterModel Model { set; }
    }
}
