/*
 * Backs a form that collects the flags and hex-string fields for a PKI_ImportKey command and sends
 * them to a SAM provider resolved from the Unity container. The constructor fills each drop-down
 * list with its allowed hex strings, selects the first entry of each list and gives every field a
 * one-byte hex mask. When the bound import command runs, a queued dispatcher action converts the
 * current selections to bytes, packs them with the flags into a PKI_KeyEntry and an argument map,
 * and hands that map to the provider. Serialize and Deserialize write and read flags, lists,
 * selections and masks in one fixed order, so the two methods must be changed together.
 */
namespace GALRENIA.Modules.ModuleSam
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;

    using ActionService;

    using Microsoft.Practices.Unity;

    using static BraviNor.Hal.SamAV2;

    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Resources;
    using GALRENIA.Modules.Menu;
    using GALRENIA.Modules.ModuleSam.Core;

    #endregion

    /// <summary>
    /// View model for the PKI_ImportKey form. Every list and selection property raises a change
    /// notification through the base class when set, so replacing a whole list (as Deserialize
    /// does) refreshes bound controls; the mask properties raise none.
    /// </summary>
    public class ImportKeyModel : BaseModel, IImportKeyModel
    {
        #region Fields

        /// <summary>
        /// Provider registered under the name "SAMProvider"; it decides whether the import command
        /// is enabled and runs the command itself.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so later code can resolve further services from the same container the base class
        /// received.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// The eight option flags are nullable so they can bind to three-state controls; every read
        /// in ExecuteCmd_PKI_ImportKeyCommand treats null the same as false.
        /// </summary>
        private System.Nullable<bool> m_UpdateOnlyKeySettings = false;
        private System.Nullable<bool> m_PrivateKeyIsIncluded = false;
        private System.Nullable<bool> m_DisableKeyEntry = false;
        private System.Nullable<bool> m_DisableSigHandling = false;
        private System.Nullable<bool> m_CRTRepresentation = false;
        private System.Nullable<bool> m_AllowPrivateKeyExport = false;
        private System.Nullable<bool> m_DisableEncHandling = false;
        private System.Nullable<bool> m_EnableUpdateKeyEntries = false;
        /// <summary>
        /// Each field comes as a pair: a list of allowed hex strings shown in a drop-down and the
        /// currently selected string, which is the value sent to the SAM when the command runs.
        /// </summary>
        private ObservableCollection<string> m_PKIKeyNoList;
        private string m_SelectedPKIKeyNo;
        private ObservableCollection<string> m_KeyNoCEKList;
        private string m_SelectedKeyNoCEK;
        private ObservableCollection<string> m_KeyNoVCEKList;
        private string m_SelectedKeyNoVCEK;
        private ObservableCollection<string> m_RefNoKUCList;
        private string m_SelectedRefNoKUC;
        private ObservableCollection<string> m_PKIeLenList;
        private string m_SelectedPKIeLen;
        private ObservableCollection<string> m_PKIeList;
        private string m_SelectedPKIe;
        private ObservableCollection<string> m_PKInLenList;
        private string m_SelectedPKInLen;
        private ObservableCollection<string> m_PKIpLenList;
        private string m_SelectedPKIpLen;
        private ObservableCollection<string> m_PKIqLenList;
        private string m_SelectedPKIqLen;
        private ObservableCollection<string> m_PKInList;
        private string m_SelectedPKIn;
        private ObservableCollection<string> m_PKIpList;
        private string m_SelectedPKIp;
        private ObservableCollection<string> m_PKIqList;
        private string m_SelectedPKIq;
        private ObservableCollection<string> m_PKIdPList;
        private string m_SelectedPKIdP;
        private ObservableCollection<string> m_PKIdQList;
        private string m_SelectedPKIdQ;
        private ObservableCollection<string> m_PKIipqList;
        private string m_SelectedPKIipq;
        /// <summary>
        /// Created on first read of Cmd_PKI_ImportKeyCommand and reused afterwards, so every
        /// binding shares one command instance.
        /// </summary>
        private RelayCommand m_Cmd_PKI_ImportKeyCommand;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds every list before any selection is set, because each selection is taken with
        /// First() and would throw on an empty list.
        /// </summary>
        public ImportKeyModel(IUnityContainer container)
            : base("ImportKey", container)
        {
            m_container = container;
            // Resolution happens here, so constructing the model fails if no IProvider is
            // registered under this name.
            m_provider = container.Resolve<IProvider>("SAMProvider");

            // Only three key numbers are offered for the entry being imported: 0x00, 0x01 and
            // 0x02.
            m_PKIKeyNoList = new ObservableCollection<string>
                                 {
                                     "0x00", 
                                     "0x01", 
                                     "0x02"
                                 };

            // Offers 127 entries, 0x00 through 0x7E; with format "0x{0:X2}" the value 10 becomes
            // "0x0A" and 126 becomes "0x7E".
            m_KeyNoCEKList = new ObservableCollection<string>();
            // A byte counter works here because the bound 0x7E is below 0xFF; at i = 0x7F the test
            // fails and the loop ends.
            for (byte i = 0x00; i <= 0x7E; i++)
            {
                m_KeyNoCEKList.Add(string.Format("0x{0:X2}", i));
            }

            // Offers all 256 byte values, "0x00" through "0xFF".
            m_KeyNoVCEKList = new ObservableCollection<string>();
            // The counter is an int because a byte counter could never exceed 0xFF: it would wrap
            // to 0 after 255 and the test i <= 0xFF would stay true forever.
            for (int i = 0x00; i <= 0xFF; i++)
            {
                m_KeyNoVCEKList.Add(string.Format("0x{0:X2}", i));
            }

            // Builds sixteen entries, "0x00" through "0x0F", then appends one more below.
            m_RefNoKUCList = new ObservableCollection<string>();
            for (byte i = 0x00; i <= 0x0F; i++)
            {
                m_RefNoKUCList.Add(string.Format("0x{0:X2}", i));
            }

            // The format string has no placeholder, so the argument is ignored and the text added
            // is just "0xFF", giving the list 17 entries in all.
            m_RefNoKUCList.Add(string.Format("0xFF", 0xFF));

            // The length lists start with a single two-byte zero entry, "0x0000", while the value
            // lists below start with a single one-byte "0x00".
            m_PKIeLenList = new ObservableCollection<string>
                                {
                                    "0x0000"
                                };

            m_PKInLenList = new ObservableCollection<string>
                                {
                                    "0x0000"
                                };
            m_PKIpLenList = new ObservableCollection<string>
                                {
                                    "0x0000"
                                };
            m_PKIqLenList = new ObservableCollection<string>
                                {
                                    "0x0000"
                                };
            // Each value list starts with one "0x00" entry, so it has something to select at
            // construction; the lists are replaced wholesale, not cleared, when a saved state is
            // loaded.
            m_PKIeList = new ObservableCollection<string>
                             {
                                 "0x00"
                             };
            m_PKInList = new ObservableCollection<string>
                             {
                                 "0x00"
                             };
            m_PKIpList = new ObservableCollection<string>
                             {
                                 "0x00"
                             };
            m_PKIqList = new ObservableCollection<string>
                             {
                                 "0x00"
                             };
            m_PKIdPList = new ObservableCollection<string>
                              {
                                  "0x00"
                              };
            m_PKIdQList = new ObservableCollection<string>
                              {
                                  "0x00"
                              };
            m_PKIipqList = new ObservableCollection<string>
                               {
                                   "0x00"
                               };

            // Assigned through the properties, not the fields, so each selection raises its change
            // notification at construction.
            SelectedPKIKeyNo = m_PKIKeyNoList.First();
            SelectedKeyNoCEK = m_KeyNoCEKList.First();
            SelectedKeyNoVCEK = m_KeyNoVCEKList.First();
            SelectedRefNoKUC = m_RefNoKUCList.First();
            SelectedPKIeLen = m_PKIeLenList.First();
            SelectedPKIe = m_PKIeList.First();
            SelectedPKInLen = m_PKInLenList.First();
            SelectedPKIpLen = m_PKIpLenList.First();
            SelectedPKIqLen = m_PKIqLenList.First();
            SelectedPKIn = m_PKInList.First();
            SelectedPKIp = m_PKIpList.First();
            SelectedPKIq = m_PKIqList.First();
            SelectedPKIdP = m_PKIdPList.First();
            SelectedPKIdQ = m_PKIdQList.First();
            SelectedPKIipq = m_PKIipqList.First();

            // Every field starts with the same one-byte hex mask, including the two-byte length
            // fields. The masks are passed to HexStringConverter when the command converts
            // selections to bytes.
            KeyNoMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIKeyNoMask = (MaskType.MaskExp_1_Hex_Byte);
            KeyNoCEKMask = (MaskType.MaskExp_1_Hex_Byte);
            KeyNoVCEKMask = (MaskType.MaskExp_1_Hex_Byte);
            RefNoKUCMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIeLenMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIeMask = (MaskType.MaskExp_1_Hex_Byte);
            PKInLenMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIpLenMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIqLenMask = (MaskType.MaskExp_1_Hex_Byte);
            PKInMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIpMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIqMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIdPMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIdQMask = (MaskType.MaskExp_1_Hex_Byte);
            PKIipqMask = (MaskType.MaskExp_1_Hex_Byte);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// When true, the import option sent to the SAM is marked settings-only; null and false
        /// both send false.
        /// </summary>
        public System.Nullable<bool> UpdateOnlyKeySettings
        {
            get
            {
                return m_UpdateOnlyKeySettings;
            }

            set
            {
                m_UpdateOnlyKeySettings = value;
                Notify("UpdateOnlyKeySettings");
            }
        }

        public System.Nullable<bool> PrivateKeyIsIncluded
        {
            get
            {
                return m_PrivateKeyIsIncluded;
            }

            set
            {
                m_PrivateKeyIsIncluded = value;
                Notify("PrivateKeyIsIncluded");
            }
        }

        public System.Nullable<bool> DisableKeyEntry
        {
            get
            {
                return m_DisableKeyEntry;
            }

            set
            {
                m_DisableKeyEntry = value;
                Notify("DisableKeyEntry");
            }
        }

        public System.Nullable<bool> DisableSigHandling
        {
            get
            {
                return m_DisableSigHandling;
            }

            set
            {
                m_DisableSigHandling = value;
                Notify("DisableSigHandling");
            }
        }

        public System.Nullable<bool> CRTRepresentation
        {
            get
            {
                return m_CRTRepresentation;
            }

            set
            {
                m_CRTRepresentation = value;
                Notify("CRTRepresentation");
            }
        }

        public System.Nullable<bool> AllowPrivateKeyExport
        {
            get
            {
                return m_AllowPrivateKeyExport;
            }

            set
            {
                m_AllowPrivateKeyExport = value;
                Notify("AllowPrivateKeyExport");
            }
        }

        public System.Nullable<bool> DisableEncHandling
        {
            get
            {
                return m_DisableEncHandling;
            }

            set
            {
                m_DisableEncHandling = value;
                Notify("DisableEncHandling");
            }
        }

        public System.Nullable<bool> EnableUpdateKeyEntries
        {
            get
            {
                return m_EnableUpdateKeyEntries;
            }

            set
            {
                m_EnableUpdateKeyEntries = value;
                Notify("EnableUpdateKeyEntries");
            }
        }

        /// <summary>
        /// Replacing the list does not change SelectedPKIKeyNo, so a selection can name a value
        /// that is no longer in the new list.
        /// </summary>
        public ObservableCollection<string> PKIKeyNoList
        {
            get
            {
                return m_PKIKeyNoList;
            }

            set
            {
                m_PKIKeyNoList = value;
                Notify("PKIKeyNoList");
            }
        }

        /// <summary>
        /// The string converted to the key number passed as the "KeyNo" argument of the command.
        /// </summary>
        public string SelectedPKIKeyNo
        {
            get
            {
                return m_SelectedPKIKeyNo;
            }

            set
            {
                m_SelectedPKIKeyNo = value;
                Notify("SelectedPKIKeyNo");
            }
        }

        /// <summary>
        /// Source list for SelectedKeyNoCEK, which is converted to PKI_KeyEntry.KeyNoCEK.
        /// </summary>
        public ObservableCollection<string> KeyNoCEKList
        {
            get
            {
                return m_KeyNoCEKList;
            }

            set
            {
                m_KeyNoCEKList = value;
                Notify("KeyNoCEKList");
            }
        }

        public string SelectedKeyNoCEK
        {
            get
            {
                return m_SelectedKeyNoCEK;
            }

            set
            {
                m_SelectedKeyNoCEK = value;
                Notify("SelectedKeyNoCEK");
            }
        }

        /// <summary>
        /// Source list for SelectedKeyNoVCEK, which is converted to PKI_KeyEntry.KeyVCEK.
        /// </summary>
        public ObservableCollection<string> KeyNoVCEKList
        {
            get
            {
                return m_KeyNoVCEKList;
            }

            set
            {
                m_KeyNoVCEKList = value;
                Notify("KeyNoVCEKList");
            }
        }

        public string SelectedKeyNoVCEK
        {
            get
            {
                return m_SelectedKeyNoVCEK;
            }

            set
            {
                m_SelectedKeyNoVCEK = value;
                Notify("SelectedKeyNoVCEK");
            }
        }

        /// <summary>
        /// Source list for SelectedRefNoKUC, which is converted to PKI_KeyEntry.RefNoKUC.
        /// </summary>
        public ObservableCollection<string> RefNoKUCList
        {
            get
            {
                return m_RefNoKUCList;
            }

            set
            {
                m_RefNoKUCList = value;
                Notify("RefNoKUCList");
            }
        }

        public string SelectedRefNoKUC
        {
            get
            {
                return m_SelectedRefNoKUC;
            }

            set
            {
                m_SelectedRefNoKUC = value;
                Notify("SelectedRefNoKUC");
            }
        }

        /// <summary>
        /// The selected length values from this and the other length lists are stored and saved,
        /// but ExecuteCmd_PKI_ImportKeyCommand reads none of them when it builds the key entry.
        /// </summary>
        public ObservableCollection<string> PKIeLenList
        {
            get
            {
                return m_PKIeLenList;
            }

            set
            {
                m_PKIeLenList = value;
                Notify("PKIeLenList");
            }
        }

        public string SelectedPKIeLen
        {
            get
            {
                return m_SelectedPKIeLen;
            }

            set
            {
                m_SelectedPKIeLen = value;
                Notify("SelectedPKIeLen");
            }
        }

        /// <summary>
        /// Its selection is converted as a byte array, not a single byte, and stored in
        /// PKI_KeyEntry.e; the other value lists map the same way to N, P, Q, DP, DQ and IPQ.
        /// </summary>
        public ObservableCollection<string> PKIeList
        {
            get
            {
                return m_PKIeList;
            }

            set
            {
                m_PKIeList = value;
                Notify("PKIeList");
            }
        }

        public string SelectedPKIe
        {
            get
            {
                return m_SelectedPKIe;
            }

            set
            {
                m_SelectedPKIe = value;
                Notify("SelectedPKIe");
            }
        }

        public ObservableCollection<string> PKInLenList
        {
            get
            {
                return m_PKInLenList;
            }

            set
            {
                m_PKInLenList = value;
                Notify("PKInLenList");
            }
        }

        public string SelectedPKInLen
        {
            get
            {
                return m_SelectedPKInLen;
            }

            set
            {
                m_SelectedPKInLen = value;
                Notify("SelectedPKInLen");
            }
        }

        public ObservableCollection<string> PKInList
        {
            get
            {
                return m_PKInList;
            }

            set
            {
                m_PKInList = value;
                Notify("PKInList");
            }
        }

        public string SelectedPKIn
        {
            get
            {
                return m_SelectedPKIn;
            }

            set
            {
                m_SelectedPKIn = value;
                Notify("SelectedPKIn");
            }
        }

        public ObservableCollection<string> PKIpLenList
        {
            get
            {
                return m_PKIpLenList;
            }

            set
            {
                m_PKIpLenList = value;
                Notify("PKIpLenList");
            }
        }

        public string SelectedPKIpLen
        {
            get
            {
                return m_SelectedPKIpLen;
            }

            set
            {
                m_SelectedPKIpLen = value;
                Notify("SelectedPKIpLen");
            }
        }

        public ObservableCollection<string> PKIpList
        {
            get
            {
                return m_PKIpList;
            }

            set
            {
                m_PKIpList = value;
                Notify("PKIpList");
            }
        }

        public string SelectedPKIp
        {
            get
            {
                return m_SelectedPKIp;
            }

            set
            {
                m_SelectedPKIp = value;
                Notify("SelectedPKIp");
            }
        }

        public ObservableCollection<string> PKIqLenList
        {
            get
            {
                return m_PKIqLenList;
            }

            set
            {
                m_PKIqLenList = value;
                Notify("PKIqLenList");
            }
        }

        public string SelectedPKIqLen
        {
            get
            {
                return m_SelectedPKIqLen;
            }

            set
            {
                m_SelectedPKIqLen = value;
                Notify("SelectedPKIqLen");
            }
        }

        public ObservableCollection<string> PKIqList
        {
            get
            {
                return m_PKIqList;
            }

            set
            {
                m_PKIqList = value;
                Notify("PKIqList");
            }
        }

        public string SelectedPKIq
        {
            get
            {
                return m_SelectedPKIq;
            }

            set
            {
                m_SelectedPKIq = value;
                Notify("SelectedPKIq");
            }
        }

        public ObservableCollection<string> PKIdPList
        {
            get
            {
                return m_PKIdPList;
            }

            set
            {
                m_PKIdPList = value;
                Notify("PKIdPList");
            }
        }

        public string SelectedPKIdP
        {
            get
            {
                return m_SelectedPKIdP;
            }

            set
            {
                m_SelectedPKIdP = value;
                Notify("SelectedPKIdP");
            }
        }

        public ObservableCollection<string> PKIdQList
        {
            get
            {
                return m_PKIdQList;
            }

            set
            {
                m_PKIdQList = value;
                Notify("PKIdQList");
            }
        }

        public string SelectedPKIdQ
        {
            get
            {
                return m_SelectedPKIdQ;
            }

            set
            {
                m_SelectedPKIdQ = value;
                Notify("SelectedPKIdQ");
            }
        }

        public ObservableCollection<string> PKIipqList
        {
            get
            {
                return m_PKIipqList;
            }

            set
            {
                m_PKIipqList = value;
                Notify("PKIipqList");
            }
        }

        public string SelectedPKIipq
        {
            get
            {
                return m_SelectedPKIipq;
            }

            set
            {
                m_SelectedPKIipq = value;
                Notify("SelectedPKIipq");
            }
        }

        /// <summary>
        /// The masks are plain auto-properties without change notification, so changing one at run
        /// time does not update any bound control.
        /// </summary>
        public MaskType KeyNoVCEKMask { get; set; }

        public MaskType KeyNoCEKMask { get; set; }

        /// <summary>
        /// Set in the constructor and saved and loaded with the others, but not used when the
        /// command converts selections.
        /// </summary>
        public MaskType KeyNoMask { get; set; }

        public MaskType PKIKeyNoMask { get; set; }

        public MaskType RefNoKUCMask { get; set; }

        public MaskType PKIeLenMask { get; set; }

        public MaskType PKIeMask { get; set; }

        public MaskType PKInLenMask { get; set; }

        public MaskType PKInMask { get; set; }

        public MaskType PKIpLenMask { get; set; }

        public MaskType PKIpMask { get; set; }

        public MaskType PKIqLenMask { get; set; }

        public MaskType PKIqMask { get; set; }

        public MaskType PKIdPMask { get; set; }

        public MaskType PKIdQMask { get; set; }

        public MaskType PKIipqMask { get; set; }

        /// <summary>
        /// The command's CanExecute check asks the provider each time it is queried, so enabling
        /// follows the provider's state, not anything held in this model.
        /// </summary>
        public ICommand Cmd_PKI_ImportKeyCommand
        {
            get
            {
                // Lazy creation on first access; the ?? assignment stores the new command so later
                // reads return the same one.
                return m_Cmd_PKI_ImportKeyCommand
                       ?? (m_Cmd_PKI_ImportKeyCommand = new RelayCommand(ExecuteCmd_PKI_ImportKeyCommand, CanExecuteCommand));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The argument is ignored; whether the button is enabled depends only on the provider's
        /// answer.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Builds the option, key number and key entry from the current selections, packs them into
        /// SamData and sends them as "PKI_ImportKey". The work is queued on the dispatcher, so this
        /// method returns before the SAM command runs.
        /// </summary>
        private void ExecuteCmd_PKI_ImportKeyCommand(object arg)
        {
            // BeginInvoke queues the lambda at Normal priority on the model's dispatcher;
            // properties are read when the lambda runs, not when the command was invoked, so edits
            // made in between are included.
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, 
                new System.Threading.ThreadStart(
                    () =>
                        {
                            PKI_ImportKey_Option pKI_ImportKey_Option = new PKI_ImportKey_Option();
                            // For a nullable bool, GetValueOrDefault() is false when there is no
                            // value, so the result is true only for an explicit true; null and
                            // false both give false.
                            pKI_ImportKey_Option.importSettingsOnly = UpdateOnlyKeySettings.GetValueOrDefault() && UpdateOnlyKeySettings.HasValue;

                            // The key number is sent as its own argument, separate from the key
                            // entry.
                            var keyNo = HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);

                            // Byte-array fields take their bytes from the selected strings; the
                            // single-byte key and reference numbers use StringToByte with their
                            // own masks.
                            var PKIKeyEntry = new PKI_KeyEntry();
                            PKIKeyEntry.DP = HexStringConverter.StringToByteArray(SelectedPKIdP, PKIdPMask);
                            PKIKeyEntry.DQ = HexStringConverter.StringToByteArray(SelectedPKIdQ, PKIdQMask);
                            PKIKeyEntry.e = HexStringConverter.StringToByteArray(SelectedPKIe, PKIeMask);
                            PKIKeyEntry.IPQ = HexStringConverter.StringToByteArray(SelectedPKIipq, PKIipqMask);
                            PKIKeyEntry.KeyNoCEK = HexStringConverter.StringToByte(SelectedKeyNoCEK, KeyNoCEKMask);
                            PKIKeyEntry.KeyVCEK = HexStringConverter.StringToByte(SelectedKeyNoVCEK, KeyNoVCEKMask);
                            PKIKeyEntry.N = HexStringConverter.StringToByteArray(SelectedPKIn, PKInMask);
                            PKIKeyEntry.P = HexStringConverter.StringToByteArray(SelectedPKIp, PKIpMask);
                            // The settings object must be created before its flags are assigned,
                            // otherwise the next line would dereference a null PKISet.
                            PKIKeyEntry.PKISet = new PKI_KeyEntry.PKI_Set();
                            // Each of the seven key-entry flags follows the same rule as the
                            // import option: only an explicit true is sent as true.
                            PKIKeyEntry.PKISet.allowPrivateKeyExport = AllowPrivateKeyExport.GetValueOrDefault() && AllowPrivateKeyExport.HasValue;
                            PKIKeyEntry.PKISet.CRTRepresentation = CRTRepresentation.GetValueOrDefault() && CRTRepresentation.HasValue;
                            PKIKeyEntry.PKISet.disabledEncryptionHandling = DisableEncHandling.GetValueOrDefault() && DisableEncHandling.HasValue;
                            PKIKeyEntry.PKISet.disabledKeyEntry = DisableKeyEntry.GetValueOrDefault() && DisableKeyEntry.HasValue;
                            PKIKeyEntry.PKISet.disabledSignatureHandling = DisableSigHandling.GetValueOrDefault() && DisableSigHandling.HasValue;
                            PKIKeyEntry.PKISet.enabledUpdateKeyEntries = EnableUpdateKeyEntries.GetValueOrDefault() && EnableUpdateKeyEntries.HasValue;
                            PKIKeyEntry.PKISet.privateKeyIncluded = PrivateKeyIsIncluded.GetValueOrDefault() && PrivateKeyIsIncluded.HasValue;
                            PKIKeyEntry.Q = HexStringConverter.StringToByteArray(SelectedPKIq, PKIqMask);
                            PKIKeyEntry.RefNoKUC = HexStringConverter.StringToByte(SelectedRefNoKUC, RefNoKUCMask);

                            // Each argument is stored as a two-element list holding the value and
                            // then its type, keyed by the argument name the provider looks up.
                            SamData samData = new SamData();
                            // Add throws on a duplicate key, so each name can appear only once in
                            // the map.
                            samData.ArgumentMap.Add("Option", new List<object> { pKI_ImportKey_Option, typeof(PKI_ImportKey_Option) });
                            samData.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(Byte) });
                            samData.ArgumentMap.Add("PKIKeyEntry", new List<object> { PKIKeyEntry, typeof(PKI_KeyEntry) });
                             
                            // The command name and argument map are handed to the provider; any
                            // exception from it or from the conversions above surfaces on the
                            // dispatcher thread, not in the command invoker.
                            this.m_provider.ExecuteSamCommand("PKI_ImportKey", samData);
                        }));
        }

        /// <summary>
        /// Empty: this model's work is done through Cmd_PKI_ImportKeyCommand, not through the base
        /// Execute.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes state in four groups: the eight flags, the fifteen lists, the fifteen selections
        /// and the sixteen masks. Deserialize reads them back by position, so adding, removing or
        /// reordering a line here needs the same change there.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Nullable flags are boxed as the bool value or as null, and Deserialize casts
                // each back to System.Nullable<bool>.
                formatter.Serialize(stream, PrivateKeyIsIncluded);
                formatter.Serialize(stream, CRTRepresentation);
                formatter.Serialize(stream, AllowPrivateKeyExport);
                formatter.Serialize(stream, DisableKeyEntry);
                formatter.Serialize(stream, DisableEncHandling);
                formatter.Serialize(stream, DisableSigHandling);
                formatter.Serialize(stream, EnableUpdateKeyEntries);
                formatter.Serialize(stream, UpdateOnlyKeySettings);
                // Whole lists are written, so any entries added to a list at run time are saved
                // and restored with it.
                formatter.Serialize(stream, PKIKeyNoList);
                formatter.Serialize(stream, KeyNoCEKList);
                formatter.Serialize(stream, KeyNoVCEKList);
                formatter.Serialize(stream, RefNoKUCList);
                formatter.Serialize(stream, PKIeLenList);
                formatter.Serialize(stream, PKIeList);
                formatter.Serialize(stream, PKInLenList);
                formatter.Serialize(stream, PKIpLenList);
                formatter.Serialize(stream, PKIqLenList);
                formatter.Serialize(stream, PKInList);
                formatter.Serialize(stream, PKIpList);
                formatter.Serialize(stream, PKIqList);
                formatter.Serialize(stream, PKIdPList);
                formatter.Serialize(stream, PKIdQList);
                formatter.Serialize(stream, PKIipqList);
                // Selections are saved as the exact strings, so a restored selection keeps its
                // value even if it is not in its restored list.
                formatter.Serialize(stream, SelectedPKIKeyNo);
                formatter.Serialize(stream, SelectedKeyNoCEK);
                formatter.Serialize(stream, SelectedKeyNoVCEK);
                formatter.Serialize(stream, SelectedRefNoKUC);
                formatter.Serialize(stream, SelectedPKIeLen);
                formatter.Serialize(stream, SelectedPKIe);
                formatter.Serialize(stream, SelectedPKInLen);
                formatter.Serialize(stream, SelectedPKIpLen);
                formatter.Serialize(stream, SelectedPKIqLen);
                formatter.Serialize(stream, SelectedPKIn);
                formatter.Serialize(stream, SelectedPKIp);
                formatter.Serialize(stream, SelectedPKIq);
                formatter.Serialize(stream, SelectedPKIdP);
                formatter.Serialize(stream, SelectedPKIdQ);
                formatter.Serialize(stream, SelectedPKIipq);
                // KeyNoMask is saved first among the masks even though it sits apart from the
                // per-field masks.
                formatter.Serialize(stream, KeyNoMask);
                formatter.Serialize(stream, PKIKeyNoMask);
                formatter.Serialize(stream, KeyNoCEKMask);
                formatter.Serialize(stream, KeyNoVCEKMask);
                formatter.Serialize(stream, RefNoKUCMask);
                formatter.Serialize(stream, PKIeLenMask);
                formatter.Serialize(stream, PKIeMask);
                formatter.Serialize(stream, PKInLenMask);
                formatter.Serialize(stream, PKIpLenMask);
                formatter.Serialize(stream, PKIqLenMask);
                formatter.Serialize(stream, PKInMask);
                formatter.Serialize(stream, PKIpMask);
                formatter.Serialize(stream, PKIqMask);
                formatter.Serialize(stream, PKIdPMask);
                formatter.Serialize(stream, PKIdQMask);
                formatter.Serialize(stream, PKIipqMask);
            }
            catch (Exception ex)
            {
                // Rethrowing with a bare throw keeps the original stack trace; the stream may
                // already hold part of the state.
                throw;
            }
        }   

        /// <summary>
        /// Reads values in the exact order Serialize wrote them; each value is cast to the type
        /// written at that position, so a stream written in another order fails with
        /// InvalidCastException or loads values into the wrong fields.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Assignments go through the property setters, so each restored flag, list and
                // selection raises a change notification and bound controls update as the stream
                // is read.
                PrivateKeyIsIncluded = (System.Nullable<bool>)formatter.Deserialize(stream);
                CRTRepresentation = (System.Nullable<bool>)formatter.Deserialize(stream);
                AllowPrivateKeyExport = (System.Nullable<bool>)formatter.Deserialize(stream);
                DisableKeyEntry = (System.Nullable<bool>)formatter.Deserialize(stream);
                DisableEncHandling = (System.Nullable<bool>)formatter.Deserialize(stream);
                DisableSigHandling = (System.Nullable<bool>)formatter.Deserialize(stream);
                EnableUpdateKeyEntries = (System.Nullable<bool>)formatter.Deserialize(stream);
                UpdateOnlyKeySettings = (System.Nullable<bool>)formatter.Deserialize(stream);
                // The restored collection replaces the one built in the constructor, so bindings
                // must rely on the change notification to pick up the new instance.
                PKIKeyNoList = (ObservableCollection<string>)formatter.Deserialize(stream);
                KeyNoCEKList = (ObservableCollection<string>)formatter.Deserialize(stream);
                KeyNoVCEKList = (ObservableCollection<string>)formatter.Deserialize(stream);
                RefNoKUCList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIeLenList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIeList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKInLenList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIpLenList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIqLenList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKInList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIpList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIqList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIdPList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIdQList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIipqList = (ObservableCollection<string>)formatter.Deserialize(stream);
                // Selections are restored after their lists, so each list is already in place when
                // its selection changes.
                SelectedPKIKeyNo = (string)formatter.Deserialize(stream);
                SelectedKeyNoCEK = (string)formatter.Deserialize(stream);
                SelectedKeyNoVCEK = (string)formatter.Deserialize(stream);
                SelectedRefNoKUC = (string)formatter.Deserialize(stream);
                SelectedPKIeLen = (string)formatter.Deserialize(stream);
                SelectedPKIe = (string)formatter.Deserialize(stream);
                SelectedPKInLen = (string)formatter.Deserialize(stream);
                SelectedPKIpLen = (string)formatter.Deserialize(stream);
                SelectedPKIqLen = (string)formatter.Deserialize(stream);
                SelectedPKIn = (string)formatter.Deserialize(stream);
                SelectedPKIp = (string)formatter.Deserialize(stream);
                SelectedPKIq = (string)formatter.Deserialize(stream);
                SelectedPKIdP = (string)formatter.Deserialize(stream);
                SelectedPKIdQ = (string)formatter.Deserialize(stream);
                SelectedPKIipq = (string)formatter.Deserialize(stream);
                // Masks are read last and raise no notification; they only affect how selections
                // are converted the next time the command runs.
                KeyNoMask = (MaskType)formatter.Deserialize(stream);
                PKIKeyNoMask = (MaskType)formatter.Deserialize(stream);
                KeyNoCEKMask = (MaskType)formatter.Deserialize(stream);
                KeyNoVCEKMask = (MaskType)formatter.Deserialize(stream);
                RefNoKUCMask = (MaskType)formatter.Deserialize(stream);
                PKIeLenMask = (MaskType)formatter.Deserialize(stream);
                PKIeMask = (MaskType)formatter.Deserialize(stream);
                PKInLenMask = (MaskType)formatter.Deserialize(stream);
                PKIpLenMask = (MaskType)formatter.Deserialize(stream);
                PKIqLenMask = (MaskType)formatter.Deserialize(stream);
                PKInMask = (MaskType)formatter.Deserialize(stream);
                PKIpMask = (MaskType)formatter.Deserialize(stream);
                PKIqMask = (MaskType)formatter.Deserialize(stream);
                PKIdPMask = (MaskType)formatter.Deserialize(stream);
                PKIdQMask = (MaskType)formatter.Deserialize(stream);
                PKIipqMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged; any properties assigned before the failure
                // keep their new values, so the model may end up holding a mix of loaded and
                // earlier state.
                throw;
            }
        }

        #endregion
    }
}
