/*
 * Main view contract whose set-only Model cannot be read back through this interface.
 */
namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public interface IModuleNtagi2cView
	{
        IModuleNtagi2cPresenterModel Model { set;}
	}
}
