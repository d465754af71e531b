/*
 * Tree view-model contract: read-only top-level command entries, plus editable search text and a
 * command that runs the search.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleICode
{
	public interface IICodeCommandTreeViewModel
	{
		ReadOnlyCollection<ICodeCommandViewModel> FirstCommand { get; }
		ICommand SearchCommand { get; }
		string SearchText { get; set; }
	}
}
