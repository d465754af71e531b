/*
 * Declares what a view binds to for the EV1 page: observable collections for memory rows, password
 * rows, increment values, start and end addresses and public keys. Each list has a matching
 * selection property, which the view writes back to. Counter is a get-only dictionary of byte
 * values, and SelectedCounter holds one of its entries. Every action is a get-only ICommand, which
 * here resolves to System.Windows.Input.ICommand, not the MacroRecorder interface of the same
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleUlc {
    // Interface for the UltralightEV1Model
    public interface IUltralightEV1Model {
        #region Public Properties

        //MFEV1 memory content
        ObservableCollection<MF0EV1Data> MifareUltralightData { get; set; }
        //Selected memory content
        IList SelectedMifareUltralightData { get; set; }
        //Password table content
        ObservableCollection<MF0EV1Passwd> MifareUltralightPasswd { get; set; }
        //Selected password
        IList SelectedMifareUltralightPasswd { get; set; }
        //Counter values
        Dictionary<string, byte> Counter { get; }
        //Selected value
        KeyValuePair<string, byte> SelectedCounter { get; set; }
        //Counter increment value list
        ObservableCollection<string> IncrValueList { get; set; }
        //Selected increment value
        string IncrSelectedValue { get; set; }
        //Start and End address list
        ObservableCollection<string> StartAddrList { get; set; }
        /// <summary>
        /// Selections are strings, so they hold the chosen list entry as text rather than as a
        /// parsed address.
        /// </summary>
        string SelectedStartAddr { get; set; }
        ObservableCollection<string> EndAddrList { get; set; }
        string SelectedEndAddr { get; set; }
        //Public Key list
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }

        /// <summary>
        /// Nullable flags add an unset state besides true and false, which a three-state check box
        /// binding can produce.
        /// </summary>
        bool? CompatibilityWrite { get; set; }
        bool? HWKeyStore { get; set; }
        bool? SWKeyStore { get; set; }

        #endregion Public Properties

        #region Public Commands

        /// <summary>
        /// Only getters are declared, so an implementation creates each command once and the view
        /// can only invoke it.
        /// </summary>
        ICommand ChangeRadioButtonSelectionCommand { get; }
        ICommand Cmd_ULEV1ReadCommand { get; }
        ICommand Cmd_ULEV1WriteCommand { get; }
        ICommand Cmd_ULEV1PasswdAuthCommand { get; }
        ICommand Cmd_ULEV1_IncrementCntrCommand { get; }
        ICommand Cmd_ULEV1_ReadCntrCommand { get; }
        ICommand Cmd_ULEV1_CheckTearingEvent { get; }
        ICommand Cmd_ULEV1_GetVersion { get; }
        ICommand Cmd_ULEV1FastReadCommand { get; }
        ICommand Cmd_ULEV1ReadSignatureCommand { get; }
        ICommand Cmd_ULEV1VerifySignatureCommand { get; }
        ICommand Cmd_EditUserConfiguration { get; }
        ICommand Cmd_EV1LockBytes { get; }
     
        #endregion Public Commands

    }
}
