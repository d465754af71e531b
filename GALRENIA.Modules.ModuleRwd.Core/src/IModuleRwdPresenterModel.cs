namespace GALRENIA.Modules.ModuleRwd.Core
{
    /// <summary>
    /// The reader page presenter, as IModuleRwdView receives it.
    /// </summary>
    public interface IModuleRwdPresenterModel
    {
    }
}
