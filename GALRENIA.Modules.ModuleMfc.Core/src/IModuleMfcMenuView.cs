namespace GALRENIA.Modules.ModuleMfc.Core
{
    /// <summary>
    /// The MIFARE Classic menu; the menu presenter hands it its model.
    /// </summary>
    public interface IModuleMfcMenuView
    {
        IModuleMfcMenuPresenterModel Model { set; }
    }
}
