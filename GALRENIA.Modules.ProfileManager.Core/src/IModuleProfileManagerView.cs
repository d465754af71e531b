/*
 * Contract for a view that is handed a model and can display the profile manager.
 */
namespace GALRENIA.Modules.ProfileManager.Core
{
    public interface IModuleProfileManagerView
    {
        /// <summary>
        /// Set-only, so callers can assign the model but never read it back.
        /// </summary>
        IModuleProfileMangerPresenterModel Model { set; }
        void ShowProfileManager();
    }
}
