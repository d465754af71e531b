/*
 * Toolbar view contract whose set-only Model cannot be read back through this interface.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public interface IModuleNtagi2cToolBarView
    {
        IModuleNtagi2cToolBarPresenterModel Model { set; }
    }
}
