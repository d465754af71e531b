/*
 * View model for an NTAG 424 DNA authentication screen. It collects the key source, the card key
 * number, the diversification choice and the PCD capabilities, and packs them into a named
 * argument map for the provider's EV2 or LRP first/non-first authentication. The key source is
 * either a local clone of the presenter's software key store or a SAM key entry. When a profile
 * opens, CheckSamNoSam chooses SAM or software mode from the profile flag. That choice flows
 * through CurrentKeyType and KeyStore_TypeSelection, which set the store flags and recompute the
 * EV2 enable flags. Serialize and Deserialize persist the user's selections in one fixed order
 * that both must share.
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
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleDESFire;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Holds all screen state in fields shared by the property setters, the button-rule helpers and
    /// the four command handlers. The handlers read that state only when their queued dispatcher
    /// work runs.
    /// </summary>
    public class NTAG424DNAAuthenticationModel : BaseModel, INTAG424DNAAuthenticationModel
    {
        #region Declatation

        /// <summary>
        /// Guards the add and remove accessors of KeyStoreChanged, so two threads subscribing at
        /// once cannot lose each other's delegate during the read-modify-write of the multicast
        /// field.
        /// </summary>
        readonly object m_eventLock = new object();
        private IUnityContainer m_container;
        
        /// <summary>
        /// Resolved by the registration name "Ntagi2cProvider". Each command handler sends its
        /// argument map through it, and CanExecuteCommand asks it whether commands may run.
        /// </summary>
        private IProvider m_provider;

        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Backing delegate for the KeyStoreChanged event. It is raised only from
        /// KeyStoreItemChanged, after the local clone has been replaced.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Created lazily on the first read of KeyStoreModel. It watches the presenter's original
        /// store rather than the local clone, so edits made elsewhere reach this model.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// 0 selects the software key store and 1 the hardware (SAM) path. Any other value takes
        /// the default branch of KeyStore_TypeSelection, which sets the hardware flags but leaves
        /// the enable flags untouched.
        /// </summary>
        private int m_currentKeyType = 0;
        /// <summary>
        /// Created directly in the constructor rather than resolved from the container. Only
        /// GetKeyEntryDetails calls it.
        /// </summary>
        private readonly ISamDao m_SAMService;
        /// <summary>
        /// Key type label taken from the last successful SAM key entry read. IsEnableAuthButtonHW
        /// compares it with "AES 128" and "AES 192". It keeps its previous value when the SAM read
        /// fails or reports a code not mapped below.
        /// </summary>
        private string m_SelectedHwKey;
        /// <summary>
        /// Its byte Value becomes the KeyNo argument, and the SAM key entry lookup, whenever the
        /// software store is not in use.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Its byte Value becomes the KeyVersion argument unless the software store supplies the
        /// version.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// HWKeyStore and SWKeyStore are set together by KeyStore_TypeSelection. They start in
        /// software mode until a profile opens.
        /// </summary>
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        /// <summary>
        /// Set only by CheckSamNoSam from the profile's SAM reader flag. Both GetKeyEntryDetails
        /// and IsEnableAuthButtonHW require it to be true.
        /// </summary>
        private bool? m_Sam = false;

        /// <summary>
        /// Two-digit hex text chosen from KeyNumList. Each command converts it to the CardKeyNo
        /// byte.
        /// </summary>
        private string m_SelectedKeyNum = "";
        
        /// <summary>
        /// Filled in the constructor with the strings "00" to "04".
        /// </summary>
        private List<string> m_KeyNumList;
        
        /// <summary>
        /// Local clone of the presenter's key store. It is replaced as a whole on each store
        /// change, never edited in place.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedSwKey;
        /// <summary>
        /// Key read from a saved profile. It is handed to KeyStoreHelpers.GetSelectedKey on every
        /// read of SelectedSwKey, together with the current selection and the store.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedSwKey = null;
        
        private string m_SelectedDivInput = "";
        /// <summary>
        /// Hex text parsed into the PcdCaps argument, but only while pCapsIsEnabled is true.
        /// </summary>
        private string m_SelectedPcdCaps = "";
        
        private ObservableCollection<string> m_DivInputList;
        private ObservableCollection<string> m_PcdCapsList;

        /// <summary>
        /// When not true, every command sends PcdCaps as null.
        /// </summary>
        private bool? m_pCapsIsEnabled = false;

        /// <summary>
        /// Master switch for diversification. When it is not true, the commands send DivOption
        /// 0xFFFF with a null DivInput, whatever the mode flags say.
        /// </summary>
        private bool? m_DiversifyAuthentication = false;
        /// <summary>
        /// Checked before DiversifyModeMifarePlus, so if both are true, DESFire mode (DivOption
        /// 0x00) wins.
        /// </summary>
        private bool? m_DiversifyModeDESFire = false;
        private bool? m_DiversifyModeMifarePlus = true;
        /// <summary>
        /// This flag and the Full flag below are stored, notified and persisted by this model; the
        /// command builders do not read them.
        /// </summary>
        private bool? m_DiversifyModeDESFire2K3DesHalf = false;
        private bool? m_DiversifyModeDESFire2K3DesFull = true;

        /// <summary>
        /// Both enable flags are reset to false and then set by IsEnableAuthButton or
        /// IsEnableAuthButtonHW. They cover only AES 128 and AES 192 keys.
        /// </summary>
        private bool? m_IsEnableAuthFirstEV2 = false;
        private bool? m_IsEnableAuthNonFirstEV2 = false;

        /// <summary>
        /// Command objects created on first access by their property getters, then reused.
        /// </summary>
        private RelayCommand m_Cmd_AuthEV2FirstCommand;
        private RelayCommand m_Cmd_AuthEV2NonFirstCommand;
        private RelayCommand m_Cmd_AuthLRPFirstCommand;
        private RelayCommand m_Cmd_AuthLRPNonFirstCommand;

        #endregion

        #region Constructor
        /// <summary>
        /// The base class receives the module title "Authentication" and the container. Defaults
        /// are filled before the profile event subscription, so CheckSamNoSam never sees empty
        /// selections.
        /// </summary>
        public NTAG424DNAAuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator) : base("Authentication", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved once here. A container without a "Ntagi2cProvider" registration makes
            // construction fail.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            // Captures the dispatcher of the constructing thread, which is normally the UI thread.
            m_dispatcher = Dispatcher.CurrentDispatcher;

            m_KeyNumList = new List<string>();
            // The {0:X2} format gives two uppercase hex digits, e.g. i = 3 yields "03", so the
            // list is "00", "01", "02", "03", "04".
            for (int i = 0; i < 5; i++)
            {
                m_KeyNumList.Add(string.Format("{0:X2}", (byte)i));
            }
            m_SelectedKeyNum = m_KeyNumList.First();

            // Two 32-digit hex entries, 16 bytes each once parsed. The first one is the default
            // selection.
            m_DivInputList = new ObservableCollection<string>{"00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"};
            m_SelectedDivInput = m_DivInputList.First();

            // One 12-digit hex entry, 6 bytes once parsed. It is also the default.
            m_PcdCapsList = new ObservableCollection<string>{"000000000000"};
            m_SelectedPcdCaps = m_PcdCapsList.First();

            
            // First() throws InvalidOperationException if the global hardware key number or
            // version list is empty, so those lists must be filled before this model is built.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            

            #region SAMA
            m_SAMService = new ActionService.ActionService();
            #endregion


            // The handler runs on the UI thread. The final argument keeps a strong reference to
            // the handler, so the subscription lasts as long as the event aggregator.
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);
            
        }
        #endregion

        #region Properties
        /// <summary>
        /// All four commands share CanExecuteCommand, so their availability depends only on the
        /// provider, not on the IsEnableAuth flags or the key type.
        /// </summary>
        public ICommand Cmd_AuthEV2FirstCommand
        {
            get { return m_Cmd_AuthEV2FirstCommand ?? (m_Cmd_AuthEV2FirstCommand = new RelayCommand(ExecuteAuthEV2FirstCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_AuthEV2NonFirstCommand
        {
            get { return m_Cmd_AuthEV2NonFirstCommand ?? (m_Cmd_AuthEV2NonFirstCommand = new RelayCommand(ExecuteAuthEV2NonFirstCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_AuthLRPFirstCommand
        {
            get { return m_Cmd_AuthLRPFirstCommand ?? (m_Cmd_AuthLRPFirstCommand = new RelayCommand(ExecuteAuthLRPFirstCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_AuthLRPNonFirstCommand
        {
            get { return m_Cmd_AuthLRPNonFirstCommand ?? (m_Cmd_AuthLRPNonFirstCommand = new RelayCommand(ExecuteAuthLRPNonFirstCommand, CanExecuteCommand)); }
        }

        // Events
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Add and remove take the same lock, so subscribing and unsubscribing never
            // interleave.
            add { lock (m_eventLock) { m_KeyStoreChanged += value; } }
            remove { lock (m_eventLock) { m_KeyStoreChanged -= value; } }
        }

        //KeyStore
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolves the presenter on every read, so the observer always attaches to the
                // presenter's current store object.
                var svc = m_container.Resolve<ModuleNtagi2cPresenterModel>();
                // Reset the local copy
                if (m_KeyStoreModel == null)
                {
                    // Clones only while no local copy exists. Later reads return the same clone
                    // until KeyStoreItemChanged replaces it through the setter.
                    m_KeyStoreModel = svc.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                // Register a new observer for the orginal KeyStore to send notifications for KeyStore changes
                if (m_observer == null)
                {
                    // Registered once. Every later change to the presenter store's KeyStoreChanged
                    // property calls KeyStoreItemChanged.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(svc.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // Raises no property notification. It re-evaluates the software-key button rule, while
            // the software store is selected, and the SAM key entry for the new store.
            set
            {
                m_KeyStoreModel = value;
                if (SWKeyStore == true)
                {
                    IsEnableAuthButton();
                }
                GetKeyEntryDetails();
            }
        }
        public IKeyStoreSWModel SelectedSwKey
        {
            get
            {
                // Reassigns the field on every read, so a read can change the stored selection. It
                // also reads KeyStoreModel, which may create the clone and the observer the first
                // time.
                m_SelectedSwKey = KeyStoreHelpers.GetSelectedKey(m_SelectedSwKey, m_DeserializedSelectedSwKey,
                                                                  KeyStoreModel);
                return m_SelectedSwKey;
            }
            set
            {
                m_SelectedSwKey = value;
                // Recomputes the EV2 enable flags from the new key's type before notifying, so
                // listeners see the flags and the key change together.
                IsEnableAuthButton();

                Notify("SelectedSwKey");
            }
        }

        public int CurrentKeyType
        {
            get
            {
                return m_currentKeyType;
            }
            set
            {
                // Notifies first, then refreshes the SAM entry, then applies the store selection.
                // That order lets IsEnableAuthButtonHW see the key type just read.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                // Reads the SAM key only when the open profile reports a SAM reader;
                // GetKeyEntryDetails adds its own m_Sam and key type checks.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    GetKeyEntryDetails();
                }
                KeyStore_TypeSelection(value);
            }
        }
        public bool? HWKeyStore
        {
            get
            {
                return m_HWKeyStore;
            }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }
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

        public List<string> KeyNumList
        {
            get { return m_KeyNumList; }
            // Unlike most setters here, raises no property notification.
            set
            {
                m_KeyNumList = value;
            }
        }
        public string SelectedKeyNum
        {
            get { return m_SelectedKeyNum; }
            set
            {
                m_SelectedKeyNum = value;
                Notify("SelectedKeyNum");
            }
        }
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                m_SelectedKeyNumber = value;
                // Reloads the SAM entry for the new key number before KeyStore_TypeSelection
                // recomputes the buttons, so the hardware rule uses the new key's type.
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get
            {
                return m_SelectedKeyVersion;
            }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }


        public bool? pCapsIsEnabled
        {
            get
            {
                return m_pCapsIsEnabled;
            }
            set
            {
                m_pCapsIsEnabled = value;
                Notify("pCapsIsEnabled");
            }
        }
        public ObservableCollection<string> PcdCapsList
        {
            get
            {
                return m_PcdCapsList;
            }
            set
            {
                m_PcdCapsList = value;
                Notify("PcdCapsList");
            }
        }
        public string SelectedPcdCaps
        {
            get
            {
                return m_SelectedPcdCaps;
            }
            set
            {
                m_SelectedPcdCaps = value;
                Notify("SelectedPcdCaps");
            }
        }


        public bool? DiversifyAuthentication
        {
            get
            {
                return m_DiversifyAuthentication;
            }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
                // Only an explicit false clears DESFire mode. A null value leaves it alone, and
                // DiversifyModeMifarePlus is never cleared here.
                if (m_DiversifyAuthentication == false)
                {
                    DiversifyModeDESFire = false;
                }
            }
        }
        public bool? DiversifyModeDESFire
        {
            get
            {
                return m_DiversifyModeDESFire;
            }
            set
            {
                m_DiversifyModeDESFire = value;
                Notify("DiversifyModeDESFire");
            }
        }
        public bool? DiversifyModeMifarePlus
        {
            get
            {
                return m_DiversifyModeMifarePlus;
            }
            set
            {
                m_DiversifyModeMifarePlus = value;
                Notify("DiversifyModeMifarePlus");
            }
        }
        public bool? DiversifyModeDESFire2K3DesHalf
        {
            get
            {
                return m_DiversifyModeDESFire2K3DesHalf;
            }
            set
            {
                m_DiversifyModeDESFire2K3DesHalf = value;
                Notify("DiversifyModeDESFire2K3DesHalf");
            }
        }
        public bool? DiversifyModeDESFire2K3DesFull
        {
            get
            {
                return m_DiversifyModeDESFire2K3DesFull;
            }
            set
            {
                m_DiversifyModeDESFire2K3DesFull = value;
                Notify("DiversifyModeDESFire2K3DesFull");
            }
        }

        public ObservableCollection<string> DivInputList
        {
            get
            {
                return m_DivInputList;
            }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }
        public string SelectedDivInput
        {
            get
            {
                return m_SelectedDivInput;
            }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Reads the key type of the selected SAM key number and stores a label in m_SelectedHwKey.
        /// It does nothing unless SAM mode is on and the hardware key type (1) is current. It does
        /// not notify or update buttons itself; callers follow it with KeyStore_TypeSelection.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            if (m_Sam == true && CurrentKeyType == 1)
            {
                SamData inArgsSam = new SamData();
                // Each argument is a list holding the value followed by its type, the same
                // convention the command argument maps use.
                inArgsSam.ArgumentMap.Add("KeyNo", new List<object> { SelectedKeyNumber.Value, typeof(byte) });
                inArgsSam = m_SAMService.Cmd_SAM_GetKeyEntry(inArgsSam);
                // A null result or a non-zero status leaves m_SelectedHwKey unchanged.
                if (inArgsSam != null)
                {
                    if (inArgsSam.Status == 0)
                    {
                        // Expects the service to return the KeyEntry object at index 0 under
                        // "KeyEntry" whenever the status is zero.
                        KeyEntry rxKeyEntry = (KeyEntry)inArgsSam.ArgumentMap["KeyEntry"][0];
                        // Maps raw key type codes to the labels the button rule compares. An
                        // unmapped code leaves the previous label in place.
                        switch (rxKeyEntry.SET.keyType)
                        {
                            case (KeyEntry.KeyType)0x00:
                                m_SelectedHwKey = "TDEA - DESFire";
                                break;

                            case (KeyEntry.KeyType)0x08:
                                m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                                break;

                            case (KeyEntry.KeyType)0x10:
                                m_SelectedHwKey = "MIFARE";
                                break;

                            case (KeyEntry.KeyType)0x18:
                                m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                                break;

                            case (KeyEntry.KeyType)0x20:
                                m_SelectedHwKey = "AES 128";
                                break;
                            case (KeyEntry.KeyType)0x28:
                                m_SelectedHwKey = "AES 192";
                                break;
                            case (KeyEntry.KeyType)0x30:
                                m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                                break;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Case 1 selects the hardware store and the SAM button rule. Case 0 selects the software
        /// store and the software rule. Any other value sets the hardware flags but leaves the
        /// enable flags as they were.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 1:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    IsEnableAuthButtonHW();
                    break;

                case 0:
                    HWKeyStore = false;
                    SWKeyStore = true;
                    IsEnableAuthButton();
                    break;
                default:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// Resets both flags, then enables them only for an AES 128 or AES 192 software key. E.g.
        /// "AES 192" turns both on; "DES" leaves both off.
        /// </summary>
        private void IsEnableAuthButton()
        {
            IsEnableAuthFirstEV2 = false;
            IsEnableAuthNonFirstEV2 = false;
            // Goes through the SelectedSwKey getter, so the selection is re-resolved from the
            // store before its type is read.
            switch (SelectedSwKey.KeyType)
            {
                case "AES 128":
                    IsEnableAuthFirstEV2 = true;
                    IsEnableAuthNonFirstEV2 = true;
                    break;
                case "AES 192":
                    IsEnableAuthFirstEV2 = true;
                    IsEnableAuthNonFirstEV2 = true;
                    break;
            }
        }
        /// <summary>
        /// Same AES-only rule as the software version, but both flags stay false unless SAM mode is
        /// on, even if a label is still stored from before.
        /// </summary>
        private void IsEnableAuthButtonHW()
        {
            IsEnableAuthFirstEV2 = false;
            IsEnableAuthNonFirstEV2 = false;
            if (m_Sam == true)
            {
                switch (m_SelectedHwKey)
                {
                    case "AES 128":
                        IsEnableAuthFirstEV2 = true;
                        IsEnableAuthNonFirstEV2 = true;
                        break;


                    case "AES 192":
                        IsEnableAuthFirstEV2 = true;
                        IsEnableAuthNonFirstEV2 = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Called by the property observer. It assigns a fresh clone through the KeyStoreModel
        /// setter, which re-runs the software button rule and the SAM lookup, and then notifies
        /// subscribers.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var svc = m_container.Resolve<ModuleNtagi2cPresenterModel>();
            // Set a new clone
            KeyStoreModel = svc.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // KeyStoreChanged event for subscribed views
            var h = m_KeyStoreChanged;
            // Reads the delegate into a local first, so an unsubscribe on another thread between
            // the null check and the call cannot turn it null.
            if (h != null)
            {
                // Passes the new clone, not the presenter's original, so subscribers see the same
                // copy this model uses.
                h(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Queues the work at Normal priority, so it runs later on the dispatcher's thread and
        /// reads the property values as they are at that moment, not at the click.
        /// </summary>
        private void ExecuteAuthEV2FirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        (ThreadStart)(() =>
                                            {
                                                Ntagi2cData inArgs = new Ntagi2cData();
                                                ushort DivOptionLRP = 0xFFFF;//No Diversification

                                                // The card key number always comes from
                                                // SelectedKeyNum, for both hardware and software
                                                // keys.
                                                byte cardKeyNo = HexStringConverter.StringToByte(SelectedKeyNum, MaskType.DataMask);
                                                // Hardware defaults. The software branch below
                                                // replaces the key number and version, and adds the
                                                // key bytes and type.
                                                byte keyNo = (byte)SelectedKeyNumber.Value;
                                                byte keyVersion = (byte)SelectedKeyVersion.Value;
                                                byte[] DivInput = null;
                                                byte[] PcdCaps = null;
                                                byte[] SWKey = null;
                                                // Stays "DES" on the hardware path, where the key
                                                // type is not taken from the SAM entry.
                                                string KeyType = "DES";

                                                // FirstAuthentication value for EV2 first. The
                                                // non-first handler sends 0x00 through the same
                                                // provider command name.
                                                byte Authentication = 0x01;
                                                
                                                if (SWKeyStore == true)
                                                {
                                                    keyNo = SelectedSwKey.KeyNr;
                                                    // Sends a copy of the key bytes, so the provider
                                                    // never holds the store's own array.
                                                    SWKey = SelectedSwKey.SelectedKey.Clone() as byte[];
                                                    KeyType = SelectedSwKey.KeyType;
                                                    keyVersion = SelectedSwKey.SelectedKeyVersion;
                                                }

                                                // E.g. diversification on and DESFire mode on gives
                                                // DivOption 0x00 with SelectedDivInput parsed.
                                                // DESFire off and MIFARE Plus on gives 0x01. Both
                                                // off gives 0xFFFF with no input.
                                                if (DiversifyAuthentication == true)
                                                {
                                                    if (DiversifyModeDESFire == true)
                                                    {
                                                        DivOptionLRP = 0x00;
                                                        DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                    MaskType.DataMask);
                                                    }
                                                    else if (DiversifyModeMifarePlus == true)
                                                    {
                                                        DivOptionLRP = 0x01;
                                                        DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                    MaskType.DataMask);
                                                    }
                                                    else
                                                    {
                                                        DivOptionLRP = 0xFFFF;
                                                        DivInput = null;
                                                    }

                                                }
                                                else
                                                {
                                                    DivOptionLRP = 0xFFFF;
                                                    DivInput = null;
                                                }

                                                if (pCapsIsEnabled == true)
                                                {
                                                    PcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps,
                                                                                                   MaskType.DataMask);
                                                }

                                                // All ten keys are always added, with null arrays
                                                // where an option is off, so the provider finds each
                                                // key even when unused.
                                                inArgs.ArgumentMap.Add("FirstAuthentication", new List<object> { Authentication, typeof(byte) });
                                                inArgs.ArgumentMap.Add("DivOption", new List<object> { DivOptionLRP, typeof(ushort) });
                                                inArgs.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                                                inArgs.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                                                inArgs.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                                                inArgs.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                                                inArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                                                inArgs.ArgumentMap.Add("DivInput", new List<object> { DivInput, typeof(byte[]) });
                                                inArgs.ArgumentMap.Add("PcdCaps", new List<object> { PcdCaps, typeof(byte[]) });
                                                inArgs.ArgumentMap.Add("KeyType", new List<object> { KeyType, typeof(string) });
                                                // EV2 first and non-first share this command name;
                                                // only the FirstAuthentication byte tells them
                                                // apart.
                                                Ntagi2cData outArgs = m_provider.ExecuteNtagi2cCommand("Authenticate EV2 First/Non-First", inArgs);


                                            }));
        }
        /// <summary>
        /// Builds the same argument map as the EV2 first handler, from the same properties, and
        /// also runs queued on the dispatcher.
        /// </summary>
        private void ExecuteAuthEV2NonFirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        (ThreadStart)(() =>
                                        {
                                            Ntagi2cData inArgs = new Ntagi2cData();
                                            ushort DivOptionLRP = 0xFFFF;//No Diversification

                                            byte cardKeyNo = HexStringConverter.StringToByte(SelectedKeyNum, MaskType.DataMask);
                                            byte keyNo = (byte)SelectedKeyNumber.Value;
                                            byte keyVersion = (byte)SelectedKeyVersion.Value;
                                            byte[] DivInput = null;
                                            byte[] PcdCaps = null;
                                            byte[] SWKey = null;
                                            string KeyType = "DES";

                                            // The value 0x00 is the only difference from the EV2
                                            // first handler's argument map.
                                            byte Authentication = 0x00;

                                            if (SWKeyStore == true)
                                            {
                                                keyNo = SelectedSwKey.KeyNr;
                                                // Copies the software key bytes so the provider gets
                                                // its own array.
                                                SWKey = SelectedSwKey.SelectedKey.Clone() as byte[];
                                                KeyType = SelectedSwKey.KeyType;
                                                keyVersion = SelectedSwKey.SelectedKeyVersion;
                                            }

                                            // Same rule: DESFire mode wins over MIFARE Plus, and
                                            // without either one, or with the master switch off,
                                            // DivOption is 0xFFFF and DivInput is null.
                                            if (DiversifyAuthentication == true)
                                            {
                                                if (DiversifyModeDESFire == true)
                                                {
                                                    DivOptionLRP = 0x00;
                                                    DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                MaskType.DataMask);
                                                }
                                                else if (DiversifyModeMifarePlus == true)
                                                {
                                                    DivOptionLRP = 0x01;
                                                    DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                MaskType.DataMask);
                                                }
                                                else
                                                {
                                                    DivOptionLRP = 0xFFFF;
                                                    DivInput = null;
                                                }

                                            }
                                            else
                                            {
                                                DivOptionLRP = 0xFFFF;
                                                DivInput = null;
                                            }

                                            if (pCapsIsEnabled == true)
                                            {
                                                PcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps,
                                                                                               MaskType.DataMask);
                                            }

                                            inArgs.ArgumentMap.Add("FirstAuthentication", new List<object> { Authentication, typeof(byte) });
                                            inArgs.ArgumentMap.Add("DivOption", new List<object> { DivOptionLRP, typeof(ushort) });
                                            inArgs.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                                            inArgs.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                                            inArgs.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                                            inArgs.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                                            inArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                                            inArgs.ArgumentMap.Add("DivInput", new List<object> { DivInput, typeof(byte[]) });
                                            inArgs.ArgumentMap.Add("PcdCaps", new List<object> { PcdCaps, typeof(byte[]) });
                                            inArgs.ArgumentMap.Add("KeyType", new List<object>{ KeyType, typeof(string)});
                                            // Same provider command as the EV2 first handler,
                                            // distinguished by FirstAuthentication 0x00.
                                            Ntagi2cData outArgs = m_provider.ExecuteNtagi2cCommand("Authenticate EV2 First/Non-First", inArgs);


                                        }));
        }

        /// <summary>
        /// Builds the same argument map as the EV2 handlers but sends it to the LRP provider
        /// command, queued on the dispatcher.
        /// </summary>
        private void ExecuteAuthLRPFirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        (ThreadStart)(() =>
                                            {
                                                Ntagi2cData inArgs = new Ntagi2cData();
                                                ushort DivOptionLRP = 0xFFFF;//No Diversification

                                                byte cardKeyNo = HexStringConverter.StringToByte(SelectedKeyNum, MaskType.DataMask);
                                                byte keyNo = (byte)SelectedKeyNumber.Value;
                                                byte keyVersion = (byte)SelectedKeyVersion.Value;
                                                byte[] DivInput = null;
                                                byte[] PcdCaps = null;
                                                byte[] SWKey = null;
                                                string KeyType = "DES";

                                                // The LRP first handler sends 0x03; the LRP
                                                // non-first handler sends 0x02 under the same
                                                // command name.
                                                byte Authentication = 0x03;
                                                
                                                if (SWKeyStore == true)
                                                {
                                                    keyNo = SelectedSwKey.KeyNr;
                                                    // Copies the key bytes rather than passing the
                                                    // store's array.
                                                    SWKey = SelectedSwKey.SelectedKey.Clone() as byte[];
                                                    KeyType = SelectedSwKey.KeyType;
                                                    keyVersion = SelectedSwKey.SelectedKeyVersion;
                                                }

                                                // Same diversification rule as the EV2 handlers,
                                                // producing DivOption 0x00, 0x01 or 0xFFFF.
                                                if (DiversifyAuthentication == true)
                                                {
                                                    if (DiversifyModeDESFire == true)
                                                    {
                                                        DivOptionLRP = 0x00;
                                                        DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                    MaskType.DataMask);
                                                    }
                                                    else if (DiversifyModeMifarePlus == true)
                                                    {
                                                        DivOptionLRP = 0x01;
                                                        DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                    MaskType.DataMask);
                                                    }
                                                    else
                                                    {
                                                        DivOptionLRP = 0xFFFF;
                                                        DivInput = null;
                                                    }

                                                }
                                                else
                                                {
                                                    DivOptionLRP = 0xFFFF;
                                                    DivInput = null;
                                                }

                                                if (pCapsIsEnabled == true)
                                                {
                                                    PcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps,
                                                                                                   MaskType.DataMask);
                                                }

                                                inArgs.ArgumentMap.Add("FirstAuthentication", new List<object> { Authentication, typeof(byte) });
                                                inArgs.ArgumentMap.Add("DivOption", new List<object> { DivOptionLRP, typeof(ushort) });
                                                inArgs.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                                                inArgs.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                                                inArgs.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                                                inArgs.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                                                inArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                                                inArgs.ArgumentMap.Add("DivInput", new List<object> { DivInput, typeof(byte[]) });
                                                inArgs.ArgumentMap.Add("PcdCaps", new List<object> { PcdCaps, typeof(byte[]) });
                                                inArgs.ArgumentMap.Add("KeyType", new List<object> { KeyType, typeof(string) });
                                                // Both LRP handlers share this name and are told
                                                // apart by FirstAuthentication.
                                                Ntagi2cData outArgs = m_provider.ExecuteNtagi2cCommand("Authenticate LRP First/Non-First", inArgs);


                                            }));
        }
        /// <summary>
        /// Mirror of the LRP first handler, differing only in the FirstAuthentication byte.
        /// </summary>
        private void ExecuteAuthLRPNonFirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        (ThreadStart)(() =>
                                        {
                                            Ntagi2cData inArgs = new Ntagi2cData();
                                            ushort DivOptionLRP = 0xFFFF;//No Diversification

                                            byte cardKeyNo = HexStringConverter.StringToByte(SelectedKeyNum, MaskType.DataMask);
                                            byte keyNo = (byte)SelectedKeyNumber.Value;
                                            byte keyVersion = (byte)SelectedKeyVersion.Value;
                                            byte[] DivInput = null;
                                            byte[] PcdCaps = null;
                                            byte[] SWKey = null;
                                            string KeyType = "DES";

                                            // The value 0x02 is what separates this request from
                                            // LRP first (0x03) under the shared command name.
                                            byte Authentication = 0x02;

                                            if (SWKeyStore == true)
                                            {
                                                keyNo = SelectedSwKey.KeyNr;
                                                SWKey = SelectedSwKey.SelectedKey.Clone() as byte[];
                                                KeyType = SelectedSwKey.KeyType;
                                                keyVersion = SelectedSwKey.SelectedKeyVersion;
                                            }

                                            // E.g. diversification on with both mode flags false
                                            // still sends 0xFFFF and a null DivInput.
                                            if (DiversifyAuthentication == true)
                                            {
                                                if (DiversifyModeDESFire == true)
                                                {
                                                    DivOptionLRP = 0x00;
                                                    DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                MaskType.DataMask);
                                                }
                                                else if (DiversifyModeMifarePlus == true)
                                                {
                                                    DivOptionLRP = 0x01;
                                                    DivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                                MaskType.DataMask);
                                                }
                                                else
                                                {
                                                    DivOptionLRP = 0xFFFF;
                                                    DivInput = null;
                                                }

                                            }
                                            else
                                            {
                                                DivOptionLRP = 0xFFFF;
                                                DivInput = null;
                                            }
                                            
                                            if (pCapsIsEnabled == true)
                                            {
                                                PcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps,
                                                                                               MaskType.DataMask);
                                            }

                                            inArgs.ArgumentMap.Add("FirstAuthentication", new List<object> { Authentication, typeof(byte) });
                                            inArgs.ArgumentMap.Add("DivOption", new List<object> { DivOptionLRP, typeof(ushort) });
                                            inArgs.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                                            inArgs.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                                            inArgs.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                                            inArgs.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                                            inArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                                            inArgs.ArgumentMap.Add("DivInput", new List<object> { DivInput, typeof(byte[]) });
                                            inArgs.ArgumentMap.Add("PcdCaps", new List<object> { PcdCaps, typeof(byte[]) });
                                            inArgs.ArgumentMap.Add("KeyType", new List<object> { KeyType, typeof(string) });                                            
                                            // Sent with the same ten argument keys as the other
                                            // three handlers.
                                            Ntagi2cData outArgs = m_provider.ExecuteNtagi2cCommand("Authenticate LRP First/Non-First", inArgs);
                                        }));
        }

        /// <summary>
        /// Set only by the button-rule helpers and notified on every assignment. CanExecuteCommand
        /// does not consult it.
        /// </summary>
        public bool? IsEnableAuthFirstEV2
        {
            get { return m_IsEnableAuthFirstEV2; }
            set { m_IsEnableAuthFirstEV2 = value; Notify("IsEnableAuthFirstEV2"); }
        }
        public bool? IsEnableAuthNonFirstEV2
        {
            get { return m_IsEnableAuthNonFirstEV2; }
            set { m_IsEnableAuthNonFirstEV2 = value; Notify("IsEnableAuthNonFirstEV2"); }
        }

        /// <summary>
        /// Handler for OpenProfileEvent; the event payload is ignored. It sets m_Sam before
        /// CurrentKeyType, because the setter's GetKeyEntryDetails call needs m_Sam already set.
        /// </summary>
        private void CheckSamNoSam(object obj)
        {
            if (ProfileModel.SamReaderFlag == 1)
            {
                m_Sam = true;
                // This setter already runs GetKeyEntryDetails when the flag is 1, plus
                // KeyStore_TypeSelection. The calls below repeat that work after m_Sam is final.
                CurrentKeyType = 1;
                GetKeyEntryDetails();
            }
            else
            {
                m_Sam = false;
                CurrentKeyType = 0;
            }
            // Applies the selection once more, so the button rule runs with the final m_Sam and
            // key label.
            KeyStore_TypeSelection(CurrentKeyType);
        }
        #endregion

        /// <summary>
        /// Does nothing for this model; commands run through the ICommand properties instead.
        /// </summary>
        public override void Execute()
        {
        }
        /// <summary>
        /// Defers entirely to the provider, so all four commands become available or unavailable
        /// together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            if (m_provider.CanExecuteNtagi2cCommand())
                return true;
            return false;
        }

        #region Save & Load

        
        /// <summary>
        /// Writes thirteen values in a fixed order. Deserialize reads them back in the same order
        /// and casts each one, so any change here must be mirrored there or loading will fail.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedKeyNumber);
                // Goes through the getter, so the key resolved by KeyStoreHelpers is saved, not
                // just the raw field.
                formatter.Serialize(stream, SelectedSwKey);
                // A null card key number is replaced by the last entry of the DESFire EV2 security
                // key list from the shared static view model.
                formatter.Serialize(stream, SelectedKeyNum == null ? ModuleDESFire.StaticViewModel.Instance.SecurityKeyListEV2.Last() : SelectedKeyNum);
                formatter.Serialize(stream, DivInputList);
                // A null diversification input is replaced by the last entry of DivInputList.
                formatter.Serialize(stream, SelectedDivInput == null ? DivInputList.Last() : SelectedDivInput);
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, DiversifyModeDESFire);
                formatter.Serialize(stream, DiversifyModeMifarePlus);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesHalf);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesFull);
                formatter.Serialize(stream, pCapsIsEnabled);
                formatter.Serialize(stream, PcdCapsList);
                formatter.Serialize(stream, SelectedPcdCaps); 
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Most values go back through the public setters, so notifications fire. The
        /// SelectedKeyNumber setter also triggers the SAM lookup and KeyStore_TypeSelection.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // Stored aside instead of assigned to SelectedSwKey. The saved key is matched
                // against the store on the next read of SelectedSwKey.
                m_DeserializedSelectedSwKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                SelectedKeyNum = (string)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                // This setter may clear DiversifyModeDESFire, but the next line restores the saved
                // value, so the loaded mode is kept.
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire = (bool?)formatter.Deserialize(stream);
                DiversifyModeMifarePlus = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesHalf = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesFull = (bool?)formatter.Deserialize(stream);
                pCapsIsEnabled = (bool?)formatter.Deserialize(stream);
                // The list is restored before its selected value, matching the order used for
                // DivInputList.
                PcdCapsList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedPcdCaps = (string)formatter.Deserialize(stream); 
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        
    }
}
