/*
 * A view model for ISO 14443-A layer-4 work on a contactless card: RATS, PPS, combined activation,
 * deselect, raw frame exchange and ISO 7816 APDU exchange. It runs these through a provider
 * resolved from the Unity container under a fixed name. The constructor builds lookup dictionaries
 * whose selected entries hold the user's choices. Most command handlers read those selections,
 * pack them into an Ntagi2cData ArgumentMap under string keys and call ExecuteNtagi2cCommand with
 * a command name. Successful results update the ISOData row for the selected CID, and some
 * handlers pass UIDs to and from the layer-3 model. SelectedCID and SelectedISODataItem keep each
 * other in sync, and Serialize and Deserialize must handle the same fields in the same order.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    #region namespaces..
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Threading;
    using ActionService;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.ModuleDESFire.Core;
    using GALRENIA.Resources;
    #endregion namespaces..

    /// <summary>
    /// This is the interface for ISO14443 Layer 4 of ISO 14443 Part 3, a data format that is used for communications with contactless cards. This interface uses the services of specified Provider to build a model.
    /// </summary>
    public class ISO14443AL4Model : BaseModel, IISO14443AL4Model
    {
        #region private Members...
        /// <summary>
        /// Used only by the combined activation handler, which publishes ClearDESProductNameEvent
        /// after a UID has been moved from layer 3 into a layer-4 row.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Every command's enabled state comes from this provider's CanExecuteNtagi2cCommand, and
        /// every card operation in this class goes through its ExecuteNtagi2cCommand.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so the handlers can resolve the layer-3 model by name each time they need it,
        /// instead of holding a reference to it.
        /// </summary>
        private readonly IUnityContainer m_container;
        //
        private Dictionary<string, byte> m_CIDContainer;
        /// <summary>
        /// The byte Value is the CID sent to the card. It is also used directly as an index into
        /// ISODataContainer, so it must stay within 0x00–0x0E.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedCID;
        //
        private Dictionary<string, byte> m_FSDIContainer;
        /// <summary>
        /// The Key is a frame-size label in bytes and the Value is the code sent under "Fsdi". For
        /// example, "256" sends 0x08.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedFSDI;
        //
        private Dictionary<string, byte> m_DRIContainer;
        /// <summary>
        /// The Key (for example "106k") is copied into ISOData rows for display, and the Value
        /// (0x00–0x03) is sent under "Dri".
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedDRI;
        //
        private Dictionary<string, byte> m_DSIContainer;
        /// <summary>
        /// Same layout as the DRI selection. The Key is stored in rows and the Value is sent under
        /// "Dsi".
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedDSI;
        //
        private ObservableCollection<ISOData> m_ISODataContainer;
        /// <summary>
        /// Always set together with SelectedCID. Each setter updates the other, and the
        /// early-return checks stop the two from calling each other forever.
        /// </summary>
        private ISOData m_SelectedISODataItem;
        //
        private List<string> m_BitsCollection;
        /// <summary>
        /// A digit string from "1" to "7". It is parsed as a hex byte and sent as "NoOfBits" only
        /// when UseIncompleteBytes is true.
        /// </summary>
        private string m_SelectedBits;
        //
        private ObservableCollection<string> m_SendDataCollection;
        /// <summary>
        /// A hex string that the raw exchange converts with MaskType.Hex and sends as "TxData".
        /// </summary>
        private string m_SelectedSendData;
        //
        private RelayCommand m_GetATSCommand;
        private RelayCommand m_ActivateCardCommand;
        private RelayCommand m_PPSCommand;
        private RelayCommand m_DeselectCommand;
        private RelayCommand m_ExchangeCommand;
        //
        private RelayCommand m_ActivateIdleGetATSCommand;
        private RelayCommand m_ActivateWakeupGetATSCommand;
        //
        private RelayCommand m_ClearListCommand;
        /// <summary>
        /// Backs Cmd_7816_ExchangeDataCommand, which builds an APDU from the CLA/INS/P1/P2/Lc/Le
        /// selections and the data string.
        /// </summary>
        private RelayCommand m_7816ExchangeCommand;
        //
        private Dictionary<string, byte> m_CLA;
        /// <summary>
        /// The Value becomes byte 0 of the APDU built by Execute7816ExchangeCommand.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedCLA;
        /// <summary>
        /// The constructor sets this to Hex. In this class it is only assigned and serialized; it
        /// never takes part in parsing.
        /// </summary>
        private MaskType m_CLAMask;
        public MaskType CLAMask
        {
            get {return m_CLAMask;}
            set {m_CLAMask = value;}
        }
        //
        private Dictionary<string, byte> m_INS;
        /// <summary>
        /// The Value becomes byte 1 of the APDU.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedINS;
        private MaskType m_INSMask;
        public MaskType INSMask
        {
            get {return m_INSMask;}
            set {m_INSMask = value;}
        }
        //
        private Dictionary<string, byte> m_P1;
        /// <summary>
        /// The Value becomes byte 2 of the APDU.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedP1;
        private MaskType m_P1Mask;
        public MaskType P1Mask
        {
            get {return m_P1Mask;}
            set {m_P1Mask = value;}
        }
        //
        private Dictionary<string, byte> m_P2;
        /// <summary>
        /// The Value becomes byte 3 of the APDU.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedP2;
        private MaskType m_P2Mask;
        public MaskType P2Mask
        {
            get {return m_P2Mask;}
            set {m_P2Mask = value;}
        }
        //
        private Dictionary<string, byte> m_Lc;
        /// <summary>
        /// The Value is written as the Lc byte when UseData is true. It is re-synced to the data
        /// length whenever SelectedData changes and again just before an APDU is sent.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedLc;
        private MaskType m_LcMask;
        public MaskType LcMask
        {
            get {return m_LcMask;}
            set {m_LcMask = value;}
        }
        //
        private ObservableCollection<string> m_DataList;
        /// <summary>
        /// A data string converted with DataMask. Its converted length drives the SelectedLc
        /// choice.
        /// </summary>
        private string m_SelectedData;
        //
        private Dictionary<string, byte> m_Le;
        /// <summary>
        /// The Value is appended as the last APDU byte when UseLe is true.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedLe;
        private MaskType m_LeMask;
        public MaskType LeMask
        {
            get {return m_LeMask;}
            set {m_LeMask = value;}
        }
        //
        private MaskType m_DataMask;
        public MaskType DataMask
        {
            get {return m_DataMask;}
            set {m_DataMask = value;}
        }
        //
        Func<byte[], byte[], bool> EqualBytes = (b1, b2) =>
        {
            // A null on either side gives false, so two null arrays compare unequal. Arrays of
            // different lengths also give false before any byte is read.
            if ((null == b1) || (null == b2))
                return false;
            else if (b1.Length != b2.Length)
                return false;
            else
            {
                // Compares byte by byte and stops at the first difference. For example,
                // {0x01,0x02} against {0x01,0x03} returns false at index 1.
                for (int i = 0; i < b1.Length; i++)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
                return true;
            }
        };
        #endregion priate Members..

        #region Constructor...
        /// <summary>
        /// Initializes a new instance of the ISO14443 Layer 4 model.
        /// </summary>
        /// <param name="container">The Unity Container Object</param>
        /// <param name="eventAggregator">The Event Aggregator Object</param>
        public ISO14443AL4Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO14443A Layer 4", container)
        {
            // Stored before the provider is resolved. The provider and the layer-3 lookups all go
            // through the container passed to the base class.
            m_eventAggregator = eventAggregator;
            m_container = container;
            //
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            //  
            m_CIDContainer = new Dictionary<string, byte>();
            // Adds 15 CIDs, 0x00 to 0x0E, keyed as two-digit uppercase hex ("00" … "0E"). This
            // matches the 15 rows created by InitializeISODataContainer.
            for (byte cid_num = 0; cid_num <= 14; cid_num++)
            {
                m_CIDContainer.Add(string.Format("{0:X2}", cid_num), cid_num);
            }
            // Defaults to the first entry added, CID "00".
            m_SelectedCID = m_CIDContainer.First();
            //
            m_FSDIContainer = new Dictionary<string, byte>()
                {
                {"16", 0x00},
                {"24", 0x01},
                {"32", 0x02},
                {"40", 0x03},
                {"48", 0x04},
                {"64", 0x05},
                {"96", 0x06},
                {"128", 0x07},
                {"256", 0x08}
            };
            // Defaults to the "256" entry, so RATS asks for the largest frame size in the table
            // (code 0x08).
            m_SelectedFSDI = m_FSDIContainer.Last();
            //
            m_DRIContainer = new Dictionary<string, byte>()
                {
                {"106k", 0x00},
                {"212k", 0x01},
                {"424k", 0x02},
                {"848k", 0x03}
            };
            // Defaults to "106k" (0x00) for both directions. The DSI selection below is chosen the
            // same way.
            m_SelectedDRI = m_DRIContainer.First();
            //
            m_DSIContainer = new Dictionary<string, byte>()
                {
                {"106k", 0x00},
                {"212k", 0x01},
                {"424k", 0x02},
                {"848k", 0x03}
            };
            m_SelectedDSI = m_DSIContainer.First();
            //
            InitializeISODataContainer();
            //
            m_BitsCollection = new List<string>()
            {
                "1", "2", "3", "4", "5", "6", "7"
            };
            m_SelectedBits = m_BitsCollection.First();
            //
            string fifoSendString = "";
            string fifoSendStringFill = "";
            // Each of the 256 passes appends one two-character byte. The result is two
            // 512-character strings: 256 zero bytes and 256 0xFF bytes, offered as full-buffer
            // send presets.
            for (int fifoCounter = 0; fifoCounter < 256; fifoCounter++)
            {
                fifoSendString += "00";
                fifoSendStringFill += "FF";
            }
            //
            m_SendDataCollection = new ObservableCollection<string>()
            {
                "00",
                fifoSendString,
                fifoSendStringFill
            };
            // Defaults to the one-byte "00" preset.
            m_SelectedSendData = m_SendDataCollection.First();
            //
            m_ISODataContainer.CollectionChanged += delegate(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                Debug.WriteLine(e.Action);
            };
            //
            m_CLA = new Dictionary<string, byte>();
            // Builds all 256 byte values keyed "00" to "FF". The INS, P1, P2, Lc and Le tables
            // below are copied from this one.
            for (int num = 0x00; num <= 0xFF; num++)
            {
                m_CLA.Add(string.Format("{0:X2}", num), (byte)num);
            }
            m_SelectedCLA = m_CLA.First();
            //
            m_INS = new Dictionary<string, byte>(m_CLA);
            m_SelectedINS = m_INS.First();
            //
            m_P1 = new Dictionary<string, byte>(m_CLA);
            m_SelectedP1 = m_P1.First();
            //
            m_P2 = new Dictionary<string, byte>(m_CLA);
            m_SelectedP2 = m_P2.First();
            //
            m_Lc = new Dictionary<string, byte>(m_CLA);
            // Defaults to entry "01" (value 1) so Lc matches the one-byte default data "00".
            m_SelectedLc = m_Lc.ElementAt(1);
            //
            m_Le = new Dictionary<string, byte>(m_CLA);
            m_SelectedLe = m_Le.First();
            //
            m_DataList = new ObservableCollection<string>()
            {
                "00"
            };
            m_SelectedData = m_DataList.First();
            //
            //
            CLAMask = MaskType.Hex;
            INSMask = MaskType.Hex;
            P1Mask = MaskType.Hex;
            P2Mask = MaskType.Hex;
            LcMask = MaskType.Hex;
            LeMask = MaskType.Hex;
            DataMask = MaskType.Hex;
            //
        }
        //
        private void InitializeISODataContainer()
        {
            // Creates one row per CID, 0x00 to 0x0E, in order, so a row's index equals its CID.
            // Handlers that write ISODataContainer[(int)SelectedCID.Value] depend on this. New
            // rows take the current DRI and DSI selections, not the defaults.
            ISODataContainer = new ObservableCollection<ISOData>()
            {
                new ISOData() {CID = 0x00, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x01, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x02, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x03, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x04, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x05, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x06, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x07, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x08, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x09, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x0A, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x0B, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x0C, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x0D, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
                new ISOData() {CID = 0x0E, DRI = m_SelectedDRI.Key, DSI = m_SelectedDSI.Key, ATS = null},
            };
        }
        //
        /// <summary>
        /// Initializes/Clears ISO Data Model.
        /// </summary>
        public void ClearISODataContainer()
        {
            // Resets the existing rows in place instead of creating new ones, so CIDs, row
            // identity and SelectedISODataItem survive. DRI and DSI return to the first table
            // entries ("106k"), and State, ATS and UID are cleared.
            for (int i = 0; i < m_ISODataContainer.Count; i++)
            {
                m_ISODataContainer[i].State = State.Unknown;
                m_ISODataContainer[i].ATS = null;
                m_ISODataContainer[i].DRI = m_DRIContainer.First().Key;
                m_ISODataContainer[i].DSI = m_DSIContainer.First().Key;
                m_ISODataContainer[i].UID = null;
            }
        }
        #endregion Constructor...

        #region Public Properties...
        /// <summary>
        /// The Container of various CIDs.
        /// </summary>
        public Dictionary<string,byte> CIDContainer
        {
            get
            {
                return m_CIDContainer;
            }
            set
            {
                // Replacing the table does not change SelectedCID, which may then point at a pair
                // that is no longer in the new table.
                m_CIDContainer = value;
                Notify("CIDContainer");
            }
        }
        //
        /// <summary>
        /// Currently Selected CID from CIDContainer.
        /// </summary>
        public KeyValuePair<string, byte> SelectedCID
        {
            get
            {
                return m_SelectedCID;
            }
            set
            {
                // KeyValuePair.Equals compares both Key and Value. This early return ends the
                // SelectedCID → SelectedISODataItem → SelectedCID round trip when the value is
                // already set.
                if (m_SelectedCID.Equals(value))
                    return;

                m_SelectedCID = value;
                Notify("SelectedCID");
                // Finds the row whose CID matches the new Value. If no row matches,
                // SelectedISODataItem keeps its previous row.
                ISOData cidData = m_ISODataContainer.Where(iso_data_item =>
                       m_SelectedCID.Value.Equals(iso_data_item.CID))
                       .FirstOrDefault();
                if (cidData != null)
                {
                    // Going through the property raises its notification and also triggers its own
                    // lookup back into CIDContainer, which ends at the equality check above.
                    SelectedISODataItem = cidData;
                }
            }
        }
        //
        /// <summary>
        /// The Container of various FSDI.
        /// </summary>
        public Dictionary<string, byte> FSDIContainer
        {
            get
            {
                return m_FSDIContainer;
            }
            set
            {
                m_FSDIContainer = value;
                Notify("FSDIContainer");
            }
        }
        //
        /// <summary>
        /// Currently Selected FSDI from FSDIContainer.
        /// </summary>
        public KeyValuePair<string, byte> SelectedFSDI
        {
            get
            {
                return m_SelectedFSDI;
            }
            set
            {
                // Read later by GetATS and ActivateCard when they build the "Fsdi" argument.
                // Setting it sends nothing to the card.
                m_SelectedFSDI = value;
                Notify("SelectedFSDI");
            }
        }
        //
        /// <summary>
        /// The Container of various DRI.
        /// </summary>
        public Dictionary<string, byte> DRIContainer
        {
            get
            {
                return m_DRIContainer;
            }
            set
            {
                m_DRIContainer = value;
                Notify("DRIContainer");
            }
        }
        //
        /// <summary>
        /// Currently Selected DRI from DRIContainer.
        /// </summary>
        public KeyValuePair<string, byte> SelectedDRI
        {
            get
            {
                return m_SelectedDRI;
            }
            set
            {
                // The Key is what successful RATS, PPS and RATS+PPS results write into the
                // affected row. The Value is what PPS sends.
                m_SelectedDRI = value;
                Notify("SelectedDRI");
            }
        }
        //
        /// <summary>
        /// The Container of various DSI.
        /// </summary>
        public Dictionary<string, byte> DSIContainer
        {
            get
            {
                return m_DSIContainer;
            }
            set
            {
                m_DSIContainer = value;
                Notify("DSIContainer");
            }
        }
        //
        /// <summary>
        /// Currently Selected DSI from DSIContainer.
        /// </summary>
        public KeyValuePair<string, byte> SelectedDSI
        {
            get
            {
                return m_SelectedDSI;
            }
            set
            {
                // Mirrors SelectedDRI: PPS and RATS+PPS send the Value, and rows store the Key.
                m_SelectedDSI = value;
                Notify("SelectedDSI");
            }
        }
        //
        /// <summary>
        /// The Container of ISODatas Complete List.
        /// </summary>
        public ObservableCollection<ISOData> ISODataContainer
        {
            get
            {
                return m_ISODataContainer;
            }
            set
            {
                // Replacing the collection does not move the debug handler from the constructor,
                // and it does not update SelectedISODataItem.
                m_ISODataContainer = value;
                Notify("ISODataContainer");
            }
        }
        //
        /// <summary>
        /// Currently Selected ISOData Item.
        /// </summary>
        public ISOData SelectedISODataItem
        {
            get
            {
                return m_SelectedISODataItem;
            }
            set
            {
                // This is a reference comparison, so selecting the same row again does nothing. It
                // also stops the mutual update with SelectedCID.
                if (m_SelectedISODataItem == value)
                    return;

                m_SelectedISODataItem = value;
                Notify("SelectedISODataItem");
                //
                if (m_SelectedISODataItem != null)
                {
                // FirstOrDefault on a sequence of KeyValuePair structs returns a default pair with
                // a null Key when nothing matches, which the check below relies on.
                var cidData = m_CIDContainer.Where(cid_number => 
                    cid_number.Value.Equals(m_SelectedISODataItem.CID)).FirstOrDefault();

                    // A null Key means the row's CID is not in CIDContainer, and then SelectedCID
                    // is left unchanged.
                    if (cidData.Key != null)
                    {
                        SelectedCID = cidData;
                    }
                }
            }
        }
        //

        /// <summary>
        /// The Container of Various Bits.
        /// </summary>
        public List<string> BitsCollection
        {
            get
            {
                return m_BitsCollection;
            }
            set
            {
                m_BitsCollection = value;
                Notify("BitsCollection");
            }
        }
        //
        /// <summary>
        /// Currently Selected Bits from BitsCollection.
        /// </summary>
        public string SelectedBits//
        {
            get
            {
                return m_SelectedBits;
            }
            set
            {
                // Stored as a string. The exchange handlers parse it with MaskType.Hex only when
                // UseIncompleteBytes is true, so "7" becomes 0x07.
                m_SelectedBits = value;
                Notify("SelectedBits");
            }
        }

        /// <summary>
        /// The Container of various Send Data.
        /// </summary>
        public ObservableCollection<string> SendDataCollection
        {
            get
            {
                return m_SendDataCollection;
            }
            set
            {
                m_SendDataCollection = value;
                Notify("SendDataCollection");
            }
        }
        //
        /// <summary>
        /// The Currently Selected value of Send Data from SendDataCollection.
        /// </summary>
        public string SelectedSendData
        {
            get
            {
                return m_SelectedSendData;
            }
            set
            {
                // Holds a hex string that is parsed only when ExchangeCommand runs. An invalid
                // string fails at send time, not here.
                m_SelectedSendData = value;
                Notify("SelectedSendData");
            }
        }
        //
        /// <summary>
        /// The Switch that CRC is Appended to Reception Data.
        /// </summary>
        public bool? RX_CRC
        {
            get
            {
                return m_RX_CRC;
            }
            set
            {
                // The handlers send RX_CRC == true, so a null value (indeterminate check box) is
                // sent as false. The same holds for TX_CRC and UseIncompleteBytes.
                m_RX_CRC = value;
                Notify("RX_CRC");
            }
        }
        //private back field..
        private bool? m_RX_CRC = true;
        //
        //
        /// <summary>
        /// The Switch that CRC is Appended to Transmission Data.
        /// </summary>
        public bool? TX_CRC
        {
            get
            {
                return m_TX_CRC;
            }
            set
            {
                // Sent as "TXCRC" by both exchange commands, with null treated as false.
                m_TX_CRC = value;
                Notify("TX_CRC");
            }
        }
        //private back field..
        private bool? m_TX_CRC = true;
        //
        //
        /// <summary>
        /// The Switch that Use of Incomplete Bytes for Exchange Command.
        /// </summary>
        public bool? UseIncompleteBytes
        {
            get
            {
                return m_UseIncompleteBytes;
            }
            set
            {
                // When this is anything other than true, both exchange commands send 0x00 as
                // "NoOfBits" and ignore SelectedBits.
                m_UseIncompleteBytes = value;
                Notify("UseIncompleteBytes");
            }
        }
        //private back field..
        private bool? m_UseIncompleteBytes = false;
        //
        //
        /// <summary>
        /// The Current UID of ISO 14443 A 3 Card.
        /// </summary>
        public byte[] CurrentL3UID
        {
            get
            {
                return m_CurrentL3UID;
            }
            set
            {
                // GetATS and ActivateCard copy this UID into the active row, remove it from the
                // layer-3 list and then set it back to null. If it is null, those steps are
                // skipped.
                m_CurrentL3UID = value;
                Notify("CurrentL3UID");
            }
        }
        //private back fields..
        private byte[] m_CurrentL3UID = null;
        //
        //
        public bool? UseData
        {
            get
            {
                return m_UseData;
            }
            set
            {
                // When true, the APDU includes the Lc byte followed by the converted data bytes.
                // Null counts as false.
                m_UseData = value;
                Notify("UseData");
            }
        }
        //private back field..
        private bool? m_UseData = true;
        //
        //
        public bool? UseLe
        {
            get
            {
                return m_UseLe;
            }
            set
            {
                // When true, the APDU ends with the SelectedLe byte. Null counts as false.
                m_UseLe = value;
                Notify("UseLe");
            }
        }
        //private back field..
        private bool? m_UseLe = true;
        //
        //
        /// <summary>
        /// The Container for CLA.
        /// </summary>
        public Dictionary<string, byte> CLA
        {
            get
            {
                return m_CLA;
            }
            set
            {
                // Replacing the table leaves SelectedCLA unchanged. The same holds for the INS,
                // P1, P2, Lc and Le tables.
                m_CLA = value;
                Notify("CLA");
            }
        }
        //
        //
        /// <summary>
        /// The Currently Selected CLA from CLA.
        /// </summary>
        public KeyValuePair<string, byte> SelectedCLA
        {
            get
            {
                return m_SelectedCLA;
            }
            set
            {
                m_SelectedCLA = value;
                Notify("SelectedCLA");
            }
        }
        //
        /// <summary>
        /// The Container for INS.
        /// </summary>
        public Dictionary<string, byte> INS
        {
            get
            {
                return m_INS;
            }
            set
            {
                m_INS = value;
                Notify("INS");
            }
        }
        //
        //
        /// <summary>
        /// The Currently Selected INS from INS.
        /// </summary>
        public KeyValuePair<string, byte> SelectedINS
        {
            get
            {
                return m_SelectedINS;
            }
            set
            {
                m_SelectedINS = value;
                Notify("SelectedINS");
            }
        }
        //
        //
        /// <summary>
        /// The Container for P1.
        /// </summary>
        public Dictionary<string, byte> P1
        {
            get
            {
                return m_P1;
            }
            set
            {
                m_P1 = value;
                Notify("P1");
            }
        }
        //
        /// <summary>
        /// The Currently Selected P1 from P1.
        /// </summary>
        public KeyValuePair<string, byte> SelectedP1
        {
            get
            {
                return m_SelectedP1;
            }
            set
            {
                m_SelectedP1 = value;
                Notify("SelectedP1");
            }
        }
        //
        /// <summary>
        /// The Container for P2.
        /// </summary>
        public Dictionary<string, byte> P2
        {
            get
            {
                return m_P2;
            }
            set
            {
                m_P2 = value;
                Notify("P2");
            }
        }
        //
        /// <summary>
        /// The Currently Selected P2 from P2.
        /// </summary>
        public KeyValuePair<string, byte> SelectedP2
        {
            get
            {
                return m_SelectedP2;
            }
            set
            {
                m_SelectedP2 = value;
                Notify("SelectedP2");
            }
        }
        //
        //
        /// <summary>
        /// The Container for Lc.
        /// </summary>
        public Dictionary<string, byte> Lc
        {
            get
            {
                return m_Lc;
            }
            set
            {
                m_Lc = value;
                Notify("Lc");
            }
        }
        //
        /// <summary>
        /// The Currently Selected Lc from Lc.
        /// </summary>
        public KeyValuePair<string, byte> SelectedLc
        {
            get
            {
                return m_SelectedLc;
            }
            set
            {
                // Also set indirectly by SelectedData and by Execute7816ExchangeCommand, which
                // both overwrite a manual choice when the data length matches a table entry.
                m_SelectedLc = value;
                Notify("SelectedLc");
            }
        }
        //
        //
        /// <summary>
        /// The Container for DataList.
        /// </summary>
        public ObservableCollection<string> DataList
        {
            get
            {
                return m_DataList;
            }
            set
            {
                m_DataList = value;
                Notify("DataList");
            }
        }
        //
        /// <summary>
        /// The Currently Selected Data from DataList.
        /// </summary>
        public string SelectedData
        {
            get
            {
                return m_SelectedData;
            }
            set
            {
                // The field is stored before the empty check, so an empty or null value is kept as
                // the current data.
                m_SelectedData = value;

                // With no data, Lc is reset to the first entry ("00", value 0). The setter then
                // returns before the SelectedData notification is raised.
                if (string.IsNullOrEmpty(m_SelectedData))
                {
                    SelectedLc = Lc.First();
                    return;
                }

                    // Picks the Lc entry whose value equals the converted data length. For
                    // example, data that converts to 3 bytes selects "03". A length above 255
                    // matches no entry.
                    var LcData = Lc.OfType<KeyValuePair<string, byte>>().Where(
                       item => (item.Value ==
                       HexStringConverter.StringToByteArray(m_SelectedData, DataMask).Length)).FirstOrDefault();

                    // A null Key means no entry matched, and the earlier Lc choice is kept.
                    if (!string.IsNullOrEmpty(LcData.Key))
                        SelectedLc = LcData;
                // The notification is raised only after Lc has been synced, so bindings see both
                // changes together.
                Notify("SelectedData");
            }
        }
        //
        //
        public Dictionary<string, byte> Le
        {
            get
            {
                return m_Le;
            }
            set
            {
                m_Le = value;
                Notify("Le");
            }
        }
        //
        public KeyValuePair<string, byte> SelectedLe
        {
            get
            {
                return m_SelectedLe;
            }
            set
            {
                m_SelectedLe = value;
                Notify("SelectedLe");
            }
        }
        //
        #endregion Public Properties..

        #region Public Commands...
        public ICommand GetATSCommand
        {
            get
            {
                // All nine commands share CanExecuteCommand, so each button's enabled state
                // depends only on the provider, not on the selections in this model.
                return m_GetATSCommand ?? (m_GetATSCommand = new RelayCommand(ExecuteGetATSCommand, CanExecuteCommand));
            }
        }
        //
        public ICommand PPSCommand
        {
            get { return m_PPSCommand ?? (m_PPSCommand = new RelayCommand(ExecutePPSCommand, CanExecuteCommand)); }
        }
        //
        public ICommand ActivateCardCommand
        {
            get
            {
                return m_ActivateCardCommand ?? (m_ActivateCardCommand = new RelayCommand(ExecuteActivateCardCommand, CanExecuteCommand));
            }
        }
        //
        public ICommand DeselectCommand
        {
            get { return m_DeselectCommand ?? (m_DeselectCommand = new RelayCommand(ExecuteDeselectCommand, CanExecuteCommand)); }
        }
        //
        public ICommand ExchangeCommand
        {
            get
            {
                return m_ExchangeCommand ?? (m_ExchangeCommand = new RelayCommand(ExecuteExchangeCommand, CanExecuteCommand));
            }
        }
        //
        //
        public ICommand ActivateIdleGetATSCommand
        {
            get
            {
                // Executes layer-3 idle activation and then GetATS. Both commands are re-checked
                // through CanExecute at run time.
                return m_ActivateIdleGetATSCommand ?? (m_ActivateIdleGetATSCommand = new RelayCommand(ExecuteActivateIdleGetATSCommand, CanExecuteCommand));
            }
        }
        //
        public ICommand ActivateWakeupGetATSCommand
        {
            get
            {
                return m_ActivateWakeupGetATSCommand ?? (m_ActivateWakeupGetATSCommand = new RelayCommand(ExecuteActivateWakeupGetATSCommand, CanExecuteCommand));
            }
        }
        //
        public ICommand ClearListCommand
        {
            // Does nothing when the collection is null or empty. Otherwise it rebuilds the 15
            // rows.
            get { return m_ClearListCommand ?? (m_ClearListCommand = new RelayCommand(ExecuteClearListCommand, CanExecuteCommand)); }
        }
        //
        public ICommand Cmd_7816_ExchangeDataCommand
        {
            get { return m_7816ExchangeCommand ?? (m_7816ExchangeCommand = new RelayCommand(Execute7816ExchangeCommand, CanExecuteCommand)); }
        }
        //
        //
        #endregion Public Commands..

        //
        #region Serialize/Deserialize

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The write order is the file format. Deserialize reads the same values in the same
            // order with hard casts, so adding, removing or moving a line here needs the same
            // change there.
            try
            {
                // KeyValuePair selections are written whole, Key and Value, not as indexes into
                // their tables.
                formatter.Serialize(stream, SelectedCID);
                formatter.Serialize(stream, SelectedFSDI);
                formatter.Serialize(stream, SelectedDRI);
                formatter.Serialize(stream, SelectedDSI);
                //
                formatter.Serialize(stream, SelectedBits);
                // Both the preset list and the chosen string are saved, so user-added send strings
                // are restored along with the selection.
                formatter.Serialize(stream, SendDataCollection);
                formatter.Serialize(stream, SelectedSendData);
                formatter.Serialize(stream, RX_CRC);
                formatter.Serialize(stream, TX_CRC);
                formatter.Serialize(stream, UseIncompleteBytes);
                //
                formatter.Serialize(stream, UseData);
                formatter.Serialize(stream, UseLe);
                //
                formatter.Serialize(stream, SelectedCLA);
                formatter.Serialize(stream, SelectedINS);
                formatter.Serialize(stream, SelectedP1);
                //
                formatter.Serialize(stream, SelectedP2);
                formatter.Serialize(stream, SelectedLc);
                formatter.Serialize(stream, DataList);
                formatter.Serialize(stream, SelectedData);
                formatter.Serialize(stream, SelectedLe);
                //
                formatter.Serialize(stream, CLAMask);
                formatter.Serialize(stream, INSMask);
                formatter.Serialize(stream, P1Mask);
                formatter.Serialize(stream, P2Mask);
                formatter.Serialize(stream, LcMask);
                formatter.Serialize(stream, LeMask);
                formatter.Serialize(stream, DataMask);
            }
            catch (System.Exception)
            {
                // The catch rethrows the original exception unchanged, so a failed write
                // propagates to the caller with whatever was already written left in the stream.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Restored through the property, so the SelectedCID setter also re-selects the
                // matching ISOData row.
                SelectedCID = (KeyValuePair<string,byte>)formatter.Deserialize(stream);
                SelectedFSDI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDRI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDSI = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                //
                SelectedBits = (string)formatter.Deserialize(stream);
                // The whole collection is replaced, not merged with the constructor presets.
                SendDataCollection = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSendData = (string)formatter.Deserialize(stream);
                // A nullable bool is boxed as either a bool or null, and the cast to bool? accepts
                // both.
                RX_CRC = (bool?)formatter.Deserialize(stream);
                TX_CRC = (bool?)formatter.Deserialize(stream);
                UseIncompleteBytes = (bool?)formatter.Deserialize(stream);
                //
                UseData = (bool?)formatter.Deserialize(stream);
                UseLe = (bool?)formatter.Deserialize(stream);
                //
                SelectedCLA = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedINS = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedP1 = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                //
                SelectedP2 = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedLc = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // Restored before SelectedData so the restored selection can refer to an item in
                // the restored list.
                DataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                // The setter runs after SelectedLc was restored, so the Lc entry matching the
                // data's length replaces the saved Lc when one exists. DataMask is read later, so
                // this conversion uses the mask that is in memory before the restore.
                SelectedData = (string)formatter.Deserialize(stream);
                SelectedLe = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                //
                CLAMask = (MaskType)formatter.Deserialize(stream);
                INSMask = (MaskType)formatter.Deserialize(stream);
                P1Mask = (MaskType)formatter.Deserialize(stream);
                P2Mask = (MaskType)formatter.Deserialize(stream);
                LcMask = (MaskType)formatter.Deserialize(stream);
                LeMask = (MaskType)formatter.Deserialize(stream);
                DataMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (System.Exception)
            {
                // Rethrows unchanged. Properties already assigned before the failure keep their
                // new values.
                throw;
            }
        }
        #endregion

        #region Public Methods...
        /// <summary>
        /// Not In Use
        /// </summary>
        public override void Execute()
        {
        }
        #endregion Public Methods..

        #region private methods..
        /// <summary>
        /// The argument is ignored, so every command is enabled or disabled together by the
        /// provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Class that defines ISO 14443 part-4 Data.
        /// </summary>
        public class ISOData : INotifyPropertyChanged
        {
            /// <summary>
            /// Each row holds the per-CID layer-4 status. ATS and UID are stored as copies made by
            /// the handlers, and DRI and DSI hold labels such as "106k", not codes.
            /// </summary>
            private byte[] m_ATS;
            private byte[] m_UID;
            private string m_DSI;
            private string m_DRI;
            private byte m_CID;

            /// <summary>
            /// Each setter raises PropertyChanged on every assignment, even when the value is
            /// unchanged.
            /// </summary>
            public State State
            {
                get{ return m_state;}
                set{ m_state = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("State")); }
            }
            /// <summary>
            /// New rows start as Unknown, and ClearISODataContainer sets them back to Unknown.
            /// </summary>
            private State m_state = State.Unknown;
            public byte[] ATS
            {
                get{ return m_ATS;}
                set{ m_ATS = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ATS")); }
            }
            public byte[] UID
            {
                get{ return m_UID;}
                set{ m_UID = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UID")); }
            }
            public string DSI
            {
                get{ return m_DSI;}
                set{ m_DSI = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DSI")); }
            }
            public string DRI
            {
                get{ return m_DRI;}
                set{ m_DRI = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DRI")); }
            }
            public byte CID
            {
                get{ return m_CID;}
                set{ m_CID = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("CID"));}
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;
            #endregion
        }

        /// <summary>
        /// Defines the Current State of ISO14443-4 
        /// </summary>
        public enum State
        {
            /// <summary>
            /// The state of a row before any successful activation, or after a reset.
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Set by GetATS and ActivateCard after the provider reports status 0.
            /// </summary>
            ActiveL4 = 1,
            /// <summary>
            /// Set by Deselect only when the row has a UID.
            /// </summary>
            Halted = 2
        }

        #region GetATS
        /// <summary>
        /// Unlike the other handlers, the RATS call runs directly on the calling thread. It sends
        /// "Fsdi" and "Cid" and treats only a non-null result with Status 0 as success.
        /// </summary>
        private void ExecuteGetATSCommand(object arg)
        {
            Ntagi2cData ntagi2cData = new Ntagi2cData();
            byte fsdi = SelectedFSDI.Value;
            byte cidArguments = SelectedCID.Value;
            ntagi2cData.ArgumentMap.Add("Fsdi", new List<object>() { fsdi, typeof(byte) });
            ntagi2cData.ArgumentMap.Add("Cid", new List<object>() { cidArguments, typeof(byte) });
            Ntagi2cData ntagi2cResult = m_provider.ExecuteNtagi2cCommand("RATS", ntagi2cData);
            //
            if (ntagi2cResult != null && ntagi2cResult.Status == 0)
            {
                if (ntagi2cResult.Status == 0)
                {
                    // Finds the row by CID. Its DRI and DSI are set to the current selection
                    // labels, even though RATS itself did not send DRI or DSI.
                    ISOData iso_dataItem = m_ISODataContainer.Where(iso_data_item => iso_data_item.CID.Equals(SelectedCID.Value)).FirstOrDefault();
                    if (iso_dataItem != null)
                    {
                        iso_dataItem.DRI = SelectedDRI.Key;
                        iso_dataItem.DSI = SelectedDSI.Key;
                        // Takes the first element of the "Ats" entry as a byte array and clones
                        // it, so the row does not share an array held by the result object.
                        iso_dataItem.ATS = (ntagi2cResult.ArgumentMap["Ats"][0] as byte[]).Clone() as byte[];
                    }
                    //
                Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, (DispatcherOperationCallback)delegate(object param)
                {
                    // The state and UID update is queued to run after the surrounding synchronous
                    // Invoke returns, so it happens later than the ATS update above.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        // Indexes the collection by the CID value. This relies on row position
                        // equalling CID, and SelectedCID is read again when the queued delegate
                        // runs.
                        ISODataContainer[(int)SelectedCID.Value].State = State.ActiveL4;
                        // Without a pending layer-3 UID, the row is marked active and no UID is
                        // moved.
                        if (CurrentL3UID == null)
                            return;
                    
                        // Copies the UID into the row, removes it from the layer-3 list and clears
                        // it, so a later activation does not attach the same UID to another CID.
                        ISODataContainer[(int)SelectedCID.Value].UID = CurrentL3UID.Clone() as byte[];
                        ISO14443AL3Model l3Ref = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                        l3Ref.RemoveUIDFromList(CurrentL3UID);
                        CurrentL3UID = null;
                    });
                // A DispatcherOperationCallback must return an object. The result is not used.
                return null;
            }, this);
                }
            }
        }
        #endregion GetATS

        #region PPS
        /// <summary>
        /// The whole operation, including the provider call, is queued on the dispatcher, so the
        /// selections are read when it runs, not when the button was pressed.
        /// </summary>
        private void ExecutePPSCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
                byte cidArguments = SelectedCID.Value;
                byte driArgument = SelectedDRI.Value;
                byte dsiArgument = SelectedDSI.Value;
                // Only "Dri" and "Dsi" go into the argument map. The CID is used only to pick the
                // row to update.
                ntagi2cData.ArgumentMap.Add("Dri", new List<object>() { driArgument, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("Dsi", new List<object>() { dsiArgument, typeof(byte) });

                Ntagi2cData ntagi2cResult = m_provider.ExecuteNtagi2cCommand("PPS", ntagi2cData);
            
                if (ntagi2cResult != null && ntagi2cResult.Status == 0)
                {
                    // On success the row for the captured CID gets the DRI and DSI labels. Its
                    // State and ATS stay as they were.
                    ISOData iso_dataItem = m_ISODataContainer.Where(iso_data_item => iso_data_item.CID.Equals(cidArguments)).FirstOrDefault();
                    if (iso_dataItem != null)
                    {
                        iso_dataItem.DRI = SelectedDRI.Key;
                        iso_dataItem.DSI = SelectedDSI.Key;
                    }
                }
            });
        }
        #endregion PPS

        #region ActivateCard
        /// <summary>
        /// Runs RATS and PPS as one provider command, "RATS+PPS", with all four selections. It is
        /// queued on the dispatcher like PPS.
        /// </summary>
        private void ExecuteActivateCardCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
            byte fsdi = SelectedFSDI.Value;
                byte cidArguments = SelectedCID.Value;
            byte driArgument = SelectedDRI.Value;
            byte dsiArgument = SelectedDSI.Value;
            ntagi2cData.ArgumentMap.Add("Fsdi", new List<object>() { fsdi, typeof(byte) });
            ntagi2cData.ArgumentMap.Add("Cid", new List<object>() { cidArguments, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("Dri", new List<object>() { driArgument, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("Dsi", new List<object>() { dsiArgument, typeof(byte) });

            // Success means a non-null result with Status 0. Any other outcome leaves the rows
            // unchanged.
            Ntagi2cData ntagi2cResult = m_provider.ExecuteNtagi2cCommand("RATS+PPS", ntagi2cData);
            if (ntagi2cResult != null && ntagi2cResult.Status == 0)
            {
                ISOData iso_dataItem = m_ISODataContainer.Where(iso_data_item => iso_data_item.CID.Equals(cidArguments)).FirstOrDefault();
                if (iso_dataItem != null)
                {
                    iso_dataItem.DRI = SelectedDRI.Key;
                    iso_dataItem.DSI = SelectedDSI.Key;
                        // Copies the returned ATS, as GetATS does. A missing "Ats" entry would
                        // throw from the dictionary indexer.
                        iso_dataItem.ATS = (ntagi2cResult.ArgumentMap["Ats"][0] as byte[]).Clone() as byte[];
                }
                    // Marks the row active by CID index even when the lookup above found no row.
                    ISODataContainer[(int)SelectedCID.Value].State = State.ActiveL4;
                    // Returning here also skips the event publish below, so
                    // ClearDESProductNameEvent is raised only when a layer-3 UID was moved into
                    // the row.
                    if (CurrentL3UID == null)
                        return;

                    ISODataContainer[(int)SelectedCID.Value].UID = CurrentL3UID.Clone() as byte[];
                // The layer-3 model is resolved by its registration name each time, so the
                // instance returned depends on how it was registered.
                ISO14443AL3Model l3UIDRef = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                l3UIDRef.RemoveUIDFromList(CurrentL3UID);
                    CurrentL3UID = null;
                    // Published with an empty object as its payload, after the UID handoff.
                    m_eventAggregator.GetEvent<ClearDESProductNameEvent>().Publish(new Object());
                }
            });
        }
        #endregion ActivateCard

        #region Dselect
        /// <summary>
        /// Sends "Deselect" for the selected CID, queued on the dispatcher.
        /// </summary>
        private void ExecuteDeselectCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
                byte cidArguments = SelectedCID.Value;
                ntagi2cData.ArgumentMap.Add("Cid", new List<object>() { cidArguments, typeof(byte) });
                //
                Ntagi2cData ntagi2cResult = m_provider.ExecuteNtagi2cCommand("Deselect", ntagi2cData);
                if (ntagi2cResult != null && ntagi2cResult.Status == 0)
                {
                    ISOData iso_dataItem = m_ISODataContainer.Where(iso_data_item => iso_data_item.CID.Equals(cidArguments)).FirstOrDefault();

                    if (iso_dataItem != null)
                    {
                        ISO14443AL3Model l3UIDRef = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
                        // Puts the row's UID back into the layer-3 list. This is the reverse of
                        // what GetATS and ActivateCard do, and it runs even when that UID is null.
                        l3UIDRef.SetUIDInList(ISODataContainer[(int)SelectedCID.Value].UID);
                        // Only a row that holds a UID is marked Halted. Its UID stays in the row.
                        if (iso_dataItem.UID != null)
                        {
                            iso_dataItem.State = State.Halted;
                        }
                    }
                }
            });
        }
        #endregion Dselect

        #region Exchange
        /// <summary>
        /// Sends a raw layer-4 frame built from SelectedSendData, with the CRC and bit-count
        /// options, queued on the dispatcher.
        /// </summary>
        private void ExecuteExchangeCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
                byte noOfBitsArgument = 0x00;
                if (UseIncompleteBytes == true)
                {
                    // For example, SelectedBits "5" gives NoOfBits 0x05. When UseIncompleteBytes
                    // is not true, 0x00 is sent.
                    noOfBitsArgument = HexStringConverter.StringToByte(SelectedBits, MaskType.Hex);
                }
                byte cidArguments = SelectedCID.Value;
                // Always converted as hex, whatever the masks are set to.
                byte[] txDataArgument = HexStringConverter.StringToByteArray(SelectedSendData, MaskType.Hex);
                ntagi2cData.ArgumentMap.Add("Cid", new List<object>() { cidArguments, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("RXCRC", new List<object>() { RX_CRC == true, typeof(bool) });
                ntagi2cData.ArgumentMap.Add("TXCRC", new List<object>() { TX_CRC == true, typeof(bool) });
                ntagi2cData.ArgumentMap.Add("NoOfBits", new List<object>() { noOfBitsArgument, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("TxData", new List<object>() { txDataArgument, typeof(byte[]) });

                // The result is not read, so nothing in the model changes after the exchange.
                Ntagi2cData ntagi2cResult = m_provider.ExecuteNtagi2cCommand("ExchangeL4", ntagi2cData);
            });
        }
        #endregion Exchange
        //
        //
        private void ExecuteActivateIdleGetATSCommand(object arg)
        {
            // Asks the layer-3 model to activate from idle if it can, then requests the ATS.
            // GetATS runs even when the layer-3 step was skipped.
            ISO14443AL3Model l3Model = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
            if (l3Model.ActivateIdleCommand.CanExecute(null))
            {
                l3Model.ActivateIdleCommand.Execute(null);
            }
            //
            if (GetATSCommand.CanExecute(null))
            {
                GetATSCommand.Execute(null);
            }
        }
        //
        private void ExecuteActivateWakeupGetATSCommand(object arg)
        {
            ISO14443AL3Model l3Model = m_container.Resolve<ISO14443AL3Model>("ISO14443A Layer 3");
            // CanExecute is asked with the selected row's UID, while Execute is called with null.
            if (l3Model.ActivateCardCommand.CanExecute(ISODataContainer[(int)SelectedCID.Value].UID))
            {
                l3Model.ActivateCardCommand.Execute(null);
            }
            //
            if (GetATSCommand.CanExecute(null))
            {
                GetATSCommand.Execute(null);
            }
        }
        //
        private void ExecuteClearListCommand(object arg)
        {
            // Rebuilds the rows instead of resetting them, so new row objects take the current DRI
            // and DSI labels. SelectedISODataItem is not changed here.
            if (ISODataContainer != null)
            {
                if (ISODataContainer.Count > 0)
                {
                    InitializeISODataContainer();
                }
            }
        }
        //
        private void Execute7816ExchangeCommand(object arg)
        {
            // Builds an ISO 7816 APDU and sends it through the same "ExchangeL4" provider command
            // as the raw exchange. The work is queued on the dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
            Ntagi2cData ntagi2cData = new Ntagi2cData();
            byte noOfBitsArgument = 0x00;
            if (UseIncompleteBytes == true)
            {
                noOfBitsArgument = HexStringConverter.StringToByte(SelectedBits, MaskType.Hex);
            }
            byte cidArguments = SelectedCID.Value;
            ntagi2cData.ArgumentMap.Add("Cid", new List<object>() { cidArguments, typeof(byte) });
            ntagi2cData.ArgumentMap.Add("RXCRC", new List<object>() { RX_CRC == true, typeof(bool) });
            ntagi2cData.ArgumentMap.Add("TXCRC", new List<object>() { TX_CRC == true, typeof(bool) });
            ntagi2cData.ArgumentMap.Add("NoOfBits", new List<object>() { noOfBitsArgument, typeof(byte) });
            //
            var LcData = Lc.OfType<KeyValuePair<string, byte>>().Where(
               item => (item.Value ==
               HexStringConverter.StringToByteArray(SelectedData, DataMask).Length)).FirstOrDefault();
            //
            if (!string.IsNullOrEmpty(LcData.Key))
                SelectedLc = LcData;
            //

            byte CLAData = SelectedCLA.Value, INSData = SelectedINS.Value, P1Data = SelectedP1.Value, P2Data = SelectedP2.Value, LcByte = SelectedLc.Value, LeByte = SelectedLe.Value;
            // Stays null when UseData is not true. The length expression below reads it only when
            // UseData is true.
            byte[] dataBuffer = null;
            if (UseData == true)
                dataBuffer = HexStringConverter.StringToByteArray(SelectedData, DataMask);

            // Size is 4 header bytes, plus Lc and the data when UseData is true, plus 1 for Le
            // when UseLe is true. For example, with 3 data bytes and both flags set it is 4 + 1 +
            // 3 + 1 = 9.
            byte[] txDataArgument = new byte[4 + (UseData == true ? 1 + dataBuffer.Length : 0) + (UseLe == true ? 1 : 0)];
            int bufferIndex = 0;
            txDataArgument[bufferIndex++] = CLAData;
            txDataArgument[bufferIndex++] = INSData;
            txDataArgument[bufferIndex++] = P1Data;
            txDataArgument[bufferIndex++] = P2Data;
            if (UseData == true)
            {
                // Writes the Lc from the selection, which equals the data length only if the sync
                // above found a matching entry.
                txDataArgument[bufferIndex++] = LcByte;
                dataBuffer.CopyTo(txDataArgument, bufferIndex);
                bufferIndex += dataBuffer.Length;
            }
            if (UseLe == true)
            {
                // Le is the final byte, so the index is not advanced after writing it.
                txDataArgument[bufferIndex] = LeByte;
            }
            //
            ntagi2cData.ArgumentMap.Add("TxData", new List<object>() { txDataArgument, typeof(byte[]) });

            // The result is not read, so the APDU's response does not update the model.
            Ntagi2cData ntagi2cResult = m_provider.ExecuteNtagi2cCommand("ExchangeL4", ntagi2cData);
            });
        }
        #endregion private methods..
    }
}
