namespace GALRENIA.Modules.ModuleMfc.Core
{
    /// <summary>
    /// The MIFARE Classic page presenter, as IModuleMfcView receives it.
    /// </summary>
    public interface IModuleMfcPresenterModel
    {
    }
}
