/*
 * Declares the toolbar view contract, which has a write-only model property.
 */
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleRwd.Core
{
    public interface IModuleRwdToolBarView
    {
        IModuleRwdToolBarPresenterModel Model { set; }       
    }
}
