namespace GALRENIA.Modules.ModuleMfc.Core
{
    /// <summary>
    /// The MIFARE Classic page (command tree and document area); the presenter hands it its model.
    /// </summary>
    public interface IModuleMfcView
    {
        IModuleMfcPresenterModel Model { set; }
    }
}
