namespace GALRENIA.Modules.ModuleUlc.Core
{
    public interface IModuleUlcView
    {
        /// <summary>
        /// Set-only: the presenter hands the view its model.
        /// </summary>
        IModuleUlcPresenterModel Model { set; }
    }
}
