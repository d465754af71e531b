namespace GALRENIA.Modules.ModuleSam.Core
{
    /// <summary>
    /// The SAM toolbar view, as the SAM toolbar presenter sees it.
    /// </summary>
    public interface IModuleSamToolBarView
    {
        /// <summary>
        /// Set-only: the view receives its presenter model from outside and exposes no getter.
        /// </summary>
        IModuleSamToolBarPresenterModel Model { set; }
    }
}
