/*
 * Collects record-file parameters typed into the UI as hex strings, packs them into DesData
 * argument maps and hands them to the resolved provider, which reads, writes, updates or clears
 * records, fetches a TMI or calculates a TMV. All six commands are created on first access and
 * share one enable check that defers to the provider. Each command body is queued onto the
 * dispatcher, and only reads shared property values when it runs. The read loops while the
 * provider returns status 113, joins the returned chunks, and splits the hex text into lines by
 * record size. Key selection comes either from hardware key-number combos or from a software key
 * store clone, which an observer refreshes whenever the presenter's store changes.
 */
using System;

namespace GALRENIA.Modules.ModuleDESFire {
    using ActionService;
    using KeyStore;
    using Microsoft.Practices.Composite.Events;
    using Resources;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Fasterflect;
    using Microsoft.Practices.Unity;
    using BraviNor;
    using static BraviNor.Hal.SamAV2;
    using GALRENIA.Log;
    using ControlsAndUtilities.Utilities;

    /// <summary>
    /// View model for the record file access tab; it exposes bindable properties through
    /// BaseModel.Notify and key store change events through the custom KeyStoreChanged accessor.
    /// </summary>
    public class DESLightRecordFileAccessModel : BaseModel, IDESLightRecordFileAccessModel
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Resolved once in the constructor under the name "Provider"; every command and the enable
        /// check go through it.
        /// </summary>
        private IProvider m_provider;
        /// <summary>
        /// Read and written through CurrentKeyType, whose getter can overwrite it with 1 when the
        /// profile's SAM reader flag is set.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// Nullable radio-button state; the software key store starts selected, and
        /// ExecuteDESLightCalculateTMV takes its key material from SelectedKey only while
        /// SWKeyStore is true.
        /// </summary>
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        /// <summary>
        /// GetKeyEntryDetails queries the SAM only while this is true and CurrentKeyType is 1.
        /// </summary>
        private bool? m_Sam = false;
        /// <summary>
        /// Receives the key type name resolved by GetKeyEntryDetails from the SAM key entry.
        /// </summary>
        private string m_SelectedHwKey;
        private readonly ISamDao m_SAMService;
        /// <summary>
        /// Hardware key number and version as display/value pairs; the byte Value is what goes into
        /// the TMV command when the software store is off.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        /// <summary>
        /// RAM key number and version for the TMV calculation, sent as TMACRamKeyNo and
        /// TMACRamKeyVer whichever key store is chosen.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;

        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Private clone of the presenter's key store container; it is rebuilt on every store
        /// change, so edits here do not reach the shared store.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Created once on first KeyStoreModel read; it watches the presenter's original container,
        /// not the clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Passed with m_SelectedKey to KeyStoreHelpers.GetSelectedKey whenever SelectedKey is
        /// read.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private System.EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private ObservableCollection<string> m_RecordFileAccessFileID;
        /// <summary>
        /// Hex text bound to the UI; each command converts these strings to bytes with
        /// HexStringConverter only when it runs.
        /// </summary>
        private string m_SelectedRecordFileAccessFileID = "";
        private string m_SelectedFileCmdRecordCommType = "";
        private string m_RecordFileAccessOffset = "";
        private string m_RecordFileNoofRecords = "";
        private string m_RecordNo = "";
        private string m_RecordFileLength = "";
        private string m_RecFileAccessData = "";
        /// <summary>
        /// Nullable check-box states bound to the UI.
        /// </summary>
        private bool? m_IsReturnTMACChkd = false;
        private string m_TMACCounter = "";
        private string m_TMACValue = "";
        /// <summary>
        /// Choice list for the transaction MAC reader ID, filled in the constructor with two
        /// 32-hex-digit (16-byte) entries.
        /// </summary>
        private ObservableCollection<string> m_TransactionMACReaderID;
        private string m_SelectedTransactionMACReaderID = "";
        private string m_TMIValue = "";
        private string m_DataFilDiversificationVal = "";
        private string m_TMACCounterUti = "";
        private string m_TMACInput = "";
        private string m_UIDValue = "";
        private string m_TMVValue = "";
        private bool? m_IsDivChkd = false;

        /// <summary>
        /// Fields are set directly instead of through the property setters, so no change
        /// notifications are raised and GetKeyEntryDetails does not run during construction.
        /// </summary>
        public DESLightRecordFileAccessModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Record File Access ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Named resolution; construction depends on a provider being registered under
            // "Provider" in the container.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Load FileID, Communication combo data
            m_RecordFileAccessFileID = new ObservableCollection<string>();
            // Only file ID "01" is offered, so a fresh model targets that file.
            m_RecordFileAccessFileID.Add("01");
            m_SelectedRecordFileAccessFileID = m_RecordFileAccessFileID.First();

            // Starts with the first communication mode from the shared static list; the command
            // bodies compare the selected text with "Plain", "Plain + Maced" and "Fully
            // Encipherd".
            m_SelectedFileCmdRecordCommType = StaticViewModel.Instance.FileCmdDataCommType.First();

            // Three-byte fields default to six zero hex digits; the read uses the first converted
            // byte of RecordFileLength as the line width for display.
            m_RecordFileAccessOffset = "000000";
            m_RecordFileNoofRecords = "000000";
            m_RecordFileLength = "000000";
            m_RecordNo = "000000";

