namespace GALRENIA.Modules.ModuleMfp.Core
{
    /// <summary>
    /// The MIFARE Plus toolbar presenter, as IModuleMfpToolBarView receives it.
    /// </summary>
    public interface IModuleMfpToolBarPresenterModel
    {
    }
}
