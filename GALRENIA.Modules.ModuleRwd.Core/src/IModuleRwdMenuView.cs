/*
 * Declares the menu view contract, whose model can be assigned but never read back.
 */
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleRwd.Core
{
    public interface IModuleRwdMenuView
    {
        IModuleRwdMenuPresenterModel Model { set; }
    }
}
