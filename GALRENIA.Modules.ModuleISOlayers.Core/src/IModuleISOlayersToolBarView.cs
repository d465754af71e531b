namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    public interface IModuleISOlayersToolBarView
    {
        /// <summary>
        /// Set-only: the presenter hands the view its model.
        /// </summary>
        IModuleISOlayersToolBarPresenterModel Model { set; }
    }
}
