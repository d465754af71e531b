/*
 * Backs a WPF view for the DESFire EV2 record-file and transaction-MAC commands. Bound properties
 * hold the hex strings and options the user enters. When a relay command runs, it packs them into
 * a DesData argument map and passes that, with the command's name, to the resolved IProvider on
 * the model's Dispatcher. Results from the reply map, such as read records, TMC, TMV and TMI, are
 * written back as hex strings into the same properties so the view shows them. Key choice spans a
 * hardware path, where a SAM key entry sets a type label, and a software path, where the key comes
 * from a clone of the presenter model's key store kept current by an observer. Serialize and
 * Deserialize persist the user's inputs in one fixed order that both must keep.
 */
using ActionService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using BraviNor.Hal;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using GALRENIA.Log;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using BraviNor;
using static GALRENIA.Modules.ModuleDESFire.ChangeFileSettings;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Class that handles the Record File commands
    /// </summary>
    public class RecordFileAccessModel : BaseModel, IRecordFileAccessModel
    {
        #region declarations
        /// <summary>
        /// Unity container kept so the provider and ModuleDESFirePresenterModel can be resolved
        /// later; the presenter model is resolved again from it on every KeyStoreModel read and on
        /// every observed key store change.
        /// </summary>
        private IUnityContainer m_container;
      
        /// <summary>
        /// Provider that runs every card command by name and reports whether EV2 commands can run;
        /// resolved once in the constructor under the name "Provider".
        /// </summary>
        private IProvider m_provider;
        
        /// <summary>
        /// HWKeyStore and SWKeyStore are kept as an exclusive pair by KeyStore_TypeSelection, with
        /// the hardware store as the starting choice.
        /// </summary>
        private Nullable<Boolean> m_HWKeyStore = true;
        private Nullable<Boolean> m_SWKeyStore = false;
        /// <summary>
        /// Together with a CurrentKeyType of 1, this flag gates the SAM key entry lookup in
        /// GetKeyEntryDetails.
        /// </summary>
        private Nullable<Boolean> m_Sam = false;
        /// <summary>
        /// Last key store type chosen; the CurrentKeyType getter overwrites it with 1 whenever the
        /// profile's SAM reader flag is 1.
        /// </summary>
        private int m_currentKeyType;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
       
        /// <summary>
        /// RAM key number and version are read only by the TMV calculation, and are sent on both
        /// the hardware and the software key paths.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;
        /// <summary>
        /// Display label for the SAM key type, set from the key entry in GetKeyEntryDetails; a type
        /// code the switch does not list leaves the old label in place.
        /// </summary>
        string m_SelectedHwKey;

        private readonly ISamDao m_SAMService;

        /// <summary>
        /// Latest clone of the presenter model's software key store; it is replaced on every
        /// KeyStoreModel get and on every observed change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;

        //Observer member variables.
        private readonly object m_eventLock = new object();
        /// <summary>
        /// Created on the first KeyStoreModel read and then kept, so the change handler is
        /// registered only once.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        //Variables for deserialzation of KeyStoreHelpers.
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Key read back by Deserialize; it is kept apart from m_SelectedKey and handed to
        /// KeyStoreHelpers.GetSelectedKey each time SelectedKey is read.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        //Key types reported by the SAM key entry.
        private const int KeyTypeTdeaDesfire = 0x00;
        private const int KeyTypeTdeaIsoCrc16 = 0x08;
        private const int KeyTypeMifare = 0x10;
        private const int KeyType3KTdeaIso = 0x18;
        private const int KeyTypeAes128 = 0x20;
        private const int KeyTypeAes192 = 0x28;
        private const int KeyTypeTdeaIsoCrc32 = 0x30;
        private const int KeyTypeAes256 = 0x38;
        private const int KeyTypeAes128Lrp = 0x40;
        #endregion

        #region Variables for each Record file control
        /// <summary>
        /// File numbers offered in the view as two-digit hex strings.
        /// </summary>
        private ObservableCollection<string> m_RecordFileAccessFileID;
        private string m_SelectedRecordFileAccessFileID = "";
        private string m_SelectedFileCmdRecordCommType = "";
        /// <summary>
        /// Record fields are kept as hex text and converted with HexStringConverter only when a
        /// command runs; the constructor seeds the numeric ones with six hex digits, which is three
        /// bytes.
        /// </summary>
        private string m_RecordFileAccessOffset = "";
        private string m_RecordFileNoofRecords = "";
        /// <summary>
        /// When true, bit 0x80 is OR-ed into the file number sent by the read, write and update
        /// commands.
        /// </summary>
        private Nullable<bool> m_IsSecApIdChkd = false;

        private string m_RecordNo = "";
        private string m_RecordFileLength = "";
        /// <summary>
        /// Source of the hex data for write and update, and target of the formatted records after a
        /// read.
        /// </summary>
        private string m_RecFileAccessData = "";
        /// <summary>
        /// Native and ISO/IEC chaining form an exclusive pair set by
        /// ExecuteRadioButtonCommandMasterDFKey; only ISOIECChaining is read by the commands, as
        /// bit 0x01 of the ISOOpt argument.
        /// </summary>
        private Nullable<Boolean> m_NativeChainingOpt = true;
        private Nullable<Boolean> m_ISOIECChaining = false;

        /// <summary>
        /// When true, Commit sets bit 0x01 of its option to ask for the transaction MAC;
        /// TMACCounter and TMACValue then receive the TMC and TMV from the reply.
        /// </summary>
        private Nullable<Boolean> m_IsReturnTMACChkd = false;
        private string m_TMACCounter = "";
        private string m_TMACValue = "";
        private ObservableCollection<string> m_TransactionMACReaderID;
        private string m_SelectedTransactionMACReaderID = "";
        /// <summary>
        /// Receives the TMI returned by the GetTMI command, shown as hex.
        /// </summary>
        private string m_TMIValue = "";
        private string m_DataFilDiversificationVal = "";

        /// <summary>
        /// Inputs to the TMV calculation, each entered as hex text; TMVValue receives the
        /// calculated result.
        /// </summary>
        private string m_TMACCounterUti = "";
        private string m_TMACInput = "";
        private string m_UIDValue = "";
        private string m_TMVValue = "";
        private Nullable<Boolean> m_IsDivChkd = false;
        #endregion

        /// <summary>
        /// Each command object is created lazily by its property getter and then reused for the
        /// lifetime of the model.
        /// </summary>
        private RelayCommand m_Cmd_DESCommitReaderIdCommand;
        private RelayCommand m_Cmd_DESGetTMICommand;
        private RelayCommand m_Cmd_DESCalculateTMVCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommandChaining;
        private RelayCommand m_Cmd_ReadRecordCommand;
        private RelayCommand m_Cmd_WriteRecordCommand;
        private RelayCommand m_Cmd_ClearRecordCommand;
        private RelayCommand m_Cmd_DESUpdateRecordCommand;
        private RelayCommand m_Cmd_CommitCommand;
        private RelayCommand m_Cmd_AbortCommand;

        /// <summary>
        /// Resolves the provider and seeds defaults; First() on the shared static lists throws if
        /// any of them is empty, so those lists must be filled before this model is built.
        /// </summary>
        public RecordFileAccessModel(IUnityContainer container)
            : 
            base("Record File Access ", container)
        {
            this.m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_RecordFileAccessFileID = new ObservableCollection<string>();
            // Each index is formatted as a two-digit hex byte; with an upper bound of 0 + 1 the
            // list holds one entry, "00", which then becomes the selected file.
            for (int i = 0; i < (0 + 1); i++)
	        {
                m_RecordFileAccessFileID.Add(string.Format("{0:X2}", (byte)i));
	        }
            m_SelectedRecordFileAccessFileID = m_RecordFileAccessFileID.First();
            // Comm mode starts as the first entry of the shared list; the execute methods compare
            // the selected value against exact strings.
            m_SelectedFileCmdRecordCommType = StaticViewModel.Instance.FileCmdDataCommType.First();
           
            // Hardware key number and version, and the RAM key pair below, default to the first
            // entries of the global key number lists.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();            
            
            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
            // Six hex digits give the three-byte values later sent as Offset, RecordNo,
            // RecordCount and RecordSize.
            m_RecordFileAccessOffset = "000000";
            m_RecordFileNoofRecords = "000000";
            m_RecordFileLength = "000000";
            m_RecordNo = "000000";
            m_TransactionMACReaderID = new ObservableCollection<string>();
            // Each reader ID choice is 32 hex digits, that is 16 bytes, sent as TMRI by the
            // CommitReaderId command.
            m_TransactionMACReaderID.Add("00000000000000000000000000000000");
            m_TransactionMACReaderID.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();
        }

        #region Commands
        /// <summary>
        /// gets Cmd_DESReadRecordCommand
        /// </summary>
        public ICommand Cmd_DESReadRecordCommand
        {
            // Built on first access and wired to CanExecuteCommand, so the button is enabled only
            // while the provider can run an EV2 command; the other card command getters follow the
            // same pattern.
            get
            {
                return m_Cmd_ReadRecordCommand
                  ?? (m_Cmd_ReadRecordCommand = new RelayCommand(ExecuteReadRecordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESWriteRecordCommand
        {
            get
            {
                return m_Cmd_WriteRecordCommand
                  ?? (m_Cmd_WriteRecordCommand = new RelayCommand(ExecuteWriteRecordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESUpdateRecordCommand
        {
            get
            {
                return m_Cmd_DESUpdateRecordCommand
                  ?? (m_Cmd_DESUpdateRecordCommand = new RelayCommand(ExecuteUpdateRecordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESClearRecordCommand
        {
            get
            {
                return m_Cmd_ClearRecordCommand
                  ?? (m_Cmd_ClearRecordCommand = new RelayCommand(ExecuteClearRecordCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// gets Cmd_DESCommitCommand
        /// </summary>
        public ICommand Cmd_DESCommitCommand
        {
            get
            {
                return m_Cmd_CommitCommand
                  ?? (m_Cmd_CommitCommand = new RelayCommand(ExecuteCommitCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// gets Cmd_DESAbortCommand
        /// </summary>
        public ICommand Cmd_DESAbortCommand
        {
            get
            {
                return m_Cmd_AbortCommand
                  ?? (m_Cmd_AbortCommand = new RelayCommand(ExecuteAbortCommand, CanExecuteCommand));
            }
        }

        public ICommand ChangeRadioButtonSelectionCommandChaining
        {
            // Unlike the card commands, this command is created without a CanExecute check.
            get
            {
                return m_ChangeRadioButtonSelectionCommandChaining
                    ?? (m_ChangeRadioButtonSelectionCommandChaining = new RelayCommand(ExecuteRadioButtonCommandMasterDFKey));
            }
        }

        public ICommand Cmd_DESCommitReaderIdCommand
        {
            get
            {
                return m_Cmd_DESCommitReaderIdCommand
                    ?? (m_Cmd_DESCommitReaderIdCommand = new RelayCommand(ExecuteCommitReaderIdCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESGetTMICommand
        {
            get
            {
                return m_Cmd_DESGetTMICommand
                    ?? (m_Cmd_DESGetTMICommand = new RelayCommand(ExecuteGetTMICommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESCalculateTMVCommand
        {
            get
            {
                return m_Cmd_DESCalculateTMVCommand
                    ??(m_Cmd_DESCalculateTMVCommand = new RelayCommand(ExecuteCalculateTMVCommand, CanExecuteCommand));
            }
        }
        #endregion

        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            get
            {
                return this.m_SelectedTMACRamKeyNumber;
            }
            set
            {
                this.m_SelectedTMACRamKeyNumber = value;
                // Each setter stores the value and raises the change notification under the
                // property's own name, which is what the view binding listens for.
                Notify("SelectedTMACRamKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
        {
            get
            {
                return this.m_SelectedTMACRamKeyVersion;
            }
            set
            {
                this.m_SelectedTMACRamKeyVersion = value;
                Notify("SelectedTMACRamKeyVersion");
            }
        }

        #region KeyStore Controls
        public int CurrentKeyType
        {
            get
            {
                // Reading this property has effects: a SAM reader flag of 1 forces the stored type
                // to 1, and every read rewrites HWKeyStore and SWKeyStore through
                // KeyStore_TypeSelection, raising their notifications.
                if (ProfileModel.SamReaderFlag == 1)
                    m_currentKeyType = 1;
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                // Setting the type clears the profile's SAM reader flag so later reads stop
                // forcing type 1, then refreshes the HW/SW pair for the new value.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Get the Key Entry  settings for selected KeyNo.
        /// The Key Entry for the respective Key No is retrieved
        /// and the Selected key providers type will be displayed accordingly.
        /// </summary>
        public void GetKeyEntryDetails()
        {

            //check the Connected reader mode is SAM AV2 and SAM is connected


            //Get the Key Entry Settings from the SAM AV2
            if (m_Sam == true && CurrentKeyType == 1)
            {
                // keyTypeInfo starts at 0, the value of KeyTypeTdeaDesfire, so when no key entry
                // was read but samData still reports status 0, the switch picks the TDEA - DESFire
                // label.
                int keyTypeInfo = 0;
                SamData samData = new SamData();

                // The SAM is queried only in AV2 mode; the key number sent is the byte value of
                // SelectedKeyNumber.
                if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    //Set the Argumentas and call GetKeyEntry
                    samData.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                    // samData is replaced by the service's reply, which the null checks below
                    // allow to be null; on null, no label is set.
                    samData = m_SAMService.Cmd_SAM_GetKeyEntry(samData);
                    if (samData != null)
                    {

                        if (samData.Status == 0)
                        {
                            //Retrieve the Key Entry 
                            BraviNor.Hal.SamAV2.KeyEntry keyEntry = (BraviNor.Hal.SamAV2.KeyEntry)(samData.ArgumentMap["KeyEntry"][0]);
                            // The key entry arrives as the first element of its argument list; its
                            // SET.keyType is the code matched by the switch below.
                            keyTypeInfo = (int)keyEntry.SET.keyType;
                        }
                    }

                }
                if (samData != null)
                {
                    if (samData.Status == 0)
                    {
                        // Maps the type code to a display label in m_SelectedHwKey; for example
                        // 0x20 gives "AES 128", while a code such as 0x48 matches no case and
                        // leaves the previous label.
                        switch (keyTypeInfo)
                        {

                            case KeyTypeTdeaDesfire:
                                this.m_SelectedHwKey = "TDEA - DESFire";
                                break;

                            case KeyTypeTdeaIsoCrc16:
                                this.m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                                break;

                            case KeyTypeMifare:
                                this.m_SelectedHwKey = "MIFARE";
                                break;

                            case KeyType3KTdeaIso:
                                this.m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                                break;

                            case KeyTypeAes128:
                                this.m_SelectedHwKey = "AES 128";
                                break;

                            case KeyTypeAes192:
                                this.m_SelectedHwKey = "AES 192";
                                break;

                            case KeyTypeTdeaIsoCrc32:
                                this.m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                                break;

                            case KeyTypeAes256:
                                this.m_SelectedHwKey = "AES 256";
                                break;

                            case KeyTypeAes128Lrp:
                                this.m_SelectedHwKey = "AES128 LRP";
                                break;



                        }
                    }
                }
            }
        }


        /// <summary>
        /// Gets the Boolean value as HWKeyStore.
        /// </summary>
        public Boolean? HWKeyStore
        {
            get { return m_HWKeyStore; }
            // Set together with SWKeyStore by KeyStore_TypeSelection; the TMV calculation reads
            // SWKeyStore to choose its key source.
            set { m_HWKeyStore = value; Notify("HWKeyStore"); }
        }


        /// <summary>
        /// Gets the Boolean value as SWKeyStore
        /// </summary>
        public Boolean? SWKeyStore
        {
            get { return m_SWKeyStore; }
            set { m_SWKeyStore = value; Notify("SWKeyStore"); }
        }


        /// <summary>
        /// Perfom changes to Key Store in UI according to 
        /// CurrentType.
        /// </summary>
        /// <param name="KeyType"></param>
        public void KeyStore_TypeSelection(int KeyType)
        {

            switch (KeyType)
            {
                // The Hardware value and any unknown value both select the hardware store, so
                // exactly one of the two flags is true after every call.
                case ((int)GALRENIA.Modules.KeyStore.KeyType.Hardware):
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;

                case ((int)GALRENIA.Modules.KeyStore.KeyType.Software):
                    HWKeyStore = false;
                    SWKeyStore = true;
                    break;
                default:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
            }

        }


        /// <summary>
        /// Gets or sets the <c>Key</c> Number.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                // Changing the key number first re-reads the SAM key entry, then re-applies the
                // HW/SW selection, and only then notifies, so the label is current when the view
                // refreshes.
                m_SelectedKeyNumber = value;

                //Get Key Entry details for SAM AV2
                GetKeyEntryDetails();

                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// Key Version property.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            // Key version is read only by the TMV calculation, and only on the hardware path; the
            // software path takes the version from SelectedKey.
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }

        /// <summary>
        /// Container object for the software Key store
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {



                // The presenter model is resolved and its software key store cloned on every read,
                // so each caller gets a fresh copy and m_KeyStoreModel is overwritten; the setter
                // only stores a value and raises no notification.
                ModuleDESFirePresenterModel presenterModel =
                      m_container.Resolve<ModuleDESFirePresenterModel>();


                m_KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

                if (m_observer == null)
                {
                    // The observer watches the presenter's own key store container, not the clone,
                    // and calls KeyStoreItemChanged whenever its KeyStoreChanged property changes.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel)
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
        /// This event is activated when a SAM key is updated in the 
        /// presenter model this way the this UI will get the changed item.          
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Handlers are added and removed under m_eventLock, so concurrent subscriptions
                // cannot lose each other.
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
        /// Gets or sets the Selected <see cref="IKeyStoreSWModel"/> Key.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Resolving the selected key is left to KeyStoreHelpers, given the current key,
                // the key read back by Deserialize and a fresh key store clone; the result
                // replaces m_SelectedKey without a notification.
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


        #region File ID
        public ObservableCollection<string> RecordFileAccessFileID
        {
            get { return m_RecordFileAccessFileID; }
            set { m_RecordFileAccessFileID = value; Notify("RecordFileAccessFileID"); }
        }

        public string SelectedRecordFileAccessFileID
        {
            get { return m_SelectedRecordFileAccessFileID; }
            // The selected file number is parsed as one byte by the read, write, update and clear
            // commands.
            set { m_SelectedRecordFileAccessFileID = value; Notify("SelectedRecordFileAccessFileID"); }
        }
        #endregion

        #region Comm Mode Control
        public string SelectedFileCmdRecordCommType
        {
            get { return m_SelectedFileCmdRecordCommType; }
            // Also read by the Commit command, where it decides option bit 0x10.
            set { m_SelectedFileCmdRecordCommType = value; Notify("SelectedFileCmdRecordCommType"); }
        }
        #endregion


        #region Record Access controls
        public string RecordFileAccessOffset
        {
            get { return m_RecordFileAccessOffset; }
            // Offset is sent by the write and update commands, not by read.
            set { m_RecordFileAccessOffset = value; Notify("RecordFileAccessOffset"); }
        }

        public string RecordFileNoofRecords
        {
            get { return m_RecordFileNoofRecords; }
            // Sent as RecordCount by the read command only.
            set { m_RecordFileNoofRecords = value; Notify("RecordFileNoofRecords");  }
        }

        public string RecordNo
        {
            get { return m_RecordNo; }
            set { m_RecordNo = value; Notify("RecordNo"); }
        }

        public string RecordFileLength
        {
            get { return m_RecordFileLength; }
            // Sent as RecordSize by the read command; its first parsed byte also sets the line
            // width when the read result is displayed.
            set { m_RecordFileLength = value; Notify("RecordFileLength"); }
        }

        public Nullable<bool> IsSecApIdChkd
        {
            get { return m_IsSecApIdChkd; }
            set { m_IsSecApIdChkd = value; Notify("IsSecApIdChkd"); }
        }

        public string RecFileAccessData
        {
            get { return m_RecFileAccessData; }
            set { m_RecFileAccessData = value; Notify("RecFileAccessData"); }
        }

        public Nullable<Boolean> NativeChainingOpt
        {

            get { return m_NativeChainingOpt; }
            set { m_NativeChainingOpt = value; Notify("NativeChainingOpt"); }
        }

        public Nullable<Boolean> ISOIECChaining
        {

            get { return m_ISOIECChaining; }
            // Only this flag of the chaining pair is turned into bit 0x01 of ISOOpt by the read,
            // write and update commands.
            set { m_ISOIECChaining = value; Notify("ISOIECChaining"); }
        }
        #endregion

        #region EV2Commit
        public Nullable<bool> IsReturnTMACChkd
        {
            get { return m_IsReturnTMACChkd; }
            set { m_IsReturnTMACChkd = value; Notify("IsReturnTMACChkd"); }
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
        #endregion
        #region EV2CommitReaderId
        public ObservableCollection<string> TransactionMACReaderID
        {
            get { return m_TransactionMACReaderID; }
            set { m_TransactionMACReaderID = value; Notify("TransactionMACReaderID"); }
        }

        public string SelectedTransactionMACReaderID
        {
            get { return m_SelectedTransactionMACReaderID; }
            set { m_SelectedTransactionMACReaderID = value; Notify("SelectedTransactionMACReaderID"); }
        }
        #endregion
        #region EV2GetTMI
        public string TMIValue
        {
            get { return m_TMIValue; }
            set { m_TMIValue = value; Notify("TMIValue"); }
        }
        #endregion
        #region EV2CalculateTMv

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

        public Nullable<Boolean> IsDivChkd
        {
            get { return m_IsDivChkd; }
            set { m_IsDivChkd = value; Notify("IsDivChkd"); }
        }
        #endregion



        /// <summary>
        /// Observer to notify a change in <see cref="KeyStoreSwModelContainer"/>.
        /// </summary>
        /// <param name="container"></param>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Takes a new clone through the KeyStoreModel setter, which raises no notification,
            // then passes that clone to KeyStoreChanged handlers if any are attached.
            ModuleDESFirePresenterModel presenterModel =
              m_container.Resolve<ModuleDESFirePresenterModel>();

            KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            if (m_KeyStoreChanged != null)
            {
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        #region execution methods

        /// <summary>
        /// Queues the read on the Dispatcher, so the command returns before the card is contacted.
        /// EV2ReadRecord is sent again while the card answers 0x71, each RxData chunk is appended
        /// to ResponseData, and the hex text is then split into one line per record for
        /// RecFileAccessData. Exceptions in this block are logged, not rethrown.
        /// </summary>
        private void ExecuteReadRecordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                try
                {
                    DesData adata = new DesData();

                    byte fileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.MaskTypeNA);
                    byte commMode = 0;
                    byte option = 0;                    
                    // Bit 0x80 of the file number follows IsSecApIdChkd and bit 0x01 of the option
                    // follows ISOIECChaining; file "00" with the checkbox set is sent as 0x80.
                    fileID |= IsSecApIdChkd == true ? (byte)0x80 : (byte)0x00;
                    option |= ISOIECChaining == true ? (byte)0x01 : (byte)0x00;
                    // Comm mode codes: "Plain" 0x00, "Plain + Maced" 0x10, "Fully Encipherd" 0x30;
                    // any other string falls back to 0x00. The selected string must match one of
                    // these exactly to get a non-plain mode.
                    if (SelectedFileCmdRecordCommType == "Plain")
                    {
                        commMode = 0x00;
                    }
                    else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                    {
                        commMode = (byte)0x10;
                    }
                    else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                    {
                        commMode = (byte)0x30;
                    }
                    else
                    {
                        commMode = 0x00;
                    }

                    adata.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                    adata.ArgumentMap.Add("ISOOpt", new List<object>() { option, typeof(byte) });
                    adata.ArgumentMap.Add("FileID", new List<object>() { fileID, typeof(byte) });
                    // Record number, record count and record size are sent as the byte arrays
                    // parsed from their hex strings.
                    adata.ArgumentMap.Add("RecordNo", new List<object>() { HexStringConverter.StringToByteArray(RecordNo, MaskType.MaskTypeNA), typeof(byte[]) });
                    adata.ArgumentMap.Add("RecordCount", new List<object>() { HexStringConverter.StringToByteArray(RecordFileNoofRecords, MaskType.MaskTypeNA), typeof(byte[]) });
                    adata.ArgumentMap.Add("RecordSize", new List<object>() { HexStringConverter.StringToByteArray(RecordFileLength, MaskType.MaskTypeNA), typeof(byte[]) });
                    // ResponseData starts as a one-byte placeholder; dataReceived tells the loop
                    // whether that placeholder has been replaced yet.
                    byte[] ResponseData = new byte[1];
                    bool dataReceived = false;
                    byte[] blocklen = new byte[3];
                    StringBuilder displayRecord = new StringBuilder();
                    // blocklen holds the parsed record size; only its first byte is used below to
                    // cut the output into lines.
                    blocklen = HexStringConverter.StringToByteArray(RecordFileLength, MaskType.MaskTypeNA);
                    DesData resData;
                    do
                    {
                        // Each pass sends the same argument map; status 0x71 means more data
                        // follows and the loop repeats, while any other status ends it.
                        resData = m_provider.ExecuteDESFireCommand("EV2ReadRecord", adata);

                        if (resData.Status == 0 | resData.Status == 0x71) //READ_ADDITIONAL_FRAME response
                        {
                            if (resData.Status == 0x00 || resData.Status == 0x71)
                            {
                                if (((byte[])resData.ArgumentMap["RxData"][0]) != null)
                                {
                                    // A copy of RxData is taken before it is merged into
                                    // ResponseData.
                                    byte[] responseData = (byte[])(((byte[])resData.ArgumentMap["RxData"][0]) as byte[]).Clone();

                                    if (responseData == null)
                                    {
                                        break; //We dont have more data so we break from here
                                    }
                                    // The first chunk replaces the placeholder; later chunks go
                                    // after the old end, so 4 bytes then 3 bytes give a 7-byte
                                    // buffer with the second chunk at index 4.
                                    if (dataReceived == false)
                                    {
                                        //resize the array  
                                        Array.Resize(ref ResponseData, responseData.Length);
                                        dataReceived = true;
                                        Array.Copy(responseData, 0, ResponseData, 0, responseData.Length);
                                    }
                                    else
                                    {
                                        int uiOldLength = ResponseData.Length;
                                        Array.Resize(ref ResponseData, ResponseData.Length + responseData.Length);
                                        Array.Copy(responseData, 0, ResponseData, uiOldLength, responseData.Length);
                                    }
                                    //For AMD 2.0 Feature starts
                                    adata.ArgumentMap.Remove("CommMode");
                                    // CommMode is removed and re-added with bit 0x02 set for any
                                    // further frame request; Fully Encipherd 0x30 becomes 0x32.
                                    commMode |= 0x02;
                                    adata.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                                    //For AMD 2.0 Feature Ends

                                }
                            }
                        }

                    } while (resData.Status == 0x71); // while the status is READ_ADDITIONAL_FRAME
                    
                    // The whole buffer is converted to hex once; the line splitting below works on
                    // this single string.
                    string uResponseData = HexStringConverter.ByteArrayToString2(ResponseData, MaskType.MaskTypeNA);
                    // The loop body runs at most once, since each branch breaks or returns; it is
                    // skipped when no data arrived, which leaves RecFileAccessData as an empty
                    // string.
                    while (ResponseData != null && dataReceived)
                    {
                        // The text is treated as two hex characters per byte, so a record size
                        // byte of 3 gives lines of 6 characters; a zero size byte, or text of 2
                        // characters or fewer, is shown as one line.
                        if (blocklen[0] != 0 && uResponseData.Length>2)
                        {

                           
                                int length = blocklen[0] * 2;
                                // If one record is longer than all the data read, a warning is
                                // shown and the data is displayed unsplit; the return skips the
                                // final assignment, which is already done here.
                                if (length > uResponseData.Length)
                                {
                                    MessageBox.Show("Record size is greater than available Record byte value. \nHence the data will be displayed in a single line.", "DESFIRE EV2 Read Record Warning");
                                    displayRecord.Append(uResponseData);
                                    RecFileAccessData = displayRecord.ToString();
                                    return;
                                }
                                displayRecord.Append(uResponseData, 0, length);
                                displayRecord.Append(Environment.NewLine);
                                // Worked case: 7 bytes read with record size 3 give 14 characters,
                                // shown as characters 0–5, 6–11, then 12–13, the short last line
                                // taking only what remains.
                                for (int i = length; i < (ResponseData.Length * 2); i = i + length)
                                {
                                    if ((i + length) > (ResponseData.Length*2) )
                                    {
                                        
                                        displayRecord.Append(uResponseData, i, (ResponseData.Length * 2) - i);
                                    }
                                    else
                                    {
                                        displayRecord.Append(uResponseData, i, length);
                                    }
                                    displayRecord.Append(Environment.NewLine);
                                }
                                break;

                           
                        }
                        else
                        {
                            displayRecord.Append(uResponseData);
                            break;
                        }
                    }
                    RecFileAccessData = displayRecord.ToString();
                }
                catch (Exception ex)
                {
                    // Failures are logged through the shared logger and the displayed data keeps
                    // whatever it held before.
                    String ExceptionMsg = "Exception Error Message : " + ex.Message;
                    SingletonLogger.Instance.Error(ExceptionMsg);
                }
            }));
        }

        /// <summary>
        /// Queues EV2WriteRecord on the Dispatcher with file number, comm mode, chaining option,
        /// offset, a three-byte length and the data bytes; the reply is not examined.
        /// </summary>
        private void ExecuteWriteRecordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();

                // File number bit 0x80, option bit 0x01 and the comm mode codes follow the same
                // rules as in the read command.
                byte fileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.MaskTypeNA);
                byte commMode = 0;
                byte option = 0;
                fileID |= IsSecApIdChkd == true ? (byte)0x80 : (byte)0x00;
                option |= ISOIECChaining == true ? (byte)0x01 : (byte)0x00;

                if (SelectedFileCmdRecordCommType == "Plain")
                {
                    commMode = 0x00;
                }
                else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                {
                    commMode = (byte)0x10;
                }
                else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                {
                    commMode = (byte)0x30;
                }
                else
                {
                    commMode = 0x00;
                }


                byte[] offset = HexStringConverter.StringToByteArray(RecordFileAccessOffset, MaskType.MaskTypeNA);
                adata.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                adata.ArgumentMap.Add("ISOOpt", new List<object>() { option, typeof(byte) });
                adata.ArgumentMap.Add("FileID", new List<object>() { fileID, typeof(byte) });
                adata.ArgumentMap.Add("Offset", new List<object>() { offset, typeof(byte[]) });

                //Add length
                string lenAppend = "0x";
                int indlength = 0;
                // Length in bytes is the hex digit count rounded up: "ABCDE" has 5 digits and
                // gives 3. A null data string leaves the length at 0 and the data text as just
                // "0x".
                if (RecFileAccessData != null)
                {
                    lenAppend = lenAppend.Insert(2, RecFileAccessData);
                    if (RecFileAccessData.Length % 2 == 0)
                    {
                        indlength = RecFileAccessData.Length / 2;
                    }
                    else
                    {
                        indlength = (RecFileAccessData.Length + 1) / 2;
                    }
                }
                // The length is packed least significant byte first into three bytes; 300 (0x12C)
                // becomes 2C 01 00, and bits above 24 are dropped.
                byte[] length = new byte[3];
                length[0] = (byte)(indlength & 0x000000FF);
                length[1] = (byte)((indlength & 0x0000FF00) >> 8);
                length[2] = (byte)((indlength & 0x00FF0000) >> 16);
                adata.ArgumentMap.Add("Length", new List<object>() { length, typeof(byte[]) });


                // The data string with the "0x" prefix is what HexStringConverter parses into the
                // bytes to write.
                byte[] WriteData = HexStringConverter.StringToByteArray(lenAppend, MaskType.MaskTypeNA);
                adata.ArgumentMap.Add("WriteDataBytes", new List<object>() { WriteData, typeof(byte[]) });
                m_provider.ExecuteDESFireCommand("EV2WriteRecord", adata);

            }));
        }

        /// <summary>
        /// Same argument layout as write, plus the record number, sent as EV2UpdateRecord; the
        /// record number goes under the key "RecNo" here but "RecordNo" in the read command.
        /// </summary>
        private void ExecuteUpdateRecordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();

                byte fileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.MaskTypeNA);
                byte commMode = 0;
                byte option = 0;
                option |= ISOIECChaining == true ? (byte)0x01 : (byte)0x00;
                fileID |= IsSecApIdChkd == true ? (byte)0x80 : (byte)0x00;
                if (SelectedFileCmdRecordCommType == "Plain")
                {
                    commMode = 0x00;
                }
                else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                {
                    commMode = (byte)0x10;
                }
                else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                {
                    commMode = (byte)0x30;
                }
                else
                {
                    commMode = 0x00;
                }


                adata.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                adata.ArgumentMap.Add("ISOOpt", new List<object>() { option, typeof(byte) });
                adata.ArgumentMap.Add("FileID", new List<object>() { fileID, typeof(byte) });
                adata.ArgumentMap.Add("RecNo", new List<object>() { HexStringConverter.StringToByteArray(RecordNo, MaskType.MaskTypeNA), typeof(byte[]) });
                adata.ArgumentMap.Add("Offset", new List<object>() { HexStringConverter.StringToByteArray(RecordFileAccessOffset, MaskType.MaskTypeNA), typeof(byte[]) });
                string lenAppend = "0x";
                int indlength = 0;
                // Here the byte count is the digit count halved with truncation, so "ABCDE" gives
                // 2 where the write command gives 3.
                if (RecFileAccessData != null)
                {
                    lenAppend = lenAppend.Insert(2, RecFileAccessData);
                    indlength = RecFileAccessData.Length / 2;
                }
                byte[] length = new byte[3];
                length[0] = (byte)(indlength & 0x000000FF);
                length[1] = (byte)((indlength & 0x0000FF00) >> 8);
                length[2] = (byte)((indlength & 0x00FF0000) >> 16);
                adata.ArgumentMap.Add("Length", new List<object>() { length, typeof(byte[]) });
                byte[] WriteData = HexStringConverter.StringToByteArray(lenAppend, MaskType.MaskTypeNA);
                adata.ArgumentMap.Add("WriteDataBytes", new List<object>() { WriteData, typeof(byte[]) });
                m_provider.ExecuteDESFireCommand("EV2UpdateRecord", adata);

            }));
        }

        /// <summary>
        /// Sends EV2ClearRecord with only the file number as selected; unlike read, write and
        /// update, no 0x80 bit, comm mode or chaining option is added.
        /// </summary>
        private void ExecuteClearRecordCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();

                byte fileID = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.MaskTypeNA);

                adata.ArgumentMap.Add("FileID", new List<object>() { fileID, typeof(byte) });
                m_provider.ExecuteDESFireCommand("EV2ClearRecord", adata);

            }));
        }

        /// <summary>
        /// Option bit 0x10 is set for "Plain + Maced" or "Fully Encipherd" and bit 0x01 when
        /// IsReturnTMACChkd is true, so Fully Encipherd with TMAC requested gives 0x11. On status
        /// 0, TMC and TMV are shown as hex when present.
        /// </summary>
        private void ExecuteCommitCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();
                byte option = 0;
                if (SelectedFileCmdRecordCommType == "Plain")
                {
                    option = 0x00;
                }
                else if (SelectedFileCmdRecordCommType == "Plain + Maced" || SelectedFileCmdRecordCommType == "Fully Encipherd")
                {
                    option = (byte)0x10;
                }
                else
                {
                    option = 0x00;
                }

                option |= IsReturnTMACChkd == true ? (byte)0x01 : (byte)0x00;
                adata.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                DesData resadata = m_provider.ExecuteDESFireCommand("EV2Commit", adata);
                if (resadata.Status == 0)
                {
                    // Each entry is checked separately, so a reply with a TMC but no TMV updates
                    // only the counter.
                    if (((byte[])resadata.ArgumentMap["TMC"][0]) != null)
                    {
                        byte[] TransactionMACCounter = (byte[])(((byte[])resadata.ArgumentMap["TMC"][0]) as byte[]).Clone();
                        TMACCounter = HexStringConverter.ByteArrayToString2(TransactionMACCounter, MaskType.MaskTypeNA);
                    }
                    if (((byte[])resadata.ArgumentMap["TMV"][0]) != null)
                    {
                        byte[] TransactionMACValue = (byte[])(((byte[])resadata.ArgumentMap["TMV"][0]) as byte[]).Clone();
                        TMACValue = HexStringConverter.ByteArrayToString2(TransactionMACValue, MaskType.MaskTypeNA);
                    }
                }


            }));
        }

        /// <summary>
        /// Sends EV2Abort with an empty argument map and ignores the reply.
        /// </summary>
        private void ExecuteAbortCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();
                m_provider.ExecuteDESFireCommand("EV2Abort", adata);

            }));
        }

        /// <summary>
        /// Radio buttons pass "NAT_CHN" or "ISOIEC" as the command parameter; anything else,
        /// including null, selects native chaining.
        /// </summary>
        private void ExecuteRadioButtonCommandMasterDFKey(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch (((string)arg))
                {

                    case "NAT_CHN":
                        NativeChainingOpt = true;
                        ISOIECChaining = false;
                        break;
                    case "ISOIEC":
                        NativeChainingOpt = false;
                        ISOIECChaining = true;
                        break;
                    default:
                        NativeChainingOpt = true;
                        ISOIECChaining = false;
                        break;
                }
            }));
        }

        private void ExecuteCommitReaderIdCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();
                // The selected reader ID is parsed from its 32 hex digits into the TMRI bytes; on
                // status 0 the EncTMRI entry of the reply is read and copied.
                adata.ArgumentMap.Add("TMRI", new List<object>() { HexStringConverter.StringToByteArray(SelectedTransactionMACReaderID, MaskType.MaskTypeNA), typeof(byte[]) });
                DesData resdata = m_provider.ExecuteDESFireCommand("EV2CommitReaderId", adata);
                if (resdata.Status == 0)
                {
                    if (((byte[])resdata.ArgumentMap["EncTMRI"][0]) != null)
                    {
                        byte[] EncTMRI = (byte[])(((byte[])resdata.ArgumentMap["EncTMRI"][0]) as byte[]).Clone();
                    }
                }

            }));
        }

        /// <summary>
        /// TMI is read from the reply without checking Status, and shown as hex in TMIValue when
        /// present.
        /// </summary>
        private void ExecuteGetTMICommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData adata = new DesData();

                DesData resdata = m_provider.ExecuteDESFireCommand("EV2GetTMI", adata);
                if (((byte[])resdata.ArgumentMap["TMI"][0]) != null)
                {
                    byte[] TMIVal = (byte[])(((byte[])resdata.ArgumentMap["TMI"][0]) as byte[]).Clone();
                    TMIValue = HexStringConverter.ByteArrayToString2(TMIVal, MaskType.MaskTypeNA);
                }

                
            }));
        }

        /// <summary>
        /// Builds the EV2CalculateTMV request. The hardware key number and version come from their
        /// selections; with the software store, SelectedKey supplies the key number, raw key bytes,
        /// key type and version instead. The RAM key number and version come from their own
        /// selections either way.
        /// </summary>
        private void ExecuteCalculateTMVCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                
                byte TMACKeyNo = SelectedKeyNumber.Value;
                byte TMACKeyVer = SelectedKeyVersion.Value;
                byte TMACRamKeyNo = SelectedTMACRamKeyNumber.Value;
                byte TMACRamKeyVer = SelectedTMACRamKeyVersion.Value;
                // With the hardware store, the software key stays null and the key type stays
                // "DES".
                byte[] SWKey = null;
                string keyType = "DES";
                if (SWKeyStore == true)
                {
                    // Each SelectedKey read resolves the key again against a fresh key store
                    // clone.
                    TMACKeyNo = SelectedKey.KeyNr;
                    SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    TMACKeyVer = SelectedKey.SelectedKeyVersion;
                }

                // Option is always 0xFF for this request.
                byte option = 0xff;
                DesData adata = new DesData();
                adata.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                // UseSWKeyStore carries the nullable flag as it is, tagged as bool.
                adata.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                adata.ArgumentMap.Add("TMACKeyNo", new List<object>() { TMACKeyNo, typeof(byte) });
                adata.ArgumentMap.Add("TMACKeyVer", new List<object>() { TMACKeyVer, typeof(byte) });
                adata.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                adata.ArgumentMap.Add("KeyType", new List<object>() { (string)keyType, typeof(string) });
                adata.ArgumentMap.Add("TMACRamKeyNo", new List<object>() { TMACRamKeyNo, typeof(byte) });
                adata.ArgumentMap.Add("TMACRamKeyVer", new List<object>() { TMACRamKeyVer, typeof(byte) });
                // Diversification input, TMC, UID and TMI are parsed from their hex text; the TMV
                // in the reply is shown only on status 0.
                adata.ArgumentMap.Add("DivInput", new List<object>() { HexStringConverter.StringToByteArray(DataFilDiversificationVal,MaskType.MaskTypeNA), typeof(byte[]) });
                adata.ArgumentMap.Add("TMC", new List<object>() { HexStringConverter.StringToByteArray(TMACCounterUti, MaskType.MaskTypeNA), typeof(byte[]) });
                adata.ArgumentMap.Add("UID", new List<object>() { HexStringConverter.StringToByteArray(UIDValue, MaskType.MaskTypeNA), typeof(byte[]) });
                adata.ArgumentMap.Add("TMI", new List<object>() { HexStringConverter.StringToByteArray(TMACInput, MaskType.MaskTypeNA), typeof(byte[]) });
                DesData resdata = m_provider.ExecuteDESFireCommand("EV2CalculateTMV", adata);
                if (resdata.Status == 0)
                {
                    if (((byte[])resdata.ArgumentMap["TMV"][0]) != null)
                    {
                        byte[] TMVVal = (byte[])(((byte[])resdata.ArgumentMap["TMV"][0]) as byte[]).Clone();
                        TMVValue = HexStringConverter.ByteArrayToString2(TMVVal, MaskType.MaskTypeNA);
                    }
                }



            }));
        }

        #endregion


        #region ICommandSource members

        /// <summary>
        /// Part of the base contract; it does nothing here because each action runs through its own
        /// relay command.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Method to determine whether the commend can be executed or not.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // Every card command's CanExecute defers to the provider, so the buttons follow the
            // reader's EV2 readiness.
            return (m_provider.CanExecuteDESFireEV2Command());
        }

        #endregion

        #region ISerializable methods

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Writes 24 values in a fixed order that Deserialize reads back the same way;
                // adding, removing or moving one here needs the same change there, or later values
                // are read as the wrong types. Reading SelectedKey here runs the key store
                // resolution.
                formatter.Serialize(stream, RecordFileAccessFileID);
                formatter.Serialize(stream, SelectedRecordFileAccessFileID);
                formatter.Serialize(stream, SelectedFileCmdRecordCommType);
                formatter.Serialize(stream, RecordFileAccessOffset);
                formatter.Serialize(stream, RecordFileNoofRecords);
                formatter.Serialize(stream, IsSecApIdChkd);
                formatter.Serialize(stream, RecordNo);
                formatter.Serialize(stream, RecordFileLength);
                formatter.Serialize(stream, RecFileAccessData);
                formatter.Serialize(stream, NativeChainingOpt);
                formatter.Serialize(stream, ISOIECChaining);
                formatter.Serialize(stream, IsReturnTMACChkd);
                formatter.Serialize(stream, TMACCounter);
                formatter.Serialize(stream, TMACValue);
                formatter.Serialize(stream, TransactionMACReaderID);
                formatter.Serialize(stream, SelectedTransactionMACReaderID);
                formatter.Serialize(stream, TMIValue);
                formatter.Serialize(stream, DataFilDiversificationVal);
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, TMACCounterUti);
                formatter.Serialize(stream, TMACInput);
                formatter.Serialize(stream, UIDValue);
                formatter.Serialize(stream, TMVValue);
                formatter.Serialize(stream, IsDivChkd);

                

            }
            catch (Exception)
            {
                // Any failure is passed to the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Deserialize method.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Values go through the property setters, so each raises its notification; the
                // saved lists replace the current ones wholesale.
                RecordFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedRecordFileAccessFileID = (string)formatter.Deserialize(stream);
                SelectedFileCmdRecordCommType = (string)formatter.Deserialize(stream);
                RecordFileAccessOffset = (string)formatter.Deserialize(stream);
                RecordFileNoofRecords = (string)formatter.Deserialize(stream);
                IsSecApIdChkd = (Nullable<Boolean>)formatter.Deserialize(stream);
                RecordNo = (string)formatter.Deserialize(stream);
                RecordFileLength = (string)formatter.Deserialize(stream);
                RecFileAccessData = (string)formatter.Deserialize(stream);
                NativeChainingOpt = (Nullable<Boolean>)formatter.Deserialize(stream);
                ISOIECChaining = (Nullable<Boolean>)formatter.Deserialize(stream);
                IsReturnTMACChkd = (Nullable<Boolean>)formatter.Deserialize(stream);
                TMACCounter = (string)formatter.Deserialize(stream);
                TMACValue = (string)formatter.Deserialize(stream);
                TransactionMACReaderID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedTransactionMACReaderID = (string)formatter.Deserialize(stream);
                TMIValue = (string)formatter.Deserialize(stream);
                DataFilDiversificationVal = (string)formatter.Deserialize(stream);
                // The saved key goes to m_DeserializedSelectedKey rather than SelectedKey, so the
                // next SelectedKey read can resolve it against the current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                TMACCounterUti = (string)formatter.Deserialize(stream);
                TMACInput = (string)formatter.Deserialize(stream);
                UIDValue = (string)formatter.Deserialize(stream);
                TMVValue = (string)formatter.Deserialize(stream);
                IsDivChkd = (Nullable<Boolean>)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