            m_TransactionMACReaderID = new ObservableCollection<string>();
            // Two selectable reader IDs, the all-zero and all-F 16-byte values; the first is
            // preselected.
            m_TransactionMACReaderID.Add("00000000000000000000000000000000");
            m_TransactionMACReaderID.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();

            // Preselects the first hardware key number and version from the global lists;
            // Enumerable.First throws if either list is empty.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            // RAM key defaults come from separate global lists, which are likewise required to be
            // non-empty.
            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();


        }

        #region ICommand
        /// <summary>
        /// Command fires up when user selects the Read Record in Record File Access tab
        /// This reads records from the SelectedRecordFileAccessFileID
        /// </summary>
        public ICommand Cmd_DESLightReadRecord
        {
            // Created on first access and cached, so bindings reuse one RelayCommand; every
            // command here uses CanExecuteCommand as its enable check.
            get { return m_Cmd_DESLightReadRecord ?? (m_Cmd_DESLightReadRecord = new RelayCommand(ExecuteDESLightReadRecord, CanExecuteCommand)); }
        }
        private RelayCommand m_Cmd_DESLightReadRecord;

        /// <summary>
        /// Command fires up when user selects the Write Record in Record File Access tab
        /// This writes a record to the SelectedRecordFileAccessFileID
        /// </summary>
        public ICommand Cmd_DESLightWriteRecord
        {
            get { return m_Cmd_DESLightWriteRecord ?? (m_Cmd_DESLightWriteRecord = new RelayCommand(ExecuteDESLightWriteRecord, CanExecuteCommand)); }
        }
        private RelayCommand m_Cmd_DESLightWriteRecord;


        /// <summary>
        /// Command fires up when user selects the Update Record in Record File Access tab
        /// This updates a record of the SelectedRecordFileAccessFileID
        /// </summary>
        public ICommand Cmd_DESLightUpdateRecord
        {
            get { return m_Cmd_DESLightUpdateRecord ?? (m_Cmd_DESLightUpdateRecord = new RelayCommand(ExecuteDESLightUpdateRecord, CanExecuteCommand)); }
        }
        private RelayCommand m_Cmd_DESLightUpdateRecord;
        /// <summary>
        /// Command fires up when user selects the ClearRecordFile in Record File Access tab
        /// This clears the records of the SelectedRecordFileAccessFileID
        /// </summary>
        public ICommand Cmd_DESLightClearRecord
        {
            get { return m_Cmd_DESLightClearRecord ?? (m_Cmd_DESLightClearRecord = new RelayCommand(ExecuteDESLightClearRecord, CanExecuteCommand)); }
        }
        private RelayCommand m_Cmd_DESLightClearRecord;

        /// <summary>
        /// Reads the current TMI from the card and shows it in TMIValue.
        /// </summary>
        public ICommand Cmd_DESLightGetTMI
        {
            get { return m_Cmd_DESLightGetTMI ?? (m_Cmd_DESLightGetTMI = new RelayCommand(ExecuteDESLightGetTMI, CanExecuteCommand)); }
        }
        private RelayCommand m_Cmd_DESLightGetTMI;

        /// <summary>
        /// Command fires up when user selects Calculate TMV in Record File Access tab
        /// This Calculates TMV of Encipher Data Block
        /// </summary>
        public ICommand Cmd_DESLightCalculateTMV
        {
            get { return m_Cmd_DESLightCalculateTMV ?? (m_Cmd_DESLightCalculateTMV = new RelayCommand(ExecuteDESLightCalculateTMV, CanExecuteCommand)); }
        }
        private RelayCommand m_Cmd_DESLightCalculateTMV;

        #endregion

        /// <summary>
        /// Executes the current operation user selected from the UI
        /// </summary>
        public override void Execute() { }

        /// <summary>
        /// Plain bindable property with no side effects beyond the notification;
        /// ExecuteDESLightCalculateTMV reads it when the command runs.
        /// </summary>
        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            get { return m_SelectedTMACRamKeyNumber; }
            set
            {
                m_SelectedTMACRamKeyNumber = value;
                base.Notify("SelectedTMACRamKeyNumber");
            }
        }


        public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
        {
            get { return m_SelectedTMACRamKeyVersion; }
            set
            {
                m_SelectedTMACRamKeyVersion = value;
                base.Notify("SelectedTMACRamKeyVersion");
            }
        }

        /// <summary>
        /// When the user selects the Key Type from the UI, this calls the KeyStore_TypeSelection to 
        /// populate the key type accordingly in respective combo box.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // A SAM reader flag of 1 forces the key type to 1 on every read, whatever was
                // stored; the setter clears the flag, so the override lasts until the next
                // explicit set.
                if (ProfileManager.ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                // Reading this property is not free: each get also calls KeyStore_TypeSelection,
                // and GetKeyEntryDetails and the SelectedKeyNumber setter read it.
                KeyStore_TypeSelection(m_currentKeyType);

                return m_currentKeyType;
            }
            set
            {
                // Stores the value, notifies, then clears the profile's SAM reader flag so the
                // getter stops forcing 1 after an explicit user choice.
                m_currentKeyType = value;
                base.Notify("CurrentKeyType");
                /* Used to reset KeyEntry Bytes on SAM HW Key Type Selection */
                ProfileManager.ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }

        }

        /// <summary>
        /// Resolves the display name of the hardware key type for the selected key number by asking
        /// the SAM for the key entry; the result goes only into m_SelectedHwKey.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            int setKeyType = 0;
            SamData samdata;
            // Runs only when SAM mode is chosen and the key type is 1; reading CurrentKeyType here
            // can itself force the type to 1 through the profile flag.
            if ((m_Sam == true) && (CurrentKeyType == 1))
            {
                setKeyType = 0;
                samdata = new SamData();

                // Only in AV2 mode is the key entry fetched; otherwise samdata stays the fresh
                // SamData and setKeyType stays 0, so if its Status is 0 the name falls to the 0x00
                // case.
                if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    samdata.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                    samdata = m_SAMService.Cmd_SAM_GetKeyEntry(samdata);
                    if ((samdata != null) && (samdata.Status == 0))
                    {
                        // The key entry comes back as the first element under "KeyEntry", and its
                        // SET keyType is cast to an int for the switch.
                        var SetKeyEntry = (KeyEntry)samdata.ArgumentMap["KeyEntry"][0];
                        setKeyType = (int)SetKeyEntry.SET.keyType;
                    }
                }
                // Rechecked after the AV2 block because samdata may have been replaced by the SAM
                // service's result, which can be null or carry a nonzero status.
                if ((samdata != null) && (samdata.Status == 0))
                {
                    // Key type codes step by 0x08; for example 0x20 gives "AES 128". Any code not
                    // listed leaves m_SelectedHwKey unchanged.
                    switch ((int)setKeyType)
                    {
                        case 0x00:
                            m_SelectedHwKey = "TDEA - DESFire";
                            break;
                        case 0x08:
                            m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                            break;
                        case 0x10:
                            m_SelectedHwKey = "MIFARE";
                            break;
                        case 0x18:
                            m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                            break;
                        case 0x20:
                            m_SelectedHwKey = "AES 128";
                            break;
                        case 0x28:
                            m_SelectedHwKey = "AES 192";
                            break;
                        case 0x30:
                            m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                            break;
                        case 0x38:
                            m_SelectedHwKey = "AES 256";
                            break;
                        case 0x40:
                            m_SelectedHwKey = "AES128 LRP";
                            break;
                        default:
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Radio-button state with change notification only; picking a store does not reload any
        /// key data here.
        /// </summary>
        public bool? HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        /// <summary>
        /// When true, ExecuteDESLightCalculateTMV replaces the hardware key number, version, key
        /// bytes and type with those of SelectedKey, and sends this value as UseSWKeyStore.
        /// </summary>
        public bool? SWKeyStore
        {
            get
            {
                return m_SWKeyStore;
            }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }

        }

        public void KeyStore_TypeSelection(int KeyType)
        {

        }


        /// <summary>
        /// This property handles the SelectedKeyNumber selection from the combo box
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                // Stores the new key number first so GetKeyEntryDetails queries the SAM for the
                // new value, then reruns the type selection before notifying.
                m_SelectedKeyNumber = value;
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                base.Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// This property handles the SelectedKeyVersion selection from the combo box
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get
            {
                return m_SelectedKeyVersion;
            }
            set
            {
                m_SelectedKeyVersion = value;
                base.Notify("SelectedKeyVersion");
            }
        }



        #region KeyStore
        /// <summary>
        /// Gets the KeyStore data model and clones it
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, although it is only used to make
                // the first clone and to register the observer.
                var model = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // Cloned once, lazily; later updates come only through KeyStoreItemChanged.
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    // The observer watches the original container's KeyStoreChanged property, so
                    // edits made anywhere to the shared store trigger KeyStoreItemChanged here.
                    m_observer =
                        new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel).RegisterHandler(
                            n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set { m_KeyStoreModel = value; }
        }

        /// <summary>
        /// Handles the KeyStore change event
        /// </summary>
        /// <param name="container"></param>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var model = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Replaces the whole clone with a fresh copy of the presenter's store rather than
            // patching it, then reports the new clone to subscribers.
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // The delegate is copied to a local first so a subscriber removed on another thread
            // between the null check and the call cannot cause a null invocation.
            var handler = m_KeyStoreChanged;
            if (null != handler)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Explicit accessors guard subscription changes with m_eventLock; KeyStoreItemChanged
        /// raises the event with the freshly cloned container.
        /// </summary>
        public event System.EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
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

        /// <summary>
        /// Dedicated lock object used only by the KeyStoreChanged add and remove accessors.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Keystore event listener object
        /// </summary>
        public class KeyStoreChangedEventArgs : System.EventArgs
        {
            /// <summary>
            /// Holds the container passed at construction; subscribers get this clone, not the
            /// presenter's original.
            /// </summary>
            private readonly KeyStoreSwModelContainer m_container;

            public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
            {
                m_container = container;
            }

            public KeyStoreSwModelContainer KeyStoreContainer
            {
                get
                {
                    return m_container;
                }
            }

        }

        /// <summary>
        /// This returns the Key type that was selected by the user from the drop down list
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Recomputed on every read from the stored key, the deserialized key and the
                // current clone, so a value set through the setter may be replaced on the next
                // get; reading it also creates the clone and observer if needed.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }
        #endregion



        /// <summary>
        /// FileID selection from the combo box on the UI
        /// </summary>
        public ObservableCollection<string> RecordFileAccessFileID
        {
            get { return m_RecordFileAccessFileID; }
            set
            {
                m_RecordFileAccessFileID = value;
                Notify("RecordFileAccessFileID");
            }
        }

        /// <summary>
        /// Hex text of the target file; each command converts it to one byte with
        /// HexStringConverter.StringToByte when it runs.
        /// </summary>
        public string SelectedRecordFileAccessFileID
        {
            get { return m_SelectedRecordFileAccessFileID; }
            set
            {
                m_SelectedRecordFileAccessFileID = value;
                Notify("SelectedRecordFileAccessFileID");
            }
        }

        /// <summary>
        /// Communication Mode selection from the combo box on the UI
        /// </summary>
        public string SelectedFileCmdRecordCommType
        {
            get { return m_SelectedFileCmdRecordCommType; }
            set
            {
                m_SelectedFileCmdRecordCommType = value;
                Notify("SelectedFileCmdRecordCommType");
            }
        }

        /// <summary>
        /// Offset input from user in the user interface
        /// </summary>
        public string RecordFileAccessOffset
        {
            get { return m_RecordFileAccessOffset; }
            set
            {
                m_RecordFileAccessOffset = value;
                Notify("RecordFileAccessOffset");
            }
        }

        /// <summary>
        /// Number of Records is the input from user in the user interface
        /// </summary>
        public string RecordFileNoofRecords
        {
            get { return m_RecordFileNoofRecords; }
            set
            {
                m_RecordFileNoofRecords = value;
                Notify("RecordFileNoofRecords");
            }
        }

        /// <summary>
        /// Hex text for the record number; the read sends it as "RecordNo" and the update as
        /// "RecNo".
        /// </summary>
        public string RecordNo
        {
            get { return m_RecordNo; }
            set
            {
                m_RecordNo = value;
                Notify("RecordNo");
            }
        }

        /// <summary>
        /// Length input from user in the user interface
        /// </summary>
        public string RecordFileLength
        {
            get { return m_RecordFileLength; }
            set
            {
                m_RecordFileLength = value;
                Notify("RecordFileLength");
            }
        }

        /// <summary>
        /// Doubles as input and output: the write and update send it as data, and a successful read
        /// overwrites it with the hex of the records read, one record per line.
        /// </summary>
        public string RecFileAccessData
        {
            get { return m_RecFileAccessData; }
            set
            {
                m_RecFileAccessData = value;
                Notify("RecFileAccessData");
            }
        }

        /// <summary>
        /// Bound check-box states; no command here reads them.
        /// </summary>
        public bool? IsReturnTMACChkd
        {
            get { return m_IsReturnTMACChkd; }
            set
            {
                m_IsReturnTMACChkd = value;
                Notify("IsReturnTMACChkd");
            }
        }

        public bool? IsDivChkd
        {
            get { return m_IsDivChkd; }
            set
            {
                m_IsDivChkd = value;
                Notify("IsDivChkd");
            }
        }

        /// <summary>
        /// TMAC counter and value display properties bound to the UI.
        /// </summary>
        public string TMACCounter
        {
            get { return m_TMACCounter; }
            set
            {
                m_TMACCounter = value;
                Notify("TMACCounter");
            }
        }

        public string TMACValue
        {
            get { return m_TMACValue; }
            set
            {
                m_TMACValue = value;
                Notify("TMACValue");
            }
        }

        /// <summary>
        /// Choice list for the transaction MAC reader ID; the constructor fills it with two
        /// entries.
        /// </summary>
        public ObservableCollection<string> TransactionMACReaderID
        {
            get { return m_TransactionMACReaderID; }
            set
            {
                m_TransactionMACReaderID = value;
                Notify("TransactionMACReaderID");
            }
        }

        public string SelectedTransactionMACReaderID
        {
            get { return m_SelectedTransactionMACReaderID; }
            set
            {
                m_SelectedTransactionMACReaderID = value;
                Notify("SelectedTransactionMACReaderID");
            }
        }

        /// <summary>
        /// Filled by ExecuteDESLightGetTMI with the hex of the TMI returned by the card.
        /// </summary>
        public string TMIValue
        {
            get { return m_TMIValue; }
            set
            {
                m_TMIValue = value;
                Notify("TMIValue");
            }
        }
        /// <summary>
        /// Diversification input, TMAC counter, TMI input and UID for the TMV calculation; each is
        /// converted from hex and sent as DivInput, TMC, TMI and UID.
        /// </summary>
        public string DataFilDiversificationVal
        {
            get { return m_DataFilDiversificationVal; }
            set
            {
                m_DataFilDiversificationVal = value;
                Notify("DataFilDiversificationVal");
            }
        }

        public string TMACCounterUti
        {
            get { return m_TMACCounterUti; }
            set
            {
                m_TMACCounterUti = value;
                Notify("TMACCounterUti");
            }
        }

        public string TMACInput
        {
            get { return m_TMACInput; }
            set
            {
                m_TMACInput = value;
                Notify("TMACInput");
            }
        }

        public string UIDValue
        {
            get { return m_UIDValue; }
            set
            {
                m_UIDValue = value;
                Notify("UIDValue");
            }
        }

        /// <summary>
        /// Filled with the calculated TMV as hex only when the provider reports status 0.
        /// </summary>
        public string TMVValue
        {
            get { return m_TMVValue; }
            set
            {
                m_TMVValue = value;
                Notify("TMVValue");
            }
        }



        /// <summary>
        /// Logic to determine when the command should be enabled in the UI.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // Every command's enabled state depends only on the provider; none of the form inputs
            // affects it.
            return m_provider.CanExecuteDESFireLightCommand();
        }




        #region ExecuteMethods
        /// <summary>
        /// inputs from the UI such as record number, no of Records & record size are inserted in a container
        /// Based on the Communication type the respective communication mode byte is decided.
        /// once this is done, the provider is called with the input selection to execute the DESLightReadRecord command which 
        /// returns the result container with the output data which contains the Read Record output byte[]
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightReadRecord(object arg)
        {
            // Queued on the dispatcher at Normal priority, so the click returns at once and the
            // body runs later on the dispatcher thread, reading the property values current at
            // that moment.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                                () =>
                                                {
                                                    try
                                                    {
                                                        // All inputs are read from hex strings here; a
                                                        // conversion failure lands in the catch below and is
                                                        // only logged.
                                                        var command = new DesData();
                                                        byte _FileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.UnMasked);
                                                        byte Commtype = 0x00;
                                                        // (0x01 – with ISO escape format 
                                                        // 0x00 – without ISO escape format )
                                                        byte ISOopt = 0x01;

                                                        // Maps the mode text to the CommMode byte: "Plain"
                                                        // gives 0x00, "Plain + Maced" 0x10, "Fully
                                                        // Encipherd" 0x30, and any other text falls back to
                                                        // 0x00.
                                                        if (SelectedFileCmdRecordCommType == "Plain")
                                                        {
                                                            Commtype = 0x00;
                                                        }
                                                        else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                                                        {
                                                            Commtype = 0x10;
                                                        }
                                                        else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                                                        {
                                                            Commtype = 0x30;
                                                        }
                                                        else
                                                        {
                                                            Commtype = 0x00;
                                                        }
                                                        // The same command object is sent on every pass of
                                                        // the loop below, and only its CommMode entry
                                                        // changes between passes.
                                                        command.ArgumentMap.Add("CommMode", new List<object>() { Commtype, typeof(byte) });
                                                        command.ArgumentMap.Add("ISOOpt", new List<object>() { ISOopt, typeof(byte) });
                                                        command.ArgumentMap.Add("FileID", new List<object>() { _FileID, typeof(byte) });
                                                        // Record number, count and size go in as byte arrays
                                                        // converted from the six-digit hex fields, so each
                                                        // is three bytes with the defaults.
                                                        command.ArgumentMap.Add("RecordNo", new List<object>() { HexStringConverter.StringToByteArray(RecordNo, MaskType.UnMasked), typeof(byte[]) });
                                                        command.ArgumentMap.Add("RecordCount", new List<object>() { HexStringConverter.StringToByteArray(RecordFileNoofRecords, MaskType.UnMasked), typeof(byte[]) });
                                                        command.ArgumentMap.Add("RecordSize", new List<object>() { HexStringConverter.StringToByteArray(RecordFileLength, MaskType.UnMasked), typeof(byte[]) });


                                                       
                                                        // If no chunk ever arrives, this stays one zero byte
                                                        // and is not displayed; the data field keeps its
                                                        // previous content.
                                                        byte[] encipher = new byte[1];
                                                        // Set on the first chunk received; it tells the
                                                        // display step below that encipher holds card data
                                                        // rather than its initial single byte.
                                                        bool decipherstatus = false;
                                                        byte[] temp = new byte[3];
                                                        StringBuilder builder = new StringBuilder();
                                                        // The first converted byte of RecordFileLength sets
                                                        // the display width per record; for example,
                                                        // "030000" gives temp[0] of 3.
                                                        temp = HexStringConverter.StringToByteArray(RecordFileLength, MaskType.UnMasked);
                                                        DesData result ;
                                                        // Keeps issuing the read while the provider returns
                                                        // status 113; any other status ends the loop, and
                                                        // results with status 0 or 113 may add a chunk.
                                                        do
                                                        {
                                                            result = m_provider.ExecuteDESFireCommand("DESLightReadRecord", command);
                                                            // Both 0 and 113 carry data in RxData; any other
                                                            // status adds nothing and also ends the loop.
                                                            if (result.Status == 0 || result.Status == 113)
                                                            {
                                                                if (result.Status == 0 || result.Status == 113)
                                                                {
                                                                    if ((byte[])result.ArgumentMap["RxData"][0] != null)
                                                                    {
                                                                        // Cloned so later reuse of the provider's buffer
                                                                        // cannot change the bytes collected here.
                                                                        byte[] _Temp = (byte[])(result.ArgumentMap["RxData"][0] as byte[]).Clone();
                                                                        if (_Temp == null)
                                                                        {
                                                                            break;
                                                                        }
                                                                        // The first chunk replaces the one-byte placeholder
                                                                        // entirely; later chunks are appended. Example: a
                                                                        // 4-byte chunk resizes encipher to 4, then a 2-byte
                                                                        // chunk grows it to 6 and is copied in at offset 4.
                                                                        if (!decipherstatus)
                                                                        {
                                                                            Array.Resize(ref encipher, _Temp.Length);
                                                                            decipherstatus = true;
                                                                            Array.Copy(_Temp, 0, encipher, 0, _Temp.Length);
                                                                        }
                                                                        else
                                                                        {
                                                                            int _ol = encipher.Length;
                                                                            Array.Resize(ref encipher, encipher.Length + _Temp.Length);
                                                                            Array.Copy(_Temp, 0, encipher, _ol, _Temp.Length);
                                                                        }
                                                                        // Replaced by removing and adding because adding an
                                                                        // existing key would throw; each later pass sends
                                                                        // the mode with 0x02 ORed in.
                                                                        command.ArgumentMap.Remove("CommMode");
                                                                        Commtype = Commtype |= 0x02;
                                                                        command.ArgumentMap.Add("CommMode", new List<object>() { Commtype, typeof(byte) });
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        while (result.Status == 113);

                                                        // Converts all collected bytes to one hex string;
                                                        // the line-splitting below assumes two characters
                                                        // per byte in this text.
                                                        string ip = HexStringConverter.ByteArrayToString2(encipher, MaskType.UnMasked);

                                                        // Display is skipped when no chunk arrived, leaving
                                                        // RecFileAccessData as it was.
                                                        if (encipher != null && decipherstatus)
                                                        {
                                                            // A zero first size byte, or two or fewer hex
                                                            // characters, shows the whole string on one line.
                                                            if (temp[0] != 0 && ip.Length > 2)
                                                            {
                                                                
                                                                
                                                                // Width in hex characters is twice the record size
                                                                // in bytes; a size byte of 3 gives 6 characters per
                                                                // line.
                                                                int RecordSizeAvl = temp[0] * 2;
                                                                // If one record is wider than all the data read, the
                                                                // user is warned and the data is shown unsplit.
                                                                if (RecordSizeAvl> ip.Length )
                                                                {
                                                                    MessageBox.Show("Record size is greater than available Record byte value. \nHence the data will be displayed in a single line.", "DESFIRE EV2 Read Record Warning");
                                                                    builder.Append(ip);
                                                                    RecFileAccessData = builder.ToString();
                                                                }
                                                                else
                                                                {

                                                                    // The first record is written before the loop so the
                                                                    // loop can start at one record width.
                                                                    builder.Append(ip, 0, RecordSizeAvl);
                                                                    builder.Append(Environment.NewLine);
                                                                    // Trace with 7 bytes (14 characters) and width 6:
                                                                    // the first line takes 0–5, then 6–11, then only the
                                                                    // remaining 2 characters at 12, and i becomes 18,
                                                                    // which stops the loop.
                                                                    for (int i = RecordSizeAvl; i < encipher.Length * 2; )
                                                                    {

                                                                        // A final partial record is shown with only its
                                                                        // remaining characters so Append does not read past
                                                                        // the end of the string.
                                                                        if (i + RecordSizeAvl > encipher.Length * 2)
                                                                        {
                                                                            builder.Append(ip, i, (encipher.Length * 2) - i);
                                                                        }
                                                                        else
                                                                        {
                                                                            builder.Append(ip, i, RecordSizeAvl);
                                                                        }
                                                                        builder.Append(Environment.NewLine);
                                                                        i = i + RecordSizeAvl;
                                                                    }
                                                                    RecFileAccessData = builder.ToString();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Case where no record width applies: the whole hex
                                                                // string is shown as read.
                                                                builder.Append(ip);
                                                                RecFileAccessData = builder.ToString();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Any exception while building, sending or
                                                        // formatting is logged with its message only, and
                                                        // the displayed data is left unchanged.
                                                        SingletonLogger.Instance.Error("Exception Error Message : " + ex.Message);
                                                    }
                                                }));
        }



        /// <summary>
        /// inputs from the UI such as offset & data are inserted in a container
        /// Based on the Communication type the respective communication mode byte is decided.
        /// once this is done, the provider is called with the input selection to execute the DESLightWriteRecord command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightWriteRecord(object arg)
        {
            // Queued on the dispatcher like the read; the provider's result is not examined, so
            // nothing on the form changes after a write.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                                () =>
                                                {
                                                    var command = new DesData();

                                                    // Get the input Values
                                                    byte _FileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.UnMasked);

                                                    byte Commtype = 0x00;
                                                    // (0x01 – with ISO escape format 
                                                    // 0x00 – without ISO escape format )
                                                    byte ISOopt = 0x01;
                                                    if (SelectedFileCmdRecordCommType == "Plain")
                                                    {
                                                        Commtype = 0x00;
                                                    }
                                                    else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                                                    {
                                                        Commtype = 0x10;
                                                    }
                                                    else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                                                    {
                                                        Commtype = 0x30;
                                                    }
                                                    else
                                                    {
                                                        Commtype = 0x00;
                                                    }
                                                    // Convert the input string to Hex
                                                    byte[] Offset = HexStringConverter.StringToByteArray(RecordFileAccessOffset, MaskType.UnMasked);

                                                    // CommMode, ISO option, file ID and the three-byte
                                                    // Offset go in as separate typed entries, each a
                                                    // value paired with its type.
                                                    command.ArgumentMap.Add("CommMode", new List<object>() { Commtype, typeof(byte) });
                                                    command.ArgumentMap.Add("ISOOpt", new List<object> { ISOopt, typeof(byte) });
                                                    command.ArgumentMap.Add("FileID", new List<object> { _FileID, typeof(byte) });
                                                    command.ArgumentMap.Add("Offset", new List<object>() { Offset, typeof(byte[]) });
                                                    // The data text is prefixed with "0x" before
                                                    // conversion; if RecFileAccessData is null the text
                                                    // stays "0x" and the length stays 0.
                                                    string WriteData = "0x";
                                                    int length = 0;
                                                    if (RecFileAccessData != null)
                                                    {
                                                        WriteData = WriteData.Insert(2, RecFileAccessData);

                                                        // Byte count rounds up for an odd number of hex
                                                        // digits; for example, "ABCDE" has 5 digits and
                                                        // gives length (5 + 1) / 2 = 3.
                                                        if (RecFileAccessData.Length % 2 == 0)
                                                        {
                                                            length = RecFileAccessData.Length / 2;
                                                        }
                                                        else
                                                        {
                                                            length = (RecFileAccessData.Length + 1) / 2;
                                                        }
                                                    }
                                                    // Length is packed low byte first into three bytes;
                                                    // for example, 300 (0x12C) becomes 2C, 01, 00. Any
                                                    // value above 0xFFFFFF loses its high bits.
                                                    byte[] Length = new byte[3];
                                                    Length[0] = (byte)(length & 0xFF);
                                                    Length[1] = (byte)((length & 0xFF00) >> 8);
                                                    Length[2] = (byte)((length & 0xFF0000) >> 16);
                                                    command.ArgumentMap.Add("Length", new List<object>() { Length, typeof(byte[]) });
                                                    // The prefixed text is what gets converted, so the
                                                    // data bytes come from the "0x"-led string.
                                                    byte[] inputdata = HexStringConverter.StringToByteArray(WriteData, MaskType.UnMasked);
                                                    command.ArgumentMap.Add("WriteDataBytes", new List<object>() { inputdata, typeof(byte[])});
                                                    // Command name string selects the provider
                                                    // operation; the returned DesData is discarded.
                                                    m_provider.ExecuteDESFireCommand("DESLightWriteRecord", command);
                                                }));
        }





        /// <summary>
        /// inputs from the UI such as record number, offset & data are inserted in a container
        /// Based on the Communication type the respective communication mode byte is decided.
        /// once this is done, the provider is called with the input selection to execute the DESLightUpdateRecord command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightUpdateRecord(object arg)
        {
            // Same steps as the write, with the record number added; it is queued on the
            // dispatcher and its result is not checked.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                                () =>
                                                {
                                                    var command = new DesData();
                                                    byte _FileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.UnMasked);

                                                    byte Commtype = 0x00;
                                                    // (0x01 – with ISO escape format 
                                                    // 0x00 – without ISO escape format )
                                                    byte ISOopt = 0x01;
                                                    if (SelectedFileCmdRecordCommType == "Plain")
                                                    {
                                                        Commtype = 0x00;
                                                    }
                                                    else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                                                    {
                                                        Commtype = 0x10;
                                                    }
                                                    else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                                                    {
                                                        Commtype = 0x30;
                                                    }
                                                    else
                                                    {
                                                        Commtype = 0x00;
                                                    }
                                                    command.ArgumentMap.Add("CommMode", new List<object>() { Commtype, typeof(byte) });
                                                    command.ArgumentMap.Add("ISOOpt", new List<object> { ISOopt, typeof(byte) });
                                                    command.ArgumentMap.Add("FileID", new List<object> { _FileID, typeof(byte) });
                                                    // The record number is sent under "RecNo" here,
                                                    // whereas the read sends "RecordNo".
                                                    command.ArgumentMap.Add("RecNo", new List<object>() { HexStringConverter.StringToByteArray(RecordNo, MaskType.UnMasked), typeof(byte[]) });
                                                    command.ArgumentMap.Add("Offset", new List<object>() { HexStringConverter.StringToByteArray(RecordFileAccessOffset, MaskType.UnMasked), typeof(byte[]) });
                                                    string WriteData = "0x";
                                                    int length = 0;
                                                    if (RecFileAccessData != null)
                                                    {
                                                        WriteData = WriteData.Insert(2, RecFileAccessData);
                                                        // The byte count here is the digit count divided by
                                                        // two with integer division, so "ABCDE" gives 2.
                                                        length = RecFileAccessData.Length / 2;
                                                    }
                                                    // Same three-byte low-byte-first packing as the
                                                    // write.
                                                    byte[] Length = new byte[3];
                                                    Length[0] = (byte)(length & 0xFF);
                                                    Length[1] = (byte)((length & 0xFF00) >> 8);
                                                    Length[2] = (byte)((length & 0xFF0000) >> 16);
                                                    command.ArgumentMap.Add("Length", new List<object>() { Length, typeof(byte[]) });
                                                    byte[] inputdata = HexStringConverter.StringToByteArray(WriteData, MaskType.UnMasked);
                                                    command.ArgumentMap.Add("WriteDataBytes", new List<object>() { inputdata, typeof(byte[]) });

             
                                                    // The provider's result is discarded.
                                                    m_provider.ExecuteDESFireCommand("DESLightUpdateRecord", command);
                                                }));
        }




        /// <summary>        
        /// The selected file ID is inserted in a container and the provider is called
        /// to execute the DESLightClearRecord command
        /// </summary>
        private void ExecuteDESLightClearRecord(object arg)
        {
            // Sends only the file ID; no communication mode or ISO option goes into this command,
            // and the result is not checked.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                                () =>
                                                {
                                                    var command = new DesData();
                                                    byte _FileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.UnMasked);
                                                    command.ArgumentMap.Add("FileID", new List<object> { _FileID, typeof(byte) });

                                                    m_provider.ExecuteDESFireCommand("DESLightClearRecord", command);

                                                }));
        }

        /// <summary>
        /// Sends an empty argument map and shows the TMI the provider returns.
        /// </summary>
        private void ExecuteDESLightGetTMI(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                                () =>
                                                {
                                                    var command = new DesData();
                                                    var result = m_provider.ExecuteDESFireCommand("DESLightGetTMI", command);
                                                    // The status is not checked here; TMIValue changes
                                                    // only when a non-null "TMI" entry comes back.
                                                    if ((byte[])result.ArgumentMap["TMI"][0] != null)
                                                    {
                                                        byte[] TArr = (byte[])(result.ArgumentMap["TMI"][0] as byte[]).Clone();
                                                        TMIValue = HexStringConverter.ByteArrayToString2(TArr, MaskType.UnMasked);
                                                    }

                                                }));
        }

        /// <summary>
        /// Builds the TMV calculation request from the key selections and the hex input fields, and
        /// shows the TMV when the provider succeeds.
        /// </summary>
        private void ExecuteDESLightCalculateTMV(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(
                                                () =>
                                                {
                                                    // Starts from the hardware combo selections; with
                                                    // the software store off, these values and a null
                                                    // key with type "AES 128" are sent.
                                                    byte TMACKeyNo = SelectedKeyNumber.Value;
                                                    byte TMACKeyVer = SelectedKeyVersion.Value;
                                                    byte TMACRamKeyNo = SelectedTMACRamKeyNumber.Value;
                                                    byte TMACRamKeyVer = SelectedTMACRamKeyVersion.Value;
                                                    byte[] SelSWkey = null;
                                                    string keytype = "AES 128";
                                                   
                                                    // With the software store on, SelectedKey supplies
                                                    // key number, version, a cloned copy of its key
                                                    // bytes and its type name; reading SelectedKey also
                                                    // refreshes it from the key store clone.
                                                    if ((SWKeyStore == true) && (SWKeyStore != null))
                                                    {
                                                        TMACKeyNo = SelectedKey.KeyNr;
                                                        SelSWkey = SelectedKey.SelectedKey.Clone() as byte[];
                                                        keytype = SelectedKey.KeyType;
                                                        TMACKeyVer = SelectedKey.SelectedKeyVersion;
                                                    }

                                                    // Fixed option byte sent with every TMV request.
                                                    byte Option = 0xFF;

                                                    var command = new DesData();
                                                    command.ArgumentMap.Add("Option", new List<object>() { Option, typeof(byte) });
                                                    // The nullable radio state is sent as is, so the
                                                    // provider sees the same selection that picked the
                                                    // key source above.
                                                    command.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore,typeof(bool) });
                                                    command.ArgumentMap.Add("TMACKeyNo", new List<object> { TMACKeyNo, typeof(byte) });
                                                    command.ArgumentMap.Add("TMACKeyVer", new List<object> { TMACKeyVer, typeof(byte) });
                                                    // Null unless the software store supplied a key.
                                                    command.ArgumentMap.Add("SWKey", new List<object>() { SelSWkey, typeof(byte[]) });
                                                    command.ArgumentMap.Add("KeyType", new List<object>() { keytype, typeof(string) });
                                                    command.ArgumentMap.Add("TMACRamKeyNo", new List<object> { TMACRamKeyNo, typeof(byte) });
                                                    command.ArgumentMap.Add("TMACRamKeyVer", new List<object> { TMACRamKeyVer, typeof(byte) });
                                                    // Each hex field is converted as it stands; an empty
                                                    // field is passed to the converter as an empty
                                                    // string.
                                                    command.ArgumentMap.Add("DivInput", new List<object>() { HexStringConverter.StringToByteArray(DataFilDiversificationVal, MaskType.UnMasked), typeof(byte[]) });
                                                    command.ArgumentMap.Add("TMC", new List<object>() { HexStringConverter.StringToByteArray(TMACCounterUti, MaskType.UnMasked), typeof(byte[]) });
                                                    command.ArgumentMap.Add("UID", new List<object>() { HexStringConverter.StringToByteArray(UIDValue, MaskType.UnMasked), typeof(byte[]) });
                                                    command.ArgumentMap.Add("TMI", new List<object>() { HexStringConverter.StringToByteArray(TMACInput, MaskType.UnMasked), typeof(byte[]) });
                                                    // Runs synchronously inside the dispatcher callback,
                                                    // so the UI thread waits while the provider works.
                                                    var result = m_provider.ExecuteDESFireCommand("DESLightCalculateTMV", command);
                                                    // TMVValue changes only on status 0 with a non-null
                                                    // "TMV" entry; on any other result the previous
                                                    // value stays shown.
                                                    if (result.Status == 0 && (byte[])result.ArgumentMap["TMV"][0] != null)
                                                    {
                                                        byte[] TArr = (byte[])(result.ArgumentMap["TMV"][0] as byte[]).Clone();
                                                        TMVValue = HexStringConverter.ByteArrayToString2(TArr, MaskType.UnMasked);
                                                    }
                                                }));
        }

        #endregion








        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Not Used.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }


}
