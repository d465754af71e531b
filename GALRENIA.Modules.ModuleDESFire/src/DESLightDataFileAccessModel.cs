/*
 * Backs a DESFire Light data-file screen with bindable properties and four commands: read data,
 * write data, get a TMI, and calculate a TMV. Each command queues work on the model's Dispatcher.
 * That work converts the hex text properties to bytes, packs them into a DesData argument map
 * under fixed key names, and passes the map to the provider's ExecuteDESFireCommand under a
 * command name. Any result comes back as hex text in a bound property. Key choice for the TMV
 * comes from hardware key number and version selections, or from a software key. The software key
 * is read from a clone of the presenter model's key store, and that clone is refreshed whenever
 * the presenter's store reports a change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// DES File Access Model
    /// </summary>

    #region Classes
    public class DESLightDataFileAccessModel : BaseModel, IDESLightDataFileAccessModel
    {
        #region Constructor
        /// <summary>
        /// Constructor of DESLightDataFileAccessModel
        /// </summary>
        /// <param name="container">IUnityContainer</param>
        /// <param name="eventAggregator">IEventAggregator</param>
        public DESLightDataFileAccessModel(IUnityContainer container, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator)
            : base(" Data File Access ", container)
        {
            // The provider is resolved by the name "Provider" and carries every card command
            // issued here. The First() calls below throw if the shared key number or version lists
            // are empty.
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");

            // "1F" becomes the default selection. Offset and length start as six hex digits, which
            // convert to three bytes each.
            m_DataFileAccessFileID = new ObservableCollection<string> { "1F", "00", "04" };
            m_SelectedDataFileAccessFileID = m_DataFileAccessFileID.First<string>();

            m_SelectedFileCmdDataCommType = StaticViewModel.Instance.FileCmdDataCommType.First<string>();

            m_DataFileAccessOffset = "000000";
            m_DataFileAccessLength = "000000";

            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
        }

        #endregion
        #region Declarations
        private IUnityContainer m_container;
        private IProvider m_provider;



        /// <summary>
        /// Backing value for CurrentKeyType; its getter can overwrite it from the profile's SAM
        /// reader flag.
        /// </summary>
        private int m_currentKeyType;

        /// <summary>
        /// Receives a display name for the key type found in a SAM key entry. It keeps its old text
        /// when the type has no case in GetKeyEntryDetails.
        /// </summary>
        private string m_SelectedHwKey;
        private readonly ISamDao m_SAMService;

        /// <summary>
        /// Key number and version sent as TMACRamKeyNo and TMACRamKeyVer in the TMV calculation.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;

        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// Under these defaults the software store is selected, so the TMV command takes its key
        /// from SelectedKey unless SWKeyStore is cleared.
        /// </summary>
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        private bool? m_TMACHWKeyStore = true;
        private bool? m_TMACSWKeyStore = false;
        private bool? m_Sam = false;
        private readonly Microsoft.Practices.Composite.Events.IEventAggregator m_eventAggregator;
        /// <summary>
        /// A clone of the presenter model's software key store, made lazily by KeyStoreModel and
        /// replaced whenever that store changes.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Created once, on first access to KeyStoreModel, so the change handler is registered a
        /// single time.
        /// </summary>
        private GALRENIA.Modules.ControlsAndUtilities.Utilities.PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        private string m_SelectedDataFileAccessFileID = "";
        private ObservableCollection<string> m_DataFileAccessFileID;

        private string m_SelectedFileCmdDataCommType = "";

        private string m_DataFileAccessOffset = "";
        private string m_DataFileAccessLength = "";
        private string m_DataFileAccessData = "";

        private string m_TMACCounter = "";
        private string m_TMACValue = "";
        private string m_TMIValue = "";
        private string m_DataFilDiversificationVal = "";
        private string m_TMACCounterUti = "";
        private string m_TMACInput = "";
        private string m_UIDValue = "";
        private string m_TMVValue = "";

        private ICommand m_Cmd_DESLightGetTMI;
        private ICommand m_Cmd_DESLightCalculateTMV;


        private ICommand m_Cmd_DESLightReadData;

        private ICommand m_Cmd_DESLightWriteData;


        private bool? m_IsDivChkd = false;
        /// <summary>
        /// Guards only adding and removing KeyStoreChanged handlers; raising the event does not
        /// take this lock.
        /// </summary>
        private readonly object m_eventLock = new object();
        /// <summary>
        /// Backing delegate for the KeyStoreChanged event, which has custom accessors.
        /// </summary>
        EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        #endregion

        #region Commands

        /// <summary>
        /// Each command is built on first access and cached, so bindings get the same instance. All
        /// four share CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_DESLightReadData
        {
            get
            {
                return m_Cmd_DESLightReadData ??
                       (m_Cmd_DESLightReadData = new RelayCommand(ExecuteDESLightReadData, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightWriteData
        {
            get
            {
                return m_Cmd_DESLightWriteData ??
                       (m_Cmd_DESLightWriteData = new RelayCommand(ExecuteDESLightWriteData, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightGetTMI
        {
            get
            {
                return m_Cmd_DESLightGetTMI ??
                       (m_Cmd_DESLightGetTMI = new RelayCommand(ExecuteDESLightGetTMICommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightCalculateTMV
        {
            get
            {
                return m_Cmd_DESLightCalculateTMV ??
                       (m_Cmd_DESLightCalculateTMV = new RelayCommand(ExecuteDESLightCalculateTMVCommand,
                                                                      CanExecuteCommand));
            }
        }

        #endregion
        #region overridden
        /// <summary>
        /// This function will be overridden in this class. There is no need to execute any operation when the module is completely loaded.
        /// </summary>
        public override void Execute()
        {

        }
        #endregion


        #region Properties

        public int CurrentKeyType
        {
            get
            {
                // A flag value of 1 forces the SAM AV2 type on every read, until the setter resets
                // the flag.
                if (ProfileManager.ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = (int)KeyType.SAMAV2Type;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                // The setter clears the flag after storing the choice, so later reads return this
                // value instead of forcing SAM AV2.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileManager.ProfileModel.SamReaderFlag = 0;

                KeyStore_TypeSelection(value);

            }
        }

        /// <summary>
        /// Sets m_SelectedHwKey from the SAM key entry of the selected key number, but only when
        /// the SAM option is on and the current key type is SAM AV2. Reading CurrentKeyType here
        /// can itself force the type to SAM AV2.
        /// </summary>
        public void GetKeyEntryDetails()
        {

            if (m_Sam == true && CurrentKeyType == (int)KeyType.SAMAV2Type)
            {
                // Stays 0 when the SAM query is not made or fails, and the switch then maps 0 like
                // any other value.
                int KeyType_T = 0;
                SamData samData = new SamData();
                // The key entry is queried only in AV2 mode; otherwise samData stays the fresh
                // instance built above.
                if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    // The argument value sits at index 0 and its expected type at index 1, the
                    // same layout every argument map in this class uses.
                    samData.ArgumentMap.Add("KeyNo", new List<dynamic> { SelectedKeyNumber.Value, typeof(Byte) });

                    samData = m_SAMService.Cmd_SAM_GetKeyEntry(samData);

                    if (samData != null && samData.Status == StatusCode.Success)
                    {
                        // Only the keyType of the entry's settings is kept, as a byte, for the
                        // switch below.
                        var samKeyEntry = (KeyEntry)(samData.ArgumentMap["KeyEntry"][0]);
                        KeyType_T = (byte)samKeyEntry.SET.keyType;

                    }
                }

                // Checked again outside the AV2 block, because samData may be the fresh instance
                // rather than a query result.
                if (samData != null && (samData.Status == StatusCode.Success))
                {
                    // Key types with no case leave m_SelectedHwKey unchanged.
                    switch ((KeyType)KeyType_T)
                    {
                        case KeyType.Tdea:
                            m_SelectedHwKey = "TDEA - DESFire";
                            break;
                        case KeyType.TdeaIso:
                            m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                            break;
                        case KeyType.MifareAes128:
                            m_SelectedHwKey = "MIFARE";
                            break;
                        case KeyType.TdeaIso3Key:
                            m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                            break;
                        case KeyType.Aes128:
                            m_SelectedHwKey = "AES 128";
                            break;
                        case KeyType.Aes192:
                            m_SelectedHwKey = "AES 192";
                            break;
                        case KeyType.TdeaCrc32:
                            m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                            break;
                        case KeyType.Aes256:
                            m_SelectedHwKey = "AES 256";
                            break;
                        case KeyType.Desfire_EV2_Lrp:
                            m_SelectedHwKey = "AES128 LRP";
                            break;
                    }

                }
            }

        }

        public bool? HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        public bool? SWKeyStore
        {
            get { return m_SWKeyStore; }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        public void KeyStore_TypeSelection(int KeyType)
        {
        }
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                // Stored before GetKeyEntryDetails runs, because that method reads
                // SelectedKeyNumber.Value to choose the SAM entry.
                m_SelectedKeyNumber = value;
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }



        /// <summary>
        /// Each read resolves the presenter model from the container. The clone and the observer
        /// are created only on the first read. A set replaces the clone and sends no notification.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var swModel = m_container.Resolve<ModuleDESFirePresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    // The model works on a clone, so it does not read the presenter's store
                    // directly. KeyStoreItemChanged replaces the clone whenever the store changes.
                    m_KeyStoreModel = swModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // Watches the presenter's original store, not the clone, for KeyStoreChanged
                    // notifications.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(swModel.KeyStoreSwModel)
                                 .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            set
            {
                m_KeyStoreModel = value;
            }
        }
        /// <summary>
        /// Replaces the local clone with a fresh clone of the presenter's store. It then raises
        /// KeyStoreChanged with that new clone, so subscribers see the same container this model
        /// now uses.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var swModel = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = swModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // raise the KeyStore Change Event, passing in our reference to the container
            var handler = m_KeyStoreChanged;
            // The delegate was copied to a local first, so a handler removed on another thread
            // between the check and the call cannot cause a null call.
            if (handler != null) handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));

        }
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                var lockTaken = false;
                var eventLock = m_eventLock;
                try
                {
                    // lockTaken is set only once the monitor is really entered, so the finally
                    // block exits it only in that case.
                    System.Threading.Monitor.Enter(eventLock, ref lockTaken);
                    m_KeyStoreChanged += value;
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(eventLock);
                }
            }
            remove
            {
                var lockTaken = false;
                var eventLock = m_eventLock;
                try
                {
                    System.Threading.Monitor.Enter(eventLock, ref lockTaken);
                    m_KeyStoreChanged -= value;
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(eventLock);
                }
            }
        }

        /// <summary>
        /// Each read recomputes the key by asking the stored key to look up the selection against
        /// the deserialized key and the current KeyStoreModel clone. Reading it therefore also
        /// triggers KeyStoreModel's lazy setup.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                m_SelectedKey = m_SelectedKey.GetSelectedKey(m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        public ObservableCollection<string> DataFileAccessFileID
        {
            get { return m_DataFileAccessFileID; }
            set { m_DataFileAccessFileID = value; Notify("DataFileAccessFileID"); }
        }

        public string SelectedDataFileAccessFileID
        {
            get { return m_SelectedDataFileAccessFileID; }
            set { m_SelectedDataFileAccessFileID = value; Notify("SelectedDataFileAccessFileID"); }
        }

        public string SelectedFileCmdDataCommType
        {
            get { return m_SelectedFileCmdDataCommType; }
            set { m_SelectedFileCmdDataCommType = value; Notify("SelectedFileCmdDataCommType"); }
        }

        public string DataFileAccessOffset
        {
            get { return m_DataFileAccessOffset; }
            set { m_DataFileAccessOffset = value; Notify("DataFileAccessOffset"); }
        }

        public string DataFileAccessLength
        {
            get { return m_DataFileAccessLength; }
            set { m_DataFileAccessLength = value; Notify("DataFileAccessLength"); }
        }

        public string DataFileAccessData
        {
            get { return m_DataFileAccessData; }
            set { m_DataFileAccessData = value; Notify("DataFileAccessData"); }
        }



        public bool? IsDivChkd
        {
            get { return m_IsDivChkd; }
            set { m_IsDivChkd = value; Notify("IsDivChkd"); }
        }

        public string TMACCounter
        {
            get { return m_TMACCounter; }
            set { m_TMACCounter = value; Notify("TMACCounter"); }
        }

        public string TMACValue
        {
            get { return m_TMACValue; }
            set { m_TMACValue = value; Notify("TMACValue"); }
        }

        public string TMIValue
        {
            get { return m_TMIValue; }
            set { m_TMIValue = value; Notify("TMIValue"); }
        }

        public string DataFilDiversificationVal
        {
            get { return m_DataFilDiversificationVal; }
            set { m_DataFilDiversificationVal = value; Notify("DataFilDiversificationVal"); }
        }

        public string TMACCounterUti
        {
            get { return m_TMACCounterUti; }
            set { m_TMACCounterUti = value; Notify("TMACCounterUti"); }
        }

        public string TMACInput
        {
            get { return m_TMACInput; }
            set { m_TMACInput = value; Notify("TMACInput"); }
        }

        public string UIDValue
        {
            get { return m_UIDValue; }
            set { m_UIDValue = value; Notify("UIDValue"); }
        }

        public string TMVValue
        {
            get { return m_TMVValue; }
            set { m_TMVValue = value; Notify("TMVValue"); }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            get { return m_SelectedTMACRamKeyNumber; }
            set { m_SelectedTMACRamKeyNumber = value; Notify("SelectedTMACRamKeyNumber"); }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
        {
            get { return m_SelectedTMACRamKeyVersion; }
            set { m_SelectedTMACRamKeyVersion = value; Notify("SelectedTMACRamKeyVersion"); }
        }


        public bool? TMACHWKeyStore
        {
            get { return m_TMACHWKeyStore; }
            set
            {
                m_TMACHWKeyStore = value;
                Notify("TMACHWKeyStore");
            }
        }

        public bool? TMACSWKeyStore
        {
            get { return m_TMACSWKeyStore; }
            set
            {
                m_TMACSWKeyStore = value;
                Notify("TMACSWKeyStore");
            }
        }
        #endregion
        #region Functions

        /// <summary>
        /// Whether all four commands are enabled depends only on the provider; no state of this
        /// model affects it.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }


        /// <summary>
        /// Reads a data file, possibly over several frames, and shows the joined bytes as hex in
        /// DataFileAccessData.
        /// </summary>
        private void ExecuteDESLightReadData(object arg)
        {
            // The delegate runs later on the dispatcher thread at Normal priority, so Execute
            // returns before the card exchange and the property updates happen on that thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
             {
                 var desFireData = new DesData();

                 // The file ID text is converted to one byte; the default "1F" gives 0x1F.
                 var fileid = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.AsHexWithSpacingHex_On);
                 byte commMode = 0;

                 // Exact, case-sensitive string comparison; any text that matches none of the
                 // three falls back to plain mode.
                 if (SelectedFileCmdDataCommType == "Plain")
                 {
                     commMode = (byte)CommModeEnums.DesFirePlain;
                 }
                 else if (SelectedFileCmdDataCommType == "Plain + Maced")
                 {
                     commMode = (byte)CommModeEnums.DesFirePlainMaced;
                 }
                 else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                 {
                     commMode = (byte)CommModeEnums.DesFireFullEnc;
                 }
                 else
                 {
                     commMode = (byte)CommModeEnums.DesFirePlain;
                 }

                 byte byte_ISOOpt = 0x01;

                 // Offset and length go to the provider as converted byte arrays. The default
                 // "000000" gives three bytes.
                 byte[] byte_Offset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.AsHexWithSpacingHex_On);
                 byte[] byte_Length = HexStringConverter.StringToByteArray(DataFileAccessLength, MaskType.AsHexWithSpacingHex_On);

                 desFireData.ArgumentMap.Add("CommMode", new List<dynamic> { commMode, typeof(byte) });
                 desFireData.ArgumentMap.Add("FileID", new List<dynamic> { fileid, typeof(byte) });
                 desFireData.ArgumentMap.Add("ISOOpt", new List<dynamic> { byte_ISOOpt, typeof(byte) });
                 desFireData.ArgumentMap.Add("Offset", new List<dynamic> { byte_Offset, typeof(byte[]) });
                 desFireData.ArgumentMap.Add("Length", new List<dynamic> { byte_Length, typeof(byte[]) });

                 // A one-byte placeholder; the first frame replaces it rather than appending to
                 // it.
                 byte[] temRxData = new byte[1];
                 bool firstFrame = false;
                 DesData outData;
                 // Runs at least once, and keeps calling while the provider returns status 0x71.
                 do
                 {
                     outData = m_provider.ExecuteDESFireCommand("DESLightReadData", desFireData);
                     // Statuses 0 and 0x71 both count as success for gathering data. The single |
                     // evaluates both comparisons but gives the same result as ||.
                     if ((outData.Status == 0 | outData.Status == 0x71) && (outData.ArgumentMap["RxData"][0]) != null)
                     {
                         // The returned array is cloned before it is copied into the result.
                         var byte_RxData = (byte[]) (outData.ArgumentMap["RxData"][0] as byte[]).Clone();
                         if (!firstFrame)
                         {
                             // The first frame replaces the one-byte placeholder, so the result
                             // does not begin with a stray zero byte. If no frame ever comes back
                             // with data, an empty result is shown instead.
                             Array.Resize<byte>(ref temRxData, byte_RxData.Length);
                             firstFrame = true;
                             Array.Copy(byte_RxData, 0, temRxData, 0, byte_RxData.Length);
                         }
                         else
                         {
                             // Appends at the current end. For example, a 4-byte first frame and a
                             // 3-byte second frame give 7 bytes, with the second frame written at
                             // index 4.
                             int startPos = temRxData.Length;
                             Array.Resize<byte>(ref temRxData, temRxData.Length + byte_RxData.Length);
                             Array.Copy(byte_RxData, 0, temRxData, startPos, byte_RxData.Length);
                         }
                         // The key is removed first so that CommMode can be added again with the
                         // read-more flag ORed in. Later calls keep that flag.
                         desFireData.ArgumentMap.Remove("CommMode");
                         commMode |= (byte)CommModeEnums.DesFireReadMore;
                         desFireData.ArgumentMap.Add("CommMode", new List<dynamic> { commMode, typeof(byte) });
                     }
                 } while (outData.Status == 0x71);
                 // Formats the gathered bytes as hex using the same mask as the input conversions.
                 var dd = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(temRxData, MaskType.AsHexWithSpacingHex_On);
                 dd = dd.Substring(0);
                 DataFileAccessData = firstFrame ? dd : "";   
             }));
        }

        /// <summary>
        /// Writes DataFileAccessData to the selected file at DataFileAccessOffset. The length sent
        /// is worked out from the data text, not taken from DataFileAccessLength. No result is
        /// shown.
        /// </summary>
        private void ExecuteDESLightWriteData(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
             {
                 var desFireData = new DesData();

                 var fileid = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.AsHexWithSpacingHex_On);
                 byte commMode = 0;

                 if (SelectedFileCmdDataCommType == "Plain")
                 {
                     commMode = (byte)CommModeEnums.DesFirePlain;
                 }
                 else if (SelectedFileCmdDataCommType == "Plain + Maced")
                 {
                     commMode = (byte)CommModeEnums.DesFirePlainMaced;
                 }
                 else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                 {
                     commMode = (byte)CommModeEnums.DesFireFullEnc;
                 }
                 else
                 {
                     commMode = (byte)CommModeEnums.DesFirePlain;
                 }

                 byte byte_ISOOpt = 0x01;

                 // Unlike the read, no Length from the user is added here; it is computed from the
                 // data below.
                 byte[] byte_Offset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.AsHexWithSpacingHex_On);

                 desFireData.ArgumentMap.Add("CommMode", new List<dynamic> { commMode, typeof(byte) });
                 desFireData.ArgumentMap.Add("FileID", new List<dynamic> { fileid, typeof(byte) });
                 desFireData.ArgumentMap.Add("ISOOpt", new List<dynamic> { byte_ISOOpt, typeof(byte) });
                 desFireData.ArgumentMap.Add("Offset", new List<dynamic> { byte_Offset, typeof(byte[]) });

                 // Stays empty, with a length of 0, when DataFileAccessData is null.
                 string stringToProcess = "";
                 int writeDataLen = 0;
                 if (DataFileAccessData != null)
                 {
                     stringToProcess = stringToProcess.Insert(0, DataFileAccessData);
                     // Only hex digits are counted, so spaces and other separators in the text do
                     // not add to the length.
                     int hexDigitCount = DataFileAccessData.Count(Uri.IsHexDigit);
                     // An odd digit count is rounded up to whole bytes. For example, "0A 1B 2" has
                     // 5 hex digits, so (5 + 1) / 2 gives 3 bytes.
                     if (hexDigitCount % 2 == 0)
                     {
                         writeDataLen = (hexDigitCount / 2);
                     }
                     else
                     {
                         writeDataLen = ((hexDigitCount + 1) / 2);
                     }

                 }
                 // The length goes into three bytes, least significant first. For example, 300
                 // (0x12C) gives 2C 01 00; any bits above 24 are dropped.
                 byte[] byte_writeDataLen = new byte[3];
                 byte_writeDataLen[0] = (byte)((((UInt32)(writeDataLen)) >> 0) & 0xFF);
                 byte_writeDataLen[1] = (byte)((((UInt32)(writeDataLen)) >> 8) & 0xFF);
                 byte_writeDataLen[2] = (byte)((((UInt32)(writeDataLen)) >> 16) & 0xFF);

                 desFireData.ArgumentMap.Add("Length", new List<dynamic> { byte_writeDataLen, typeof(byte[]) });

                 // The byte count sent as Length comes from the digit count, while these bytes
                 // come from the converter; the two agree only as far as the converter's parsing
                 // matches that count.
                 byte[] bytes = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(stringToProcess, MaskType.AsHexWithSpacingHex_On);

                 desFireData.ArgumentMap.Add("WriteDataBytes", new List<dynamic> { bytes, typeof(byte[]) });




                 // The returned status and data are not read, so nothing on screen changes after a
                 // write.
                 var outData = m_provider.ExecuteDESFireCommand("DESLightWriteData", desFireData);
             }));
        }

        //Get TMI for TMAC Calculation
        private void ExecuteDESLightGetTMICommand(object arg)
        {
            // Sends the GetTMI command with an empty argument map and shows the returned TMI bytes
            // as hex in TMIValue.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
             {
                 var desFireData = new DesData();

                 var outData = m_provider.ExecuteDESFireCommand("DESLightGetTMI", desFireData);
                 // TMIValue is updated only on status 0 with a non-null TMI entry; otherwise it
                 // keeps its previous text.
                 if ((outData.Status == 0) && (outData.ArgumentMap["TMI"][0]) != null)
                 {
                     var byte_tmi = (byte[])(outData.ArgumentMap["TMI"][0] as byte[]).Clone();
                     TMIValue = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(byte_tmi, MaskType.AsHexWithSpacingHex_On);
                 }
             }));
        }


        /// <summary>
        /// Builds the TMV calculation request. Hardware key selections and the hex inputs are taken
        /// from bound properties, and the software key fields are filled in when the software store
        /// is chosen. A returned TMV is shown as hex.
        /// </summary>
        private void ExecuteDESLightCalculateTMVCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
             {
                 // These values are read when the dispatcher runs the delegate, not when the
                 // command was invoked.
                 var keyNumber = SelectedKeyNumber.Value;
                 var keyVersion = SelectedKeyVersion.Value;
                 var hwKeyNumber = SelectedTMACRamKeyNumber.Value;
                 var hwKeyVersion = SelectedTMACRamKeyVersion.Value;

                 // Without the software store, SWKey is sent as null and KeyType as "AES 128".
                 byte[] byte_Key = null;
                 string KeyType = "AES 128";


                 //1. SW Key
                 if ((SWKeyStore == true) && (SWKeyStore != null))
                 {
                     // With the software store on, the key number, version, key bytes and key type
                     // all come from SelectedKey, replacing the hardware selections read above.
                     keyNumber = SelectedKey.KeyNr;
                     byte_Key = SelectedKey.SelectedKey.Clone() as byte[];
                     KeyType = SelectedKey.KeyType;
                     keyVersion = SelectedKey.SelectedKeyVersion;
                 }


                 byte mode = 0xFF;

                 var desFireData = new DesData();

                 desFireData.ArgumentMap.Add("Option", new List<dynamic> { mode, typeof(byte) });
                 // Sent as the nullable property value itself, even though the type listed for it
                 // is bool.
                 desFireData.ArgumentMap.Add("UseSWKeyStore", new List<dynamic> { SWKeyStore, typeof(bool) });
                 desFireData.ArgumentMap.Add("TMACKeyNo", new List<dynamic> { keyNumber, typeof(byte) });
                 desFireData.ArgumentMap.Add("TMACKeyVer", new List<dynamic> { keyVersion, typeof(byte) });
                 desFireData.ArgumentMap.Add("SWKey", new List<dynamic> { byte_Key, typeof(byte[]) });
                 desFireData.ArgumentMap.Add("KeyType", new List<dynamic> { KeyType, typeof(String) });
                 // The TMAC RAM key number and version are always sent, whichever store is chosen.
                 desFireData.ArgumentMap.Add("TMACRamKeyNo", new List<dynamic> { hwKeyNumber, typeof(byte) });
                 desFireData.ArgumentMap.Add("TMACRamKeyVer", new List<dynamic> { hwKeyVersion, typeof(byte) });
                 // Each hex text property maps to a differently named argument: the
                 // diversification value to DivInput, TMACCounterUti to TMC, UIDValue to UID, and
                 // TMACInput to TMI.
                 desFireData.ArgumentMap.Add("DivInput", new List<dynamic> { HexStringConverter.StringToByteArray(DataFilDiversificationVal, MaskType.AsHexWithSpacingHex_On), typeof(byte[]) });
                 desFireData.ArgumentMap.Add("TMC", new List<dynamic> { HexStringConverter.StringToByteArray(TMACCounterUti, MaskType.AsHexWithSpacingHex_On), typeof(byte[]) });
                 desFireData.ArgumentMap.Add("UID", new List<dynamic> { HexStringConverter.StringToByteArray(UIDValue, MaskType.AsHexWithSpacingHex_On), typeof(byte[]) });
                 desFireData.ArgumentMap.Add("TMI", new List<dynamic> { HexStringConverter.StringToByteArray(TMACInput, MaskType.AsHexWithSpacingHex_On), typeof(byte[]) });

                 var outData = m_provider.ExecuteDESFireCommand("DESLightCalculateTMV", desFireData);
                 // TMVValue is left unchanged unless the status is 0 and a TMV is returned.
                 if ((outData.Status == 0) && (outData.ArgumentMap["TMV"][0]) != null)
                 {
                     var byte_tmv = (byte[])(outData.ArgumentMap["TMV"][0] as byte[]).Clone();
                     TMVValue = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.ByteArrayToString2(byte_tmv, MaskType.AsHexWithSpacingHex_On);
                 }
             }));
        }

        #endregion

        #region Serialize and Deserialize
        /// <summary>
        /// Both overrides are empty, so no field of this model is written to or read from the
        /// stream.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {

        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {

        }
        #endregion

        #region Class KeyStoreChangedEventArgs
        /// <summary>
        /// Carries the key store container passed to it, so handlers get the clone that
        /// KeyStoreItemChanged just installed.
        /// </summary>
        public class KeyStoreChangedEventArgs : EventArgs
        {
            readonly KeyStoreSwModelContainer m_container;

            public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
            {
                m_container = container;
            }

            public KeyStoreSwModelContainer KeyStoreContainer
            {
                get { return m_container; }
            }
        }
        #endregion
    }
    #endregion
}
