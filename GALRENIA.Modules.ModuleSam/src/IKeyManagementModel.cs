/*
 * Defines every input for PKI key management: nine nullable flags, string histories for key
 * numbers, lengths and key components, a hashing algorithm table, and five commands to create,
 * export, import and update keys. Nearly every list has a same-named Selected string and Mask
 * member, so each input is a triple of choices, current text and input constraint. HashingAlgList
 * breaks that pattern by mapping labels to bytes with a KeyValuePair selection. Every member of
 * IGenerateKeyPairModel and IImportKeyModel also appears here with the same name and type. One
 * class can therefore implement all three contracts with a single set of members.
 */
using GALRENIA.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    public interface IKeyManagementModel
    {
        /// <summary>
        /// These nine flags match IGenerateKeyPairModel in name and type, and UpdateOnlyKeySettings
        /// also matches IImportKeyModel. A class implementing more than one of these contracts
        /// serves them all with one property each.
        /// </summary>
        bool? PrivateKeyIsIncluded { get; set; }
        bool? CRTRepresentation { get; set; }
        bool? AllowPrivateKeyExport { get; set; }
        bool? DisableKeyEntry { get; set; }
        bool? DisableEncHandling { get; set; }
        bool? DisableSigHandling { get; set; }
        bool? EnableUpdateKeyEntries { get; set; }
        bool? PKIExponentIsRandom { get; set; }
        bool? UpdateOnlyKeySettings { get; set; }

        ObservableCollection<string> PKIKeyNoList { get; set; }
        ObservableCollection<string> KeyNoCEKList { get; set; }
        ObservableCollection<string> KeyNoVCEKList { get; set; }
        ObservableCollection<string> RefNoKUCList { get; set; }
        ObservableCollection<string> PKIeLenList { get; set; }
        ObservableCollection<string> PKIeList { get; set; }
        ObservableCollection<string> PKInLenList { get; set; }
        /// <summary>
        /// Each length list stands apart from the component list it describes, so agreement between
        /// a length and its value is not enforced here.
        /// </summary>
        ObservableCollection<string> PKIpLenList { get; set; }
        ObservableCollection<string> PKIqLenList { get; set; }
        ObservableCollection<string> PKInList { get; set; }
        ObservableCollection<string> PKIpList { get; set; }
        ObservableCollection<string> PKIqList { get; set; }
        ObservableCollection<string> PKIdPList { get; set; }
        ObservableCollection<string> PKIdQList { get; set; }
        ObservableCollection<string> PKIipqList { get; set; }
        ObservableCollection<string> NoOfKeyEntriesList { get; set; }
        /// <summary>
        /// HashingAlgList is the only table in this contract. Its selection is a KeyValuePair, so
        /// an empty choice is the default pair with a null Key and a Value of 0.
        /// </summary>
        Dictionary<string, byte> HashingAlgList { get; set; }
        ObservableCollection<string> PKIKeyNoEncList { get; set; }
        ObservableCollection<string> PKIKeyNoSigList { get; set; }
        ObservableCollection<string> PKIEncKeyFrameList { get; set; }
        ObservableCollection<string> PKISigList { get; set; }

        string SelectedPKIKeyNo { get; set; }
        string SelectedKeyNoCEK { get; set; }
        string SelectedKeyNoVCEK { get; set; }
        string SelectedRefNoKUC { get; set; }
        string SelectedPKIeLen { get; set; }
        string SelectedPKIe { get; set; }
        string SelectedPKInLen { get; set; }
        string SelectedPKIpLen { get; set; }
        string SelectedPKIqLen { get; set; }
        string SelectedPKIn { get; set; }
        string SelectedPKIp { get; set; }
        string SelectedPKIq { get; set; }
        string SelectedPKIdP { get; set; }
        string SelectedPKIdQ { get; set; }
        string SelectedPKIipq { get; set; }
        string SelectedNoOfKeyEntries { get; set; }
        /// <summary>
        /// Unlike the string selections around it, SelectedHashingAlg carries both the label and
        /// the byte. A reader takes Value for the byte and Key to tell a real choice from the
        /// default pair.
        /// </summary>
        KeyValuePair<string, byte> SelectedHashingAlg { get; set; }
        string SelectedPKIKeyNoEnc { get; set; }
        string SelectedPKIKeyNoSig { get; set; }
        string SelectedPKIEncKeyFrame { get; set; }
        string SelectedPKISig { get; set; }

        /// <summary>
        /// KeyNoMask has no matching list or selection in this contract. Every other mask pairs by
        /// name with one input above.
        /// </summary>
        MaskType KeyNoMask { get; set; }
        MaskType PKIKeyNoMask { get; set; }
        MaskType KeyNoCEKMask { get; set; }
        MaskType KeyNoVCEKMask { get; set; }
        MaskType RefNoKUCMask { get; set; }
        MaskType PKIeLenMask { get; set; }
        MaskType PKIeMask { get; set; }
        MaskType PKInLenMask { get; set; }
        MaskType PKIpLenMask { get; set; }
        MaskType PKIqLenMask { get; set; }
        MaskType PKInMask { get; set; }
        MaskType PKIpMask { get; set; }
        MaskType PKIqMask { get; set; }
        MaskType PKIdPMask { get; set; }
        MaskType PKIdQMask { get; set; }
        MaskType PKIipqMask { get; set; }
        MaskType NoOfKeyEntriesMask { get; set; }
        MaskType PKIKeyNoEncMask { get; set; }
        MaskType PKIKeyNoSigMask { get; set; }
        MaskType PKIEncKeyFrameMask { get; set; }
        MaskType PKISigMask { get; set; }

        /// <summary>
        /// Cmd_PKI_CreateKeyPairCommand and Cmd_PKI_ImportKeyCommand share their names and types
        /// with IGenerateKeyPairModel and IImportKeyModel. In a class implementing these contracts
        /// together, one command instance backs each pair.
        /// </summary>
        ICommand Cmd_PKI_CreateKeyPairCommand { get; }
        ICommand Cmd_PKI_ExportPrivateKeyCommand { get; }
        ICommand Cmd_PKI_ExportPublicKeyCommand { get; }
        ICommand Cmd_PKI_ImportKeyCommand { get; }
        ICommand Cmd_PKI_UpdateKeyEntriesCommand { get; }
    }
}
