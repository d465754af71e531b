namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    /// <summary>
    /// The NTAG menu presenter, as IModuleNtagi2cMenuView receives it.
    /// </summary>
    public interface IModuleNtagi2cMenuPresenterModel
    {
    }
}
