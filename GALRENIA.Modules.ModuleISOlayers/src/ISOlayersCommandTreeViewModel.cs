namespace GALRENIA.Modules.ModuleISOlayers
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Collections.ObjectModel;

	/// <summary>
	/// A collection of ISOlayersCommandViewModel objects that make up a tree of protocol commands.
	/// This class exposes the tree to a WPF 'Tree' control using
	/// the ISOlayersCommandViewModel type in conjunction with a hierarchical data template.
	/// </summary>
	public class ISOlayersCommandTreeViewModel : IISOlayersCommandTreeViewModel
	{
		readonly ReadOnlyCollection<ISOlayersCommandViewModel> m_firstCommand;
		readonly ISOlayersCommandViewModel m_rootCommand;
		readonly ICommand m_searchCommand;

		IEnumerator<ISOlayersCommandViewModel> m_matchingISOlayersCommandsEnumerator;
		string m_searchText = String.Empty;

		public ISOlayersCommandTreeViewModel()
		{
			m_rootCommand = new ISOlayersCommandViewModel(ISOlayersCommandsDatabase.GetISOlayersCommands());
			m_firstCommand = new ReadOnlyCollection<ISOlayersCommandViewModel>(new ISOlayersCommandViewModel[] { m_rootCommand });
			m_searchCommand = new SearchISOlayersCommand(this);
		}

		public ReadOnlyCollection<ISOlayersCommandViewModel> FirstCommand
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

				// Text changed, restart search from the first matching ISOlayersCommand.
				m_matchingISOlayersCommandsEnumerator = null;
			}
		}

		/// <summary>
		/// Each run selects the next match and wraps to the first after the last one.
		/// </summary>
		void PerformSearch()
		{
			// Move to the next matching ISOlayersCommand.

			if (m_matchingISOlayersCommandsEnumerator == null || !m_matchingISOlayersCommandsEnumerator.MoveNext())
			{
				// He hit the end of the road, Jack. Let's start again...

				VerifyMatchingISOlayersCommandEnumerator();
			}

			// Select the matching ISOlayersCommand.
			ISOlayersCommandViewModel isoLayersCommand = m_matchingISOlayersCommandsEnumerator.Current;
			// Current is null when there are no matches, so nothing is selected.
			if (isoLayersCommand == null)
				return;

			// Expand the parent of the matching command,
			// in order to expose the matching ISOlayersCommand in the TreeView control.
			if (isoLayersCommand.Parent != null)
				isoLayersCommand.Parent.IsExpanded = true;

			// Tell the matching ISOlayersCommand to enter the selected state.
			isoLayersCommand.IsSelected = true;
		}

		void VerifyMatchingISOlayersCommandEnumerator()
		{
			IEnumerable<ISOlayersCommandViewModel> matches = FindMatches(m_searchText, m_rootCommand);
			m_matchingISOlayersCommandsEnumerator = matches.GetEnumerator();

			// MoveNext is called here so that Current is the first match. "KeyStore" searches
			// suppress the no-match box.
			if (!m_matchingISOlayersCommandsEnumerator.MoveNext() && m_searchText != "KeyStore")
				MessageBox.Show("No matching protocol commands were found.", "Try Again", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		IEnumerable<ISOlayersCommandViewModel> FindMatches(string searchText, ISOlayersCommandViewModel isoLayersCommand)
		{
			// Do a recursive walk of the tree, spitting out matches as we come across them.

			if (isoLayersCommand.NameContainsText(searchText))
				yield return isoLayersCommand;

			// The walk is lazy and depth-first. A parent is yielded before its children.
			foreach (ISOlayersCommandViewModel child in isoLayersCommand.Children)
				foreach (ISOlayersCommandViewModel match in FindMatches(searchText, child))
					yield return match;
		}

		/// <summary>
		/// Searchs for a ISOlayersCommand that matches the string in the TreeViewModel's SearchText property,
		/// starting after the currently selected ISOlayersCommand, then wrapping back to the beginning as needed.
		/// </summary>
		class SearchISOlayersCommand : ICommand
		{
			private readonly ISOlayersCommandTreeViewModel m_commandTree;

			public SearchISOlayersCommand(ISOlayersCommandTreeViewModel commandTree)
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
