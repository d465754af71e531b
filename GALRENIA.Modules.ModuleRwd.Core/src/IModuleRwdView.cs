/*
 * Declares the main module view contract, whose model can be set but not read.
 */
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleRwd.Core
{
    public interface IModuleRwdView
    {
        IModuleRwdPresenterModel Model { set; }
    }
}
