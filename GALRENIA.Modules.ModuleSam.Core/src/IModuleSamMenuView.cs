namespace GALRENIA.Modules.ModuleSam.Core
{
    /// <summary>
    /// The SAM menu view, as the SAM menu presenter sees it.
    /// </summary>
    public interface IModuleSamMenuView
    {
        /// <summary>
        /// Set-only: the view receives its presenter model from outside and exposes no getter.
        /// </summary>
        IModuleSamMenuPresenterModel Model { set; }
    }
}
