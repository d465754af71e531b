/*
 * Exposes a read-only list of command view models, a search command and settable search text for a
 * view to bind.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public interface IISOlayersCommandTreeViewModel
    {
        ReadOnlyCollection<ISOlayersCommandViewModel> FirstCommand { get; }

        ICommand SearchCommand { get; }

        String SearchText { get; set; }
    }
}
