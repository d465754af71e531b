/*
 * Collects the settings for creating a key pair: nine nullable option flags, seven string
 * histories with their selected values, and one create command. The selections are plain strings,
 * so any conversion into numbers or bytes happens in the implementer.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IGenerateKeyPairModel
    {
        /// <summary>
        /// The flags are independent. Nothing here ties one flag to another, so any checks between
        /// them belong to the implementer.
        /// </summary>
        bool? CRTRepresentation { get; set; }
        bool? AllowPrivateKeyExport { get; set; }
        bool? DisableKeyEntry { get; set; }
        bool? DisableEncHandling { get; set; }
        bool? DisableSigHandling { get; set; }
        bool? EnableUpdateKeyEntries { get; set; }
        bool? PrivateKeyIsIncluded { get; set; }
        bool? PKIExponentIsRandom { get; set; }
        bool? UpdateOnlyKeySettings { get; set; }

        string SelectedKeyNoCEK { get; set; }
        string SelectedPKIKeyNo { get; set; }
        string SelectedKeyNoVCEK { get; set; }
        string SelectedRefNoKUC { get; set; }
        string SelectedPKInLen { get; set; }
        string SelectedPKIeLen { get; set; }
        string SelectedPKIe { get; set; }

        ObservableCollection<string> KeyNoCEKList { get; set; }
        ObservableCollection<string> KeyNoVCEKList { get; set; }
        ObservableCollection<string> RefNoKUCList { get; set; }
        ObservableCollection<string> PKInLenList { get; set; }
        ObservableCollection<string> PKIeLenList { get; set; }
        ObservableCollection<string> PKIeList { get; set; }
        ObservableCollection<string> PKIKeyNoList { get; set; }

        ICommand Cmd_PKI_CreateKeyPairCommand { get; }
    }
}
