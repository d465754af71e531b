namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    public interface IModuleISOlayersMenuView
    {
        /// <summary>
        /// Set-only: the presenter hands the view its model.
        /// </summary>
        IModuleISOlayersMenuPresenterModel Model { set; }
    }
}
