namespace GALRENIA.Modules.ModuleSam.Core
{
    /// <summary>
    /// The SAM page view, as the SAM page presenter sees it.
    /// </summary>
    public interface IModuleSamView
    {
        /// <summary>
        /// Set-only: the view receives its presenter model from outside and exposes no getter.
        /// </summary>
        IModuleSamPresenterModel Model { set; }
    }
}
