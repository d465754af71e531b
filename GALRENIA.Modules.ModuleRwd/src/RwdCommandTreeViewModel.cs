namespace GALRENIA.Modules.ModuleRwd
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A collection of RwdCommandViewModel objects that make up a tree of reader commands.
	/// This class exposes the tree to a WPF 'Tree' control using
	/// the RwdCommandViewModel type in conjunction with a hierarchical data template.
	/// </summary>
	public class RwdCommandTreeViewModel : IRwdCommandTreeViewModel
	{
		readonly ReadOnlyCollection<RwdCommandViewModel> m_firstCommand;
		readonly RwdCommandViewModel m_rootCommand;
		readonly ICommand m_searchCommand;

		IEnumerator<RwdCommandViewModel> m_matchingRwdCommandsEnumerator;
		string m_searchText = String.Empty;

		public RwdCommandTreeViewModel()
		{
			m_rootCommand = new RwdCommandViewModel(RwdCommandsDatabase.GetRwdCommands());
			m_firstCommand = new ReadOnlyCollection<RwdCommandViewModel>(new RwdCommandViewModel[] { m_rootCommand });
			m_searchCommand = new SearchRwdCommand(this);
		}

		public ReadOnlyCollection<RwdCommandViewModel> FirstCommand
		{
			get { return m_firstCommand; }
		}

		public ICommand SearchCommand
		{
			get { return m_searchCommand; }
		}

		public string SearchText
		{
			get { return m_searchText; }
			set
			{
				// Setting the same text keeps the enumerator, so repeated searches step to the
				// next match instead of restarting.
				if (m_searchText == value)
					return;

				m_searchText = value;

				// Text changed, restart search from the first matching RwdCommand.
				m_matchingRwdCommandsEnumerator = null;
			}
		}

		/// <summary>
		/// Each run selects the next match and wraps to the first after the last one.
		/// </summary>
		void PerformSearch()
		{
			// Move to the next matching RwdCommand.

			if (m_matchingRwdCommandsEnumerator == null || !m_matchingRwdCommandsEnumerator.MoveNext())
			{
				// He hit the end of the road, Jack. Let's start again...

				VerifyMatchingRwdCommandEnumerator();
			}

			// Select the matching RwdCommand.
			RwdCommandViewModel rwdCommand = m_matchingRwdCommandsEnumerator.Current;
			// Current is null when there are no matches, so nothing is selected.
			if (rwdCommand == null)
				return;

			// Expand the parent of the matching command,
			// in order to expose the matching RwdCommand in the TreeView control.
			if (rwdCommand.Parent != null)
				rwdCommand.Parent.IsExpanded = true;

			// Tell the matching RwdCommand to enter the selected state.
			rwdCommand.IsSelected = true;
		}

		void VerifyMatchingRwdCommandEnumerator()
		{
			IEnumerable<RwdCommandViewModel> matches = FindMatches(m_searchText, m_rootCommand);
			m_matchingRwdCommandsEnumerator = matches.GetEnumerator();

			// MoveNext is called here so that Current is the first match. "KeyStore" searches
			// suppress the no-match box.
			if (!m_matchingRwdCommandsEnumerator.MoveNext() && m_searchText != "KeyStore")
				MessageBox.Show("No matching Rwd-Commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		IEnumerable<RwdCommandViewModel> FindMatches(string searchText, RwdCommandViewModel rwdCommand)
		{
			// Do a recursive walk of the tree, spitting out matches as we come across them.

			if (rwdCommand.NameContainsText(searchText))
				yield return rwdCommand;

			// The walk is lazy and depth-first. A parent is yielded before its children.
			foreach (RwdCommandViewModel child in rwdCommand.Children)
				foreach (RwdCommandViewModel match in FindMatches(searchText, child))
					yield return match;
		}

		/// <summary>
		/// Searchs for a RwdCommand that matches the string in the TreeViewModel's SearchText property,
		/// starting after the currently selected RwdCommand, then wrapping back to the beginning as needed.
		/// </summary>
		class SearchRwdCommand : ICommand
		{
			private readonly RwdCommandTreeViewModel m_commandTree;

			public SearchRwdCommand(RwdCommandTreeViewModel commandTree)
			{
				m_commandTree = commandTree;
			}

			#region ICommand Members

			public bool CanExecute(object param)
			{
				return true;
			}

			// Deliberately left blank
			event EventHandler ICommand.CanExecuteChanged { add { } remove { } }

			public void Execute(object param)
			{
				m_commandTree.PerformSearch();
			}

			#endregion
		}
	}
}
