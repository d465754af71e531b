/*
 * Backs a WPF page of card security commands: it holds the bindable selections for authentication,
 * key settings, key version, key change and configuration, and turns them into named argument maps
 * for the provider resolved from the container. Each command handler queues its work through the
 * base class's Dispatcher, reads the current property values, takes key numbers either from the
 * hardware-store selections or from a software key in a cloned key-store container, and calls
 * ExecuteDESFireCommand with a command name. Read commands write the returned bytes back into the
 * same properties, so bound views update through Notify. The software key-store containers are
 * cloned lazily from the presenter model and cloned again whenever its KeyStoreChanged notifies.
 * Serialize and Deserialize persist the selections as one fixed-order sequence of formatter calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.Menu.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.StatusBar;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Page model for the security commands; the constructor fills each option list and gives it a
    /// first or default selection, so the string and key-number selections hold values before any
    /// command runs, while the software-store key selections are resolved lazily by their getters.
    /// </summary>
    public class SecurityModel : BaseModel, ISecurityModel
    {
        /// <summary>
        /// Resolved once in the constructor under the name "Provider"; every card command handler
        /// and CanExecuteCommand go through it, while the radio-button handlers only change local
        /// flags.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// The presenter model is resolved from this container on every key-store access and every
        /// change notification instead of being cached in a field.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Card key labels "0x0" to "0xD" for authentication; the selected string is parsed as hex
        /// into the CardKeyNo argument.
        /// </summary>
        private List<string> m_SecurityKeyList;
        private string m_SelectedSecurityKey;

        /// <summary>
        /// Same "0x0" to "0xD" labels for the key being changed; ExecuteChangeKeyCommand parses the
        /// selection into CardKeyNo and may add cipher bits to it.
        /// </summary>
        private List<string> m_ChangeKeyList;
        private string m_SelectedChangeKey;

        /// <summary>
        /// Single hex digits "0" to "F"; the selected digit becomes the upper nibble of the key
        /// settings byte.
        /// </summary>
        private List<string> m_KeyAccessOptions;
        private string m_SelectedKeyAccessOption;

        /// <summary>
        /// Hardware key numbers keyed by two-digit hex label, "00" to "7F" mapping to 0 to 127;
        /// commands send the selected pair's Value, never its label.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        /// <summary>
        /// Key versions "00" to "FF" mapping to 0 to 255, sent with hardware-store authentication.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// The Old and New dictionaries mirror KeyNumbers and KeyVersionContainer for the key being
        /// replaced and its replacement in ExecuteChangeKeyCommand.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbersOld;
        private KeyValuePair<string, byte> m_SelectedKeyNumberOld;

        private Dictionary<string, byte> m_KeyVersionContainerOld;
        private KeyValuePair<string, byte> m_SelectedKeyVersionOld;

        /// <summary>
        /// Selections for the replacement key; ExecuteChangeKeyCommand sends them only while
        /// SWKeyStoreNew is not true.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbersNew;
        private KeyValuePair<string, byte> m_SelectedKeyNumberNew;

        private Dictionary<string, byte> m_KeyVersionContainerNew;
        private KeyValuePair<string, byte> m_SelectedKeyVersionNew;

        /// <summary>
        /// Diversification input candidates as hex strings; the selection is converted to bytes
        /// only when authentication diversification is on.
        /// </summary>
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;

        /// <summary>
        /// Separate candidate list for ExecuteChangeKeyCommand, so its diversification input is
        /// chosen independently of the authentication one.
        /// </summary>
        private ObservableCollection<string> m_DivInputListChangeKey;
        private string m_SelectedDivInputChangeKey;

        /// <summary>
        /// Hex strings whose selection becomes the payload of SetConfiguration options 1 and 2.
        /// </summary>
        private ObservableCollection<string> m_SetConfKeyATS;
        private string m_SelectedSetConfKeyATS;

        /// <summary>
        /// Private clones of the presenter model's software key store: m_KeyStoreModel serves
        /// SelectedKey and SelectedKeyOld, m_KeyStoreModelNew serves SelectedKeyNew.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private KeyStoreSwModelContainer m_KeyStoreModelNew;

        /// <summary>
        /// Current software-store selections; each getter replaces its field with the result of
        /// KeyStoreHelpers.GetSelectedKey on every read.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_SelectedKeyOld;
        private IKeyStoreSWModel m_SelectedKeyNew;

        /// <summary>
        /// Keys read back by Deserialize are held here and handed to GetSelectedKey by the matching
        /// getter, instead of being assigned through the setters.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKeyNew;
        private IKeyStoreSWModel m_DeserializedSelectedKeyOld;

        /// <summary>
        /// Created on the first read of KeyStoreModel and KeyStoreModelNew respectively and never
        /// replaced; m_observer leads to KeyStoreItemChanged, m_observer1 to
        /// KeyStoreItemChangedNew.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private PropertyObserver<KeyStoreSwModelContainer> m_observer1;

        /// <summary>
        /// Number-of-keys labels "0x0" to "0xD"; ExecuteGetKeySettingsCommand overwrites the
        /// selection from the card's reply.
        /// </summary>
        private List<string> m_NoofKeysOption;
        private string m_SelectedNoofKeysOption;

        /// <summary>
        /// Rows labelled "0x0" to "0xD" whose Value shows a key version; each starts as "???" until
        /// GetKeyVer succeeds for that row.
        /// </summary>
        private ObservableCollection<DESFireSecurityData> m_DesSecurityData;
        /// <summary>
        /// ExecuteGetKeyVerCommand reads and writes only element 0 of this list.
        /// </summary>
        private List<DESFireSecurityData> m_SelectedDesSecurityData;

        /// <summary>
        /// Backing delegates for the two events; each has its own lock object, used only by its add
        /// and remove accessors.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged1;
        private readonly object m_eventLock = new object();
        private readonly object m_eventLock1 = new object();

        /// <summary>
        /// Raised from KeyStoreItemChanged with the freshly cloned KeyStoreModel after the
        /// presenter's shared key store notifies a change.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Combining delegates is a read-modify-write, so adds and removes are serialized
                // on m_eventLock to keep concurrent subscriptions from overwriting each other.
                lock (m_eventLock)
                    m_KeyStoreChanged += value;
            }
            remove
            {
                lock (m_eventLock)
                    m_KeyStoreChanged -= value;
            }
        }
        /// <summary>
        /// Counterpart raised from KeyStoreItemChangedNew, carrying the new clone held in
        /// KeyStoreModelNew.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged1
        {
            add
            {
                // Guarded by its own lock, m_eventLock1, independent of the first event's lock.
                lock (m_eventLock1)
                    m_KeyStoreChanged1 += value;
            }
            remove
            {
                lock (m_eventLock1)
                    m_KeyStoreChanged1 -= value;
            }
        }
        #region  Property
        /// <summary>
        /// Initial radio and checkbox state: hardware stores selected, software stores and all
        /// diversification switches off, DiversifyModeMifarePlus and DiversifyModeDESFire2K3DesFull
        /// preset, ConfByte and MasterKeyChangeDES chosen.
        /// </summary>
        private bool? m_DiversifyAuthentication = false;
        private bool? m_HWKeyStore = true;
        private bool? m_SWKeyStore = false;
        private bool? m_Config_Changeable = false;
        private bool? m_CreateDel_without_MKey = false;
        private bool? m_DirAccess_without_MKey = false;
        private bool? m_MKey_Changeable = false;
        private bool? m_Crypto3k3DesSelected = false;
        private bool? m_Crypto3DesSelected = false;
        private bool? m_CryptoAesSelected = false;
        private bool? m_DiversifyModeDESFire = false;
        private bool? m_DiversifyModeMifarePlus = true;
        private bool? m_DiversifyModeDESFire2K3DesHalf = false;
        private bool? m_DiversifyModeDESFire2K3DesFull = true;
        private bool? m_DiversifyandModeDESFire = false;
        private bool? m_DiversifyAuthenticationChangeKey = false;
        private bool? m_HWKeyStoreOld = true;
        private bool? m_SWKeyStoreOld = false;
        private bool? m_HWKeyStoreNew = true;
        private bool? m_SWKeyStoreNew = false;
        private bool? m_NewKeyDiversification = false;
        private bool? m_OldKeyDiversified = false;
        private bool? m_NewKeyDiversificationOneRound = false;
        private bool? m_OldKeyDiversifiedOneRound = false;
        private bool? m_DiversificationMethodMFP = false;
        private bool? m_IsMasterKeyChangeKey = false;
        /// <summary>
        /// ConfByte starts true so the SetConfiguration command has option 0 and its one-byte
        /// payload before any radio button is pressed.
        /// </summary>
        private bool? m_ConfByte = true;
        private bool? m_DefaultKeyVer = false;
        private bool? m_UserATS = false;
        private bool? m_SetConfFormatCardDis = false;
        private bool? m_SetConfRandomIDEn = false;
        private bool? m_KeyVerUserATS = false;
        /// <summary>
        /// MasterKeyChangeDES starts true, matching the default branch of
        /// ExecuteRadioButtonCommandIsMasterKey.
        /// </summary>
        private bool? m_MasterKeyChangeDES = true;
        private bool? m_MasterKeyChange3K3DES = false;
        private bool? m_MasterKeyChangeAES = false;
        #endregion

        #region Property Implementation
        /// <summary>
        /// Setter replaces the whole list and notifies; the constructor assigns the field directly,
        /// so no notification is raised during construction.
        /// </summary>
        public List<string> SecurityKeyList
        {
            get { return m_SecurityKeyList; }
            set
            {
                m_SecurityKeyList = value;
                Notify("SecurityKeyList");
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
        public List<string> ChangeKeyList
        {
            get { return m_ChangeKeyList; }
            set
            {
                m_ChangeKeyList = value;
                Notify("ChangeKeyList");
            }
        }

        public string SelectedChangeKey
        {
            get { return m_SelectedChangeKey; }
            set
            {
                m_SelectedChangeKey = value;
                Notify("SelectedChangeKey");
            }
        }

        public List<string> KeyAccessOptions
        {
            get { return m_KeyAccessOptions; }
            set
            {
                m_KeyAccessOptions = value;
                Notify("KeyAccessOptions");
            }
        }

        public string SelectedKeyAccessOption
        {
            get { return m_SelectedKeyAccessOption; }
            set
            {
                m_SelectedKeyAccessOption = value;
                Notify("SelectedKeyAccessOption");
            }
        }

        /// <summary>
        /// HWKeyStore and SWKeyStore are set as a pair by ExecuteRadioButtonCommand; the command
        /// handlers test only SWKeyStore, while HWKeyStore is stored and serialized.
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
        /// Read-only: the dictionary instance is fixed in the constructor and only the selected
        /// pair changes.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        /// <summary>
        /// The whole KeyValuePair is selected and serialized, label and byte together; commands use
        /// only its Value.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<string, byte> KeyVersionContainer
        {
            get { return m_KeyVersionContainer; }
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
        /// Enables diversification for the three authentication commands; when it is not true they
        /// send DivOption 0xFFFF and a null DivInput.
        /// </summary>
        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
                // Only an explicit false clears the mode, so null leaves DiversifyModeDESFire as
                // it was; this property notifies before the cascade notifies DiversifyModeDESFire.
                if (m_DiversifyAuthentication == false)
                {
                    DiversifyModeDESFire = false;
                }
            }
        }

        /// <summary>
        /// Chosen by ExecuteModDESPLUSRadioButton; the authentication handlers test it before
        /// DiversifyModeMifarePlus, so it wins if both are true.
        /// </summary>
        public bool? DiversifyModeDESFire
        {
            get { return m_DiversifyModeDESFire; }
            set
            {
                m_DiversifyModeDESFire = value;
                Notify("DiversifyModeDESFire");
            }
        }

        /// <summary>
        /// PLUS mode for authentication, sent as DivOption 1 by all three authentication handlers.
        /// </summary>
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
        /// Half/full pair set together by ExecuteModDES2K3HalfFullRadioButton; only the native and
        /// ISO handlers read it, mapping half to 0x8000 and full to 0x0000.
        /// </summary>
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

        /// <summary>
        /// Setter swaps the entire collection, as Deserialize does with the stored list, and
        /// notifies so bindings pick up the new instance.
        /// </summary>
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
        /// <summary>
        /// Config_Changeable, CreateDel_without_MKey, DirAccess_without_MKey and MKey_Changeable
        /// map to bits 3, 2, 1 and 0 of the key settings byte, written by
        /// ExecuteChangeKeySettingsCommand and refreshed by ExecuteGetKeySettingsCommand.
        /// </summary>
        public bool? Config_Changeable
        {
            get { return m_Config_Changeable; }
            set
            {
                m_Config_Changeable = value;
                Notify("Config_Changeable");
            }
        }
        /// <summary>
        /// The three crypto flags are set only from the GetKeySettings reply, by the top two bits
        /// of its second byte; no command reads them and they are not serialized.
        /// </summary>
        public bool? Crypto3k3DesSelected
        {
            get { return m_Crypto3k3DesSelected; }
            set
            {
                m_Crypto3k3DesSelected = value;
                Notify("Crypto3k3DesSelected");                
            }
        }

        public bool? Crypto3DesSelected
        {
            get { return m_Crypto3DesSelected; }
            set
            {
                m_Crypto3DesSelected = value;
                Notify("Crypto3DesSelected");
            }
        }

        public bool? CryptoAesSelected
        {
            get { return m_CryptoAesSelected; }
            set
            {
                m_CryptoAesSelected = value;
                Notify("CryptoAesSelected");
            }
        }

        public List<string> NoofKeysOption
        {
            get { return m_NoofKeysOption; }
            set
            {
                m_NoofKeysOption = value;
                Notify("NoofKeysOption");
            }
        }

        /// <summary>
        /// Written back by ExecuteGetKeySettingsCommand as "0x" plus one hex digit, the same form
        /// as the list entries.
        /// </summary>
        public string SelectedNoofKeysOption
        {
            get { return m_SelectedNoofKeysOption; }
            set
            {
                m_SelectedNoofKeysOption = value;
                Notify("SelectedNoofKeysOption");
            }
        }

        public bool? CreateDel_without_MKey
        {
            get { return m_CreateDel_without_MKey; }
            set
            {
                m_CreateDel_without_MKey = value;
                Notify("CreateDel_without_MKey");
            }
        }

        public bool? DirAccess_without_MKey
        {
            get { return m_DirAccess_without_MKey; }
            set
            {
                m_DirAccess_without_MKey = value;
                Notify("DirAccess_without_MKey");
            }
        }

        public bool? MKey_Changeable
        {
            get { return m_MKey_Changeable; }
            set
            {
                m_MKey_Changeable = value;
                Notify("MKey_Changeable");
            }
        }
        /// <summary>
        /// Store choice for the key being replaced; ExecuteChangeKeyCommand takes SelectedKeyOld
        /// when SWKeyStoreOld is true.
        /// </summary>
        public bool? HWKeyStoreOld
        {
            get { return m_HWKeyStoreOld; }
            set
            {
                m_HWKeyStoreOld = value;
                Notify("HWKeyStoreOld");
            }
        }

        public bool? SWKeyStoreOld
        {
            get { return m_SWKeyStoreOld; }
            set
            {
                m_SWKeyStoreOld = value;
                Notify("SWKeyStoreOld");
            }
        }

        /// <summary>SetConfiguration option FormatCardDisable.
        /// </summary>
        public bool? SetConfFormatCardDis
        {
            // Becomes bit 0 (0x01) of the single configuration byte sent with SetConfiguration
            // option 0.
            get { return m_SetConfFormatCardDis; }
            set
            {
                m_SetConfFormatCardDis = value;
                Notify("SetConfFormatCardDis");

            }
        }

        /// <summary>SetConfiguration option RandomIDEnable.
        /// </summary>
        public bool? SetConfRandomIDEn
        {
            // Becomes bit 1 (0x02) of that same configuration byte.
            get { return m_SetConfRandomIDEn; }
            set
            {
                m_SetConfRandomIDEn = value;
                Notify("SetConfRandomIDEn");

            }
        }

        /// <summary>SetConfiguration option UserATS-KeyVer
        /// </summary>
        public bool? KeyVerUserATS
        {
            // No command reads it and it is not serialized; ExecuteRadioButtonCommandSetConf sets
            // it true exactly when the chosen option sends SelectedSetConfKeyATS bytes.
            get { return m_KeyVerUserATS; }
            set
            {
                m_KeyVerUserATS = value;
                Notify("KeyVerUserATS");

            }
        }

        public Dictionary<string, byte> KeyNumbersOld
        {
            get { return m_KeyNumbersOld; }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberOld
        {
            get { return m_SelectedKeyNumberOld; }
            set
            {
                m_SelectedKeyNumberOld = value;
                Notify("SelectedKeyNumberOld");
            }
        }

        public Dictionary<string, byte> KeyVersionContainerOld
        {
            get { return m_KeyVersionContainerOld; }
        }
        /// <summary>
        /// Sent as KeyVersionOld only when the old key comes from the hardware store.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersionOld
        {
            get { return m_SelectedKeyVersionOld; }
            set
            {
                m_SelectedKeyVersionOld = value;
                Notify("SelectedKeyVersionOld");
            }
        }
        /// <summary>
        /// Store choice for the replacement key, paired with SWKeyStoreNew by
        /// ExecuteRadioButtonCommandNew.
        /// </summary>
        public bool? HWKeyStoreNew
        {
            get { return m_HWKeyStoreNew; }
            set
            {
                m_HWKeyStoreNew = value;
                Notify("HWKeyStoreNew");
            }
        }

        public bool? SWKeyStoreNew
        {
            get { return m_SWKeyStoreNew; }
            set
            {
                m_SWKeyStoreNew = value;
                Notify("SWKeyStoreNew");
            }
        }

        public Dictionary<string, byte> KeyNumbersNew
        {
            get { return m_KeyNumbersNew; }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberNew
        {
            get { return m_SelectedKeyNumberNew; }
            set
            {
                m_SelectedKeyNumberNew = value;
                Notify("SelectedKeyNumberNew");
            }
        }

        public Dictionary<string, byte> KeyVersionContainerNew
        {
            get { return m_KeyVersionContainerNew; }
        }
        public KeyValuePair<string, byte> SelectedKeyVersionNew
        {
            get { return m_SelectedKeyVersionNew; }
            set
            {
                m_SelectedKeyVersionNew = value;
                Notify("SelectedKeyVersionNew");
            }
        }

        #region ChangeKey
        /// <summary>
        /// Master switch for ChangeKey diversification: when not true, the five bit flags below and
        /// the selected input are ignored and DivOption becomes 0xFFFF.
        /// </summary>
        public bool? DiversifyAuthenticationChangeKey
        {
            get { return m_DiversifyAuthenticationChangeKey; }
            set
            {
                m_DiversifyAuthenticationChangeKey = value;
                Notify("DiversifyAuthenticationChangeKey");
            }
        }
        /// <summary>
        /// Takes effect only together with card key number 0; then the MasterKeyChange flags choose
        /// the cipher bits ORed into CardKeyNo.
        /// </summary>
        public bool? IsMasterKeyChangeKey
        {
            get { return m_IsMasterKeyChangeKey; }
            set
            {
                m_IsMasterKeyChangeKey = value;
                Notify("IsMasterKeyChangeKey");
            }
        }
        /// <summary>
        /// Adds value 2 to the ChangeKey DivOption when true.
        /// </summary>
        public bool? NewKeyDiversification
        {
            get { return m_NewKeyDiversification; }
            set
            {
                m_NewKeyDiversification = value;
                Notify("NewKeyDiversification");
            }
        }

        /// <summary>
        /// Adds value 4 to the ChangeKey DivOption when true.
        /// </summary>
        public bool? OldKeyDiversified
        {
            get { return m_OldKeyDiversified; }
            set
            {
                m_OldKeyDiversified = value;
                Notify("OldKeyDiversified");
            }
        }
        /// <summary>
        /// Adds value 8 to the ChangeKey DivOption when true.
        /// </summary>
        public bool? NewKeyDiversificationOneRound
        {
            get { return m_NewKeyDiversificationOneRound; }
            set
            {
                m_NewKeyDiversificationOneRound = value;
                Notify("NewKeyDiversificationOneRound");
            }
        }

        /// <summary>
        /// Adds value 16 to the ChangeKey DivOption when true.
        /// </summary>
        public bool? OldKeyDiversifiedOneRound
        {
            get { return m_OldKeyDiversifiedOneRound; }
            set
            {
                m_OldKeyDiversifiedOneRound = value;
                Notify("OldKeyDiversifiedOneRound");
            }
        }

        /// <summary>
        /// Adds value 32 to the ChangeKey DivOption when true.
        /// </summary>
        public bool? DiversificationMethodMFP
        {
            get { return m_DiversificationMethodMFP; }
            set
            {
                m_DiversificationMethodMFP = value;
                Notify("DiversificationMethodMFP");
            }
        }

        public ObservableCollection<string> DivInputListChangeKey
        {
            get { return m_DivInputListChangeKey; }
            set
            {
                m_DivInputListChangeKey = value;
                Notify("DivInputListChangeKey");
            }
        }

        public string SelectedDivInputChangeKey
        {
            get { return m_SelectedDivInputChangeKey; }
            set
            {
                m_SelectedDivInputChangeKey = value;
                Notify("SelectedDivInputChangeKey");
            }
        }

        public ObservableCollection<string> SetConfKeyATS
        {
            get { return m_SetConfKeyATS; }
            set
            {
                m_SetConfKeyATS = value;
                Notify("SetConfKeyATS");
            }
        }

        public string SelectedSetConfKeyATS
        {
            get { return m_SelectedSetConfKeyATS; }
            set
            {
                m_SelectedSetConfKeyATS = value;
                Notify("SelectedSetConfKeyATS");
            }
        }

        #endregion

        /// <summary>
        /// Lazily takes a Clone of the presenter model's shared container on first read and works
        /// on that clone; the observer is attached to the shared container, not the clone, so later
        /// changes there lead to a fresh clone.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolved on every get, even after both the clone and the observer exist.
                var model = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // The as cast yields null if Clone returns another type, in which case the
                    // next get tries to clone again.
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer
                        ;
                }

                if (m_observer == null)
                {
                    // Registers KeyStoreItemChanged for the shared container's KeyStoreChanged
                    // member; the null check keeps a second observer from being attached on later
                    // reads.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // Stores without Notify; KeyStoreItemChanged assigns through this setter and then
            // raises KeyStoreChanged instead.
            set
            {
                m_KeyStoreModel = value;
            }
        }
        /// <summary>
        /// A second, independent clone for the replacement key with its own observer, so the
        /// new-key choice is looked up in a different container instance than the old-key and
        /// authentication choices.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModelNew
        {
            get
            {
                var model = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModelNew == null)
                {
                    m_KeyStoreModelNew = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer1 == null)
                {
                    m_observer1 = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChangedNew);
                }


                return m_KeyStoreModelNew;
            }
            set
            {
                m_KeyStoreModelNew = value;
            }
        }

        /// <summary>
        /// Replaces the clone with a fresh Clone of the shared container, then raises
        /// KeyStoreChanged carrying that clone; the container parameter is not used, the model is
        /// resolved again instead.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var model = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // The delegate is null while nobody is subscribed, so it is checked before invoking.
            if (m_KeyStoreChanged != null)
            {
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Same refresh for KeyStoreModelNew, raising KeyStoreChanged1 with the new clone.
        /// </summary>
        private void KeyStoreItemChangedNew(KeyStoreSwModelContainer container)
        {
            var model = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModelNew = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            if (m_KeyStoreChanged1 != null)
            {
                m_KeyStoreChanged1(this, new KeyStoreChangedEventArgs(m_KeyStoreModelNew));
            }
        }
       
        /// <summary>
        /// Each read passes the current selection, the one restored by Deserialize and the
        /// KeyStoreModel clone to KeyStoreHelpers.GetSelectedKey and keeps the result; reading it
        /// also triggers the lazy clone and observer set-up.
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
                Notify("SelectedKey");
            }
        }
        /// <summary>
        /// Looks the old key up in KeyStoreModel, the same clone SelectedKey uses, together with
        /// the restored m_DeserializedSelectedKeyOld.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyOld
        {
            get
            {
                m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyOld, m_DeserializedSelectedKeyOld, KeyStoreModel);
                return m_SelectedKeyOld;
            }
            set
            {
                m_SelectedKeyOld = value;
                Notify("SelectedKeyOld");
            }
        }
        /// <summary>
        /// Uses KeyStoreModelNew and the restored m_DeserializedSelectedKeyNew, so it never shares
        /// a container with SelectedKeyOld.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyNew
        {
            get
            {
                m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyNew, m_DeserializedSelectedKeyNew, KeyStoreModelNew);
                return m_SelectedKeyNew;
            }
            set
            {
                m_SelectedKeyNew = value;
                Notify("SelectedKeyNew");
            }
        }

        public ObservableCollection<DESFireSecurityData> DesSecurityData
        {
            get { return m_DesSecurityData; }
            set
            {
                m_DesSecurityData = value;
                Notify("MifareData");
            }
        }

        public List<DESFireSecurityData> SelectedDesSecurityData
        {
            get { return m_SelectedDesSecurityData; }
            set
            {
                m_SelectedDesSecurityData = value;
                Notify("SelectedMifareData");
            }

        }

        /// <summary>
        /// ConfByte, DefaultKeyVer and UserATS form one choice set by
        /// ExecuteRadioButtonCommandSetConf; ExecuteSetConfigurationCommand tests them in that
        /// order and sends option 0, 1 or 2.
        /// </summary>
        public bool? ConfByte
        {
            get { return m_ConfByte; }
            set
            {
                m_ConfByte = value;
                Notify("ConfByte");
            }
        }

        public bool? DefaultKeyVer
        {
            get { return m_DefaultKeyVer; }
            set
            {
                m_DefaultKeyVer = value;
                Notify("DefaultKeyVer");
            }
        }

        public bool? UserATS
        {
            get { return m_UserATS; }
            set
            {
                m_UserATS = value;
                Notify("UserATS");
            }
        }

        /// <summary>
        /// Cipher choice for a master key change, set as a triple by
        /// ExecuteRadioButtonCommandIsMasterKey; DES contributes no extra bits to CardKeyNo.
        /// </summary>
        public bool? MasterKeyChangeDES
        {
            get { return m_MasterKeyChangeDES; }
            set
            {
                m_MasterKeyChangeDES = value;
                Notify("MasterKeyChangeDES");
            }
        }

        public bool? MasterKeyChange3K3DES
        {
            get { return m_MasterKeyChange3K3DES; }
            set
            {
                m_MasterKeyChange3K3DES = value;
                Notify("MasterKeyChange3K3DES");
            }
        }

        public bool? MasterKeyChangeAES
        {
            get { return m_MasterKeyChangeAES; }
            set
            {
                m_MasterKeyChangeAES = value;
                Notify("MasterKeyChangeAES");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Passes the page title to BaseModel, resolves the provider and builds each option list
        /// with its first or default selection; the key-store clones are not created here but on
        /// first access.
        /// </summary>
        public SecurityModel(IUnityContainer container)
            :
            base("Security Commands", container)
        {
            // save local reference to the container and provider...
            m_container = container;
            // Named registration, resolved once, so the provider is fixed for the lifetime of this
            // instance.
            m_provider = m_container.Resolve<IProvider>("Provider");

            //-------Select Sector           	       
            m_SecurityKeyList = new List<string>();

            // The byte loop up to 13 yields 14 labels, each "0x" plus one uppercase hex digit, for
            // example 10 becomes "0xA".
            for (byte i = 0; i <= 13; i++)
            {
                String hexString = String.Format("0x{0:X1}", i);

                m_SecurityKeyList.Add(hexString);
            }
            m_SelectedSecurityKey = m_SecurityKeyList.First();

            //------ Select Key Number Auth
            m_KeyNumbers = new Dictionary<string, byte>();
            // Two-digit labels so "0A" and "7F" sort and display uniformly; the byte counter stops
            // at 127 without reaching its wrap point.
            for (byte i = 0; i <= 127; i++)
            {
                String hexString = String.Format("{0:X2}", i);

                m_KeyNumbers.Add(hexString, i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            //------ Select Key Version   
            m_KeyVersionContainer = new Dictionary<string, byte>();
            // An int counter is needed because a byte counter tested against <= 255 would wrap
            // from 255 to 0 and never end; the cast to byte is in range for 0 to 255.
            for (int i = 0; i <= 255; i++)
            {
                String hexString = String.Format("{0:X2}", i);
                m_KeyVersionContainer.Add(hexString, (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();

            // Two fixed 32-digit hex candidates, the first preselected.
            m_DivInputList = new ObservableCollection<string>
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
            };
            m_SelectedDivInput = m_DivInputList.First();
            m_DesSecurityData = new ObservableCollection<DESFireSecurityData>();

            // Fourteen rows labelled like the card key list, each showing "???" until a version is
            // read into it.
            for (byte i = 0; i <= 13; i++)
            {
                String block = String.Format("0x{0:X1}", i);
                m_DesSecurityData.Add(new DESFireSecurityData(block, "???"));
            }
            // The selection list starts with exactly one row, so index 0 exists for
            // ExecuteGetKeyVerCommand before the user selects anything.
            m_SelectedDesSecurityData = new List<DESFireSecurityData>()
            {
                m_DesSecurityData.First()
            };

            //select key access option
            m_KeyAccessOptions = new List<string>();
            // Sixteen one-digit labels "0" to "F"; the default "E" is assigned directly and
            // becomes 0xE0 in the upper nibble of the key settings byte.
            for (byte i = 0; i <= 15; i++)
            {
                String hexString = String.Format("{0:X1}", i);
                m_KeyAccessOptions.Add(hexString);
            }
            m_SelectedKeyAccessOption = "E"; //Default value

            //Select Keyto change
            m_ChangeKeyList = new List<string>();

            // Same 14 labels as the authentication key list, built as a separate list so the two
            // selections stay independent.
            for (byte i = 0; i <= 13; i++)
            {
                String hexString = String.Format("0x{0:X1}", i);

                m_ChangeKeyList.Add(hexString);
            }
            m_SelectedChangeKey = m_ChangeKeyList.First();


            //------ Select Key Number Old
            m_KeyNumbersOld = new Dictionary<string, byte>();
            // Old and New number and version dictionaries are built exactly like KeyNumbers and
            // KeyVersionContainer, each with its first entry selected.
            for (byte i = 0; i <= 127; i++)
            {
                String hexString = String.Format("{0:X2}", i);

                m_KeyNumbersOld.Add(hexString, i);
            }
            m_SelectedKeyNumberOld = m_KeyNumbersOld.First();
            //------ Select Key Version Old
            m_KeyVersionContainerOld = new Dictionary<string, byte>();
            // int counter here too, for the same wrap reason as the authentication versions.
            for (int i = 0; i <= 255; i++)
            {
                String hexString = String.Format("{0:X2}", i);
                m_KeyVersionContainerOld.Add(hexString, (byte)i);
            }
            m_SelectedKeyVersionOld = m_KeyVersionContainerOld.First();

            //------ Select Key Number New
            m_KeyNumbersNew = new Dictionary<string, byte>();
            for (byte i = 0; i <= 127; i++)
            {
                String hexString = String.Format("{0:X2}", i);

                m_KeyNumbersNew.Add(hexString, i);
            }
            m_SelectedKeyNumberNew = m_KeyNumbersNew.First();
            //------ Select Key Version New   
            m_KeyVersionContainerNew = new Dictionary<string, byte>();
            for (int i = 0; i <= 255; i++)
            {
                String hexString = String.Format("{0:X2}", i);
                m_KeyVersionContainerNew.Add(hexString, (byte)i);
            }
            m_SelectedKeyVersionNew = m_KeyVersionContainerNew.First();

            // Separate instance with the same two candidates, so edits to one diversification list
            // do not show in the other.
            m_DivInputListChangeKey = new ObservableCollection<string>
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
            };
            m_SelectedDivInputChangeKey = m_DivInputListChangeKey.First();

            // Candidates for the SetConfiguration payload, first one preselected.
            m_SetConfKeyATS = new ObservableCollection<string>
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
            };
            m_SelectedSetConfKeyATS = m_SetConfKeyATS.First();

            // Labels match the form ExecuteGetKeySettingsCommand writes back, "0x" plus one hex
            // digit.
            m_NoofKeysOption = new List<string>();
            for (byte i = 0; i <= 13; i++)
            {
                String hexString = String.Format("0x{0:X1}", i);

                m_NoofKeysOption.Add(hexString);
            }
            m_SelectedNoofKeysOption = m_NoofKeysOption.First();

        }
        #endregion 

        #region Serialization
        /// <summary>
        /// Writes the selections as a fixed sequence of formatter calls; Deserialize reads them
        /// back in the same order and with the same types, so any insertion, removal or reordering
        /// must be made in both methods or later values land in the wrong properties.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // KeyValuePair values are written whole, label and byte together.
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);
                formatter.Serialize(stream, HWKeyStore);
                formatter.Serialize(stream, SWKeyStore);
                // Reading SelectedKey here runs GetSelectedKey and, on first use, the lazy
                // KeyStoreModel clone before the key object is written.
                formatter.Serialize(stream, SelectedKey);
                // A null selection is replaced by the list's last entry, so a string rather than
                // null is written for this and the other ?? fallbacks.
                formatter.Serialize(stream, SelectedSecurityKey ?? SecurityKeyList.Last());
                // The whole candidate list is written, and Deserialize replaces DivInputList with
                // it, so entries beyond the two defaults persist.
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput ?? DivInputList.Last());
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, DiversifyModeDESFire);
                formatter.Serialize(stream, DiversifyModeMifarePlus);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesHalf);
                formatter.Serialize(stream, DiversifyModeDESFire2K3DesFull);
                formatter.Serialize(stream, Config_Changeable);
                formatter.Serialize(stream, CreateDel_without_MKey);
                formatter.Serialize(stream, DirAccess_without_MKey);
                formatter.Serialize(stream, MKey_Changeable);
                formatter.Serialize(stream, SelectedKeyAccessOption ?? KeyAccessOptions.Last());
                formatter.Serialize(stream, SelectedChangeKey ?? ChangeKeyList.Last());
                formatter.Serialize(stream, SelectedKeyNumberNew);
                formatter.Serialize(stream, SelectedKeyVersionNew);
                formatter.Serialize(stream, HWKeyStoreNew);
                formatter.Serialize(stream, SWKeyStoreNew);
                // SelectedKeyNew reads from KeyStoreModelNew, so this may also create the second
                // clone and observer.
                formatter.Serialize(stream, SelectedKeyNew);
                formatter.Serialize(stream, SelectedKeyNumberOld);
                formatter.Serialize(stream, SelectedKeyVersionOld);
                formatter.Serialize(stream, HWKeyStoreOld);
                formatter.Serialize(stream, SWKeyStoreOld);
                formatter.Serialize(stream, SelectedKeyOld);
                formatter.Serialize(stream, MasterKeyChangeDES);
                formatter.Serialize(stream, MasterKeyChange3K3DES);
                formatter.Serialize(stream, MasterKeyChangeAES);
                formatter.Serialize(stream, IsMasterKeyChangeKey);
                formatter.Serialize(stream, DiversifyAuthenticationChangeKey);
                formatter.Serialize(stream, NewKeyDiversification);
                formatter.Serialize(stream, OldKeyDiversified);
                formatter.Serialize(stream, NewKeyDiversificationOneRound);
                formatter.Serialize(stream, OldKeyDiversifiedOneRound);
                formatter.Serialize(stream, DiversificationMethodMFP);
                formatter.Serialize(stream, DivInputListChangeKey);
                formatter.Serialize(stream, SelectedDivInputChangeKey ?? DivInputListChangeKey.Last());
                formatter.Serialize(stream, SetConfKeyATS);
                formatter.Serialize(stream, SelectedSetConfKeyATS ?? SetConfKeyATS.Last());
                formatter.Serialize(stream, SetConfFormatCardDis);
                formatter.Serialize(stream, SetConfRandomIDEn);
                formatter.Serialize(stream, ConfByte);
                formatter.Serialize(stream, DefaultKeyVer);
                formatter.Serialize(stream, UserATS);
            }
            catch (Exception)
            {
                // Rethrows unchanged with its stack trace; values written before the failure stay
                // in the stream as a partial sequence.
                throw;
            }
        }

        /// <summary>
        /// Reads through the property setters so each value raises Notify; the three software keys
        /// go into the m_Deserialized fields and are resolved later by the matching Selected
        /// getters.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                HWKeyStore = (bool?)formatter.Deserialize(stream);
                SWKeyStore = (bool?)formatter.Deserialize(stream);
                // Not assigned to SelectedKey; the getter combines it with the current
                // KeyStoreModel through GetSelectedKey.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                SelectedSecurityKey = (string)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                // Restored before DiversifyModeDESFire: if it is false its setter clears the mode,
                // and the next line then restores the stored mode, so the saved value wins.
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire = (bool?)formatter.Deserialize(stream);
                DiversifyModeMifarePlus = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesHalf = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesFull = (bool?)formatter.Deserialize(stream);
                Config_Changeable = (bool?)formatter.Deserialize(stream);
                CreateDel_without_MKey = (bool?)formatter.Deserialize(stream);
                DirAccess_without_MKey = (bool?)formatter.Deserialize(stream);
                MKey_Changeable = (bool?)formatter.Deserialize(stream);
                SelectedKeyAccessOption = (string)formatter.Deserialize(stream);
                SelectedChangeKey = (string)formatter.Deserialize(stream);
                SelectedKeyNumberNew = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersionNew = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                HWKeyStoreNew = (bool?)formatter.Deserialize(stream);
                SWKeyStoreNew = (bool?)formatter.Deserialize(stream);
                m_DeserializedSelectedKeyNew = (IKeyStoreSWModel)formatter.Deserialize(stream);
                SelectedKeyNumberOld = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersionOld = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                HWKeyStoreOld = (bool?)formatter.Deserialize(stream);
                SWKeyStoreOld = (bool?)formatter.Deserialize(stream);
                m_DeserializedSelectedKeyOld = (IKeyStoreSWModel)formatter.Deserialize(stream);
                MasterKeyChangeDES = (bool?)formatter.Deserialize(stream);
                MasterKeyChange3K3DES = (bool?)formatter.Deserialize(stream);
                MasterKeyChangeAES = (bool?)formatter.Deserialize(stream);
                IsMasterKeyChangeKey = (bool?)formatter.Deserialize(stream);
                DiversifyAuthenticationChangeKey = (bool?)formatter.Deserialize(stream);
                NewKeyDiversification = (bool?)formatter.Deserialize(stream);
                OldKeyDiversified = (bool?)formatter.Deserialize(stream);
                NewKeyDiversificationOneRound = (bool?)formatter.Deserialize(stream);
                OldKeyDiversifiedOneRound = (bool?)formatter.Deserialize(stream);
                DiversificationMethodMFP = (bool?)formatter.Deserialize(stream);
                DivInputListChangeKey = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInputChangeKey = (string)formatter.Deserialize(stream);
                SetConfKeyATS = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSetConfKeyATS = (string)formatter.Deserialize(stream);
                SetConfFormatCardDis = (bool?)formatter.Deserialize(stream);
                SetConfRandomIDEn = (bool?)formatter.Deserialize(stream);
                ConfByte = (bool?)formatter.Deserialize(stream);
                DefaultKeyVer = (bool?)formatter.Deserialize(stream);
                UserATS = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrown; properties assigned before the failure keep their newly read values.
                throw;
            }
        }
        #endregion 

        #region RaidoButtonCommands
        /// <summary>
        /// The command which Set the R/W option either HW-key or SW-key
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        /// <summary>
        /// Created on first access and cached in the backing field, so bindings get the same
        /// command instance each time; the same pattern holds for every command below.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ??
                  (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        /// <summary>
        /// The command which sets the diversification mode either DESFire or Plus
        /// </summary>
        private RelayCommand m_DiversifyModDESPLUSRadioButton;
        /// <summary>
        /// Argument "DES" or "PLUS" is expected, see ExecuteModDESPLUSRadioButton.
        /// </summary>
        public ICommand DiversifyModDESPLUSRadioButton
        {
            get
            {
                return m_DiversifyModDESPLUSRadioButton ??
                    (m_DiversifyModDESPLUSRadioButton = new RelayCommand(ExecuteModDESPLUSRadioButton));
            }
        }
        /// <summary>
        /// The command which sets the 2K3DES diversification either half or full key
        /// </summary>
        private RelayCommand m_DiversifyModDES2K3HalfFullRadioButton;
        /// <summary>
        /// Argument "HALF" or "FULL" is expected, see ExecuteModDES2K3HalfFullRadioButton.
        /// </summary>
        public ICommand DiversifyModDES2K3HalfFullRadioButton
        {
            get
            {
                return m_DiversifyModDES2K3HalfFullRadioButton ??
                    (m_DiversifyModDES2K3HalfFullRadioButton = new RelayCommand(ExecuteModDES2K3HalfFullRadioButton));
            }
        }
        /// <summary>
        /// The command which Set the R/W option either HW-key or SW-key
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandOld;
        public ICommand ChangeRadioButtonSelectionCommandOld
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommandOld ??
                  (m_ChangeRadioButtonSelectionCommandOld = new RelayCommand(ExecuteRadioButtonCommandOld));
            }
        }
        /// <summary>
        /// The command which Set the R/W option either HW-key or SW-key
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandNew;
        public ICommand ChangeRadioButtonSelectionCommandNew
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommandNew ??
                  (m_ChangeRadioButtonSelectionCommandNew = new RelayCommand(ExecuteRadioButtonCommandNew));
            }
        }

        /// <summary>
        /// The command which selects the SetConfiguration option
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandSetConf;
        /// <summary>
        /// Argument "CONF_BYTE", "DEFAULTKEY_VER" or "USER_ATS" is expected.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommandSetConf
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommandSetConf ??
                  (m_ChangeRadioButtonSelectionCommandSetConf = new RelayCommand(ExecuteRadioButtonCommandSetConf));
            }
        }

        /// <summary>
        /// The command which selects the cipher of the master key to change
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionIsMasterKey;
        /// <summary>
        /// Argument "DES", "3K3DES" or "AES" is expected.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionIsMasterKey
        {
            get
            {
                return m_ChangeRadioButtonSelectionIsMasterKey ??
                  (m_ChangeRadioButtonSelectionIsMasterKey = new RelayCommand(ExecuteRadioButtonCommandIsMasterKey));
            }
        }
        #endregion

        #region NotifyProperty Implementation
        /// <summary>
        /// Override with no body; nothing runs when the base model's Execute is invoked, the page
        /// works only through its commands.
        /// </summary>
        public override void Execute()
        {
        }
        #endregion

        /// <summary>
        /// Queued with BeginInvoke, so the flags change after the command returns. "HW_KEY", any
        /// unknown string or null selects the hardware store, "SW_KEY" the software store; a
        /// non-string argument makes the cast throw inside the queued delegate.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
                {
                    switch ((string)arg)
                    {
                        case "HW_KEY":
                            HWKeyStore = true;
                            SWKeyStore = false;
                            break;
                        case "SW_KEY":
                            HWKeyStore = false;
                            SWKeyStore = true;
                            break;
                        default:
                            HWKeyStore = true;
                            SWKeyStore = false;
                            break;

                    }

                });
        }

        /// <summary>
        /// Unknown or null arguments fall to DES mode, although the field initializers start in
        /// PLUS mode.
        /// </summary>
        private void ExecuteModDESPLUSRadioButton(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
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
        /// Unknown or null arguments fall to HALF, while the field initializers start with FULL.
        /// </summary>
        private void ExecuteModDES2K3HalfFullRadioButton(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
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

        /// <summary>
        /// Same mapping as ExecuteRadioButtonCommand, applied to the store pair for the key being
        /// replaced.
        /// </summary>
        private void ExecuteRadioButtonCommandOld(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
                {
                    switch ((string)arg)
                    {
                        case "HW_KEY":
                            HWKeyStoreOld = true;
                            SWKeyStoreOld = false;
                            break;
                        case "SW_KEY":
                            HWKeyStoreOld = false;
                            SWKeyStoreOld = true;
                            break;
                        default:
                            HWKeyStoreOld = true;
                            SWKeyStoreOld = false;
                            break;

                    }

                });
        }
        /// <summary>
        /// Same mapping again, for the store pair of the replacement key.
        /// </summary>
        private void ExecuteRadioButtonCommandNew(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
                {
                    switch ((string)arg)
                    {
                        case "HW_KEY":
                            HWKeyStoreNew = true;
                            SWKeyStoreNew = false;
                            break;
                        case "SW_KEY":
                            HWKeyStoreNew = false;
                            SWKeyStoreNew = true;
                            break;
                        default:
                            HWKeyStoreNew = true;
                            SWKeyStoreNew = false;
                            break;

                    }

                });
        }

        /// <summary>
        /// Each case sets all four flags, so exactly one of ConfByte, DefaultKeyVer and UserATS
        /// ends true; unknown or null arguments give the CONF_BYTE state.
        /// </summary>
        private void ExecuteRadioButtonCommandSetConf(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
                {
                    switch ((string)arg)
                    {
                        case "CONF_BYTE":
                            ConfByte = true;
                            DefaultKeyVer = false;
                            UserATS = false;
                            KeyVerUserATS = false;
                            break;
                        case "DEFAULTKEY_VER":
                            ConfByte = false;
                            DefaultKeyVer = true;
                            UserATS = false;
                            KeyVerUserATS = true;
                            break;
                        case "USER_ATS":
                            ConfByte = false;
                            DefaultKeyVer = false;
                            UserATS = true;
                            KeyVerUserATS = true;
                            break;
                        default:
                            ConfByte = true;
                            DefaultKeyVer = false;
                            UserATS = false;
                            KeyVerUserATS = false;
                            break;

                    }

                });
        }

        private void ExecuteRadioButtonCommandIsMasterKey(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
                {
                    // Each case sets all three flags, so exactly one cipher is chosen; unknown or
                    // null arguments give DES.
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

                });
        }

        #region Authenticate Native command
        private RelayCommand m_Cmd_AuthNativeCommand;
        /// <summary>
        /// Bound with CanExecuteCommand, so its enabled state follows the provider; all card
        /// commands below share that check.
        /// </summary>
        public ICommand Cmd_DESAuthNativeCommand
        {
            get
            {
                return m_Cmd_AuthNativeCommand ??
                    (m_Cmd_AuthNativeCommand =
                        new RelayCommand(ExecuteAuthNativeCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region Authenticate ISO command
        private RelayCommand m_Cmd_AuthISOCommand;
        public ICommand Cmd_DESAuthISOCommand
        {
            get
            {
                return m_Cmd_AuthISOCommand ??
                    (m_Cmd_AuthISOCommand =
                        new RelayCommand(ExecuteAuthISOCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region Authenticate AES command
        private RelayCommand m_Cmd_AuthAESCommand;
        public ICommand Cmd_DESAuthAESCommand
        {
            get
            {
                return m_Cmd_AuthAESCommand ??
                    (m_Cmd_AuthAESCommand =
                        new RelayCommand(ExecuteAuthAESCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region GetKeyVerCommand
        private RelayCommand m_Cmd_GetKeyVerCommand;
        public ICommand Cmd_DESGetKeyVerCommand
        {
            get
            {
                return m_Cmd_GetKeyVerCommand ??
                    (m_Cmd_GetKeyVerCommand =
                        new RelayCommand(ExecuteGetKeyVerCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region ChangeKeySettingsCommand
        private RelayCommand m_Cmd_ChangeKeySettingsCommand;
        public ICommand Cmd_DESChangeKeySettingsCommand
        {
            get
            {
                return m_Cmd_ChangeKeySettingsCommand ??
                    (m_Cmd_ChangeKeySettingsCommand =
                        new RelayCommand(ExecuteChangeKeySettingsCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region GetKeySettingsCommand
        private RelayCommand m_Cmd_GetKeySettingsCommand;
        public ICommand Cmd_DESGetKeySettingsCommand
        {
            get
            {
                return m_Cmd_GetKeySettingsCommand ??
                    (m_Cmd_GetKeySettingsCommand =
                        new RelayCommand(ExecuteGetKeySettingsCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region ChangeKeyCommand
        private RelayCommand m_Cmd_ChangeKeyCommand;
        public ICommand Cmd_DESChangeKeyCommand
        {
            get
            {
                return m_Cmd_ChangeKeyCommand ??
                    (m_Cmd_ChangeKeyCommand =
                        new RelayCommand(ExecuteChangeKeyCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region SetConfigurationCommand
        private RelayCommand m_Cmd_SetConfigurationCommand;
        public ICommand Cmd_DESSetConfigurationCommand
        {
            get
            {
                return m_Cmd_SetConfigurationCommand ??
                    (m_Cmd_SetConfigurationCommand =
                        new RelayCommand(ExecuteSetConfigurationCommand, CanExecuteCommand));
            }
        }
        #endregion

        #region Check Key Execution status
        /// <summary>
        /// Delegates entirely to m_provider.CanExecuteDESFireCommand and ignores arg; the
        /// radio-button commands are created without any such check.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }
        #endregion

        #region AuthenticateNativeCommand
        /// <summary>
        /// Builds the authentication arguments inside the queued delegate: hardware defaults first,
        /// software-store overrides next, then the diversification option, and sends them as
        /// "AuthenticateNative".
        /// </summary>
        private void ExecuteAuthNativeCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
              (ThreadStart)delegate
              {
                  DesData data = new DesData();

                  // 0xFFFF is the value sent when diversification is off or no mode matches.
                  UInt16 divOption = 0xFFFF;
                  // The card key number comes from the "0x" label in SelectedSecurityKey, while
                  // keyNo and keyVersion start from the hardware-store selections.
                  byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                  byte keyNo = SelectedKeyNumber.Value;
                  byte keyVersion = SelectedKeyVersion.Value;
                  byte[] SWKey = null;
                  byte[] DivInput = null;
                  string keyType = "DES";

                  // Only a true value selects the software store; null counts as hardware. Key
                  // number, key bytes, key type and version then all come from SelectedKey, each
                  // read refreshing it through GetSelectedKey.
                  if (SWKeyStore == true)
                  {
                      keyNo = SelectedKey.KeyNr;
                      // Clone hands the provider its own copy of the key bytes rather than the
                      // array held by the key-store model.
                      SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                      keyType = SelectedKey.KeyType;
                      keyVersion = SelectedKey.SelectedKeyVersion;
                  }

                  // If DiversifyModeDESFire is true but neither half nor full is set, divOption
                  // stays 0xFFFF while DivInput is still filled.
                  if (DiversifyAuthentication == true)
                  {
                      // Example: diversification on, DiversifyModeDESFire true and half true give
                      // DivOption 0x8000 with DivInput parsed from SelectedDivInput; with full
                      // instead it is 0x0000.
                      if (DiversifyModeDESFire == true)
                      {
                          if (DiversifyModeDESFire2K3DesHalf == true)
                          { //0x8000 for half key
                              divOption = 0x8000;
                          }
                          else if (DiversifyModeDESFire2K3DesFull == true)
                          { //0x0000 for full key
                              divOption = 0x0000;
                          }

                          DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                      }
                      else if (DiversifyModeMifarePlus == true)
                      {
                          // PLUS mode is reached only when DiversifyModeDESFire is not true, and
                          // sends DivOption 1 with the same input.
                          divOption = 1;
                          DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                      }
                  }
                  else
                  {
                      // Diversification off: the defaults are reassigned explicitly, even for any
                      // earlier values.
                      divOption = 0xFFFF;
                      DivInput = null;
                  }

                  // Each entry pairs a value with the Type it is meant to carry; SWKeyStore is a
                  // bool? listed as typeof(bool), and a null flag boxes to null.
                  data.ArgumentMap.Add("DivOption", new List<object>() { divOption, typeof(UInt16) });
                  data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                  data.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                  data.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                  data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVersion, typeof(byte) });
                  data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                  data.ArgumentMap.Add("DivInput", new List<object>() { DivInput, typeof(byte[]) });
                  data.ArgumentMap.Add("KeyType", new List<object>() { keyType, typeof(string) });
                  // The returned DesData is not inspected by this handler.
                  m_provider.ExecuteDESFireCommand("AuthenticateNative", data);
              });
        }
        #endregion

        #region AuthenticateISOCommand
        /// <summary>
        /// Same argument building as ExecuteAuthNativeCommand, including the half/full mapping,
        /// sent as "AuthenticateISO".
        /// </summary>
        private void ExecuteAuthISOCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
              (ThreadStart)delegate
              {
                  DesData data = new DesData();

                  UInt16 divOption = 0xFFFF;
                  byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                  byte keyNo = SelectedKeyNumber.Value;
                  byte keyVersion = SelectedKeyVersion.Value;
                  byte[] SWKey = null;
                  byte[] DivInput = null;
                  string keyType = "DES";

                  if (SWKeyStore == true)
                  {
                      keyNo = SelectedKey.KeyNr;
                      SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                      keyType = SelectedKey.KeyType;
                      keyVersion = SelectedKey.SelectedKeyVersion;
                  }

                  if (DiversifyAuthentication == true)
                  {
                      if (DiversifyModeDESFire == true)
                      {
                          if (DiversifyModeDESFire2K3DesHalf == true)
                          { //0x8000 for half key
                              divOption = 0x8000;
                          }
                          else if (DiversifyModeDESFire2K3DesFull == true)
                          { //0x0000 for full key
                              divOption = 0x0000;
                          }

                          DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                      }
                      else if (DiversifyModeMifarePlus == true)
                      {
                          divOption = 1;
                          DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                      }
                  }
                  else
                  {
                      divOption = 0xFFFF;
                      DivInput = null;
                  }

                  data.ArgumentMap.Add("DivOption", new List<object>() { divOption, typeof(UInt16) });
                  data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                  data.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                  data.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                  data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVersion, typeof(byte) });
                  data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                  data.ArgumentMap.Add("DivInput", new List<object>() { DivInput, typeof(byte[]) });
                  data.ArgumentMap.Add("KeyType", new List<object>() { keyType, typeof(string) });
                  m_provider.ExecuteDESFireCommand("AuthenticateISO", data);
              });
        }
        #endregion

        #region AuthenticateAESCommand
        /// <summary>
        /// Differs from the native and ISO handlers only in diversification: DiversifyModeDESFire
        /// always yields DivOption 0, whatever the half/full flags say.
        /// </summary>
        private void ExecuteAuthAESCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (ThreadStart)delegate
                {
                    DesData data = new DesData();

                    UInt16 divOption = 0xFFFF;
                    byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.Hex);
                    byte keyNo = SelectedKeyNumber.Value;
                    byte keyVersion = SelectedKeyVersion.Value;
                    byte[] SWKey = null;
                    byte[] DivInput = null;
                    string keyType = "DES";

                    if (SWKeyStore == true)
                    {
                        keyNo = SelectedKey.KeyNr;
                        SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                        keyType = SelectedKey.KeyType;
                        keyVersion = SelectedKey.SelectedKeyVersion;
                    }

                    if (DiversifyAuthentication == true)
                    {
                        if (DiversifyModeDESFire == true)
                        {
                            divOption = 0;
                            DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                        }
                        else if (DiversifyModeMifarePlus == true)
                        {
                            divOption = 1;
                            DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);
                        }
                    }
                    else
                    {
                        divOption = 0xFFFF;
                        DivInput = null;
                    }

                    data.ArgumentMap.Add("DivOption", new List<object>() { divOption, typeof(UInt16) });
                    data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                    data.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                    data.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                    data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVersion, typeof(byte) });
                    data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                    data.ArgumentMap.Add("DivInput", new List<object>() { DivInput, typeof(byte[]) });
                    data.ArgumentMap.Add("KeyType", new List<object>() { keyType, typeof(string) });
                    m_provider.ExecuteDESFireCommand("AuthenticateAES", data);
                });

        }
        #endregion

        #region GetKeyVerCommand 
        /// <summary>
        /// Parses the Block label of the first selected row as the key number, sends "GetKeyVer"
        /// and shows the result in that same row.
        /// </summary>
        private void ExecuteGetKeyVerCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             (ThreadStart)delegate
             {
                 DesData data = new DesData();

                 byte keyNumber = HexStringConverter.StringToByte(SelectedDesSecurityData[0].Block, MaskType.Hex);

                 data.ArgumentMap.Add("KeyNo", new List<object>() { keyNumber, typeof(byte) });
                 DesData returnVal = m_provider.ExecuteDESFireCommand("GetKeyVer", data);

                 // Status 0 is treated as success: the first element under "Value" is cloned and
                 // written as a hex string into the row; any other status leaves the row's text
                 // unchanged.
                 if (returnVal.Status == 0)
                 {
                     byte[] val = returnVal.ArgumentMap["Value"][0] as byte[];
                     byte[] byteArrayVal = (byte[])val.Clone();

                     SelectedDesSecurityData[0].Value = HexStringConverter.ByteArrayToString2(byteArrayVal, MaskType.Hex);
                 }
             });
        }
        #endregion

        #region ChangeKeySettingsCommand
        /// <summary>
        /// Packs the access option and the four checkbox flags into one key settings byte and sends
        /// it as "SetKeySettings"; the reply is not read.
        /// </summary>
        private void ExecuteChangeKeySettingsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             (ThreadStart)delegate
             {
                 DesData data = new DesData();

                 // The access option digit is shifted into the upper nibble, so "E" gives 0xE0.
                 byte keySettings = (byte)(HexStringConverter.StringToByte(SelectedKeyAccessOption, MaskType.Hex) << 4);
                 byte configChangeable = (Config_Changeable == true ? (byte)1 : (byte)0);
                 byte createDelWithoutMKey = (CreateDel_without_MKey == true ? (byte)1 : (byte)0);
                 byte dirAccessWithoutMKey = (DirAccess_without_MKey == true ? (byte)1 : (byte)0);
                 byte mKeyChangeable = (MKey_Changeable == true ? (byte)1 : (byte)0);

                 // Low nibble: bit 0 MKey_Changeable, bit 1 DirAccess_without_MKey, bit 2
                 // CreateDel_without_MKey, bit 3 Config_Changeable. Example: "E" with
                 // MKey_Changeable and Config_Changeable true gives 0xE0 | 0x01 | 0x08 = 0xE9.
                 keySettings |= mKeyChangeable;
                 keySettings = (byte)(keySettings | dirAccessWithoutMKey << 1);
                 keySettings = (byte)(keySettings | createDelWithoutMKey << 2);
                 keySettings = (byte)(keySettings | configChangeable << 3);

                 data.ArgumentMap.Add("KeySettings", new List<object>() { keySettings, typeof(byte) });
                 m_provider.ExecuteDESFireCommand("SetKeySettings", data);
             });
        }
        #endregion

        #region GetKeySettingsCommand
        /// <summary>
        /// Decodes the reply into the same properties ExecuteChangeKeySettingsCommand encodes, so
        /// reading and then writing sends back the same settings byte.
        /// </summary>
        private void ExecuteGetKeySettingsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             (ThreadStart)delegate
             {
                 DesData data = new DesData();
                 DesData returnval = m_provider.ExecuteDESFireCommand("GetKeySettings", data);

                 // On a non-zero status no property changes.
                 if (returnval.Status == 0)
                 {
                     // At least two bytes are read under "GetKeySets": byte 0 is the settings
                     // byte, byte 1 holds the crypto and key-count fields.
                     byte[] byteArrayVal1 = (returnval.ArgumentMap["GetKeySets"][0] as byte[]).Clone() as byte[];
                     byte[] byteArrayVal = byteArrayVal1;

                     // Example: byte 0 = 0xE9 sets MKey_Changeable and Config_Changeable true,
                     // DirAccess_without_MKey and CreateDel_without_MKey false, and later
                     // SelectedKeyAccessOption to "E".
                     if ((byteArrayVal[0] & 0x01) == 0)
                     {
                         MKey_Changeable = false;
                     }
                     else
                     {
                         MKey_Changeable = true;
                     }
                     if ((byteArrayVal[0] & 0x02) == 0)
                     {
                         DirAccess_without_MKey = false;
                     }
                     else
                     {
                         DirAccess_without_MKey = true;
                     }
                     if ((byteArrayVal[0] & 0x04) == 0)
                     {
                         CreateDel_without_MKey = false;
                     }
                     else
                     {
                         CreateDel_without_MKey = true;
                     }
                     if ((byteArrayVal[0] & 0x08) == 0)
                     {
                         Config_Changeable = false;
                     }
                     else
                     {
                         Config_Changeable = true;
                     }
                     // upper 2 bits indicate crypto being used
                     // lower 6 bits are number of keys
                     switch ((byteArrayVal[1] & 0xC0) >> 6)
                     {
                         case 0:
                             Crypto3DesSelected = true;
                             Crypto3k3DesSelected = false;
                             CryptoAesSelected = false;
                             break;
                         case 1:
                             Crypto3DesSelected = false;
                             Crypto3k3DesSelected = true;
                             CryptoAesSelected = false;
                             break;
                         case 2:
                             Crypto3DesSelected = false;
                             Crypto3k3DesSelected = false;
                             CryptoAesSelected = true;
                             break;
                     }

                     // The low six bits give the key count, so 0x8A yields 0x0A, written as "0xA".
                     SelectedNoofKeysOption = string.Format("0x{0:X1}", (byte)(byteArrayVal[1] & (byte)0x3F));

                     // Upper nibble of byte 0 back to one hex digit, the reverse of the shift in
                     // ExecuteChangeKeySettingsCommand.
                     byte accessOption = (byte)(byteArrayVal[0] >> 4);
                     SelectedKeyAccessOption = string.Format("{0:X1}", accessOption);
                 }
             });
        }
        #endregion

        #region ChangeKeyCommand
        /// <summary>
        /// Builds the ChangeKey arguments: the card key number with optional cipher bits, old and
        /// new key sources chosen independently, and a DivOption assembled from bit flags, then
        /// sends them as "ChangeKey".
        /// </summary>
        private void ExecuteChangeKeyCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             (ThreadStart)delegate
             {
                 DesData data = new DesData();

                 UInt16 divOption = 0xFFFF;
                 // Parsed from the change-key label, not from SelectedSecurityKey.
                 byte cardKeyNo = HexStringConverter.StringToByte(SelectedChangeKey, MaskType.Hex);
                 byte keyNoOld = SelectedKeyNumberOld.Value;
                 byte keyVersionOld = SelectedKeyVersionOld.Value;
                 byte keyNoNew = SelectedKeyNumberNew.Value;
                 byte keyVersionNew = SelectedKeyVersionNew.Value;
                 byte[] divInput = null;
                 byte[] SWKeyOld = null;
                 byte[] SWKeyNew = null;
                 string keyTypeOld = "DES";
                 string keyTypeNew = "DES";


                 // Cipher bits apply only to key 0 with IsMasterKeyChangeKey true: DES leaves
                 // 0x00, 3K3DES gives 0x40, AES gives 0x80. The & 0x3F keeps the key number bits
                 // and clears the top two before OR-ing.
                 if (IsMasterKeyChangeKey == true && cardKeyNo == 0)
                 {
                     if (MasterKeyChangeDES == true)
                     {
                         cardKeyNo = (byte)(cardKeyNo & 0x3F); //Both cipher type are 0
                     }
                     else if (MasterKeyChange3K3DES == true)
                     {
                         cardKeyNo = (byte)(cardKeyNo & 0x3F);
                         cardKeyNo = (byte)(cardKeyNo | 0x40);
                     }
                     else if (MasterKeyChangeAES == true)
                     {
                         cardKeyNo = (byte)(cardKeyNo & 0x3F);
                         cardKeyNo = (byte)(cardKeyNo | 0x80);
                     }
                 }

                 // Old key from the software store: number, bytes, type and version all come from
                 // SelectedKeyOld, looked up in KeyStoreModel.
                 if (SWKeyStoreOld == true)
                 {
                     keyNoOld = SelectedKeyOld.KeyNr;
                     SWKeyOld = SelectedKeyOld.SelectedKey.Clone() as byte[];
                     keyTypeOld = SelectedKeyOld.KeyType;
                     keyVersionOld = SelectedKeyOld.SelectedKeyVersion;
                 }

                 // New key from the software store, looked up in KeyStoreModelNew through
                 // SelectedKeyNew.
                 if (SWKeyStoreNew == true)
                 {
                     keyNoNew = SelectedKeyNew.KeyNr;
                     SWKeyNew = SelectedKeyNew.SelectedKey.Clone() as byte[];
                     keyTypeNew = SelectedKeyNew.KeyType;
                     keyVersionNew = SelectedKeyNew.SelectedKeyVersion;
                 }

                 // DivOption is built from zero by OR-ing flags: new diversified 2, old
                 // diversified 4, new one round 8, old one round 16, method MFP 32. Example:
                 // NewKeyDiversification and OldKeyDiversified true give 6; adding
                 // DiversificationMethodMFP gives 38.
                 if (DiversifyAuthenticationChangeKey == true)
                 {
                     divInput = null;
                     divOption = 0;
                     if (NewKeyDiversification == true)
                     {
                         divOption |= 2;
                     }
                     if (DiversificationMethodMFP == true)
                     {
                         divOption |= 32;
                     }
                     if (NewKeyDiversificationOneRound == true)
                     {
                         divOption |= 8;
                     }
                     if (OldKeyDiversified == true)
                     {
                         divOption |= 4;
                     }
                     if (OldKeyDiversifiedOneRound == true)
                     {
                         divOption |= 16;
                     }

                     // Input comes from SelectedDivInputChangeKey, independent of the
                     // authentication input.
                     divInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey, MaskType.Hex);
                 }
                 else
                 {
                     divInput = null;
                     divOption = 0xFFFF;
                 }
                 // Both store flags travel with the data; a hardware-store key leaves its SWKey
                 // entry null and keeps its KeyNo and KeyVersion selections, and the key types
                 // stay "DES" in that case.
                 data.ArgumentMap.Add("DivOption", new List<object>() { divOption, typeof(UInt16) });
                 data.ArgumentMap.Add("UseSWKeyStoreOld", new List<object>() { SWKeyStoreOld, typeof(bool) });
                 data.ArgumentMap.Add("UseSWKeyStoreNew", new List<object>() { SWKeyStoreNew, typeof(bool) });
                 data.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                 data.ArgumentMap.Add("KeyNoOld", new List<object>() { keyNoOld, typeof(byte) });
                 data.ArgumentMap.Add("KeyVersionOld", new List<object>() { keyVersionOld, typeof(byte) });
                 data.ArgumentMap.Add("KeyNoNew", new List<object>() { keyNoNew, typeof(byte) });
                 data.ArgumentMap.Add("KeyVersionNew", new List<object>() { keyVersionNew, typeof(byte) });
                 data.ArgumentMap.Add("SWKeyOld", new List<object>() { SWKeyOld, typeof(byte[]) });
                 data.ArgumentMap.Add("SWKeyNew", new List<object>() { SWKeyNew, typeof(byte[]) });
                 data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                 data.ArgumentMap.Add("KeyTypeNew", new List<object>() { keyTypeNew, typeof(string) });
                 data.ArgumentMap.Add("KeyTypeOld", new List<object>() { keyTypeOld, typeof(string) });
                 m_provider.ExecuteDESFireCommand("ChangeKey", data);
             });
        }
        #endregion

        #region SetConfigurationCommmand
        /// <summary>
        /// Chooses option 0, 1 or 2 from the configuration radio flags, builds the matching payload
        /// and sends it with its length as "SetConfiguration".
        /// </summary>
        private void ExecuteSetConfigurationCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             (ThreadStart)delegate
             {
                 DesData data = new DesData();

                 byte option = 0;
                 byte[] byteArrayVal = null;
                 byte byte_count = 0;

                 // Option 0 sends one byte; example: both SetConfFormatCardDis and
                 // SetConfRandomIDEn true give 0x01 | 0x02 = 0x03, neither gives 0x00.
                 if (ConfByte == true)
                 {
                     option = 0;
                     byteArrayVal = new byte[1];
                     byteArrayVal[0] |= (byte)((SetConfFormatCardDis == true ? 0x01 : 0x00));
                     byteArrayVal[0] |= (byte)((SetConfRandomIDEn == true ? 0x02 : 0x00));
                 }
                 else if (DefaultKeyVer == true)
                 {
                     // Options 1 and 2 both send the bytes parsed from SelectedSetConfKeyATS and
                     // differ only in the option value.
                     option = 1;
                     byteArrayVal = HexStringConverter.StringToByteArray(SelectedSetConfKeyATS, MaskType.Hex);
                 }
                 else if (UserATS == true)
                 {
                     option = 2;
                     byteArrayVal = HexStringConverter.StringToByteArray(SelectedSetConfKeyATS, MaskType.Hex);
                 }
                 // ExecuteRadioButtonCommandSetConf leaves exactly one of the three flags true, so
                 // one branch above fills byteArrayVal before Length is read; the byte cast holds
                 // lengths up to 255.
                 byte_count = (byte)byteArrayVal.Length;//Count byte counter to the Array.

                 data.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                 data.ArgumentMap.Add("ConfKeyATS", new List<object>() { byteArrayVal, typeof(byte[]) });
                 data.ArgumentMap.Add("DataLen", new List<object>() { byte_count, typeof(byte) });
                 // The provider's reply is not read by this handler.
                 m_provider.ExecuteDESFireCommand("SetConfiguration", data);
             });
        }
        #endregion
    }
}
