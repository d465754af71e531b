/*
 * Declares the SL3 model contract without the EV1 parts. It has the same inputs as ISL3EV1Model:
 * block, key, AES key, PCD capabilities, diversification, data and special-data grids, value entry
 * and per-operation MAC and encryption flags. It has no reader-ID commit or TMI commands. Its
 * read, write and value commands use the Cmd_Mfp prefix instead of Cmd_MfpEv1SL3.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL3Model
    {
        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }

        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersionContainer { get; }

        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        /// <summary>
        /// AES key numbers are strings here, chosen by SelectedAESKeyNr, unlike the byte-valued
        /// KeyNumbers dictionary.
        /// </summary>
        List<string> AESKeysList { get; set; }

        string SelectedAESKeyNr { get; set; }

        /// <summary>
        /// Settable, so the whole container may be swapped, not only the selected key.
        /// </summary>
        KeyStoreSwModelContainer KeyStoreModel { get; set; }

        IKeyStoreSWModel SelectedKey { get; set; }

        ObservableCollection<string> PCDCaps1List { get; set; }

        string SelectedPCDCap1 { get; set; }

        ObservableCollection<string> PCDCaps2List { get; set; }

        string SelectedPCDCap2 { get; set; }

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        ObservableCollection<MifareData> MifareData { get; set; }

        /// <summary>
        /// Non-generic IList; selected elements must be cast to MifareData.
        /// </summary>
        IList SelectedMifareData { get; set; }

        ObservableCollection<string> ValueList { get; set; }

        string SelectedValue { get; set; }

        bool? HWKeyStore { get; set; }

        bool? SWKeyStore { get; set; }

        bool? PCDCaps { get; set; }

        bool? DiversifyAuthentication { get; set; }

        /// <summary>
        /// Three independent nullable flags for MAC on command, MAC on response and encryption.
        /// </summary>
        bool? MAConCommand { get; set; }

        bool? MAConResponse { get; set; }

        bool? Encryption { get; set; }

        /// <summary>
        /// Write-special options, kept apart from the general MAC and encryption flags.
        /// </summary>
        bool? MAConResponse_WriteSpecial { get; set; }

        bool? Encryption_WriteSpecial { get; set; }

        ObservableCollection<MifareData> MifareSpecialData { get; set; }

        IList SelectedMifareSpecialData { get; set; }

        #region ICommands
        ICommand Cmd_MfpFirstAuthCommand { get; }

        ICommand Cmd_MfpFollowingAuthenticate { get; }

        ICommand Cmd_ResetAuthCommand { get; }

        ICommand Cmd_MfpReadCommand { get; }

        ICommand Cmd_MfpWriteCommand { get; }

        ICommand Cmd_MfpIncrementCommand { get; }

        ICommand Cmd_MfpDecrementCommand { get; }

        /// <summary>
        /// Combined increment-with-transfer and decrement-with-transfer alongside the standalone
        /// increment, decrement and transfer commands.
        /// </summary>
        ICommand Cmd_MfpIncTransfer { get; }

        ICommand Cmd_MfpDecTransfer { get; }

        ICommand Cmd_MfpRestoreCommand { get; }

        ICommand Cmd_MfpTransferCommand { get; }

        ICommand Cmd_MfpWriteSpecialCommand { get; }

        ICommand Cmd_MfEditAC { get; }
        #endregion ICommands
    }
}
