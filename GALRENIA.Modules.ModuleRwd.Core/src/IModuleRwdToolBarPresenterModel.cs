namespace GALRENIA.Modules.ModuleRwd.Core
{
    /// <summary>
    /// The reader toolbar presenter, as IModuleRwdToolBarView receives it.
    /// </summary>
    public interface IModuleRwdToolBarPresenterModel
    {
    }
}
