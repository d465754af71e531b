namespace GALRENIA.Modules.ModuleMfc.Core
{
    /// <summary>
    /// The MIFARE Classic toolbar presenter, as IModuleMfcToolBarView receives it.
    /// </summary>
    public interface IModuleMfcToolBarPresenterModel
    {
    }
}
