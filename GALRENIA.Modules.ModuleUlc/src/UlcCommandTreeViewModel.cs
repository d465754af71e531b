namespace GALRENIA.Modules.ModuleUlc
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A collection of UlcCommandViewModel objects that make up a tree of Ultralight commands.
	/// This class exposes the tree to a WPF 'Tree' control using
	/// the UlcCommandViewModel type in conjunction with a hierarchical data template.
	/// </summary>
	public class UlcCommandTreeViewModel : IUlcCommandTreeViewModel
	{
		readonly ReadOnlyCollection<UlcCommandViewModel> m_firstCommand;
		readonly UlcCommandViewModel m_rootCommand;
		readonly ICommand m_searchCommand;

		IEnumerator<UlcCommandViewModel> m_matchingUlcCommandsEnumerator;
		string m_searchText = String.Empty;

		public UlcCommandTreeViewModel()
		{
			m_rootCommand = new UlcCommandViewModel(UlcCommandsDatabase.GetUlcCommands());
			m_firstCommand = new ReadOnlyCollection<UlcCommandViewModel>(new UlcCommandViewModel[] { m_rootCommand });
			m_searchCommand = new SearchUlcCommand(this);
		}

		public ReadOnlyCollection<UlcCommandViewModel> FirstCommand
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

				// Text changed, restart search from the first matching UlcCommand.
				m_matchingUlcCommandsEnumerator = null;
			}
		}

		/// <summary>
		/// Each run selects the next match and wraps to the first after the last one.
		/// </summary>
		void PerformSearch()
		{
			// Move to the next matching UlcCommand.

			if (m_matchingUlcCommandsEnumerator == null || !m_matchingUlcCommandsEnumerator.MoveNext())
			{
				// He hit the end of the road, Jack. Let's start again...

				VerifyMatchingUlcCommandEnumerator();
			}

			// Select the matching UlcCommand.
			UlcCommandViewModel ulcCommand = m_matchingUlcCommandsEnumerator.Current;
			// Current is null when there are no matches, so nothing is selected.
			if (ulcCommand == null)
				return;

			// Expand the parent of the matching command,
			// in order to expose the matching UlcCommand in the TreeView control.
			if (ulcCommand.Parent != null)
				ulcCommand.Parent.IsExpanded = true;

			// Tell the matching UlcCommand to enter the selected state.
			ulcCommand.IsSelected = true;
		}

		void VerifyMatchingUlcCommandEnumerator()
		{
			IEnumerable<UlcCommandViewModel> matches = FindMatches(m_searchText, m_rootCommand);
			m_matchingUlcCommandsEnumerator = matches.GetEnumerator();

			// MoveNext is called here so that Current is the first match. "KeyStore" searches
			// suppress the no-match box.
			if (!m_matchingUlcCommandsEnumerator.MoveNext() && m_searchText != "KeyStore")
				MessageBox.Show("No matching Ultralight commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		IEnumerable<UlcCommandViewModel> FindMatches(string searchText, UlcCommandViewModel ulcCommand)
		{
			// Do a recursive walk of the tree, spitting out matches as we come across them.

			if (ulcCommand.NameContainsText(searchText))
				yield return ulcCommand;

			// The walk is lazy and depth-first. A parent is yielded before its children.
			foreach (UlcCommandViewModel child in ulcCommand.Children)
				foreach (UlcCommandViewModel match in FindMatches(searchText, child))
					yield return match;
		}

		/// <summary>
		/// Searchs for a UlcCommand that matches the string in the TreeViewModel's SearchText property,
		/// starting after the currently selected UlcCommand, then wrapping back to the beginning as needed.
		/// </summary>
		class SearchUlcCommand : ICommand
		{
			private readonly UlcCommandTreeViewModel m_commandTree;

			public SearchUlcCommand(UlcCommandTreeViewModel commandTree)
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
