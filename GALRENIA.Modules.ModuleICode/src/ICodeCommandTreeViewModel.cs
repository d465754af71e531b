/*
 * Shows the ICODE command tree under a single root and searches it by name. The search command
 * calls PerformSearch, which walks the matches lazily in depth-first order, one match per call,
 * expanding the match's parent and selecting it. SearchText resets the walk only when the text
 * actually changes. When the walk runs out it starts again from the first match, and a message box
 * reports a search that finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The ICODE command tree (ICodeCommandsDatabase) for the page's TreeView, with a search that
    /// selects the next entry whose name contains the search text.
    /// </summary>
    public class ICodeCommandTreeViewModel : IICodeCommandTreeViewModel
    {
        /// <summary>
        /// The TreeView binds to a collection, so the root is wrapped in a one-element list.
        /// </summary>
        readonly ReadOnlyCollection<ICodeCommandViewModel> m_firstCommand;
        readonly ICodeCommandViewModel m_rootCommand;
        readonly ICommand m_searchCommand;

        IEnumerator<ICodeCommandViewModel> m_matchingCommandsEnumerator;
        string m_searchText = String.Empty;

        public ICodeCommandTreeViewModel()
        {
            m_rootCommand = new ICodeCommandViewModel(ICodeCommandsDatabase.GetICodeCommands());
            m_firstCommand = new ReadOnlyCollection<ICodeCommandViewModel>(new ICodeCommandViewModel[] { m_rootCommand });
            m_searchCommand = new SearchICodeCommand(this);
        }

        public ReadOnlyCollection<ICodeCommandViewModel> FirstCommand
        {
            get { return m_firstCommand; }
        }

        public ICommand SearchCommand
        {
            get { return m_searchCommand; }
        }

        /// <summary>
        /// A new text restarts the search from the first match; the same text steps to the next.
        /// </summary>
        public string SearchText
        {
            get { return m_searchText; }
            set
            {
                // Setting the same text keeps the enumerator, so the next search carries on after
                // the last match.
                if (m_searchText == value)
                    return;
                m_searchText = value;
                m_matchingCommandsEnumerator = null;
            }
        }

        void PerformSearch()
        {
            // The enumerator is null after a text change and exhausted after the last match. Both
            // cases rebuild it from the top, so repeated searches wrap around.
            if (m_matchingCommandsEnumerator == null || !m_matchingCommandsEnumerator.MoveNext())
                VerifyMatchingCommandEnumerator();

            ICodeCommandViewModel command = m_matchingCommandsEnumerator.Current;
            // Covers the case where nothing matched, which VerifyMatchingCommandEnumerator has
            // already reported.
            if (command == null)
                return;
            // Only the direct parent is expanded.
            if (command.Parent != null)
                command.Parent.IsExpanded = true;
            command.IsSelected = true;
        }

        void VerifyMatchingCommandEnumerator()
        {
            m_matchingCommandsEnumerator = FindMatches(m_searchText, m_rootCommand).GetEnumerator();
            if (!m_matchingCommandsEnumerator.MoveNext())
                MessageBox.Show("No matching ICODE commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        IEnumerable<ICodeCommandViewModel> FindMatches(string searchText, ICodeCommandViewModel command)
        {
            // Pre-order: each node is yielded before its descendants, and the root itself can
            // match.
            if (command.NameContainsText(searchText))
                yield return command;
            foreach (ICodeCommandViewModel child in command.Children)
                foreach (ICodeCommandViewModel match in FindMatches(searchText, child))
                    yield return match;
        }

        /// <summary>
        /// Runs the search of the tree it belongs to.
        /// </summary>
        class SearchICodeCommand : ICommand
        {
            private readonly ICodeCommandTreeViewModel m_commandTree;

            public SearchICodeCommand(ICodeCommandTreeViewModel commandTree)
            {
                m_commandTree = commandTree;
            }

            public bool CanExecute(object param)
            {
                return true;
            }

            /// <summary>
            /// CanExecute is always true, so there is never a change to raise.
            /// </summary>
            event EventHandler ICommand.CanExecuteChanged { add { } remove { } }

            public void Execute(object param)
            {
                m_commandTree.PerformSearch();
            }
        }
    }
}
