/*
 * Backs a searchable tree of DESFire commands by wrapping the command set from
 * DESFireCommandsDatabase in one root DESFireCommandViewModel. The search command calls
 * PerformSearch, which steps through a lazily walked depth-first sequence of matching nodes. It
 * selects each match in turn and expands the match's parent. Changing SearchText drops that
 * sequence, and running past the last match restarts from the first.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;

    public class DESFireCommandTreeViewModel : IDESFireCommandTreeViewModel
    {
        #region Fields

        /// <summary>
        /// Holds only m_rootCommand, because a tree control binds to a collection of roots.
        /// </summary>
        private readonly ReadOnlyCollection<DESFireCommandViewModel> m_firstCommand;
        private readonly DESFireCommandViewModel m_rootCommand;
        private readonly ICommand m_searchCommand;
        private string m_searchText = string.Empty;
        /// <summary>
        /// Current position in the match sequence; null means the next search rebuilds it from
        /// m_searchText.
        /// </summary>
        private IEnumerator<DESFireCommandViewModel> m_matchingDESFireCommandsEnumerator;

        #endregion Fields

        #region Constructor

        public DESFireCommandTreeViewModel()
        {
            this.m_rootCommand = new DESFireCommandViewModel(DESFireCommandsDatabase.GetDESFireCommands());
            this.m_firstCommand = new ReadOnlyCollection<DESFireCommandViewModel>(new DESFireCommandViewModel[] { this.m_rootCommand });

            this.m_searchCommand = new SearchDESFireCommand(this);
        }

        #endregion Constructor

        #region Properties

        public ReadOnlyCollection<DESFireCommandViewModel> FirstCommand
        {
            get { return this.m_firstCommand; }
        }

        public ICommand SearchCommand
        {
            get { return this.m_searchCommand; }
        }

        public string SearchText
        {
            get { return this.m_searchText; }
            set
            {
                // An unchanged value keeps the enumerator, so searching the same text again
                // continues from the current match.
                if (this.m_searchText == value)
                {
                    return;
                }

                this.m_searchText = value;
                // Clearing the enumerator makes the next PerformSearch start over with the new
                // text.
                this.m_matchingDESFireCommandsEnumerator = null;
            }
        }

        #endregion

        #region Methods
        
        private void PerformSearch()
        {
            // Advances to the next match, rebuilding when none is left, which wraps the search.
            // Example: with three matches, searches one to three select them in order and the
            // fourth selects the first again.
            if (null == this.m_matchingDESFireCommandsEnumerator ||
                !this.m_matchingDESFireCommandsEnumerator.MoveNext())
            {
                this.VerifyMatchingRwdCommandEnumerator();
            }

            // If the rebuilt sequence yielded nothing, Current stays null and the message box has
            // already been shown.
            var desFireCommand = this.m_matchingDESFireCommandsEnumerator.Current;
            if (null == desFireCommand)
            {
                return;
            }

            // Only the direct parent is expanded; the root has no parent.
            if (null != desFireCommand.Parent)
            {
                desFireCommand.Parent.IsExpanded = true;
            }

            desFireCommand.IsSelected = true;
        }

        #region VerifyMatchingRwdCommandEnumerator

        private void VerifyMatchingRwdCommandEnumerator()
        {
            // FindMatches is lazy, so the tree is walked only as far as MoveNext asks.
            var matchingDESFireCommands = this.FindMatches(this.m_searchText, this.m_rootCommand);
            this.m_matchingDESFireCommandsEnumerator = matchingDESFireCommands.GetEnumerator();

            if (!this.m_matchingDESFireCommandsEnumerator.MoveNext())
            {
                MessageBox.Show("No matching Rwd-Commands were found.",
                                "Try Again",
                                MessageBoxButton.OK,
                                MessageBoxImage.Asterisk);
            }
        }

        #endregion VerifyMatchingRwdCommandEnumerator

        #region FindMatches

        /// <summary>
        /// Pre-order recursion: a node is yielded before its descendants, and children are visited
        /// in collection order at every depth.
        /// </summary>
        private IEnumerable<DESFireCommandViewModel> FindMatches(string searchText, DESFireCommandViewModel desCommand)
        {
            if (desCommand.NameEquallsText(searchText))
            {
                yield return desCommand;
            }

            foreach (var child in desCommand.Children)
            {
                foreach (var match in this.FindMatches(searchText, child))
                {
                    yield return match;
                }
            }
        }

        #endregion FindMatches

        #endregion Methods

        #region Nested Class: SearchDESFireCommand

        /// <summary>
        /// Routes the bound search command to the private PerformSearch. Because the search is
        /// always allowed, CanExecuteChanged has nothing to raise and ignores handlers.
        /// </summary>
        private class SearchDESFireCommand : ICommand
        {
            #region Fields

            private readonly DESFireCommandTreeViewModel m_commandTree;

            #endregion Fields

            #region Constructor

            public SearchDESFireCommand(DESFireCommandTreeViewModel commandTree)
            {
                this.m_commandTree = commandTree;
            }

            #endregion Constructor

            #region Methods

            public bool CanExecute(object param)
            {
                return true;
            }

            event EventHandler ICommand.CanExecuteChanged
            {
                add { }
                remove { }
            }

            public void Execute(object param)
            {
                m_commandTree.PerformSearch();
            }

            #endregion Methods
        }

        #endregion Nested Class: SearchDESFireCommand
    }
}
