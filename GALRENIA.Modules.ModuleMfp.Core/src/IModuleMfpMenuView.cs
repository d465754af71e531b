namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// The MIFARE Plus menu; the menu presenter hands it its model.
    /// </summary>
    public interface IModuleMfpMenuView
    {
        IModuleMfpMenuPresenterModel Model { set; }
    }
}
