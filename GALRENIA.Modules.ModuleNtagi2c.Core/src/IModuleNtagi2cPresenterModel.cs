namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    /// <summary>
    /// The NTAG page presenter, as IModuleNtagi2cView receives it.
    /// </summary>
    public interface IModuleNtagi2cPresenterModel
    {
    }
}
