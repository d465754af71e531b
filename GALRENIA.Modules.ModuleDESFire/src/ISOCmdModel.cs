/*
 * Backs a WPF view that sends ISO-style card commands through the provider resolved from the Unity
 * container: get challenge, authentication, file selection, and binary and record reads and
 * writes. The constructor fills the combo box lists and defaults, and each bound property raises
 * Notify when set. Each command handler queues its work on the Dispatcher and reads those
 * properties. It packs name-to-[value, type] entries into a DesData ArgumentMap, passes it to
 * m_provider.ExecuteDESFireCommand, and writes any returned bytes back into a bound hex string.
 * Serialize and Deserialize persist the selections in one fixed order. The software key store
 * shown here is a clone of the presenter's container, replaced whenever that container reports a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.KeyStore;
using ActionService;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading;
using GALRENIA.Resources;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The ISO commands view model.
    /// </summary>
    public class ISOCmdModel : BaseModel, IISOCmdModel
    {
        #region Private fields
        /// <summary>
        /// Radio pair with m_SWKeyStoreISO. The command handlers test only the SW flag, and take
        /// key number, key bytes and version from the software store only when it is true.
        /// Otherwise they use the two combo boxes, so the hardware store is the default.
        /// </summary>
        private bool? m_HWKeyStoreISO = true;

        private bool? m_SWKeyStoreISO = false;

        /// <summary>
        /// Enabled state for the challenge output. The RPICC1GetChallenge setter drops it to false
        /// and raises it back to true around every change of the challenge text.
        /// </summary>
        private bool? m_GetChallengeRPICC1Dis = true;

        /// <summary>
        /// One flag with three uses. ISOAuth turns it into IsPICCMasKey 1. Internal and external
        /// authentication turn it into input byte 1 = 0x00. Select File turns it into Option 0x0C.
        /// </summary>
        private bool? m_ISOAuthIsPICCMasterKey = true;

        /// <summary>
        /// Radio pair with m_DFKeyISOIntExtAuth. The internal and external authentication handlers
        /// turn them into IsDFKey 0x00 or 0x01. Deserialize does not read this flag but rebuilds it
        /// as the opposite of the DF flag.
        /// </summary>
        private bool? m_MasterKeyISOIntExtAuth = true;

        private bool? m_DFKeyISOIntExtAuth = false;

        /// <summary>
        /// Three-way radio group with m_SelectFileEFDF and m_SelectFileByDFName that picks the
        /// Select File selector byte. Each case of ExecuteRadioButtonSelectFile sets exactly one of
        /// the three to true.
        /// </summary>
        private bool? m_SelectFileByFID = true;

        private bool? m_SelectFileEFDF = false;

        private bool? m_SelectFileByDFName = false;

        /// <summary>
        /// Set true for the FID and EF/DF selections and false for selection by DF name, always
        /// together with the other three Select File flags.
        /// </summary>
        private bool? m_SelectFileFIDEFDF = true;

        /// <summary>
        /// Sent to ISOReadRecords as ReadAllFromP1: 0x01 when true, 0x00 when false or null.
        /// </summary>
        private bool? m_ISORecordReadAllfromP1 = false;

        /// <summary>
        /// Provider resolved by the name "Provider". Every card command and the shared can-execute
        /// check go through this one instance.
        /// </summary>
        private readonly IProvider m_provider = null;
        /// <summary>
        /// Kept because the KeyStoreModelISO getter and KeyStoreItemChanged resolve the presenter
        /// model from it on every call.
        /// </summary>
        private readonly IUnityContainer m_container = null;

        /// <summary>
        /// key numbers for the combo box
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbersISO = null;

        /// <summary>
        /// The selected key number for the combo box
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberISO;

        /// <summary>
        /// Key version choices keyed by two-digit hex text. The constructor fills all 256 byte
        /// values and selects the first, "00".
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionContainerISO = null;

        /// <summary>
        /// The selected key version for the combo box
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyVersionISO;

        /// <summary>
        /// Data container for all editable UI values
        /// </summary>
        private ObservableCollection<DESFireISOCmdData> m_DesISOCmdData;

        /// <summary>
        /// Selected data container values
        /// </summary>
        private List<DESFireISOCmdData> m_SelectedDesISOCmdData;

        /// <summary>
        /// Second and third twelve-row data collections with their one-row selections, built the
        /// same way as m_DesISOCmdData.
        /// </summary>
        private ObservableCollection<DESFireISOCmdData> m_DesISOCmdData1;
        private List<DESFireISOCmdData> m_SelectedDesISOCmdData1;
        private ObservableCollection<DESFireISOCmdData> m_DesISOCmdData2;
        private List<DESFireISOCmdData> m_SelectedDesISOCmdData2;

        /// <summary>
        /// key container for the key store
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModelISO = null;

        /// <summary>
        /// Selected key for the combobox
        /// </summary>
        private IKeyStoreSWModel m_SelectedKeyISO = null;
        /// <summary>
        /// Key read back by Deserialize. SelectedKeyISO hands it to KeyStoreHelpers.GetSelectedKey
        /// together with the current selection and container.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        /// <summary>
        /// Observer on the presenter's key store container. The KeyStoreModelISO getter creates it
        /// once, so KeyStoreItemChanged runs when that container reports KeyStoreChanged.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Challenge lengths "0x08" and "0x10". The selection is parsed into the RPICC1Len byte of
        /// ISOGetChallenge.
        /// </summary>
        private ObservableCollection<string> m_LengthRPICC1;
        private string m_SelectedLengthRPICC1;

        /// <summary>
        /// Hex text of the last ISOGetChallenge response. It starts as 32 zero digits and is
        /// persisted by Serialize.
        /// </summary>
        private String m_RPICC1GetChallenge;

        /// <summary>
        /// Card key numbers "0x0" to "0xD" for ISOAuth. The selection is parsed into the CardKeyNo
        /// byte.
        /// </summary>
        private List<string> m_IsoAuthCardKeyNo;
        private string m_SelectedIsoAuthCardKeyNo;

        /// <summary>
        /// Card key numbers "0x0" to "0xD" used by internal and external authentication, separate
        /// from the ISOAuth list so each panel keeps its own choice.
        /// </summary>
        private List<string> m_ISOAuthIntExtCardKeyNo;
        private string m_SelectedISOAuthIntExtCardKeyNo;

        /// <summary>
        /// Algorithm names compared by exact string in both authentication handlers, so renaming an
        /// entry here changes which branch runs there.
        /// </summary>
        private ObservableCollection<string> m_CryptoAlgorithmType;
        /// <summary>
        /// One of the four names in m_CryptoAlgorithmType. The authentication handlers map it to
        /// the algo byte and decide from it whether rndLen comes from the combo box.
        /// </summary>
        private String m_SelectedCryptoAlgorithmType = null;
        /// <summary>
        /// Random number lengths "0x08" and "0x10". Only the "Context Defined" algorithm keeps this
        /// choice; the other algorithms override it.
        /// </summary>
        private ObservableCollection<string> m_RandomNoLen;
        private string m_SelectedRandomNoLen;
        private String m_ISOAuthIntExtRPICC1;
        /// <summary>
        /// Hex text sent as RPCD1 by external and RPCD2 by internal authentication. Both handlers
        /// also overwrite it with the card's DataOut on success.
        /// </summary>
        private String m_ISOAuthIntExtRPCD12;

        /// <summary>
        /// FID choices for Select File. The selected text is turned into a byte array for the FID
        /// argument under all three selector modes.
        /// </summary>
        private ObservableCollection<string> m_SelectFileFID;
        private string m_SelectedSelectFileFID;
        /// <summary>
        /// DF name text, converted with NoMask rather than HexSyntax, and sent only when selecting
        /// by DF name.
        /// </summary>
        private String m_SelectFileDFName;

        /// <summary>
        /// Offset and byte count of the binary commands, kept as hex text and parsed into single
        /// bytes when a command runs.
        /// </summary>
        private String m_ISOBinaryFileOffset;
        private String m_ISOBinaryFileLength;
        private ObservableCollection<string> m_ISOBinaryFileSFid;
        private String m_SelectedISOBinaryFileSFid;

        /// <summary>
        /// Byte count field of the record commands. Parsed into a byte by the read, update and
        /// append handlers.
        /// </summary>
        private String m_ISORecordFileLength;
        private ObservableCollection<string> m_ISORecordFileSFid;
        private String m_SelectedISORecordFileSFid;
        /// <summary>
        /// Record number choices for ISOReadRecords and ISOUpdateRecord. ISOAppendRecord sends no
        /// record number.
        /// </summary>
        private ObservableCollection<string> m_ISORecordNo;
        private String m_SelectedISORecordNo;

        /// <summary>
        /// Hex text for binary files. ISOReadBinary fills it and ISOUpdateBinary reads it back,
        /// counting two characters per byte.
        /// </summary>
        private String m_ISOCommandBinaryData;
        /// <summary>
        /// Hex text for record files. ISOReadRecords fills it, and ISOUpdateRecord and
        /// ISOAppendRecord read it back, counting two characters per byte.
        /// </summary>
        private String m_ISOCommandRecordData;
        /// <summary>
        /// FCI bytes returned by ISOSelectFile, shown as hex.
        /// </summary>
        private String m_ISOCommandSelectFileData;

        /// <summary>
        /// Command for ChangeRadioButtonSelectionCommandISO
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandISO;

        /// <summary>
        /// Command for ChangeRadioButtonSelectionCommandMasterDFKey
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandMasterDFKey;

        /// <summary>
        /// Command for ChangeRadioButtonSelectionSelectFile
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionSelectFile;

        /// <summary>
        /// Command ISO Get Challenge
        /// </summary>
        private RelayCommand m_Cmd_ISOGetChallengeCommand;

        /// <summary>
        /// Command ISO Auth
        /// </summary>
        private RelayCommand m_Cmd_ISOAuthCommand;

        /// <summary>
        /// Command ISO External Auth
        /// </summary>
        private RelayCommand m_Cmd_ISOExternalAuthCommand;

        /// <summary>
        /// Command ISO Internal Auth
        /// </summary>
        private RelayCommand m_Cmd_ISOInternalAuthCommand;

        /// <summary>
        /// Command ISO Select File
        /// </summary>
        private RelayCommand m_Cmd_ISOSelectFileCommand;

        /// <summary>
        /// Command ISO ReadBinary
        /// </summary>
        private RelayCommand m_Cmd_ISOReadBinaryCommand;

        /// <summary>
        /// Command ISO Update Binary
        /// </summary>
        private RelayCommand m_Cmd_ISOUpdateBinaryCommand;

        /// <summary>
        /// Command ISO Read All Records
        /// </summary>
        private RelayCommand m_Cmd_ISOReadRecordsCommand;

        /// <summary>
        /// Command ISO Update Record
        /// </summary>
        private RelayCommand m_Cmd_ISOUpdateRecordCommand;

        /// <summary>
        /// Command ISO Append Record
        /// </summary>
        private RelayCommand m_Cmd_ISOAppendRecordCommand;

        #endregion

        #region Events
        /// <summary>
        /// Handler for the KeyStoreChanged event.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged = null;
        /// <summary>
        /// Synchronisation object.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Event signalling a changed state of the Key Store.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Subscribing and unsubscribing both hold m_eventLock, so concurrent += and -= on the
            // shared delegate field cannot overwrite each other's result.
            add
            {
                lock (m_eventLock)
                {
                    m_KeyStoreChanged += value;
                }
            }
            remove
            {
                lock (m_eventLock)
                {
                    m_KeyStoreChanged -= value;
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ISOCmdModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public ISOCmdModel(IUnityContainer container) : base("ISO Commands", container)
        {
            // Both fields are readonly and are set only here, so the container and provider stay
            // fixed for the object's lifetime.
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");

            //  sets the combo box items for keynumber
            m_KeyNumbersISO = new Dictionary<string, byte>();
            // The loop runs 0x00 to 0x7F inclusive, giving 128 entries such as "00", "0A" and
            // "7F", each mapped to its own byte value.
            for (int i = 0x00; i <= 0x7F; ++i)
            {
                m_KeyNumbersISO.Add(String.Format("{0:X2}", i), (byte)i);
            }

            // sets selected item for the combo box for key number
            m_SelectedKeyNumberISO = m_KeyNumbersISO.First();

            // sets the combo box items for keyversion
            m_KeyVersionContainerISO = new Dictionary<string, byte>();
            // The upper bound 0xFF is inclusive, giving 256 versions "00" to "FF". The int counter
            // lets the loop end; a byte counter could never exceed 0xFF.
            for (int i = 0x00; i <= 0xFF; ++i)
            {
                m_KeyVersionContainerISO.Add(String.Format("{0:X2}", i), (byte)i);
            }

            // sets selected item for the combo box for key version
            m_SelectedKeyVersionISO = m_KeyVersionContainerISO.First();

            // ExecuteISOGetChallengeCommand parses the selected text, so "0x08" becomes RPICC1Len
            // 8 and "0x10" becomes 16.
            m_LengthRPICC1 = new ObservableCollection<String>();
            m_LengthRPICC1.Add("0x08");
            m_LengthRPICC1.Add("0x10");
            m_SelectedLengthRPICC1 = m_LengthRPICC1.First();

            m_RPICC1GetChallenge = "00000000000000000000000000000000";

            m_IsoAuthCardKeyNo = new List<String>();
            // A byte counter up to 13 inclusive yields 14 entries. X1 prints one hex digit, so the
            // list runs "0x0" to "0xD".
            for (byte i = 0x00; i <= 13; ++i)
            {
                m_IsoAuthCardKeyNo.Add(String.Format("0x{0:X1}", i));
            }
            m_SelectedIsoAuthCardKeyNo = m_IsoAuthCardKeyNo.First();

            m_ISOAuthIntExtCardKeyNo = new List<String>();
            // The same 14 entries "0x0" to "0xD", built separately for the internal and external
            // authentication card key number.
            for (byte i = 0x00; i <= 13; ++i)
            {
                m_ISOAuthIntExtCardKeyNo.Add(String.Format("0x{0:X1}", i));
            }
            m_SelectedISOAuthIntExtCardKeyNo = m_ISOAuthIntExtCardKeyNo.First();

            // Order matters. First() makes "2K3DES" the default, and Serialize falls back to the
            // last entry, "Context Defined", when the selection is null.
            m_CryptoAlgorithmType = new ObservableCollection<string>();
            m_CryptoAlgorithmType.Add("2K3DES");
            m_CryptoAlgorithmType.Add("3K3DES");
            m_CryptoAlgorithmType.Add("AES128");
            m_CryptoAlgorithmType.Add("Context Defined");
            m_SelectedCryptoAlgorithmType = m_CryptoAlgorithmType.First();

            // Only "Context Defined" keeps this choice. 2K3DES forces 0x08, and 3K3DES and AES128
            // force 0x10.
            m_RandomNoLen = new ObservableCollection<string>();
            m_RandomNoLen.Add("0x08");
            m_RandomNoLen.Add("0x10");
            m_SelectedRandomNoLen = m_RandomNoLen.First();

            m_ISOAuthIntExtRPICC1 = "00000000000000000000000000000000";
            m_ISOAuthIntExtRPCD12 = "00000000000000000000000000000000";

            m_SelectFileFID = new ObservableCollection<string>();
            // The bound i < 0x0001 makes one pass, so the FID list starts as just "0000".
            // Deserialize can replace the whole list.
            for (int i = 0x0000; i < 0x0001; ++i)
            {
                m_SelectFileFID.Add(String.Format("{0:X4}", i));
            }
            m_SelectedSelectFileFID = m_SelectFileFID.First();

            m_SelectFileDFName = "";

            // 0x00 to 0x0B inclusive gives 12 empty DESFireISOCmdData rows. The selection list
            // starts with the first row.
            m_DesISOCmdData = new ObservableCollection<DESFireISOCmdData>();
            for (int i = 0x00; i <= 0x0B; ++i)
            {
                m_DesISOCmdData.Add(new DESFireISOCmdData(""));
            }
            m_SelectedDesISOCmdData = new List<DESFireISOCmdData> { m_DesISOCmdData.First() };

            // Offset and length start at "00". The binary handlers parse them into single bytes.
            m_ISOBinaryFileOffset = "00";
            m_ISOBinaryFileLength = "00";

            m_DesISOCmdData1 = new ObservableCollection<DESFireISOCmdData>();
            for (int i = 0x00; i <= 0x0B; ++i)
            {
                m_DesISOCmdData1.Add(new DESFireISOCmdData(""));
            }
            m_SelectedDesISOCmdData1 = new List<DESFireISOCmdData> { m_DesISOCmdData1.First() };

            m_ISOBinaryFileSFid = new ObservableCollection<string>();
            // One pass only, so the short file id list for the binary commands holds just "00".
            for (int i = 0x00; i < 1; ++i)
            {
                m_ISOBinaryFileSFid.Add(String.Format("{0:X2}", (byte)i));
            }
            m_SelectedISOBinaryFileSFid = m_ISOBinaryFileSFid.First();

            m_ISORecordFileLength = "00";
            m_ISORecordFileSFid = new ObservableCollection<string>();
            // 32 short file ids "00" to "1F" for the record commands. The byte cast never
            // truncates, since i stays below 32.
            for (int i = 0x00; i < 32; ++i)
            {
                m_ISORecordFileSFid.Add(String.Format("{0:X2}", (byte)i));
            }
            m_SelectedISORecordFileSFid = m_ISORecordFileSFid.First();

            m_ISORecordNo = new ObservableCollection<string>();
            // One pass only, so the record number list starts as just "00".
            for (int i = 0x00; i < 1; ++i)
            {
                m_ISORecordNo.Add(String.Format("{0:X2}", (byte)i));
            }
            m_SelectedISORecordNo = m_ISORecordNo.First();

            m_DesISOCmdData2 = new ObservableCollection<DESFireISOCmdData>();
            for (int i = 0x00; i <= 0x0B; ++i)
            {
                m_DesISOCmdData2.Add(new DESFireISOCmdData(""));
            }
            m_SelectedDesISOCmdData2 = new List<DESFireISOCmdData> { m_DesISOCmdData2.First() };
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Overriden implementation of the Execute method.
        /// </summary>
        public override void Execute()
        {
            // Not used
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the previously entered DESFireData.
        /// </summary>
        public ObservableCollection<DESFireISOCmdData> DesISOCmdData
        {
            get { return m_DesISOCmdData; }
            set
            {
                m_DesISOCmdData = value;
                Notify("DesISOCmdData");
            }
        }

        /// <summary>
        /// Gets or sets the selected DesFireData.
        /// </summary>
        public List<DESFireISOCmdData> SelectedDesISOCmdData
        {
            get { return m_SelectedDesISOCmdData; }
            set
            {
                m_SelectedDesISOCmdData = value;
                Notify("SelectedDesISOCmdData");
            }
        }

        /// <summary>
        /// Gets or sets the previously entered DESFireData1.
        /// </summary>
        public ObservableCollection<DESFireISOCmdData> DesISOCmdData1
        {
            get { return m_DesISOCmdData1; }
            set
            {
                m_DesISOCmdData1 = value;
                Notify("DesISOCmdData1");
            }
        }

        /// <summary>
        /// Gets or sets the selected DesFireData1.
        /// </summary>
        public List<DESFireISOCmdData> SelectedDesISOCmdData1
        {
            get { return m_SelectedDesISOCmdData1; }
            set
            {
                m_SelectedDesISOCmdData1 = value;
                Notify("SelectedDesISOCmdData1");
            }
        }

        /// <summary>
        /// Gets or sets the previously entered DESFireData2.
        /// </summary>
        public ObservableCollection<DESFireISOCmdData> DesISOCmdData2
        {
            get { return m_DesISOCmdData2; }
            set
            {
                m_DesISOCmdData2 = value;
                Notify("DesISOCmdData2");
            }
        }

        /// <summary>
        /// Gets or sets the selected DesFireData2.
        /// </summary>
        public List<DESFireISOCmdData> SelectedDesISOCmdData2
        {
            get { return m_SelectedDesISOCmdData2; }
            set
            {
                m_SelectedDesISOCmdData2 = value;
                Notify("SelectedDesISOCmdData2");
            }
        }

        /// <summary>
        /// Gets or sets the HW key store radio button ISO.
        /// </summary>
        public bool? HWKeyStoreISO
        {
            get { return m_HWKeyStoreISO; }
            set
            {
                // Nothing here keeps this flag and SWKeyStoreISO opposite.
                // ExecuteRadioButtonCommandISO always assigns both together.
                m_HWKeyStoreISO = value;

                Notify("HWKeyStoreISO");
            }
        }

        /// <summary>
        /// Gets or sets the SW key store radio button ISO.
        /// </summary>
        public bool? SWKeyStoreISO
        {
            get { return m_SWKeyStoreISO; }
            set
            {
                m_SWKeyStoreISO = value;

                Notify("SWKeyStoreISO");
            }
        }

        /// <summary>
        /// Gets all available key numbers
        /// </summary>
        public Dictionary<string, byte> KeyNumbersISO
        {
            // Read-only. The 128 entries from the constructor stay; only the selection changes.
            get { return m_KeyNumbersISO; }
        }

        /// <summary>
        /// Gets or sets the selected key number
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumberISO
        {
            get { return m_SelectedKeyNumberISO; }
            set
            {
                m_SelectedKeyNumberISO = value;
                Notify("SelectedKeyNumberISO");
            }
        }

        /// <summary>
        /// Gets all available key versions
        /// </summary>
        public Dictionary<string, byte> KeyVersionContainerISO
        {
            // Read-only list of all 256 versions.
            get { return m_KeyVersionContainerISO; }
        }

        /// <summary>
        /// Gets or sets the selected key version
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersionISO
        {
            get { return m_SelectedKeyVersionISO; }
            set
            {
                m_SelectedKeyVersionISO = value;
                Notify("SelectedKeyVersionISO");
            }
        }

        /// <summary>
        /// Gets or sets the available RPICC1 lengths
        /// </summary>
        public ObservableCollection<string> LengthRPICC1
        {
            get { return m_LengthRPICC1; }
            set
            {
                m_LengthRPICC1 = value;
                Notify("LengthRPICC1");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedLengthRPICC1
        /// </summary>
        public string SelectedLengthRPICC1
        {
            get { return m_SelectedLengthRPICC1; }
            set
            {
                m_SelectedLengthRPICC1 = value;
                Notify("SelectedLengthRPICC1");
            }
        }

        /// <summary>
        /// Gets or sets GetChallenge Disable
        /// </summary>
        public bool? GetChallengeRPICC1Dis
        {
            get { return m_GetChallengeRPICC1Dis; }
            set
            {
                m_GetChallengeRPICC1Dis = value;
                Notify("GetChallengeRPICC1Dis");
            }
        }

        /// <summary>
        /// Gets or sets RPICC1
        /// </summary>
        public string RPICC1GetChallenge
        {
            get { return m_RPICC1GetChallenge; }
            set
            {
                // Drops the enabled flag, stores and announces the new text, then raises the flag
                // again. Each assignment raises its own Notify, so a binding sees false, the new
                // text, then true.
                GetChallengeRPICC1Dis = false;
                m_RPICC1GetChallenge = value;
                Notify("RPICC1GetChallenge");
                GetChallengeRPICC1Dis = true;
            }
        }

        /// <summary>
        /// Gets or sets SelectFileByFID
        /// </summary>
        public bool? SelectFileByFID
        {
            get { return m_SelectFileByFID; }
            set
            {
                m_SelectFileByFID = value;
                Notify("SelectFileByFID");
            }
        }

        /// <summary>
        /// Gets or sets SelectFileEFDF
        /// </summary>
        public bool? SelectFileEFDF
        {
            get { return m_SelectFileEFDF; }
            set
            {
                m_SelectFileEFDF = value;
                Notify("SelectFileEFDF");
            }
        }

        /// <summary>
        /// Gets or sets SelectFileByDFName
        /// </summary>
        public bool? SelectFileByDFName
        {
            get { return m_SelectFileByDFName; }
            set
            {
                m_SelectFileByDFName = value;
                Notify("SelectFileByDFName");
            }
        }

        /// <summary>
        /// Gets or sets SelectFileFIDEFDF
        /// </summary>
        public bool? SelectFileFIDEFDF
        {
            get { return m_SelectFileFIDEFDF; }
            set
            {
                m_SelectFileFIDEFDF = value;
                Notify("SelectFileFIDEFDF");
            }
        }

        /// <summary>
        /// Gets the available SelectFileFID
        /// </summary>
        public ObservableCollection<String> SelectFileFID
        {
            get { return m_SelectFileFID; }
            set
            {
                m_SelectFileFID = value;
                Notify("SelectFileFID");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedSelectFileFID
        /// </summary>
        public String SelectedSelectFileFID
        {
            get { return m_SelectedSelectFileFID; }
            set
            {
                m_SelectedSelectFileFID = value;
                Notify("SelectedSelectFileFID");
            }
        }

        /// <summary>
        /// Gets or sets SelectFileDFName
        /// </summary>
        public String SelectFileDFName
        {
            get { return m_SelectFileDFName; }
            set
            {
                m_SelectFileDFName = value;
                Notify("SelectFileDFName");
            }
        }

        /// <summary>
        /// Gets the ISOBinaryFileSFid list
        /// </summary>
        public ObservableCollection<String> ISOBinaryFileSFid
        {
            get { return m_ISOBinaryFileSFid; }
            set
            {
                m_ISOBinaryFileSFid = value;
                Notify("ISOBinaryFileSFid");
            }
        }

        /// <summary>
        /// Gets the SelectedISOBinaryFileSFid
        /// </summary>
        public String SelectedISOBinaryFileSFid
        {
            get { return m_SelectedISOBinaryFileSFid; }
            set
            {
                m_SelectedISOBinaryFileSFid = value;
                Notify("SelectedISOBinaryFileSFid");
            }
        }

        /// <summary>
        /// Gets the ISORecordFileSFid list
        /// </summary>
        public ObservableCollection<String> ISORecordFileSFid
        {
            get { return m_ISORecordFileSFid; }
            set
            {
                m_ISORecordFileSFid = value;
                Notify("ISORecordFileSFid");
            }
        }

        /// <summary>
        /// Gets the SelectedISORecordFileSFid
        /// </summary>
        public String SelectedISORecordFileSFid
        {
            get { return m_SelectedISORecordFileSFid; }
            set
            {
                m_SelectedISORecordFileSFid = value;
                Notify("SelectedISORecordFileSFid");
            }
        }

        /// <summary>
        /// Gets the ISORecordNo list
        /// </summary>
        public ObservableCollection<String> ISORecordNo
        {
            get { return m_ISORecordNo; }
            set
            {
                m_ISORecordNo = value;
                Notify("ISORecordNo");
            }
        }

        /// <summary>
        /// Gets the SelectedISORecordNo
        /// </summary>
        public String SelectedISORecordNo
        {
            get { return m_SelectedISORecordNo; }
            set
            {
                m_SelectedISORecordNo = value;
                Notify("SelectedISORecordNo");
            }
        }

        /// <summary>
        /// Gets or sets the key store model.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModelISO
        {
            get
            {
                // The presenter is resolved on every get. Its KeyStoreSwModel is both the source
                // that is cloned and the object that is observed.
                var keyStoreProvider = m_container.Resolve<ModuleDESFirePresenterModel>();
                // Cloned only on the first read, or after the field has been set to null. Later
                // reads return the same copy until KeyStoreItemChanged replaces it.
                if (m_KeyStoreModelISO == null)
                {
                    m_KeyStoreModelISO = keyStoreProvider.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                // Attached once, to the presenter's own container rather than the clone. Changes
                // made there invoke KeyStoreItemChanged.
                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(keyStoreProvider.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModelISO;
            }
            set
            {
                // Stores without Notify. KeyStoreItemChanged announces a new container through the
                // KeyStoreChanged event instead.
                m_KeyStoreModelISO = value;
            }
        }

        /// <summary>
        /// Method to react on key store changed events
        /// </summary>
        /// <param name="container">The key store container.</param>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var keyStoreProvider = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Replaces the local copy with a fresh clone of the presenter's container before
            // listeners are told, so handlers read the new copy.
            KeyStoreModelISO = keyStoreProvider.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // The delegate is copied to a local first. A handler removed on another thread between
            // the null check and the call therefore cannot cause a null reference.
            EventHandler<KeyStoreChangedEventArgs> eventHandler = m_KeyStoreChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new KeyStoreChangedEventArgs(m_KeyStoreModelISO));
            }
        }

        /// <summary>
        /// Gets or sets the selected key.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyISO
        {
            get
            {
                // Recomputed on every read from the stored selection, the key read by Deserialize
                // and the current container, then cached in the field. Each handler that reads
                // SelectedKeyISO several times repeats this lookup each time.
                m_SelectedKeyISO = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyISO, m_DeserializedSelectedKey, KeyStoreModelISO);
                return m_SelectedKeyISO;
            }
            set
            {
                m_SelectedKeyISO = value;
                Notify("SelectedKeyISO");
            }
        }

        /// <summary>
        /// Gets or sets ISOAuthIsPICCMasterKey
        /// </summary>
        public bool? ISOAuthIsPICCMasterKey
        {
            get { return m_ISOAuthIsPICCMasterKey; }
            set
            {
                m_ISOAuthIsPICCMasterKey = value;
                Notify("ISOAuthIsPICCMasterKey");
            }
        }

        /// <summary>
        /// Gets or sets ISORecordReadAllfromP1
        /// </summary>
        public bool? ISORecordReadAllfromP1
        {
            get { return m_ISORecordReadAllfromP1; }
            set
            {
                m_ISORecordReadAllfromP1 = value;
                Notify("ISORecordReadAllfromP1");
            }
        }

        /// <summary>
        /// Gets the List of IsoAuthCardKeyNo
        /// </summary>
        public List<string> IsoAuthCardKeyNo
        {
            get { return m_IsoAuthCardKeyNo; }
            set
            {
                m_IsoAuthCardKeyNo = value;
                Notify("IsoAuthCardKeyNo");
            }
        }

        /// <summary>
        /// Gets the SelectedIsoAuthCardKeyNo
        /// </summary>
        public String SelectedIsoAuthCardKeyNo
        {
            get { return m_SelectedIsoAuthCardKeyNo; }
            set
            {
                m_SelectedIsoAuthCardKeyNo = value;
                Notify("SelectedIsoAuthCardKeyNo");
            }
        }

        /// <summary>
        /// Gets the List of ISOAuthIntExtCardKeyNo
        /// </summary>
        public List<string> ISOAuthIntExtCardKeyNo
        {
            get { return m_ISOAuthIntExtCardKeyNo; }
            set
            {
                m_ISOAuthIntExtCardKeyNo = value;
                Notify("ISOAuthIntExtCardKeyNo");
            }
        }

        /// <summary>
        /// Gets the SelectedISOAuthIntExtCardKeyNo
        /// </summary>
        public String SelectedISOAuthIntExtCardKeyNo
        {
            get { return m_SelectedISOAuthIntExtCardKeyNo; }
            set
            {
                m_SelectedISOAuthIntExtCardKeyNo = value;
                Notify("SelectedISOAuthIntExtCardKeyNo");
            }
        }

        /// <summary>
        /// Gets the CryptoAlgorithmType List
        /// </summary>
        public ObservableCollection<string> CryptoAlgorithmType
        {
            get { return m_CryptoAlgorithmType; }
            set
            {
                m_CryptoAlgorithmType = value;
                Notify("CryptoAlgorithmType");
            }
        }

        /// <summary>
        /// Gets the Selected CryptoAlgorithmType
        /// </summary>
        public String SelectedCryptoAlgorithmType
        {
            get { return m_SelectedCryptoAlgorithmType; }
            set
            {
                m_SelectedCryptoAlgorithmType = value;
                Notify("SelectedCryptoAlgorithmType");
            }
        }

        /// <summary>
        /// Gets the RandomNoLen List
        /// </summary>
        public ObservableCollection<string> RandomNoLen
        {
            get { return m_RandomNoLen; }
            set
            {
                m_RandomNoLen = value;
                Notify("RandomNoLen");
            }
        }

        /// <summary>
        /// Gets the Selected RandomNoLen
        /// </summary>
        public string SelectedRandomNoLen
        {
            get { return m_SelectedRandomNoLen; }
            set
            {
                m_SelectedRandomNoLen = value;
                Notify("SelectedRandomNoLen");
            }
        }

        /// <summary>
        /// Gets or sets ISOAuthIntExtRPICC1
        /// </summary>
        public string ISOAuthIntExtRPICC1
        {
            get { return m_ISOAuthIntExtRPICC1; }
            set
            {
                m_ISOAuthIntExtRPICC1 = value;
                Notify("ISOAuthIntExtRPICC1");
            }
        }

        /// <summary>
        /// Gets or sets ISOAuthIntExtRPCD12
        /// </summary>
        public string ISOAuthIntExtRPCD12
        {
            get { return m_ISOAuthIntExtRPCD12; }
            set
            {
                m_ISOAuthIntExtRPCD12 = value;
                Notify("ISOAuthIntExtRPCD12");
            }
        }

        /// <summary>
        /// Gets or sets MasterKeyISOIntExtAuth
        /// </summary>
        public bool? MasterKeyISOIntExtAuth
        {
            get { return m_MasterKeyISOIntExtAuth; }
            set
            {
                m_MasterKeyISOIntExtAuth = value;
                Notify("MasterKeyISOIntExtAuth");
            }
        }

        /// <summary>
        /// Gets or sets DFKeyISOIntExtAuth
        /// </summary>
        public bool? DFKeyISOIntExtAuth
        {
            get { return m_DFKeyISOIntExtAuth; }
            set
            {
                m_DFKeyISOIntExtAuth = value;
                Notify("DFKeyISOIntExtAuth");
            }
        }

        /// <summary>
        /// Gets or sets ISOBinaryFileOffset
        /// </summary>
        public String ISOBinaryFileOffset
        {
            get { return m_ISOBinaryFileOffset; }
            set
            {
                m_ISOBinaryFileOffset = value;
                Notify("ISOBinaryFileOffset");
            }
        }

        /// <summary>
        /// Gets or sets ISOBinaryFileLength
        /// </summary>
        public String ISOBinaryFileLength
        {
            get { return m_ISOBinaryFileLength; }
            set
            {
                m_ISOBinaryFileLength = value;
                Notify("ISOBinaryFileLength");
            }
        }

        /// <summary>
        /// Gets or sets ISORecordFileLength
        /// </summary>
        public String ISORecordFileLength
        {
            get { return m_ISORecordFileLength; }
            set
            {
                m_ISORecordFileLength = value;
                Notify("ISORecordFileLength");
            }
        }

        /// <summary>
        /// Gets or sets ISOCommandBinaryData
        /// </summary>
        public String ISOCommandBinaryData
        {
            get { return m_ISOCommandBinaryData; }
            set
            {
                m_ISOCommandBinaryData = value;
                Notify("ISOCommandBinaryData");
            }
        }

        /// <summary>
        /// Gets or sets ISOCommandRecordData
        /// </summary>
        public String ISOCommandRecordData
        {
            get { return m_ISOCommandRecordData; }
            set
            {
                m_ISOCommandRecordData = value;
                Notify("ISOCommandRecordData");
            }
        }

        /// <summary>
        /// Gets or sets ISOCommandSelectFileData
        /// </summary>
        public String ISOCommandSelectFileData
        {
            get { return m_ISOCommandSelectFileData; }
            set
            {
                m_ISOCommandSelectFileData = value;
                Notify("ISOCommandSelectFileData");
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Overriden implementation of the IUseSerialization Serialize method.
        /// </summary>
        /// <param name="stream">The stream to serialize</param>
        /// <param name="formatter">The formatter to use</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The write order is the format. Deserialize reads the same values in the same
                // sequence and casts each one, so adding, removing or reordering an entry here
                // needs the same change there. SelectedKeyNumberISO is written here and again five
                // entries later, and both slots are read back.
                formatter.Serialize(stream, this.SelectedKeyNumberISO);
                formatter.Serialize(stream, this.SelectedKeyVersionISO);
                formatter.Serialize(stream, this.HWKeyStoreISO);
                formatter.Serialize(stream, this.SWKeyStoreISO);
                // Goes through the SelectedKeyISO getter, so the key written is the one
                // KeyStoreHelpers resolves at this moment.
                formatter.Serialize(stream, this.SelectedKeyISO);
                formatter.Serialize(stream, this.SelectedKeyNumberISO);
                // When a selection is null, the last list entry is stored instead, for example
                // "0x10" for the RPICC1 length or "Context Defined" for the algorithm.
                formatter.Serialize(stream, this.SelectedLengthRPICC1 == null ? LengthRPICC1.Last() : this.SelectedLengthRPICC1);
                formatter.Serialize(stream, this.ISOAuthIsPICCMasterKey);
                formatter.Serialize(stream, this.SelectedIsoAuthCardKeyNo == null ? IsoAuthCardKeyNo.Last() : SelectedIsoAuthCardKeyNo);
                formatter.Serialize(stream, this.SelectedCryptoAlgorithmType == null ? CryptoAlgorithmType.Last() : this.SelectedCryptoAlgorithmType);
                // Only the DF flag is written. Deserialize derives MasterKeyISOIntExtAuth from it.
                formatter.Serialize(stream, this.DFKeyISOIntExtAuth);
                formatter.Serialize(stream, SelectedISOAuthIntExtCardKeyNo == null ? ISOAuthIntExtCardKeyNo.Last() : SelectedISOAuthIntExtCardKeyNo);
                formatter.Serialize(stream, this.SelectedRandomNoLen == null ? RandomNoLen.Last() : this.SelectedRandomNoLen);

                // ISO driver
                formatter.Serialize(stream, this.SelectFileByFID);
                formatter.Serialize(stream, this.SelectFileEFDF);
                formatter.Serialize(stream, this.SelectFileByDFName);
                // The FID, binary short file id, record number and record short file id lists are
                // written whole, each just before its selection, so a restored selection comes
                // with the list it was picked from.
                formatter.Serialize(stream, this.SelectFileFID);
                formatter.Serialize(stream, this.SelectedSelectFileFID == null ? SelectFileFID.Last() : this.SelectedSelectFileFID);
                formatter.Serialize(stream, this.ISOBinaryFileOffset);
                formatter.Serialize(stream, this.ISOBinaryFileLength);
                formatter.Serialize(stream, this.ISOBinaryFileSFid);
                formatter.Serialize(stream, this.SelectedISOBinaryFileSFid == null ? ISOBinaryFileSFid.Last() : this.SelectedISOBinaryFileSFid);
                formatter.Serialize(stream, this.ISORecordNo);
                formatter.Serialize(stream, this.SelectedISORecordNo == null ? ISORecordNo.Last() : this.SelectedISORecordNo);
                formatter.Serialize(stream, this.ISORecordFileSFid);
                formatter.Serialize(stream, this.SelectedISORecordFileSFid == null ? ISORecordFileSFid.Last() : this.SelectedISORecordFileSFid);
                formatter.Serialize(stream, this.ISORecordFileLength);
                formatter.Serialize(stream, this.ISORecordReadAllfromP1);

                // The free-text hex fields go last, in the same order Deserialize reads them.
                formatter.Serialize(stream, this.RPICC1GetChallenge);
                formatter.Serialize(stream, this.ISOAuthIntExtRPICC1);
                formatter.Serialize(stream, this.ISOAuthIntExtRPCD12);
                formatter.Serialize(stream, this.SelectFileDFName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Overriden implementation of the IUseSerialization Deserialize method.
        /// </summary>
        /// <param name="stream">The stream to deserialize from.</param>
        /// <param name="formatter">The formatter to use.</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each read is cast to the type Serialize wrote at that position. A stream in
                // another order fails the cast with InvalidCastException or assigns values to the
                // wrong fields, and the catch passes the exception on unchanged.
                this.SelectedKeyNumberISO = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.SelectedKeyVersionISO = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.HWKeyStoreISO = (bool?)formatter.Deserialize(stream);
                this.SWKeyStoreISO = (bool?)formatter.Deserialize(stream);
                // Stored in m_DeserializedSelectedKey rather than the property, so the
                // SelectedKeyISO getter can match it against the current key store on its next
                // read.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // Second copy of the key number written by Serialize. It overwrites the value read
                // first.
                this.SelectedKeyNumberISO = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.SelectedLengthRPICC1 = (string)formatter.Deserialize(stream);
                this.ISOAuthIsPICCMasterKey = (bool?)formatter.Deserialize(stream);
                this.SelectedIsoAuthCardKeyNo = (string)formatter.Deserialize(stream);
                this.SelectedCryptoAlgorithmType = (string)formatter.Deserialize(stream);
                this.DFKeyISOIntExtAuth = (bool?)formatter.Deserialize(stream);
                // Master and DF flags form a radio pair, so the master flag is rebuilt as the
                // opposite of the DF flag. A null DF flag gives true.
                this.MasterKeyISOIntExtAuth = !(this.DFKeyISOIntExtAuth == true);
                this.SelectedISOAuthIntExtCardKeyNo = (string)formatter.Deserialize(stream);
                this.SelectedRandomNoLen = (string)formatter.Deserialize(stream);

                //ISO driver
                this.SelectFileByFID = (bool?)formatter.Deserialize(stream);
                this.SelectFileEFDF = (bool?)formatter.Deserialize(stream);
                this.SelectFileByDFName = (bool?)formatter.Deserialize(stream);
                // Lists are replaced wholesale through their setters, which raise Notify so bound
                // combo boxes reload before their selections are set.
                this.SelectFileFID = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedSelectFileFID = (string)formatter.Deserialize(stream);
                this.ISOBinaryFileOffset = (String)formatter.Deserialize(stream);
                this.ISOBinaryFileLength = (String)formatter.Deserialize(stream);
                this.ISOBinaryFileSFid = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedISOBinaryFileSFid = (string)formatter.Deserialize(stream);

                this.ISORecordNo = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedISORecordNo = (String)formatter.Deserialize(stream);
                this.ISORecordFileSFid = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedISORecordFileSFid = (string)formatter.Deserialize(stream);
                this.ISORecordFileLength = (String)formatter.Deserialize(stream);
                this.ISORecordReadAllfromP1 = (bool?)formatter.Deserialize(stream);

                // Goes through the RPICC1GetChallenge setter, so restoring it also toggles
                // GetChallengeRPICC1Dis.
                this.RPICC1GetChallenge = (string)formatter.Deserialize(stream);
                this.ISOAuthIntExtRPICC1 = (string)formatter.Deserialize(stream);
                this.ISOAuthIntExtRPCD12 = (string)formatter.Deserialize(stream);
                this.SelectFileDFName = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Gets the command for changing the radio button selection ISO.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommandISO
        {
            // Created on first access and then reused. This command and the other two radio
            // commands have no can-execute check.
            get { return m_ChangeRadioButtonSelectionCommandISO ?? (m_ChangeRadioButtonSelectionCommandISO = new RelayCommand(ExecuteRadioButtonCommandISO)); }
        }

        /// <summary>
        /// Gets the command for changing the radio button selection Master or DF Key
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommandMasterDFKey
        {
            get { return m_ChangeRadioButtonSelectionCommandMasterDFKey ?? (m_ChangeRadioButtonSelectionCommandMasterDFKey = new RelayCommand(ExecuteRadioButtonCommandMasterDFKey)); }
        }

        /// <summary>
        /// Gets the command for changing the Select File
        /// </summary>
        public ICommand ChangeRadioButtonSelectionSelectFile
        {
            get { return m_ChangeRadioButtonSelectionSelectFile ?? (m_ChangeRadioButtonSelectionSelectFile = new RelayCommand(ExecuteRadioButtonSelectFile)); }
        }

        /// <summary>
        /// Executes the radio button command ISO.
        /// </summary>
        private void ExecuteRadioButtonCommandISO(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // arg is the radio button's parameter. Any other string, including null, falls to
                // default and selects the hardware store. A non-string argument fails the cast
                // inside the queued call.
                switch ((string)arg)
                {
                    case "HW_KEY":
                        HWKeyStoreISO = true;
                        SWKeyStoreISO = false;
                        break;

                    case "SW_KEY":
                        HWKeyStoreISO = false;
                        SWKeyStoreISO = true;
                        break;

                    default:
                        HWKeyStoreISO = true;
                        SWKeyStoreISO = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Executes the radio button command Master or DF Key.
        /// </summary>
        private void ExecuteRadioButtonCommandMasterDFKey(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // "MAS_KEY" and unknown values select the master key, and "DF_KEY" selects the DF
                // key. Both flags are always set as a pair.
                switch ((string)arg)
                {
                    case "MAS_KEY":
                        MasterKeyISOIntExtAuth = true;
                        DFKeyISOIntExtAuth = false;
                        break;

                    case "DF_KEY":
                        MasterKeyISOIntExtAuth = false;
                        DFKeyISOIntExtAuth = true;
                        break;

                    default:
                        MasterKeyISOIntExtAuth = true;
                        DFKeyISOIntExtAuth = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Executes the SelectFile RadioButton command
        /// </summary>
        private void ExecuteRadioButtonSelectFile(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Each case sets all four flags. "FID" and "EF_DF" keep SelectFileFIDEFDF true,
                // while "DFNAME" clears it. Unknown values behave like "FID".
                switch ((string)arg)
                {
                    case "FID":
                        SelectFileByFID = true;
                        SelectFileEFDF = false;
                        SelectFileByDFName = false;
                        SelectFileFIDEFDF = true;
                        break;

                    case "EF_DF":
                        SelectFileByFID = false;
                        SelectFileEFDF = true;
                        SelectFileByDFName = false;
                        SelectFileFIDEFDF = true;
                        break;

                    case "DFNAME":
                        SelectFileByFID = false;
                        SelectFileEFDF = false;
                        SelectFileByDFName = true;
                        SelectFileFIDEFDF = false;
                        break;

                    default:
                        SelectFileByFID = true;
                        SelectFileEFDF = false;
                        SelectFileByDFName = false;
                        SelectFileFIDEFDF = true;
                        break;
                }
            }));
        }

        /// <summary>
        /// Gets the Cmd_DESISOGetChallengeCommand.
        /// </summary>
        public ICommand Cmd_DESISOGetChallengeCommand
        {
            // All ten card commands share CanExecuteCommand, so the provider enables or disables
            // them together.
            get { return m_Cmd_ISOGetChallengeCommand ?? (m_Cmd_ISOGetChallengeCommand = new RelayCommand(ExecuteISOGetChallengeCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOAuthCommand.
        /// </summary>
        public ICommand Cmd_DESISOAuthCommand
        {
            get { return m_Cmd_ISOAuthCommand ?? (m_Cmd_ISOAuthCommand = new RelayCommand(ExecuteISOAuthCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOExternalAuthCommand.
        /// </summary>
        public ICommand Cmd_DESISOExternalAuthCommand
        {
            get { return m_Cmd_ISOExternalAuthCommand ?? (m_Cmd_ISOExternalAuthCommand = new RelayCommand(ExecuteISOExternalAuthCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOInternalAuthCommand.
        /// </summary>
        public ICommand Cmd_DESISOInternalAuthCommand
        {
            get { return m_Cmd_ISOInternalAuthCommand ?? (m_Cmd_ISOInternalAuthCommand = new RelayCommand(ExecuteISOInternalAuthCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOSelectFileCommand.
        /// </summary>
        public ICommand Cmd_DESISOSelectFileCommand
        {
            get { return m_Cmd_ISOSelectFileCommand ?? (m_Cmd_ISOSelectFileCommand = new RelayCommand(ExecuteISOSelectFileCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOReadBinaryCommand.
        /// </summary>
        public ICommand Cmd_DESISOReadBinaryCommand
        {
            get { return m_Cmd_ISOReadBinaryCommand ?? (m_Cmd_ISOReadBinaryCommand = new RelayCommand(ExecuteISOReadBinaryCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOUpdateBinaryCommand.
        /// </summary>
        public ICommand Cmd_DESISOUpdateBinaryCommand
        {
            get { return m_Cmd_ISOUpdateBinaryCommand ?? (m_Cmd_ISOUpdateBinaryCommand = new RelayCommand(ExecuteISOUpdateBinaryCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOReadRecordsCommand.
        /// </summary>
        public ICommand Cmd_DESISOReadRecordsCommand
        {
            get { return m_Cmd_ISOReadRecordsCommand ?? (m_Cmd_ISOReadRecordsCommand = new RelayCommand(ExecuteISOReadRecordsCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOUpdateRecordCommand.
        /// </summary>
        public ICommand Cmd_DESISOUpdateRecordCommand
        {
            get { return m_Cmd_ISOUpdateRecordCommand ?? (m_Cmd_ISOUpdateRecordCommand = new RelayCommand(ExecuteISOUpdateRecordCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Gets the Cmd_DESISOAppendRecordCommand.
        /// </summary>
        public ICommand Cmd_DESISOAppendRecordCommand
        {
            get { return m_Cmd_ISOAppendRecordCommand ?? (m_Cmd_ISOAppendRecordCommand = new RelayCommand(ExecuteISOAppendRecordCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Determines whether the specified arg can execute DESFire command.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private bool CanExecuteCommand(object arg)
        {
            // Ignores arg and asks the provider each time the command's can-execute state is
            // queried.
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// Executes the ISOAuth command
        /// </summary>
        private void ExecuteISOAuthCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Runs later on the Dispatcher, so the command returns before this body runs. Any
                // exception here surfaces on the Dispatcher thread, not in the caller.
                DesData data = new DesData();

                // Card key text such as "0x3" is parsed into its byte. Without the software store,
                // key number and version come from the two combo boxes and KeyType stays "DES".
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedIsoAuthCardKeyNo, MaskType.HexSyntax);
                byte keyNo = SelectedKeyNumberISO.Value;
                byte keyVersion = SelectedKeyVersionISO.Value;
                byte IsPICCMasKey = 0;
                byte[] swKey = null;
                string keyType = "DES";

                // use key store software key store
                if (SWKeyStoreISO != null && (bool)SWKeyStoreISO)
                {
                    // With the software store selected, key number, key bytes, type and version
                    // all come from SelectedKeyISO and override the combo boxes. Array.Clone gives
                    // the argument map its own copy of the key bytes. Otherwise SWKey stays null.
                    keyNo = SelectedKeyISO.KeyNr;
                    swKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    keyType = SelectedKeyISO.KeyType;
                    keyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                // IsPICCMasKey is 1 only when the flag is true. Null or false send 0.
                if (ISOAuthIsPICCMasterKey != null && (bool)ISOAuthIsPICCMasterKey)
                    IsPICCMasKey = 1;

                // Each ArgumentMap entry is a two-item list of the value and its declared type,
                // keyed by the exact names the provider call expects.
                data.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                data.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                data.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                data.ArgumentMap.Add("IsPICCMasKey", new List<object> { IsPICCMasKey, typeof(byte) });
                data.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                data.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });
                // The returned DesData is not read, so nothing in the view changes after ISOAuth.
                m_provider.ExecuteDESFireCommand("ISOAuth", data);
            }));
        }

        /// <summary>
        /// Executes the ISOGetChallenge command
        /// </summary>
        private void ExecuteISOGetChallengeCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                // The selected "0x08" or "0x10" becomes RPICC1Len 8 or 16. Key fields follow the
                // same hardware or software choice as ISOAuth.
                byte cmdP1 = HexStringConverter.StringToByte(SelectedLengthRPICC1, MaskType.HexSyntax);
                byte keyNo = SelectedKeyNumberISO.Value;
                byte keyVersion = SelectedKeyVersionISO.Value;

                byte[] swKey = null;
                string keyType = "DES";

                // use key store software key store
                if (SWKeyStoreISO != null && (bool)SWKeyStoreISO)
                {
                    keyNo = SelectedKeyISO.KeyNr;
                    swKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    keyType = SelectedKeyISO.KeyType;
                    keyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                data.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                data.ArgumentMap.Add("RPICC1Len", new List<object> { cmdP1, typeof(byte) });
                data.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                data.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                data.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });

                DesData resData = m_provider.ExecuteDESFireCommand("ISOGetChallenge", data);

                // Only status 0 updates the view. The RPICC1 bytes are copied, converted to hex
                // and stored through the RPICC1GetChallenge setter.
                if (resData.Status == 0)
                {
                    byte[] HexDataOut = ((resData.ArgumentMap["RPICC1"].First()) as byte[]).Clone() as byte[];
                    RPICC1GetChallenge = HexStringConverter.ByteArrayToString2(HexDataOut, MaskType.HexSyntax);
                }
            }));
        }

        /// <summary>
        /// Executes the ISOExternalAuth command
        /// </summary>
        private void ExecuteISOExternalAuthCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                byte keyNo = SelectedKeyNumberISO.Value;
                byte keyVersion = SelectedKeyVersionISO.Value;
                byte[] swKey = null;
                byte algo = 0;
                byte isDFKey = 0;

                // Both random-number fields and the random length are parsed from hex text. The
                // algorithm choice below may replace rndLen.
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedISOAuthIntExtCardKeyNo, MaskType.HexSyntax);

                byte[] rpiccHex = HexStringConverter.StringToByteArray(ISOAuthIntExtRPICC1, MaskType.HexSyntax);
                byte[] rpcdHex = HexStringConverter.StringToByteArray(ISOAuthIntExtRPCD12, MaskType.HexSyntax);

                byte rndLen = HexStringConverter.StringToByte(SelectedRandomNoLen, MaskType.HexSyntax);

                // 40 bytes fits the longest layout built below, the 16-byte case. InputLength
                // tells the provider how many of them are used.
                byte[] inputHex = new byte[40];
                byte inputLenHex = 0x00;

                // The 8-byte buffer serves 2K3DES, and the 16-byte buffer serves 3K3DES and
                // AES128. A new RandomNumberGenerator is created for each run.
                byte[] Key16Byte = new byte[8];
                byte[] Key16ByteAes = new byte[16];

                RandomNumberGenerator rnd = RandomNumberGenerator.Create();

                bool defaultInput = false;

                // The algorithm name sets the algo byte: 0x00, 0x02, 0x04 or 0x09. Except under
                // "Context Defined" it also forces rndLen and fills the matching random buffer,
                // while "Context Defined" keeps rndLen from the combo box. A name matching none of
                // the four leaves algo at 0 and fills no buffer.
                if (SelectedCryptoAlgorithmType == "Context Defined")
                    algo = 0x00;
                else if (SelectedCryptoAlgorithmType == "2K3DES")
                {
                    algo = 0x02;
                    rnd.GetBytes(Key16Byte);
                    rndLen = 0x08;
                }
                else if (SelectedCryptoAlgorithmType == "3K3DES")
                {
                    algo = 0x04;
                    rnd.GetBytes(Key16ByteAes);
                    rndLen = 0x10;
                }
                else if (SelectedCryptoAlgorithmType == "AES128")
                {
                    algo = 0x09;
                    rnd.GetBytes(Key16ByteAes);
                    rndLen = 0x10;
                }

                // If both flags are true the master key wins, and if neither is true isDFKey stays
                // 0x00.
                if (MasterKeyISOIntExtAuth != null && (bool)MasterKeyISOIntExtAuth)
                    isDFKey = 0x00;
                else if (DFKeyISOIntExtAuth != null && (bool)DFKeyISOIntExtAuth)
                    isDFKey = 0x01;

                // use key store software key store
                if (SWKeyStoreISO != null && (bool)SWKeyStoreISO)
                {
                    // Unlike ISOAuth, the key type is not taken from the store here. Only key
                    // number, key bytes and version are.
                    keyNo = SelectedKeyISO.KeyNr;
                    swKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    keyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                #region Input arrangement
                // Input layout: byte 0 is algo, byte 1 is 0x00 when the PICC master key flag is
                // true and 0x01 otherwise, byte 2 is the card key number and byte 3 the random
                // length. Then come the local random, the RPICC1 bytes, and finally key number,
                // 0x00, key version, 0x00.
                if (!defaultInput)
                {
                    inputHex[0] = algo;
                    inputHex[1] = 0x01;

                    if (ISOAuthIsPICCMasterKey != null && (bool)ISOAuthIsPICCMasterKey)
                        inputHex[1] = 0x00;

                    inputHex[2] = cardKeyNo;
                    inputHex[3] = rndLen;

                    // 8-byte case, as for 2K3DES: bytes 4–11 random, 12–19 the first eight RPICC1
                    // bytes, 20–23 key fields, InputLength 24. If RPICC1 has fewer than 8 bytes
                    // the copy is skipped, but the key fields and length are still set.
                    if (rndLen == 0x08)
                    {
                        int i = 0, j = 4;

                        if (rpiccHex.Length >= 8)
                        {
                            for (; i < 8; i++, j++)
                            {
                                inputHex[j] = Key16Byte[i];
                                inputHex[j + 8] = rpiccHex[i];
                            }
                        }

                        inputHex[20] = keyNo;
                        inputHex[21] = 0x00;
                        inputHex[22] = keyVersion;
                        inputHex[23] = 0x00;

                        inputLenHex = 24;
                    }
                    else if (rndLen >= 0x10)
                    {
                        // Any rndLen from 0x10 up takes this branch: bytes 4–19 random, 20–35
                        // RPICC1, 36–39 key fields, InputLength 40. The copy runs only when RPICC1
                        // is exactly 16 bytes. An rndLen below 0x10 other than 0x08 matches
                        // neither branch and leaves InputLength at 0.
                        int i = 0, j = 4;

                        if (rpiccHex.Length == 16)
                        {
                            for (; i < 16; i++, j++)
                            {
                                inputHex[j] = Key16ByteAes[i];
                                inputHex[j + 16] = rpiccHex[i];
                            }
                        }

                        inputHex[36] = keyNo;
                        inputHex[37] = 0x00;
                        inputHex[38] = keyVersion;
                        inputHex[39] = 0x00;

                        inputLenHex = 40;
                    }
                }
                #endregion

                // Besides the packed Input, the raw fields are also passed one by one, including
                // both random-number fields as parsed.
                data.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                data.ArgumentMap.Add("Input", new List<object> { inputHex, typeof(byte[]) });
                data.ArgumentMap.Add("InputLength", new List<object> { inputLenHex, typeof(byte) });
                data.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                data.ArgumentMap.Add("Algo", new List<object> { algo, typeof(byte) });
                data.ArgumentMap.Add("IsDFKey", new List<object> { isDFKey, typeof(byte) });
                data.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                data.ArgumentMap.Add("RPICC1", new List<object> { rpiccHex, typeof(byte[]) });
                data.ArgumentMap.Add("RPCD1", new List<object> { rpcdHex, typeof(byte[]) });
                data.ArgumentMap.Add("RndLen", new List<object> { rndLen, typeof(byte) });
                data.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                DesData resData = m_provider.ExecuteDESFireCommand("ISOExternalAuth", data);

                // DataOut is read only after status 0 and a non-empty map. An empty DataOut leaves
                // the RPCD field unchanged.
                if (resData.Status == 0 && resData.ArgumentMap.Count > 0)
                {
                    byte[] HexDataOut = ((resData.ArgumentMap["DataOut"].First()) as byte[]).Clone() as byte[];

                    if (HexDataOut.Length > 0)
                    {
                        ISOAuthIntExtRPCD12 = HexStringConverter.ByteArrayToString2(HexDataOut, MaskType.HexSyntax);
                    }
                }
            }));
        }

        /// <summary>
        /// Executes the ISOInternalAuth command
        /// </summary>
        private void ExecuteISOInternalAuthCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                byte keyNo = SelectedKeyNumberISO.Value;
                byte keyVersion = SelectedKeyVersionISO.Value;
                byte[] swKey = null;
                byte algo = 0;
                byte isDFKey = 0;

                byte cardKeyNo = HexStringConverter.StringToByte(SelectedISOAuthIntExtCardKeyNo, MaskType.HexSyntax);

                // Only the RPCD field is read for internal authentication. It is sent as RPCD2,
                // and no RPICC1 is sent.
                byte[] rpcdHex = HexStringConverter.StringToByteArray(ISOAuthIntExtRPCD12, MaskType.HexSyntax);

                byte rndLen = HexStringConverter.StringToByte(SelectedRandomNoLen, MaskType.HexSyntax);

                byte[] inputHex = new byte[40];
                byte inputLenHex = 0x00;

                byte[] Key16Byte = new byte[8];
                byte[] Key16ByteAes = new byte[16];

                RandomNumberGenerator rnd = RandomNumberGenerator.Create();

                bool defaultInput = false;

                if (SelectedCryptoAlgorithmType == "Context Defined")
                    algo = 0x00;
                else if (SelectedCryptoAlgorithmType == "2K3DES")
                {
                    algo = 0x02;
                    rnd.GetBytes(Key16Byte);
                    rndLen = 0x08;
                }
                else if (SelectedCryptoAlgorithmType == "3K3DES")
                {
                    algo = 0x04;
                    rnd.GetBytes(Key16ByteAes);
                    rndLen = 0x10;
                }
                else if (SelectedCryptoAlgorithmType == "AES128")
                {
                    algo = 0x09;
                    rnd.GetBytes(Key16ByteAes);
                    rndLen = 0x10;
                }

                if (MasterKeyISOIntExtAuth != null && (bool)MasterKeyISOIntExtAuth)
                    isDFKey = 0x00;
                else if (DFKeyISOIntExtAuth != null && (bool)DFKeyISOIntExtAuth)
                    isDFKey = 0x01;

                // use key store software key store
                if (SWKeyStoreISO != null && (bool)SWKeyStoreISO)
                {
                    keyNo = SelectedKeyISO.KeyNr;
                    swKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    keyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                #region Input arrangement
                if (!defaultInput)
                {
                    inputHex[0] = algo;
                    inputHex[1] = 0x01;

                    if (ISOAuthIsPICCMasterKey != null && (bool)ISOAuthIsPICCMasterKey)
                        inputHex[1] = 0x00;

                    inputHex[2] = cardKeyNo;
                    inputHex[3] = rndLen;

                    // 8-byte layout: bytes 4–11 random, then key number, 0x00, version and 0x00 at
                    // 12–15, InputLength 16. 16-byte layout: 4–19 random, key fields at 20–23,
                    // InputLength 24. Unlike external authentication, no RPICC1 bytes are packed,
                    // and only exactly 0x10 takes the second branch.
                    if (rndLen == 0x08)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            inputHex[i + 4] = Key16Byte[i];
                        }

                        inputHex[12] = keyNo;
                        inputHex[13] = 0x00;
                        inputHex[14] = keyVersion;
                        inputHex[15] = 0x00;

                        inputLenHex = 16;
                    }
                    else if (rndLen == 0x10)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            inputHex[i + 4] = Key16ByteAes[i];
                        }

                        inputHex[20] = keyNo;
                        inputHex[21] = 0x00;
                        inputHex[22] = keyVersion;
                        inputHex[23] = 0x00;

                        inputLenHex = 24;
                    }
                }
                #endregion

                data.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                data.ArgumentMap.Add("Input", new List<object> { inputHex, typeof(byte[]) });
                data.ArgumentMap.Add("InputLength", new List<object> { inputLenHex, typeof(byte) });
                data.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                data.ArgumentMap.Add("RPCD2", new List<object> { rpcdHex, typeof(byte[]) });
                data.ArgumentMap.Add("Algo", new List<object> { algo, typeof(byte) });
                data.ArgumentMap.Add("IsDFKey", new List<object> { isDFKey, typeof(byte) });
                data.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                data.ArgumentMap.Add("RndLen", new List<object> { rndLen, typeof(byte) });
                data.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                DesData resData = m_provider.ExecuteDESFireCommand("ISOInternalAuth", data);

                // On success, DataOut replaces the RPCD field with no length check, unlike
                // external authentication.
                if (resData.Status == 0 && resData.ArgumentMap.Count > 0)
                {
                    byte[] HexDataOut = ((resData.ArgumentMap["DataOut"].First()) as byte[]).Clone() as byte[];
                    ISOAuthIntExtRPCD12 = HexStringConverter.ByteArrayToString2(HexDataOut, MaskType.HexSyntax);
                }
            }));
        }

        /// <summary>
        /// Executes the ISOSelectFile command
        /// </summary>
        private void ExecuteISOSelectFileCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                // Option is 0x0C when ISOAuthIsPICCMasterKey is true and 0x00 otherwise.
                byte Option = 0x00;
                byte Selector = 0x00;

                byte[] FID = null;
                byte[] DFName = null;
                byte DFNameLength = 0;

                if (ISOAuthIsPICCMasterKey != null && (bool)ISOAuthIsPICCMasterKey)
                    Option = 0x0C;

                // Selector is 0x00 by FID, 0x02 by EF/DF and 0x04 by DF name. If no flag is true
                // it stays 0x00 and FID stays null.
                if (SelectFileByFID != null && (bool)SelectFileByFID)
                    Selector = 0x00;
                else if (SelectFileEFDF != null && (bool)SelectFileEFDF)
                    Selector = 0x02;
                else if (SelectFileByDFName != null && (bool)SelectFileByDFName)
                    Selector = 0x04;

                if ((SelectFileByFID != null && (bool)SelectFileByFID) ||
                    (SelectFileEFDF != null && (bool)SelectFileEFDF))
                {
                    // FID and EF/DF selection both send the selected FID text as bytes and leave
                    // DFName null with length 0.
                    FID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.HexSyntax);
                }
                else if (SelectFileByDFName != null && (bool)SelectFileByDFName)
                {
                    // By DF name, the FID is still sent. The name text is converted with NoMask
                    // and its length sent as a byte, so a name over 255 bytes wraps in the cast;
                    // 260, for example, gives 4.
                    FID = HexStringConverter.StringToByteArray(SelectedSelectFileFID, MaskType.HexSyntax);
                    DFName = HexStringConverter.StringToByteArray(SelectFileDFName, MaskType.NoMask);
                    DFNameLength = (byte)DFName.Length;
                }

                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                data.ArgumentMap.Add("Selector", new List<object> { Selector, typeof(byte) });
                data.ArgumentMap.Add("FID", new List<object> { FID, typeof(byte[]) });
                data.ArgumentMap.Add("DFName", new List<object> { DFName, typeof(byte[]) });
                data.ArgumentMap.Add("DFNameLength", new List<object> { DFNameLength, typeof(byte) });

                DesData resData = m_provider.ExecuteDESFireCommand("ISOSelectFile", data);

                if (resData.Status == 0 && resData.ArgumentMap.Count > 0)
                {
                    // The FCI bytes from the response are copied and shown as hex in
                    // ISOCommandSelectFileData.
                    byte[] HexDataOut = ((resData.ArgumentMap["FCI"].First()) as byte[]).Clone() as byte[];
                    string HexValue = HexStringConverter.ByteArrayToString2(HexDataOut, MaskType.HexSyntax);
                    HexValue = HexValue.Substring(0);
                    ISOCommandSelectFileData = HexValue;
                }
            }));
        }

        /// <summary>
        /// Executes the ISOReadBinary command
        /// </summary>
        private void ExecuteISOReadBinaryCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                // Option starts at 0 for the first call. After each chunk received, bit 0x02 is
                // set and the entry replaced, so every later call carries 0x02.
                UInt16 Option = 0;
                // Offset, short file id and byte count are each parsed from hex text into one
                // byte.
                byte Offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.HexSyntax);
                byte FID = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.HexSyntax);
                byte BytesToRead = HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.HexSyntax);

                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(ushort) });
                data.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { FID, typeof(byte) });
                data.ArgumentMap.Add("BytestoRead", new List<object> { BytesToRead, typeof(byte) });

                byte[] StoreHexData = new byte[1];
                bool firstReading = false;
                DesData resData;

                // Repeats while the provider returns status 113, appending each DataBuffer. Status
                // 0 appends its chunk and ends the loop. Any other status ends it without
                // appending.
                do
                {
                    resData = m_provider.ExecuteDESFireCommand("ISOReadBinary", data);

                    // The first chunk replaces the one-byte placeholder; if no chunk arrives the
                    // output is empty.
                    if ((resData.Status == 0 || resData.Status == 113) &&
                        resData.ArgumentMap.Count > 0 && resData.ArgumentMap["DataBuffer"][0] != null)
                    {
                        byte[] HexDataOut = ((resData.ArgumentMap["DataBuffer"].First()) as byte[]).Clone() as byte[];

                        if (firstReading == false)
                        {
                            // Example: chunks of 4 then 3 bytes give a 4-byte array, then a 7-byte
                            // array with the second chunk copied from index 4.
                            Array.Resize(ref StoreHexData, HexDataOut.Length);
                            firstReading = true;
                            Array.Copy(HexDataOut, 0, StoreHexData, 0, HexDataOut.Length);
                        }
                        else
                        {
                            int len = StoreHexData.Length;
                            Array.Resize(ref StoreHexData, StoreHexData.Length + HexDataOut.Length);
                            Array.Copy(HexDataOut, 0, StoreHexData, len, HexDataOut.Length);
                        }

                        // Removed and re-added so the map holds a single Option entry with the
                        // updated value for the next call.
                        data.ArgumentMap.Remove("Option");
                        Option = (byte)(Option | 0x02);
                        data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    }
                } while (resData.Status == 113);

                // The one-byte starting array is converted even when no chunk arrived, but
                // firstReading decides what is shown.
                string HexValue = HexStringConverter.ByteArrayToString2(StoreHexData, MaskType.HexSyntax);
                ISOCommandBinaryData = firstReading ? HexValue : "";
            }));
        }

        /// <summary>
        /// Executes the ISOUpdateBinary command
        /// </summary>
        private void ExecuteISOUpdateBinaryCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                byte Offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.HexSyntax);
                byte FID = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.HexSyntax);
                byte BytesToWrite = HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.HexSyntax);

                // The data text gets a "0x" prefix for the HexSyntax conversion, and the byte
                // count is half the text length. "A1B2C3" becomes "0xA1B2C3" and 3 bytes. Null
                // data sends "0x" with count 0, odd lengths round down, and more than 510
                // characters wrap in the byte cast.
                string tDataWriteHex = "0x";
                BytesToWrite = 0;
                if (ISOCommandBinaryData != null)
                {
                    tDataWriteHex = tDataWriteHex.Insert(2, ISOCommandBinaryData);
                    BytesToWrite = (byte)(ISOCommandBinaryData.Length / 2);
                }

                byte[] DataToWrite = HexStringConverter.StringToByteArray(tDataWriteHex, MaskType.HexSyntax);

                data.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { FID, typeof(byte) });
                data.ArgumentMap.Add("BytestoWrite", new List<object> { BytesToWrite, typeof(byte) });
                data.ArgumentMap.Add("UpdateData", new List<object> { DataToWrite, typeof(byte[]) });
                // Offset and file id come from the same fields ISOReadBinary uses. The response is
                // not read.
                m_provider.ExecuteDESFireCommand("ISOUpdateBinary", data);
            }));
        }

        /// <summary>
        /// Executes the ISOReadRecord command
        /// </summary>
        private void ExecuteISOReadRecordsCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                UInt16 Option = 0;
                // Record number and the read-all flag are added to the same chunked read used for
                // binary files.
                byte RecordNo = HexStringConverter.StringToByte(SelectedISORecordNo, MaskType.HexSyntax);
                byte ReadAllbyP1 = (byte)((ISORecordReadAllfromP1 != null && (bool)ISORecordReadAllfromP1) ? 0x01 : 0x00);
                byte FID = HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.HexSyntax);
                byte BytesToRead = HexStringConverter.StringToByte(ISORecordFileLength, MaskType.HexSyntax);

                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(ushort) });
                data.ArgumentMap.Add("RecNo", new List<object> { RecordNo, typeof(byte) });
                data.ArgumentMap.Add("ReadAllFromP1", new List<object> { ReadAllbyP1, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { FID, typeof(byte) });
                data.ArgumentMap.Add("BytestoRead", new List<object> { BytesToRead, typeof(byte) });

                byte[] StoreHexData = new byte[1];
                bool firstReading = false;
                DesData resData;

                // Same accumulation as ISOReadBinary, but the chunks come from RxBuffer and the
                // result goes to ISOCommandRecordData.
                do
                {
                    resData = m_provider.ExecuteDESFireCommand("ISOReadRecords", data);

                    if ((resData.Status == 0 || resData.Status == 113) &&
                        resData.ArgumentMap.Count > 0 && resData.ArgumentMap["RxBuffer"][0] != null)
                    {
                        byte[] HexDataOut = ((resData.ArgumentMap["RxBuffer"].First()) as byte[]).Clone() as byte[];

                        if (firstReading == false)
                        {
                            Array.Resize(ref StoreHexData, HexDataOut.Length);
                            firstReading = true;
                            Array.Copy(HexDataOut, 0, StoreHexData, 0, HexDataOut.Length);
                        }
                        else
                        {
                            int len = StoreHexData.Length;
                            Array.Resize(ref StoreHexData, StoreHexData.Length + HexDataOut.Length);
                            Array.Copy(HexDataOut, 0, StoreHexData, len, HexDataOut.Length);
                        }

                        data.ArgumentMap.Remove("Option");
                        Option = (byte)(Option | 0x02);
                        data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    }
                } while (resData.Status == 113);

                string HexValue = HexStringConverter.ByteArrayToString2(StoreHexData, MaskType.HexSyntax);
                ISOCommandRecordData = firstReading ? HexValue : "";
            }));
        }

        /// <summary>
        /// Executes the ISOUpdateRecord command
        /// </summary>
        private void ExecuteISOUpdateRecordCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                byte FID = HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.HexSyntax);
                byte RecordNo = HexStringConverter.StringToByte(SelectedISORecordNo, MaskType.HexSyntax);
                byte BytesToWrite = HexStringConverter.StringToByte(ISORecordFileLength, MaskType.HexSyntax);

                // The record data text is used as is, with no "0x" prefix, and counted at two
                // characters per byte. "0A0B" gives 2. Null sends an empty string and 0.
                string tDataWriteHex = "";
                BytesToWrite = 0;
                if (ISOCommandRecordData != null)
                {
                    tDataWriteHex = tDataWriteHex.Insert(0, ISOCommandRecordData);
                    BytesToWrite = (byte)(tDataWriteHex.Length / 2);
                }

                byte[] DataToWrite = HexStringConverter.StringToByteArray(tDataWriteHex, MaskType.HexSyntax);

                data.ArgumentMap.Add("RecNo", new List<object> { RecordNo, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { FID, typeof(byte) });
                data.ArgumentMap.Add("BytestoWrite", new List<object> { BytesToWrite, typeof(byte) });
                data.ArgumentMap.Add("UpdateData", new List<object> { DataToWrite, typeof(byte[]) });
                // The response is not read, so the view keeps the data that was sent.
                m_provider.ExecuteDESFireCommand("ISOUpdateRecord", data);
            }));
        }

        /// <summary>
        /// Executes the ISOAppendRecord command
        /// </summary>
        private void ExecuteISOAppendRecordCommand(object arg)
        {
            // Dispatcher needed because of exception: The calling thread does not own the object.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                byte FID = HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.HexSyntax);
                byte BytesToWrite = HexStringConverter.StringToByte(ISORecordFileLength, MaskType.HexSyntax);

                // Same data handling as ISOUpdateRecord. Only short file id, byte count and data
                // are sent, with no record number.
                string tDataWriteHex = "";
                BytesToWrite = 0;
                if (ISOCommandRecordData != null)
                {
                    tDataWriteHex = tDataWriteHex.Insert(0, ISOCommandRecordData);
                    BytesToWrite = (byte)(ISOCommandRecordData.Length / 2);
                }

                byte[] DataToWrite = HexStringConverter.StringToByteArray(tDataWriteHex, MaskType.HexSyntax);

                data.ArgumentMap.Add("sFID", new List<object> { FID, typeof(byte) });
                data.ArgumentMap.Add("BytestoWrite", new List<object> { BytesToWrite, typeof(byte) });
                data.ArgumentMap.Add("UpdateData", new List<object> { DataToWrite, typeof(byte[]) });
                // The response is not read.
                m_provider.ExecuteDESFireCommand("ISOAppendRecord", data);
            }));
        }
    }
}
