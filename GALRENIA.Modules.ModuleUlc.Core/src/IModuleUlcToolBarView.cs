namespace GALRENIA.Modules.ModuleUlc.Core
{
    public interface IModuleUlcToolBarView
    {
        /// <summary>
        /// Set-only: the presenter hands the view its model.
        /// </summary>
        IModuleUlcToolBarPresenterModel Model { set; }
    }
}
