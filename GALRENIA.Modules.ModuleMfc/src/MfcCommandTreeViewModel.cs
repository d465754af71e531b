namespace GALRENIA.Modules.ModuleMfc
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A collection of MfcCommandViewModel objects that make up a tree of MFC commands.
	/// This class exposes the tree to a WPF 'Tree' control using
	/// the MfcCommandViewModel type in conjunction with a hierarchical data template.
	/// </summary>
	public class MfcCommandTreeViewModel : IMfcCommandTreeViewModel
	{
		readonly ReadOnlyCollection<MfcCommandViewModel> m_firstCommand;
		readonly MfcCommandViewModel m_rootCommand;
		readonly ICommand m_searchCommand;

		IEnumerator<MfcCommandViewModel> m_matchingMfcCommandsEnumerator;
		string m_searchText = String.Empty;

		public MfcCommandTreeViewModel()
		{
			m_rootCommand = new MfcCommandViewModel(MfcCommandsDatabase.GetMfcCommands());
			m_firstCommand = new ReadOnlyCollection<MfcCommandViewModel>(new MfcCommandViewModel[] { m_rootCommand });
			m_searchCommand = new SearchMfcCommand(this);
		}

		public ReadOnlyCollection<MfcCommandViewModel> FirstCommand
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

				// Text changed, restart search from the first matching MfcCommand.
				m_matchingMfcCommandsEnumerator = null;
			}
		}

		/// <summary>
		/// Each run selects the next match and wraps to the first after the last one.
		/// </summary>
		void PerformSearch()
		{
			// Move to the next matching MfcCommand.

			if (m_matchingMfcCommandsEnumerator == null || !m_matchingMfcCommandsEnumerator.MoveNext())
			{
				// He hit the end of the road, Jack. Let's start again...

				VerifyMatchingMfcCommandEnumerator();
			}

			// Select the matching MfcCommand.
			MfcCommandViewModel mfcCommand = m_matchingMfcCommandsEnumerator.Current;
			// Current is null when there are no matches, so nothing is selected.
			if (mfcCommand == null)
				return;

			// Expand the parent of the matching command,
			// in order to expose the matching MfcCommand in the TreeView control.
			if (mfcCommand.Parent != null)
				mfcCommand.Parent.IsExpanded = true;

			// Tell the matching MfcCommand to enter the selected state.
			mfcCommand.IsSelected = true;
		}

		void VerifyMatchingMfcCommandEnumerator()
		{
			// This alias rewrites the stored search text, so SearchText afterwards returns "Data
			// Processing".
			if (m_searchText.Equals("Security Level 1", StringComparison.InvariantCultureIgnoreCase))
				m_searchText = "Data Processing";
			IEnumerable<MfcCommandViewModel> matches = FindMatches(m_searchText, m_rootCommand);
			m_matchingMfcCommandsEnumerator = matches.GetEnumerator();

			// MoveNext is called here so that Current is the first match. "KeyStore" searches
			// suppress the no-match box.
			if (!m_matchingMfcCommandsEnumerator.MoveNext() && m_searchText != "KeyStore")
				MessageBox.Show("No matching Mfc-Commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		IEnumerable<MfcCommandViewModel> FindMatches(string searchText, MfcCommandViewModel mfcCommand)
		{
			// Do a recursive walk of the tree, spitting out matches as we come across them.

			if (mfcCommand.NameContainsText(searchText))
				yield return mfcCommand;

			// The walk is lazy and depth-first. A parent is yielded before its children.
			foreach (MfcCommandViewModel child in mfcCommand.Children)
				foreach (MfcCommandViewModel match in FindMatches(searchText, child))
					yield return match;
		}

		/// <summary>
		/// Searchs for a MfcCommand that matches the string in the TreeViewModel's SearchText property,
		/// starting after the currently selected MfcCommand, then wrapping back to the beginning as needed.
		/// </summary>
		class SearchMfcCommand : ICommand
		{
			private readonly MfcCommandTreeViewModel m_commandTree;

			public SearchMfcCommand(MfcCommandTreeViewModel commandTree)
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
