/*
 * Exposes the top-level command view models as a read-only collection, plus a search text and a
 * search command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INtagi2cCommandTreeViewModel
    {
        ReadOnlyCollection<Ntagi2cCommandViewModel> FirstCommand { get; }
        ICommand SearchCommand { get; }
        string SearchText { get; set; }
    }
}
