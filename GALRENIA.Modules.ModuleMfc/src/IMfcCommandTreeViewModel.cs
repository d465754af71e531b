/*
 * The command tree surface a page binds to: root entries, a search command and search text, which
 * ModuleMfcPresenterModel forwards to its injected instance.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleMfc
{
    public interface IMfcCommandTreeViewModel
    {
        ReadOnlyCollection<MfcCommandViewModel> FirstCommand { get; }

        ICommand SearchCommand { get; }

        string SearchText { get; set; }
    }
}
