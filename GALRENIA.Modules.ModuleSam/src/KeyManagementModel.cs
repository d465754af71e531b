/*
 * Holds the state of a PKI key management screen and turns it into argument maps for five SAM PKI
 * commands. Those commands run through a provider that the constructor resolves from the
 * container. The constructor fills the hex text lists, picks each list's first entry and sets
 * every parse mask to HEX; the view binds to the lists, selections and nine nullable flags through
 * properties that call Notify. Each command queues its work on Dispatcher, converts the current
 * selections with HexStringConverter under their masks and calls ExecuteSamCommand by name. The
 * two export commands write the returned key entry back into the lists, selections and flags, and
 * Serialize and Deserialize move 71 values through a formatter in one fixed order.
 */
using System;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleSam.Core;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GALRENIA.Log;
using GALRENIA.Resources;
using System.Threading;
using System.Windows.Threading;
using BraviNor;
using ActionService;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model for the PKI key management screen. It holds the editable hex lists, their
    /// selections and the option flags, builds SAM PKI command arguments from them, and saves and
    /// restores everything in a fixed order.
    /// </summary>
    public class KeyManagementModel : BaseModel, IKeyManagementModel
    {
        /// <summary>
        /// Resolved once in the constructor under the name "SAMProvider". It both gates every
        /// command through CanExecuteSamAV1AV2Command and runs each command by its string name with
        /// a SamData argument map.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Read only in the constructor, to resolve the provider; the base class is handed the same
        /// container along with the model name.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Key number choices shared by create, both exports and import, each of which reads
        /// SelectedPKIKeyNo through PKIKeyNoMask.
        /// </summary>
        private ObservableCollection<string> m_PKIKeyNoList;
        public MaskType KeyNoMask { get; set; }
        /// <summary>
        /// Each mask tells HexStringConverter how to read its paired selection when a command
        /// builds arguments, and how to write a returned value during an export. These are plain
        /// auto-properties, so changing one, including in Deserialize, calls no Notify.
        /// </summary>
        public MaskType PKIKeyNoMask { get; set; }
        public MaskType KeyNoCEKMask { get; set; }
        public MaskType KeyNoVCEKMask { get; set; }
        public MaskType RefNoKUCMask { get; set; }
        /// <summary>
        /// The length masks go with StringToInt when create reads a length and with UShortToString
        /// when an export writes one. The value masks go through the byte array conversions.
        /// </summary>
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
        /// <summary>
        /// Read only by the update command, for the one-byte entry count.
        /// </summary>
        public MaskType NoOfKeyEntriesMask { get; set; }
        public MaskType PKIKeyNoEncMask { get; set; }
        public MaskType PKIKeyNoSigMask { get; set; }
        /// <summary>
        /// Parses the encryption part of update's key frame. That part is joined in front of the
        /// part parsed through PKISigMask.
        /// </summary>
        public MaskType PKIEncKeyFrameMask { get; set; }
        public MaskType PKISigMask { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container"></param>
        public KeyManagementModel(IUnityContainer container)
            : base("PKI-KeyManagement", container)
        {
            // Set before the Resolve call below, which reads the field rather than the parameter.
            m_container = container;
            //Load observable collections
            m_provider = m_container.Resolve<IProvider>("SAMProvider");
            // The key number list only offers 0x00–0x02.
            m_PKIKeyNoList = new ObservableCollection<string>() { "0x00", "0x01", "0x02" };
            // Filled below with 127 entries, so SelectedKeyNoCEK starts at "0x00".
            m_KeyNoCEKList = new ObservableCollection<string>();
            // CEK numbers run from 0x00 to 0x7E (127 entries). The byte loop ends because 126 is
            // reached before the counter could wrap.
            for (byte i = 0; i <= 126; i++)
            {
                // X2 writes at least two upper-case hex digits, so 10 becomes "0x0A" and 126
                // becomes "0x7E".
                m_KeyNoCEKList.Add(string.Format("0x{0:X2}", i));
            }

            // Ends with 256 entries, from "0x00" to "0xFF".
            m_KeyNoVCEKList = new ObservableCollection<string>();
            // An int counter is needed for 0–255; a byte counter would wrap from 255 to 0 and
            // never end.
            for (int i = 0; i <= 255; i++)
            {
                // Every value up to 255 fits in two digits, so each entry is four characters long;
                // for example, 171 gives "0xAB".
                m_KeyNoVCEKList.Add(string.Format("0x{0:X2}", i));
            }

            // Ends with 17 entries: sixteen from the loop plus the one added after it.
            m_RefNoKUCList = new ObservableCollection<string>();
            // KUC reference numbers are 0x00–0x0F, followed by 0xFF.
            for (byte i = 0x00; i < 16; i++)
            {
                // The loop stops when i reaches 16, so the last entry it adds is "0x0F".
                m_RefNoKUCList.Add(string.Format("0x{0:X2}", i));
            }
            // The format string has no placeholder, so the argument is ignored and the literal
            // "0xFF" is added.
            m_RefNoKUCList.Add(string.Format("0xFF", (byte)0xFF));

            // The length lists start with a single 16-bit zero entry in "0x0000" form; the value
            // lists below use one-byte "0x00". Export code resets to these same strings.
            m_PKIeLenList = new ObservableCollection<string>(){
                "0x0000"
            };

            // Create reads the selection from this list as its modulus length argument.
            m_PKInLenList = new ObservableCollection<string>(){
                "0x0000"
            };

            // Only the exports add to this list, putting in the byte count of a returned p.
            m_PKIpLenList = new ObservableCollection<string>(){
                "0x0000"
            };

            // Only the exports add to this list, putting in the byte count of a returned q.
            m_PKIqLenList = new ObservableCollection<string>(){
                "0x0000"
            };

            // Create sends the exponent selected from this list as RSAKeyE, and import sends it as
            // e.
            m_PKIeList = new ObservableCollection<string>(){
                "0x00"
            };

            // Import sends the modulus selected from this list as N; create does not read it.
            m_PKInList = new ObservableCollection<string>(){
                "0x00"
            };

            // Import sends the selection from this list as P.
            m_PKIpList = new ObservableCollection<string>(){
                "0x00"
            };

            // Import sends the selection from this list as Q.
            m_PKIqList = new ObservableCollection<string>(){
                "0x00"
            };

            // Import sends the selection from this list as DP.
            m_PKIdPList = new ObservableCollection<string>(){
                "0x00"
            };

            // Import sends the selection from this list as DQ.
            m_PKIdQList = new ObservableCollection<string>(){
                "0x00"
            };

            // Import sends the selection from this list as IPQ.
            m_PKIipqList = new ObservableCollection<string>(){
                "0x00"
            };

            // The update command parses the selection from this list into a single byte.
            m_NoOfKeyEntriesList = new ObservableCollection<string>(){
                "0x00"
            };

            // The display names are the keys and the SAM hash codes are the values.
            m_HashingAlgList = new Dictionary<string, byte>();
            // Each key is the text shown, and only the byte value reaches the update call.
            m_HashingAlgList.Add("SHA-1", 0x00);
            m_HashingAlgList.Add("SHA-224", 0x01);
            // Keys must stay unique, because Dictionary.Add throws ArgumentException on a repeated
            // key.
            m_HashingAlgList.Add("SHA-256", 0x03);

            // The encryption key number for update has two choices, while the signature key number
            // below has three.
            m_PKIKeyNoEncList = new ObservableCollection<string>(){
                "0x00", "0x01"
            };

            // The selection from this list becomes PKI_KeyNoSign in the update command.
            m_PKIKeyNoSigList = new ObservableCollection<string>(){
                "0x00","0x01","0x02"
            };

            // Holds the encryption half of update's key frame.
            m_PKIEncKeyFrameList = new ObservableCollection<string>(){
                "0x00"
            };

            // Holds the signature half of update's key frame, which is appended after the
            // encryption half.
            m_PKISigList = new ObservableCollection<string>(){
                "0x00"
            };

            // Selections start at each list's first entry so that none is null before the first
            // command; Dispatcher and the HexStringConverter calls always get text.
            SelectedPKIKeyNo = m_PKIKeyNoList.First();
            // These assignments go through the properties, so each of them also calls Notify
            // during construction.
            SelectedKeyNoCEK = m_KeyNoCEKList.First();
            SelectedKeyNoVCEK = m_KeyNoVCEKList.First();
            SelectedRefNoKUC = m_RefNoKUCList.First();
            // Length selections start at "0x0000" and value selections at "0x00", matching the
            // first entry of each list.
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
            // These are set through their fields, so no change notification fires while the model
            // is being built.
            m_SelectedNoOfKeyEntries = m_NoOfKeyEntriesList.First();
            // First() takes whichever pair the dictionary enumerates first, and the field holds a
            // copy of that struct pair.
            m_SelectedHashingAlg = m_HashingAlgList.First();
            m_SelectedPKIKeyNoEnc = m_PKIKeyNoEncList.First();
            m_SelectedPKIKeyNoSig = m_PKIKeyNoSigList.First();
            m_SelectedPKIEncKeyFrame = m_PKIEncKeyFrameList.First();
            m_SelectedPKISig = m_PKISigList.First();

            // Every mask starts as HEX; all conversions in the commands read the current mask, so
            // a restored mask changes how the saved strings are parsed.
            KeyNoMask = MaskType.HEX;
            PKIKeyNoMask = MaskType.HEX;
            KeyNoCEKMask = MaskType.HEX;
            KeyNoVCEKMask = MaskType.HEX;
            RefNoKUCMask = MaskType.HEX;
            PKIeLenMask = MaskType.HEX;
            PKIeMask = MaskType.HEX;
            PKInLenMask = MaskType.HEX;
            PKIpLenMask = MaskType.HEX;
            PKIqLenMask = MaskType.HEX;
            PKInMask = MaskType.HEX;
            PKIpMask = MaskType.HEX;
            PKIqMask = MaskType.HEX;
            PKIdPMask = MaskType.HEX;
            PKIdQMask = MaskType.HEX;
            PKIipqMask = MaskType.HEX;
            // The masks from here to the end of the constructor serve only the update command.
            NoOfKeyEntriesMask = MaskType.HEX;
            PKIKeyNoEncMask = MaskType.HEX;
            PKIKeyNoSigMask = MaskType.HEX;
            PKIEncKeyFrameMask = MaskType.HEX;
            PKISigMask = MaskType.HEX; 
        }

        /// <summary>
        /// The option flags are nullable so they can bind to three-state checkboxes, but commands
        /// treat anything other than true, including null, as false.
        /// </summary>
        private bool? m_PrivateKeyIsIncluded = false;
        /// <summary>
        /// Create and import copy this into privateKeyIncluded as true only when it is exactly
        /// true. Both exports overwrite it whenever the returned entry carries a PKISet.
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
                // Notify runs on every set, even when the value does not change, and that includes
                // each restore in Deserialize.
                Notify("PrivateKeyIsIncluded");
            }
        }

        private bool? m_CRTRepresentation = false;
        /// <summary>
        /// Sent as CRTRepresentation in the PKI_Set built by create and by import, and overwritten
        /// by an export that returns a PKISet.
        /// </summary>
        public bool? CRTRepresentation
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

        private bool? m_AllowPrivateKeyExport = false;
        /// <summary>
        /// Sent as allowPrivateKeyExport; an export reply with a PKISet sets it back from the
        /// returned entry.
        /// </summary>
        public bool? AllowPrivateKeyExport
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

        private bool? m_DisableKeyEntry = false;
        /// <summary>
        /// Maps to disabledKeyEntry in both PKI_Set objects built in this class.
        /// </summary>
        public bool? DisableKeyEntry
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

        private bool? m_DisableEncHandling = false;
        /// <summary>
        /// Maps to disabledEncryptionHandling in both PKI_Set objects built in this class.
        /// </summary>
        public bool? DisableEncHandling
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

        private bool? m_DisableSigHandling = false;
        /// <summary>
        /// Maps to disabledSignatureHandling in both PKI_Set objects built in this class.
        /// </summary>
        public bool? DisableSigHandling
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

        private bool? m_EnableUpdateKeyEntries = false;
        /// <summary>
        /// Maps to enabledUpdateKeyEntries in both PKI_Set objects built in this class.
        /// </summary>
        public bool? EnableUpdateKeyEntries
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

        private bool? m_PKIExponentIsRandom = false;
        /// <summary>
        /// Read only by create, and inverted there: fixedExponent is true unless this value is
        /// exactly true, so both false and null request a fixed exponent. Neither export sets this
        /// flag.
        /// </summary>
        public bool? PKIExponentIsRandom
        {
            get
            {
                return m_PKIExponentIsRandom;
            }
            set
            {
                m_PKIExponentIsRandom = value;
                Notify("PKIExponentIsRandom");
            }
        }

        private bool? m_UpdateOnlyKeySettings = false;
        /// <summary>
        /// Read only by import, where a value of true sets importSettingsOnly. Neither export sets
        /// this flag.
        /// </summary>
        public bool? UpdateOnlyKeySettings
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

        /// <summary>
        /// The setter replaces the whole list object, which is what Deserialize does for every
        /// list.
        /// </summary>
        public ObservableCollection<string> PKIKeyNoList
        {
            get
            {
                return m_PKIKeyNoList;
            }
            set
            {
                // The matching selection is not reset when its list is replaced, so it can still
                // hold text that the new list lacks.
                m_PKIKeyNoList = value;
                Notify("PKIKeyNoList");
            }
        }

        private string m_SelectedPKIKeyNo;

        /// <summary>
        /// Parsed with PKIKeyNoMask into the KeyNo byte for create, both exports and import; no
        /// command writes it.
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

        private ObservableCollection<string> m_KeyNoCEKList;

        /// <summary>
        /// Holds the 127 entries from the constructor unless a restore replaces it.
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

        private string m_SelectedKeyNoCEK;

        /// <summary>
        /// Create sends this as KeyNoCEK and import puts it into the entry; both exports overwrite
        /// it from the reply.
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
                Notify("SelectedKeyNoCEK");
            }
        }

        private ObservableCollection<string> m_KeyNoVCEKList;

        /// <summary>
        /// Holds 256 entries from the constructor unless a restore replaces it.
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
        /// Create sends this under the argument name "KeyVerCEK" and import as KeyVCEK; both
        /// exports overwrite it.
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
                Notify("SelectedKeyNoVCEK");
            }
        }

        private ObservableCollection<string> m_RefNoKUCList;

        /// <summary>
        /// Holds 17 entries from the constructor unless a restore replaces it.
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

        private string m_SelectedRefNoKUC;

        /// <summary>
        /// Sent as RefNoKUC by create and import; both exports overwrite it with the returned
        /// reference number.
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
                Notify("SelectedRefNoKUC");
            }
        }

        private ObservableCollection<string> m_PKIeLenList;

        /// <summary>
        /// Grows at the front when an export returns an exponent of a length not yet listed.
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

        private string m_SelectedPKIeLen;

        /// <summary>
        /// Create parses this with StringToInt into RSAKeyLengthE. Import does not read it, because
        /// the entry it sends carries the exponent bytes themselves.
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
                Notify("SelectedPKIeLen");
            }
        }

        private ObservableCollection<string> m_PKIeList;

        /// <summary>
        /// Grows at the front when an export returns an exponent text not yet listed.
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

        private string m_SelectedPKIe;

        /// <summary>
        /// Converted to bytes for create's RSAKeyE and for import's e.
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
                Notify("SelectedPKIe");
            }
        }

        private ObservableCollection<string> m_PKInLenList;

        /// <summary>
        /// Grows at the front when an export returns a modulus of a length not yet listed.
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
                Notify("PKInLenList");
            }
        }

        private string m_SelectedPKInLen;

        /// <summary>
        /// Create's RSAKeyLengthN comes from here; the public export resets it to "0x0000" when no
        /// modulus is returned.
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
                Notify("SelectedPKInLen");
            }
        }

        private ObservableCollection<string> m_PKIpLenList;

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
        /// Written only by the exports, with the byte count of p.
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

        private ObservableCollection<string> m_PKIqLenList;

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
        /// Written only by the exports, with the byte count of q.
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

        private ObservableCollection<string> m_PKInList;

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

        private string m_SelectedPKIn;

        /// <summary>
        /// Becomes N in the entry that import sends; create does not read it.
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
                Notify("SelectedPKIn");
            }
        }

        private ObservableCollection<string> m_PKIpList;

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

        private string m_SelectedPKIp;

        /// <summary>
        /// Becomes P in the entry that import sends.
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
                Notify("SelectedPKIp");
            }
        }

        private ObservableCollection<string> m_PKIqList;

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

        private string m_SelectedPKIq;

        /// <summary>
        /// Becomes Q in the entry that import sends.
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
                Notify("SelectedPKIq");
            }
        }

        private ObservableCollection<string> m_PKIdPList;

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

        private string m_SelectedPKIdP;

        /// <summary>
        /// Becomes DP in the entry that import sends; the public export resets it to "0x00" when dP
        /// is absent from the reply.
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
                Notify("SelectedPKIdP");
            }
        }

        private ObservableCollection<string> m_PKIdQList;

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

        private string m_SelectedPKIdQ;

        /// <summary>
        /// Becomes DQ in the entry that import sends; the public export resets it to "0x00" when dQ
        /// is absent from the reply.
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
                Notify("SelectedPKIdQ");
            }
        }

        private ObservableCollection<string> m_PKIipqList;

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

        private string m_SelectedPKIipq;

        /// <summary>
        /// Becomes IPQ in the entry that import sends, with the same reset rule in the public
        /// export.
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
                Notify("SelectedPKIipq");
            }
        }

        private ObservableCollection<string> m_NoOfKeyEntriesList;

        public ObservableCollection<string> NoOfKeyEntriesList
        {
            get
            {
                return m_NoOfKeyEntriesList;
            }
            set
            {
                m_NoOfKeyEntriesList = value;
                Notify("NoOfKeyEntriesList");
            }
        }

        private string m_SelectedNoOfKeyEntries;

        /// <summary>
        /// Parsed into one byte as NumberOfKeyEntries by the update command.
        /// </summary>
        public string SelectedNoOfKeyEntries
        {
            get
            {
                return m_SelectedNoOfKeyEntries;
            }
            set
            {
                m_SelectedNoOfKeyEntries = value;
                Notify("SelectedNoOfKeyEntries");
            }
        }

        private Dictionary<string, byte> m_HashingAlgList;

        /// <summary>
        /// Serialize never writes this dictionary, so after a restore it still holds the three
        /// pairs from the constructor.
        /// </summary>
        public Dictionary<string, byte> HashingAlgList
        {
            get
            {
                return m_HashingAlgList;
            }
            set
            {
                m_HashingAlgList = value;
                Notify("HashingAlgList");
            }
        }

        private KeyValuePair<string, byte> m_SelectedHashingAlg;

        /// <summary>
        /// Update sends only Value; Key is just the name shown.
        /// </summary>
        public KeyValuePair<string, byte> SelectedHashingAlg
        {
            get
            {
                return m_SelectedHashingAlg;
            }
            set
            {
                m_SelectedHashingAlg = value;
                Notify("SelectedHashingAlg");
            }
        }

        private ObservableCollection<string> m_PKIKeyNoEncList;

        public ObservableCollection<string> PKIKeyNoEncList
        {
            get
            {
                return m_PKIKeyNoEncList;
            }
            set
            {
                m_PKIKeyNoEncList = value;
                Notify("PKIKeyNoEncList");
            }
        }

        private string m_SelectedPKIKeyNoEnc;

        /// <summary>
        /// Parsed into update's PKI_KeyNoEnc.
        /// </summary>
        public string SelectedPKIKeyNoEnc
        {
            get
            {
                return m_SelectedPKIKeyNoEnc;
            }
            set
            {
                m_SelectedPKIKeyNoEnc = value;
                Notify("SelectedPKIKeyNoEnc");
            }
        }

        private ObservableCollection<string> m_PKIKeyNoSigList;

        public ObservableCollection<string> PKIKeyNoSigList
        {
            get
            {
                return m_PKIKeyNoSigList;
            }
            set
            {
                m_PKIKeyNoSigList = value;
                Notify("PKIKeyNoSigList");
            }
        }

        private string m_SelectedPKIKeyNoSig;

        /// <summary>
        /// Parsed into update's PKI_KeyNoSign.
        /// </summary>
        public string SelectedPKIKeyNoSig
        {
            get
            {
                return m_SelectedPKIKeyNoSig;
            }
            set
            {
                m_SelectedPKIKeyNoSig = value;
                Notify("SelectedPKIKeyNoSig");
            }
        }

        private ObservableCollection<string> m_PKIEncKeyFrameList;

        public ObservableCollection<string> PKIEncKeyFrameList
        {
            get
            {
                return m_PKIEncKeyFrameList;
            }
            set
            {
                m_PKIEncKeyFrameList = value;
                Notify("PKIEncKeyFrameList");
            }
        }

        private string m_SelectedPKIEncKeyFrame;

        /// <summary>
        /// Forms the first part of update's KeyFrame.
        /// </summary>
        public string SelectedPKIEncKeyFrame
        {
            get
            {
                return m_SelectedPKIEncKeyFrame;
            }
            set
            {
                m_SelectedPKIEncKeyFrame = value;
                Notify("SelectedPKIEncKeyFrame");
            }
        }

        private ObservableCollection<string> m_PKISigList;

        public ObservableCollection<string> PKISigList
        {
            get
            {
                return m_PKISigList;
            }
            set
            {
                m_PKISigList = value;
                Notify("PKISigList");
            }
        }

        private string m_SelectedPKISig;

        /// <summary>
        /// Forms the second part of update's KeyFrame, placed right after the first.
        /// </summary>
        public string SelectedPKISig
        {
            get
            {
                return m_SelectedPKISig;
            }
            set
            {
                m_SelectedPKISig = value;
                Notify("SelectedPKISig");
            }
        }

        /// <summary>
        /// Renders this Instance
        /// </summary>
        public override void Execute()
        {

        }

        #region Serializable/Deserializable
        /// <summary>
        /// Serializes data of the model object to a stream using the formatter.
        /// </summary>
        /// <param name="stream">The stream to write data to.</param>
        /// <param name="formatter">The formatter to use to write data.</param>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // The write order here is the stream format, and Deserialize reads the values back by
            // position only. Adding, removing or reordering a value in one method without doing
            // the same in the other shifts every later read and breaks the casts.
            try
            {
                // The nine flags come first. Each boxed bool? is either a bool or null, and the
                // matching cast in Deserialize accepts both.
                formatter.Serialize(stream, PrivateKeyIsIncluded);
                formatter.Serialize(stream, CRTRepresentation);
                formatter.Serialize(stream, AllowPrivateKeyExport);
                formatter.Serialize(stream, DisableKeyEntry);
                formatter.Serialize(stream, DisableEncHandling);
                formatter.Serialize(stream, DisableSigHandling);
                formatter.Serialize(stream, EnableUpdateKeyEntries);
                formatter.Serialize(stream, PKIExponentIsRandom);
                formatter.Serialize(stream, UpdateOnlyKeySettings);
                // Twenty lists follow, each written as a whole collection object.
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
                formatter.Serialize(stream, NoOfKeyEntriesList);
                formatter.Serialize(stream, PKIKeyNoEncList);
                formatter.Serialize(stream, PKIKeyNoSigList);
                formatter.Serialize(stream, PKIEncKeyFrameList);
                formatter.Serialize(stream, PKISigList);
                // Next come 21 selections, in the same order as the lists they belong to, with the
                // hashing choice placed after the entry count.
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
                formatter.Serialize(stream, SelectedNoOfKeyEntries);
                // Only the chosen pair is written here; HashingAlgList itself is never saved.
                formatter.Serialize(stream, SelectedHashingAlg);
                formatter.Serialize(stream, SelectedPKIKeyNoEnc);
                formatter.Serialize(stream, SelectedPKIKeyNoSig);
                formatter.Serialize(stream, SelectedPKIEncKeyFrame);
                formatter.Serialize(stream, SelectedPKISig);
                // Last come 21 masks, starting with KeyNoMask. Each one holds a fixed slot, so
                // none can be removed from one method alone.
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
                // This is the final value written, and Deserialize must read it last as well.
                formatter.Serialize(stream, PKISigMask);
            }
            catch (Exception)
            {
                // The rethrow keeps the original stack trace, so a failed save still reaches the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// Deserializes data of the model object from a stream using the formatter.
        /// </summary>
        /// <param name="stream">The stream to read data from.</param>
        /// <param name="formatter">The formatter to use to read data.</param>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // Values are read in exactly the order Serialize wrote them: flags, lists, selections,
            // masks. Each cast must match the type written at that position, or an
            // InvalidCastException ends the restore with the model only partly updated.
            try
            {
                // Each assignment runs the property setter, so every flag, list and selection
                // calls Notify as it is restored.
                PrivateKeyIsIncluded = (bool?)formatter.Deserialize(stream);
                CRTRepresentation = (bool?)formatter.Deserialize(stream);
                AllowPrivateKeyExport = (bool?)formatter.Deserialize(stream);
                DisableKeyEntry = (bool?)formatter.Deserialize(stream);
                DisableEncHandling = (bool?)formatter.Deserialize(stream);
                DisableSigHandling = (bool?)formatter.Deserialize(stream);
                EnableUpdateKeyEntries = (bool?)formatter.Deserialize(stream);
                PKIExponentIsRandom = (bool?)formatter.Deserialize(stream);
                UpdateOnlyKeySettings = (bool?)formatter.Deserialize(stream);
                // The restored lists replace the ones built in the constructor, so the saved
                // selections that follow refer to these lists rather than to the defaults.
                PKIKeyNoList = (ObservableCollection<string>)formatter.Deserialize(stream);
                // Each list arrives as its own new collection object and replaces the current one.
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
                NoOfKeyEntriesList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIKeyNoEncList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIKeyNoSigList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKIEncKeyFrameList = (ObservableCollection<string>)formatter.Deserialize(stream);
                PKISigList = (ObservableCollection<string>)formatter.Deserialize(stream);
                // Selections are set to the stored text and are not checked against the lists just
                // restored.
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
                // The restored entry count is only parsed later, with NoOfKeyEntriesMask, when
                // update runs.
                SelectedNoOfKeyEntries = (string)formatter.Deserialize(stream);
                // The selected hashing algorithm is restored as a whole key/value pair, so it
                // keeps its byte value even if the dictionary changes later.
                SelectedHashingAlg = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedPKIKeyNoEnc = (string)formatter.Deserialize(stream);
                SelectedPKIKeyNoSig = (string)formatter.Deserialize(stream);
                SelectedPKIEncKeyFrame = (string)formatter.Deserialize(stream);
                SelectedPKISig = (string)formatter.Deserialize(stream);
                // Masks come last, after the selections they describe. As auto-properties they
                // change nothing on screen by themselves, but the next command parses with them.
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
                // This is the last read; any bytes left in the stream after it are not read by
                // this method.
                PKISigMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // The rethrow keeps the original stack trace; setters that already ran keep their
                // restored values.
                throw;
            }
        }
        #endregion Serializable/Deserializable


        #region Commands
        /// <summary>
        /// Commands are created on first access and then reused.
        /// </summary>
        private RelayCommand m_Cmd_PKI_CreateKeyPairCommand;
        /// <summary>
        /// The command field stays null until the view first reads this property, and is then kept
        /// for reuse.
        /// </summary>
        public ICommand Cmd_PKI_CreateKeyPairCommand
        {
            // Binds the create handler to the shared gate.
            get { return m_Cmd_PKI_CreateKeyPairCommand ?? (m_Cmd_PKI_CreateKeyPairCommand = new RelayCommand(ExecuteCmd_PKI_CreateKeyPairCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_PKI_ExportPrivateKeyCommand;
        /// <summary>
        /// Binds the private key export handler to the shared gate.
        /// </summary>
        public ICommand Cmd_PKI_ExportPrivateKeyCommand
        {
            get { return m_Cmd_PKI_ExportPrivateKeyCommand ?? (m_Cmd_PKI_ExportPrivateKeyCommand = new RelayCommand(ExecuteCmd_PKI_ExportPrivateKeyCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_PKI_ExportPublicKeyCommand;
        /// <summary>
        /// Binds the public key export handler to the shared gate.
        /// </summary>
        public ICommand Cmd_PKI_ExportPublicKeyCommand
        {
            get { return m_Cmd_PKI_ExportPublicKeyCommand ?? (m_Cmd_PKI_ExportPublicKeyCommand = new RelayCommand(ExecuteCmd_PKI_ExportPublicKeyCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_PKI_ImportKeyCommand;
        /// <summary>
        /// Binds the import handler to the shared gate.
        /// </summary>
        public ICommand Cmd_PKI_ImportKeyCommand
        {
            get { return m_Cmd_PKI_ImportKeyCommand ?? (m_Cmd_PKI_ImportKeyCommand = new RelayCommand(ExecuteCmd_PKI_ImportKeyCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_PKI_UpdateKeyEntriesCommand;
        /// <summary>
        /// Binds the key entry update handler to the shared gate.
        /// </summary>
        public ICommand Cmd_PKI_UpdateKeyEntriesCommand
        {
            get { return m_Cmd_PKI_UpdateKeyEntriesCommand ?? (m_Cmd_PKI_UpdateKeyEntriesCommand = new RelayCommand(ExecuteCmd_PKI_UpdateKeyEntriesCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Every command shares this gate, so all five buttons enable and disable together as the
        /// provider reports whether a SAM AV1/AV2 command can run; no command checks its own inputs
        /// here.
        /// </summary>
        private bool CanExecuteCommand(Object arg)
        {
            // Called on each can-execute check; the result depends only on the provider, never on
            // the selections or flags.
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Sends PKI_CreateKeyPair built from the key number, the PKI_Set flags, the CEK, VCEK and
        /// KUC numbers and the exponent and modulus length inputs. The reply is not read, so no
        /// list or selection changes here.
        /// </summary>
        private void ExecuteCmd_PKI_CreateKeyPairCommand(Object arg)
        {
            // The work is queued on the UI dispatcher at Normal priority. It runs on the UI
            // thread, so the SAM call blocks the UI while it runs, but list and selection updates
            // can touch bound collections directly.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Null in the flag counts as not random, so it gives a fixed exponent.
                BraviNor.Hal.SamAV2.PKIGenerateKey_Option option = new BraviNor.Hal.SamAV2.PKIGenerateKey_Option()
                {
                    fixedExponent = (m_PKIExponentIsRandom != true)
                };
                // Conversion happens inside the queued work, so it uses the selections and masks
                // as they are when the work runs, not as they were when the button was pressed.
                byte keyNo = HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);
                // Import packs the same seven flags the same way; keep the two in step when a flag
                // is added.
                BraviNor.Hal.SamAV2.PKI_KeyEntry.PKI_Set keyEntryPkiSet = new BraviNor.Hal.SamAV2.PKI_KeyEntry.PKI_Set()
                {
                    allowPrivateKeyExport = (m_AllowPrivateKeyExport == true),
                    CRTRepresentation = (m_CRTRepresentation == true),
                    disabledEncryptionHandling = (m_DisableEncHandling == true),
                    disabledKeyEntry = (m_DisableKeyEntry == true),
                    disabledSignatureHandling = (m_DisableSigHandling == true),
                    enabledUpdateKeyEntries = (m_EnableUpdateKeyEntries == true),
                    privateKeyIncluded = (m_PrivateKeyIsIncluded == true)
                };
                byte keyNoCEK = HexStringConverter.StringToByte(SelectedKeyNoCEK, KeyNoCEKMask);
                byte keyVCEK = HexStringConverter.StringToByte(SelectedKeyNoVCEK, KeyNoVCEKMask);
                // The three one-byte numbers are each parsed under their own mask.
                byte refNoKUC = HexStringConverter.StringToByte(SelectedRefNoKUC, RefNoKUCMask);
                // The modulus and exponent lengths are parsed as ints from the 16-bit hex length
                // selections, while the exponent itself is sent as the raw bytes of its selection.
                int RSAKeyLengthN = HexStringConverter.StringToInt(SelectedPKInLen, PKInLenMask);
                int RSAKeyLengthE = HexStringConverter.StringToInt(SelectedPKIeLen, PKIeLenMask);
                // Only the exponent value is sent; the modulus itself is not, only its length.
                byte[] RSAKeyE = HexStringConverter.StringToByteArray(SelectedPKIe, PKIeMask);

                //Prepare parameters for API call
                SamData output_param = new SamData();
                (output_param.ArgumentMap).Add("Option", new List<Object>() { option, typeof(BraviNor.Hal.SamAV2.PKIGenerateKey_Option) });
                (output_param.ArgumentMap).Add("KeyNo", new List<Object>() { keyNo, typeof(byte) });
                (output_param.ArgumentMap).Add("PKISet", new List<Object>() { keyEntryPkiSet, typeof(BraviNor.Hal.SamAV2.PKI_KeyEntry.PKI_Set) });
                (output_param.ArgumentMap).Add("KeyNoCEK", new List<Object>() { keyNoCEK, typeof(byte) });
                (output_param.ArgumentMap).Add("KeyVerCEK", new List<Object>() { keyVCEK, typeof(byte) });
                (output_param.ArgumentMap).Add("RefNoKUC", new List<Object>() { refNoKUC, typeof(byte) });
                (output_param.ArgumentMap).Add("RSAKeyLengthN", new List<Object>() { RSAKeyLengthN, typeof(int) });
                (output_param.ArgumentMap).Add("RSAKeyLengthE", new List<Object>() { RSAKeyLengthE, typeof(int) });
                (output_param.ArgumentMap).Add("RSAKeyE", new List<Object>() { RSAKeyE, typeof(byte[]) });

                //Execute API call
                m_provider.ExecuteSamCommand("PKI_CreateKeyPair", output_param);
            }));
        }

        /// <summary>
        /// Requests the private key entry at the selected key number. On status 0 it copies each
        /// returned component into its list and selection, and the returned PKISet into the flags.
        /// </summary>
        private void ExecuteCmd_PKI_ExportPrivateKeyCommand(Object arg)
        {
            // Queued on Dispatcher like the other commands, so the reply is handled inside the
            // same callback.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // All buffering and chaining flags are off, so the export is requested as a single
                // exchange.
                BraviNor.Hal.SamAV2.Buffering_Option option = new BraviNor.Hal.SamAV2.Buffering_Option()
                {
                    setBufferCont = false,
                    setBufferFirst = false,
                    setBufferLast = false,
                    setRXChaining = false,
                    setTXChaining = false
                };

                // The exported key is chosen by the same key number selection used to create and
                // import keys.
                byte keyNo = HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);

                //Prepare parameters for API call
                SamData input_param = new SamData();
                (input_param.ArgumentMap).Add("Option", new List<Object>() { option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
                (input_param.ArgumentMap).Add("KeyNo", new List<Object>() { keyNo, typeof(byte) });

                //Execute API call
                SamData output_param = m_provider.ExecuteSamCommand("PKI_ExportPrivateKey", input_param);
                // A null reply or any nonzero Status leaves the whole model unchanged.
                if (output_param != null && output_param.Status == 0)
                {
                    #region Fill Output Parameter
                    // The cast assumes a successful status always returns a "KeyEntry" argument; a
                    // missing key throws KeyNotFoundException inside the dispatcher callback.
                    BraviNor.Hal.SamAV2.PKI_KeyEntry PKIKeyEntry = (BraviNor.Hal.SamAV2.PKI_KeyEntry)output_param.ArgumentMap["KeyEntry"][0];
                    // Each returned component is added to the front of its list only if that exact
                    // text is not already there, then selected, so repeated exports don't create
                    // duplicate entries.
                    if (PKIKeyEntry.DP != null)
                    {
                        // Formatted with the component's own mask, so the inserted text matches
                        // how import later parses it.
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.DP, PKIdPMask);
                        if (!m_PKIdPList.Contains(newItem))
                            m_PKIdPList.Insert(0, newItem);
                        // Selection happens even when the text was already listed, so the existing
                        // entry is chosen instead of a second copy being added.
                        SelectedPKIdP = newItem;
                    }
                    // An absent component leaves its list and selection as they were, unlike in
                    // the public export, which resets them.
                    if (PKIKeyEntry.DQ != null)
                    {
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.DQ, PKIdQMask);
                        if (!m_PKIdQList.Contains(newItem))
                            m_PKIdQList.Insert(0, newItem);
                        SelectedPKIdQ = newItem;
                    }
                    // An exponent updates both its value list and its length list, keeping the two
                    // selections in step.
                    if (PKIKeyEntry.e != null)
                    {
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.e, PKIeMask);
                        if (!m_PKIeList.Contains(newItem))
                            m_PKIeList.Insert(0, newItem);
                        SelectedPKIe = newItem;

                        // The length list holds the byte count of the exponent, written as a
                        // ushort. Example: a 3-byte exponent gives a length of 3, shown as a
                        // 16-bit hex value like the "0x0000" default.
                        newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.e.Length, PKIeLenMask);
                        // The length text is added only if not already listed, like the value.
                        if (!m_PKIeLenList.Contains(newItem))
                            m_PKIeLenList.Insert(0, newItem);
                        SelectedPKIeLen = newItem;
                    }
                    // The ipq component has no length list, so only its value is updated.
                    if (PKIKeyEntry.IPQ != null)
                    {
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.IPQ, PKIipqMask);
                        if (!m_PKIipqList.Contains(newItem))
                            m_PKIipqList.Insert(0, newItem);
                        SelectedPKIipq = newItem;
                    }
                    // The CEK number and version are always selected, even if the text is not in
                    // their lists; the combo boxes are editable, so they can show a value that is
                    // not listed.
                    SelectedKeyNoCEK = HexStringConverter.ByteToString(PKIKeyEntry.KeyNoCEK, KeyNoCEKMask);
                    // The version is formatted with KeyNoVCEKMask, the same mask create and import
                    // use to parse it.
                    SelectedKeyNoVCEK = HexStringConverter.ByteToString(PKIKeyEntry.KeyVCEK, KeyNoVCEKMask);
                    // The modulus and its byte count are updated together.
                    if (PKIKeyEntry.N != null)
                    {
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.N, PKInMask);
                        if (!m_PKInList.Contains(newItem))
                            m_PKInList.Insert(0, newItem);
                        SelectedPKIn = newItem;

                        // Example: a 256-byte modulus gives 256 here. A length above 65535 would
                        // wrap in the ushort cast, so 65536 would become 0.
                        newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.N.Length, PKInLenMask);
                        if (!m_PKInLenList.Contains(newItem))
                            m_PKInLenList.Insert(0, newItem);
                        SelectedPKInLen = newItem;
                    }
                    // The prime p and its byte count are updated together.
                    if (PKIKeyEntry.P != null)
                    {
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.P, PKIpMask);
                        if (!m_PKIpList.Contains(newItem))
                            m_PKIpList.Insert(0, newItem);
                        SelectedPKIp = newItem;

                        // This fills the p length list, which only the exports write.
                        newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.P.Length, PKIpLenMask);
                        if (!m_PKIpLenList.Contains(newItem))
                            m_PKIpLenList.Insert(0, newItem);
                        SelectedPKIpLen = newItem;
                    }
                    // The flags are copied back only when the entry has a settings block;
                    // otherwise the user's current checkboxes stay as they are.
                    if (PKIKeyEntry.PKISet != null)
                    {
                        // Each bool from the reply becomes a bool? of true or false, never null,
                        // and each assignment calls Notify.
                        AllowPrivateKeyExport = PKIKeyEntry.PKISet.allowPrivateKeyExport;
                        CRTRepresentation = PKIKeyEntry.PKISet.CRTRepresentation;
                        DisableEncHandling = PKIKeyEntry.PKISet.disabledEncryptionHandling;
                        DisableKeyEntry = PKIKeyEntry.PKISet.disabledKeyEntry;
                        DisableSigHandling = PKIKeyEntry.PKISet.disabledSignatureHandling;
                        EnableUpdateKeyEntries = PKIKeyEntry.PKISet.enabledUpdateKeyEntries;
                        PrivateKeyIsIncluded = PKIKeyEntry.PKISet.privateKeyIncluded;
                    }
                    // The prime q and its byte count are updated together.
                    if (PKIKeyEntry.Q != null)
                    {
                        string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.Q, PKIqMask);
                        if (!m_PKIqList.Contains(newItem))
                            m_PKIqList.Insert(0, newItem);
                        SelectedPKIq = newItem;

                        // This fills the q length list, which only the exports write.
                        newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.Q.Length, PKIqLenMask);
                        if (!m_PKIqLenList.Contains(newItem))
                            m_PKIqLenList.Insert(0, newItem);
                        SelectedPKIqLen = newItem;
                    }
                    // This can select a reference number outside 0x00–0x0F/0xFF, since it is not
                    // checked against the list.
                    SelectedRefNoKUC = HexStringConverter.ByteToString(PKIKeyEntry.RefNoKUC, RefNoKUCMask);
                    #endregion //Fill Output Parameter
                }
            }));
        }

        /// <summary>
        /// Sends the same request under "PKI_ExportPublicKey". On success it resets every absent
        /// component to its default instead of keeping the old value.
        /// </summary>
        private void ExecuteCmd_PKI_ExportPublicKeyCommand(Object arg)
        {
            // Queued on Dispatcher like the other commands.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                BraviNor.Hal.SamAV2.Buffering_Option option = new BraviNor.Hal.SamAV2.Buffering_Option()
                {
                    setBufferCont = false,
                    setBufferFirst = false,
                    setBufferLast = false,
                    setRXChaining = false,
                    setTXChaining = false
                };

                byte keyNo = HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);

                //Prepare parameters for API call
                SamData input_param = new SamData();
                (input_param.ArgumentMap).Add("Option", new List<Object>() { option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
                (input_param.ArgumentMap).Add("KeyNo", new List<Object>() { keyNo, typeof(byte) });

                //Execute API call
                SamData output_param = m_provider.ExecuteSamCommand("PKI_ExportPublicKey", input_param);
                // A null reply or any nonzero Status leaves the model unchanged.
                if (output_param != null && output_param.Status == 0)
                {
                    #region Fill Output Parameter
                    // The entry is element 0 of the list stored under "KeyEntry".
                    BraviNor.Hal.SamAV2.PKI_KeyEntry PKIKeyEntry = (BraviNor.Hal.SamAV2.PKI_KeyEntry)output_param.ArgumentMap["KeyEntry"][0];
                    // Unlike the private export, this checks the entry for null before reading its
                    // fields.
                    if (PKIKeyEntry != null)
                    {
                        if (PKIKeyEntry.DP != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.DP, PKIdPMask);
                            if (!m_PKIdPList.Contains(newItem))
                                m_PKIdPList.Insert(0, newItem);
                            // A present dP follows the same add-if-missing then select rule as the
                            // private export.
                            SelectedPKIdP = newItem;
                        }
                        else
                        {
                            // A component the public export leaves out resets its selection to the
                            // "0x00" default, so stale private values from an earlier export are
                            // not kept on screen. The default is not added to the list again,
                            // because the list already holds it from construction.
                            SelectedPKIdP = "0x00";
                        }

                        if (PKIKeyEntry.DQ != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.DQ, PKIdQMask);
                            if (!m_PKIdQList.Contains(newItem))
                                m_PKIdQList.Insert(0, newItem);
                            SelectedPKIdQ = newItem;
                        }
                        else
                        {
                            // The reset is the literal text, whatever PKIdQMask currently is.
                            SelectedPKIdQ = "0x00";
                        }

                        if (PKIKeyEntry.e != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.e, PKIeMask);
                            if (!m_PKIeList.Contains(newItem))
                                m_PKIeList.Insert(0, newItem);
                            SelectedPKIe = newItem;

                            newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.e.Length, PKIeLenMask);
                            if (!m_PKIeLenList.Contains(newItem))
                                m_PKIeLenList.Insert(0, newItem);
                            SelectedPKIeLen = newItem;
                        }
                        else
                        {
                            // An absent exponent resets both its value and its length selection.
                            SelectedPKIe = "0x00";
                            // The length selection resets together with its value so the two
                            // always match.
                            SelectedPKIeLen = "0x0000";
                        }

                        if (PKIKeyEntry.IPQ != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.IPQ, PKIipqMask);
                            if (!m_PKIipqList.Contains(newItem))
                                m_PKIipqList.Insert(0, newItem);
                            SelectedPKIipq = newItem;
                        }
                        else
                        {
                            // With no ipq returned, only the value resets, since ipq has no
                            // length.
                            SelectedPKIipq = "0x00";
                        }
                        // The CEK number and version are overwritten whether or not any key
                        // components were returned.
                        SelectedKeyNoCEK = HexStringConverter.ByteToString(PKIKeyEntry.KeyNoCEK, KeyNoCEKMask);
                        SelectedKeyNoVCEK = HexStringConverter.ByteToString(PKIKeyEntry.KeyVCEK, KeyNoVCEKMask);
                        if (PKIKeyEntry.N != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.N, PKInMask);
                            if (!m_PKInList.Contains(newItem))
                                m_PKInList.Insert(0, newItem);
                            SelectedPKIn = newItem;

                            newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.N.Length, PKInLenMask);
                            if (!m_PKInLenList.Contains(newItem))
                                m_PKInLenList.Insert(0, newItem);
                            SelectedPKInLen = newItem;
                        }
                        else
                        {
                            // An absent modulus resets both its value and length selections.
                            SelectedPKIn = "0x00";
                            SelectedPKInLen = "0x0000";
                        }

                        if (PKIKeyEntry.P != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.P, PKIpMask);
                            if (!m_PKIpList.Contains(newItem))
                                m_PKIpList.Insert(0, newItem);
                            SelectedPKIp = newItem;

                            newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.P.Length, PKIpLenMask);
                            if (!m_PKIpLenList.Contains(newItem))
                                m_PKIpLenList.Insert(0, newItem);
                            SelectedPKIpLen = newItem;
                        }
                        else
                        {
                            // An absent p resets both its value and length selections.
                            SelectedPKIp = "0x00";
                            SelectedPKIpLen = "0x0000";
                        }

                        // A missing PKISet leaves the flags unchanged; unlike the components, the
                        // flags have no reset.
                        if (PKIKeyEntry.PKISet != null)
                        {
                            AllowPrivateKeyExport = PKIKeyEntry.PKISet.allowPrivateKeyExport;
                            CRTRepresentation = PKIKeyEntry.PKISet.CRTRepresentation;
                            DisableEncHandling = PKIKeyEntry.PKISet.disabledEncryptionHandling;
                            DisableKeyEntry = PKIKeyEntry.PKISet.disabledKeyEntry;
                            DisableSigHandling = PKIKeyEntry.PKISet.disabledSignatureHandling;
                            EnableUpdateKeyEntries = PKIKeyEntry.PKISet.enabledUpdateKeyEntries;
                            PrivateKeyIsIncluded = PKIKeyEntry.PKISet.privateKeyIncluded;
                        }
                        if (PKIKeyEntry.Q != null)
                        {
                            string newItem = HexStringConverter.ByteArrayToString(PKIKeyEntry.Q, PKIqMask);
                            if (!m_PKIqList.Contains(newItem))
                                m_PKIqList.Insert(0, newItem);
                            SelectedPKIq = newItem;

                            newItem = HexStringConverter.UShortToString((ushort)PKIKeyEntry.Q.Length, PKIqLenMask);
                            if (!m_PKIqLenList.Contains(newItem))
                                m_PKIqLenList.Insert(0, newItem);
                            SelectedPKIqLen = newItem;
                        }
                        else
                        {
                            // An absent q resets both its value and length selections.
                            SelectedPKIq = "0x00";
                            SelectedPKIqLen = "0x0000";
                        }

                        // The reference number is overwritten on every successful reply with a
                        // non-null entry.
                        SelectedRefNoKUC = HexStringConverter.ByteToString(PKIKeyEntry.RefNoKUC, RefNoKUCMask);
                    }
                    #endregion //Fill Output Parameter
                }
            }));
        }

        /// <summary>
        /// Sends PKI_ImportKey with an entry built from every current component selection and flag.
        /// The reply is not read, and no length selection is used, since the entry carries whole
        /// arrays.
        /// </summary>
        private void ExecuteCmd_PKI_ImportKeyCommand(Object arg)
        {
            // Queued on Dispatcher, so the selections are read when the work runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Only a value of exactly true sets importSettingsOnly; false and null both send
                // the full entry.
                BraviNor.Hal.SamAV2.PKI_ImportKey_Option option = new BraviNor.Hal.SamAV2.PKI_ImportKey_Option()
                {
                    importSettingsOnly = (m_UpdateOnlyKeySettings == true)
                };
                // The same key number selection that create and both exports use.
                byte keyNo = HexStringConverter.StringToByte(SelectedPKIKeyNo, PKIKeyNoMask);
                // Every component is taken from the current selection, so an untouched field sends
                // its "0x00" default and not an empty array.
                BraviNor.Hal.SamAV2.PKI_KeyEntry PKIKeyEntry = new BraviNor.Hal.SamAV2.PKI_KeyEntry()
                {
                    DP = HexStringConverter.StringToByteArray(SelectedPKIdP, PKIdPMask),
                    DQ = HexStringConverter.StringToByteArray(SelectedPKIdQ, PKIdQMask),
                    e = HexStringConverter.StringToByteArray(SelectedPKIe, PKIeMask),
                    IPQ = HexStringConverter.StringToByteArray(SelectedPKIipq, PKIipqMask),
                    KeyNoCEK = HexStringConverter.StringToByte(SelectedKeyNoCEK, KeyNoCEKMask),
                    KeyVCEK = HexStringConverter.StringToByte(SelectedKeyNoVCEK, KeyNoVCEKMask),
                    N = HexStringConverter.StringToByteArray(SelectedPKIn, PKInMask),
                    P = HexStringConverter.StringToByteArray(SelectedPKIp, PKIpMask),
                    PKISet = new BraviNor.Hal.SamAV2.PKI_KeyEntry.PKI_Set()
                    {
                        allowPrivateKeyExport = (m_AllowPrivateKeyExport == true),
                        CRTRepresentation = (m_CRTRepresentation == true),
                        disabledEncryptionHandling = (m_DisableEncHandling == true),
                        disabledKeyEntry = (m_DisableKeyEntry == true),
                        disabledSignatureHandling = (m_DisableSigHandling == true),
                        enabledUpdateKeyEntries = (m_EnableUpdateKeyEntries == true),
                        privateKeyIncluded = (m_PrivateKeyIsIncluded == true)
                    },
                    Q = HexStringConverter.StringToByteArray(SelectedPKIq, PKIqMask),
                    RefNoKUC = HexStringConverter.StringToByte(SelectedRefNoKUC, RefNoKUCMask)
                };

                //Prepare parameters for API call
                SamData input_param = new SamData();
                (input_param.ArgumentMap).Add("Option", new List<Object>() { option, typeof(BraviNor.Hal.SamAV2.PKI_ImportKey_Option) });
                (input_param.ArgumentMap).Add("KeyNo", new List<Object>() { keyNo, typeof(byte) });
                (input_param.ArgumentMap).Add("PKIKeyEntry", new List<Object>() { PKIKeyEntry, typeof(BraviNor.Hal.SamAV2.PKI_KeyEntry) });

                //Execute API call
                m_provider.ExecuteSamCommand("PKI_ImportKey", input_param);
            }));
        }

        /// <summary>
        /// Sends PKI_UpdateKeyEntries with the entry count, the hashing value, the two key numbers
        /// and a key frame joined from two byte arrays. The reply is not read.
        /// </summary>
        private void ExecuteCmd_PKI_UpdateKeyEntriesCommand(Object arg)
        {
            // Queued on Dispatcher like the other commands.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // The count is a single byte, parsed under NoOfKeyEntriesMask.
                byte NumberOfKeyEntries = HexStringConverter.StringToByte(SelectedNoOfKeyEntries, NoOfKeyEntriesMask);
                // The hashing algorithm is sent as the dictionary value, not its display name;
                // "SHA-256" maps to 0x03, so the values are not consecutive and must not be taken
                // from the list position.
                byte HashingAlg = SelectedHashingAlg.Value;
                // The encryption key number, parsed under its own mask.
                byte PKI_KeyNoEnc = HexStringConverter.StringToByte(SelectedPKIKeyNoEnc, PKIKeyNoEncMask);
                // The signature key number, parsed under its own mask.
                byte PKI_KeyNoSign = HexStringConverter.StringToByte(SelectedPKIKeyNoSig, PKIKeyNoSigMask);
                // This array is grown in place below, so it ends up holding the whole frame.
                byte[] encKey = HexStringConverter.StringToByteArray(SelectedPKIEncKeyFrame, PKIEncKeyFrameMask);
                // If this part is empty, the resize leaves the frame at the encryption part's
                // length and the copy moves zero bytes.
                byte[] signKey = HexStringConverter.StringToByteArray(SelectedPKISig, PKISigMask);
                //Merge encKey and signKey
                Array.Resize(ref encKey, encKey.Length + signKey.Length);
                // The signature part is copied into the tail that Array.Resize just added, so the
                // key frame is the encryption part followed by the signature part. Example: an
                // encryption part of 2 bytes and a signature part of 3 bytes give a 5-byte frame,
                // with the signature at offsets 2 to 4.
                Array.Copy(signKey, 0, encKey, encKey.Length - signKey.Length, signKey.Length);

                //Prepare parameters for API call
                SamData input_param = new SamData();
                (input_param.ArgumentMap).Add("NumberOfKeyEntries", new List<Object>() { NumberOfKeyEntries, typeof(byte) });
                (input_param.ArgumentMap).Add("HashingAlg", new List<Object>() { HashingAlg, typeof(BraviNor.Hal.SamAV2.PKI_HashAlgorithm) });
                (input_param.ArgumentMap).Add("PKI_KeyNoEnc", new List<Object>() { PKI_KeyNoEnc, typeof(byte) });
                (input_param.ArgumentMap).Add("PKI_KeyNoSign", new List<Object>() { PKI_KeyNoSign, typeof(byte) });
                (input_param.ArgumentMap).Add("KeyFrame", new List<Object>() { encKey, typeof(byte[]) });

                //Execute API call
                m_provider.ExecuteSamCommand("PKI_UpdateKeyEntries", input_param);
            }));
        }

        #endregion Commands
    }
}
