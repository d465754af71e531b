/*
 * Reads a key entry out of a SAM through a provider resolved from the Unity container and shows
 * its parts as selectable hex strings for binding. Two commands send either "PKI_ExportPrivateKey"
 * or "PKI_ExportPublicKey" with the selected key number. They then unpack the returned
 * PKI_KeyEntry into observable string lists, their current selections and a set of nullable flags.
 * Nearly every setter also writes the same value into an ImportKeyModel resolved from the
 * container, which keeps that model's lists and selections in step with this one. Serialize and
 * Deserialize save and restore all bound state through an IFormatter in a fixed sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Practices.Unity;
using System.Threading;
using ActionService;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using static BraviNor.Hal.SamAV2;
using System.Runtime.Serialization;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Each list property holds the hex strings offered for one field, and its Selected partner
    /// holds the current choice. The mask properties hold the MaskType passed to HexStringConverter
    /// when strings and numbers are converted.
    /// </summary>
    public class ExportKeyModel : BaseModel, IExportKeyModel
    {
        /// <summary>
        /// Provider registered under the name "SAMProvider". It both runs the SAM commands and
        /// decides whether the commands may execute.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Container passed in at construction. It is kept after the provider and the import model
        /// have been resolved from it.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Import model that receives a copy of most values set here. Many setters call Contains
        /// and Add on its lists, so those lists must exist before any such setter runs.
        /// </summary>
        private ImportKeyModel importKeyModel;

        /// <summary>
        /// Fills every list with its default entries and selects the first entry of each. The
        /// backing fields are assigned directly, so the import model's own lists are not replaced
        /// at this point; only the later selection setters touch them.
        /// </summary>
        public ExportKeyModel(IUnityContainer container)
            : base("ExportKey", container)
        {
            m_container = container;
            // Resolution by name means a different IProvider registration under another name is
            // not picked up here.
            m_provider = container.Resolve<IProvider>("SAMProvider");
            // Must run before the selection setters below, because each of them dereferences
            // importKeyModel.
            importKeyModel = m_container.Resolve<ImportKeyModel>();

            // Three key numbers are offered, 0x00 to 0x02, as "0x"-prefixed two-digit uppercase
            // hex.
            m_PKIKeyNoList = new ObservableCollection<string> { "0x00", "0x01", "0x02" };

            // The byte loop runs from 0 to 126, so the list holds 127 entries, from "0x00" up to
            // "0x7E".
            m_KeyNoCEKList = new ObservableCollection<string>();
            for (byte i = 0; i <= 126; i++)
                m_KeyNoCEKList.Add(string.Format("0x{0:X2}", i));

            // The counter is an int because a byte counter could never exceed 255, so the
            // condition i <= 255 would never become false. The list ends up with 256 entries,
            // "0x00" to "0xFF".
            m_KeyNoVCEKList = new ObservableCollection<string>();
            for (int i = 0; i <= 255; i++)
                m_KeyNoVCEKList.Add(string.Format("0x{0:X2}", i));

            // Holds 0x00 through 0x0F, sixteen entries, with one more appended on the next line.
            m_RefNoKUCList = new ObservableCollection<string>();
            for (byte i = 0x00; i <= 0x0F; i++)
                m_RefNoKUCList.Add(string.Format("0x{0:X2}", i));
            // The format string contains no placeholder, so the byte argument is ignored and the
            // literal "0xFF" becomes the seventeenth entry.
            m_RefNoKUCList.Add(string.Format("0xFF", (byte)255));

            // Length lists start with a single four-digit zero, matching the strings the export
            // handlers later produce with UShortToString.
            m_PKIeLenList = new ObservableCollection<string> { "0x0000" };
            m_PKInLenList = new ObservableCollection<string> { "0x0000" };
            m_PKIpLenList = new ObservableCollection<string> { "0x0000" };
            m_PKIqLenList = new ObservableCollection<string> { "0x0000" };

            // Value lists start with a single two-digit zero. The public-key handler selects this
            // same string again when a component comes back null.
            m_PKIeList = new ObservableCollection<string> { "0x00" };
            m_PKInList = new ObservableCollection<string> { "0x00" };
            m_PKIpList = new ObservableCollection<string> { "0x00" };
            m_PKIqList = new ObservableCollection<string> { "0x00" };
            m_PKIdPList = new ObservableCollection<string> { "0x00" };
            m_PKIdQList = new ObservableCollection<string> { "0x00" };
            m_PKIipqList = new ObservableCollection<string> { "0x00" };

            // Goes through the property setters, so each default is also added to the matching
            // import-model list if that list lacks it, and becomes the import model's selection
            // too. SelectedKeyNoVCEK is the exception: it only copies the selection.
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

            // Every mask starts as Auto. Later conversions in the export handlers read whatever
            // mask is current at that moment.
            KeyNoMask = MaskType.Auto;
            PKIKeyNoMask = MaskType.Auto;
            KeyNoCEKMask = MaskType.Auto;
            KeyNoVCEKMask = MaskType.Auto;
            RefNoKUCMask = MaskType.Auto;
            PKIeLenMask = MaskType.Auto;
            PKIeMask = MaskType.Auto;
            PKInLenMask = MaskType.Auto;
            PKIpLenMask = MaskType.Auto;
            PKIqLenMask = MaskType.Auto;
            PKInMask = MaskType.Auto;
            PKIpMask = MaskType.Auto;
            PKIqMask = MaskType.Auto;
            PKIdPMask = MaskType.Auto;
            PKIdQMask = MaskType.Auto;
            PKIipqMask = MaskType.Auto;
            NoOfKeyEntriesMask = MaskType.Auto;
            PKIKeyNoEncMask = MaskType.Auto;
            PKIKeyNoSigMask = MaskType.Auto;
            PKIEncKeyFrameMask = MaskType.Auto;
            PKISigMask = MaskType.Auto;
        }

        /// <summary>
        /// Nullable so a bound check box can also hold an indeterminate state. Starts false.
        /// </summary>
        private bool? m_PrivateKeyIsIncluded = false;
        /// <summary>
        /// Like the six flags after it, the setter stores the value, copies it to the import model
        /// and raises change notification. Notification happens after the copy, so listeners see
        /// both models already updated.
        /// </summary>
        public bool? PrivateKeyIsIncluded
        {
            get
            {
                return m_PrivateKeyIsIncluded;
            }
            set
            {
                m_PrivateKeyIsIncluded = value;
                // The flags are copied without comparison, so assigning the same value still
                // writes through to the import model and notifies.
                importKeyModel.PrivateKeyIsIncluded = value;
                Notify("PrivateKeyIsIncluded");
            }
        }

        /// <summary>
        /// Written by both export handlers from the returned key entry's settings, and restored by
        /// Deserialize.
        /// </summary>
        private bool? m_DisableKeyEntry = false;
        public bool? DisableKeyEntry
        {
            get
            {
                return m_DisableKeyEntry;
            }
            set
            {
                m_DisableKeyEntry = value;
                importKeyModel.DisableKeyEntry = value;
                Notify("DisableKeyEntry");
            }
        }

        /// <summary>
        /// Same write-through pattern: the stored value, the import model's value and the
        /// notification stay in step on every set.
        /// </summary>
        private bool? m_DisableSigHandling = false;
        public bool? DisableSigHandling
        {
            get
            {
                return m_DisableSigHandling;
            }
            set
            {
                m_DisableSigHandling = value;
                importKeyModel.DisableSigHandling = value;
                Notify("DisableSigHandling");
            }
        }

        /// <summary>
        /// Set from the returned settings' CRTRepresentation flag after each successful export.
        /// </summary>
        private bool? m_CRTRepresentation = false;
        public bool? CRTRepresentation
        {
            get
            {
                return m_CRTRepresentation;
            }
            set
            {
                m_CRTRepresentation = value;
                importKeyModel.CRTRepresentation = value;
                Notify("CRTRepresentation");
            }
        }

        /// <summary>
        /// Set from the returned settings' allowPrivateKeyExport flag after each successful export.
        /// </summary>
        private bool? m_AllowPrivateKeyExport = false;
        public bool? AllowPrivateKeyExport
        {
            get
            {
                return m_AllowPrivateKeyExport;
            }
            set
            {
                m_AllowPrivateKeyExport = value;
                importKeyModel.AllowPrivateKeyExport = value;
                Notify("AllowPrivateKeyExport");
            }
        }

        /// <summary>
        /// Set from the returned settings' disabledEncryptionHandling flag after each successful
        /// export.
        /// </summary>
        private bool? m_DisableEncHandling = false;
        public bool? DisableEncHandling
        {
            get
            {
                return m_DisableEncHandling;
            }
            set
            {
                m_DisableEncHandling = value;
                importKeyModel.DisableEncHandling = value;
                Notify("DisableEncHandling");
            }
        }

        /// <summary>
        /// Set from the returned settings' enabledUpdateKeyEntries flag after each successful
        /// export.
        /// </summary>
        private bool? m_EnableUpdateKeyEntries = false;
        public bool? EnableUpdateKeyEntries
        {
            get
            {
                return m_EnableUpdateKeyEntries;
            }
            set
            {
                m_EnableUpdateKeyEntries = value;
                importKeyModel.EnableUpdateKeyEntries = value;
                Notify("EnableUpdateKeyEntries");
            }
        }

        private ObservableCollection<string> m_PKIKeyNoList;
        /// <summary>
        /// Assigning a list hands the same collection instance to the import model. From then on,
        /// an Add made through either model shows up in both, including the Add made in the
        /// selection setter.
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
                importKeyModel.PKIKeyNoList = value;
                Notify("PKIKeyNoList");
            }
        }

        private string m_SelectedPKIKeyNo;
        /// <summary>
        /// Its value is parsed by both export handlers to pick the key number sent to the SAM.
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
                // Only the import model's list is checked and extended, and Add appends at its
                // end. This model's own list is not touched, so a value set from outside may be
                // selected here without appearing in PKIKeyNoList.
                if (!importKeyModel.PKIKeyNoList.Contains(value))
                    importKeyModel.PKIKeyNoList.Add(value);

                // The list is extended first so the import model's selection is already an item of
                // its list when it is assigned.
                importKeyModel.SelectedPKIKeyNo = value;
                Notify("SelectedPKIKeyNo");
            }
        }

        private ObservableCollection<string> m_KeyNoCEKList;
        /// <summary>
        /// Assigning this list also replaces the import model's list with the same instance.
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
                importKeyModel.KeyNoCEKList = value;
                Notify("KeyNoCEKList");
            }
        }

        private string m_SelectedKeyNoCEK;
        /// <summary>
        /// The export handlers assign a freshly converted string here without inserting it into
        /// KeyNoCEKList, so any new value reaches only the import model's list.
        /// </summary>
        public string SelectedKeyNoCEK
        {
            get
            {
                return m_SelectedKeyNoCEK;
            }
            set
            {
                m_SelectedKeyNoCEK = value;
                if (!importKeyModel.KeyNoCEKList.Contains(value))
                    importKeyModel.KeyNoCEKList.Add(value);

                importKeyModel.SelectedKeyNoCEK = value;
                Notify("SelectedKeyNoCEK");
            }
        }

        private ObservableCollection<string> m_KeyNoVCEKList;
        /// <summary>
        /// Unlike most list setters, this one stores and notifies without passing the list to the
        /// import model.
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

        private string m_SelectedKeyNoVCEK;
        /// <summary>
        /// Copies the selection to the import model but never checks or extends any list. A value
        /// outside 0x00 to 0xFF, or one formatted differently by the converter, stays selected
        /// without a matching entry.
        /// </summary>
        public string SelectedKeyNoVCEK
        {
            get
            {
                return m_SelectedKeyNoVCEK;
            }
            set
            {
                m_SelectedKeyNoVCEK = value;
                importKeyModel.SelectedKeyNoVCEK = value;
                Notify("SelectedKeyNoVCEK");
            }
        }

        private ObservableCollection<string> m_RefNoKUCList;
        /// <summary>
        /// Replaces the import model's list with the same instance when assigned.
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
                importKeyModel.RefNoKUCList = value;
                Notify("RefNoKUCList");
            }
        }

        private string m_SelectedRefNoKUC;
        /// <summary>
        /// Receives the converted RefNoKUC byte after each successful export, and appends it to the
        /// import model's list when absent.
        /// </summary>
        public string SelectedRefNoKUC
        {
            get
            {
                return m_SelectedRefNoKUC;
            }
            set
            {
                m_SelectedRefNoKUC = value;
                if (!importKeyModel.RefNoKUCList.Contains(value))
                    importKeyModel.RefNoKUCList.Add(value);

                importKeyModel.SelectedRefNoKUC = value;
                Notify("SelectedRefNoKUC");
            }
        }

        private ObservableCollection<string> m_PKIeLenList;
        /// <summary>
        /// Receives strings made from an array length, such as 0x0001 for a one-byte e.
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
                importKeyModel.PKIeLenList = value;
                Notify("PKIeLenList");
            }
        }

        private string m_SelectedPKIeLen;
        /// <summary>
        /// The length string is added to the import model's list before the selection is copied
        /// across, in the same order as the other selection setters.
        /// </summary>
        public string SelectedPKIeLen
        {
            get
            {
                return m_SelectedPKIeLen;
            }
            set
            {
                m_SelectedPKIeLen = value;
                if (!importKeyModel.PKIeLenList.Contains(value))
                    importKeyModel.PKIeLenList.Add(value);

                importKeyModel.SelectedPKIeLen = value;
                Notify("SelectedPKIeLen");
            }
        }

        private ObservableCollection<string> m_PKIeList;
        /// <summary>
        /// Both export handlers insert new values at index 0 of this list before selecting them.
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
                importKeyModel.PKIeList = value;
                Notify("PKIeList");
            }
        }

        private string m_SelectedPKIe;
        /// <summary>
        /// Selected after e is converted. The import model gets the string appended at the end of
        /// its list, whereas this model's list got it at the top.
        /// </summary>
        public string SelectedPKIe
        {
            get
            {
                return m_SelectedPKIe;
            }
            set
            {
                m_SelectedPKIe = value;
                if (!importKeyModel.PKIeList.Contains(value))
                    importKeyModel.PKIeList.Add(value);

                importKeyModel.SelectedPKIe = value;
                Notify("SelectedPKIe");
            }
        }

        private ObservableCollection<string> m_PKInLenList;
        /// <summary>
        /// Shares its instance with the import model once assigned.
        /// </summary>
        public ObservableCollection<string> PKInLenList
        {
            get
            {
                return m_PKInLenList;
            }
            set
            {
                m_PKInLenList = value;
                importKeyModel.PKInLenList = value;
                Notify("PKInLenList");
            }
        }

        private string m_SelectedPKInLen;
        /// <summary>
        /// Set from the length of N, so a 256-byte N gives the number 256, written as hex 0x0100.
        /// </summary>
        public string SelectedPKInLen
        {
            get
            {
                return m_SelectedPKInLen;
            }
            set
            {
                m_SelectedPKInLen = value;

                if (!importKeyModel.PKInLenList.Contains(value))
                    importKeyModel.PKInLenList.Add(value);

                importKeyModel.SelectedPKInLen = value;
                Notify("SelectedPKInLen");
            }
        }

        private ObservableCollection<string> m_PKInList;
        /// <summary>
        /// Holds converted N values. Duplicates are kept out by the Contains checks in the
        /// handlers.
        /// </summary>
        public ObservableCollection<string> PKInList
        {
            get
            {
                return m_PKInList;
            }
            set
            {
                m_PKInList = value;
                importKeyModel.PKInList = value;
                Notify("PKInList");
            }
        }

        private string m_SelectedPKIn;
        /// <summary>
        /// Mirrors into the import model's list and selection just as the other component setters
        /// do.
        /// </summary>
        public string SelectedPKIn
        {
            get
            {
                return m_SelectedPKIn;
            }
            set
            {
                m_SelectedPKIn = value;
                if (!importKeyModel.PKInList.Contains(value))
                    importKeyModel.PKInList.Add(value);

                importKeyModel.SelectedPKIn = value;
                Notify("SelectedPKIn");
            }
        }

        private ObservableCollection<string> m_PKIpLenList;
        /// <summary>
        /// Stores and notifies only; the import model's list is left unchanged.
        /// </summary>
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

        private string m_SelectedPKIpLen;
        /// <summary>
        /// Stores and notifies only. Neither the list nor the import model's selection is updated,
        /// so the P length shown here is not copied across.
        /// </summary>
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

        private ObservableCollection<string> m_PKIpList;
        /// <summary>
        /// Assigning this list passes the same instance to the import model.
        /// </summary>
        public ObservableCollection<string> PKIpList
        {
            get
            {
                return m_PKIpList;
            }
            set
            {
                m_PKIpList = value;
                importKeyModel.PKIpList = value;
                Notify("PKIpList");
            }
        }

        private string m_SelectedPKIp;
        /// <summary>
        /// Selected after P is converted. It is appended to the import model's list if that list
        /// lacks it.
        /// </summary>
        public string SelectedPKIp
        {
            get
            {
                return m_SelectedPKIp;
            }
            set
            {
                m_SelectedPKIp = value;
                if (!importKeyModel.PKIpList.Contains(value))
                    importKeyModel.PKIpList.Add(value);

                importKeyModel.SelectedPKIp = value;
                Notify("SelectedPKIp");
            }
        }

        private ObservableCollection<string> m_PKIqLenList;
        /// <summary>
        /// Stores and notifies only; the import model's list is left unchanged.
        /// </summary>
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

        private string m_SelectedPKIqLen;
        /// <summary>
        /// Stores and notifies only, so the Q length selected here stays local to this model.
        /// </summary>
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

        private ObservableCollection<string> m_PKIqList;
        /// <summary>
        /// Assigning this list passes the same instance to the import model.
        /// </summary>
        public ObservableCollection<string> PKIqList
        {
            get
            {
                return m_PKIqList;
            }
            set
            {
                m_PKIqList = value;
                importKeyModel.PKIqList = value;
                Notify("PKIqList");
            }
        }

        private string m_SelectedPKIq;
        /// <summary>
        /// Follows the same pattern: add to the import model's list when absent, copy the
        /// selection, notify.
        /// </summary>
        public string SelectedPKIq
        {
            get
            {
                return m_SelectedPKIq;
            }
            set
            {
                m_SelectedPKIq = value;
                if (!importKeyModel.PKIqList.Contains(value))
                    importKeyModel.PKIqList.Add(value);

                importKeyModel.SelectedPKIq = value;
                Notify("SelectedPKIq");
            }
        }

        private ObservableCollection<string> m_PKIdPList;
        /// <summary>
        /// Assigning this list passes the same instance to the import model.
        /// </summary>
        public ObservableCollection<string> PKIdPList
        {
            get
            {
                return m_PKIdPList;
            }
            set
            {
                m_PKIdPList = value;
                importKeyModel.PKIdPList = value;
                Notify("PKIdPList");
            }
        }

        private string m_SelectedPKIdP;
        /// <summary>
        /// Receives the converted DP value, or "0x00" from the public-key handler when DP is null.
        /// </summary>
        public string SelectedPKIdP
        {
            get
            {
                return m_SelectedPKIdP;
            }
            set
            {
                m_SelectedPKIdP = value;
                if (!importKeyModel.PKIdPList.Contains(value))
                    importKeyModel.PKIdPList.Add(value);

                importKeyModel.SelectedPKIdP = value;
                Notify("SelectedPKIdP");
            }
        }

        private ObservableCollection<string> m_PKIdQList;
        /// <summary>
        /// Assigning this list passes the same instance to the import model.
        /// </summary>
        public ObservableCollection<string> PKIdQList
        {
            get
            {
                return m_PKIdQList;
            }
            set
            {
                m_PKIdQList = value;
                importKeyModel.PKIdQList = value;
                Notify("PKIdQList");
            }
        }

        private string m_SelectedPKIdQ;
        /// <summary>
        /// Receives the converted DQ value, or "0x00" from the public-key handler when DQ is null.
        /// </summary>
        public string SelectedPKIdQ
        {
            get
            {
                return m_SelectedPKIdQ;
            }
            set
            {
                m_SelectedPKIdQ = value;
                if (!importKeyModel.PKIdQList.Contains(value))
                    importKeyModel.PKIdQList.Add(value);

                importKeyModel.SelectedPKIdQ = value;
                Notify("SelectedPKIdQ");
            }
        }

        private ObservableCollection<string> m_PKIipqList;
        /// <summary>
        /// Assigning this list passes the same instance to the import model.
        /// </summary>
        public ObservableCollection<string> PKIipqList
        {
            get
            {
                return m_PKIipqList;
            }
            set
            {
                m_PKIipqList = value;
                importKeyModel.PKIipqList = value;
                Notify("PKIipqList");
            }
        }

        private string m_SelectedPKIipq;
        /// <summary>
        /// Receives the converted IPQ value, or "0x00" from the public-key handler when IPQ is
        /// null.
        /// </summary>
        public string SelectedPKIipq
        {
            get
            {
                return m_SelectedPKIipq;
            }
            set
            {
                m_SelectedPKIipq = value;
                if (!importKeyModel.PKIipqList.Contains(value))
                    importKeyModel.PKIipqList.Add(value);

                importKeyModel.SelectedPKIipq = value;
                Notify("SelectedPKIipq");
            }
        }      

        /// <summary>
        /// Plain auto-properties. Changing a mask raises no notification and has no effect on
        /// strings already in the lists. It only affects later conversions and is saved by
        /// Serialize.
        /// </summary>
        public MaskType KeyNoMask { get; set; }
        public MaskType PKIKeyNoMask { get; set; }
        public MaskType KeyNoCEKMask { get; set; }
        public MaskType KeyNoVCEKMask { get; set; }
        public MaskType RefNoKUCMask { get; set; }
        public MaskType PKIeLenMask { get; set; }
        public MaskType PKIeMask { get; set; }
        public MaskType PKInLenMask { get; set; }
        public MaskType PKIpLenMask { get; set; }
        public MaskType PKIqLenMask { get; set; }
        public MaskType PKInMask { get; set; }
        public MaskType PKIpMask { get; set; }
        public MaskType PKIqMask { get; set; }
        public MaskType PKIdPMask { get; set; }
        public MaskType PKIdQMask { get; set; }
        public MaskType PKIipqMask { get; set; }
        public MaskType NoOfKeyEntriesMask { get; set; }
        public MaskType PKIKeyNoEncMask { get; set; }
        public MaskType PKIKeyNoSigMask { get; set; }
        public MaskType PKIEncKeyFrameMask { get; set; }
        public MaskType PKISigMask { get; set; }

        private RelayCommand m_Cmd_PKI_ExportPrivateKeyCommand;
        /// <summary>
        /// Created on first read and cached, so every binding gets the same RelayCommand instance.
        /// </summary>
        public ICommand Cmd_PKI_ExportPrivateKeyCommand
        {
            get
            {
                if (m_Cmd_PKI_ExportPrivateKeyCommand == null)
                    m_Cmd_PKI_ExportPrivateKeyCommand = new RelayCommand(ExecuteCmd_PKI_ExportPrivateKeyCommand, CanExecuteCommand);

                return m_Cmd_PKI_ExportPrivateKeyCommand;
            }
        }

        private RelayCommand m_Cmd_PKI_ExportPublicKeyCommand;
        public ICommand Cmd_PKI_ExportPublicKeyCommand
        {
            get
            {
                if (m_Cmd_PKI_ExportPublicKeyCommand == null)
                    m_Cmd_PKI_ExportPublicKeyCommand = new RelayCommand(ExecuteCmd_PKI_ExportPublicKeyCommand, CanExecuteCommand);

                return m_Cmd_PKI_ExportPublicKeyCommand;
            }
        }

        /// <summary>
        /// The provider alone decides availability. Nothing about the current selections is
        /// checked.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Asks the SAM for the entry at the selected key number and copies its components into the
        /// lists and selections. A null component leaves the previous selection in place rather
        /// than clearing it.
        /// </summary>
        private void ExecuteCmd_PKI_ExportPrivateKeyCommand(object arg)
        {
            // The work is queued on the Dispatcher at Normal priority. The command returns before
            // the provider is called, and the list and property updates happen in the queued
            // delegate.
            Dispatcher.BeginInvoke(
             System.Windows.Threading.DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 // All five buffering and chaining flags are cleared, so the request is sent as a
                 // single unchained exchange.
                 Buffering_Option option = new Buffering_Option();
                 option.setBufferCont = false;
                 option.setBufferFirst = false;
                 option.setBufferLast = false;
                 option.setRXChaining = false;
                 option.setTXChaining = false;

                 // The selected text is converted with the current PKIKeyNoMask, and the int
                 // result is narrowed to a byte by the cast.
                 byte keyNo = (byte)HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);
                
                 SamData args = new SamData();
                 // Each argument is a two-element list: the value first, then its Type.
                 args.ArgumentMap.Add("Option", new List<object>() { option, typeof(Buffering_Option) });
                 args.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });

                 // The command is chosen by the string name, so it must match the name the
                 // provider dispatches on.
                 SamData retVals = m_provider.ExecuteSamCommand("PKI_ExportPrivateKey", args);

                 // A null result or a nonzero Status leaves every list, selection and flag
                 // unchanged.
                 if (retVals != null)
                 {
                     if (retVals.Status == 0)
                     {
                         // The first element of the "KeyEntry" list holds the value, following the
                         // same value-then-type layout as the arguments.
                         PKI_KeyEntry keyEntry = (PKI_KeyEntry)retVals.ArgumentMap["KeyEntry"][0];

                         // Each component follows the same steps: convert it with its mask, put it
                         // at the top of its list if absent, then select it. Selecting it also
                         // mirrors it into the import model.
                         if (keyEntry.DP != null)
                         {
                             string pDPStr = HexStringConverter.ByteArrayToString(keyEntry.DP, PKIdPMask);
                             // Inserting at index 0 keeps the latest value first, and the Contains
                             // check stops a repeated export from adding duplicates.
                             if (!PKIdPList.Contains(pDPStr))
                                 PKIdPList.Insert(0, pDPStr);
                             SelectedPKIdP = pDPStr;
                         }

                         if (keyEntry.DQ != null)
                         {
                             string pDQStr = HexStringConverter.ByteArrayToString(keyEntry.DQ, PKIdQMask);
                             if (!PKIdQList.Contains(pDQStr))
                                 PKIdQList.Insert(0, pDQStr);
                             SelectedPKIdQ = pDQStr;
                         }

                         if (keyEntry.e != null)
                         {
                             string peStr = HexStringConverter.ByteArrayToString(keyEntry.e, PKIeMask);
                             if (!PKIeList.Contains(peStr))
                                 PKIeList.Insert(0, peStr);
                             SelectedPKIe = peStr;

                             // The length is the array's byte count narrowed to ushort. A 3-byte e
                             // gives 3, which is converted with PKIeLenMask and handled like the
                             // value itself.
                             string peLenStr = HexStringConverter.UShortToString((ushort)keyEntry.e.Length, PKIeLenMask);
                             if (!PKIeLenList.Contains(peLenStr))
                                 PKIeLenList.Insert(0, peLenStr);
                             SelectedPKIeLen = peLenStr;
                         }

                         if (keyEntry.IPQ != null)
                         {
                             string pIpqStr = HexStringConverter.ByteArrayToString(keyEntry.IPQ, PKIipqMask);
                             if (!PKIipqList.Contains(pIpqStr))
                                 PKIipqList.Insert(0, pIpqStr);
                             SelectedPKIipq = pIpqStr;
                         }

                         // Converted straight into the selection without inserting into
                         // KeyNoCEKList. The setter adds the string to the import model's list
                         // only.
                         SelectedKeyNoCEK = HexStringConverter.ByteToString(keyEntry.KeyNoCEK, KeyNoCEKMask);
                         // The VCEK selection setter touches no list, so this string is only
                         // selected and copied to the import model.
                         SelectedKeyNoVCEK = HexStringConverter.ByteToString(keyEntry.KeyVCEK, KeyNoVCEKMask);

                         if (keyEntry.N != null)
                         {
                             string pNStr = HexStringConverter.ByteArrayToString(keyEntry.N, PKInMask);
                             if (!PKInList.Contains(pNStr))
                                 PKInList.Insert(0, pNStr);
                             SelectedPKIn = pNStr;

                             // For a 128-byte N this yields the number 128, hex 0x0080, converted
                             // with PKInLenMask.
                             string pNLenStr = HexStringConverter.UShortToString((ushort)keyEntry.N.Length, PKInLenMask);
                             if (!PKInLenList.Contains(pNLenStr))
                                 PKInLenList.Insert(0, pNLenStr);
                             SelectedPKInLen = pNLenStr;
                         }

                         if (keyEntry.P != null)
                         {
                             string pPStr = HexStringConverter.ByteArrayToString(keyEntry.P, PKIpMask);
                             if (!PKIpList.Contains(pPStr))
                                 PKIpList.Insert(0, pPStr);
                             SelectedPKIp = pPStr;

                             // The setter for SelectedPKIpLen does not forward to the import
                             // model, so this length stays local even though the P value itself is
                             // mirrored.
                             string pPLenStr = HexStringConverter.UShortToString((ushort)keyEntry.P.Length, PKIpLenMask);
                             if (!PKIpLenList.Contains(pPLenStr))
                                 PKIpLenList.Insert(0, pPLenStr);
                             SelectedPKIpLen = pPLenStr;
                         }

                         // The seven flags are copied only when settings come back. Without them,
                         // the previous flag values remain.
                         if (keyEntry.PKISet != null)
                         {
                             AllowPrivateKeyExport = keyEntry.PKISet.allowPrivateKeyExport;
                             CRTRepresentation = keyEntry.PKISet.CRTRepresentation;
                             DisableEncHandling = keyEntry.PKISet.disabledEncryptionHandling;
                             DisableKeyEntry = keyEntry.PKISet.disabledKeyEntry;
                             DisableSigHandling = keyEntry.PKISet.disabledSignatureHandling;
                             EnableUpdateKeyEntries = keyEntry.PKISet.enabledUpdateKeyEntries;
                             PrivateKeyIsIncluded = keyEntry.PKISet.privateKeyIncluded;
                         }

                         if (keyEntry.Q != null)
                         {
                             string pQStr = HexStringConverter.ByteArrayToString(keyEntry.Q, PKIqMask);
                             if (!PKIqList.Contains(pQStr))
                                 PKIqList.Insert(0, pQStr);
                             SelectedPKIq = pQStr;

                             // As with P, the Q length selection is not forwarded to the import
                             // model.
                             string pQLenStr = HexStringConverter.UShortToString((ushort)keyEntry.Q.Length, PKIqLenMask);
                             if (!PKIqLenList.Contains(pQLenStr))
                                 PKIqLenList.Insert(0, pQLenStr);
                             SelectedPKIqLen = pQLenStr;
                         }

                         // Ends the update. The converted byte is selected and added to the import
                         // model's RefNoKUC list if absent.
                         SelectedRefNoKUC = HexStringConverter.ByteToString(keyEntry.RefNoKUC, RefNoKUCMask);
                     }
                 }
            }));
        }

        /// <summary>
        /// Performs the same request and unpacking as the private-key handler, but under the
        /// command name "PKI_ExportPublicKey". It differs in two ways. It checks that the entry is
        /// non-null before reading it, and it resets each missing component to its zero default, so
        /// nothing from an earlier export stays selected.
        /// </summary>
        private void ExecuteCmd_PKI_ExportPublicKeyCommand(object arg)
        {
            Dispatcher.BeginInvoke(
             System.Windows.Threading.DispatcherPriority.Normal,
             new ThreadStart(() =>
             {
                 Buffering_Option option = new Buffering_Option();
                 option.setBufferCont = false;
                 option.setBufferFirst = false;
                 option.setBufferLast = false;
                 option.setRXChaining = false;
                 option.setTXChaining = false;

                 byte keyNo = (byte)HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);

                 SamData args = new SamData();
                 args.ArgumentMap.Add("Option", new List<object>() { option, typeof(Buffering_Option) });
                 args.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });

                 SamData retVals = m_provider.ExecuteSamCommand("PKI_ExportPublicKey", args);

                 if (retVals != null)
                 {
                     if (retVals.Status == 0)
                     {
                         // The cast result may be null. The check that follows then skips every
                         // update.
                         PKI_KeyEntry keyEntry = (PKI_KeyEntry)retVals.ArgumentMap["KeyEntry"][0];

                         if (keyEntry != null)
                         {
                             if (keyEntry.DP != null)
                             {
                                 string pDPStr = HexStringConverter.ByteArrayToString(keyEntry.DP, PKIdPMask);
                                 if (!PKIdPList.Contains(pDPStr))
                                     PKIdPList.Insert(0, pDPStr);
                                 SelectedPKIdP = pDPStr;
                             }
                             else
                             {
                                 // A missing DP selects "0x00", the same string the constructor
                                 // put in the list. No list insertion is needed unless that entry
                                 // was removed.
                                 SelectedPKIdP = "0x00";
                             }

                             if (keyEntry.DQ != null)
                             {
                                 string pDQStr = HexStringConverter.ByteArrayToString(keyEntry.DQ, PKIdQMask);
                                 if (!PKIdQList.Contains(pDQStr))
                                     PKIdQList.Insert(0, pDQStr);
                                 SelectedPKIdQ = pDQStr;
                             }
                             else
                             {
                                 SelectedPKIdQ = "0x00";
                             }

                             if (keyEntry.e != null)
                             {
                                 string peStr = HexStringConverter.ByteArrayToString(keyEntry.e, PKIeMask);
                                 if (!PKIeList.Contains(peStr))
                                     PKIeList.Insert(0, peStr);
                                 SelectedPKIe = peStr;

                                 string peLenStr = HexStringConverter.UShortToString((ushort)keyEntry.e.Length, PKIeLenMask);
                                 if (!PKIeLenList.Contains(peLenStr))
                                     PKIeLenList.Insert(0, peLenStr);
                                 SelectedPKIeLen = peLenStr;
                             }
                             else
                             {
                                 // A missing e clears both the value and its length, so the pair
                                 // can never show an old length next to a reset value.
                                 SelectedPKIe = "0x00";
                                 SelectedPKIeLen = "0x0000";
                             }

                             if (keyEntry.IPQ != null)
                             {
                                 string pIpqStr = HexStringConverter.ByteArrayToString(keyEntry.IPQ, PKIipqMask);
                                 if (!PKIipqList.Contains(pIpqStr))
                                     PKIipqList.Insert(0, pIpqStr);
                                 SelectedPKIipq = pIpqStr;
                             }
                             else
                             {
                                 SelectedPKIipq = "0x00";
                             }

                             // Both key-number bytes are always converted here, even when every
                             // array component is null.
                             SelectedKeyNoCEK = HexStringConverter.ByteToString(keyEntry.KeyNoCEK, KeyNoCEKMask);
                             SelectedKeyNoVCEK = HexStringConverter.ByteToString(keyEntry.KeyVCEK, KeyNoVCEKMask);

                             if (keyEntry.N != null)
                             {
                                 string pNStr = HexStringConverter.ByteArrayToString(keyEntry.N, PKInMask);
                                 if (!PKInList.Contains(pNStr))
                                     PKInList.Insert(0, pNStr);
                                 SelectedPKIn = pNStr;

                                 string pNLenStr = HexStringConverter.UShortToString((ushort)keyEntry.N.Length, PKInLenMask);
                                 if (!PKInLenList.Contains(pNLenStr))
                                     PKInLenList.Insert(0, pNLenStr);
                                 SelectedPKInLen = pNLenStr;
                             }
                             else
                             {
                                 // A missing N resets both value and length to the constructor's
                                 // defaults.
                                 SelectedPKIn = "0x00";
                                 SelectedPKInLen = "0x0000";
                             }

                             if (keyEntry.P != null)
                             {
                                 string pPStr = HexStringConverter.ByteArrayToString(keyEntry.P, PKIpMask);
                                 if (!PKIpList.Contains(pPStr))
                                     PKIpList.Insert(0, pPStr);
                                 SelectedPKIp = pPStr;

                                 string pPLenStr = HexStringConverter.UShortToString((ushort)keyEntry.P.Length, PKIpLenMask);
                                 if (!PKIpLenList.Contains(pPLenStr))
                                     PKIpLenList.Insert(0, pPLenStr);
                                 SelectedPKIpLen = pPLenStr;
                             }
                             else
                             {
                                 // A missing P resets both value and length. The length reset
                                 // stays local, because the P length setter does not forward.
                                 SelectedPKIp = "0x00";
                                 SelectedPKIpLen = "0x0000";
                             }

                             // Copies the seven settings flags when present. Otherwise the flags
                             // keep their previous values, even though the array components were
                             // reset.
                             if (keyEntry.PKISet != null)
                             {
                                 AllowPrivateKeyExport = keyEntry.PKISet.allowPrivateKeyExport;
                                 CRTRepresentation = keyEntry.PKISet.CRTRepresentation;
                                 DisableEncHandling = keyEntry.PKISet.disabledEncryptionHandling;
                                 DisableKeyEntry = keyEntry.PKISet.disabledKeyEntry;
                                 DisableSigHandling = keyEntry.PKISet.disabledSignatureHandling;
                                 EnableUpdateKeyEntries = keyEntry.PKISet.enabledUpdateKeyEntries;
                                 PrivateKeyIsIncluded = keyEntry.PKISet.privateKeyIncluded;
                             }

                             if (keyEntry.Q != null)
                             {
                                 string pQStr = HexStringConverter.ByteArrayToString(keyEntry.Q, PKIqMask);
                                 if (!PKIqList.Contains(pQStr))
                                     PKIqList.Insert(0, pQStr);
                                 SelectedPKIq = pQStr;

                                 string pQLenStr = HexStringConverter.UShortToString((ushort)keyEntry.Q.Length, PKIqLenMask);
                                 if (!PKIqLenList.Contains(pQLenStr))
                                     PKIqLenList.Insert(0, pQLenStr);
                                 SelectedPKIqLen = pQLenStr;
                             }
                             else
                             {
                                 // A missing Q resets both value and length, as for P.
                                 SelectedPKIq = "0x00";
                                 SelectedPKIqLen = "0x0000";
                             }

                             // Last step, as in the private-key handler: the RefNoKUC byte is
                             // converted and selected.
                             SelectedRefNoKUC = HexStringConverter.ByteToString(keyEntry.RefNoKUC, RefNoKUCMask);
                         }

                     }
                 }
             }));

        }

        /// <summary>
        /// Left empty. The SAM calls in this class are issued by the two command handlers.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes the seven flags, then the fifteen lists, then the fifteen selections, then the
        /// twenty-one masks, each as a separate object. Deserialize reads them back by position, so
        /// any field added, removed or moved must change both methods the same way. Streams written
        /// before such a change would then be read into the wrong fields.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Nullable flags are written boxed, so a null flag is stored as null and read back
                // through the bool? cast.
                formatter.Serialize(stream, PrivateKeyIsIncluded);
                formatter.Serialize(stream, CRTRepresentation);
                formatter.Serialize(stream, AllowPrivateKeyExport);
                formatter.Serialize(stream, DisableKeyEntry);
                formatter.Serialize(stream, DisableEncHandling);
                formatter.Serialize(stream, DisableSigHandling);
                formatter.Serialize(stream, EnableUpdateKeyEntries);
                // The lists are written before the selections so that Deserialize can restore them
                // in the same order.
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
                // Only the selection strings are stored. Their membership in the lists is not
                // checked when writing.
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
                // MaskType values are written boxed as enum objects and cast back to MaskType when
                // read.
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
                formatter.Serialize(stream, NoOfKeyEntriesMask);
                formatter.Serialize(stream, PKIKeyNoEncMask);
                formatter.Serialize(stream, PKIKeyNoSigMask);
                formatter.Serialize(stream, PKIEncKeyFrameMask);
                formatter.Serialize(stream, PKISigMask);
            }
            catch (Exception)
            {
                // Rethrows the caught exception unchanged with throw, keeping its stack trace. The
                // stream may already hold part of the data.
                throw;
            }
        }

        /// <summary>
        /// Reads objects in exactly the order Serialize wrote them, and assigns each through its
        /// property. Every restored value therefore notifies and, where the setter forwards,
        /// replaces or updates the import model too. A type mismatch at any position raises an
        /// InvalidCastException, and the fields read before it keep their new values.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Flags come first, matching the write order. Each assignment also writes through
                // to the import model.
                PrivateKeyIsIncluded = (bool?)formatter.Deserialize(stream);
                CRTRepresentation = (bool?)formatter.Deserialize(stream);
                AllowPrivateKeyExport = (bool?)formatter.Deserialize(stream);
                DisableKeyEntry = (bool?)formatter.Deserialize(stream);
                DisableEncHandling = (bool?)formatter.Deserialize(stream);
                DisableSigHandling = (bool?)formatter.Deserialize(stream);
                EnableUpdateKeyEntries = (bool?)formatter.Deserialize(stream);
                // Most list setters hand the restored instance to the import model, so afterwards
                // both models share those collections.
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
                // Selections are restored after the lists. The import model's Contains checks
                // therefore run against the lists just restored, and because those lists are now
                // shared, any Add also lands in this model's list.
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
                // Masks are restored last. They do not notify, so bound views keep their old masks
                // until they read the properties again.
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
                NoOfKeyEntriesMask = (MaskType)formatter.Deserialize(stream);
                PKIKeyNoEncMask = (MaskType)formatter.Deserialize(stream);
                PKIKeyNoSigMask = (MaskType)formatter.Deserialize(stream);
                PKIEncKeyFrameMask = (MaskType)formatter.Deserialize(stream);
                PKISigMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows unchanged. Values restored before the failure are not rolled back.
                throw;
            }
        }
    }
}
