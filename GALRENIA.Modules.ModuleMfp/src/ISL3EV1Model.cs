/*
 * Declares the SL3 EV1 model contract. It exposes block, key number, key version and AES key
 * choices, two PCD capability lists, diversification input, and a MifareData grid with a value
 * entry. There is also a special-data grid. Separate nullable flags cover MAC on command, MAC on
 * response and encryption, with their own write-special variants. Commands cover EV1
 * authentication, committing a reader ID, the SL3 read, write and value operations,
 * access-condition editing and TMI collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISL3EV1Model
    {
        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }

        Dictionary<string, byte> KeyNumbers { get; }

        KeyValuePair<string, byte> SelectedKeyNumber { get; set; }

        Dictionary<string, byte> KeyVersionContainer { get; }

        KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

        /// <summary>
        /// The AES key number is held as a string selection from a string list, not as a byte pair
        /// like KeyNumbers.
        /// </summary>
        List<string> AESKeysList { get; set; }

        string SelectedAESKeyNr { get; set; }

        KeyStoreSwModelContainer KeyStoreModel { get; set; }

        IKeyStoreSWModel SelectedKey { get; set; }

        /// <summary>
        /// Two independent PCD capability lists, each with its own selection.
        /// </summary>
        ObservableCollection<string> PCDCaps1List { get; set; }

        string SelectedPCDCap1 { get; set; }

        ObservableCollection<string> PCDCaps2List { get; set; }

        string SelectedPCDCap2 { get; set; }

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        ObservableCollection<MifareData> MifareData { get; set; }

        IList SelectedMifareData { get; set; }

        ObservableCollection<string> ValueList { get; set; }

        string SelectedValue { get; set; }

        bool? HWKeyStore { get; set; }

        bool? SWKeyStore { get; set; }

        bool? PCDCaps { get; set; }

        bool? DiversifyAuthentication { get; set; }

        /// <summary>
        /// Separate flags for MAC on command, MAC on response and encryption; each is bool?, so
        /// null is a possible third value.
        /// </summary>
        bool? MAConCommand { get; set; }

        bool? MAConResponse { get; set; }

        bool? Encryption { get; set; }

        /// <summary>
        /// Write-special keeps its own response MAC and encryption flags, so these can differ from
        /// the general flags above.
        /// </summary>
        bool? MAConResponse_WriteSpecial { get; set; }

        bool? Encryption_WriteSpecial { get; set; }

        ObservableCollection<MifareData> MifareSpecialData { get; set; }

        IList SelectedMifareSpecialData { get; set; }

        #region ICommands
        ICommand Cmd_MfpEv1FirstAuthCommand { get; }

        /// <summary>
        /// Present only in this interface among the SL3 contracts.
        /// </summary>
        ICommand Cmd_MFPCommitReaderIdCommand { get; }

        ICommand Cmd_MfpEv1FollowingAuthenticate { get; }

        ICommand Cmd_ResetAuthCommand { get; }

        ICommand Cmd_MfpEv1SL3ReadCommand { get; }

        ICommand Cmd_MfpEv1SL3WriteCommand { get; }

        ICommand Cmd_MfpEv1SL3IncrementCommand { get; }

        ICommand Cmd_MfpEv1SL3DecrementCommand { get; }

        /// <summary>
        /// Combined increment-with-transfer and decrement-with-transfer commands, besides the
        /// separate increment, decrement and transfer commands.
        /// </summary>
        ICommand Cmd_MfpEv1SL3IncTransfer { get; }

        ICommand Cmd_MfpEv1SL3DecTransfer { get; }

        ICommand Cmd_MfpEv1SL3RestoreCommand { get; }

        ICommand Cmd_MfpEv1SL3TransferCommand { get; }

        ICommand Cmd_MfpEv1SL3WriteSpecialCommand { get; }

        ICommand Cmd_MfEditAC { get; }

        ICommand Cmd_ActTMIColCommand { get; }

        ICommand Cmd_DeActTMIColCommand { get; }
        #endregion ICommands
   }
}
