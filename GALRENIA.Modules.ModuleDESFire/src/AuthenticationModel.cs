/*
 * Holds the settings of a card authentication screen and runs the three authenticate commands from
 * them. The settings are the key store choice (hardware or SAM versus software), the key number
 * and version, the card key number, and the diversification options. Each command handler is
 * queued on the dispatcher, reads the current settings into a named argument map and passes it to
 * the provider. It then stores the outcome in IsAuth and publishes an event. Aggregator events
 * refill or reset the diversification input list and pick the key store when a profile opens. The
 * shared fields m_Sam, CurrentKeyType and m_SelectedHwKey decide which authenticate buttons are
 * enabled, so the SAM key lookup must run before the hardware button pass. Settings are written to
 * and read from a stream in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The base constructor receives the name "Authentication" and the container. Most setters
    /// raise a change notification through Notify with the property name, and several also re-run
    /// button enabling or the SAM lookup.
    /// </summary>
    public class AuthenticationModel : BaseModel, IAuthenticationModel
    {
        /// <summary>
        /// Holds a KeyStoreType value cast to int. Write it through CurrentKeyType so that the SAM
        /// lookup and the store radio flags follow.
        /// </summary>
        int m_currentKeyType;
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Hex text that the authenticate commands parse into the single card key number byte.
        /// </summary>
        string m_SelectedSecurityKey;    
        /// <summary>
        /// Key type label taken from the SAM key entry. IsEnableAuthButtonHW reads it. It keeps its
        /// previous value when the lookup fails or returns a type that is not in the map.
        /// </summary>
        string m_SelectedHwKey;
        public string m_SelAuthTo;
        KeyValuePair<string, byte> m_SelectedKeyNumber;
        KeyValuePair<string, byte> m_SelectedKeyVersion;
        ObservableCollection<string> m_DivInputList;
        string m_SelectedDivInput;
        /// <summary>
        /// Created lazily by the KeyStoreModel getter from a Clone of the presenter's software key
        /// store, and replaced whenever that store reports a change.
        /// </summary>
        KeyStoreSwModelContainer m_KeyStoreModel;
        IKeyStoreSWModel m_SelectedKey;
        readonly ISamDao m_SAMService;
        /// <summary>
        /// The selected key read back by Deserialize. It is not assigned to m_SelectedKey directly;
        /// the SelectedKey getter hands it to KeyStoreHelpers.GetSelectedKey on every read.
        /// </summary>
        IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// Created once, on the first KeyStoreModel read. It routes the presenter container's
        /// KeyStoreChanged notifications to KeyStoreItemChanged.
        /// </summary>
        PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Raised by KeyStoreItemChanged with the freshly cloned container.
        /// </summary>
        EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged1;
        /// <summary>
        /// Guards handler add and remove for KeyStoreChanged. Delegate += and -= are
        /// read-modify-write steps, so concurrent subscribers could otherwise lose a handler.
        /// </summary>
        readonly object m_eventLock = new object();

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

        /// <summary>
        /// A separate lock for the second event, so the two events never wait on each other.
        /// </summary>
        readonly object m_eventLock1 = new object();
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged1
        {
            add
            {
                lock (m_eventLock1)
                {
                    m_KeyStoreChanged1 += value;
                }
            }
            remove
            {
                lock (m_eventLock1)
                {
                    m_KeyStoreChanged1 -= value;
                }
            }
        }

        /// <summary>
        /// Initial state: hardware store selected, no SAM, diversification off. The
        /// DiversifyModeMifarePlus and DiversifyModeDESFire2K3DesFull radio options start
        /// preselected.
        /// </summary>
        bool? m_DiversifyAuthentication = false;
        bool? m_HWKeyStore = true;
        bool? m_Sam = false;
        bool? m_SWKeyStore = false;
        bool? m_DiversifyModeDESFire = false;
        bool? m_DiversifyModeMifarePlus = true;
        bool? m_DiversifyModeDESFire2K3DesHalf = false;
        bool? m_DiversifyModeDESFire2K3DesFull = true;
        bool? m_DiversifyandModeDESFire = false;
        bool? m_IsEnableAESAuthType = true;
        bool? m_IsEnableAuthNative = false;
        bool? m_IsEnableAuthISO = false;
        /// <summary>
        /// Result of the most recent authenticate command. Each command sets it to true on success
        /// and false on any other status.
        /// </summary>
        bool? m_IsAuth = false;

        /// <summary>
        /// Resolves the provider registered under the name "Provider". Initial selections take the
        /// first entries of shared static lists, so those lists must be non-empty or First throws
        /// InvalidOperationException.
        /// </summary>
        public AuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Authentication", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_eventAggregator = eventAggregator;

            m_SelectedSecurityKey = StaticViewModel.Instance.SecurityKeyListEV1.First();            
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First(); ;
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            // Starts with two fixed 32-hex-digit entries and selects the first. OnDesUIDChange
            // later puts the card UID in front of them.
            m_DivInputList = new ObservableCollection<string> { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInput = DivInputList.First();
            
            // The SAM service is constructed directly here rather than resolved from the
            // container.
            m_SAMService = new ActionService.ActionService();

            // Every handler runs on the UI thread. The final true keeps the subscriber strongly
            // referenced, so this model keeps receiving events for as long as the aggregator
            // lives. An idle activation loads the card UID as a diversification input. A reset,
            // request, field off or profile close restores the default list, and a profile open
            // chooses the key store.
            eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(OnDesUIDChange, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// The setter notifies first. When a SAM reader is flagged, it refreshes m_SelectedHwKey
        /// before KeyStore_TypeSelection, so the hardware button pass sees the label of the current
        /// key.
        /// </summary>
        public int CurrentKeyType
        {
            get { return m_currentKeyType; }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");

                if (ProfileModel.SamReaderFlag == 1)
                {
                    GetKeyEntryDetails();
                }
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Only acts when m_Sam is true and CurrentKeyType equals 1, and only queries the SAM in
        /// AV2 mode. It asks for the key entry of SelectedKeyNumber and maps the entry's key type
        /// byte to a label. For example, a reply with type 0x20 sets "AES 128", and
        /// IsEnableAuthButtonHW then enables only the AES button.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            var keyType = 0;
            SamData samData;

            if (m_Sam == true && CurrentKeyType == 1)
            {
                samData = new SamData();

                if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    // Argument map entries are lists of the value followed by its type. The
                    // DesData maps built by the commands use the same shape.
                    samData.ArgumentMap.Add("KeyNo", new List<dynamic> {SelectedKeyNumber.Value, typeof (byte)});
                    samData = m_SAMService.Cmd_SAM_GetKeyEntry(samData);
                    if (samData != null && samData.Status == (Int32)StatusCode.Success)
                    {
                        //read from sam
                        var lKeyEntry = (KeyEntry)samData.ArgumentMap["KeyEntry"][0];
                        keyType = (int)lKeyEntry.SET.keyType;
                    }
                }

                // The label is only replaced on a successful status. A failed lookup, or a type
                // byte with no matching case, keeps the previous label.
                if (samData != null && samData.Status == (Int32)StatusCode.Success)
                {
                    switch (keyType)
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
                    }                    
                }
            }

        }

        /// <summary>
        /// Sets the two store radio flags as an exclusive pair, then refreshes the buttons. The
        /// hardware branch uses the SAM label and the software branch uses the software store's
        /// selected key. Any other value falls back to the hardware flags and leaves the buttons as
        /// they were.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {                
                case (int)KeyStoreType.HW:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    IsEnableAuthButtonHW();
                    break;
                case (int)KeyStoreType.SW:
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

        #region Properties

        #region Authentication

        public string SelAuthTo
        {
            get { return m_SelAuthTo; }
            set
            {
                m_SelAuthTo = value;
                Notify("SelAppSelectedtxt");
            }
        }

        public string SelectedSecurityKey
        {
            get { return m_SelectedSecurityKey; }
            set
            {
                m_SelectedSecurityKey = value;
                Notify("SelectedSecurityKey");
            }
        }

        public bool? Sam
        {
            get { return m_Sam; }
            set
            {
                m_Sam = value;
                Notify("Sam");                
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
        
        /// <summary>
        /// Changing the key number re-reads the SAM key entry and re-runs store selection before
        /// notifying, so the enabled buttons match the new key. Deserialize also triggers this
        /// path.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// Turning diversification off also clears DiversifyModeDESFire. When it is turned back on,
        /// the commands use the DiversifyModeMifarePlus branch if that flag is set. Otherwise they
        /// send no diversification.
        /// </summary>
        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");

                if (m_DiversifyAuthentication == false)
                {
                    DiversifyModeDESFire = false;
                }
            }
        }

        public bool? DiversifyModeDESFire
        {
            get { return m_DiversifyModeDESFire; }
            set
            {
                m_DiversifyModeDESFire = value;
                Notify("DiversifyModeDESFire");
            }
        }

        public bool? DiversifyModeMifarePlus
        {
            get { return m_DiversifyModeMifarePlus; }
            set
            {
                m_DiversifyModeMifarePlus = value;
                Notify("DiversifyModeMifarePlus");
            }
        }

        public bool? DiversifyModeDESFire2K3DesHalf
        {
            get { return m_DiversifyModeDESFire2K3DesHalf; }
            set
            {
                m_DiversifyModeDESFire2K3DesHalf = value;
                Notify("DiversifyModeDESFire2K3DesHalf");
            }
        }

        public bool? DiversifyModeDESFire2K3DesFull
        {
            get { return m_DiversifyModeDESFire2K3DesFull; }
            set
            {
                m_DiversifyModeDESFire2K3DesFull = value;
                Notify("DiversifyModeDESFire2K3DesFull");
            }
        }

        public bool? DiversifyandModeDESFire
        {
            get { return m_DiversifyandModeDESFire; }
            set
            {
                m_DiversifyandModeDESFire = value;
                Notify("DiversifyandModeDESFire");
            }
        }

        public bool? IsEnableAESAuthType
        {
            get { return m_IsEnableAESAuthType; }
            set
            {
                m_IsEnableAESAuthType = value;
                Notify("IsEnableAESAuthType");
            }
        }
        
        public bool? IsEnableAuthNative
        {
            get { return m_IsEnableAuthNative; }
            set
            {
                m_IsEnableAuthNative = value;
                Notify("IsEnableAuthNative");
            }
        }
        
        public bool? IsEnableAuthISO
        {
            get { return m_IsEnableAuthISO; }
            set
            {
                m_IsEnableAuthISO = value;
                Notify("IsEnableAuthISO");
            }
        }

        public bool? IsAuth
        {
            get { return m_IsAuth; }
            set
            {
                m_IsAuth = value;
                Notify("IsAuth");
            }
        }

        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }

        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        #endregion

        #region Keystore

        /// <summary>
        /// Resolves the presenter model on every read. The first read stores a Clone of its key
        /// store container, so this screen works on that object rather than on the presenter's own
        /// container. It also registers the change observer once.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var moduleModel = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = moduleModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(moduleModel.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            // Assigning a container refreshes the software button pass and the SAM label but
            // raises no change notification.
            set
            {
                m_KeyStoreModel = value;

                IsEnableAuthButton();
                GetKeyEntryDetails();
            }
        }

        /// <summary>
        /// Replaces the local container through the KeyStoreModel setter, which also refreshes the
        /// buttons, then raises KeyStoreChanged. The handler is copied to a local first, so a
        /// concurrent unsubscribe between the null check and the call cannot cause a null
        /// invocation.
        /// </summary>
        void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var moduleModel = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = moduleModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            var keyStoreChanged = m_KeyStoreChanged;
            if (keyStoreChanged != null)
            {
                keyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// The getter recomputes the selection on every read from the current key, the deserialized
        /// key and KeyStoreModel. A first read can therefore create the clone and the observer.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                IsEnableAuthButton();
                Notify("SelectedKey");
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Clears all three button flags, then enables them by the software key's type. For
        /// example, "TDEA - ISO 10116(CRC16)" enables only ISO, "AES 192" enables only AES, and any
        /// type not listed enables Native and ISO. SelectedKey must not be null here, because its
        /// KeyType is read directly.
        /// </summary>
        public void IsEnableAuthButton()
        {
            IsEnableAESAuthType = false;
            IsEnableAuthNative = false;
            IsEnableAuthISO = false;
            #region Hierarchial buttons

            switch (SelectedKey.KeyType)
            {
                    case "AES 128":
                    case "AES 192":
                    {
                        IsEnableAESAuthType = true;
                        break;
                    }
                    case "DAM Default Key":
                    {
                        IsEnableAESAuthType = true;
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;        
                        break;
                    }
                    case "TDEA - DESFire":
                    case "MIFARE":
                    {
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;
                        break;
                    }
                    case "TDEA - ISO 10116(CRC16)":
                    case "TDEA ISO 10116(CRC32)":
                    case "3 Key TDEA - ISO 10116":
                    {
                        IsEnableAuthISO = true;
                        break;
                    }
                    default:
                    {
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;    
                        break;
                    }
                }
            #endregion
        }

        /// <summary>
        /// The hardware variant enables nothing unless a SAM is in use, and it reads the label left
        /// by GetKeyEntryDetails. An unmatched label disables all three buttons. This includes "AES
        /// 256" and "AES128 LRP", which the SAM lookup can produce but this switch does not list.
        /// </summary>
        public void IsEnableAuthButtonHW()
        {
            IsEnableAESAuthType = false;
            IsEnableAuthNative = false;
            IsEnableAuthISO = false;
            #region Hierarchial buttons
            if (m_Sam == true)
            {
                switch (m_SelectedHwKey)
                {
                    case "AES 128":
                    case "AES 192":
                    {
                        IsEnableAESAuthType = true;
                        break;
                    }
                    case "DAM Default Key":
                    {
                        IsEnableAESAuthType = true;
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;        
                        break;
                    }
                    case "TDEA - DESFire":
                    case "MIFARE":
                    {
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;
                        break;
                    }
                    case "TDEA - ISO 10116(CRC16)":
                    case "TDEA ISO 10116(CRC32)":
                    case "3 Key TDEA - ISO 10116":
                    {
                        IsEnableAuthISO = true;
                        break;
                    }
                    default:
                    {
                        IsEnableAuthNative = false;
                        IsEnableAuthISO = false;
                        break;
                    }
                }
            }
            #endregion
        }
            
        #region Serializing

        /// <summary>
        /// Writes thirteen values in a fixed order that Deserialize reads back one for one. Adding,
        /// removing or reordering an item must change both methods, or every later value is read
        /// with the wrong cast. The selected key is written through its getter, so the computed
        /// selection is stored. A null security key or diversification input is written as the last
        /// entry of its list.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);
                formatter.Serialize(stream, HWKeyStore);
                formatter.Serialize(stream, SWKeyStore);
                formatter.Serialize(stream, SelectedKey);                
                formatter.Serialize(stream, SelectedSecurityKey == null ? StaticViewModel.Instance.SecurityKeyListEV1.Last() : SelectedSecurityKey);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput == null ? DivInputList.Last() : SelectedDivInput);
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, DiversifyModeDESFire);
                formatter.Serialize(stream, DiversifyModeMifarePlus);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesHalf);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesFull);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Values are assigned through the properties, so their setters run. SelectedKeyNumber
        /// triggers the SAM lookup and store selection. DiversifyAuthentication may clear
        /// DiversifyModeDESFire, but the next read restores the stored value. The selected key goes
        /// into m_DeserializedSelectedKey, so the SelectedKey getter resolves it against the key
        /// store later.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                HWKeyStore = (bool?)formatter.Deserialize(stream);
                SWKeyStore = (bool?)formatter.Deserialize(stream);
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);                
                SelectedSecurityKey = (string)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire = (bool?)formatter.Deserialize(stream);
                DiversifyModeMifarePlus = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesHalf = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesFull = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region ICommand Members

        /// <summary>
        /// Each command is created on its first get and the same instance is returned afterwards.
        /// </summary>
        ICommand m_DiversifyModDESPLUSRadioButton, m_DiversifyModDES2K3HalfFullRadioButton,
                 m_Cmd_AuthNativeCommand, m_Cmd_AuthISOCommand, m_Cmd_AuthAESCommand;

        public ICommand DiversifyModDESPLUSRadioButton
        {
            get { return m_DiversifyModDESPLUSRadioButton ?? (m_DiversifyModDESPLUSRadioButton = new RelayCommand(ExecuteModDESPLUSRadioButton)); }
        }

        public ICommand DiversifyModDES2K3HalfFullRadioButton
        {
            get { return m_DiversifyModDES2K3HalfFullRadioButton ?? (m_DiversifyModDES2K3HalfFullRadioButton = new RelayCommand(ExecuteModDES2K3HalfFullRadioButton)); }
        }
        /// <summary>
        /// The three authenticate commands are enabled only while the provider reports it can run a
        /// command. The two radio commands have no such check.
        /// </summary>
        public ICommand Cmd_DESAuthNativeCommand
        {
            get { return m_Cmd_AuthNativeCommand ?? (m_Cmd_AuthNativeCommand = new RelayCommand(ExecuteAuthNativeCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_DESAuthISOCommand
        {
            get { return m_Cmd_AuthISOCommand ?? (m_Cmd_AuthISOCommand = new RelayCommand(ExecuteAuthISOCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_DESAuthAESCommand
        {
            get { return m_Cmd_AuthAESCommand ?? (m_Cmd_AuthAESCommand = new RelayCommand(ExecuteAuthAESCommand, CanExecuteCommand)); }
        }
        #endregion

        public override void Execute()
        {
        }

        #region IAuthentication Members

        /// <summary>
        /// Expects a string parameter. "PLUS" selects the MifarePlus mode. "DES", any other text
        /// and null all select the DESFire mode, because a null switch value falls to default. A
        /// non-string parameter throws InvalidCastException inside the dispatched delegate.
        /// </summary>
        void ExecuteModDESPLUSRadioButton(Object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate
            {
                switch ((string)arg)
                {
                    case "DES":
                        DiversifyModeDESFire = true;
                        DiversifyModeMifarePlus = false;
                        break;
                    case "PLUS":
                        DiversifyModeDESFire = false;
                        DiversifyModeMifarePlus = true;
                        break;
                    default:
                        DiversifyModeDESFire = true;
                        DiversifyModeMifarePlus = false;
                        break;
                }
            });
        }
        /// <summary>
        /// "FULL" selects the full variant. "HALF", any other text and null select the half
        /// variant. The change is queued on the dispatcher like the other handlers.
        /// </summary>
        void ExecuteModDES2K3HalfFullRadioButton(Object arg)
        {            
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate
            {                
                switch ((string)arg)
                {
                    case "HALF":
                        DiversifyModeDESFire2K3DesHalf = true;
                        DiversifyModeDESFire2K3DesFull = false;
                        break;
                    case "FULL":
                        DiversifyModeDESFire2K3DesHalf = false;
                        DiversifyModeDESFire2K3DesFull = true;
                        break;
                    default:
                        DiversifyModeDESFire2K3DesHalf = true;
                        DiversifyModeDESFire2K3DesFull = false;
                        break;
                }
            });
        }

        // Deactivate the Command based on Provider State
        bool CanExecuteCommand(Object arg) 
        { 
            // The provider's state decides whether the command can run, and this in turn enables
            // or disables the bound button.
            return m_provider.CanExecuteDESFireCommand(); 
        }

        /// <summary>
        /// Queued on the dispatcher. The key number and version come from the array selections
        /// unless the software store is on. The diversification option is chosen as follows. With
        /// diversification on and the DESFire mode: half gives 0x8000, full gives 0x0000, and
        /// neither leaves 0xFFFF but still sends the parsed input. With the MifarePlus mode the
        /// option is 0x0001. With diversification off, or with neither mode set, the option is
        /// 0xFFFF and no input is sent.
        /// </summary>
        void ExecuteAuthNativeCommand(Object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate
            {
                            DesData desDataAuth = new DesData();
                            ushort divVal = 0xFFFF;

                            // Parses the selected security key hex text into one byte, which is
                            // sent as the card key number.
                            byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                            byte keyNo = SelectedKeyNumber.Value;
                            byte SelKeyVer = SelectedKeyVersion.Value;

                            byte[] SWKey = null;
                            byte[] divInput = null;
                            string keyType = "DES";

                            //if the SW keystore enabled - dropped array setting and instead uses the swkeystore selection      
                            if (SWKeyStore == true)
                            {
                                // With the software store, the key number, key bytes, type and
                                // version all come from the selected store key. The bytes are
                                // passed as a Clone of the array, so the provider does not get the
                                // array the store holds.
                                keyNo = SelectedKey.KeyNr;
                                SWKey = (byte[])SelectedKey.SelectedKey.Clone();
                                keyType = SelectedKey.KeyType;
                                SelKeyVer = SelectedKey.SelectedKeyVersion; 
                            }

                            if (DiversifyAuthentication == true)
                            {
                                //assign divoption and divinput
                                if (DiversifyModeDESFire == true)
                                {
                                    if (DiversifyModeDESFire2K3DesHalf == true)
                                    {
                                       divVal = 0x8000;
                                    }
                                    else if (DiversifyModeDESFire2K3DesFull == true)
                                    {
                                        divVal = 0x0000;
                                    }

                                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                                }
                                else if (DiversifyModeMifarePlus == true)
                                {
                                    divVal = 0x0001;
                                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                                }
                            }
                            else
                            {
                                divVal = 0xFFFF;
                                divInput = null;
                            }

                            // The key names form the contract with the provider's
                            // "AuthenticateNative" handler. The ISO and AES commands send the same
                            // eight keys with the same value shapes.
                            desDataAuth.ArgumentMap.Add("DivOption", new List<dynamic> { divVal, typeof(ushort) });

                            desDataAuth.ArgumentMap.Add("UseSWKeyStore", new List<dynamic> { SWKeyStore, typeof(bool) });
                            desDataAuth.ArgumentMap.Add("CardKeyNo", new List<dynamic> { cardKeyNo, typeof(byte) });
                            desDataAuth.ArgumentMap.Add("KeyNo", new List<dynamic> { keyNo, typeof(byte) });
                            desDataAuth.ArgumentMap.Add("KeyVersion", new List<dynamic> { SelKeyVer, typeof(byte) });
                            desDataAuth.ArgumentMap.Add("SWKey", new List<dynamic> { SWKey, typeof(byte[]) });
                            desDataAuth.ArgumentMap.Add("DivInput", new List<dynamic> { divInput, typeof(byte[]) });
                            desDataAuth.ArgumentMap.Add("KeyType", new List<dynamic> { keyType, typeof(string) });

                            // The command name string selects which authentication the provider
                            // performs. The returned DesData carries only the status read here.
                            DesData rs = m_provider.ExecuteDESFireCommand("AuthenticateNative", desDataAuth);

                            // The event payload is an empty object and is published on success and
                            // failure alike, so the outcome is available only through IsAuth.
                            if (rs.Status == ((Int32)StatusCode.Success))
                            {
                                IsAuth = true;
                                m_eventAggregator.GetEvent<AuthNativeEvent>().Publish(new object());     
                            }
                            else
                            {
                                IsAuth = false;   
                                m_eventAggregator.GetEvent<AuthNativeEvent>().Publish(new object()); 
                            }              
            });
        }

        /// <summary>
        /// Identical to the native command in argument building and diversification choice. Only
        /// the provider command name, "AuthenticateISO", and the published event differ.
        /// </summary>
        void ExecuteAuthISOCommand(Object arg)
        {   
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate
            {
                DesData desDataAuthISO = new DesData();
                ushort divVal = 0xFFFF;

                // Parses the hex security key text into a one-byte card key number, as the native
                // command does.
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                byte keyNo = SelectedKeyNumber.Value;
                byte SelKeyVer = SelectedKeyVersion.Value;

                byte[] SWKey = null;
                byte[] divInput = null;
                string keyType = "DES";

                #region Assigning values

                //if the SW keystore enabled - dropped array setting and instead uses the swkeystore selection      
                if (SWKeyStore == true)
                {
                    keyNo = SelectedKey.KeyNr;
                    SWKey = (byte[])SelectedKey.SelectedKey.Clone();
                    keyType = SelectedKey.KeyType;
                    SelKeyVer = SelectedKey.SelectedKeyVersion;
                }
                if (DiversifyAuthentication == true)
                {
                    //assign divoption and divinput
                    if (DiversifyModeDESFire == true)
                    {
                        if (DiversifyModeDESFire2K3DesHalf == true)
                        {
                            divVal = 0x8000;
                        }
                        else if (DiversifyModeDESFire2K3DesFull == true)
                        {
                            divVal = 0x0000;
                        }

                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);

                    }
                    else if (DiversifyModeMifarePlus == true)
                    {
                        divVal = 0x0001;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                }
                else
                {
                    divVal = 0xFFFF;
                    divInput = null;
                   
                }

                #endregion

                // Same eight argument names as the native command, in the same order.
                desDataAuthISO.ArgumentMap.Add("DivOption", new List<dynamic> { divVal, typeof(ushort) });
                desDataAuthISO.ArgumentMap.Add("UseSWKeyStore", new List<dynamic> { SWKeyStore, typeof(bool) });
                desDataAuthISO.ArgumentMap.Add("CardKeyNo", new List<dynamic> { cardKeyNo, typeof(byte) });
                desDataAuthISO.ArgumentMap.Add("KeyNo", new List<dynamic> { keyNo, typeof(byte) });
                desDataAuthISO.ArgumentMap.Add("KeyVersion", new List<dynamic> { SelKeyVer, typeof(byte) });
                desDataAuthISO.ArgumentMap.Add("SWKey", new List<dynamic> { SWKey, typeof(byte[]) });
                desDataAuthISO.ArgumentMap.Add("DivInput", new List<dynamic> { divInput, typeof(byte[]) });
                desDataAuthISO.ArgumentMap.Add("KeyType", new List<dynamic> { keyType, typeof(string) });

                DesData rs = m_provider.ExecuteDESFireCommand("AuthenticateISO", desDataAuthISO);

                // Success or failure is recorded in IsAuth, and the ISO event is published in both
                // cases.
                if (rs.Status == ((Int32)StatusCode.Success))
                {
                    IsAuth = true;
                    m_eventAggregator.GetEvent<AuthISOEvent>().Publish(new object());        
                }
                else
                {
                    IsAuth = false;    
                    m_eventAggregator.GetEvent<AuthISOEvent>().Publish(new object()); 
                }
            });
        }

        /// <summary>
        /// Builds the same arguments as the other two commands. The difference is that the
        /// DiversifyModeDESFire branch always sends 0x0000, whatever the half and full flags say.
        /// The MifarePlus branch sends 0x0001, and no diversification sends 0xFFFF with no input.
        /// </summary>
        void ExecuteAuthAESCommand(Object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)delegate
            {
                DesData desData = new DesData();
                ushort divVal = 0xFFFF;
                
               
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                byte keyNo = SelectedKeyNumber.Value;
                byte SelKeyVer = SelectedKeyVersion.Value;

                byte[] SWKey =null;
                byte[] divInput = null;
                // This initial type is what gets sent whenever the hardware store is selected.
                // Only the software store branch replaces it.
                string keyType = "DES";

                //if the SW keystore enabled - dropped array setting and instead uses the swkeystore selection      
                if (SWKeyStore == true)
                {
                    keyNo = SelectedKey.KeyNr;
                    SWKey = (byte[])SelectedKey.SelectedKey.Clone();
                    keyType = SelectedKey.KeyType;
                    SelKeyVer = SelectedKey.SelectedKeyVersion;
                }

                if (DiversifyAuthentication == true)
                {
                    //assign divoption and divinput
                    if (DiversifyModeDESFire == true)
                    {
                        divVal = 0x0000;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);

                    }
                    else if (DiversifyModeMifarePlus == true)
                    {
                        divVal = 0x0001;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                }
                else
                {
                    divVal = 0xFFFF;
                    divInput = null;
                }

                desData.ArgumentMap.Add("DivOption", new List<dynamic> { divVal, typeof(ushort) });
                desData.ArgumentMap.Add("UseSWKeyStore", new List<dynamic> { SWKeyStore, typeof(bool) });
                desData.ArgumentMap.Add("CardKeyNo", new List<dynamic> { cardKeyNo, typeof(byte) });
                desData.ArgumentMap.Add("KeyNo", new List<dynamic> { keyNo, typeof(byte) });
                desData.ArgumentMap.Add("KeyVersion", new List<dynamic> { SelKeyVer, typeof(byte) });
                desData.ArgumentMap.Add("SWKey", new List<dynamic> { SWKey, typeof(byte[]) });
                desData.ArgumentMap.Add("DivInput", new List<dynamic> { divInput, typeof(byte[]) });
                desData.ArgumentMap.Add("KeyType", new List<dynamic> { keyType, typeof(string) });             

                // Runs "AuthenticateAES" with the assembled map. As with the other commands, the
                // result only sets IsAuth and publishes an empty event.
                DesData rs = m_provider.ExecuteDESFireCommand("AuthenticateAES", desData);

                if (rs.Status == ((Int32)StatusCode.Success))
                {
                    IsAuth = true;
                    m_eventAggregator.GetEvent<AuthAESEvent>().Publish(new object());       
                }
                else
                {
                    IsAuth = false;   
                    m_eventAggregator.GetEvent<AuthAESEvent>().Publish(new object()); 
                }
            });
        }
        #endregion

        #region DesFire Authentication UID

        /// <summary>
        /// On PICC active
        /// </summary>
        private void OnDesUIDChange(Object obj)
        {            
            // Runs only when the active navigator module's name, in upper case, contains the
            // module text tested here. Idle activations on other screens leave the list alone.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                var m_moduleRWDProvider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");

                // Converts the ISO-layer provider's selected UID to hex text and drops its first
                // two characters. The conversion result must be at least two characters long, or
                // Remove throws ArgumentOutOfRangeException.
                string desUID = HexStringConverter.ByteArrayToString(m_moduleRWDProvider.SelectedUid, MaskType.Hex).Remove(0, 2);

                //default
                if (desUID != null)
                {
                    // The list is replaced rather than edited, so bindings get a single
                    // notification. The UID entry comes first and is selected.
                    DivInputList = new ObservableCollection<string> 
                    { 
                        desUID, "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
                    };

                    SelectedDivInput = DivInputList.First();
                }
            }
        }

        void ClearDesDivInput(Object obj)
        {
            // Restores the two default entries and selects the first, so a diversification input
            // from a previous card UID does not carry over.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                DivInputList = new ObservableCollection<string> { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
                SelectedDivInput = DivInputList.First();
            }
            // Resets the shared SAM reader flag for any module. Until it is 1 again, the
            // CurrentKeyType setter skips the SAM key lookup.
            ProfileModel.SamReaderFlag = 0;    
        }
        #endregion

        /// <summary>
        /// Sets the SAM flag and the key store type from the profile's SAM reader flag
        /// </summary>
        /// <param name="obj"></param>
        private void CheckSamNoSam(Object obj)
        {
            // m_Sam is assigned before CurrentKeyType because the setter's SAM lookup and the
            // hardware button pass both read it. Writing the field bypasses the Sam property, so
            // no Sam notification is raised.
            if (ProfileModel.SamReaderFlag == 1)
            {
                m_Sam = true;
                CurrentKeyType = (int)KeyStoreType.HW;
                GetKeyEntryDetails();
            }
            else
            {
                m_Sam = false;
                // Without a SAM reader the software store is selected. The setter then enables the
                // buttons from the software store's selected key.
                CurrentKeyType = (int)KeyStoreType.SW;
            }
            //change made for radio buttons for Hardware key store and software keystore
            KeyStore_TypeSelection(CurrentKeyType);
        }
    }
}
