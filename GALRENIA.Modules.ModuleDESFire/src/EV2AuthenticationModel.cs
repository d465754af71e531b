/*
 * Backs a DESFire EV2 authentication panel. It holds the user's choices of key store (hardware SAM
 * or software), key number and version, card key number, diversification mode and input, and PCD
 * capabilities. Each of the five authenticate commands turns these into a DesData argument map and
 * passes it to the provider under a command name such as "EV2AuthenticateNative" or
 * "AuthEV2First". The key type of the selected SAM entry or software key decides which
 * authenticate buttons are enabled. Event subscriptions made in the constructor refresh or reset
 * the diversification inputs and pick the key store when a profile opens. Serialize and
 * Deserialize store the panel settings in a fixed order.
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
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Every property setter stores its value and then raises Notify with the property's own name,
    /// so the bound view picks up each change; several setters also recompute button states or
    /// query the SAM.
    /// </summary>
    public class EV2AuthenticationModel : BaseModel, IEV2AuthenticationModel
    {
        /// <summary>
        /// KeyStore_TypeSelection writes this field and SWKeyStore as an opposite pair, and the
        /// initial values already match its hardware case.
        /// </summary>
        private Boolean? m_HWKeyStore = true;
        private Boolean? m_SWKeyStore = false;
        /// <summary>
        /// The container is used after construction to resolve the provider and the
        /// ModuleDESFirePresenterModel on demand, on every KeyStoreModel read and every
        /// KeyStoreItemChanged call.
        /// </summary>
        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once under the name "Provider"; all five authenticate commands send their
        /// request through it, and CanExecuteCommand asks it whether they may run.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Holds the key store choice as an int that is compared with the KeyType.Hardware and
        /// KeyType.Software values cast to int.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// Private copy of the presenter's software key store; it stays null until the
        /// KeyStoreModel getter first clones it.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Created once on the first KeyStoreModel read and kept in this field, so the
        /// KeyStoreChanged handler is registered a single time.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Used by GetKeyEntryDetails, the one place in this class that calls into the SAM service.
        /// </summary>
        private readonly ISamDao m_SAMService;
        /// <summary>
        /// Card key number as a hex string; each authenticate command parses it into one byte
        /// before optionally setting bit 7.
        /// </summary>
        private String m_SelectedSecurityKey = "";
        private Boolean? m_IsSecAppIdChecked = false;
        /// <summary>
        /// Tells whether a SAM is present; CheckSamNoSam writes the field directly, while
        /// GetKeyEntryDetails and IsEnableAuthButtonHW read it through the property.
        /// </summary>
        private Boolean? m_Sam = false;
        /// <summary>
        /// Outcome of the most recent authenticate command: true when the provider returned status
        /// 0, false otherwise.
        /// </summary>
        private Boolean? m_IsAuthEV2 = false;
        /// <summary>
        /// Master switch for diversification; when it is not true every authenticate command sends
        /// DivOption 0xFFFF and no diversification input.
        /// </summary>
        private Boolean? m_DiversifyAuthentication = false;
        private Boolean? m_pCapsIsEnabled = false;
        /// <summary>
        /// DiversifyModeDESFire and DiversifyModeMifarePlus act as a radio pair set by
        /// ExecuteModDESPLUSRadioButton; the Plus mode starts selected.
        /// </summary>
        private Boolean? m_DiversifyModeDESFire = false;
        private Boolean? m_DiversifyModeMifarePlus = true;
        /// <summary>
        /// Display name of the hardware key type, filled in by GetKeyEntryDetails. It starts null,
        /// and a null string matches no case in IsEnableAuthButtonHW, so hardware buttons stay off
        /// until a key entry has been read.
        /// </summary>
        private String m_SelectedHwKey;
        /// <summary>
        /// Last result of the SelectedKey getter, or the value most recently assigned to
        /// SelectedKey.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Key read by Deserialize, kept apart from m_SelectedKey and passed to
        /// KeyStoreHelpers.GetSelectedKey on every SelectedKey read.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// The Byte half of each pair is the value sent to the SAM or provider; the String half is
        /// not read by this class.
        /// </summary>
        private KeyValuePair<String, Byte> m_SelectedKeyNumber;
        private KeyValuePair<String, Byte> m_SelectedKeyVersion;
        /// <summary>
        /// Diversification input candidates as hex strings; SelectedDivInput is converted to bytes
        /// when a command diversifies.
        /// </summary>
        private ObservableCollection<String> m_DivInputList;
        /// <summary>
        /// PCD capability candidates as hex strings; only the two EV2 commands read them, and only
        /// while pCapsIsEnabled is true.
        /// </summary>
        private ObservableCollection<String> m_PcdCapsList;

        /// <summary>
        /// The five enable flags are written together by IsEnableAuthButton or IsEnableAuthButtonHW
        /// and are bound to the authenticate buttons.
        /// </summary>
        private Boolean? m_IsEnableAESAuthType =false;
        private Boolean? m_IsEnableAuthNative = false;
        private Boolean? m_IsEnableAuthISO = false;
        private Boolean? m_IsEnableAuthFirstEV2 = false;
        private Boolean? m_IsEnableAuthNonFirstEV2 = false;

        /// <summary>
        /// The initial empty values are replaced in the constructor by the first list entries.
        /// </summary>
        private String m_SelectedDivInput = "";
        private String m_SelectedPcdCaps = "";
        /// <summary>
        /// Half and full act as a radio pair set by ExecuteModDES2K3HalfFullRadioButton. Full
        /// starts selected, so by default DESFire diversification in the native and ISO commands
        /// sends DivOption 0x0000.
        /// </summary>
        private Boolean? m_DiversifyModeDESFire2K3DesHalf = false;
        private Boolean? m_DiversifyModeDESFire2K3DesFull = true;

        /// <summary>
        /// Command objects are created on first access by the matching property and reused after
        /// that.
        /// </summary>
        private RelayCommand m_cmd_DiversifyModDESPLUSRadioButton;

        private RelayCommand m_cmd_DiversifyModDES2K3HalfFullRadioButton;

        /// <summary>
        /// Backing fields for the five authenticate commands; all five share CanExecuteCommand.
        /// </summary>
        private RelayCommand m_Cmd_AuthNativeCommand;
        private RelayCommand m_Cmd_AuthISOCommand;
        private RelayCommand m_Cmd_AuthAESCommand;
        private RelayCommand m_Cmd_AuthEV2FirstCommand;
        private RelayCommand m_Cmd_AuthEV2NonFirstCommand;
        /// <summary>
        /// Backing delegate for the custom KeyStoreChanged event. It is changed under m_eventLock
        /// and read without the lock in KeyStoreItemChanged.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Private lock object used only by the add and remove accessors of KeyStoreChanged.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Resolves the provider, sets the default selections and subscribes to the card and
        /// profile events. It does not touch the key store, so the button flags stay false until a
        /// key type or key is chosen.
        /// </summary>
        public EV2AuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Authentication ", container)
        {
            // The container is kept so later code can resolve services lazily, after construction.
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The named registration "Provider" must exist in the container, or Resolve fails and
            // the model cannot be built.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // The initial selections below are the first entries of their lists; every list used
            // here must be non-empty or First() throws.
            m_SelectedSecurityKey = StaticViewModel.Instance.SecurityKeyListEV2.First();

            // Default diversification inputs. OnDesUIDChange rebuilds this list with the card UID
            // in front, and ClearDesDivInput restores these same two entries.
            m_DivInputList = new ObservableCollection<String>
                                 {
                                     "00000000000000000000000000000000",
                                     "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
                                 };
            // Selects the all-zero input by default.
            m_SelectedDivInput = m_DivInputList.First();

            m_PcdCapsList = new ObservableCollection<String>
                                 {
                                     "000000000000",
                                 };
            // The single default PCD capability entry is selected at start.
            m_SelectedPcdCaps = m_PcdCapsList.First();

            // The key number and version selections start at the first entries of the shared
            // hardware lists. The fields are set directly, so GetKeyEntryDetails is not run here.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            // The event subscriptions keep a strong reference (the final argument), so this model
            // stays subscribed for its whole lifetime and handlers run on the UI thread.
            m_SAMService = new ActionService.ActionService();
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<global::GALRENIA.Modules.ModuleISOlayers.Core.ActivateIdleEvent>()).Subscribe(OnDesUIDChange, ThreadOption.UIThread, true);

            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<global::GALRENIA.Modules.ModuleISOlayers.Core.RfResetEvent>()).Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<RequestAEvent>()).Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<FieldOffEvent>()).Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<CloseProfileEvent>()).Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            ((CompositePresentationEvent<Object>)m_eventAggregator.GetEvent<OpenProfileEvent>()).Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);


        }
        /// <summary>
        /// Setting the key type queries the hardware key entry when the profile flags a SAM reader,
        /// then switches the key store flags and refreshes which authenticate buttons are enabled.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // Returns the stored int without checking it against the KeyType values.
                return m_currentKeyType;
            }
            set
            {
                // The field is written before the checks below, so GetKeyEntryDetails already
                // compares against the new key type.
                m_currentKeyType = value;
                // Notify runs before the SAM query, so the view sees the new key type even if the
                // query fails.
                Notify("CurrentKeyType");
                //if hardware is selected
                if (ProfileModel.SamReaderFlag == 1)
                {
                    // The key entry is read before KeyStore_TypeSelection so that
                    // IsEnableAuthButtonHW works from the freshly read hardware key name rather
                    // than the previous one.
                    GetKeyEntryDetails();
                }
                // Recomputes the store flags and the enabled buttons for the new key type.
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Reads the key type of the selected hardware key entry and stores its display name, which
        /// IsEnableAuthButtonHW then uses. The query is made only when a SAM is present, the
        /// hardware key type is selected and the SAM runs in AV2 mode.
        /// </summary>
        public void GetKeyEntryDetails()
        {
            // Sam is a nullable Boolean, so a null value counts as not present and the query is
            // skipped.
            if (Sam == true && CurrentKeyType == (int) KeyType.Hardware)
            {
                // Stays 0 unless an AV2 key entry is read successfully; 0 maps to "TDEA - DESFire"
                // in the switch below.
                int requestedKeySetting = 0;
                // A new SamData starts with status 0, which is why the status test after the AV2
                // block passes when no AV2 call is made.
                SamData requestedKeyEntryDetails = new SamData();


                // The AV2 mode flag is compared through Equals(true), so any value other than a
                // boxed true skips the SAM call.
                if (ActionService.CommObjects.Instance.SAMMode_AV2.Equals(true))
                {
                    // Arguments are passed as a list of the value followed by its type, the same
                    // layout used for every ArgumentMap entry in this class.
                    requestedKeyEntryDetails.ArgumentMap.Add("KeyNo", new List<Object> {SelectedKeyNumber.Value, typeof (Byte)});
                    // The request object is replaced by the service's reply, which may be null;
                    // both tests below check for that.
                    requestedKeyEntryDetails = m_SAMService.Cmd_SAM_GetKeyEntry(requestedKeyEntryDetails);
                    if (requestedKeyEntryDetails != null && requestedKeyEntryDetails.Status == 0)
                    {
                        // The key entry is read from the first element of the "KeyEntry" list in
                        // the reply and cast to the SAM AV2 key entry type.
                        BraviNor.Hal.SamAV2.KeyEntry requestedKeyEntry =
                            (BraviNor.Hal.SamAV2.KeyEntry) requestedKeyEntryDetails.ArgumentMap["KeyEntry"][0];
                        // Example: a keyType of 0x20 becomes 32 here and selects "AES 128" in the
                        // switch below.
                        requestedKeySetting = (int)requestedKeyEntry.SET.keyType;
                    
                    }
                }
                   
                // Outside AV2 mode, the fresh SamData still carries status 0, so key type 0 is
                // assumed and the name becomes "TDEA - DESFire".
                if (requestedKeyEntryDetails != null && requestedKeyEntryDetails.Status == 0)
                { 
                    // Key type values that match no case leave the previous hardware key name
                    // unchanged.
                    switch (requestedKeySetting)
                    {

                        // These names match the case labels in IsEnableAuthButtonHW, so any change
                        // to them must be repeated there.
                        case 0:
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

                        // "AES128 LRP" has no case in IsEnableAuthButtonHW, so with this key type
                        // every hardware button stays disabled.
                        case 0x40:
                            m_SelectedHwKey = "AES128 LRP";
                            break;
                    }
                }
            }
        }



        public Boolean? IsAuthEV2
        {
            get
            {
                return m_IsAuthEV2;
            }
            set
            {
                // The setter does not compare the old and new values, so Notify fires on every
                // assignment, including each authenticate result.
                m_IsAuthEV2 = value;
                Notify("IsAuthEV2");
            }
        }

        public Boolean? HWKeyStore
        {
            get
            {
                return m_HWKeyStore;
            }
            set
            {
                // Written as an opposite pair with SWKeyStore by KeyStore_TypeSelection.
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        public Boolean? SWKeyStore
        {
            get
            {
                return m_SWKeyStore;
            }
            set
            {
                // Each authenticate command checks this flag to decide whether key data comes from
                // the software key store.
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        /// <summary>
        /// Hardware and software selections each recompute the enabled buttons. Any other value
        /// falls back to the hardware flags without touching the buttons.
        /// </summary>
        public void KeyStore_TypeSelection(Int32 KeyType)
        {
            // The parameter named KeyType hides the enum of the same name inside this method,
            // which is why the case labels spell out the full namespace.
            switch (KeyType)
            {
                case (int) GALRENIA.Modules.KeyStore.KeyType.Hardware:
                    // The store flags are set before the button refresh, although the hardware
                    // refresh reads Sam and m_SelectedHwKey rather than these flags.
                    HWKeyStore = true;
                    SWKeyStore = false;
                    IsEnableAuthButtonHW();
                    break;

                case (int) GALRENIA.Modules.KeyStore.KeyType.Software:
                    HWKeyStore = false;
                    SWKeyStore = true;
                    // IsEnableAuthButton reads SelectedKey, which may clone the key store on first
                    // use through the KeyStoreModel getter.
                    IsEnableAuthButton();
                    break;

                default:
                    // Unknown values leave the enable flags as they were.
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// The key store returned here is a clone of the presenter's store, taken on first use. The
        /// observer re-clones it whenever the source store reports KeyStoreChanged, so edits to the
        /// copy never reach the presenter.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even when the clone already
                // exists, because the observer registration below needs it too.
                var _model = m_container.Resolve<ModuleDESFirePresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    // The "as" cast yields null if Clone returns another type; the field then
                    // stays null and the next read tries to clone again.
                    m_KeyStoreModel = _model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // The observer watches the presenter's own store, not the clone, and calls
                    // KeyStoreItemChanged when that store raises KeyStoreChanged.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(_model.KeyStoreSwModel)
                        .RegisterHandler(
                            n => n.KeyStoreChanged,
                            KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            set
            {
                // The setter raises no Notify for KeyStoreModel; bindings learn of a new store
                // only through the button flags and through KeyStoreChanged.
                m_KeyStoreModel = value;
                // The buttons are recomputed from the software key even when the hardware key type
                // is selected.
                IsEnableAuthButton();
                // GetKeyEntryDetails updates m_SelectedHwKey but does not recompute the buttons by
                // itself.
                GetKeyEntryDetails();
            }

        }

        public String SelectedSecurityKey
        {
            get
            {
                return m_SelectedSecurityKey;
            }
            set
            {
                // The string is not validated here; it is parsed as hex only when an authenticate
                // command runs.
                m_SelectedSecurityKey = value;
                Notify("SelectedSecurityKey");
            }
        }

        public Boolean? Sam
        {
            get
            {
                return m_Sam;
            }
            set
            {
                // Setting Sam through the property raises Notify, unlike the direct field writes
                // in CheckSamNoSam.
                m_Sam = value;
                Notify("Sam");
            }
        }

        public Boolean? DiversifyModeDESFire
        {
            get
            {
                return m_DiversifyModeDESFire;
            }
            set
            {
                // ExecuteModDESPLUSRadioButton sets this flag and DiversifyModeMifarePlus as
                // opposite values; DiversifyAuthentication can also clear it.
                m_DiversifyModeDESFire = value;
                Notify("DiversifyModeDESFire");
            }
        }

        public Boolean? DiversifyModeMifarePlus
        {
            get
            {
                return m_DiversifyModeMifarePlus;
            }
            set
            {
                // When DiversifyModeDESFire is not true, this flag decides between Plus
                // diversification and no diversification input.
                m_DiversifyModeMifarePlus = value;
                Notify("DiversifyModeMifarePlus");
            }
        }



        /// <summary>
        /// Subscriptions are guarded by a lock so that adding and removing handlers from different
        /// threads do not lose updates.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                lock (m_eventLock)
                {
                    // Delegate combination creates a new delegate instance, so a copy taken
                    // earlier by KeyStoreItemChanged keeps the old subscriber list.
                    m_KeyStoreChanged += value;
                }
            }

            remove
            {
                lock (m_eventLock)
                {
                    // Removing a handler that was never added leaves the delegate unchanged.
                    m_KeyStoreChanged -= value;
                }
            }
        }

        public Boolean? DiversifyModeDESFire2K3DesHalf
        {
            get
            {
                return m_DiversifyModeDESFire2K3DesHalf;
            }
            set
            {
                // Only the native and ISO commands read the half and full flags; AES and EV2
                // ignore them.
                m_DiversifyModeDESFire2K3DesHalf = value;
                Notify("DiversifyModeDESFire2K3DesHalf");
            }
        }

        public Boolean? DiversifyModeDESFire2K3DesFull
        {
            get
            {
                return m_DiversifyModeDESFire2K3DesFull;
            }
            set
            {
                // Half is tested before full in the commands, so if both flags were true, half
                // would decide and give DivOption 0x8000.
                m_DiversifyModeDESFire2K3DesFull = value;
                Notify("DiversifyModeDESFire2K3DesFull");
            }
        }

        public Boolean? DiversifyAuthentication
        {
            get
            {
                return m_DiversifyAuthentication;
            }
            set
            {
                // The field is written and announced before the dependent DESFire mode is cleared.
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");

                // Turning diversification off also clears the DESFire mode. The Plus mode keeps
                // its value.
                if (m_DiversifyAuthentication == false)
                {
                    // The clear goes through the property, so Notify fires for
                    // DiversifyModeDESFire as well.
                    DiversifyModeDESFire = false;
                }
            }
        }

        public Boolean? pCapsIsEnabled
        {
            get
            {
                return m_pCapsIsEnabled;
            }
            set
            {
                // Read only by the two EV2 commands, which send null PCD capabilities when this is
                // not true.
                m_pCapsIsEnabled = value;
                Notify("pCapsIsEnabled");
            }
        }


        public Boolean? IsSecAppIdChecked
        {
            get
            {
                return m_IsSecAppIdChecked;
            }
            set
            {
                // When true, each authenticate command sets bit 7 of the card key number.
                m_IsSecAppIdChecked = value;
                Notify("IsSecAppIdChecked");
            }
        }



        public Boolean? IsEnableAESAuthType
        {
            get
            {
                return m_IsEnableAESAuthType;
            }
            set
            {
                // These setters only store and announce a value; the rules that decide the values
                // are in the two IsEnableAuthButton methods.
                m_IsEnableAESAuthType = value;
                Notify("IsEnableAESAuthType");
            }
        }

        public Boolean? IsEnableAuthNative
        {
            get
            {
                return m_IsEnableAuthNative;
            }
            set
            {
                m_IsEnableAuthNative = value;
                Notify("IsEnableAuthNative");
            }
        }

        public Boolean? IsEnableAuthISO
        {
            get
            {
                return m_IsEnableAuthISO;
            }
            set
            {
                m_IsEnableAuthISO = value;
                Notify("IsEnableAuthISO");
            }
        }

        public Boolean? IsEnableAuthFirstEV2
        {
            get
            {
                return m_IsEnableAuthFirstEV2;
            }
            set
            {
                m_IsEnableAuthFirstEV2 = value;
                Notify("IsEnableAuthFirstEV2");
            }
        }

        public Boolean? IsEnableAuthNonFirstEV2
        {
            get
            {
                return m_IsEnableAuthNonFirstEV2;
            }
            set
            {
                m_IsEnableAuthNonFirstEV2 = value;
                Notify("IsEnableAuthNonFirstEV2");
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
                // Replacing the whole collection and raising Notify makes a bound list control
                // reload its items.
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
                // Converted to bytes with HexStringConverter only when a diversifying command
                // runs.
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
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
                // Deserialize replaces this list with the stored one.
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
                // Converted to bytes only by the EV2 commands when pCapsIsEnabled is true.
                m_SelectedPcdCaps = value;
                Notify("SelectedPcdCaps");
            }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Every read passes the current key, the deserialized key and the key store to
                // KeyStoreHelpers.GetSelectedKey and stores the result back. Reading KeyStoreModel
                // here may create the clone and the observer on first use.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                // The new key is stored before the button refresh, because IsEnableAuthButton
                // reads SelectedKey, which passes this value to the helper.
                m_SelectedKey = value;
                IsEnableAuthButton();
                // Notify runs after the buttons are updated, so the view sees the new key and the
                // new button states together.
                Notify("SelectedKey");
            }
        }

        /// <summary>
        /// All buttons are cleared first, so each key type enables exactly its own set. The AES
        /// types enable AES and both EV2 buttons, the DES/ISO types enable native and/or ISO, and
        /// unknown types enable native and ISO.
        /// </summary>
        private void IsEnableAuthButton()
        {
            // Clearing every flag first means a key type that enables fewer buttons also turns off
            // the ones left over from the last key.
            IsEnableAESAuthType = false;
            IsEnableAuthNative = false;
            IsEnableAuthISO = false;
            IsEnableAuthFirstEV2 = false;
            IsEnableAuthNonFirstEV2 = false;

            // The comparison is an exact, case-sensitive string match, and SelectedKey must not be
            // null here.
            switch (SelectedKey.KeyType)
            {      
                // Example: an "AES 128" key enables the AES and both EV2 buttons and leaves native
                // and ISO off.
                case ("AES 128"):
                    IsEnableAESAuthType = true;
                    IsEnableAuthFirstEV2 = true;
                    IsEnableAuthNonFirstEV2 = true;
                    break;

                case ("AES 192"):
                    IsEnableAESAuthType = true;
                    IsEnableAuthFirstEV2 = true;
                    IsEnableAuthNonFirstEV2 = true;
                    break;

                // This is the one key type that enables AES together with native and ISO.
                case ("DAM Default Key"):
                    IsEnableAESAuthType = true;
                    IsEnableAuthNative = true;
                    IsEnableAuthISO = true;
                    break;

                case ("TDEA - DESFire"):
                    IsEnableAuthNative = true;
                    IsEnableAuthISO = true;
                    break;

                case ("MIFARE"):
                    IsEnableAuthNative = true;
                    IsEnableAuthISO = true;
                    break;

                // The ISO 10116 key types enable the ISO button alone.
                case ("TDEA - ISO 10116(CRC16)"):
                    IsEnableAuthISO = true;
                    break;

                case ("TDEA ISO 10116(CRC32)"):
                    IsEnableAuthISO = true;
                    break;

                case ("3 Key TDEA - ISO 10116"):
                    IsEnableAuthISO = true;
                    break;

                // Any other key type name, such as one not listed above, enables native and ISO.
                default:
                    IsEnableAuthNative = true;
                    IsEnableAuthISO = true;
                    break;
            }
        }

        /// <summary>
        /// Unlike the software variant, an unknown hardware key type leaves every button disabled,
        /// and no button is enabled at all without a SAM.
        /// </summary>
        private void IsEnableAuthButtonHW()
        {
            // The reset happens before the Sam check, so without a SAM all five buttons end
            // disabled.
            IsEnableAESAuthType = false;
            IsEnableAuthNative = false;
            IsEnableAuthISO = false;
            IsEnableAuthFirstEV2 = false;
            IsEnableAuthNonFirstEV2 = false;

            // A null Sam counts as no SAM.
            if (Sam==true)
            {
                // m_SelectedHwKey is the name written by GetKeyEntryDetails; a null name falls to
                // the default case.
                switch (m_SelectedHwKey )
                {
                    case ("AES 128"):
                        IsEnableAESAuthType = true;
                        IsEnableAuthFirstEV2 = true;
                        IsEnableAuthNonFirstEV2 = true;
                        break;

                    case ("AES 192"):
                        IsEnableAESAuthType = true;
                        IsEnableAuthFirstEV2 = true;
                        IsEnableAuthNonFirstEV2 = true;
                        break;

                    case ("DAM Default Key"):
                        IsEnableAESAuthType = true;
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;
                        break;

                    case ("TDEA - DESFire"):
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;
                        break;

                    case ("MIFARE"):
                        IsEnableAuthNative = true;
                        IsEnableAuthISO = true;
                        break;

                    case ("TDEA - ISO 10116(CRC16)"):
                        IsEnableAuthISO = true;
                        break;

                    case ("TDEA ISO 10116(CRC32)"):
                        IsEnableAuthISO = true;
                        break;

                    case ("3 Key TDEA - ISO 10116"):
                        IsEnableAuthISO = true;
                        break;

                    // The default branch leaves all five flags false, because the reset above
                    // already cleared AES and EV2.
                    default:
                        IsEnableAuthNative = false;
                        IsEnableAuthISO = false;
                        break;
                }
                
            }
        }

        public KeyValuePair<String, Byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                // The field is set before the two calls, so the SAM query uses the new key number.
                m_SelectedKeyNumber = value;
                // The key entry is read before KeyStore_TypeSelection so that the hardware button
                // refresh uses the new entry's key type.
                GetKeyEntryDetails();
                // The button rule is reapplied for the current key type, whether hardware or
                // software.
                KeyStore_TypeSelection(CurrentKeyType);
                Notify("SelectedKeyNumber");
            }
        }

        public KeyValuePair<String, Byte> SelectedKeyVersion
        {
            get
            {
                return m_SelectedKeyVersion;
            }
            set
            {
                // The version is not sent to the SAM here; authenticate commands read it when they
                // run, unless a software key supplies its own version.
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        public ICommand Cmd_DiversifyModDESPLUSRadioButton
        {
            get
            {
                // The ?? operator creates the command on the first read and returns the same
                // instance on every later read.
                return m_cmd_DiversifyModDESPLUSRadioButton ?? (m_cmd_DiversifyModDESPLUSRadioButton = new RelayCommand(ExecuteModDESPLUSRadioButton));
            }
        }

        public ICommand Cmd_DiversifyModDES2K3HalfFullRadioButton
        {
            get
            {
                // This radio command has no CanExecute handler, so it is never disabled by the
                // provider state.
                return m_cmd_DiversifyModDES2K3HalfFullRadioButton ?? (m_cmd_DiversifyModDES2K3HalfFullRadioButton = new RelayCommand(ExecuteModDES2K3HalfFullRadioButton));
            }
        }

        public ICommand Cmd_DESAuthNativeCommand
        {
            get
            {
                // The authenticate commands all pass CanExecuteCommand, so their availability
                // follows the provider rather than the key type flags.
                return m_Cmd_AuthNativeCommand ?? (m_Cmd_AuthNativeCommand = new RelayCommand(ExecuteAuthNativeCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESAuthISOCommand
        {
            get
            {
                return m_Cmd_AuthISOCommand ?? (m_Cmd_AuthISOCommand = new RelayCommand(ExecuteAuthISOCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESAuthAESCommand
        {
            get
            {
                return m_Cmd_AuthAESCommand ?? (m_Cmd_AuthAESCommand = new RelayCommand(ExecuteAuthAESCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_AuthEV2FirstCommand
        {
            get
            {
                return m_Cmd_AuthEV2FirstCommand ?? (m_Cmd_AuthEV2FirstCommand = new RelayCommand(ExecuteAuthEV2FirstCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_AuthEV2NonFirstCommand
        {
            get
            {
                return m_Cmd_AuthEV2NonFirstCommand ?? (m_Cmd_AuthEV2NonFirstCommand = new RelayCommand(ExecuteAuthEV2NonFirstCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Takes a fresh clone through the KeyStoreModel setter, which also refreshes the buttons
        /// and the hardware key entry, and then notifies listeners. The handler is copied to a
        /// local first so an unsubscribe happening at the same time cannot null it between the
        /// check and the call.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // The presenter model is resolved again so that the clone is taken from its current
            // key store.
            var _model = m_container.Resolve<ModuleDESFirePresenterModel>();

            // The "as" cast yields null if Clone returns another type; the setter then stores
            // null.
            KeyStoreModel = _model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Reads the delegate without the lock; the add and remove accessors create new
            // delegates, so this copy stays fixed for the call below.
            EventHandler<KeyStoreChangedEventArgs> eventLocal = m_KeyStoreChanged;
            if (eventLocal != null)
            {
                // Subscribers receive the new clone, not the presenter's own store.
                eventLocal.Invoke(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        private void ExecuteAuthNativeCommand(Object arg)
        {
            // All authenticate commands are queued on the dispatcher, so their settings are read
            // when the queued work runs, not at the moment the command is invoked.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart) (() =>
                                   {

                                       // A new DesData is built for each run, so no argument
                                       // carries over from an earlier authentication.
                                       DesData requestedDesData = new DesData();
                                       // 0xFFFF is the no-diversification value; it is kept unless
                                       // a diversification branch below changes it.
                                       UInt16 requestedDivOption = 0xFFFF;

                                       // Example: a security key of "02" gives card key 0x02 here.
                                       Byte requestedDesCardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.AllowNone);

                                       // The key number and version are taken from the hardware
                                       // selections first; the software branch below can replace
                                       // them.
                                       Byte requestedDesKeyNo = SelectedKeyNumber.Value;

                                       Byte requestedDesKeyVer = SelectedKeyVersion.Value;

                                       // Stays null for the hardware key store, so the SWKey entry
                                       // is then sent as null.
                                       Byte[] requestedDesSwKey = null;

                                       Byte[] requestedDesDivInput = null;

                                       // "DES" is sent as the key type unless a software key
                                       // supplies its own.
                                       String requestedDesKeyType = "DES";

                                     

                                       // Setting bit 7 (0x80) marks the card key number for the
                                       // secondary application, so key 0x02 becomes 0x82. The same
                                       // rule is applied in every authenticate command.
                                       if (IsSecAppIdChecked == true) {requestedDesCardKeyNo |= 0x80;}

                                       // With the software key store, the key number, key bytes,
                                       // key type and version all come from the selected software
                                       // key and replace the hardware selections read above. The
                                       // key bytes are cloned before they are handed to the
                                       // provider.
                                       if (SWKeyStore == true)
                                       {
                                           // The software key's own number replaces the hardware
                                           // key number.
                                           requestedDesKeyNo = SelectedKey.KeyNr;

                                           // Clone on the array gives the provider a separate
                                           // array, so changes to it do not alter the stored key
                                           // bytes.
                                           requestedDesSwKey = SelectedKey.SelectedKey.Clone() as Byte[];

                                           requestedDesKeyType = SelectedKey.KeyType;

                                           // The software key's version replaces the one chosen in
                                           // the hardware list.
                                           requestedDesKeyVer = SelectedKey.SelectedKeyVersion;

                                       }
                                       // set diversify bit in CMD.AUTHENTICATE_NATIVE APDU
                                       if (DiversifyAuthentication == true)
                                       {
                                           // DivOption codes used here: 0x8000 for DESFire half
                                           // 2K3DES, 0x0000 for DESFire full, 0x0001 for the
                                           // remaining DESFire case and for the Plus mode, and
                                           // 0xFFFF for no diversification.
                                           if (DiversifyModeDESFire == true)
                                           {
                                               if(DiversifyModeDESFire2K3DesHalf ==true)
                                               {
                                                // Example: with DESFire mode and half selected,
                                                // DivOption becomes 0x8000, whatever the full flag
                                                // holds.
                                                requestedDivOption = 0x8000;
                                               }
                                               else if(DiversifyModeDESFire2K3DesFull ==true)
                                               {
                                                    requestedDivOption = 0x0000;
                                               }
                                               else
                                               {
                                                    // Reached when neither half nor full is true.
                                                    requestedDivOption = 0x0001;
                                               }

                                               // The input comes from the selected string at run
                                               // time, for example the card UID placed first by
                                               // OnDesUIDChange.
                                               requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                   MaskType.AllowNone);

                                           }
                                           else
                                           {
                                               // Unlike the ISO path, diversification with neither
                                               // mode selected leaves DivOption at 0xFFFF and sends
                                               // no diversification input.
                                               if (DiversifyModeMifarePlus == true)
                                               {
                                                   // Plus diversification uses DivOption 0x0001 with
                                                   // the same selected input.
                                                   requestedDivOption = 0x0001;

                                                   requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                   MaskType.AllowNone);
                                               }
                                           }
                                       }
                                       else
                                       {
                                           // These assignments repeat the initial values, so the
                                           // non-diversified request holds 0xFFFF and a null
                                           // input.
                                           requestedDivOption = 0xFFFF;

                                           requestedDesDivInput = null;
                                       }

                                       // Each entry holds the value followed by its type; the
                                       // provider reads them by these key names.
                                       requestedDesData.ArgumentMap.Add("DivOption", new List<Object> { requestedDivOption, typeof(UInt16) });
                                       // The nullable SWKeyStore is stored as it stands, so a null
                                       // value is passed through unchanged.
                                       requestedDesData.ArgumentMap.Add("UseSWKeyStore", new List<Object> {SWKeyStore, typeof (Boolean)});
                                       requestedDesData.ArgumentMap.Add("CardKeyNo", new List<Object> { requestedDesCardKeyNo, typeof(Byte) });
                                       requestedDesData.ArgumentMap.Add("KeyNo", new List<Object> {requestedDesKeyNo, typeof (Byte)});
                                       requestedDesData.ArgumentMap.Add("KeyVersion", new List<Object> {requestedDesKeyVer, typeof (Byte)});
                                       requestedDesData.ArgumentMap.Add("SWKey", new List<Object> {requestedDesSwKey, typeof (Byte[])});

                                       // DivInput is null whenever no diversification branch set
                                       // it.
                                       requestedDesData.ArgumentMap.Add("DivInput", new List<Object> { requestedDesDivInput, typeof(Byte[]) });
                                       requestedDesData.ArgumentMap.Add("KeyType", new List<Object> {requestedDesKeyType, typeof (String)});

                                       // The command name selects the native EV2 authentication
                                       // inside the provider; the reply's Status decides the
                                       // outcome below.
                                       DesData obtainedDesData = m_provider.ExecuteDESFireCommand("EV2AuthenticateNative", requestedDesData);

                                       // The event is published whether or not authentication
                                       // succeeds, so subscribers must read IsAuthEV2 to learn the
                                       // outcome.
                                       if (obtainedDesData.Status == 0)
                                       {
                                           // IsAuthEV2 is set before the event is published, so
                                           // subscribers that read it see the new value.
                                           IsAuthEV2 = true;                            
                                           m_eventAggregator.GetEvent<AuthNativeEventEV2>().Publish(new Object());

                                         }
                                       else
                                       {
                                           IsAuthEV2 = false;
                                           // The same event as the success path is published on
                                           // failure.
                                           m_eventAggregator.GetEvent<AuthNativeEventEV2>().Publish(new Object());
                                       }

                                       // The lambda ends here; nothing is returned to the caller
                                       // of BeginInvoke.
                                       return;
                                   }));
        }

        /// <summary>
        /// Builds the same argument map as the native command under the name "EV2AuthenticateISO",
        /// with different handling when diversification has no mode selected.
        /// </summary>
        private void ExecuteAuthISOCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart) (() =>
                                   {
                                       // New request object for each run of the queued work.
                                       DesData requestedDesData = new DesData();
                                       UInt16 requestedDivOption = 0xFFFF;

                                       // Parsed each time the queued work runs, so the current
                                       // security key string is used.
                                       Byte requestedDesCardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.AllowNone);

                                       Byte requestedDesKeyNo = SelectedKeyNumber.Value;

                                       Byte requestedDesKeyVer = SelectedKeyVersion.Value;

                                       Byte[] requestedDesSwKey = null;

                                       Byte[] requestedDesDivInput = null;

                                       String requestedDesKeyType = "DES";

                                     

                                       // Example: a card key of 0x01 becomes 0x81 when the
                                       // secondary application box is checked.
                                       if (IsSecAppIdChecked == true) {requestedDesCardKeyNo |= 0x80;}

                                       // As in the native command, the software key supplies
                                       // number, bytes, type and version.
                                       if (SWKeyStore == true)
                                       {
                                           requestedDesKeyNo = SelectedKey.KeyNr;


                                           requestedDesSwKey = SelectedKey.SelectedKey.Clone() as Byte[];

                                           requestedDesKeyType = SelectedKey.KeyType;

                                           requestedDesKeyVer = SelectedKey.SelectedKeyVersion;

                                       }
                                       // set diversify bit in CMD.AUTHENTICATE_ISO APDU
                                       if (DiversifyAuthentication == true)
                                       {
                                           if (DiversifyModeDESFire == true)
                                           {
                                               if(DiversifyModeDESFire2K3DesHalf ==true)
                                               {
                                                // Half is tested before full, so half wins if both
                                                // flags are set.
                                                requestedDivOption = 0x8000;
                                               }
                                               else if(DiversifyModeDESFire2K3DesFull ==true)
                                               {
                                                    requestedDivOption = 0x0000;
                                               }
                                               else
                                               {
                                                    // Reached in DESFire mode when neither half nor full
                                                    // is true.
                                                    requestedDivOption = 0x0001;
                                               }

                                               requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                   MaskType.AllowNone);

                                           }
                                           else
                                           {
                                               // Here, diversification with neither mode selected
                                               // sends DivOption 0x0000 without any diversification
                                               // input, which differs from the native, AES and EV2
                                               // paths.
                                               if (DiversifyModeMifarePlus == true)
                                               {
                                                   // Plus diversification sends DivOption 0x0001 with
                                                   // the selected input, as in the other commands.
                                                   requestedDivOption = 0x0001;

                                                   requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                   MaskType.AllowNone);
                                               }
                                               else
                                               {
                                                   requestedDivOption = 0x0000;
                                               }
                                           }
                                       }
                                       else
                                       {
                                           // Without diversification the request carries 0xFFFF
                                           // and no input.
                                           requestedDivOption = 0xFFFF;

                                           requestedDesDivInput = null;
                                       }

                                       // The key names and entry layout are the same as in the
                                       // native command, so the provider can read both the same
                                       // way.
                                       requestedDesData.ArgumentMap.Add("DivOption", new List<Object> { requestedDivOption, typeof(UInt16) });
                                       requestedDesData.ArgumentMap.Add("UseSWKeyStore", new List<Object> {SWKeyStore, typeof (Boolean)});
                                       requestedDesData.ArgumentMap.Add("CardKeyNo", new List<Object> { requestedDesCardKeyNo, typeof(Byte) });
                                       requestedDesData.ArgumentMap.Add("KeyNo", new List<Object> {requestedDesKeyNo, typeof (Byte)});
                                       requestedDesData.ArgumentMap.Add("KeyVersion", new List<Object> {requestedDesKeyVer, typeof (Byte)});
                                       requestedDesData.ArgumentMap.Add("SWKey", new List<Object> {requestedDesSwKey, typeof (Byte[])});

                                       requestedDesData.ArgumentMap.Add("DivInput", new List<Object> { requestedDesDivInput, typeof(Byte[]) });
                                       requestedDesData.ArgumentMap.Add("KeyType", new List<Object> {requestedDesKeyType, typeof (String)});

                                       // Only the command name differs from the native request in
                                       // how the map is sent.
                                       DesData obtainedDesData = m_provider.ExecuteDESFireCommand("EV2AuthenticateISO", requestedDesData);

                                       // A status of 0 counts as success; any other value counts
                                       // as failure.
                                       if (obtainedDesData.Status == 0)
                                       {
                                           IsAuthEV2 = true;
                              
                                           // Each authenticate command publishes its own event
                                           // type, here AuthISOEventEV2.
                                           m_eventAggregator.GetEvent<AuthISOEventEV2>().Publish(new Object());
                                        }
                                       else
                                       {
                                           IsAuthEV2 = false;
                                           m_eventAggregator.GetEvent<AuthISOEventEV2>().Publish(new Object());
                                       }

                                       // Ends the queued work for the ISO command.
                                       return;
                                   }));
        }

        /// <summary>
        /// Builds the request for "EV2AuthenticateAES". It has the same argument keys as native and
        /// ISO, but DESFire diversification ignores the half/full flags.
        /// </summary>
        private void ExecuteAuthAESCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart) (() =>
                                   {
                                       // New request object for each run of the queued work.
                                       DesData requestedDesData = new DesData();
                                       UInt16 requestedDivOption = 0xFFFF;

                                       // Parsed at run time from the current security key string.
                                       Byte requestedDesCardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.AllowNone);

                                       Byte requestedDesKeyNo = SelectedKeyNumber.Value;

                                       Byte requestedDesKeyVer = SelectedKeyVersion.Value;

                                       Byte[] requestedDesSwKey = null;

                                       Byte[] requestedDesDivInput = null;

                                       String requestedDesKeyType = "DES";

                                       // Bit 7 is set in the same way as in the other commands.
                                       if (IsSecAppIdChecked == true) {requestedDesCardKeyNo |= 0x80;}

                                       // The software key replaces the hardware number, version
                                       // and default "DES" type.
                                       if (SWKeyStore == true)
                                       {
                                           requestedDesKeyNo = SelectedKey.KeyNr;

                                           requestedDesSwKey = SelectedKey.SelectedKey.Clone() as Byte[];

                                           requestedDesKeyType = SelectedKey.KeyType;

                                           requestedDesKeyVer = SelectedKey.SelectedKeyVersion;

                                       }
                                       // set diversify bit in CMD.AUTHENTICATE_AES APDU
                                       if (DiversifyAuthentication == true)
                                       {
                                           // AES and EV2 ignore the half/full 2K3DES choice;
                                           // DESFire diversification always uses DivOption 0x0000.
                                           if (DiversifyModeDESFire == true)
                                           {
                                               // DESFire diversification here sends 0x0000 even
                                               // when half is selected.
                                               requestedDivOption = 0x0000;

                                               requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                   MaskType.AllowNone);
                                           }
                                           else
                                           {
                                               if (DiversifyModeMifarePlus == true)
                                               {
                                                   // Plus diversification sends 0x0001 and the selected
                                                   // input.
                                                   requestedDivOption = 0x0001;

                                                   requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                   MaskType.AllowNone);
                                               }
                                               else
                                               {
                                                   // Diversification on with neither mode selected
                                                   // sends 0xFFFF and no input, the same as
                                                   // diversification off.
                                                   requestedDivOption = 0xFFFF;

                                                   requestedDesDivInput = null;
                                               }
                                           }
                                       }
                                       else
                                       {
                                           // Diversification off: 0xFFFF and a null input.
                                           requestedDivOption = 0xFFFF;

                                           requestedDesDivInput = null;
                                       }

                                       // Same argument layout as the native and ISO commands.
                                       requestedDesData.ArgumentMap.Add("DivOption", new List<Object> { requestedDivOption, typeof(UInt16) });
                                       requestedDesData.ArgumentMap.Add("UseSWKeyStore", new List<Object> {SWKeyStore, typeof (Boolean)});
                                       requestedDesData.ArgumentMap.Add("CardKeyNo", new List<Object> { requestedDesCardKeyNo, typeof(Byte) });
                                       requestedDesData.ArgumentMap.Add("KeyNo", new List<Object> {requestedDesKeyNo, typeof (Byte)});
                                       requestedDesData.ArgumentMap.Add("KeyVersion", new List<Object> {requestedDesKeyVer, typeof (Byte)});
                                       requestedDesData.ArgumentMap.Add("SWKey", new List<Object> {requestedDesSwKey, typeof (Byte[])});

                                       requestedDesData.ArgumentMap.Add("DivInput", new List<Object> { requestedDesDivInput, typeof(Byte[]) });
                                       requestedDesData.ArgumentMap.Add("KeyType", new List<Object> {requestedDesKeyType, typeof (String)});

                                       // The command name selects AES authentication in the
                                       // provider.
                                       DesData obtainedDesData = m_provider.ExecuteDESFireCommand("EV2AuthenticateAES", requestedDesData);

                                       if (obtainedDesData.Status == 0)
                                       {
                                           IsAuthEV2 = true;                              
                                           // AuthAESEventEV2 is published after IsAuthEV2 is set,
                                           // on success and on failure alike.
                                           m_eventAggregator.GetEvent<AuthAESEventEV2>().Publish(new Object());
                                        }
                                       else
                                       {
                                           IsAuthEV2 = false;
                                           m_eventAggregator.GetEvent<AuthAESEventEV2>().Publish(new Object());
                                       }

                                       // Ends the queued work for the AES command.
                                       return;
                                   }));
        }

        /// <summary>
        /// Builds the EV2 first authentication request; it adds the FirstAuthentication and PcdCaps
        /// entries to the common argument set.
        /// </summary>
        private void ExecuteAuthEV2FirstCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // New request object for each run of the queued work.
                    DesData requestedDesData = new DesData();
                    UInt16 requestedDivOption = 0xFFFF;

                    // Parsed from the security key string when the work runs.
                    Byte requestedDesCardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.AllowNone);

                    Byte requestedDesKeyNo = SelectedKeyNumber.Value;

                    Byte requestedDesKeyVer = SelectedKeyVersion.Value;

                    Byte[] requestedDesSwKey = null;

                    Byte[] requestedDesDivInput = null;

                    String requestedDesKeyType = "DES";

                    // FirstAuthentication is 0x01 here and 0x00 in the non-first command; this
                    // value alone tells the provider which EV2 variant to run.
                    Byte requestedFirstAuthentication = 0x01;

                    // Bit 7 marks the secondary application, as in the other commands.
                    if (IsSecAppIdChecked == true) { requestedDesCardKeyNo |= 0x80; }

                    // The software key supplies number, bytes, type and version when the software
                    // store is active.
                    if (SWKeyStore == true)
                    {
                        requestedDesKeyNo = SelectedKey.KeyNr;

                        requestedDesSwKey = SelectedKey.SelectedKey.Clone() as Byte[];

                        requestedDesKeyType = SelectedKey.KeyType;

                        requestedDesKeyVer = SelectedKey.SelectedKeyVersion;

                    }
                    // set diversify bit in CMD.AUTHENTICATE_EV2FIRST APDU
                    if (DiversifyAuthentication == true)
                    {
                        if (DiversifyModeDESFire == true)
                        {
                            // EV2 ignores the half/full choice, so DESFire diversification sends
                            // 0x0000.
                            requestedDivOption = 0x0000;

                            requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                MaskType.AllowNone);
                        }
                        else
                        {
                            if (DiversifyModeMifarePlus == true)
                            {
                                // Plus diversification sends 0x0001 with the selected input.
                                requestedDivOption = 0x0001;

                                requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                MaskType.AllowNone);
                            }
                            else
                            {
                                // With neither mode selected, the request matches the
                                // non-diversified one.
                                requestedDivOption = 0xFFFF;

                                requestedDesDivInput = null;
                            }
                        }
                    }
                    else
                    {
                        // Diversification off: 0xFFFF and no input.
                        requestedDivOption = 0xFFFF;

                        requestedDesDivInput = null;
                    }

                    // PCD capabilities are sent only while the option is enabled; otherwise null
                    // is passed in the PcdCaps slot.
                    Byte[] requestedDesPcdCaps = null;

                    if (pCapsIsEnabled == true)
                    {
                        // The selected PCD capability string is converted to bytes only here,
                        // inside the enabled branch.
                        requestedDesPcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps,
                            MaskType.AllowNone);
                    }

                    // FirstAuthentication is added before the shared entries; the provider reads
                    // entries by key name.
                    requestedDesData.ArgumentMap.Add("FirstAuthentication", new List<Object> { requestedFirstAuthentication, typeof(Byte) });

                    requestedDesData.ArgumentMap.Add("DivOption", new List<Object> { requestedDivOption, typeof(UInt16) });
                    requestedDesData.ArgumentMap.Add("UseSWKeyStore", new List<Object> { SWKeyStore, typeof(Boolean) });
                    requestedDesData.ArgumentMap.Add("CardKeyNo", new List<Object> { requestedDesCardKeyNo, typeof(Byte) });
                    requestedDesData.ArgumentMap.Add("KeyNo", new List<Object> { requestedDesKeyNo, typeof(Byte) });
                    requestedDesData.ArgumentMap.Add("KeyVersion", new List<Object> { requestedDesKeyVer, typeof(Byte) });
                    requestedDesData.ArgumentMap.Add("SWKey", new List<Object> { requestedDesSwKey, typeof(Byte[]) });

                    requestedDesData.ArgumentMap.Add("DivInput", new List<Object> { requestedDesDivInput, typeof(Byte[]) });
                    // PcdCaps is added even when null, so the key is present in every EV2 request.
                    requestedDesData.ArgumentMap.Add("PcdCaps", new List<Object> { requestedDesPcdCaps, typeof(Byte[]) });
                    requestedDesData.ArgumentMap.Add("KeyType", new List<Object> { requestedDesKeyType, typeof(String) });

                    // "AuthEV2First" is sent to the provider, which returns a DesData whose Status
                    // decides the outcome.
                    DesData obtainedDesData = m_provider.ExecuteDESFireCommand("AuthEV2First", requestedDesData);

                    if (obtainedDesData.Status == 0)
                    {
                        IsAuthEV2 = true;
                        // AuthEV2FirstEvent is published after IsAuthEV2 is updated, on success
                        // and on failure alike.
                        m_eventAggregator.GetEvent<AuthEV2FirstEvent>().Publish(new Object());
                    }
                    else
                    {
                        IsAuthEV2 = false;
                        m_eventAggregator.GetEvent<AuthEV2FirstEvent>().Publish(new Object());
                    }

                    // Ends the queued work for the EV2 first command.
                    return;
                }));
        }

        /// <summary>
        /// Same request as the first EV2 command, except FirstAuthentication is 0x00 and the
        /// command name is "AuthEV2NonFirst".
        /// </summary>
        private void ExecuteAuthEV2NonFirstCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)(() =>
                {
                    // New request object for each run of the queued work.
                    DesData requestedDesData = new DesData();
                    UInt16 requestedDivOption = 0xFFFF;

                    // Parsed from the security key string when the work runs.
                    Byte requestedDesCardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.AllowNone);

                    Byte requestedDesKeyNo = SelectedKeyNumber.Value;

                    Byte requestedDesKeyVer = SelectedKeyVersion.Value;

                    Byte[] requestedDesSwKey = null;

                    Byte[] requestedDesDivInput = null;

                    String requestedDesKeyType = "DES";

                    Byte requestedFirstAuthentication = 0x00;

                    // Bit 7 is set for the secondary application here too.
                    if (IsSecAppIdChecked == true) { requestedDesCardKeyNo |= 0x80; }

                    // The software key supplies number, bytes, type and version.
                    if (SWKeyStore == true)
                    {
                        requestedDesKeyNo = SelectedKey.KeyNr;

                        requestedDesSwKey = SelectedKey.SelectedKey.Clone() as Byte[];

                        requestedDesKeyType = SelectedKey.KeyType;

                        requestedDesKeyVer = SelectedKey.SelectedKeyVersion;

                    }
                    // set diversify bit in CMD.AUTHENTICATE_EV2NONFIRST APDU
                    if (DiversifyAuthentication == true)
                    {
                        if (DiversifyModeDESFire == true)
                        {
                            // DESFire diversification sends 0x0000, the same as in the first EV2
                            // command.
                            requestedDivOption = 0x0000;

                            requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                MaskType.AllowNone);
                        }
                        else
                        {
                            if (DiversifyModeMifarePlus == true)
                            {
                                // Plus diversification sends 0x0001 and the selected input.
                                requestedDivOption = 0x0001;

                                requestedDesDivInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                MaskType.AllowNone);
                            }
                            else
                            {
                                // With neither mode selected, no diversification input is sent.
                                requestedDivOption = 0xFFFF;

                                requestedDesDivInput = null;
                            }
                        }
                    }
                    else
                    {
                        // Diversification off: 0xFFFF and no input.
                        requestedDivOption = 0xFFFF;

                        requestedDesDivInput = null;
                    }

                    // Null unless pCapsIsEnabled is true.
                    Byte[] requestedDesPcdCaps = null;

                    if (pCapsIsEnabled == true)
                    {
                        requestedDesPcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps,
                            MaskType.AllowNone);
                    }

                    // 0x00 here is what separates this request from the first EV2 request.
                    requestedDesData.ArgumentMap.Add("FirstAuthentication", new List<Object> { requestedFirstAuthentication, typeof(Byte) });

                    requestedDesData.ArgumentMap.Add("DivOption", new List<Object> { requestedDivOption, typeof(UInt16) });
                    requestedDesData.ArgumentMap.Add("UseSWKeyStore", new List<Object> { SWKeyStore, typeof(Boolean) });
                    requestedDesData.ArgumentMap.Add("CardKeyNo", new List<Object> { requestedDesCardKeyNo, typeof(Byte) });
                    requestedDesData.ArgumentMap.Add("KeyNo", new List<Object> { requestedDesKeyNo, typeof(Byte) });
                    requestedDesData.ArgumentMap.Add("KeyVersion", new List<Object> { requestedDesKeyVer, typeof(Byte) });
                    requestedDesData.ArgumentMap.Add("SWKey", new List<Object> { requestedDesSwKey, typeof(Byte[]) });

                    requestedDesData.ArgumentMap.Add("DivInput", new List<Object> { requestedDesDivInput, typeof(Byte[]) });
                    // PcdCaps is included in the non-first request in the same way.
                    requestedDesData.ArgumentMap.Add("PcdCaps", new List<Object> { requestedDesPcdCaps, typeof(Byte[]) });
                    requestedDesData.ArgumentMap.Add("KeyType", new List<Object> { requestedDesKeyType, typeof(String) });

                    // The provider runs the non-first EV2 authentication.
                    DesData obtainedDesData = m_provider.ExecuteDESFireCommand("AuthEV2NonFirst", requestedDesData);

                    if (obtainedDesData.Status == 0)
                    {
                        IsAuthEV2 = true;
                        // AuthEV2NonFirstEvent is published after IsAuthEV2 is updated.
                        m_eventAggregator.GetEvent<AuthEV2NonFirstEvent>().Publish(new Object());
                    }
                    else
                    {
                        IsAuthEV2 = false;
                        m_eventAggregator.GetEvent<AuthEV2NonFirstEvent>().Publish(new Object());
                    }

                    // Ends the queued work for the EV2 non-first command.
                    return;
                }));
        }

        /// <summary>
        /// Handles the DESFire/Plus radio buttons; the command parameter names the chosen mode.
        /// </summary>
        private void ExecuteModDESPLUSRadioButton(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart) (() =>
                                   {
                                       // Any argument other than "DES" or "PLUS" selects DESFire
                                       // mode; the cast throws if the argument is not a string.
                                       switch ((String)arg)
                                       {
                                           case ("DES"):
                                               // The two flags are written as an opposite pair, so
                                               // exactly one of them is true after each run.
                                               DiversifyModeDESFire = true;
                                               DiversifyModeMifarePlus = false;
                                               break;
                                           case ("PLUS"):
                                               // Plus mode clears the DESFire flag, so the commands
                                               // take their Plus branch.
                                               DiversifyModeDESFire = false;
                                               DiversifyModeMifarePlus = true;
                                               break;
                                           default:
                                               // The fallback repeats the "DES" case.
                                               DiversifyModeDESFire = true;
                                               DiversifyModeMifarePlus = false;
                                               break;
                                       }
                                       return;
                                   }));
        }

        /// <summary>
        /// Handles the half/full radio buttons; the change is queued on the dispatcher like the
        /// other commands.
        /// </summary>
        private void ExecuteModDES2K3HalfFullRadioButton(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart) (() =>
                                   {
                                       // Any argument other than "HALF" or "FULL" selects half
                                       // mode.
                                       switch ((String) arg)
                                       {
                                           case ("HALF"):
                                               // The two flags are written as an opposite pair.
                                               DiversifyModeDESFire2K3DesHalf = true;
                                               DiversifyModeDESFire2K3DesFull = false;
                                               break;
                                           case ("FULL"):
                                               // Full leads to DivOption 0x0000 in the native and
                                               // ISO commands.
                                               DiversifyModeDESFire2K3DesHalf = false;
                                               DiversifyModeDESFire2K3DesFull = true;
                                               break;
                                           default:
                                               // The fallback repeats the "HALF" case.
                                               DiversifyModeDESFire2K3DesHalf = true;
                                               DiversifyModeDESFire2K3DesFull = false;
                                               break;
                                       }
                                       return;
                                   }));
        }

        /// <summary>
        /// Runs on ActivateIdleEvent and puts the selected card UID at the top of the
        /// diversification inputs.
        /// </summary>
        private void OnDesUIDChange(Object obj)
        {
            // Reacts only while the DESFire module is active. The first two hex characters of the
            // UID string are dropped, and the remainder is placed first in the list as the default
            // diversification input.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                // The provider is resolved again by the same "Provider" name used in the
                // constructor.
                GALRENIA.Modules.ModuleISOlayers.IProvider provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                // Example: "0A04A1B2C3D4E5" becomes "04A1B2C3D4E5". Remove throws if the string
                // has fewer than two characters.
                String uid = (HexStringConverter.ByteArrayToString(provider.SelectedUid, MaskType.AllowNone)).Remove(0,2);
                if (uid != null)
                {
                    // A new collection replaces the old one through the property, so the view
                    // reloads and the two defaults follow the UID.
                    DivInputList = new ObservableCollection<String>
                                 {
                                     uid,
                                     "00000000000000000000000000000000",
                                     "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
                                 };
                    // Selecting the first entry makes the UID the diversification input for the
                    // next command.
                    SelectedDivInput = DivInputList.First();
                }
            }
        }

        /// <summary>
        /// Card resets, field-off events and profile close restore the default diversification
        /// inputs and also clear the SAM reader flag.
        /// </summary>
        private void ClearDesDivInput(Object obj)
        {
            // The module name test is the same as in OnDesUIDChange, so resets in other modules
            // leave this list alone.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                // A new collection is built each time, so the UID entry added by OnDesUIDChange is
                // dropped.
                DivInputList = new ObservableCollection<String>
                                 {
                                     "00000000000000000000000000000000",
                                     "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
                                 };
                SelectedDivInput = DivInputList.First();
                // With the flag at 0, the CurrentKeyType setter skips GetKeyEntryDetails until
                // something sets the flag back to 1.
                ProfileModel.SamReaderFlag = 0;
            }
        }

        /// <summary>
        /// Opening a profile picks the hardware key store when the profile flags a SAM reader, and
        /// the software store otherwise. The SAM flag is set through its field, which does not
        /// raise a change notification.
        /// </summary>
        private void CheckSamNoSam(Object obj)
        {
            // The flag comes from the opened profile's model.
            if (ProfileModel.SamReaderFlag == 1)
            {
                // Written through the field, so no Notify for Sam is raised.
                m_Sam = true;

                if (m_Sam == true)
                {
                    // The CurrentKeyType setter runs GetKeyEntryDetails and KeyStore_TypeSelection
                    // itself, because the flag is 1 at this point.
                    CurrentKeyType = (int) GALRENIA.Modules.KeyStore.KeyType.Hardware;
                    // Reads the key entry a second time after the setter already did.
                    GetKeyEntryDetails();
                }

            }
			else
            {
                // No SAM: the field is cleared without notification and the software store is
                // chosen.
                m_Sam = false;
                // With the flag not 1, the setter skips the SAM query and goes straight to
                // KeyStore_TypeSelection.
                CurrentKeyType = (int)KeyType.Software;

               
            }
			 // Applies the store selection once more, so the button flags match the final key
			 // type.
			 KeyStore_TypeSelection(CurrentKeyType);
        }

        /// <summary>
        /// Does no work for this model.
        /// </summary>
        public override void Execute()
        {
         
        }

        /// <summary>
        /// Every authenticate command is enabled or disabled purely by the provider's EV2
        /// readiness, independent of the key type buttons.
        /// </summary>
        private Boolean CanExecuteCommand(Object arg)
        {
            // The provider alone decides; the result does not depend on any of this model's
            // settings.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The write order here is the file format read by Deserialize: key number, key,
                // security key, diversification input list and selection, diversification flags,
                // secondary application flag, then the PCD capability settings.
                formatter.Serialize(stream, SelectedKeyNumber);
                // Reads through the SelectedKey getter, so the value written is the helper's
                // current result, not just the stored field.
                formatter.Serialize(stream, SelectedKey);
                // A null security key is written as the last entry of the EV2 security key list,
                // so a value is always written for this slot.
                formatter.Serialize(stream, SelectedSecurityKey == null ? StaticViewModel.Instance.SecurityKeyListEV2.Last() : SelectedSecurityKey);
                // The whole list is written, including any UID entry added by OnDesUIDChange.
                formatter.Serialize(stream, DivInputList);
                // A null diversification input selection is written as the last list entry; an
                // empty DivInputList would make Last() throw here.
                formatter.Serialize(stream, SelectedDivInput == null ? DivInputList.Last() : SelectedDivInput);
                // The three diversification flags are written in the same order Deserialize reads
                // them.
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, DiversifyModeDESFire);
                formatter.Serialize(stream, DiversifyModeMifarePlus);

                // The half and full flags are written after the DESFire/Plus pair.
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesHalf);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesFull);
                formatter.Serialize(stream, IsSecAppIdChecked);

                // The PCD capability settings come last: the enable flag, the list, then the
                // selection.
                formatter.Serialize(stream, pCapsIsEnabled);
                formatter.Serialize(stream, PcdCapsList);
                // SelectedPcdCaps is written as it stands, even if null.
                formatter.Serialize(stream, SelectedPcdCaps);
            }
            catch (Exception)
            {

                // The exception is rethrown unchanged, so a failure partway through leaves earlier
                // fields already written to the stream.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Fields are read back in exactly the order Serialize writes them, so any change
                // to one method must be mirrored in the other or every later field is read as the
                // wrong type. The key number is assigned through its setter, which also queries
                // the hardware key entry and refreshes the key store selection.
                SelectedKeyNumber = (KeyValuePair<String, Byte>)formatter.Deserialize(stream);
                // The stored key goes into a separate field rather than SelectedKey; the
                // SelectedKey getter later passes it to KeyStoreHelpers.GetSelectedKey together
                // with the current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // A null stored string cannot occur, because Serialize substitutes a list entry
                // for null.
                SelectedSecurityKey = (String)formatter.Deserialize(stream);
                // The stored list replaces the current one, so a UID entry saved with the profile
                // comes back with it.
                DivInputList = (ObservableCollection<String>)formatter.Deserialize(stream);
                SelectedDivInput = (String)formatter.Deserialize(stream);
                // Setting this to false clears DiversifyModeDESFire. The stored DESFire mode is
                // read on the next line, so it overwrites that cleared value, which is why this
                // order must stay.
                DiversifyAuthentication = (Boolean?)formatter.Deserialize(stream);
                DiversifyModeDESFire = (Boolean?)formatter.Deserialize(stream);
                DiversifyModeMifarePlus = (Boolean?)formatter.Deserialize(stream);

                // Half and full are restored as stored, with no check that exactly one of them is
                // true.
                DiversifyModeDESFire2K3DesHalf = (Boolean?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesFull = (Boolean?)formatter.Deserialize(stream);
                IsSecAppIdChecked = (Boolean?)formatter.Deserialize(stream);
                // The PCD capability flag is restored before its list and selection.
                pCapsIsEnabled = (Boolean?)formatter.Deserialize(stream);
                PcdCapsList = (ObservableCollection<String>)formatter.Deserialize(stream);
                // The selection is restored last and is not checked against the restored list.
                SelectedPcdCaps = (String)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                // The exception is rethrown; properties assigned before the failure keep their new
                // values.
                throw;
            }
        }
    }
}
