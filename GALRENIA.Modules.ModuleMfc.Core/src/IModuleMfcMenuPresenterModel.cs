namespace GALRENIA.Modules.ModuleMfc.Core
{
    /// <summary>
    /// The MIFARE Classic menu presenter, as IModuleMfcMenuView receives it.
    /// </summary>
    public interface IModuleMfcMenuPresenterModel
    {
    }
}
