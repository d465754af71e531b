namespace GALRENIA.Modules.ModuleNtagi2c
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A collection of Ntagi2cCommandViewModel objects that make up a tree of NTAG commands.
	/// This class exposes the tree to a WPF 'Tree' control using
	/// the Ntagi2cCommandViewModel type in conjunction with a hierarchical data template.
	/// </summary>
	public class Ntagi2cCommandTreeViewModel : INtagi2cCommandTreeViewModel
	{
		readonly ReadOnlyCollection<Ntagi2cCommandViewModel> m_firstCommand;
		readonly Ntagi2cCommandViewModel m_rootCommand;
		readonly ICommand m_searchCommand;

		IEnumerator<Ntagi2cCommandViewModel> m_matchingNtagi2cCommandsEnumerator;
		string m_searchText = String.Empty;

		public Ntagi2cCommandTreeViewModel()
		{
			m_rootCommand = new Ntagi2cCommandViewModel(Ntagi2cCommandsDatabase.GetNtagi2cCommands());
			m_firstCommand = new ReadOnlyCollection<Ntagi2cCommandViewModel>(new Ntagi2cCommandViewModel[] { m_rootCommand });
			m_searchCommand = new SearchNtagi2cCommand(this);
		}

		public ReadOnlyCollection<Ntagi2cCommandViewModel> FirstCommand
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

				// Text changed, restart search from the first matching Ntagi2cCommand.
				m_matchingNtagi2cCommandsEnumerator = null;
			}
		}

		/// <summary>
		/// Each run selects the next match and wraps to the first after the last one.
		/// </summary>
		void PerformSearch()
		{
			// Move to the next matching Ntagi2cCommand.

			if (m_matchingNtagi2cCommandsEnumerator == null || !m_matchingNtagi2cCommandsEnumerator.MoveNext())
			{
				// He hit the end of the road, Jack. Let's start again...

				VerifyMatchingNtagi2cCommandEnumerator();
			}

			// Select the matching Ntagi2cCommand.
			Ntagi2cCommandViewModel ntagi2cCommand = m_matchingNtagi2cCommandsEnumerator.Current;
			// Current is null when there are no matches, so nothing is selected.
			if (ntagi2cCommand == null)
				return;

			// Expand the parent of the matching command,
			// in order to expose the matching Ntagi2cCommand in the TreeView control.
			if (ntagi2cCommand.Parent != null)
				ntagi2cCommand.Parent.IsExpanded = true;

			// Tell the matching Ntagi2cCommand to enter the selected state.
			ntagi2cCommand.IsSelected = true;
		}

		void VerifyMatchingNtagi2cCommandEnumerator()
		{
			IEnumerable<Ntagi2cCommandViewModel> matches = FindMatches(m_searchText, m_rootCommand);
			m_matchingNtagi2cCommandsEnumerator = matches.GetEnumerator();

			// MoveNext is called here so that Current is the first match. "KeyStore" searches
			// suppress the no-match box.
			if (!m_matchingNtagi2cCommandsEnumerator.MoveNext() && m_searchText != "KeyStore")
				MessageBox.Show("No matching Ntagi2c-Commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		IEnumerable<Ntagi2cCommandViewModel> FindMatches(string searchText, Ntagi2cCommandViewModel ntagi2cCommand)
		{
			// Do a recursive walk of the tree, spitting out matches as we come across them.

			if (ntagi2cCommand.NameContainsText(searchText))
				yield return ntagi2cCommand;

			// The walk is lazy and depth-first. A parent is yielded before its children.
			foreach (Ntagi2cCommandViewModel child in ntagi2cCommand.Children)
				foreach (Ntagi2cCommandViewModel match in FindMatches(searchText, child))
					yield return match;
		}

		/// <summary>
		/// Searchs for a Ntagi2cCommand that matches the string in the TreeViewModel's SearchText property,
		/// starting after the currently selected Ntagi2cCommand, then wrapping back to the beginning as needed.
		/// </summary>
		class SearchNtagi2cCommand : ICommand
		{
			private readonly Ntagi2cCommandTreeViewModel m_commandTree;

			public SearchNtagi2cCommand(Ntagi2cCommandTreeViewModel commandTree)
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
