/*
 * Declares the bindable state for an offline KUC change: reference-number, cryptogram and SAM UID
 * lists with their selections, and three-state update flags, all feeding one change command.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IOfflineChangeKUCModel
    {
        ObservableCollection<string> RefNoKUC { get; set; }
        string SelectedRefNoKUC { get; set; }

        ObservableCollection<string> OfflineCryptogramList { get; set; }
        string SelectedOfflineCryptogram { get; set; }

        ObservableCollection<string> SamUidList { get; set; }
        string SelectedSamUid { get; set; }

        bool? UpdateLimit { get; set; }
        bool? UpdateKeyNoCKUC { get; set; }
        bool? UpdateKeyVCKUC { get; set; }

        /// <summary>
        /// IsPlain is a separate three-state option, held apart from the three Update flags.
        /// </summary>
        bool? IsPlain { get; set; }

        ICommand Cmd_SAM_ChangeKUCOfflineCommand { get; }
    }
}
