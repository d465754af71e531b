/*
 * Declares the bindable state for selecting an application: a DESFire AID string list, the chosen
 * AID, its MaskType and the command that selects it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface ISelectApplicationModel
    {
        ObservableCollection<string> DESFireAIDList { get; set; }
        string SelectedDESFireAID { get; set; }

        MaskType DESFireAIDMask { get; set; }

        ICommand Cmd_SAM_SelectApplicationCommand { get; }
    }
}
