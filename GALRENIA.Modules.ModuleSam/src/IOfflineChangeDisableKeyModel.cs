/*
 * Declares the bindable state for offline change or disable of a key entry: key-number and
 * offline-cryptogram string lists with their selections, one flag for sending the version
 * separately, and one command for each of the two operations.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IOfflineChangeDisableKeyModel
    {
        ObservableCollection<string> KeyNumbers { get; set; }
        string SelectedKeyNumber { get; set; }

        ObservableCollection<string> OfflineCryptogramList { get; set; }
        string SelectedOfflineCryptogram { get; set; }

        bool? SenderVersionSeparately { get; set; }

        /// <summary>
        /// The Update flags are independent three-state values, so each one can be set or cleared
        /// without affecting the others.
        /// </summary>
        bool? UpdateDFKeyAndAID { get; set; }
        bool? UpdateCEKnumberAndVersion { get; set; }
        bool? UpdateKeyA { get; set; }
        bool? UpdateKeyB { get; set; }
        bool? UpdateKeyC { get; set; }
        bool? UpdateReferenceNumberKUC { get; set; }
        bool? UpdateConfigurationSet { get; set; }

        ICommand Cmd_SAM_ChangeKeyEntryOfflineCommand { get; }
        ICommand Cmd_SAM_DisableKeyEntryOfflineCommand { get; }
    }
}
