/*
 * Backs an authentication panel by holding the user's choices as notifying properties and turning
 * them into a command call. Those choices are the card key number, hardware or software key store,
 * key number and version, diversification settings and capability bytes. Four commands each read
 * those properties on the dispatcher, pack them into a DesData argument map and pass it with a
 * command name to the provider. Event aggregator subscriptions rebuild the diversification input
 * list when a card activates, reset it on field and profile events, and pick the key store type
 * from the profile's SAM flag when a profile opens. Selecting a key decides which authentication
 * buttons are enabled. Bit 0x02 of the PcdcapEV2LRP byte is kept in step with the IsEV2 and IsLRP
 * flags, with IsUpdateNeeded guarding against their setters calling each other endlessly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using ActionService;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Registered with BaseModel under the display name " Authentication "; the container passed in
    /// is also used later to resolve the provider, the presenter model and the select model.
    /// </summary>
    public class DESLightAuthenticationModel : BaseModel, IDESLightAuthenticationModel
    {
        #region Fields

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IProvider m_provider;
        /// <summary>
        /// Hex text of the card key number; every command parses it to one byte before adding the
        /// 0x80 flag.
        /// </summary>
        private string m_SelectedSecurityKey = "";
        /// <summary>
        /// Backing value for SelectedKey; the getter overwrites it with
        /// KeyStoreHelpers.GetSelectedKey on every read, so an assigned value may not be what is
        /// read back.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        /// <summary>
        /// 0 selects the software store and 1 the SAM-backed hardware store; any other value is
        /// handled as the "No Sam" branch of KeyStore_TypeSelection.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// HWKeyStore and SWKeyStore are written as an opposite pair by KeyStore_TypeSelection; the
        /// commands test only SWKeyStore.
        /// </summary>
        private bool? m_HWKeyStore;
        private bool? m_SWKeyStore;
        /// <summary>
        /// Used only by GetKeyEntryDetails to read a key entry from the SAM.
        /// </summary>
        private readonly ISamDao m_SAMService;
        /// <summary>
        /// Written directly by CheckSamNoSam from ProfileModel.SamReaderFlag; GetKeyEntryDetails
        /// and IsEnableAuthButtonHW only act when it is true.
        /// </summary>
        private bool? m_Sam = false;
        private bool? m_IsSecAppIdChecked = false;
        private bool? m_IsEV2 = true;
        private bool? m_IsLRP = false;
        /// <summary>
        /// Private clone of the presenter's key store container, made on first read of
        /// KeyStoreModel and replaced with a fresh clone each time the original reports a change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Created once, on the first KeyStoreModel read, and watches the presenter's original
        /// container rather than the clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Text label chosen by GetKeyEntryDetails from the SAM key type; IsEnableAuthButtonHW
        /// matches against it.
        /// </summary>
        private string m_SelectedHwKey;
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput = "";
        private bool? m_DiversifyAuthentication = false;
        private bool? m_pCapsIsEnabled = false;
        private bool? m_DiversifyModeDESFire = false;
        private bool? m_DiversifyModeMifarePlus = true;
        private bool? m_IsEnableAuthEV2 = false;
        private bool? m_IsEnableAuthLRP = false;
        /// <summary>
        /// One hex byte whose bit 0x02 mirrors IsLRP; the commands put it in front of m_Pcdcaps to
        /// build the capability bytes.
        /// </summary>
        private string m_PcdcapEV2LRP = "";
        private string m_Pcdcaps = "";
        private bool? IsAESKey = false;
        /// <summary>
        /// Re-entry guard: while false, the PcdcapEV2LRP setter does not push the byte back into
        /// IsEV2 or IsLRP.
        /// </summary>
        private bool? IsUpdateNeeded = true;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Guards add and remove on m_KeyStoreChanged so subscriptions from different threads are
        /// not lost.
        /// </summary>
        private readonly object m_eventLock = new object();

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Resolves the named "Provider", picks the first entry of each static list as the default
        /// selection, and subscribes to six aggregator events on the UI thread. The third Subscribe
        /// argument keeps strong references, so the aggregator keeps this model reachable.
        /// </summary>
        public DESLightAuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Authentication ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = container.Resolve<IProvider>("Provider");
            //initialize securitykeylist
            m_SelectedSecurityKey = StaticViewModel.Instance.SecurityKeyListLight.First();
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SAMService = new ActionService.ActionService();
            // The defaults give one capability byte "00" and five bytes "0000000000". IsEV2 starts
            // as true, matching the clear LRP bit, until IsLRP or PcdcapEV2LRP is
            // assigned.
            m_PcdcapEV2LRP = "00";
            m_Pcdcaps = "0000000000";

            // Card activation rebuilds the diversification list with the card UID first, while RF
            // reset, request, field off and profile close fall back to the two fixed inputs.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(OnDesUIDChange, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            // Opening a profile decides between the SAM hardware store and the software store.
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);

            // Starts on the software store by writing the fields directly, so no change
            // notification is raised here.
            m_currentKeyType = 0;
            m_SWKeyStore = true;
            m_HWKeyStore = false;
        }

        #endregion Constructor

        #region BindableProperties

        public string SelectedSecurityKey
        {
            get
            {
                return m_SelectedSecurityKey;
            }
            set
            {
                m_SelectedSecurityKey = value;
                Notify("SelectedSecurityKey");
            }
        }

        public bool? Sam
        {
            get
            {
                return m_Sam;
            }
            set
            {
                m_Sam = value;
                Notify("Sam");
            }
        }

        /// <summary>
        /// GetKeyEntryDetails must run before KeyStore_TypeSelection, because the hardware branch
        /// enables buttons from the m_SelectedHwKey label it refreshes.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                m_SelectedKeyNumber = value;
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
                SwitchEV2LRPButtons();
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

        /// <summary>
        /// Setting true outside the PcdcapEV2LRP setter clears bit 0x02 of the capability byte,
        /// e.g. 0x03 &amp; 0xFD gives 0x01. Setting false leaves the byte and m_IsLRP unchanged.
        /// </summary>
        public bool? IsEV2
        {
            get { return m_IsEV2; }
            set
            {
                m_IsEV2 = value;
                byte EV2LRPState;
                if (m_IsEV2 == true && IsUpdateNeeded == true)
                {
                    EV2LRPState = HexStringConverter.StringToByte(PcdcapEV2LRP, MaskType.Hex);
                    EV2LRPState = (byte)(EV2LRPState & 0xFD);
                    // Dropping the guard makes the PcdcapEV2LRP setter store the new byte without
                    // calling back into IsEV2 or IsLRP.
                    IsUpdateNeeded = false;
                    PcdcapEV2LRP = HexStringConverter.ByteToString2(EV2LRPState, MaskType.Hex);
                    IsUpdateNeeded = true;
                }
                Notify("IsEV2");
                SwitchEV2LRPButtons();
            }
        }

        /// <summary>
        /// Setting true sets bit 0x02, e.g. 0x01 | 0x02 gives 0x03; setting false leaves the byte
        /// as it is, and m_IsEV2 is not touched either way.
        /// </summary>
        public bool? IsLRP
        {
            get { return m_IsLRP; }
            set
            {
                m_IsLRP = value;
                byte EV2LRPState;
                if (m_IsLRP == true)
                {
                    EV2LRPState = HexStringConverter.StringToByte(PcdcapEV2LRP, MaskType.Hex);
                    EV2LRPState = (byte)(EV2LRPState | 0x02);
                    // Unlike IsEV2, no guard is lowered here. The PcdcapEV2LRP setter sees the bit
                    // set and assigns IsLRP true once more with the guard down, and that nested
                    // pass writes the same byte and stops.
                    PcdcapEV2LRP = HexStringConverter.ByteToString2(EV2LRPState, MaskType.Hex);
                }
                Notify("IsLRP");
                SwitchEV2LRPButtons();
            }
        }

        public string Pcdcaps
        {
            get { return m_Pcdcaps; }
            set
            {
                m_Pcdcaps = value;
                Notify("Pcdcaps");
            }
        }

        /// <summary>
        /// When not guarded, bit 0x02 of the new byte picks the mode: set (e.g. 0x02) makes IsLRP
        /// true and clear (e.g. 0x01) makes IsEV2 true. A clear bit never sets IsLRP false.
        /// </summary>
        public string PcdcapEV2LRP
        {
            get { return m_PcdcapEV2LRP; }
            set
            {
                m_PcdcapEV2LRP = value;
                byte EV2LRPState = HexStringConverter.StringToByte(m_PcdcapEV2LRP, MaskType.Hex);
                if (IsUpdateNeeded == true)
                {
                    if ((EV2LRPState & 0x02) == 0x02)
                    {
                        IsUpdateNeeded = false;
                        IsLRP = true;
                        IsUpdateNeeded = true;
                    }
                    else
                    {
                        IsUpdateNeeded = false;
                        IsEV2 = true;
                        IsUpdateNeeded = true;
                    }
                }
                Notify("PcdcapEV2LRP");
                SwitchEV2LRPButtons();
            }
        }

        /// <summary>
        /// Refreshes the SAM key entry only when the profile reports a SAM reader, then reapplies
        /// the store selection so button enablement follows the new type.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                if (ProfileModel.SamReaderFlag == 1)
                {
                    GetKeyEntryDetails();
                }
                KeyStore_TypeSelection(value);
                SwitchEV2LRPButtons();
            }
        }

        public bool? IsSecAppIdChecked
        {
            get { return m_IsSecAppIdChecked; }
            set
            {
                m_IsSecAppIdChecked = value;
                Notify("IsSecAppIdChecked");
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

        /// <summary>
        /// Each read goes through KeyStoreModel, which may clone the presenter's container and
        /// register the change observer on first use.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey , KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                // IsEnableAuthButton reads the key back through the getter, so enablement follows
                // the helper's choice of key.
                IsEnableAuthButton();
                Notify("SelectedKey");
                SwitchEV2LRPButtons();
            }
        }

        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
                // Switching diversification off also clears the DESFire mode; the MifarePlus mode
                // keeps its value, but the commands ignore both while diversification is off.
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

        /// <summary>
        /// This setter does not recompute IsEnableAuthLRP; the new value takes effect on the next
        /// key, key type or key store change.
        /// </summary>
        public bool? pCapsIsEnabled
        {
            get { return m_pCapsIsEnabled; }
            set
            {
                m_pCapsIsEnabled = value;
                Notify("pCapsIsEnabled");
                SwitchEV2LRPButtons();
            }
        }

        public bool? IsEnableAuthEV2
        {
            get { return m_IsEnableAuthEV2; }
            set
            {
                m_IsEnableAuthEV2 = value;
                Notify("IsEnableAuthEV2");
            }
        }

        public bool? IsEnableAuthLRP
        {
            get { return m_IsEnableAuthLRP; }
            set
            {
                m_IsEnableAuthLRP = value;
                Notify("IsEnableAuthLRP");
            }
        }

        /// <summary>
        /// Resolves the presenter model on every read. The observer calls KeyStoreItemChanged when
        /// the presenter's KeyStoreChanged property changes, and that method assigns a new clone
        /// through the setter below.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var pgModel = m_container.Resolve<ModuleDESFirePresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = pgModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(pgModel.KeyStoreSwModel).RegisterHandler(
                         n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set
            {
                // Recomputes software button enablement and the SAM key label against the new
                // container.
                m_KeyStoreModel = value;
                IsEnableAuthButton();
                GetKeyEntryDetails();
                SwitchEV2LRPButtons();
            }
        }

        /// <summary>
        /// Explicit accessors so that subscribing and unsubscribing are serialized on m_eventLock;
        /// raising copies the delegate into a local first.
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

        #endregion BindableProperties

        #region Helpers

        /// <summary>
        /// Case 1 enables from the SAM key label and case 0 from the software key. The default case
        /// only sets the store flags and leaves the previous EV2 and LRP enablement as it was.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 1: //Hardware Key Store(Uses Connected SAM)
                    HWKeyStore = true;
                    SWKeyStore = false;
                    IsEnableAuthButtonHW();
                    break;

                case 0: //Software KeyStore
                    HWKeyStore = false;
                    SWKeyStore = true;
                    IsEnableAuthButton();
                    break;

                default: //No Sam
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// The converted UID string loses its first two characters before use. It goes first in the
        /// list and is selected, so diversification uses the UID unless the user picks a fixed
        /// input.
        /// </summary>
        private void OnDesUIDChange(object obj)
        {
            var provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
            var uid = HexStringConverter.ByteArrayToString(provider.SelectedUid, MaskType.Hex).Remove(0, 2);

            if(uid != null)
            {
                DivInputList = new ObservableCollection<string>
                        { uid,
                            "00000000000000000000000000000000",
                            "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"};

                SelectedDivInput = DivInputList.First();
            }
      }

        /// <summary>
        /// Drops any UID entry until the next card activation and reselects the first fixed input,
        /// so a stale UID is not used for a new card.
        /// </summary>
        private void ClearDesDivInput(object obj)
        {
            DivInputList = new ObservableCollection<string>
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
            };
            SelectedDivInput = DivInputList.First();
        }

        /// <summary>
        /// m_Sam is written before CurrentKeyType because that setter's GetKeyEntryDetails call
        /// only queries the SAM when m_Sam is already true.
        /// </summary>
        private void CheckSamNoSam(object obj)
        {
            if (ProfileModel.SamReaderFlag == 1)
            {
                m_Sam = true;
                CurrentKeyType = 1;
                GetKeyEntryDetails();
            }
            else
            {
                m_Sam = false;
                CurrentKeyType = 0;
            }

            KeyStore_TypeSelection(CurrentKeyType);
            SwitchEV2LRPButtons();
        }

        #endregion Helpers

        #region Implementation of IExecutable

        /// <summary>
        /// Execution implementation for this module. Should implement IExecutable interface.
        /// </summary>
        public override void Execute()
        {
        }

        #endregion Implementation of IExecutable

        /// <summary>
        /// Only queries when a SAM is present and the hardware store is selected, and only in
        /// SAMMode_AV2. The SAM key type maps to a text label, e.g. 0x20 gives "AES 128", which
        /// enables EV2 in the hardware check. Unlisted type values or a nonzero status keep the
        /// previous label.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            if (m_Sam == true && CurrentKeyType == 1)
            {
                int keyType = 0;
                SamData samData = new SamData();
                if (CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    // Arguments use the same name-to-[value, type] list shape as the command maps
                    // below.
                    samData.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                    samData = m_SAMService.Cmd_SAM_GetKeyEntry(samData);
                    if (samData != null && samData.Status == 0)
                    {
                        // The reply carries the entry under "KeyEntry"; the key type comes from
                        // its SET part.
                        var keyentry = (KeyEntry)samData.ArgumentMap["KeyEntry"][0];
                        keyType = (int)keyentry.SET.keyType;
                    }
                }
                if (samData != null && samData.Status == 0)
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

        #region Commands

        private RelayCommand m_Cmd_AuthEV2FirstCommand;

        public ICommand Cmd_AuthEV2FirstCommand
        {
            get
            {
                // Each command object is created on first access and reused; all four share
                // CanExecuteCommand.
                return m_Cmd_AuthEV2FirstCommand ?? (m_Cmd_AuthEV2FirstCommand = new RelayCommand(
                    ExecuteAuthEV2FirstCommand,
                    CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_AuthEV2NonFirstCommand;

        public ICommand Cmd_AuthEV2NonFirstCommand
        {
            get
            {
                return m_Cmd_AuthEV2NonFirstCommand ?? (m_Cmd_AuthEV2NonFirstCommand = new RelayCommand(
                    ExecuteAuthEV2NonFirstCommand,
                    CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_AuthLRPFirstCommand;

        public ICommand Cmd_AuthLRPFirstCommand
        {
            get
            {
                return m_Cmd_AuthLRPFirstCommand ?? (m_Cmd_AuthLRPFirstCommand = new RelayCommand(
                    ExecuteAuthLRPFirstCommand,
                    CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_AuthLRPNonFirstCommand;

        public ICommand Cmd_AuthLRPNonFirstCommand
        {
            get
            {
                return m_Cmd_AuthLRPNonFirstCommand ?? (m_Cmd_AuthLRPNonFirstCommand = new RelayCommand(
                    ExecuteAuthLRPNonFirstCommand,
                    CanExecuteCommand));
            }
        }

        /// <summary>
        /// The command argument is ignored; availability comes entirely from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        #endregion Commands  

        #region EventArgs for KeyStores

        /// <summary>
        /// Carries the fresh clone of the key store container to KeyStoreChanged subscribers.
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

        #endregion EventArgs for KeyStores

        /// <summary>
        /// Reassigns through the KeyStoreModel setter so enablement and the SAM label are
        /// recomputed before subscribers hear of the change.
        /// </summary>
        void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var pgModel = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = pgModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            var handler = m_KeyStoreChanged;
            if (handler != null)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }

        private void SwitchEV2LRPButtons()
        {
        }

        /// <summary>
        /// Starts from all flags false, so any key type other than "AES 128" or "AES 192" (e.g.
        /// "AES 256") leaves both buttons disabled. LRP additionally needs pCapsIsEnabled to be
        /// true, and null counts as false.
        /// </summary>
        private void IsEnableAuthButton()
        {
            IsEnableAuthEV2 = false;
            IsEnableAuthLRP = false;
            IsAESKey = false;
            switch (SelectedKey.KeyType)
            {
                case "AES 128":
                case "AES 192":
                    IsEnableAuthEV2 = true;
                    if (pCapsIsEnabled.GetValueOrDefault() == true && pCapsIsEnabled.HasValue)
                    {
                        IsEnableAuthLRP = true;
                    }
                    IsAESKey = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Same rule as IsEnableAuthButton, but matched against the SAM label and only when Sam is
        /// true. The label "AES128 LRP" does not match either case, so it enables nothing.
        /// </summary>
        private void IsEnableAuthButtonHW()
        {
            IsEnableAuthEV2 = false;
            IsEnableAuthLRP = false;
            IsAESKey = false;

            if(Sam.GetValueOrDefault() == true && Sam.HasValue)
            {
                switch (m_SelectedHwKey)
                {
                    case "AES 128":
                    case "AES 192":
                        IsEnableAuthEV2 = true;
                        if (pCapsIsEnabled.GetValueOrDefault() == true && pCapsIsEnabled.HasValue)
                        {
                            IsEnableAuthLRP = true;
                        }
                        IsAESKey = true;
                        break;

                    default:
                        break;
                }
            }
        }

        #region Execute

        /// <summary>
        /// The body is queued on the dispatcher at Normal priority, so the properties are read when
        /// it runs, not when the command is invoked.
        /// </summary>
        private void ExecuteAuthEV2FirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var argMap = new DesData();
                var selectViewModel = m_container.Resolve<DESLightISOSelectFileModel>("Select ");
                ushort divOption = 0xFFFF;

                // The key number text is parsed as hex, and the 0x80 flag is ORed in when
                // IsSecAppIdChecked is true, e.g. "03" becomes 0x83.
                byte keyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                byte cardKeyNo = keyNo;
                byte keyNr = SelectedKeyNumber.Value;
                byte keyver = SelectedKeyVersion.Value;
                byte[] divInput = null;
                byte[] pCdCaps = null;
                byte[] swKey = null;
                string keyType = "DES";
                var AuthOption = (byte)0x01;
                cardKeyNo |= (byte)((IsSecAppIdChecked.GetValueOrDefault() && IsSecAppIdChecked.HasValue) ? 0x80 : 0x00);
                // With the software store, key number, version, key bytes and type come from the
                // selected key, and the byte array is copied so the map does not share the store's
                // array. Otherwise the list selections are used with a null key and type "DES".
                if (SWKeyStore == true && SWKeyStore.HasValue)
                {
                    keyNr = SelectedKey.KeyNr;
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    keyver = SelectedKey.SelectedKeyVersion;
                }

                // The DESFire mode takes precedence, sending option 0x0000, over MifarePlus with
                // 0x0001. Without diversification, or with neither mode set, the option is 0xFFFF
                // and no input is sent.
                if (DiversifyAuthentication == true && DiversifyAuthentication.HasValue)
                {
                    if (DiversifyModeDESFire.GetValueOrDefault() == true && DiversifyModeDESFire.HasValue)
                    {
                        divOption = 0x0000;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else if (DiversifyModeMifarePlus.GetValueOrDefault() == true && DiversifyModeMifarePlus.HasValue)
                    {
                        divOption = 0x0001;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else
                    {
                        divOption = 0xFFFF;
                        divInput = null;
                    }
                }
                else
                {
                    divOption = 0xFFFF;
                    divInput = null;
                }

                // The single EV2/LRP byte goes in front of the five other bytes; with the defaults
                // this is twelve hex digits. When capabilities are disabled, a null array is sent.
                if (pCapsIsEnabled.GetValueOrDefault() == true && pCapsIsEnabled.HasValue)
                {
                    pCdCaps = HexStringConverter.StringToByteArray((PcdcapEV2LRP + Pcdcaps), MaskType.Hex);
                }

                // A new DesData is built on each run, so these keys are added once. This command
                // sends FirstAuthentication 0x01; the others send 0x00, 0x03 and 0x02.
                argMap.ArgumentMap.Add("FirstAuthentication", new List<object> { AuthOption, typeof(byte) });
                argMap.ArgumentMap.Add("DivOption", new List<object> { divOption, typeof(ushort) });
                argMap.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                argMap.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                argMap.ArgumentMap.Add("KeyNo", new List<object> { keyNr, typeof(byte) });
                argMap.ArgumentMap.Add("KeyVersion", new List<object> { keyver, typeof(byte) });
                argMap.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                argMap.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                argMap.ArgumentMap.Add("PcdCaps", new List<object> { pCdCaps, typeof(byte[]) });
                argMap.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });

                // The command name string selects the operation the provider runs with this map.
                m_provider.ExecuteDESFireCommand("DESLightAuthEV2First", argMap);
                return;
            }));
        }

        /// <summary>
        /// Same argument building as ExecuteAuthEV2FirstCommand, with FirstAuthentication 0x00 and
        /// the "DESLightAuthEV2NonFirst" command name.
        /// </summary>
        private void ExecuteAuthEV2NonFirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var argMap = new DesData();
                ushort divOption = 0xFFFF;

                byte keyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                byte cardKeyNo = keyNo;
                byte keyNr = SelectedKeyNumber.Value;
                byte keyver = SelectedKeyVersion.Value;
                byte[] divInput = null;
                byte[] pCdCaps = null;
                byte[] swKey = null;
                string keyType = "DES";
                var AuthOption = (byte)0x00;
                // Same 0x80 flag rule as the first-authentication commands.
                cardKeyNo |= (byte)((IsSecAppIdChecked.GetValueOrDefault() && IsSecAppIdChecked.HasValue) ? 0x80 : 0x00);
                if (SWKeyStore == true && SWKeyStore.HasValue)
                {
                    keyNr = SelectedKey.KeyNr;
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    keyver = SelectedKey.SelectedKeyVersion;
                }

                if (DiversifyAuthentication == true && DiversifyAuthentication.HasValue)
                {
                    if (DiversifyModeDESFire.GetValueOrDefault() == true && DiversifyModeDESFire.HasValue)
                    {
                        divOption = 0x0000;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else if (DiversifyModeMifarePlus.GetValueOrDefault() == true && DiversifyModeMifarePlus.HasValue)
                    {
                        divOption = 0x0001;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else
                    {
                        divOption = 0xFFFF;
                        divInput = null;
                    }
                }
                else
                {
                    divOption = 0xFFFF;
                    divInput = null;
                }

                // Capability bytes are built exactly as in the other three commands.
                if (pCapsIsEnabled.GetValueOrDefault() == true && pCapsIsEnabled.HasValue)
                {
                    pCdCaps = HexStringConverter.StringToByteArray((PcdcapEV2LRP + Pcdcaps), MaskType.Hex);
                }

                argMap.ArgumentMap.Add("FirstAuthentication", new List<object> { AuthOption, typeof(byte) });
                argMap.ArgumentMap.Add("DivOption", new List<object> { divOption, typeof(ushort) });
                argMap.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                argMap.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                argMap.ArgumentMap.Add("KeyNo", new List<object> { keyNr, typeof(byte) });
                argMap.ArgumentMap.Add("KeyVersion", new List<object> { keyver, typeof(byte) });
                argMap.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                argMap.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                argMap.ArgumentMap.Add("PcdCaps", new List<object> { pCdCaps, typeof(byte[]) });
                argMap.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });

                m_provider.ExecuteDESFireCommand("DESLightAuthEV2NonFirst", argMap);
                return;
            }));
        }

        /// <summary>
        /// Same argument building as ExecuteAuthEV2FirstCommand, with FirstAuthentication 0x03 and
        /// the "DESLightAuthLRPFirst" command name.
        /// </summary>
        private void ExecuteAuthLRPFirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var argMap = new DesData();
                var selectViewModel = m_container.Resolve<DESLightISOSelectFileModel>("Select ");

                ushort divOption = 0xFFFF;

                byte keyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                byte cardKeyNo = keyNo;
                byte keyNr = SelectedKeyNumber.Value;
                byte keyver = SelectedKeyVersion.Value;
                byte[] divInput = null;
                byte[] pCdCaps = null;
                byte[] swKey = null;
                string keyType = "DES";
                var AuthOption = (byte)0x03;
                // The card key number gets the same 0x80 flag when IsSecAppIdChecked is true.
                cardKeyNo |= (byte)((IsSecAppIdChecked.GetValueOrDefault() && IsSecAppIdChecked.HasValue) ? 0x80 : 0x00);
                if (SWKeyStore == true && SWKeyStore.HasValue)
                {
                    keyNr = SelectedKey.KeyNr;
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    keyver = SelectedKey.SelectedKeyVersion;
                }

                // Diversification option and input follow the same precedence as the EV2 commands.
                if (DiversifyAuthentication == true && DiversifyAuthentication.HasValue)
                {
                    if (DiversifyModeDESFire.GetValueOrDefault() == true && DiversifyModeDESFire.HasValue)
                    {
                        divOption = 0x0000;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else if (DiversifyModeMifarePlus.GetValueOrDefault() == true && DiversifyModeMifarePlus.HasValue)
                    {
                        divOption = 0x0001;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else
                    {
                        divOption = 0xFFFF;
                        divInput = null;
                    }
                }
                else
                {
                    divOption = 0xFFFF;
                    divInput = null;
                }

                if (pCapsIsEnabled.GetValueOrDefault() == true && pCapsIsEnabled.HasValue)
                {
                    pCdCaps = HexStringConverter.StringToByteArray((PcdcapEV2LRP + Pcdcaps), MaskType.Hex);
                }

                argMap.ArgumentMap.Add("FirstAuthentication", new List<object> { AuthOption, typeof(byte) });
                argMap.ArgumentMap.Add("DivOption", new List<object> { divOption, typeof(ushort) });
                argMap.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                argMap.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                argMap.ArgumentMap.Add("KeyNo", new List<object> { keyNr, typeof(byte) });
                argMap.ArgumentMap.Add("KeyVersion", new List<object> { keyver, typeof(byte) });
                argMap.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                argMap.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                argMap.ArgumentMap.Add("PcdCaps", new List<object> { pCdCaps, typeof(byte[]) });
                argMap.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });

                m_provider.ExecuteDESFireCommand("DESLightAuthLRPFirst", argMap);
                return;
            }));
        }

        /// <summary>
        /// Same argument building as ExecuteAuthEV2NonFirstCommand, with FirstAuthentication 0x02
        /// and the "DESLightAuthLRPNonFirst" command name.
        /// </summary>
        private void ExecuteAuthLRPNonFirstCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var argMap = new DesData();
                ushort divOption = 0xFFFF;

                byte keyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                byte cardKeyNo = keyNo;
                byte keyNr = SelectedKeyNumber.Value;
                byte keyver = SelectedKeyVersion.Value;
                byte[] divInput = null;
                byte[] pCdCaps = null;
                byte[] swKey = null;
                string keyType = "DES";
                var AuthOption = (byte)0x02;
                cardKeyNo |= (byte)((IsSecAppIdChecked.GetValueOrDefault() && IsSecAppIdChecked.HasValue) ? 0x80 : 0x00);
                // A software key store overrides key number, version, bytes and type here as well.
                if (SWKeyStore == true && SWKeyStore.HasValue)
                {
                    keyNr = SelectedKey.KeyNr;
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    keyver = SelectedKey.SelectedKeyVersion;
                }

                if (DiversifyAuthentication == true && DiversifyAuthentication.HasValue)
                {
                    if (DiversifyModeDESFire.GetValueOrDefault() == true && DiversifyModeDESFire.HasValue)
                    {
                        divOption = 0x0000;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else if (DiversifyModeMifarePlus.GetValueOrDefault() == true && DiversifyModeMifarePlus.HasValue)
                    {
                        divOption = 0x0001;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                    }
                    else
                    {
                        divOption = 0xFFFF;
                        divInput = null;
                    }
                }
                else
                {
                    divOption = 0xFFFF;
                    divInput = null;
                }

                if (pCapsIsEnabled.GetValueOrDefault() == true && pCapsIsEnabled.HasValue)
                {
                    pCdCaps = HexStringConverter.StringToByteArray((PcdcapEV2LRP + Pcdcaps), MaskType.Hex);
                }

                argMap.ArgumentMap.Add("FirstAuthentication", new List<object> { AuthOption, typeof(byte) });
                argMap.ArgumentMap.Add("DivOption", new List<object> { divOption, typeof(ushort) });
                argMap.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                argMap.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                argMap.ArgumentMap.Add("KeyNo", new List<object> { keyNr, typeof(byte) });
                argMap.ArgumentMap.Add("KeyVersion", new List<object> { keyver, typeof(byte) });
                argMap.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                argMap.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                argMap.ArgumentMap.Add("PcdCaps", new List<object> { pCdCaps, typeof(byte[]) });
                argMap.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });

                // The provider receives the same ten arguments as the other three commands; only
                // FirstAuthentication and the command name differ.
                m_provider.ExecuteDESFireCommand("DESLightAuthLRPNonFirst", argMap);
                return;
            }));
        }

        #endregion Execute

        #region Serialization

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion Serialization
    }
}
