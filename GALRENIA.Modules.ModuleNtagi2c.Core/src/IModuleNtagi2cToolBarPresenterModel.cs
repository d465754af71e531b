namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    /// <summary>
    /// The NTAG toolbar presenter, as IModuleNtagi2cToolBarView receives it.
    /// </summary>
    public interface IModuleNtagi2cToolBarPresenterModel
    {
    }
}
