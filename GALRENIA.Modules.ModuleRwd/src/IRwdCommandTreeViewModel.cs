/*
 * Declares read-only root command view models, plus a search text and a search command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IRwdCommandTreeViewModel
    {
        ReadOnlyCollection<RwdCommandViewModel> FirstCommand { get; }

        ICommand SearchCommand { get; }

        string SearchText { get; set; }

    }
}
