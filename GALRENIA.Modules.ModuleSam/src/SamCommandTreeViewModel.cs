/*
 * Tree view model over the SAM command hierarchy returned by SamCommandsDatabase. It offers a text
 * search that steps through matches one per execution. SearchText stores the query and clears the
 * match enumerator. Each run of SearchCommand calls PerformSearch, which advances that enumerator.
 * When the enumerator is missing or exhausted, it restarts from the root, so repeated searches
 * cycle through every match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace GALRENIA.Modules.ModuleSam
{
    public class SamCommandTreeViewModel : ISamCommandTreeViewModel
    {
        #region Fields

        readonly ReadOnlyCollection<SamCommandViewModel> m_firstCommand;
        readonly SamCommandViewModel m_rootCommand;
        readonly System.Windows.Input.ICommand m_searchCommand;
        /// <summary>
        /// Lazily created search position. A null value means the next search must start over from
        /// the root.
        /// </summary>
        IEnumerator<SamCommandViewModel> m_matchingSamCommandsEnumerator;
        string m_searchText = String.Empty;

        #endregion // Fields

        #region Constructor

        public SamCommandTreeViewModel()
        {
            m_rootCommand = new SamCommandViewModel(SamCommandsDatabase.GetSamCommands());
            // A single-item collection holding only the root, so the root is the sole top-level
            // entry.
            m_firstCommand = new ReadOnlyCollection<SamCommandViewModel>(
                new SamCommandViewModel[]
                    {
                      m_rootCommand
                });

            m_searchCommand = new SearchSamCommand(this);
        }

        #endregion // Constructor

        #region Properties

        public ReadOnlyCollection<SamCommandViewModel> FirstCommand
        {
            get { return m_firstCommand; }
        }

        public System.Windows.Input.ICommand SearchCommand
        {
            get { return m_searchCommand; }
        }

        public string SearchText
        {
            get { return m_searchText; }
            set
            {
                if (m_searchText == value)
                    return;

                m_searchText = value;

                // Resetting the enumerator makes the next search use the new text from the
                // beginning. Setting the same text keeps the current position.
                m_matchingSamCommandsEnumerator = null;
            }
        }

        #endregion // Properties

        #region Search Logic

        void PerformSearch()
        {
            // A restart happens on the first search, after the text changes, and after the last
            // match, which wraps the search around.
            if ( m_matchingSamCommandsEnumerator == null || !m_matchingSamCommandsEnumerator.MoveNext() )
                VerifyMatchingSamCommandEnumerator();

            SamCommandViewModel samCommand = m_matchingSamCommandsEnumerator.Current;
            // Guards the case where the restarted search yields no command, so nothing is
            // selected.
            if (samCommand == null)
                return;

            // Only the direct parent is expanded; higher ancestors are left as they are.
            if( samCommand.Parent != null )
                samCommand.Parent.IsExpanded = true;

            samCommand.IsSelected = true;
        }

        void VerifyMatchingSamCommandEnumerator()
        {
            IEnumerable<SamCommandViewModel> matches = FindMatches(m_searchText, m_rootCommand);
            m_matchingSamCommandsEnumerator = matches.GetEnumerator();

            // Positions on the first match at once, so PerformSearch can read Current without
            // another MoveNext.
            if (!m_matchingSamCommandsEnumerator.MoveNext())
                MessageBox.Show("No matching Sam-Commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Lazy depth-first walk that yields a node before its children. For a root A with children
        /// B and C, the order is A, then B's subtree, then C's subtree.
        /// </summary>
        IEnumerable<SamCommandViewModel> FindMatches(string searchText, SamCommandViewModel samCommand)
        {
            if (samCommand.NameContainsText(searchText))
                yield return samCommand;

            foreach (SamCommandViewModel child in samCommand.Children)
                foreach (SamCommandViewModel match in FindMatches(searchText, child))
                    yield return match;
        }

        #endregion // Search Logic

        #region SearchSamCommand [nested class]

        class SearchSamCommand : System.Windows.Input.ICommand
        {
            readonly SamCommandTreeViewModel m_commandTree;

            public SearchSamCommand(SamCommandTreeViewModel commandTree)
            {
                m_commandTree = commandTree;
            }

            public bool CanExecute(object param)
            {
                return true;
            }

            /// <summary>
            /// Subscriptions are ignored because CanExecute always returns true, so there is never
            /// a change to report.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public void Execute(object param)
            {
                m_commandTree.PerformSearch();
            }
        }

        #endregion // SearchSamCommand
    }
}
