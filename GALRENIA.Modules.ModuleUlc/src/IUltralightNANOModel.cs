/*
 * Declares the binding contract for the NANO page: address, lock-mode, IID and public-key lists,
 * each paired with a string selection, plus one nullable compatibility flag and get-only commands.
 * Unlike the EV1 contract, it exposes no memory collection, only the selected rows as a
 * non-generic IList.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleUlc {
    public interface IUltralightNANOModel {
        #region Public Properties

        //Selected memory content
        IList SelectedMifareUltralightData { get; set; }
        //Address list
        ObservableCollection<string> RelativeAddrList { get; set; }
        string SelectedRelativeAddr { get; set; }
        //Lock mode list
        ObservableCollection<string> LockModeList { get; set; }
        string SelectedLockMode { get; set; }
        //IID list
        ObservableCollection<string> IIDList { get; set; }
        string SelectedIID { get; set; }
        //Public Key list
        ObservableCollection<string> PublicKeyList { get; set; }
        string PublicKeySelectedValue { get; set; }

        /// <summary>
        /// Null leaves the flag unset, as opposed to true or false.
        /// </summary>
        bool? CompatibilityWrite { get; set; }

        #endregion Public Properties

        #region Public Commands

        /// <summary>
        /// These are System.Windows.Input commands bound by the view.
        /// </summary>
        ICommand Cmd_ULNANOReadCommand { get; }
        ICommand Cmd_ULNANOWriteCommand { get; }
        ICommand Cmd_ULNANO_GetVersion { get; }
        ICommand Cmd_ULNANOReadSignatureCommand { get; }
        ICommand Cmd_ULNANOWriteSignatureCommand { get; }
        ICommand Cmd_ULNANOLockSignatureCommand { get; }
        ICommand Cmd_ULNANOVerifySignatureCommand { get; }
        ICommand Cmd_ULNANOVirtualCardSelectCommand { get; }
        ICommand Cmd_NANOLockBytes { get; }

        #endregion Public Commands
    }
}
