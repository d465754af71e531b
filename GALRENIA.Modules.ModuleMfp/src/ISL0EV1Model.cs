/*
 * Declares the state and commands that an SL0 EV1 model exposes to its users. Most inputs come as
 * an option collection paired with its current selection. Nullable flags, a software key-store
 * container with a chosen key, a MifareData collection with its selected rows, and WPF commands
 * for authentication and personalization complete the contract. The contract fixes only names and
 * types, so any order between commands belongs to the implementer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL0EV1Model
    {
        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        /// <summary>
        /// Maps display labels to byte values. SelectedKeyNumber is a KeyValuePair struct, so
        /// before anything is chosen it holds the default pair, a null key with value 0, and never
        /// null itself.
        /// </summary>
        Dictionary<string, byte> KeyNumbers { get; }

        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        Dictionary<string, byte> KeyVersionContainer { get; }

        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> CAPSList { get; set; }

        string SelectedCAPS { get; set; }

        KeyStoreSwModelContainer KeyStoreModel { get; }

        IKeyStoreSWModel SelectedKey { get; set; }

        /// <summary>
        /// Each flag is bool?, so besides true and false it can be null, and code reading it has to
        /// decide what null means.
        /// </summary>
        bool? DiversifyAuthentication { get; set; }

        bool? UseCAPS { get; set; }

        bool? HWKeyStore { get; set; }

        bool? SWKeyStore { get; set; }

        bool? Layer4Authentication { get; set; }

        bool? SelectSecurity { get; set; }

        /// <summary>
        /// Three independent radio flags; nothing in this contract forces exactly one to be true,
        /// so any such exclusivity has to be kept by the implementer.
        /// </summary>
        bool? SelectRadioSL1 { get; set; }

        bool? SelectRadioSL2 { get; set; }

        bool? SelectRadioSL3 { get; set; }

        ObservableCollection<MifareData> MifareData { get; set; }

        /// <summary>
        /// Selected rows come as a generic List&lt;MifareData&gt;, unlike the non-generic IList
        /// used for selections in the SL1, SL2 and SL3 models.
        /// </summary>
        List<MifareData> SelectedMifareData { get; set; }

        #region ICommands
        ICommand Cmd_MfpEv1FirstAuthCommand { get; }
        
        ICommand Cmd_MfpEv1FollowingAuthenticate { get; }
        
        ICommand Cmd_Ev1ResetAuthCommand { get; }
        
        ICommand Cmd_MfpEv1WritePersoCommand { get; }

        ICommand Cmd_MfpEv1CommitPersoCommand { get; }

        ICommand ChangeRadioButtonSelectionCommand { get; }

        ICommand Cmd_SecurityLevelRadioButton { get; }
        #endregion ICommands
    }
}
