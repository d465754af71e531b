namespace GALRENIA.Modules.ModuleRwd.Core
{
    /// <summary>
    /// The reader menu presenter, as IModuleRwdMenuView receives it.
    /// </summary>
    public interface IModuleRwdMenuPresenterModel
    {
    }
}
