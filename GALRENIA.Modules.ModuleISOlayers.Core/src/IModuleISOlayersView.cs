namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    public interface IModuleISOlayersView
    {
        /// <summary>
        /// Set-only: the presenter hands the view its model.
        /// </summary>
        IModuleISOlayersPresenterModel Model { set; }
    }
}
