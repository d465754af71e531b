/*
 * Backs a panel that drives DESFire EV2 data-file and transaction-MAC commands: read and write
 * file data, commit or abort a transaction, commit a reader ID, get the TMI and calculate a TMV.
 * Each command is a cached RelayCommand whose handler queues work on the Dispatcher. The handler
 * builds a DesData argument map from the bound hex-text and flag properties, sends it through the
 * IProvider resolved from the container, and copies any returned bytes back into bound properties
 * as hex text. Key selection links CurrentKeyType and SelectedKeyNumber to the mutually exclusive
 * HWKeyStore/SWKeyStore flags. The software key store comes from a lazily cloned copy of the
 * presenter's model, which a property observer replaces on change. Serialize and Deserialize share
 * one fixed field order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.KeyStore;
using BraviNor;
using GALRENIA.Resources;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ProfileManager;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Every public property raises Notify with its own name on each set, so bound controls
    /// refresh; the title string is handed to BaseModel.
    /// </summary>
    public class DataFileAccessModel : BaseModel, IDataFileAccessModel
    {
        /// <summary>
        /// Used later to resolve ModuleDESFirePresenterModel on demand, not only in the
        /// constructor.
        /// </summary>
        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once under the name "Provider"; every command goes through its
        /// ExecuteDESFireCommand, and its CanExecuteDESFireEV2Command gates most commands.
        /// </summary>
        private IProvider m_provider;
        /// <summary>
        /// Backing value for CurrentKeyType; the getter may overwrite it with 1 before returning.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// Receives a display label picked in GetKeyEntryDetails from the key type reported by the
        /// SAM.
        /// </summary>
        private string m_SelectedHwKey;
        private readonly ISamDao m_SAMService = null;
        /// <summary>
        /// Created once, on the first KeyStoreModel read, and watches the presenter's original
        /// model rather than the clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Backing delegate for the KeyStoreChanged event; additions and removals go through
        /// m_eventLock.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// First() on the global key-number and comm-type collections throws if any of them is
        /// empty, so those lists must be filled before this model is built.
        /// </summary>
        public DataFileAccessModel(IUnityContainer container)
            : base("Data File Access ", container)
        {
            m_container = container;
            m_provider =
                m_container.Resolve<IProvider>("Provider");

            #region ComboBox Population

            m_DataFileAccessFileID = new ObservableCollection<string>();
            // The loop runs only for i = 0, so the list holds the single entry "00"; {0:X2} gives
            // two uppercase hex digits per byte.
            for (int i = 0; i <= 0; ++i)
            {
                m_DataFileAccessFileID.Add(string.Format("{0:X2}", (byte)i));
            }
            m_SelectedDataFileAccessFileID = m_DataFileAccessFileID.First();

            // Writing the fields rather than the properties keeps the SelectedKeyNumber setter,
            // and with it the SAM key-entry lookup and key store switch, from running during
            // construction.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion= GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();

            m_SelectedFileCmdDataCommType = StaticViewModel.Instance.FileCmdDataCommType.First();
            m_TransactionMACReaderID = new ObservableCollection<string>();
            // Both offered TMRI choices are 32 hex digits, which convert to 16 bytes when sent by
            // the commit-reader-ID command.
            m_TransactionMACReaderID.Add("00000000000000000000000000000000");
            m_TransactionMACReaderID.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();
            // Six hex digits give the three bytes that the read command sends for offset and
            // length.
            m_DataFileAccessOffset = "000000";
            m_DataFileAccessLength = "000000";

            #endregion
        }

        #region Commands

        /// <summary>
        /// Created on first access and then reused; enabled only while the provider reports that an
        /// EV2 command can run.
        /// </summary>
        public ICommand Cmd_DESReadDataCommand
        {
            get
            {
                return m_Cmd_ReadDataCommand ??
                       (m_Cmd_ReadDataCommand = new RelayCommand(ExecuteReadDataCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESWriteDataCommand
        {
            get
            {
                return m_Cmd_WriteDataCommand ??
                       (m_Cmd_WriteDataCommand = new RelayCommand(ExecuteWriteDataCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESCommitCommand
        {
            get
            {
                return m_Cmd_CommitCommand ??
                       (m_Cmd_CommitCommand = new RelayCommand(ExecuteCommitCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESAbortCommand
        {
            get
            {
                return m_Cmd_AbortCommand ??
                       (m_Cmd_AbortCommand =
                        new RelayCommand(ExecuteAbortCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// Unlike the other commands, this one is built without CanExecuteCommand, so it does not
        /// depend on the provider's state.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommandChaining
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommandChaining ??
                       (m_ChangeRadioButtonSelectionCommandChaining = new RelayCommand(ExecuteRadioButtonCommandMasterDFKey));
            }
        }
        public ICommand Cmd_DESCommitReaderIdCommand
        {
            get
            {
                return m_Cmd_DESCommitReaderIdCommand ??
                       (m_Cmd_DESCommitReaderIdCommand =
                        new RelayCommand(ExecuteCommitReaderIdCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESGetTMICommand
        {
            get
            {
                return m_Cmd_DESGetTMICommand ??
                       (m_Cmd_DESGetTMICommand =
                        new RelayCommand(ExecuteGetTMICommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESCalculateTMVCommand
        {
            get
            {
                return m_Cmd_DESCalculateTMVCommand ??
                       (m_Cmd_DESCalculateTMVCommand =
                        new RelayCommand(ExecuteCalculateTMVCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_DESCommitReaderIdCommand;
        private RelayCommand m_Cmd_DESGetTMICommand;
        private RelayCommand m_Cmd_DESCalculateTMVCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommandChaining;
        private RelayCommand m_Cmd_ReadDataCommand;
        private RelayCommand m_Cmd_WriteDataCommand;
        private RelayCommand m_Cmd_CommitCommand;
        private RelayCommand m_Cmd_AbortCommand;

        #endregion

        #region Properites
        KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;

        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            get { return m_SelectedTMACRamKeyNumber; }
            set
            {
                m_SelectedTMACRamKeyNumber = value;
                Notify("SelectedTMACRamKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
        {
            get { return m_SelectedTMACRamKeyVersion; }
            set
            {
                m_SelectedTMACRamKeyVersion = value;
                Notify("SelectedTMACRamKeyVersion");
            }
        }

        /// <summary>
        /// Reading this property has side effects: whenever ProfileModel.SamReaderFlag is 1 it
        /// forces the stored type to 1, then reapplies the HW/SW flags through
        /// KeyStore_TypeSelection.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {

                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                // Clearing SamReaderFlag here stops later getter calls from overriding the type
                // the user just chose.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        #region Key Entry Details

        /// <summary>
        /// Looks up the selected key number in the SAM only when m_Sam is true and the key type is
        /// 1, and turns the reported key type into a label.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            if (m_Sam.GetValueOrDefault() && CurrentKeyType == 1)
            {
                int keytype = 0;
                SamData samdata = new SamData();
                // Outside AV2 mode no SAM call is made, and the new SamData's own status decides
                // whether the switch below runs, with keytype left at 0.
                if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    samdata.ArgumentMap.Add("KeyNo", new List<object> { SelectedKeyNumber.Value, typeof(byte) });
                    samdata = m_SAMService.Cmd_SAM_GetKeyEntry(samdata);
                    if (samdata != null)
                    {
                        if (samdata.Status == (int)StatusCode.Success)
                        {
                            // The first element of the "KeyEntry" argument list carries the entry,
                            // and its SET.keyType gives the numeric key type.
                            KeyEntry val = (KeyEntry)((List<object>)samdata.ArgumentMap["KeyEntry"])[0];
                            keytype = (int)val.SET.keyType;
                        }
                    }

                }

                if (samdata != null && samdata.Status == (int)StatusCode.Success)
                {
                    // A key type that matches no case leaves m_SelectedHwKey unchanged from its
                    // previous value.
                    switch (keytype)
                    {

                        case (int)KeyType.Tdea:
                            m_SelectedHwKey = "TDEA - DESFire";
                            break;
                        case (int)KeyType.TdeaIso:
                            m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                            break;
                        case (int)KeyType.MifareAes128:
                            m_SelectedHwKey = "MIFARE";
                            break;
                        case (int)KeyType.TdeaIso3Key:
                            m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                            break;
                        case (int)KeyType.Aes128:
                            m_SelectedHwKey = "AES 128";
                            break;

                        case (int)KeyType.Aes192:
                            m_SelectedHwKey = "AES 192";
                            break;

                        case (int)KeyType.TdeaCrc32:
                            m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                            break;
                           
                        case (int)KeyType.Aes256:
                            m_SelectedHwKey = "AES 256";
                            break;

                        case (int)KeyType.Desfire_EV2_Lrp:
                            m_SelectedHwKey = "AES128 LRP";
                            break;
                    }

                }
            }
        }
        #endregion

        private bool? m_HWKeyStore = true;
        public bool? HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");

            }
        }

        private bool? m_SWKeyStore = false;
        public bool? SWKeyStore
        {
            get { return m_SWKeyStore; }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        /// <summary>
        /// Keeps the two flags mutually exclusive. Only the Software value selects the software
        /// store, and any other number, unknown values included, selects hardware.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case (int)KeyStoreType.Hardware:
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                    }
                    break;
                case (int)KeyStoreType.Software:
                    {
                        HWKeyStore = false;
                        SWKeyStore = true;
                    }
                    break;
                default:
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                    }
                    break;
            }
        }

        private bool? m_Sam = false;

        private KeyStoreSwModelContainer m_KeyStoreModel = null;

        /// <summary>
        /// Gets / Sets the keystore model. The container is a clone of the original keystore model and does neither hold add nor remove
        ///   events of software keys.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            // The presenter is resolved on every read, but the clone is made only once. Later
            // refreshes come from KeyStoreItemChanged, which the observer calls when the original
            // raises KeyStoreChanged.
            get
            {
                var presenter = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenter.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            set
            {
                // Assigning here raises no Notify; listeners learn of a new clone through the
                // KeyStoreChanged event instead.
                m_KeyStoreModel = value;
            }
        }

        KeyValuePair<string, byte> m_SelectedKeyNumber;

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }

            set
            {
                // The value is stored before GetKeyEntryDetails runs, so the SAM lookup reads the
                // new key number. The key store type is then reapplied through the CurrentKeyType
                // getter, which may force it to 1.
                m_SelectedKeyNumber = value;
             GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }


        KeyValuePair<string, byte> m_SelectedKeyVersion;

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }

            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        private readonly object m_eventLock = new object();
        /// <summary>
        /// Custom accessors take m_eventLock so that subscribing and unsubscribing on different
        /// threads cannot lose a handler during the delegate combine.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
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

        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Each read re-resolves the key through KeyStoreHelpers from the current key, the
                // key restored by Deserialize and the cloned key store, and caches the result in
                // m_SelectedKey.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }

            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        private ObservableCollection<string> m_DataFileAccessFileID;
        public ObservableCollection<string> DataFileAccessFileID
        {
            get { return m_DataFileAccessFileID; }
            set
            {
                m_DataFileAccessFileID = value;
                Notify("DataFileAccessFileID");
            }
        }

        private string m_SelectedDataFileAccessFileID = "";
        public string SelectedDataFileAccessFileID
        {
            get { return m_SelectedDataFileAccessFileID; }

            set
            {
                m_SelectedDataFileAccessFileID = value;
                Notify("SelectedDataFileAccessFileID");
            }
        }

        /// <summary>
        /// When true, the read and write commands OR 0x80 into the file number they send.
        /// </summary>
        private bool? m_IsSecApIdChkd = false;
        public bool? IsSecApIdChkd
        {
            get { return m_IsSecApIdChkd; }

            set
            {
                m_IsSecApIdChkd = value;
                Notify("IsSecApIdChkd");
            }
        }

        /// <summary>
        /// Compared by exact text in the command handlers: "Plain" gives 0x00, "Plain + Maced" 0x10
        /// and "Fully Encipherd" 0x30. Any other text falls back to 0x00, so the spelling must
        /// match the list entries.
        /// </summary>
        private string m_SelectedFileCmdDataCommType = "";
        public string SelectedFileCmdDataCommType
        {
            get { return m_SelectedFileCmdDataCommType; }

            set
            {
                m_SelectedFileCmdDataCommType = value;
                Notify("SelectedFileCmdDataCommType");
            }
        }

        private string m_DataFileAccessOffset = "";
        public string DataFileAccessOffset
        {
            get { return m_DataFileAccessOffset; }
            set
            {
                m_DataFileAccessOffset = value;
                Notify("DataFileAccessOffset");
            }
        }

        /// <summary>
        /// Used only by the read command; the write command works out its length from
        /// DataFileAccessData.
        /// </summary>
        private string m_DataFileAccessLength = "";
        public string DataFileAccessLength
        {
            get { return m_DataFileAccessLength; }
            set
            {
                m_DataFileAccessLength = value;
                Notify("DataFileAccessLength");
            }
        }

        /// <summary>
        /// Holds the hex text of data read from the card and the hex text to write to it.
        /// </summary>
        private string m_DataFileAccessData = "";
        public string DataFileAccessData
        {
            get { return m_DataFileAccessData; }
            set
            {
                m_DataFileAccessData = value;
                Notify("DataFileAccessData");
            }
        }

        /// <summary>
        /// Set together with ISOIECChaining by the radio-button command; only ISOIECChaining
        /// reaches the card, as bit 0x01 of ISOOpt.
        /// </summary>
        private bool? m_NativeChainingOpt = true;
        public bool? NativeChainingOpt
        {
            get { return m_NativeChainingOpt; }

            set
            {
                m_NativeChainingOpt = value;
                Notify("NativeChainingOpt");
            }
        }
        private bool? m_ISOIECChaining = false;
        public bool? ISOIECChaining
        {
            get { return m_ISOIECChaining; }

            set
            {
                m_ISOIECChaining = value;
                Notify("ISOIECChaining");
            }
        }

        /// <summary>
        /// When true, the commit command ORs 0x01 into its option byte.
        /// </summary>
        private bool? m_IsReturnTMACChkd = false;
        public bool? IsReturnTMACChkd
        {
            get { return m_IsReturnTMACChkd; }

            set
            {
                m_IsReturnTMACChkd = value;
                Notify("IsReturnTMACChkd");
            }
        }

        private bool? m_IsDivChkd = false;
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
        /// Filled from the TMC bytes of a successful commit; TMACValue below comes from the TMV
        /// bytes of the same response.
        /// </summary>
        private string m_TMACCounter = "";
        public string TMACCounter
        {
            get { return m_TMACCounter; }

            set
            {
                m_TMACCounter = value;
                Notify("TMACCounter");
            }
        }

        private string m_TMACValue = "";
        public string TMACValue
        {
            get { return m_TMACValue; }

            set
            {
                m_TMACValue = value;
                Notify("TMACValue");
            }
        }

        private ObservableCollection<string> m_TransactionMACReaderID;
        public ObservableCollection<string> TransactionMACReaderID
        {
            get { return m_TransactionMACReaderID; }
            set
            {
                m_TransactionMACReaderID = value;
                Notify("TransactionMACReaderID");
            }
        }

        private string m_SelectedTransactionMACReaderID = "";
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
        /// Filled from the TMI bytes returned by the get-TMI command.
        /// </summary>
        private string m_TMIValue = "";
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
        /// Hex text sent as DivInput to the TMV calculation; TMACCounterUti, TMACInput and UIDValue
        /// below supply its TMC, TMI and UID in the same way.
        /// </summary>
        private string m_DataFilDiversificationVal = "";
        public string DataFilDiversificationVal
        {
            get { return m_DataFilDiversificationVal; }

            set
            {
                m_DataFilDiversificationVal = value;
                Notify("DataFilDiversificationVal");
            }
        }

        private string m_TMACCounterUti = "";
        public string TMACCounterUti
        {
            get { return m_TMACCounterUti; }

            set
            {
                m_TMACCounterUti = value;
                Notify("TMACCounterUti");
            }
        }

        private string m_TMACInput = "";
        public string TMACInput
        {
            get { return m_TMACInput; }

            set
            {
                m_TMACInput = value;
                Notify("TMACInput");
            }
        }

        private string m_UIDValue = "";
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
        /// Filled from the TMV bytes that the calculate-TMV command returns.
        /// </summary>
        private string m_TMVValue = "";
        public string TMVValue
        {
            get { return m_TMVValue; }

            set
            {
                m_TMVValue = value;
                Notify("TMVValue");
            }
        }

        #endregion

        /// <summary>
        /// Replaces the clone with a fresh copy of the presenter's model and then raises
        /// KeyStoreChanged with it, so subscribers always see the new clone.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var presenter = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // The handler is copied to a local first so that an unsubscribe on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            var handler = m_KeyStoreChanged;
            if (null != handler)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        #region Commands Executed

        private void ExecuteReadDataCommand(object arg)
        {
            // Queued at Normal priority, so the command returns at once and the card exchange runs
            // later on the dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData ReadDataAdt = new DesData();
                byte FileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.ErrorInput);
                byte CommMode = 0x00;
                byte ISOFileOpt = 0x00;
                // Sets the top bit of the file number; for example file "05" is sent as 0x85.
                FileId = (byte)(FileId | (IsSecApIdChkd.GetValueOrDefault() ? 0x80 : 0x00));
                ISOFileOpt = (byte)(ISOFileOpt | (ISOIECChaining.GetValueOrDefault() ? 0x01 : 0x00));
                if (SelectedFileCmdDataCommType == "Plain")
                {
                    CommMode = 0x00;
                }
                else if (SelectedFileCmdDataCommType == "Plain + Maced")
                {
                    CommMode = 0x10;
                }
                else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                {
                    CommMode = 0x30;
                }
                else
                {
                    CommMode = 0x00;
                }

                // The offset and length hex texts are sent as the byte arrays they parse to, with
                // no padding to three bytes.
                byte[] offset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.ErrorInput);
                byte[] length = HexStringConverter.StringToByteArray(DataFileAccessLength, MaskType.ErrorInput);

                ReadDataAdt.ArgumentMap.Add("CommMode", new List<object>() { CommMode, typeof(byte) });
                ReadDataAdt.ArgumentMap.Add("FileID", new List<object>() { FileId, typeof(byte) });
                ReadDataAdt.ArgumentMap.Add("ISOOpt", new List<object>() { ISOFileOpt, typeof(byte) });
                ReadDataAdt.ArgumentMap.Add("Offset", new List<object>() { offset, typeof(byte[]) });
                ReadDataAdt.ArgumentMap.Add("Length", new List<object>() { length, typeof(byte[]) });

                // The 3-byte offset is little-endian, so it is assembled from offset[2] down to
                // offset[0]; for the input bytes 10 02 00 the value is 0x000210 = 528, giving 33
                // blocks of 16. Bytes missing from a shorter offset text count as zero.
                Int64 Readlength = 0x00;
                Readlength |= (offset.Length > 2 ? offset[2] : (byte)0);
                Readlength = (Readlength << (8)) | (offset.Length > 1 ? offset[1] : (byte)0);
                Readlength = (Readlength << (8)) | (offset.Length > 0 ? offset[0] : (byte)0);
                Int64 readblocks = (Readlength / (16));

                // A one-byte placeholder gives Array.Resize a target; the first chunk of data
                // resizes it to the chunk length and overwrites it.
                byte[] testdata = new byte[1];
                byte[] result = testdata;

                bool isDataFound = false;

                DesData retdata;
                do
                {
                    // Repeats EV2ReadData while the card answers MoreData and appends each chunk.
                    // A status other than Success or MoreData ends the loop and keeps what was
                    // gathered so far.
                    retdata = m_provider.ExecuteDESFireCommand("EV2ReadData", ReadDataAdt);

                    if (retdata.Status == (int)StatusCode.Success || retdata.Status == (int)StatusCode.MoreData)
                    {
                        // A null RxData adds nothing; if the status was MoreData, the loop still
                        // asks again.
                        if (((byte[])((List<object>)retdata.ArgumentMap["RxData"])[0]) != null)
                        {
                            byte[] index = (byte[])(((byte[])((List<object>)retdata.ArgumentMap["RxData"])[0]).Clone());
                            if (!isDataFound)
                            {
                                Array.Resize<byte>(ref result, index.Length);
                                isDataFound = true;
                                Array.Copy(index, 0, result, 0, index.Length);
                            }
                            else
                            {
                                int resultArrayLegth = result.Length;
                                Array.Resize<byte>(ref result, result.Length + index.Length);
                                Array.Copy(index, 0, result, resultArrayLegth, index.Length);
                            }
                            // After data has arrived, bit 0x02 is ORed into CommMode for the next
                            // calls, for example 0x10 becomes 0x12. The old entry is removed first
                            // so the new value can be added under the same key.
                            ReadDataAdt.ArgumentMap.Remove("CommMode");
                            CommMode = (byte)(CommMode | (byte)0x02);
                            ReadDataAdt.ArgumentMap.Add("CommMode", new List<object>() { CommMode, typeof(byte) });
                        }
                    }
                } while (retdata.Status == (int)StatusCode.MoreData);


                // If no call returned data, result is still the one-byte placeholder array, and an
                // empty text is shown instead of its single zero byte.
                string _retValue = HexStringConverter.ByteArrayToString2(result, MaskType.ErrorInput);
                _retValue = _retValue.Substring(0);

                this.DataFileAccessData = isDataFound ? _retValue : "";
                
            }));
        }

        private void ExecuteWriteDataCommand(object arg)
        {
            // The response to the write is not read, so a failed write leaves every property
            // unchanged.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData WriteDataAdt = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.ErrorInput);
                byte CommMode = 0x00;
                byte ISOFileOpt = 0x00;
                ISOFileOpt = (byte)(ISOFileOpt | (ISOIECChaining.GetValueOrDefault() ? 0x01 : 0x00));
                // Uses the same 0x80 file-number bit and comm-mode mapping as the read command.
                FileId = (byte)(FileId | (IsSecApIdChkd.GetValueOrDefault() ? 0x80 : 0x00));
                if (SelectedFileCmdDataCommType == "Plain")
                {
                    CommMode = 0x00;
                }
                else if (SelectedFileCmdDataCommType == "Plain + Maced")
                {
                    CommMode = 0x10;
                }
                else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                {
                    CommMode = 0x30;
                }
                else
                {
                    CommMode = 0x00;
                }

                byte[] offset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.ErrorInput);

                WriteDataAdt.ArgumentMap.Add("CommMode", new List<object>() { CommMode, typeof(byte) });
                WriteDataAdt.ArgumentMap.Add("FileID", new List<object>() { FileId, typeof(byte) });
                WriteDataAdt.ArgumentMap.Add("ISOOpt", new List<object>() { ISOFileOpt, typeof(byte) });
                WriteDataAdt.ArgumentMap.Add("Offset", new List<object>() { offset, typeof(byte[]) });

                string dataStr = "";
                int length=0;
                // A null data text gives a length of 0 and an empty byte array.
                if (DataFileAccessData != null)
                {
                    dataStr = dataStr.Insert(0, DataFileAccessData);
                    // The byte count rounds an odd digit count up; for example "ABCDE" has 5
                    // digits and gives length 3.
                    if (DataFileAccessData.Length % 2 == 0)
                    {
                        length = DataFileAccessData.Length / 2;
                    }
                    else
                    {
                        length = (DataFileAccessData.Length+1) / 2;
                    }
                  
                }
    
                // The length is written as three little-endian bytes, so 300 bytes becomes 2C 01
                // 00; anything above 0xFFFFFF keeps only its low three bytes.
                byte[] arr = new byte[3];
                arr[0] = (byte)(length & 0xff);
                arr[1] = (byte)((length & 0xff00) >> 8);
                arr[2] = (byte)((length & 0xff0000) >> 16);
                WriteDataAdt.ArgumentMap.Add("Length", new List<object>() { arr, typeof(byte[]) });

                byte[] writeData = HexStringConverter.StringToByteArray(dataStr, MaskType.ErrorInput);
                WriteDataAdt.ArgumentMap.Add("WriteDataBytes", new List<object>() { writeData, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("EV2WriteData", WriteDataAdt);

            }

            ));
        }
        // Commit transaction commands 
        private void ExecuteCommitCommand(object arg)
        {
            // The option byte is 0x10 for "Plain + Maced" or "Fully Encipherd" and 0x00 otherwise,
            // plus 0x01 when a TMAC should be returned; for example enciphered with return gives
            // 0x11.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData CommitAdt = new DesData();

                byte CommitOpt = 0x00;
                if (SelectedFileCmdDataCommType == "Plain")
                {
                    CommitOpt = 0x00;
                }
                else if (SelectedFileCmdDataCommType == "Plain + Maced" || SelectedFileCmdDataCommType == "Fully Encipherd")
                {
                    CommitOpt = 0x10;
                }
                else
                {
                    CommitOpt = 0x00;
                }

                CommitOpt = (byte)(CommitOpt | (IsReturnTMACChkd.GetValueOrDefault() ? 0x01 : 0x00));
                CommitAdt.ArgumentMap.Add("Option", new List<object>() { CommitOpt, typeof(byte) });

                DesData returnData = m_provider.ExecuteDESFireCommand("EV2Commit", CommitAdt);
                // On success the TMC and TMV are copied out separately, and a null entry leaves
                // the matching property unchanged.
                if (returnData.Status == (int)StatusCode.Success)
                {
                    if (((byte[])((List<object>)returnData.ArgumentMap["TMC"])[0]) != null)
                    {
                        byte[] retTMACcounter = (byte[])(((byte[])((List<object>)returnData.ArgumentMap["TMC"])[0]).Clone());
                        TMACCounter = HexStringConverter.ByteArrayToString2(retTMACcounter, MaskType.ErrorInput);
                    }

                    if (((byte[])((List<object>)returnData.ArgumentMap["TMV"])[0]) != null)
                    {
                        byte[] retTMACValue = (byte[])(((byte[])((List<object>)returnData.ArgumentMap["TMV"])[0]).Clone());
                        TMACValue = HexStringConverter.ByteArrayToString2(retTMACValue, MaskType.ErrorInput);
                    }
                }
            }));
        }

        private void ExecuteAbortCommand(object arg)
        {
            // The abort is sent with an empty argument map, and its result is not inspected.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData AbortAdt = new DesData();
                DesData returnData = m_provider.ExecuteDESFireCommand("EV2Abort", AbortAdt);
            }));
        }


        private void ExecuteRadioButtonCommandMasterDFKey(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // A null argument matches no case and falls back to native chaining, as does any
                // unknown text.
                switch ((string)arg)
                {
                    case ("NAT_CHN"):
                        {
                            NativeChainingOpt = true;
                            ISOIECChaining = false;
                        }
                        break;
                    case ("ISOIEC"):
                        {
                            NativeChainingOpt = false;
                            ISOIECChaining = true;
                        }
                        break;
                    default:
                        {
                            NativeChainingOpt = true;
                            ISOIECChaining = false;
                        }
                        break;
                }
            }));
        }

        // Commit reader id command

        private void ExecuteCommitReaderIdCommand(object arg)
        {
            // Sends the selected reader-ID text, converted to bytes, as TMRI; no property is
            // updated from the reply.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData CommitReaderAdt = new DesData();

                byte[] TMRI = HexStringConverter.StringToByteArray(SelectedTransactionMACReaderID, MaskType.ErrorInput);

                CommitReaderAdt.ArgumentMap.Add("TMRI", new List<object>() { TMRI, typeof(byte[]) });
                DesData returnData = m_provider.ExecuteDESFireCommand("EV2CommitReaderId", CommitReaderAdt);
                if (returnData.Status == (int)StatusCode.Success)
                {
                    if (((byte[])((List<object>)returnData.ArgumentMap["EncTMRI"])[0]) != null)
                    {
                        byte[] retEncTMRI = (byte[])(((byte[])((List<object>)returnData.ArgumentMap["EncTMRI"])[0]).Clone());
                    }
                }
            }));
        }

        // Get Transaction Timer Command

        private void ExecuteGetTMICommand(object arg)
        {
            // Takes no arguments; on success the returned TMI bytes are shown as hex in TMIValue.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData GetTMIAdt = new DesData();

                DesData returnData = m_provider.ExecuteDESFireCommand("EV2GetTMI", GetTMIAdt);
                if (returnData.Status == (int)StatusCode.Success)
                {
                    if (((byte[])((List<object>)returnData.ArgumentMap["TMI"])[0]) != null)
                    {
                        byte[] TMIValue_byte = (byte[])(((byte[])((List<object>)returnData.ArgumentMap["TMI"])[0]).Clone());
                        TMIValue = HexStringConverter.ByteArrayToString2(TMIValue_byte, MaskType.ErrorInput);
                    }
                }
            }));
        }

        // Calculate TMV command

        private void ExecuteCalculateTMVCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Starts from the hardware selections. When the software store is chosen, the key
                // number, version, type and a copy of the key bytes come from SelectedKey instead.
                // In the hardware case no key bytes are sent and the type stays "DES".
                byte keyNumber = SelectedKeyNumber.Value;
                byte keyVersion = SelectedKeyVersion.Value;
                byte tmacKeyNo = SelectedTMACRamKeyNumber.Value;
                byte tmacKeyVersion = SelectedTMACRamKeyVersion.Value;
                byte[] KeyValue = null;
                string keyType = "DES";

                if (SWKeyStore.GetValueOrDefault())
                {
                    keyNumber = SelectedKey.KeyNr;
                    KeyValue = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    keyVersion = SelectedKey.SelectedKeyVersion;
                }

                // The option byte is always 0xff for this calculation.
                byte calcOption = 0xff;
                DesData CalcTMVAdt = new DesData();
                CalcTMVAdt.ArgumentMap.Add("Option", new List<object>() { calcOption, typeof(byte) });
                CalcTMVAdt.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                CalcTMVAdt.ArgumentMap.Add("TMACKeyNo", new List<object>() { keyNumber, typeof(byte) });
                CalcTMVAdt.ArgumentMap.Add("TMACKeyVer", new List<object>() { keyVersion, typeof(byte) });
                CalcTMVAdt.ArgumentMap.Add("SWKey", new List<object>() { KeyValue, typeof(byte[]) });
                CalcTMVAdt.ArgumentMap.Add("KeyType", new List<object>() { keyType, typeof(string) });
                CalcTMVAdt.ArgumentMap.Add("TMACRamKeyNo", new List<object>() { tmacKeyNo, typeof(byte) });
                CalcTMVAdt.ArgumentMap.Add("TMACRamKeyVer", new List<object>() { tmacKeyVersion, typeof(byte) });
                // The four hex texts are converted here, when the command runs, so edits made
                // after clicking but before the dispatcher runs the work are included.
                CalcTMVAdt.ArgumentMap.Add("DivInput", new List<object>() { HexStringConverter.StringToByteArray(DataFilDiversificationVal, MaskType.ErrorInput), typeof(byte[]) });
                CalcTMVAdt.ArgumentMap.Add("TMC", new List<object>() { HexStringConverter.StringToByteArray(TMACCounterUti, MaskType.ErrorInput), typeof(byte[]) });
                CalcTMVAdt.ArgumentMap.Add("UID", new List<object>() { HexStringConverter.StringToByteArray(UIDValue, MaskType.ErrorInput), typeof(byte[]) });
                CalcTMVAdt.ArgumentMap.Add("TMI", new List<object>() { HexStringConverter.StringToByteArray(TMACInput, MaskType.ErrorInput), typeof(byte[]) });


                DesData returnData = m_provider.ExecuteDESFireCommand("EV2CalculateTMV", CalcTMVAdt);
                if (returnData.Status == (int)StatusCode.Success)
                {
                    if (((byte[])((List<object>)returnData.ArgumentMap["TMV"])[0]) != null)
                    {
                        byte[] TMVValue_byte = (byte[])(((byte[])((List<object>)returnData.ArgumentMap["TMV"])[0]).Clone());
                        TMVValue = HexStringConverter.ByteArrayToString2(TMVValue_byte, MaskType.ErrorInput);
                    }

                }

            }));
        }

        #endregion
        /// <summary>
        /// Intentionally empty: all work is done by the command handlers.
        /// </summary>
        public override void Execute()
        {
            // Do nothing.
        }

        private bool CanExecuteCommand(object arg)
        {
            // The command argument is ignored; enablement depends only on the provider.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        // Serializes the contained data.
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The write order here is the stream format, and Deserialize must read in exactly this
            // order. SelectedKey is written through its getter, so the resolved key is stored. The
            // key-number, key-version and TMAC RAM key selections are not saved.
            try
            {

                formatter.Serialize(stream, m_DataFileAccessFileID);
                formatter.Serialize(stream, m_SelectedDataFileAccessFileID);
                formatter.Serialize(stream, m_SelectedFileCmdDataCommType);
                formatter.Serialize(stream, m_DataFileAccessOffset);
                formatter.Serialize(stream, m_DataFileAccessLength);
                formatter.Serialize(stream, m_IsSecApIdChkd);
                formatter.Serialize(stream, m_DataFileAccessData);
                formatter.Serialize(stream, m_NativeChainingOpt);
                formatter.Serialize(stream, m_ISOIECChaining);
                formatter.Serialize(stream, m_IsReturnTMACChkd);
                formatter.Serialize(stream, m_TMACCounter);
                formatter.Serialize(stream, m_TMACValue);
                formatter.Serialize(stream, m_TransactionMACReaderID);
                formatter.Serialize(stream, m_SelectedTransactionMACReaderID);
                formatter.Serialize(stream, m_TMIValue);
                formatter.Serialize(stream, m_DataFilDiversificationVal);
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, m_TMACCounterUti);
                formatter.Serialize(stream, m_TMACInput);
                formatter.Serialize(stream, m_UIDValue);
                formatter.Serialize(stream, m_TMVValue);
                formatter.Serialize(stream, m_IsDivChkd);

            }
            catch (Exception)
            {
                throw;
            }
        }

        // Fills the contained data that was serialized before.
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Values are restored through the property setters, so each raises Notify. The
                // selected key goes to m_DeserializedSelectedKey, which the SelectedKey getter
                // later hands to KeyStoreHelpers.
                DataFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDataFileAccessFileID = (string)formatter.Deserialize(stream);
                SelectedFileCmdDataCommType = (string)formatter.Deserialize(stream);
                DataFileAccessOffset = (string)formatter.Deserialize(stream);
                DataFileAccessLength = (string)formatter.Deserialize(stream);
                IsSecApIdChkd = (bool?)formatter.Deserialize(stream);
                DataFileAccessData = (string)formatter.Deserialize(stream);
                NativeChainingOpt = (bool?)formatter.Deserialize(stream);
                ISOIECChaining = (bool?)formatter.Deserialize(stream);
                IsReturnTMACChkd = (bool?)formatter.Deserialize(stream);
                TMACCounter = (string)formatter.Deserialize(stream);
                TMACValue = (string)formatter.Deserialize(stream);
                TransactionMACReaderID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedTransactionMACReaderID = (string)formatter.Deserialize(stream);
                TMIValue = (string)formatter.Deserialize(stream);
                DataFilDiversificationVal = (string)formatter.Deserialize(stream);
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                TMACCounterUti = (string)formatter.Deserialize(stream);
                TMACInput = (string)formatter.Deserialize(stream);
                UIDValue = (string)formatter.Deserialize(stream);
                TMVValue = (string)formatter.Deserialize(stream);
                IsDivChkd = (bool?)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }
        
    }
}
