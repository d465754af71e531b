namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    /// <summary>
    /// Interface for TreeView
    /// </summary>
    public interface IDESFireCommandTreeViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the root item of the tree.
        /// </summary>
        ReadOnlyCollection<DESFireCommandViewModel> FirstCommand { get; }

        /// <summary>
        /// Gets or sets SearchText.
        /// </summary>
        string SearchText { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Gets SearchCommand.
        /// </summary>
        ICommand SearchCommand { get; }

        #endregion
    }
}
