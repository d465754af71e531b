/*
 * Declares the bindable state for loading an init vector: an editable list of candidate strings,
 * the entry currently chosen, a MaskType setting for that entry and the single command that
 * performs the load.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ILoadInitVectorModel
    {
        ObservableCollection<string> InitVectorList { get; set; }
        string SelectedInitVector { get; set; }

        MaskType InitVectorMask { get; set; }

        ICommand Cmd_SAM_LoadInitVectorCommand { get; }
    }
}
