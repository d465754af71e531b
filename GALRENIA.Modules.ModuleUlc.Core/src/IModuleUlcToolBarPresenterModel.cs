namespace GALRENIA.Modules.ModuleUlc.Core
{
    /// <summary>
    /// The Ultralight toolbar presenter, as IModuleUlcToolBarView receives it.
    /// </summary>
    public interface IModuleUlcToolBarPresenterModel
    {
    }
}
