/*
 * Declares the SL2 model contract. It has block, key number and key version selections,
 * diversification and CAPS inputs, and Mf block and value operations on a MifareClassicData grid.
 * It adds a MifareSpecialData grid with a write-special command and its own MAC-on-response and
 * encryption flags. Unlike the SL0 and SL1 contracts, KeyStoreModel can be replaced here as well
 * as read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL2Model
    {
        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }

        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersionContainer { get; }

        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        ObservableCollection<string> CAPSList { get; set; }

        string SelectedCAPS { get; set; }

        bool? DiversifyAuthentication { get; set; }

        bool? UseCAPS { get; set; }

        bool? HWKeyStore { get; set; }

        bool? SWKeyStore { get; set; }

        bool? Layer4Comm { get; set; }

        /// <summary>
        /// Options that apply only to the write-special operation, kept apart from any general
        /// setting.
        /// </summary>
        bool? MAConResponse_WriteSpecial { get; set; }

        bool? Encryption_WriteSpecial { get; set; }

        /// <summary>
        /// Has a setter here, unlike in the SL0 and SL1 interfaces, so implementers must handle the
        /// whole container being swapped.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreModel { get; set; }

        IKeyStoreSWModel SelectedKey { get; set; }

        ObservableCollection<MifareData> MifareClassicData { get; set; }

        /// <summary>
        /// Non-generic IList; elements need a cast to MifareData when read.
        /// </summary>
        IList SelectedMifareClassicData { get; set; }

        ObservableCollection<string> ValueList { get; set; }

        string SelectedValue { get; set; }

        ObservableCollection<MifareData> MifareSpecialData { get; set; }

        IList SelectedMifareSpecialData { get; set; }

        #region ICommands
        ICommand Cmd_MfpFirstAuthCommand { get; }

        ICommand Cmd_MfpFollowingAuthenticate { get; }

        ICommand Cmd_MfAuthCommand { get; }

        ICommand Cmd_ResetAuthCommand { get; }

        ICommand Cmd_MfReadCommand { get; }

        ICommand Cmd_MfWriteCommand { get; }

        ICommand Cmd_MfIncrementCommand { get; }

        ICommand Cmd_MfDecrementCommand { get; }

        ICommand Cmd_MfRestoreCommand { get; }

        ICommand Cmd_MfValueWriteCommand { get; }

        ICommand Cmd_MfTransferCommand { get; }

        ICommand Cmd_MfpWriteSpecialCommand { get; }

        ICommand Cmd_MfEditAC { get; }

        /// <summary>
        /// Declared here and in ISL0EV1Model, but not in ISL1Model or ISL1EV1Model.
        /// </summary>
        ICommand ChangeRadioButtonSelectionCommand { get; }

        #endregion ICommands
    }
}
