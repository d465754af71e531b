/*
 * Exposes the root command nodes as a read-only collection, together with a settable search text
 * and the command that runs a search.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ISamCommandTreeViewModel
    {
        ReadOnlyCollection<SamCommandViewModel> FirstCommand { get; }
        ICommand SearchCommand { get; }

        String SearchText { get; set; }
    }
}
