using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.ModuleISOlayers;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// The view-model for the Mfp Command tree
    /// </summary>
    public class MfpCommandTreeViewModel : IMfpCommandTreeViewModel
    {
        #region Fields

        /// <summary>
        /// Read-only collection of MfpCommandViewModel
        /// </summary>
        private readonly ReadOnlyCollection<MfpCommandViewModel> m_firstCommand;

        /// <summary>
        /// MfpCommand
        /// </summary>
        private readonly MfpCommandViewModel m_rootCommand;

        /// <summary>
        /// ICommand
        /// </summary>
        private readonly ICommand m_searchCommand;

        /// <summary>
        /// Mfp Commands
        /// </summary>
        private IEnumerator<MfpCommandViewModel> m_matchingMfpCommandsEnumerator;

        /// <summary>
        /// Mfp Search Text
        /// </summary>
        private string m_searchText = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MfpCommandTreeViewModel()
        {
            // The tree is built once from the command database.
            this.m_rootCommand = new MfpCommandViewModel(MfpCommandsDatabase.GetMfpCommands());

            // The root is wrapped in a one-element collection so the tree binds to a list of
            // top-level items.
            this.m_firstCommand = new ReadOnlyCollection<MfpCommandViewModel>(
                new MfpCommandViewModel[] { this.m_rootCommand });

            this.m_searchCommand = new SearchMfpCommand(this);
        }

        #endregion

        #region FirstMfpCommand

        /// <summary>
        /// First Mfp Command
        /// </summary>
        public ReadOnlyCollection<MfpCommandViewModel> FirstCommand
        {
            get { return this.m_firstCommand; }
        }

        #endregion

        #region SearchCommand

        /// <summary>
        /// Search Mfp Command
        /// </summary>
        public ICommand SearchCommand
        {
            get { return this.m_searchCommand; }
        }

        #endregion

        #region SearchText

        /// <summary>
        /// Mfp Search Text
        /// </summary>
        public string SearchText
        {
            get { return this.m_searchText; }
            set
            {
                // Unchanged text keeps the enumerator, so the next search moves on to the next
                // match.
                if (this.m_searchText == value)
                    return;

                this.m_searchText = value;

                // New text drops the enumerator, so the next search starts again from the root.
                this.m_matchingMfpCommandsEnumerator = null;
            }
        }

        #endregion

        #region PerformSearch

        /// <summary>
        /// Performing Search for Mfp Commands
        /// </summary>
        private void PerformSearch()
        {
            // If this is the first search, create a new enumerator for the command matches.
            if (this.m_matchingMfpCommandsEnumerator == null ||
                !this.m_matchingMfpCommandsEnumerator.MoveNext())
            {
                // Also runs when the matches are used up, so the search wraps back to the first
                // match.
                this.VerifyMatchingMfpCommandEnumerator();
            }

            MfpCommandViewModel sfpCommand = this.m_matchingMfpCommandsEnumerator.Current;

            // Nothing to select when no command matched; the selection stays as it was.
            if (sfpCommand == null)
                return;

            // This ensures that the mfp command will be visible if a matching command is found.
            if (sfpCommand.Parent != null)
                sfpCommand.Parent.IsExpanded = true;

            sfpCommand.IsSelected = true;
        }

        #endregion

        #region VerifyMatchingMfpCommandEnumerator

        /// <summary>
        /// Verifyng Matches Mfp Commands
        /// </summary>
        private void VerifyMatchingMfpCommandEnumerator()
        {
            // "Data Processing" is searched as "Security Level 1"
            if (m_searchText.Equals("Data Processing", StringComparison.InvariantCultureIgnoreCase))
            {
                // The alias overwrites the stored text, so SearchText reads "Security Level 1"
                // afterwards. The comparison ignores case.
                m_searchText = "Security Level 1";
            }

            // Lazy depth-first order: each node comes before its children, and children follow
            // list order.
            IEnumerable<MfpCommandViewModel> matches = this.FindMatches(this.m_searchText, this.m_rootCommand);
            this.m_matchingMfpCommandsEnumerator = matches.GetEnumerator();

            // Inform the user if nothing matches.
            if (!this.m_matchingMfpCommandsEnumerator.MoveNext())
            {
                // Shown on every search while nothing matches, including each wrap-around.
                MessageBox.Show("No matching Mfp-Commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        #endregion

        #region FindMatches

        /// <summary>
        /// Finding all Mfp Command matches
        /// </summary>
        /// <param name="searchText">Search Word</param>
        /// <param name="mfpCommand">MfpCommand instance</param>
        /// <returns>List of matches</returns>
        private IEnumerable<MfpCommandViewModel> FindMatches(string searchText, MfpCommandViewModel mfpCommand)
        {
            // The root itself can be a match.
            if (mfpCommand.NameEquallsText(searchText))
            {
                yield return mfpCommand;
            }

            foreach (MfpCommandViewModel child in mfpCommand.Children)
            {
                foreach (MfpCommandViewModel match in this.FindMatches(searchText, child))
                {
                    yield return match;
                }
            }
        }
        #endregion


        #region SearchMfpCommand

        /// <summary>
        /// A command that executes a search
        /// </summary>
        private class SearchMfpCommand : ICommand
        {
            #region Fields

            /// <summary>
            /// Mfp Commands
            /// </summary>
            private readonly MfpCommandTreeViewModel m_commandTree;

            #endregion

            #region Constructor

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="commandTree">instance of MfpCommandTreeViewModel</param>
            public SearchMfpCommand(MfpCommandTreeViewModel commandTree)
            {
                this.m_commandTree = commandTree;
            }

            #endregion

            #region ICommand Members

            /// <summary>
            /// Whether the search can run
            /// </summary>
            /// <param name="param">unused</param>
            /// <returns>always true</returns>
            public bool CanExecute(object param)
            {
                // Search is always enabled, so CanExecuteChanged is never raised and its accessors
                // are empty.
                return true;
            }

            /// <summary>
            /// Event
            /// </summary>
            event EventHandler ICommand.CanExecuteChanged
            {
                add { }
                remove { }
            }

            /// <summary>
            /// Performs the search
            /// </summary>
            /// <param name="param">unused</param>
            public void Execute(object param)
            {
                this.m_commandTree.PerformSearch();
            }
            #endregion
        }

        #endregion
    }
}
