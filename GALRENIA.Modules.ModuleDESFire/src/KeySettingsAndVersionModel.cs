/*
 * Drives a DESFire panel for reading key versions, changing a card key, and reading or writing the
 * key settings byte. The constructor resolves the card provider from the Unity container, seeds
 * the fourteen key rows and the option lists, and subscribes to card and profile events on the UI
 * thread. Each bound command posts its work to the dispatcher, fills a DesData argument map by
 * name, calls the provider with a command name, and on success copies the result back into
 * properties that raise Notify. Serialize and Deserialize store the panel state in a profile in a
 * fixed order. Software key store choices come from a private clone of the presenter's store and
 * are re-resolved on every read.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using ActionService;

    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;
    using Microsoft.Practices.Unity;

    using GALRENIA.History;
    using GALRENIA.Log;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.KeyStore;
    using GALRENIA.Modules.ModuleISOlayers;
    using GALRENIA.Modules.ModuleISOlayers.Core;
    using GALRENIA.Modules.ModuleRwd.Core;
    using GALRENIA.Modules.Navigator;
    using GALRENIA.Resources;

    /// <summary>
    /// Bound view model titled "Keys &amp; Key Settings" through its base class. Almost every
    /// property setter stores the value and then calls Notify with the property name, so the view
    /// refreshes after each command writes a result back.
    /// </summary>
    public class KeySettingsAndVersionModel : BaseModel, IKeySettingsAndVersionModel
    {
        #region Fields

        /// <summary>
        /// Resolved once under the name "Provider". It both gates every card command through
        /// CanExecuteDESFireCommand and runs them through ExecuteDESFireCommand.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Kept so other models (UIDAndAppIDModel, ModuleDESFirePresenterModel) can be resolved
        /// when they are needed rather than cached at construction.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Used only in the constructor to subscribe to card, field and profile events.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Hex text of the card key number to change, taken from StaticViewModel's EV1 key list.
        /// ExecuteChangeKeyCommand parses it into the CardKeyNo byte.
        /// </summary>
        private string m_SelectedChangeKey;

        private bool? m_DiversifyandModeDESFire = false;

        /// <summary>
        /// Two-digit hex access option. SetKeySettings shifts it into the upper nibble of the
        /// settings byte, and GetKeySettings writes it back from that nibble.
        /// </summary>
        private string m_SelectedKeyAccessOption;

        /// <summary>
        /// Master switch for diversification in ChangeKey. When it is not true, the five
        /// diversification flags below are ignored and DivOption stays 0xFFFF.
        /// </summary>
        private bool? m_DiversifyAuthenticationChangeKey = false;

        /// <summary>
        /// The HW and SW flags for each side are expected to be opposite. Only
        /// KeyStore_TypeSelection sets both together, and the constructor calls it, so these
        /// initial values do not survive construction.
        /// </summary>
        private bool? m_HWKeyStoreOld = true;

        private bool? m_SWKeyStoreOld = false;

        /// <summary>
        /// Hardware key number choice. Only the byte Value is sent to the provider; the string Key
        /// is what the list shows.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberOld;

        /// <summary>
        /// Hardware key version choice, sent as KeyVersionOld unless the software store supplies
        /// the version instead.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyVersionOld;

        private bool? m_HWKeyStoreNew = true;

        private bool? m_SWKeyStoreNew = false;

        /// <summary>
        /// Counterpart of the old key number, sent as KeyNoNew when the hardware store is used.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberNew;

        private KeyValuePair<string, byte> m_SelectedKeyVersionNew;

        /// <summary>
        /// Contributes bit 0x02 to DivOption when diversification is on.
        /// </summary>
        private bool? m_NewKeyDiversification = false;

        /// <summary>
        /// Contributes bit 0x04 to DivOption when diversification is on.
        /// </summary>
        private bool? m_OldKeyDiversified = false;


        /// <summary>
        /// Contributes bit 0x08 to DivOption when diversification is on.
        /// </summary>
        private bool? m_NewKeyDiversificationOneRound = false;


        /// <summary>
        /// Contributes bit 0x10 to DivOption when diversification is on.
        /// </summary>
        private bool? m_OldKeyDiversifiedOneRound = false;

        /// <summary>
        /// Contributes bit 0x20 to DivOption when diversification is on.
        /// </summary>
        private bool? m_DiversificationMethodMFP = false;

        /// <summary>
        /// Hex strings offered as diversification input. OnDesUIDChange puts the card UID at the
        /// front, and ClearDesDivInput removes it again.
        /// </summary>
        private ObservableCollection<string> m_DivInputListChangeKey;

        private string m_SelectedDivInputChangeKey;

        /// <summary>
        /// Second list of hex inputs with the same two seed values. It is saved and restored with
        /// the profile together with its selection.
        /// </summary>
        private ObservableCollection<string> m_SetConfKeyATS;

        private string m_SelectedSetConfKeyATS;

        /// <summary>
        /// Settings value typed or picked by the operator. ExecuteChangeKeySettingsCommand refuses
        /// anything that is not exactly four characters long.
        /// </summary>
        private string m_SelectedKeySettingsByteValue;

        /// <summary>
        /// Hex strings "00" to "0D". GetKeySettings selects one of these from the lower six bits of
        /// the second settings byte.
        /// </summary>
        private List<string> m_NoofKeysOption;

        private string m_SelectedNoofKeysOption;

        /// <summary>
        /// Starts as true, matching the constructor's first key choice, because the constructor
        /// writes the field directly and skips the property logic.
        /// </summary>
        private bool? m_IsMasterKeyChangeKey = true;

        /// <summary>
        /// DES, 3K3DES and AES are kept mutually exclusive by ExecuteRadioButtonCommandIsMasterKey.
        /// ChangeKey reads them to pick the type bits of the card key number.
        /// </summary>
        private bool? m_MasterKeyChangeDES = true;

        private bool? m_MasterKeyChange3K3DES = false;

        private bool? m_MasterKeyChangeAES = false;

        /// <summary>
        /// The four check boxes from here down mirror bits 3, 2, 1 and 0 of the first byte returned
        /// by GetKeySettings.
        /// </summary>
        private bool? m_Config_Changeable = false;

        private bool? m_CreateDel_without_MKey = false;

        private bool? m_DirAccess_without_MKey = false;

        private bool? m_MKey_Changeable = false;

        /// <summary>
        /// The three crypto flags are set from the top two bits of the second settings byte.
        /// </summary>
        private bool? m_Crypto3k3DesSelected = false;

        private bool? m_Crypto3DesSelected = false;

        private bool? m_CryptoAesSelected = false;

        /// <summary>
        /// Fourteen rows, one per key number; GetKeyVer writes a returned version into a row's
        /// Value.
        /// </summary>
        private ObservableCollection<DESFireSecurityData> m_DesSecurityData;


        /// <summary>
        /// Rows chosen in the grid. GetKeyVer reads only element 0, so the list must never be empty
        /// when that command runs.
        /// </summary>
        private List<DESFireSecurityData> m_SelectedDesSecurityData;

        /// <summary>
        /// Private clone of the presenter's software key store. It is created on first read of
        /// KeyStoreModel and replaced whenever the shared store reports a change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;

        /// <summary>
        /// Last resolved old key. Its getter recalculates it from this value, the profile value and
        /// the current store.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKeyOld;

        private IKeyStoreSWModel m_SelectedKeyNew;

        /// <summary>
        /// Key entries restored from a profile. They are only handed to
        /// KeyStoreHelpers.GetSelectedKey and are never shown directly.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKeyNew;

        private IKeyStoreSWModel m_DeserializedSelectedKeyOld;

        /// <summary>
        /// Watches the presenter's shared store, not the clone. It is created once and kept here so
        /// the registration stays alive.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Command backing fields, each created on first read of its public ICommand property.
        /// </summary>
        private RelayCommand m_Cmd_GetKeyVerCommand;

        private RelayCommand m_Cmd_ChangeKeySettingsCommand;

        private RelayCommand m_Cmd_GetKeySettingsCommand;

        private RelayCommand m_Cmd_ChangeKeyCommand;

        private RelayCommand m_ChangeRadioButtonSelectionIsMasterKey;

        /// <summary>
        /// Guards add and remove of KeyStoreChanged against concurrent subscribers.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Backing delegate for KeyStoreChanged, raised from KeyStoreItemChanged with the new
        /// clone.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// Sets up defaults, then subscribes to events. The base receives the panel title and the
        /// same container.
        /// </summary>
        public KeySettingsAndVersionModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Keys & Key Settings", container)
        {
            this.m_container = container;
            // Looked up by name, so it must be registered as "Provider" before this model is
            // built.
            this.m_provider = this.m_container.Resolve<IProvider>("Provider");
            this.m_eventAggregator = eventAggregator;

            // Rows are built before the selection list below, which takes the first row.
            this.m_DesSecurityData = new ObservableCollection<DESFireSecurityData>();
            // There are fourteen rows, for key numbers 00 to 0D. Their values show "???" until
            // GetKeyVer fills them.
            for (int i = 0; i <= 13; i++)
            {
                // Two uppercase hex digits. For example, i = 10 gives "0A" and i = 13 gives "0D".
                string blockHexString = string.Format("{0:X2}", i);

                this.m_DesSecurityData.Add(new DESFireSecurityData(blockHexString, "???"));
            }

            // The selection always holds at least one row, because ExecuteGetKeyVerCommand reads
            // element 0.
            this.m_SelectedDesSecurityData = new List<DESFireSecurityData>
                                                 {
                                                     this.m_DesSecurityData.First()
                                                 };

            // Default access option written to the field, so no Notify is raised during
            // construction.
            this.m_SelectedKeyAccessOption = "0E";

            this.m_NoofKeysOption = new List<string>();
            // Same "00" to "0D" sequence as the key rows, here used as the number of keys choices.
            for (int i = 0; i <= 13; i++)
            {
                this.m_NoofKeysOption.Add(string.Format("{0:X2}", (byte)i));
            }

            this.m_SelectedNoofKeysOption = this.m_NoofKeysOption.First();

            
            // Writing the field rather than the property skips the UIDAndAppIDModel lookup and
            // keeps IsMasterKeyChangeKey at its default of true.
            this.m_SelectedChangeKey = StaticViewModel.Instance.SecurityKeyListEV1.First();

            // Old and new sides both start at the first hardware key number and version from the
            // global lists.
            this.m_SelectedKeyNumberOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            this.m_SelectedKeyVersionOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            this.m_SelectedKeyNumberNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            this.m_SelectedKeyVersionNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            // Field initializers run before this body, so m_currentKeyType is 1 here and both
            // sides switch to the software store.
            this.KeyStore_TypeSelection(this.m_currentKeyType);

            // The two fixed inputs. Later rebuilds of this list always end with these same two
            // strings.
            this.m_DivInputListChangeKey = new ObservableCollection<string>
                                               {
                                                   { "00000000000000000000000000000000" },
                                                   { "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" }
                                               };
            // The selection always points at an element of the list it belongs to.
            this.m_SelectedDivInputChangeKey = this.m_DivInputListChangeKey.First();

            this.m_SetConfKeyATS = new ObservableCollection<string>
                                               {
                                                   { "00000000000000000000000000000000" },
                                                   { "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" }
                                               };
            this.m_SelectedSetConfKeyATS = this.m_SetConfKeyATS.First();

            // All subscriptions are marshalled to the UI thread and keep strong references, so the
            // handlers stay alive for the lifetime of the aggregator.
            this.m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(this.OnDesUIDChange, ThreadOption.UIThread, true);
            // Reset, RequestA, field off and profile close all lead to ClearDesDivInput, which
            // drops any UID entry.
            this.m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(this.ClearDesDivInput, ThreadOption.UIThread, true);
            this.m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(this.ClearDesDivInput, ThreadOption.UIThread, true);
            this.m_eventAggregator.GetEvent<GALRENIA.Modules.ModuleRwd.Core.FieldOffEvent>().Subscribe(this.ClearDesDivInput, ThreadOption.UIThread, true);
            this.m_eventAggregator.GetEvent<GALRENIA.Modules.ProfileManager.Core.CloseProfileEvent>().Subscribe(this.ClearDesDivInput, ThreadOption.UIThread, true);
            // Opening a profile re-derives the key store type from the profile's SAM reader flag.
            this.m_eventAggregator.GetEvent<GALRENIA.Modules.ProfileManager.Core.OpenProfileEvent>().Subscribe(this.CheckSamNoSam, ThreadOption.UIThread, true);
        }
        #endregion

        #region Public Properties
        public string SelectedChangeKey
        {
            get
            {
                return this.m_SelectedChangeKey;
            }

            set
            {
                // Notify runs before the master key flag is recalculated, so bindings see the key
                // change first and the flag change second.
                this.m_SelectedChangeKey = value;
                this.Notify("SelectedChangeKey");

                // Resolved on every assignment under the same name ExecuteChangeKeyCommand uses,
                // so both read the same app selection state.
                var cont = this.m_container.Resolve<UIDAndAppIDModel>("App [Get, Select & Delete]");
                // The master key check box is set when key "00" is chosen with no application
                // selected, or when the PICC application is selected. ExecuteChangeKeyCommand uses
                // the same test.
                if (((SelectedChangeKey == "00") && (cont.IsAppSelected == false)) || (cont.IsPICCAppSelected == true))
                {
                    this.IsMasterKeyChangeKey = true;
                }
                else
                {
                    this.IsMasterKeyChangeKey = false;
                }
            }
        }

        public bool? DiversifyandModeDESFire
        {
            get
            {
                return this.m_DiversifyandModeDESFire;
            }

            set
            {
                this.m_DiversifyandModeDESFire = value;
                this.Notify("DiversifyandModeDESFire");
            }
        }

        public string SelectedKeySettingsByteValue
        {
            get
            {
                return this.m_SelectedKeySettingsByteValue;
            }

            set
            {
                this.m_SelectedKeySettingsByteValue = value;
                this.Notify("SelectedKeySettingsByteValue");
            }
        }

        public bool? HWKeyStoreOld
        {
            get
            {
                return this.m_HWKeyStoreOld;
            }

            set
            {
                // The setter does not clear SWKeyStoreOld, so only KeyStore_TypeSelection keeps
                // the pair opposite.
                this.m_HWKeyStoreOld = value;
                this.Notify("HWKeyStoreOld");
            }
        }

        public bool? SWKeyStoreOld
        {
            get
            {
                return this.m_SWKeyStoreOld;
            }

            set
            {
                this.m_SWKeyStoreOld = value;
                this.Notify("SWKeyStoreOld");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberOld
        {
            get
            {
                return this.m_SelectedKeyNumberOld;
            }

            set
            {
                this.m_SelectedKeyNumberOld = value;
                this.Notify("SelectedKeyNumberOld");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionOld
        {
            get
            {
                return this.m_SelectedKeyVersionOld;
            }

            set
            {
                this.m_SelectedKeyVersionOld = value;
                this.Notify("SelectedKeyVersionOld");
            }
        }

        public bool? HWKeyStoreNew
        {
            get
            {
                return this.m_HWKeyStoreNew;
            }

            set
            {
                // Like HWKeyStoreOld, this does not update its SW partner.
                this.m_HWKeyStoreNew = value;
                this.Notify("HWKeyStoreNew");
            }
        }
        public bool? SWKeyStoreNew
        {
            get
            {
                return this.m_SWKeyStoreNew;
            }

            set
            {
                this.m_SWKeyStoreNew = value;
                this.Notify("SWKeyStoreNew");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberNew
        {
            get
            {
                return this.m_SelectedKeyNumberNew;
            }

            set
            {
                this.m_SelectedKeyNumberNew = value;
                this.Notify("SelectedKeyNumberNew");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionNew
        {
            get
            {
                return this.m_SelectedKeyVersionNew;
            }

            set
            {
                this.m_SelectedKeyVersionNew = value;
                this.Notify("SelectedKeyVersionNew");
            }
        }

        public bool? DiversifyAuthenticationChangeKey
        {
            get
            {
                return this.m_DiversifyAuthenticationChangeKey;
            }

            set
            {
                this.m_DiversifyAuthenticationChangeKey = value;
                this.Notify("DiversifyAuthenticationChangeKey");
            }
        }

        public bool? IsMasterKeyChangeKey
        {
            get
            {
                return this.m_IsMasterKeyChangeKey;
            }

            set
            {
                this.m_IsMasterKeyChangeKey = value;
                this.Notify("IsMasterKeyChangeKey");
            }
        }
        public bool? NewKeyDiversification
        {
            get
            {
                return this.m_NewKeyDiversification;
            }

            set
            {
                this.m_NewKeyDiversification = value;
                this.Notify("NewKeyDiversification");
            }
        }

        public bool? OldKeyDiversified
        {
            get
            {
                return this.m_OldKeyDiversified;
            }

            set
            {
                this.m_OldKeyDiversified = value;
                this.Notify("OldKeyDiversified");
            }
        }
        public bool? NewKeyDiversificationOneRound
        {
            get
            {
                return this.m_NewKeyDiversificationOneRound;
            }

            set
            {
                this.m_NewKeyDiversificationOneRound = value;
                this.Notify("NewKeyDiversificationOneRound");
            }
        }

        public bool? OldKeyDiversifiedOneRound
        {
            get
            {
                return this.m_OldKeyDiversifiedOneRound;
            }

            set
            {
                this.m_OldKeyDiversifiedOneRound = value;
                this.Notify("OldKeyDiversifiedOneRound");
            }
        }
        public bool? DiversificationMethodMFP
        {
            get
            {
                return this.m_DiversificationMethodMFP;
            }

            set
            {
                this.m_DiversificationMethodMFP = value;
                this.Notify("DiversificationMethodMFP");
            }
        }

        public ObservableCollection<string> DivInputListChangeKey
        {
            get
            {
                return this.m_DivInputListChangeKey;
            }

            set
            {
                this.m_DivInputListChangeKey = value;
                this.Notify("DivInputListChangeKey");
            }
        }

        public string SelectedDivInputChangeKey
        {
            get
            {
                return this.m_SelectedDivInputChangeKey;
            }

            set
            {
                this.m_SelectedDivInputChangeKey = value;
                this.Notify("SelectedDivInputChangeKey");
            }
        }

        public ObservableCollection<string> SetConfKeyATS
        {
            get
            {
                return this.m_SetConfKeyATS;
            }

            set
            {
                this.m_SetConfKeyATS = value;
                this.Notify("SetConfKeyATS");
            }
        }

        public string SelectedSetConfKeyATS
        {
            get
            {
                return this.m_SelectedSetConfKeyATS;
            }

            set
            {
                this.m_SelectedSetConfKeyATS = value;
                this.Notify("SelectedSetConfKeyATS");
            }
        }

        /// <summary>
        /// The getter works on a clone of the presenter's key store, so edits made here do not
        /// touch the shared store. The observer is attached to the shared store once, on first
        /// access.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var moduleDesFireModel = this.m_container.Resolve<ModuleDESFirePresenterModel>();
                if (this.m_KeyStoreModel == null)
                {
                    // If Clone returns something that is not a KeyStoreSwModelContainer, the field
                    // stays null and the next read clones again.
                    this.m_KeyStoreModel = moduleDesFireModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (this.m_observer == null)
                {
                    // Registers KeyStoreItemChanged for the KeyStoreChanged property of the
                    // presenter's store, so a change there replaces the local clone.
                    this.m_observer = new PropertyObserver<KeyStoreSwModelContainer>(moduleDesFireModel.KeyStoreSwModel).RegisterHandler(
                        (KeyStoreSwModelContainer n) => n.KeyStoreChanged, this.KeyStoreItemChanged);
                }

                return this.m_KeyStoreModel;
            }

            set
            {
                // Plain assignment with no Notify and no effect on the observer, because
                // KeyStoreItemChanged uses this setter internally.
                this.m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// When the shared store changes, a fresh clone replaces the local copy and subscribers get
        /// the new copy. The handler is copied to a local first, so an unsubscribe in between
        /// cannot null it.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var moduleDesFireModel = this.m_container.Resolve<ModuleDESFirePresenterModel>();

            // The new clone replaces the old one. SelectedKeyOld and SelectedKeyNew are
            // re-resolved against it on their next read.
            this.KeyStoreModel = moduleDesFireModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            EventHandler<KeyStoreChangedEventArgs> handler = this.m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(this.m_KeyStoreModel));
            }
        }

        public IKeyStoreSWModel SelectedKeyOld
        {
            get
            {
                // The selection is resolved on every read, against the live key store and any
                // value restored from a profile.
                this.m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(this.m_SelectedKeyOld, this.m_DeserializedSelectedKeyOld, this.KeyStoreModel);
                return this.m_SelectedKeyOld;
            }

            set
            {
                this.m_SelectedKeyOld = value;
                this.Notify("SelectedKeyOld");
            }
        }

        public IKeyStoreSWModel SelectedKeyNew
        {
            get
            {
                // Resolved exactly as SelectedKeyOld is, but using the new side's stored and
                // restored values.
                this.m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(this.m_SelectedKeyNew, this.m_DeserializedSelectedKeyNew, this.KeyStoreModel);
                return this.m_SelectedKeyNew;
            }

            set
            {
                this.m_SelectedKeyNew = value;
                this.Notify("SelectedKeyNew");
            }
        }

        public bool? MasterKeyChangeDES
        {
            get
            {
                return this.m_MasterKeyChangeDES;
            }

            set
            {
                this.m_MasterKeyChangeDES = value;
                this.Notify("MasterKeyChangeDES");
            }
        }
        public bool? MasterKeyChange3K3DES
        {
            get
            {
                return this.m_MasterKeyChange3K3DES;
            }

            set
            {
                this.m_MasterKeyChange3K3DES = value;
                this.Notify("MasterKeyChange3K3DES");
            }
        }
        public bool? MasterKeyChangeAES
        {
            get
            {
                return this.m_MasterKeyChangeAES;
            }

            set
            {
                this.m_MasterKeyChangeAES = value;
                this.Notify("MasterKeyChangeAES");
            }
        }

        public string SelectedKeyAccessOption
        {
            get
            {
                return this.m_SelectedKeyAccessOption;
            }

            set
            {
                this.m_SelectedKeyAccessOption = value;
                this.Notify("SelectedKeyAccessOption");
            }
        }

        public bool? Config_Changeable
        {
            get
            {
                return this.m_Config_Changeable;
            }

            set
            {
                this.m_Config_Changeable = value;
                this.Notify("Config_Changeable");
            }
        }

        public bool? Crypto3k3DesSelected
        {
            get
            {
                return this.m_Crypto3k3DesSelected;
            }

            set
            {
                this.m_Crypto3k3DesSelected = value;
                this.Notify("Crypto3k3DesSelected");
            }
        }

        public bool? Crypto3DesSelected
        {
            get
            {
                return this.m_Crypto3DesSelected;
            }

            set
            {
                this.m_Crypto3DesSelected = value;
                this.Notify("Crypto3DesSelected");
            }
        }

        public bool? CryptoAesSelected
        {
            get
            {
                return this.m_CryptoAesSelected;
            }

            set
            {
                this.m_CryptoAesSelected = value;
                this.Notify("CryptoAesSelected");
            }
        }

        public bool? CreateDel_without_MKey
        {
            get
            {
                return this.m_CreateDel_without_MKey;
            }

            set
            {
                this.m_CreateDel_without_MKey = value;
                this.Notify("CreateDel_without_MKey");
            }
        }

        public bool? DirAccess_without_MKey
        {
            get
            {
                return this.m_DirAccess_without_MKey;
            }

            set
            {
                this.m_DirAccess_without_MKey = value;
                this.Notify("DirAccess_without_MKey");
            }
        }

        public bool? MKey_Changeable
        {
            get
            {
                return this.m_MKey_Changeable;
            }

            set
            {
                this.m_MKey_Changeable = value;
                this.Notify("MKey_Changeable");
            }
        }

        public ObservableCollection<DESFireSecurityData> DesSecurityData
        {
            get
            {
                return this.m_DesSecurityData;
            }

            set
            {
                this.m_DesSecurityData = value;
                // The row collection is replaced as a whole here; individual rows are changed
                // through their Value by GetKeyVer.
                this.Notify("MifareData");
            }
        }

        public List<DESFireSecurityData> SelectedDesSecurityData
        {
            get
            {
                return this.m_SelectedDesSecurityData;
            }

            set
            {
                this.m_SelectedDesSecurityData = value;
                this.Notify("SelectedMifareData");
            }
        }

        public List<string> NoofKeysOption
        {
            get
            {
                return this.m_NoofKeysOption;
            }

            set
            {
                this.m_NoofKeysOption = value;
                this.Notify("NoofKeysOption");
            }
        }

        public string SelectedNoofKeysOption
        {
            get
            {
                return this.m_SelectedNoofKeysOption;
            }

            set
            {
                this.m_SelectedNoofKeysOption = value;
                this.Notify("SelectedNoofKeysOption");
            }
        }

        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// The write order here must match Deserialize exactly, since values are read back
        /// positionally with no names. Adding, removing or reordering a field breaks profiles saved
        /// earlier.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Null strings are replaced before writing, so Deserialize always reads a string
                // in each string slot.
                formatter.Serialize(stream, this.SelectedKeySettingsByteValue ?? string.Empty);

                // The four settings check boxes are written as nullable booleans and read back
                // with bool? casts.
                formatter.Serialize(stream, this.Config_Changeable);
                formatter.Serialize(stream, this.CreateDel_without_MKey);
                formatter.Serialize(stream, this.DirAccess_without_MKey);
                formatter.Serialize(stream, this.MKey_Changeable);
                
                ////Keys-KeySettings
                formatter.Serialize(stream, this.SelectedKeyAccessOption ?? StaticViewModel.Instance.AccessOptions.Last());
                formatter.Serialize(stream, this.SelectedChangeKey ?? StaticViewModel.Instance.SecurityKeyListEV1.Last());

                // Hardware pairs and store flags for the new key come before the new key entry
                // itself. Deserialize reads them in the same order.
                formatter.Serialize(stream, this.SelectedKeyNumberNew);
                formatter.Serialize(stream, this.SelectedKeyVersionNew);
                formatter.Serialize(stream, this.HWKeyStoreNew);
                formatter.Serialize(stream, this.SWKeyStoreNew);
                // SelectedKeyNew goes through its getter here, so the stored value is the one
                // resolved against the current key store.
                formatter.Serialize(stream, this.SelectedKeyNew);

                // The old key block mirrors the new key block field for field.
                formatter.Serialize(stream, this.SelectedKeyNumberOld);
                formatter.Serialize(stream, this.SelectedKeyVersionOld);
                formatter.Serialize(stream, this.HWKeyStoreOld);
                formatter.Serialize(stream, this.SWKeyStoreOld);
                formatter.Serialize(stream, this.SelectedKeyOld);

                // The master key type flags are written after SelectedChangeKey, so when they are
                // loaded they override anything its setter derived.
                formatter.Serialize(stream, this.MasterKeyChangeDES);
                formatter.Serialize(stream, this.MasterKeyChange3K3DES);
                formatter.Serialize(stream, this.MasterKeyChangeAES);
                formatter.Serialize(stream, this.IsMasterKeyChangeKey);

                formatter.Serialize(stream, this.DiversifyAuthenticationChangeKey);
                
                formatter.Serialize(stream, this.NewKeyDiversification);
                formatter.Serialize(stream, this.OldKeyDiversified);
                formatter.Serialize(stream, this.NewKeyDiversificationOneRound);
                formatter.Serialize(stream, this.OldKeyDiversifiedOneRound);
                formatter.Serialize(stream, this.DiversificationMethodMFP);
                // The whole list is saved, including a UID entry if one was present at save time.
                formatter.Serialize(stream, this.DivInputListChangeKey);
                // Falls back to the last list entry when no input is selected, so a string is
                // always written.
                formatter.Serialize(stream, this.SelectedDivInputChangeKey ?? this.DivInputListChangeKey.Last());

                formatter.Serialize(stream, this.SetConfKeyATS);
                // Same fallback for the second input list.
                formatter.Serialize(stream, this.SelectedSetConfKeyATS ?? this.SetConfKeyATS.Last());
            }
            catch (Exception)
            {
                // Errors propagate unchanged to the caller that supplied the stream.
                throw;
            }
        }

        /// <summary>
        /// Reads values in the same order Serialize wrote them. A stream that is out of step makes
        /// a cast throw, and the exception is rethrown to the caller.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Reading through the properties raises Notify for each restored value.
                this.SelectedKeySettingsByteValue = (string)formatter.Deserialize(stream);
                this.Config_Changeable = (bool?)formatter.Deserialize(stream);
                this.CreateDel_without_MKey = (bool?)formatter.Deserialize(stream);
                this.DirAccess_without_MKey = (bool?)formatter.Deserialize(stream);
                this.MKey_Changeable = (bool?)formatter.Deserialize(stream);
                // Restores the access option shown in the settings panel.
                this.SelectedKeyAccessOption = (string)formatter.Deserialize(stream);

                // Assigning through the property also re-evaluates IsMasterKeyChangeKey. The
                // stored IsMasterKeyChangeKey is then restored further down and overrides that
                // result.
                this.SelectedChangeKey = (string)formatter.Deserialize(stream);
                // Hardware number and version for the new key are restored before its store flags.
                this.SelectedKeyNumberNew = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                this.SelectedKeyVersionNew = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // The flags are assigned directly, so CurrentKeyType is not changed to match them.
                this.HWKeyStoreNew = (bool?)formatter.Deserialize(stream);
                this.SWKeyStoreNew = (bool?)formatter.Deserialize(stream);

                // The restored keys are held aside rather than assigned. The SelectedKeyNew and
                // SelectedKeyOld getters pass them to KeyStoreHelpers.GetSelectedKey together with
                // the current store.
                this.m_DeserializedSelectedKeyNew = (IKeyStoreSWModel)formatter.Deserialize(stream);

                // Old key block, read in the same order as the new key block above.
                this.SelectedKeyNumberOld = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.SelectedKeyVersionOld = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                this.HWKeyStoreOld = (bool?)formatter.Deserialize(stream);
                this.SWKeyStoreOld = (bool?)formatter.Deserialize(stream);

                // Held aside like the new key, for the SelectedKeyOld getter to resolve.
                this.m_DeserializedSelectedKeyOld = (IKeyStoreSWModel)formatter.Deserialize(stream);
                this.MasterKeyChangeDES = (bool?)formatter.Deserialize(stream);
                this.MasterKeyChange3K3DES = (bool?)formatter.Deserialize(stream);
                this.MasterKeyChangeAES = (bool?)formatter.Deserialize(stream);
                this.IsMasterKeyChangeKey = (bool?)formatter.Deserialize(stream);
                this.DiversifyAuthenticationChangeKey = (bool?)formatter.Deserialize(stream);
                
                this.NewKeyDiversification = (bool?)formatter.Deserialize(stream);
                this.OldKeyDiversified = (bool?)formatter.Deserialize(stream);
                this.NewKeyDiversificationOneRound = (bool?)formatter.Deserialize(stream);
                this.OldKeyDiversifiedOneRound = (bool?)formatter.Deserialize(stream);
                this.DiversificationMethodMFP = (bool?)formatter.Deserialize(stream);
                // The list is replaced with the saved one, which may still hold a UID from the
                // earlier card.
                this.DivInputListChangeKey = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedDivInputChangeKey = (string)formatter.Deserialize(stream);

                this.SetConfKeyATS = (ObservableCollection<string>)formatter.Deserialize(stream);
                // Last value read. The profile stream continues with whatever the caller stores
                // next.
                this.SelectedSetConfKeyATS = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created on first binding and then reused. Like the other card commands, it is enabled
        /// only through CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_DESChangeKeyCommand
        {
            get
            {
                return this.m_Cmd_ChangeKeyCommand
                       ?? (this.m_Cmd_ChangeKeyCommand = new RelayCommand(this.ExecuteChangeKeyCommand, this.CanExecuteCommand));
            }
        }

        /// <summary>
        /// Has no CanExecute, so the master key type can be chosen even when no card command can
        /// run.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionIsMasterKey
        {
            get
            {
                return this.m_ChangeRadioButtonSelectionIsMasterKey
                       ?? (this.m_ChangeRadioButtonSelectionIsMasterKey =
                           new RelayCommand(this.ExecuteRadioButtonCommandIsMasterKey));
            }
        }

        /// <summary>
        /// Reads the version of the key in the first selected row.
        /// </summary>
        public ICommand Cmd_DESGetKeyVerCommand
        {
            get
            {
                return this.m_Cmd_GetKeyVerCommand
                       ?? (this.m_Cmd_GetKeyVerCommand = new RelayCommand(this.ExecuteGetKeyVerCommand, this.CanExecuteCommand));
            }
        }

        /// <summary>
        /// Writes a settings byte built from the access option and the typed value.
        /// </summary>
        public ICommand Cmd_DESChangeKeySettingsCommand
        {
            get
            {
                return this.m_Cmd_ChangeKeySettingsCommand
                       ?? (this.m_Cmd_ChangeKeySettingsCommand = new RelayCommand(this.ExecuteChangeKeySettingsCommand, this.CanExecuteCommand));
            }
        }

        /// <summary>
        /// Reads the settings and spreads them over the check boxes, crypto flags and option lists.
        /// </summary>
        public ICommand Cmd_DESGetKeySettingsCommand
        {
            get
            {
                return this.m_Cmd_GetKeySettingsCommand
                       ?? (this.m_Cmd_GetKeySettingsCommand = new RelayCommand(this.ExecuteGetKeySettingsCommand, this.CanExecuteCommand));
            }
        }


        /// <summary>
        /// Read by the constructor before any profile is opened, which starts both sides on the
        /// software store.
        /// </summary>
        private int m_currentKeyType=1;
        /// <summary>
        /// CurrentKeyType 0 selects the hardware key store for both old and new keys; every other
        /// value selects the software store. The default of 1 starts the panel on the software
        /// store.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                return this.m_currentKeyType;
            }
            set
            {
                // The field is stored before the selection is applied, so a handler reading
                // CurrentKeyType during Notify already sees the new value.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                KeyStore_TypeSelection(value);
            }
        }
        /// <summary>
        /// Sets the old and new sides together, so they always use the same store after this runs.
        /// It does not change CurrentKeyType.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                // Hardware store on both sides. ChangeKey then sends the list values and null
                // software keys.
                case 0:
                    this.HWKeyStoreOld = true;
                    this.SWKeyStoreOld = false;

                    this.HWKeyStoreNew = true;
                    this.SWKeyStoreNew = false;
                    break;
                // Any value other than 0 lands here, for example 2 or -1.
                case 1:
                default:
                    this.HWKeyStoreOld = false;
                    this.SWKeyStoreOld = true;

                    this.HWKeyStoreNew = false;
                    this.SWKeyStoreNew = true;
                    break;
            }   
        }

        /// <summary>
        /// The card work is done by the commands, so the base Execute hook has nothing to do.
        /// </summary>
        public override void Execute()
        {
            ////Do nothing
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// All card commands are enabled only while the provider reports it can run a DESFire
        /// command.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // Queried by WPF for each command, so button state follows the provider.
            return this.m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// The arg string picks one of three mutually exclusive master key types; any unknown value
        /// falls back to DES.
        /// </summary>
        private void ExecuteRadioButtonCommandIsMasterKey(object arg)
        {
            // Queued to the dispatcher, so the flags change after the current input event
            // finishes.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // A null arg matches no case and falls to the DES default.
                switch ((string)arg)
                {
                    case "DES":
                        MasterKeyChangeDES = true;
                        MasterKeyChange3K3DES = false;
                        MasterKeyChangeAES = false;
                        break;

                    case "3K3DES":
                        MasterKeyChangeDES = false;
                        MasterKeyChange3K3DES = true;
                        MasterKeyChangeAES = false;
                        break;

                    case "AES":
                        MasterKeyChangeDES = false;
                        MasterKeyChange3K3DES = false;
                        MasterKeyChangeAES = true;
                        break;
                    default:
                        MasterKeyChangeDES = true;
                        MasterKeyChange3K3DES = false;
                        MasterKeyChangeAES = false;
                        break;
                }
            }));
        }


        /// <summary>
        /// Builds the full argument set for ChangeKey from the current selections and sends it
        /// without reading the result. The steps run in this order: hardware defaults, master key
        /// encoding, software store overrides, then diversification.
        /// </summary>
        private void ExecuteChangeKeyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {

                ////Prepare Parameters
                DesData desData = new DesData();
                // 0xFFFF is the "no diversification" marker passed to the provider. It is replaced
                // by a bit mask only when DiversifyAuthenticationChangeKey is true.
                ushort divOptionValue = 0xFFFF;
                // Defaults stand in until the hardware lists or software entries below replace
                // them.
                byte tempKeyVersionOld = 0x00;
                byte tempKeyVersionNew = 0x00;
                byte[] tempSWKeyOld = null;
                byte[] tempSWKeyNew = null;

                byte[] tempDivInput = null;

                // Stays "DES" with the hardware store, because only the software branch supplies a
                // type.
                string tempKeyTypeOld = "DES";
                string tempKeyTypeNew = "DES";

                // Parses the two-digit hex key text. For example, "00" gives 0 and "0D" gives 13.
                byte Key_CurrentKeyNumberByte = this.SelectedChangeKey.StringToByte(MaskType.STRING);
                // Hardware list values are read first, and the software branches below may replace
                // them.
                byte tempKeyNumberOld = SelectedKeyNumberOld.Value;
                tempKeyVersionOld = SelectedKeyVersionOld.Value;
                byte tempKeyNumberNew = SelectedKeyNumberNew.Value;
                tempKeyVersionNew = SelectedKeyVersionNew.Value;

                // Same named model SelectedChangeKey consults. It holds the app and PICC selection
                // state.
                UIDAndAppIDModel contUIDAndAppIDModel = this.m_container.Resolve<UIDAndAppIDModel>("App [Get, Select & Delete]");
                // The key number is only re-encoded when the PICC-level master key is targeted:
                // key "00" with no application selected, or the PICC application explicitly
                // selected. Application keys keep the plain number chosen in the list.
                // SelectedChangeKey uses the same condition to drive IsMasterKeyChangeKey.
                if (((contUIDAndAppIDModel.IsAppSelected == false) && (Key_CurrentKeyNumberByte == 0)) || (contUIDAndAppIDModel.IsPICCAppSelected == true))
                {
                    if (MasterKeyChangeDES == true)
                    {
                        // The lower six bits carry the key number, and bits 6 and 7 carry the new
                        // master key type. DES leaves both type bits clear, so key 00 stays 0x00.
                        Key_CurrentKeyNumberByte = (byte)(Key_CurrentKeyNumberByte & 0x3f);
                    }
                    else if (MasterKeyChange3K3DES == true)
                    {
                        Key_CurrentKeyNumberByte = (byte)(Key_CurrentKeyNumberByte & 0x3f);
                        // For 3K3DES, bit 6 is set after masking. Example: key 00 becomes 0x00 &
                        // 0x3F | 0x40 = 0x40.
                        Key_CurrentKeyNumberByte = (byte)(Key_CurrentKeyNumberByte | 0x40);
                    }
                    else if (MasterKeyChangeAES == true)
                    {
                        Key_CurrentKeyNumberByte = (byte)(Key_CurrentKeyNumberByte & 0x3f);
                        // For AES, bit 7 is set after masking. Example: key 00 becomes 0x80. If
                        // none of the three flags is true, the byte keeps its value from the list
                        // unchanged.
                        Key_CurrentKeyNumberByte = (byte)(Key_CurrentKeyNumberByte | 0x80);
                    }
                }

                // With the software key store, the key number, key bytes, type and version all
                // come from the selected store entry. They override the hardware list values read
                // above. The bytes are cloned so the provider never gets the store's own array.
                if (this.SWKeyStoreOld == true)
                {
                    // Reads through the getter, so a store entry must be resolvable when the
                    // software store is chosen for the old key.
                    tempKeyNumberOld = this.SelectedKeyOld.KeyNr;
                    tempSWKeyOld = this.SelectedKeyOld.SelectedKey.Clone() as byte[];
                    tempKeyTypeOld = SelectedKeyOld.KeyType;
                    // The version comes from the store entry, not from SelectedKeyVersionOld.
                    tempKeyVersionOld = SelectedKeyOld.SelectedKeyVersion;
                }

                // The same override applies to the new key. With the hardware store, the SW key
                // stays null and the type stays "DES".
                if (this.SWKeyStoreNew == true)
                {
                    // Same precondition as the old key: a resolvable new store entry.
                    tempKeyNumberNew = this.SelectedKeyNew.KeyNr;
                    tempSWKeyNew = this.SelectedKeyNew.SelectedKey.Clone() as byte[];
                    tempKeyTypeNew = SelectedKeyNew.KeyType;
                    tempKeyVersionNew = SelectedKeyNew.SelectedKeyVersion;
                }

                if (this.DiversifyAuthenticationChangeKey == true)
                {
                    tempDivInput = null;
                    // The mask starts at zero so that only the ticked options contribute. For
                    // example, new key diversified plus old key diversified gives 0x02 | 0x04 =
                    // 0x06.
                    divOptionValue = 0;

                    if (this.NewKeyDiversification == true)
                    {
                        divOptionValue |= 0x02;
                    }

                    if (this.DiversificationMethodMFP == true)
                    {
                        // Example with all five options ticked: 0x02 | 0x20 | 0x08 | 0x04 | 0x10 =
                        // 0x3E.
                        divOptionValue |= 0x20;
                    }

                    if (this.NewKeyDiversificationOneRound == true)
                    {
                        // The one-round bits 0x08 and 0x10 are separate from the plain
                        // diversification bits 0x02 and 0x04, so both can be set for the same key.
                        divOptionValue |= 0x08;
                    }

                    if (this.OldKeyDiversified == true)
                    {
                        divOptionValue |= 0x04;
                    }

                    if (this.OldKeyDiversifiedOneRound == true)
                    {
                        // The old key one-round flag sets its bit independently of
                        // OldKeyDiversified.
                        divOptionValue |= 0x10;
                    }
                    // Diversification input is taken from the selected hex string only on this
                    // branch. Without diversification, DivInput stays null.
                    tempDivInput = SelectedDivInputChangeKey.StringToByteArray(MaskType.STRING);
                }
                else
                {
                    // Restates the defaults, so the provider sees 0xFFFF and null whenever
                    // diversification is off.
                    divOptionValue = 0xFFFF;
                    tempDivInput = null;
                }

                // The provider looks these arguments up by name, so the key strings must match
                // what it expects. Each entry is a value followed by its declared type.
                desData.ArgumentMap.Add("DivOption", new List<object>() { divOptionValue, typeof(UInt16) });
                // The store flags go in as the nullable values they hold, declared as bool.
                desData.ArgumentMap.Add("UseSWKeyStoreOld", new List<object>() { this.SWKeyStoreOld, typeof(bool) });
                desData.ArgumentMap.Add("UseSWKeyStoreNew", new List<object>() { this.SWKeyStoreNew, typeof(bool) });
                // CardKeyNo carries the possibly re-encoded card key byte. KeyNoOld and KeyNoNew
                // identify the keys in the store.
                desData.ArgumentMap.Add("CardKeyNo", new List<object>() { Key_CurrentKeyNumberByte, typeof(byte) });
                desData.ArgumentMap.Add("KeyNoOld", new List<object>() { tempKeyNumberOld, typeof(byte) });
                desData.ArgumentMap.Add("KeyVersionOld", new List<object>() { tempKeyVersionOld, typeof(byte) });

                desData.ArgumentMap.Add("KeyNoNew", new List<object>() { tempKeyNumberNew, typeof(byte) });
                desData.ArgumentMap.Add("KeyVersionNew", new List<object>() { tempKeyVersionNew, typeof(byte) });
                // Null for any side that uses the hardware store.
                desData.ArgumentMap.Add("SWKeyOld", new List<object>() { tempSWKeyOld, typeof(byte[]) });
                desData.ArgumentMap.Add("SWKeyNew", new List<object>() { tempSWKeyNew, typeof(byte[]) });

                desData.ArgumentMap.Add("DivInput", new List<object>() { tempDivInput, typeof(byte[]) });

                desData.ArgumentMap.Add("KeyTypeNew", new List<object>() { tempKeyTypeNew, typeof(string) });
                desData.ArgumentMap.Add("KeyTypeOld", new List<object>() { tempKeyTypeOld, typeof(string) });

                //// Run Command
                this.m_provider.ExecuteDESFireCommand("ChangeKey", desData);
                return;
            }));
        }


        /// <summary>
        /// Asks the card for the version of one key and writes the result into the selected row.
        /// </summary>
        private void ExecuteGetKeyVerCommand(object arg)
        {
           
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ////Prepare Parameters
                    DesData desData = new DesData();
                    // Only the first selected row is used, and its hex block label is the key
                    // number queried.
                    byte tempBlockNumberByte = this.SelectedDesSecurityData[0].Block.StringToByte(MaskType.STRING);

                    // The single argument is the key number parsed from the row label, for example
                    // "0A" gives 10.
                    desData.ArgumentMap.Add("KeyNo", new List<object>() { tempBlockNumberByte, typeof(byte) });

                    ////Run Command
                    DesData outputData = this.m_provider.ExecuteDESFireCommand("GetKeyVer", desData);

                    ////Process Output
                    if (outputData.Status == StatusCode.Success)
                    {
                        // The returned value is cloned so the displayed data does not share an
                        // array with the provider's output map.
                        var value = ((byte[])((outputData.ArgumentMap["Value"][0]) as byte[]).Clone());
                        var blockValue = value;

                        // Only this row changes; the other rows keep their earlier reads.
                        this.SelectedDesSecurityData[0].Value = blockValue.ByteArrayToString2(MaskType.STRING);
                    }
                }));
        }

        /// <summary>
        /// Validates the typed value on the calling thread, then builds and sends the settings byte
        /// on the dispatcher.
        /// </summary>
        private void ExecuteChangeKeySettingsCommand(object arg)
        {
            try
            {
                // Declared outside the lambda and assigned inside it when the queued work runs.
                byte[] keySetsByteArray;

                // The typed settings value must be exactly four characters, or the command is not
                // sent and the operator is told why.
                if ((this.SelectedKeySettingsByteValue == null) || (this.SelectedKeySettingsByteValue.Length != 4))
                {
                    // Nothing is queued after this message, so the card is not touched.
                    MessageBox.Show("Key Settings HEX value should be typed or selected from drop down or chosen using Check Boxes.");
                    return;
                }
                // The command runs later on the dispatcher, so exceptions raised inside the lambda
                // are not caught by the surrounding try block.
                this.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new ThreadStart(
                        () =>
                            {
                                ////Prepare Parameters
                                DesData desData = new DesData();

                                // The access option fills the upper nibble of the settings byte.
                                // Example: access option "0E" shifted left 4 gives 0xE0.
                                byte keySetsTempByte = (byte)(this.SelectedKeyAccessOption.StringToByte(MaskType.STRING) << 4);
                                // Only the first byte of this conversion is range-checked below.
                                keySetsByteArray = SelectedKeySettingsByteValue.StringToByteArray(MaskType.STRING);
                                // Only a value whose first byte is 0..15 fits in the lower nibble;
                                // anything larger silently aborts the command. Example: access
                                // "0E" with a value whose byte is 0x0F gives 0xE0 | 0x0F = 0xEF.
                                if ((keySetsByteArray[0] >= 0) && (keySetsByteArray[0] <= 15))
                                {
                                    // The value merged into the byte comes from a separate
                                    // StringToByte call on the same text, not from the array
                                    // checked above.
                                    keySetsTempByte |= (byte)(SelectedKeySettingsByteValue.StringToByte(MaskType.STRING));
                                }
                                else
                                {
                                    // Leaves only the queued job. No message is shown and no
                                    // command is sent.
                                    return;
                                }

                                // The single KeySettings argument is the combined access and
                                // settings byte.
                                desData.ArgumentMap.Add("KeySettings", new List<object>() { keySetsTempByte, typeof(byte) });

                                ////Run Command
                                this.m_provider.ExecuteDESFireCommand("SetKeySettings", desData);
                                return;
                            }));
            }
            catch (Exception ex)
            {
                // Only failures raised before the job is queued reach this logging.
                SingletonLogger.Instance.Error("Exception Message : " + ex.Message);
                SingletonLogger.Instance.Debug("Exception Stack Trace : " + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Sends GetKeySettings with no arguments and maps the two returned bytes onto the settings
        /// controls.
        /// </summary>
        private void ExecuteGetKeySettingsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ////Prepare Parameters
                    DesData desData = new DesData();

                    ////Run Command
                    DesData outputData = this.m_provider.ExecuteDESFireCommand("GetKeySettings", desData);

                    ////Process Output
                    if (outputData.Status == StatusCode.Success)
                    {
                        // Requires at least two bytes under "GetKeySets". The first holds the
                        // flags and access option, the second the crypto type and key count.
                        byte[] getKeySets = ((byte[])(outputData.ArgumentMap["GetKeySets"][0] as byte[]).Clone());
                        byte[] KeySetsByteArray = getKeySets;

                        // Bits 0 to 3 of the first settings byte map one-to-one onto the four
                        // check boxes: bit 0 is MKey_Changeable, bit 1 is DirAccess, bit 2 is
                        // CreateDel and bit 3 is Config_Changeable.
                        if ((KeySetsByteArray[0] & 1) == 0)
                        {
                            // Each flag below is set both ways, so the check boxes always end up
                            // matching the card.
                            this.MKey_Changeable = false;
                        }
                        else
                        {
                            this.MKey_Changeable = true;
                        }

                        if ((KeySetsByteArray[0] & 2) == 0)
                        {
                            this.DirAccess_without_MKey = false;
                        }
                        else
                        {
                            this.DirAccess_without_MKey = true;
                        }

                        if ((KeySetsByteArray[0] & 4) == 0)
                        {
                            this.CreateDel_without_MKey = false;
                        }
                        else
                        {
                            this.CreateDel_without_MKey = true;
                        }

                        if ((KeySetsByteArray[0] & 8) == 0)
                        {
                            this.Config_Changeable = false;
                        }
                        else
                        {
                            this.Config_Changeable = true;
                        }

                        // The top two bits of the second byte select the crypto type. Value 3
                        // matches no case, so the three crypto flags keep their previous values.
                        switch ((KeySetsByteArray[1] & 0xC0) >> 6)
                        {
                            // Example: second byte 0x8E gives (0x80) >> 6 = 2, which selects AES.
                            // A byte of 0x0E gives 0, which selects the 3DES flag.
                            case 0:
                                this.Crypto3DesSelected = true;
                                this.Crypto3k3DesSelected = false;
                                this.CryptoAesSelected = false;
                                break;

                            case 1:
                                this.Crypto3DesSelected = false;
                                this.Crypto3k3DesSelected = true;
                                this.CryptoAesSelected = false;
                                break;

                            case 2:
                                this.Crypto3DesSelected = false;
                                this.Crypto3k3DesSelected = false;
                                this.CryptoAesSelected = true;
                                break;
                        }

                        // The lower six bits of the second byte give the number of keys, formatted
                        // as two hex digits. Example: 0x8E & 0x3F = 0x0E, shown as "0E".
                        this.SelectedNoofKeysOption = string.Format("{0:X2}", (byte)(KeySetsByteArray[1] & 0x3f));

                        // The upper nibble of the first byte is the access option. Example: 0xEF
                        // >> 4 = 0x0E, shown as "0E".
                        byte KeyAccessOption = (byte)(KeySetsByteArray[0] >> 4);
                        // Written as two hex digits to match the access option strings used
                        // elsewhere.
                        this.SelectedKeyAccessOption = string.Format("{0:X2}", KeyAccessOption);
                    }
                }));
        }
        
        /// <summary>
        /// Runs on ActivateIdleEvent and offers the activated card's UID as diversification input.
        /// </summary>
        private void OnDesUIDChange(object obj)
        {
          
            // UID and field events are acted on only while a DESFire module is the active
            // navigator module.
            if (NavigatorModule.moduleName != null)
            {
                // The module name is upper-cased first, so any casing of "desfire" in the name
                // matches.
                if (NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
                {
                    // The provider is resolved by name here instead of using the cached field.
                    GALRENIA.Modules.ModuleISOlayers.IProvider Iprovider = this.m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                    // The first two characters of the UID string are dropped before it is offered
                    // as diversification input. The UID then heads the list and becomes the
                    // selection.
                    string uidString = Iprovider.SelectedUid.ByteArrayToString(MaskType.STRING).Remove(0, 2);
                    // A fresh collection is assigned, so its setter raises Notify and the bound
                    // list is rebuilt.
                    if (uidString != null)
                    {
                        this.DivInputListChangeKey = new ObservableCollection<string>
                           {
                               { uidString },
                               { "00000000000000000000000000000000" },
                               { "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" }
                           };
                        // The UID entry becomes the selection and therefore the DivInput sent by a
                        // diversified ChangeKey.
                        this.SelectedDivInputChangeKey = this.DivInputListChangeKey.First();
                    }
                }
            }
        }

        /// <summary>
        /// A reset, field off, request or profile close removes the UID entry, leaving only the two
        /// fixed inputs.
        /// </summary>
        private void ClearDesDivInput(object obj)
        {
            // Ignored while the navigator shows any module whose name lacks "DESFIRE", so other
            // modules' events leave this list alone.
            if (NavigatorModule.moduleName != null)
            {
                if (NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
                {
                    // Same two fixed strings as the constructor, so the list returns to its
                    // starting content.
                    this.DivInputListChangeKey = new ObservableCollection<string>
                    {
                        { "00000000000000000000000000000000" },
                        { "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" }
                    };
                    // The selection moves to the all-zero entry, since a selected UID no longer
                    // exists in the list.
                    this.SelectedDivInputChangeKey = this.DivInputListChangeKey.First();
                }
            }
        }

        /// <summary>
        /// The store type follows the profile's SAM reader flag when a profile is opened: flag 1
        /// selects the hardware store, anything else the software store.
        /// </summary>
        private void CheckSamNoSam(object obj)
        {
            // Example: flag 1 gives CurrentKeyType 0, the hardware store; flag 0 or 2 gives 1, the
            // software store.
            if (GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag == 1)
            {
                this.CurrentKeyType = 0;
            }
            else
            {
                this.CurrentKeyType = 1;
            }

            // The CurrentKeyType setter has already applied the selection, so this call sets the
            // same four flags again.
            this.KeyStore_TypeSelection(this.CurrentKeyType);
        }

        #endregion

        /// <summary>
        /// Adding and removing handlers takes a lock so that concurrent subscriptions do not lose
        /// updates to the delegate.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                lock (this.m_eventLock)
                {
                    // Combines the delegate under the lock, so two subscribers added at once both
                    // remain.
                    this.m_KeyStoreChanged += value;
                }
            }

            remove
            {
                lock (this.m_eventLock)
                {
                    this.m_KeyStoreChanged -= value;
                }
            }
        }

    }
}
