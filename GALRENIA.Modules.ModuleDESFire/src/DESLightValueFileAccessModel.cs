/*
 * Runs value-file and transaction-MAC commands against a card through an IProvider taken from the
 * Unity container, and exposes their inputs and results as bindable properties. Each ICommand is
 * built on first access and enabled by the provider's CanExecuteDESFireLightCommand. Its handler
 * queues work on the Dispatcher, where it fills a DesData argument map from bound hex strings,
 * calls ExecuteDESFireCommand with a command name, and writes any returned bytes back as hex text.
 * Key selections feed the TMV calculation: hardware key and RAM key numbers and versions, or a
 * software key from a cloned key store. That clone is replaced whenever the presenter's key store
 * reports a change, and KeyStoreChanged subscribers are then told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;
using System.Collections.ObjectModel;
using GALRENIA.Modules.ProfileManager;
using System.Windows.Input;
using System.Runtime.Serialization;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using static BraviNor.Hal.SamAV2;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// View model for the value-file screen; BaseModel receives the title " Value File Access "
    /// along with the container, and Notify raises the change notifications that every setter below
    /// relies on.
    /// </summary>
    public class DESLightValueFileAccessModel : BaseModel, IDESLightValueFileAccessModel
    {
        
        #region Member Variables

        /// <summary>
        /// Kept so that KeyStoreModel and KeyStoreItemChanged can resolve the
        /// ModuleDESFirePresenterModel each time they need the presenter's current key store.
        /// </summary>
        private IUnityContainer m_container = null;
        /// <summary>
        /// Every card command and the shared CanExecute check go through this provider, so it must
        /// be resolved before any command property is read.
        /// </summary>
        private IProvider m_provider;
        /// <summary>
        /// Stays 0 unless set through CurrentKeyType, or forced to 1 by its getter when
        /// ProfileModel.SamReaderFlag is 1.
        /// </summary>
        private int m_currentKeyType = 0;

        /// <summary>
        /// Receives a text label of the key type that GetKeyEntryDetails reads back for the
        /// selected hardware key number.
        /// </summary>
        private string m_SelectedHwKey;
        private readonly ISamDao m_SAMService;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Created lazily by the KeyStoreModel getter from the presenter's key store, and replaced
        /// by KeyStoreItemChanged.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel = null;
        /// <summary>
        /// Registered once, on the first KeyStoreModel read, against the presenter's container
        /// rather than against the clone held above.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey = null;
        private IKeyStoreSWModel m_DeserializedSelectedKey = null;
        /// <summary>
        /// For each of these pairs only the byte Value goes into the command arguments; the string
        /// Key is what the user picks from.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;
        private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;
        /// <summary>
        /// Nullable flags bound to UI check controls; the command code compares them with "==
        /// true", so null acts like false.
        /// </summary>
        private bool? m_HWKeyStore = false;
        /// <summary>
        /// True by default, so the TMV calculation takes its key from SelectedKey unless the user
        /// switches away from the software store.
        /// </summary>
        private bool? m_SWKeyStore = true;
        /// <summary>
        /// GetKeyEntryDetails does any work only while this is true.
        /// </summary>
        private bool? m_Sam = false;

        /// <summary>
        /// Hex text of the target file; every value command parses it into one byte with
        /// HexStringConverter.StringToByte.
        /// </summary>
        private string m_SelectedValueFileAccessFileID = "";
        private ObservableCollection<string> m_ValueFileAccessFileID;

        /// <summary>
        /// Serves both directions: parsed into bytes as the amount for credit, debit and limited
        /// credit, and overwritten with the card's answer by GetValue.
        /// </summary>
        private string m_ValueFileValue = "";

        /// <summary>
        /// Matched by exact string against three labels to choose the communication mode byte; any
        /// other text falls back to 0x00.
        /// </summary>
        private string m_SelectedFileCmdValueCommType = "";

        private bool? m_IsReturnTMACChkd = false;
        private string m_TMACCounter = "";
        private string m_TMACValue="";
        private ObservableCollection<string> m_TransactionMACReaderID;
        private string m_SelectedTransactionMACReaderID = "";
        /// <summary>
        /// Output of GetTMI, as hex text.
        /// </summary>
        private string m_TMIValue = "";
        /// <summary>
        /// The following strings are hex inputs to the TMV calculation, apart from m_TMVValue,
        /// which holds its result.
        /// </summary>
        private string m_DataFilDiversificationVal = "";
        private string m_TMACCounterUti = "";
        private string m_TMACInput = "";
        private string m_UIDValue = "";
        private string m_TMVValue = "";
        private bool? m_IsDivChkd = false;

        /// <summary>
        /// Guards add and remove of the KeyStoreChanged event.
        /// </summary>
        private readonly object m_eventLock = new object();
        
        #endregion // Member Variables


        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DESLightValueFileAccessModel(IUnityContainer container,  IEventAggregator eventAggregator)
            : base(" Value File Access ",container)
        {
            // The container is stored before anything else because the properties resolve through
            // it later.
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Resolves the named registration "Provider"; the constructor cannot finish without
            // it, and every command depends on it.
            m_provider = container.Resolve<IProvider>("Provider");

           // DESLight value file Commands

            m_ValueFileAccessFileID = new ObservableCollection<string>();

            // Only one file ID is offered, so the First call below always selects "03".
            m_ValueFileAccessFileID.Add("03");
            
            m_SelectedValueFileAccessFileID = m_ValueFileAccessFileID.First();

            // Default amount of eight hex digits, shown until the user edits it or GetValue
            // replaces it.
            m_ValueFileValue = "00000000";


            m_TransactionMACReaderID = new ObservableCollection<string>();

            // Two fixed choices of 32 hex digits each; the first one added becomes the default
            // selection.
            m_TransactionMACReaderID.Add("00000000000000000000000000000000");
            m_TransactionMACReaderID.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");

            m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();
           
            
            /* TMAC Commands */

            m_SelectedFileCmdValueCommType = (StaticViewModel.Instance.FileCmdDataCommType).First();



            // Each selection starts at the first entry of its shared list; First throws
            // InvalidOperationException if a list is empty, so these lists must be filled before
            // this model is built.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
        }

        #endregion // Constructors

        #region Commands

        private RelayCommand m_Cmd_DESLightGetTMI;
        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards.
        /// All six commands share CanExecuteCommand, so they are enabled or disabled together.
        /// </summary>
        public ICommand Cmd_DESLightGetTMI
        {
            get
            {
                return
                    m_Cmd_DESLightGetTMI ?? (m_Cmd_DESLightGetTMI = new RelayCommand(ExecuteDESLightGetTMI,
                                                                                     CanExecuteCommand));
            }
        }


        private RelayCommand m_Cmd_DESLightCalculateTMV;
        /// <summary>
        /// Computes a transaction MAC value from the key selections and the four hex inputs, and
        /// shows the result in TMVValue.
        /// </summary>
        public ICommand Cmd_DESLightCalculateTMV
        {
            get
            {
                return
                    m_Cmd_DESLightCalculateTMV ?? (m_Cmd_DESLightCalculateTMV = new RelayCommand(ExecuteDESLightCalculateTMV,
                                                                                     CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_DESLightGetValue;
        /// <summary>
        /// Reads the selected value file and puts the card's answer into ValueFileValue.
        /// </summary>
        public ICommand Cmd_DESLightGetValue
        {
            get
            {
                return
                    m_Cmd_DESLightGetValue ?? (m_Cmd_DESLightGetValue = new RelayCommand(ExecuteDESLightGetValue,
                                                                                    CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_DESLightCredit;
        /// <summary>
        /// Sends ValueFileValue as a credit amount; no property is updated afterwards, so the user
        /// has to run GetValue to see the new balance.
        /// </summary>
        public ICommand Cmd_DESLightCredit
        {
            get
            {
                return
                    m_Cmd_DESLightCredit ?? (m_Cmd_DESLightCredit = new RelayCommand(ExecuteDESLightCredit,
                                                                                    CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_DESLightDebit;
        /// <summary>
        /// Debit counterpart of the credit command, with the same arguments and the same lack of
        /// any update to the UI.
        /// </summary>
        public ICommand Cmd_DESLightDebit
        {
            get
            {
                return
                    m_Cmd_DESLightDebit ?? (m_Cmd_DESLightDebit = new RelayCommand(ExecuteDESLightDebit,
                                                                                    CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_DESLightLimitedCredit;
        /// <summary>
        /// Limited-credit counterpart, built with the same arguments as credit and debit.
        /// </summary>
        public ICommand Cmd_DESLightLimitedCredit
        {
            get
            {
                return
                    m_Cmd_DESLightLimitedCredit ?? (m_Cmd_DESLightLimitedCredit = new RelayCommand(ExecuteDESLightLimitedCredit,
                                                                                    CanExecuteCommand));
            }
        }
        #endregion // Commands


        #region Methods

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute()
        {
        }

        #region KeyStore KeyType Selection

        /// <summary>
        /// SelectedKeyType Selection Property
        /// </summary>	
        public int CurrentKeyType
        {
            // Reading has side effects: a SamReaderFlag of 1 forces the stored type to 1, and
            // KeyStore_TypeSelection is called on every read.
            get
            {
              
                               if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            // Writing clears ProfileModel.SamReaderFlag, so a user choice survives later reads.
            // Example: flag 1, user sets 0, flag becomes 0, and the getter then returns 0 instead
            // of forcing 1.
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Looks up the selected hardware key's type and stores a label for it in m_SelectedHwKey.
        /// This needs both m_Sam true and CurrentKeyType 1, and reading CurrentKeyType can itself
        /// switch the type to 1.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            int keyTypeData;
            SamData CheckSamVersion;
            if (m_Sam == true)
            {
                     if (CurrentKeyType == 1)
                   {
                        // Starts at 0 so that, on success, a missing or unread type code maps to
                        // the "TDEA - DESFire" label.
                        keyTypeData = 0;
                        CheckSamVersion = new SamData();
                        // The key entry is queried only in AV2 mode; otherwise CheckSamVersion
                        // stays the freshly built SamData and keyTypeData stays 0.
                        if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                        {
                            // The argument list holds the value and its type, the same shape the
                            // DesData maps below use.
                            CheckSamVersion.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });

                            CheckSamVersion = m_SAMService.Cmd_SAM_GetKeyEntry(CheckSamVersion);

                            if ((CheckSamVersion != null) && (CheckSamVersion.Status == 0))
                            {
                                // Takes the first element of the returned "KeyEntry" list, casts
                                // it to KeyEntry, and reads its keyType as an int code.
                                var keyEntry = ((KeyEntry)(CheckSamVersion.ArgumentMap["KeyEntry"]).ElementAt(0));

                                keyTypeData = (int)keyEntry.SET.keyType;

                            }
                        }

                         // The label changes only on status 0. Codes step by 8, for example 32
                         // gives "AES 128" and 64 gives "AES128 LRP"; a code not listed leaves the
                         // previous label in place.
                         if ((CheckSamVersion != null) && (CheckSamVersion.Status == 0))
                            {
                        switch (keyTypeData)
                        {
                            case 0:
                                m_SelectedHwKey = "TDEA - DESFire";
                                break;
                            case 8:
                                m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                                break;
                            case 16:
                                m_SelectedHwKey = "MIFARE";
                                break;
                            case 24:
                                m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                                break;
                            case 32:
                                m_SelectedHwKey = "AES 128";
                                break;
                            case 40:
                                m_SelectedHwKey = "AES 192";
                                break;
                            case 48:
                                m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                                break;
                            case 56:
                                m_SelectedHwKey = "AES 256";
                                break;
                            case 64:
                                m_SelectedHwKey = "AES128 LRP";
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SelectedTMACRamKeyNumber Property
        /// </summary>	
        public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
        {
            // Its byte is always sent as TMACRamKeyNo, even when the software key store supplies
            // the other key values.
            get { return m_SelectedTMACRamKeyNumber; }
            set
            {
                m_SelectedTMACRamKeyNumber = value;
                Notify("SelectedTMACRamKeyNumber");
            }
        }

        /// <summary>
        /// SelectedTMACRamKeyVersion Property
        /// </summary>	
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
        /// HWKeyStore Property
        /// </summary>	
        public bool? HWKeyStore
        {
            // Plain bound flag; setting it does not clear SWKeyStore, so the two are not kept
            // mutually exclusive here.
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        /// <summary>
        /// SWKeyStore Property
        /// </summary>	
        public bool? SWKeyStore
        {
            // When true, ExecuteDESLightCalculateTMV replaces the hardware key number, version and
            // type with values from SelectedKey and also sends the key bytes.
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

        /// <summary>
        /// SelectedKeyNumber Property
        /// </summary>	
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            // The new value is stored before GetKeyEntryDetails runs because that method reads
            // SelectedKeyNumber.Value for its lookup; the notification is raised last, after the
            // label is refreshed.
            set
            {
                m_SelectedKeyNumber = value;
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// SelectedKeyVersion Property
        /// </summary>	
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }
        #endregion

        #region KeyStore Selection

        /// <summary>
        /// KeyStore Model used for presentation.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            // The presenter is resolved on every read. Only the first read takes a Clone of its
            // KeyStoreSwModel; later reads return the stored instance until KeyStoreItemChanged
            // replaces it.
            get
            {
                // Get presenter model.
                ModuleDESFirePresenterModel presenter = m_container.Resolve<ModuleDESFirePresenterModel>();
                
                // Clone current keystore from container.
                if (m_KeyStoreModel == null)
                    m_KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                
                // Create property observer.
                if (m_observer == null)
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenter.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                
                return m_KeyStoreModel;
            }
            // Assigning here raises no notification; listeners learn of a refresh only through the
            // KeyStoreChanged event.
            set { m_KeyStoreModel = value; }
        }

        /// <summary>
        /// KeyStore Changed Event.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        /// <summary>
        /// Custom accessors serialize subscribe and unsubscribe on m_eventLock, because combining
        /// or removing delegates is not atomic and concurrent changes could otherwise lose a
        /// handler.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { lock (m_eventLock) { m_KeyStoreChanged += value; } }
            remove { lock (m_eventLock) { m_KeyStoreChanged -= value; } }
        }

        /// <summary>
        /// Selected Key Model.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            // Every read recomputes the key through KeyStoreHelpers.GetSelectedKey from the
            // current key, the deserialized key and KeyStoreModel (which may trigger the lazy
            // clone), so a value assigned through the setter can be replaced on the next read.
            get
            {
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

        #region DESLight value file Commands

        /// <summary>
        /// ValueFileAccessFileID Property
        /// </summary>	
        public ObservableCollection<string> ValueFileAccessFileID
        {
            get { return m_ValueFileAccessFileID; }
            set
            {
                m_ValueFileAccessFileID = value;
                Notify("ValueFileAccessFileID");
            }
        }

        /// <summary>
        /// SelectedValueFileAccessFileID Property
        /// </summary>	
        public string SelectedValueFileAccessFileID
        {
            // Parsed as one hex byte, for example "03", into the FileID argument of every value
            // command.
            get { return m_SelectedValueFileAccessFileID; }
            set
            {
                m_SelectedValueFileAccessFileID = value;
                Notify("SelectedValueFileAccessFileID");
            }
        }

        /// <summary>
        /// ValueFileValue Property
        /// </summary>	
        public string ValueFileValue
        {
            // A GetValue reply overwrites whatever amount the user typed.
            get { return m_ValueFileValue; }
            set
            {
                m_ValueFileValue = value;
                Notify("ValueFileValue");
            }
        }

        /// <summary>
        /// FileCmdValueCommType Property
        /// </summary>	
        public string SelectedFileCmdValueCommType
        {
            // Must match "Plain", "Plain + Maced" or "Fully Encipherd" exactly, including that
            // spelling, to pick a mode other than the 0x00 fallback.
            get { return m_SelectedFileCmdValueCommType; }
            set
            {
                m_SelectedFileCmdValueCommType = value;
                Notify("SelectedFileCmdValueCommType");
            }
        }



        /// <summary>
        /// IsReturnTMACChkd Property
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

        /// <summary>
        /// IsDivChkd Property
        /// </summary>	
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
        /// TMACCounter Property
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

        /// <summary>
        /// TMACValue Property
        /// </summary>	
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
        /// TransactionMACReaderID Property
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

        /// <summary>
        /// SelectedTransactionMACReaderID Property
        /// </summary>	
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
        /// TMIValue Property
        /// </summary>	
        public string TMIValue
        {
            // Set only by GetTMI after a successful reply with a non-null "TMI" entry.
            get { return m_TMIValue; }
            set
            {
                m_TMIValue = value;
                Notify("TMIValue");
            }
        }

        /// <summary>
        /// DataFilDiversificationVal Property
        /// </summary>	
        public string DataFilDiversificationVal
        {
            // Sent as the DivInput argument of the TMV calculation after hex parsing.
            get { return m_DataFilDiversificationVal; }
            set
            {
                m_DataFilDiversificationVal = value;
                Notify("DataFilDiversificationVal");
            }
        }
            
            /// <summary>
        /// TMACCounterUti Property
        /// </summary>	
        public string TMACCounterUti
        {
            // Sent under the "TMC" key of the TMV calculation.
            get { return m_TMACCounterUti; }
            set
            {
                m_TMACCounterUti = value;
                Notify("TMACCounterUti");
            }
        }


            /// <summary>
        /// TMACInput Property
        /// </summary>	
        public string TMACInput
        {
            // Sent under the "TMI" key of the TMV calculation; it is separate from TMIValue, which
            // GetTMI fills.
            get { return m_TMACInput; }
            set
            {
                m_TMACInput = value;
                Notify("TMACInput");
            }
        }


        
        /// <summary>
        /// UIDValue Property
        /// </summary>	
        public string UIDValue
        {
            // Sent as the UID argument of the TMV calculation.
            get { return m_UIDValue; }
            set
            {
                m_UIDValue = value;
                Notify("UIDValue");
            }
        }

        /// <summary>
        /// TMVValue Property
        /// </summary>	
        public string TMVValue
        {
            // Set only by the TMV calculation after a successful reply with a non-null "TMV"
            // entry.
            get { return m_TMVValue; }
            set
            {
                m_TMVValue = value;
                Notify("TMVValue");
            }
        }
        #endregion
        
                #region Command Execution

        /// <summary>
        /// Returns true if the execution of commands is allowed, otherwise false.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // The command argument is ignored; the provider alone decides whether the six commands
            // are available.
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Internally handle keystore item changed.
        /// </summary>
        /// <param name="container"></param>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Clone model.
            ModuleDESFirePresenterModel model = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Takes a new clone from a freshly resolved presenter rather than from the container
            // argument, and assigns it through the property so no notification is raised.
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Notify event listeners.
            EventHandler<KeyStoreChangedEventArgs> controlEvent = m_KeyStoreChanged;
            if (controlEvent != null)
                controlEvent(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }



        /// <summary>
        /// Reads the transaction MAC input from the card and shows it as hex.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightGetTMI(object arg)
        {
            // BeginInvoke queues the body on the Dispatcher at Normal priority and returns at
            // once, so the card call and the property update both run on the dispatcher thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // parameters for execution
                DesData Pro = new DesData();

                // An empty DesData: this command takes no arguments.
                DesData result = m_provider.ExecuteDESFireCommand("DESLightGetTMI", Pro);
                

                // Status 0 counts as success; on any other status, or a null entry, TMIValue keeps
                // its previous text.
                if (result.Status == 0 && result.ArgumentMap["TMI"][0] != null)
                {
                    
                   

                    // Works on a copy of the returned array before converting it to hex text.
                    byte[] tmi = (byte[])((byte[])result.ArgumentMap["TMI"][0]).Clone();
                                              
                    TMIValue = HexStringConverter.ByteArrayToString2(tmi, MaskType.HexMask);
                }
            });
        }

        private void ExecuteDESLightCalculateTMV(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // Starts from the hardware selections, so these values are used whenever
                // SWKeyStore is false or null.
                byte tmacKeyNo = SelectedKeyNumber.Value;
                byte tmacKeyVer = SelectedKeyVersion.Value;
                byte tmacRamKeyNo = SelectedTMACRamKeyNumber.Value;
                byte tmacRamKeyVer = SelectedTMACRamKeyVersion.Value;
                byte[] swKey = null;
                // Key type label used when no software key is selected.
                string swKeyType = "AES 128";

                // The software key overrides the number, version, type and key bytes, while the
                // RAM key number and version still come from the hardware selections.
                if (SWKeyStore == true)
                {
                    tmacKeyNo = SelectedKey.KeyNr;
                    // The key bytes are copied with Clone; "as byte[]" yields null if the key is
                    // stored as another type.
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    swKeyType = SelectedKey.KeyType;
                    tmacKeyVer = SelectedKey.SelectedKeyVersion;
                }
                byte option = 0xFF;
                // parameters for execution
                var TMC = new DesData();

                TMC.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                // Passes the nullable flag itself, so the provider receives true, false or null
                // under the bool type tag.
                TMC.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                TMC.ArgumentMap.Add("TMACKeyNo", new List<object>() { tmacKeyNo, typeof(byte) });
                TMC.ArgumentMap.Add("TMACKeyVer", new List<object>() { tmacKeyVer, typeof(byte) });
                TMC.ArgumentMap.Add("SWKey", new List<object>() { swKey, typeof(byte[]) });
                TMC.ArgumentMap.Add("KeyType", new List<object>() { swKeyType, typeof(string) });
                TMC.ArgumentMap.Add("TMACRamKeyNo", new List<object>() { tmacRamKeyNo, typeof(byte) });
                TMC.ArgumentMap.Add("TMACRamKeyVer", new List<object>() { tmacRamKeyVer, typeof(byte) });
                // The four hex text inputs are parsed here each time the command runs, so the
                // current field contents are sent.
                TMC.ArgumentMap.Add("DivInput", new List<object>() { HexStringConverter.StringToByteArray(DataFilDiversificationVal, MaskType.HexMask), typeof(byte[]) });
                TMC.ArgumentMap.Add("TMC", new List<object>() { HexStringConverter.StringToByteArray(TMACCounterUti, MaskType.HexMask), typeof(byte[]) });
                TMC.ArgumentMap.Add("UID", new List<object>() { HexStringConverter.StringToByteArray(UIDValue, MaskType.HexMask), typeof(byte[]) });
                TMC.ArgumentMap.Add("TMI", new List<object>() { HexStringConverter.StringToByteArray(TMACInput, MaskType.HexMask), typeof(byte[]) });
                
                DesData result = m_provider.ExecuteDESFireCommand("DESLightCalculateTMV", TMC);



                // As with GetTMI, TMVValue changes only on status 0 with a non-null "TMV" entry.
                if (result.Status == 0 && result.ArgumentMap["TMV"][0] != null)
                {



                    // The local named tmi holds the TMV bytes; it is converted to hex text for
                    // display.
                    byte[] tmi = (byte[])((byte[])result.ArgumentMap["TMV"][0]).Clone();

                    TMVValue = HexStringConverter.ByteArrayToString2(tmi, MaskType.HexMask);
                }
            });
        }


        private void ExecuteDESLightGetValue(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // parameters for execution
                DesData Pro = new DesData();

                // The selected file ID text, such as "03", becomes the FileID byte.
                var FileID = HexStringConverter.StringToByte(SelectedValueFileAccessFileID, MaskType.HexMask);
               

                Byte commMode = 0;
                // Label to mode byte: "Plain" gives 0x00, "Plain + Maced" gives 0x10, "Fully
                // Encipherd" gives 0x30, and anything else gives 0x00. The same mapping is
                // repeated in credit, debit and limited credit, so a label change has to be made
                // in all four.
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    commMode = 0x00;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {

                    commMode = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }
                else
                {
                    commMode = 0x00;
                }

                // Argument names and type tags must match what the provider reads for
                // "DESLightGetValue".
                Pro.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(Byte) });
                Pro.ArgumentMap.Add("FileID", new List<object>() { FileID, typeof(Byte) });

                DesData result = m_provider.ExecuteDESFireCommand("DESLightGetValue", Pro);

                // On success the card's bytes replace ValueFileValue as hex text; any other result
                // leaves the field unchanged.
                if (result.Status == 0 && result.ArgumentMap["Value"][0] != null)
                {
                     byte[] values = (byte[])((byte[])result.ArgumentMap["Value"][0]).Clone();
                   

                    ValueFileValue = HexStringConverter.ByteArrayToString2(values, MaskType.HexMask);
                }
            });
        }

        /// <summary>
        /// Credits the entered value to the selected value file.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightCredit(object arg)
        {
            // Same argument building as GetValue, plus the amount parsed from ValueFileValue.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // parameters for execution
                DesData Pro = new DesData();

                var FileID = HexStringConverter.StringToByte(SelectedValueFileAccessFileID, MaskType.HexMask);
                // The amount is parsed from the text as it currently stands, which after a
                // GetValue is the value just read.
                var values = HexStringConverter.StringToByteArray(ValueFileValue, MaskType.HexMask);

                Byte commMode = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    commMode = 0x00;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {

                    commMode = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }
                else
                {
                    commMode = 0x00;
                }

                Pro.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(Byte) });
                Pro.ArgumentMap.Add("FileID", new List<object>() { FileID, typeof(Byte) });
                Pro.ArgumentMap.Add("Value", new List<object>() { values, typeof(Byte[]) });

                // The returned DesData is discarded, so a failed credit gives no feedback in this
                // model.
                m_provider.ExecuteDESFireCommand("DESLightCredit", Pro);

            });
        }

        /// <summary>
        /// Debits the entered value from the selected value file.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightDebit(object arg)
        {
            // Debit takes the same three arguments as credit and differs only in the command name
            // sent.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // parameters for execution
                DesData Pro = new DesData();

                var FileID = HexStringConverter.StringToByte(SelectedValueFileAccessFileID, MaskType.HexMask);
                var values = HexStringConverter.StringToByteArray(ValueFileValue, MaskType.HexMask);


                Byte commMode = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    commMode = 0x00;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {

                    commMode = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }
                else
                {
                    commMode = 0x00;
                }
                Pro.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(Byte) });
                Pro.ArgumentMap.Add("FileID", new List<object>() { FileID, typeof(Byte) });
                Pro.ArgumentMap.Add("Value", new List<object>() { values, typeof(Byte[]) });

                // As with credit, the result is not inspected and no property changes.
                m_provider.ExecuteDESFireCommand("DESLightDebit", Pro);

            });
        }


        /// <summary>
        /// Applies a limited credit of the entered value to the selected value file.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightLimitedCredit(object arg)
        {
            // Limited credit takes the same three arguments and differs only in the command name.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // parameters for execution
                DesData Pro = new DesData();

                var FileID = HexStringConverter.StringToByte(SelectedValueFileAccessFileID, MaskType.HexMask);
                var values = HexStringConverter.StringToByteArray(ValueFileValue, MaskType.HexMask);

                Byte commMode = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    commMode = 0x00;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {

                    commMode = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }
                else
                {
                    commMode = 0x00;
                }

                Pro.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(Byte) });
                Pro.ArgumentMap.Add("FileID", new List<object>() { FileID, typeof(Byte) });
                Pro.ArgumentMap.Add("Value", new List<object>() { values, typeof(Byte[]) });

                // The result is discarded; the balance can be checked afterwards with GetValue.
                m_provider.ExecuteDESFireCommand("DESLightLimitedCredit", Pro);

            });
        }


        #endregion // Command Execution

        #region Serialization

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion

        #endregion // Methods

        #region Inner Class

        /// <summary>
        /// KeyStore Changed EventArgs Class.
        /// </summary>
        public class KeyStoreChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Carries the newly cloned key store that KeyStoreItemChanged passes to handlers, so
            /// subscribers need not read KeyStoreModel again.
            /// </summary>
            private readonly KeyStoreSwModelContainer m_container;
            public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
            {
                m_container = container;
            }
            public KeyStoreSwModelContainer KeyStoreContainer { get { return m_container; } }
        }

        #endregion
    }
}
