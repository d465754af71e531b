/*
 * Backs a page that runs an EV2 "first" or "non-first" authentication against a tag through the
 * provider resolved as "Ntagi2cProvider". Both commands read the same bound selections: card key
 * number, key source, diversification mode and input, and optional PCD capabilities. They pack
 * these into one Ntagi2cData argument map. The key can come from a private clone of the
 * presenter's software key store, or, when the opened profile reports a SAM reader, from a SAM key
 * entry whose type is looked up through ActionService. The auth buttons are enabled only for AES
 * 128 or AES 192 keys, and that state is recomputed whenever the key source, key number or key
 * store changes. The page's selections persist through Serialize and Deserialize, which must read
 * and write the same fields in the same order.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

using GALRENIA.Resources;
using GALRENIA.History;

using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleDESFire;

using ActionService;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Implements the authentication page model on top of BaseModel; the two RelayCommands, the
    /// IsEnableAuth flags and the key store clone are the state the view binds to.
    /// </summary>
    public class NTAG413DNAAuthenticationModel: BaseModel, INTAG413DNAAuthenticationModel
    {
        private IUnityContainer m_container = null;
        /// <summary>
        /// Resolved once in the constructor; every command execution and every CanExecute check
        /// goes through it.
        /// </summary>
        private IProvider m_provider = null;
        private readonly IEventAggregator m_eventAggregator = null;
        /// <summary>
        /// Backing delegate for KeyStoreChanged; the add and remove accessors change it only under
        /// m_eventLock, and KeyStoreItemChanged invokes it.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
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
        /// Field initializers run before the constructor body, so the lock object exists before any
        /// handler can be added.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// 0 selects the software key store and 1 the hardware (SAM) store, as
        /// KeyStore_TypeSelection interprets it.
        /// </summary>
        private int m_currentKeyType = 0;
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;

        /// <summary>
        /// Created lazily by the KeyStoreModel getter; it watches the presenter's shared key store,
        /// not the local clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private readonly ISamDao m_SAMService = null;
        /// <summary>
        /// Set only by CheckSamNoSam from the profile's SamReaderFlag; GetKeyEntryDetails and
        /// IsEnableAuthButtonHW do nothing useful while it is false.
        /// </summary>
        private bool? m_Sam = false;
        /// <summary>
        /// Display name of the SAM key entry type, written by GetKeyEntryDetails and compared
        /// against "AES 128" and "AES 192" by IsEnableAuthButtonHW.
        /// </summary>
        private string m_SelectedHwKey;
        /// <summary>
        /// Card-side key number as a two-digit hex string, distinct from m_SelectedKeyNumber, which
        /// is the key number sent to the SAM.
        /// </summary>
        private string m_SelectedKeyNum = "";
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private List<string> m_KeyNumList = null;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedSwKey;
        /// <summary>
        /// Holds the software key read back by Deserialize until the SelectedSwKey getter resolves
        /// it against the current key store.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedSwKey = null;
        private ObservableCollection<string> m_DivInputList = null;
        private string m_SelectedDivInput = "";
        private ObservableCollection<string> m_PcdCapsList = null;
        private string m_SelectedPcdCaps = "";

        private bool? m_pCapsIsEnabled = false;
        private bool? m_DiversifyAuthentication = false;
        private bool? m_DiversifyModeDESFire = false;
        /// <summary>
        /// With diversification on, MIFARE Plus mode is the default because the DESFire flag starts
        /// false.
        /// </summary>
        private bool? m_DiversifyModeMifarePlus = true;
        private bool? m_DiversifyModeDESFire2K3DesHalf = false;
        private bool? m_DiversifyModeDESFire2K3DesFull = true;
        private bool? m_IsEnableAuthFirstEV2 = false;
        private bool? m_IsEnableAuthNonFirstEV2 = false;

        private RelayCommand m_Cmd_AuthEV2FirstCommand = null;
        private RelayCommand m_Cmd_AuthEV2NonFirstCommand = null;

        public NTAG413DNAAuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Authentication ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // The named registration matters: the provider is looked up as "Ntagi2cProvider", not
            // as the default IProvider.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            // Captures the dispatcher of the constructing thread, which is expected to be the UI
            // thread.
            m_dispatcher = Dispatcher.CurrentDispatcher;

            m_KeyNumList = new List<string>();
            // Builds card key numbers 0 to 4 as "00", "01", "02", "03" and "04"; the command
            // handlers parse the chosen string back into a byte.
            for (int i = 0; i < 5; i++)
            {
                m_KeyNumList.Add(string.Format("{0:X2}", (byte)i));
            }

            // "00" is selected by default.
            m_SelectedKeyNum = m_KeyNumList.First();

            // Diversification Input
            m_DivInputList = new ObservableCollection<string>()
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF",
            };
            // Both default diversification inputs are 32 hex characters, which parse to 16 bytes.
            m_SelectedDivInput = m_DivInputList.First();

            // PcdCaps
            m_PcdCapsList = new ObservableCollection<string>()
            {
                "000000000000",
            };
            // The single default PCD capabilities entry is 12 hex characters, which parse to 6
            // bytes.
            m_SelectedPcdCaps = m_PcdCapsList.First();

            // Hardware key number and version default to the first entries of the shared global
            // lists.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            m_SAMService = new ActionService.ActionService();

            // Runs CheckSamNoSam on the UI thread each time a profile is opened; the final true
            // keeps a strong reference to this subscriber.
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Gets Auth EV2 First Command.
        /// </summary> 
        public ICommand Cmd_AuthEV2FirstCommand
        {
            get
            {
                // Built on first access so the view always binds to the same command instance.
                if (null == m_Cmd_AuthEV2FirstCommand)
                {
                    // CanExecuteCommand gates both commands, so they are enabled or disabled
                    // together according to the provider.
                    m_Cmd_AuthEV2FirstCommand = new RelayCommand(ExecuteAuthEV2FirstCommand,CanExecuteCommand);
                }

                return m_Cmd_AuthEV2FirstCommand;
            }
        }

        /// <summary>
        /// Gets Auth EV2 Non First Command.
        /// </summary> 
        public ICommand Cmd_AuthEV2NonFirstCommand
        {
            get
            {
                if (null == m_Cmd_AuthEV2NonFirstCommand)
                {
                    m_Cmd_AuthEV2NonFirstCommand = new RelayCommand(ExecuteAuthEV2NonFirstCommand,CanExecuteCommand);
                }

                return m_Cmd_AuthEV2NonFirstCommand;
            }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, but it is used only on the first
                // read to clone the store and attach the observer.
                var mainModel = m_container.Resolve<ModuleNtagi2cPresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    // Works on a clone so that selections on this page do not change the
                    // presenter's shared key store.
                    m_KeyStoreModel = mainModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                { 
                    // Any later KeyStoreChanged on the shared store triggers KeyStoreItemChanged,
                    // which replaces the clone with a fresh one.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(mainModel.KeyStoreSwModel)
                    .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }

            set
            {
                m_KeyStoreModel = value;

                // Enable or Disable Auth button, while the software store is selected
                if (SWKeyStore == true)
                {
                    // Only the software path is re-evaluated here; in the hardware path the
                    // buttons depend on the SAM key type, not on this store.
                    IsEnableAuthButton();
                }

                // Get SAM Key Entry
                GetKeyEntryDetails();
            }
        }

        /// <summary>
        /// Gets or sets SelectedSwKey
        /// </summary>
        public IKeyStoreSWModel SelectedSwKey
        {
            get
            {
                // Reading KeyStoreModel here makes the first read create the clone and the
                // observer; the helper receives the current key, the deserialized key and the
                // clone, and its result is cached in m_SelectedSwKey.
                m_SelectedSwKey = KeyStoreHelpers.GetSelectedKey(m_SelectedSwKey, m_DeserializedSelectedSwKey, (ObservableCollection<IKeyStoreSWModel>)KeyStoreModel);
                return m_SelectedSwKey;
            }

            set
            {
                m_SelectedSwKey = value;

                // Enable or Disable Auth button				
                IsEnableAuthButton();

                Notify("SelectedSwKey");
            }
        }

        /// <summary>
        /// Gets or sets CurrentKeyType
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

                // The SAM lookup runs before KeyStore_TypeSelection so IsEnableAuthButtonHW sees
                // the key type for the current key number.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    GetKeyEntryDetails();
                }

                // Applies the new type to the HWKeyStore and SWKeyStore flags and to the auth
                // buttons, for example 1 sets HWKeyStore true and SWKeyStore false.
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Gets or sets HWKeyStore
        /// </summary>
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

        /// <summary>
        /// Gets or sets SWKeyStore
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

        /// <summary>
        /// Gets or sets KeyNumList
        /// </summary>
        public List<string> KeyNumList
        {
            get
            {
                return m_KeyNumList;
            }

            set
            {
                m_KeyNumList = value;
            }
        }

        /// <summary>
        /// Gets or sets SelectedKeyNum
        /// </summary>
        public string SelectedKeyNum
        {
            get
            {
                return m_SelectedKeyNum;
            }

            set
            {
                m_SelectedKeyNum = value;
                Notify("SelectedKeyNum");
            }
        }

        /// <summary>
        /// Gets or sets SelectedKeyNumber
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

                // Get SAM Key Entry
                GetKeyEntryDetails();
                KeyStore_TypeSelection(CurrentKeyType);

                Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// Gets or sets SelectedKeyVersion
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
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// Gets or sets pCapsIsEnabled
        /// </summary>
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

        /// <summary>
        /// Gets or sets PcdCapsList
        /// </summary>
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

        /// <summary>
        /// Gets or sets SelectedPcdCaps
        /// </summary>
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

        /// <summary>
        /// Gets or sets DiversifyAuthentication
        /// </summary>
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

                // Only an explicit false clears the DESFire mode; null leaves it unchanged, and
                // the MIFARE Plus flag is never reset here.
                if (m_DiversifyAuthentication == false)
                {
                    DiversifyModeDESFire = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets DiversifyMode
        /// </summary>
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

        /// <summary>
        /// Gets or sets DiversifyMode
        /// </summary>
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

        /// <summary>
        /// Gets or sets DiversifyMode
        /// </summary>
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

        /// <summary>
        /// Gets or sets DiversifyMode
        /// </summary>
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

        /// <summary>
        /// Gets or sets DivInputList
        /// </summary>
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

        /// <summary>
        /// Gets or sets SelectedDivInput
        /// </summary>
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
        /// Gets or sets IsEnableAuthFirstEV2
        /// </summary>
        public bool? IsEnableAuthFirstEV2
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

        /// <summary>
        /// Gets or sets IsEnableAuthNonFirstEV2
        /// </summary>
        public bool? IsEnableAuthNonFirstEV2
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

#region "SAM"

        /// <summary>
        /// This function will get key entry from SAM
        /// </summary>
        public void GetKeyEntryDetails()
        {
            // The SAM is queried only when the profile reports a SAM and the hardware store is
            // selected; otherwise m_SelectedHwKey keeps its previous value.
            if ((m_Sam == true) && (CurrentKeyType == 1))
            {
                SamData samData = new SamData();
                // Each ArgumentMap entry is a list holding the value followed by its type, the
                // same shape the authentication commands use.
                samData.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });

                samData = m_SAMService.Cmd_SAM_GetKeyEntry(samData);
                if (samData != null)
                {
                    // On a null reply or a non-success status nothing is changed, so the previous
                    // key type name stays in effect.
                    if (samData.Status == (int)Status.SUCCESS)
                    {
                        // The reply carries the key entry as the first element of its "KeyEntry"
                        // argument.
                        BraviNor.Hal.SamAV2.KeyEntry KeyEntry = (BraviNor.Hal.SamAV2.KeyEntry)samData.ArgumentMap["KeyEntry"][0];

                        // Maps the SAM key type to the display name used elsewhere; only the "AES
                        // 128" and "AES 192" names enable the auth buttons.
                        switch ((BraviNor.Hal.SamAV2.KeyEntry.KeyType)KeyEntry.SET.keyType)
                        {
                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.DESFire:
                                m_SelectedHwKey = "TDEA - DESFire";
                                break;

                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.TDEAISO:
                                m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                                break;

                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.Mifare:
                                m_SelectedHwKey = "MIFARE";
                                break;

                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.TDEAISO16116:
                                m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                                break;

                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.AES128:
                                m_SelectedHwKey = "AES 128";
                                break;

                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.AES192:
                                m_SelectedHwKey = "AES 192";
                                break;

                            case BraviNor.Hal.SamAV2.KeyEntry.KeyType.TDEACRC32:
                                m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                                break;

                            // An unlisted key type leaves m_SelectedHwKey as it was instead of
                            // clearing it.
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// KeyType 1 is HW and 0 is SW
        /// </summary>
        /// <param name="KeyType"></param>
        public void KeyStore_TypeSelection(int KeyType)
        {
            // Both stores' flags are set together, so exactly one of HWKeyStore and SWKeyStore is
            // true after any call.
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

                // Any value other than 0 or 1 selects the hardware store but recomputes neither
                // button set, so the buttons keep their previous state.
                default:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// Enables both auth buttons only when the selected software key is AES 128 or AES 192; for
        /// example a "DES" key leaves both disabled.
        /// </summary>
        private void IsEnableAuthButton()
        {
            // Clearing both flags first means every key type not matched below ends with the
            // buttons disabled.
            IsEnableAuthFirstEV2 = false;
            IsEnableAuthNonFirstEV2 = false;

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

                default:
                    break;
            }
        }

        /// <summary>
        /// Same AES-only rule for the hardware path, using the key type name last read from the
        /// SAM.
        /// </summary>
        private void IsEnableAuthButtonHW()
        {
            IsEnableAuthFirstEV2 = false;
            IsEnableAuthNonFirstEV2 = false;

            // Without a SAM both buttons stay disabled whatever m_SelectedHwKey holds.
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

                    default:
                        break;
                }
            }
        }
#endregion

        /// <summary>
        /// Triggered by the observer when the shared key store changes; it always re-clones from
        /// the presenter model rather than using the container it receives.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var mainModel = m_container.Resolve<ModuleNtagi2cPresenterModel>();

            // Assigning through the property runs its setter, which refreshes the software button
            // state and the SAM key entry.
            KeyStoreModel = mainModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            if (m_KeyStoreChanged != null)
            {
                // Listeners receive the new clone, not the presenter's shared store.
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        private void ExecuteAuthEV2FirstCommand(object arg)
        {
            // The work is queued on the dispatcher at Normal priority, so it runs after the click
            // handler returns and not inside it.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
                // 0xFFFF is the value this code sends whenever diversification is off, always
                // paired with a null input.
                ushort DivOption = 0xFFFF;
                // Parses the card key number string, for example "03" becomes 0x03.
                byte CardKeyNo = HexStringConverter.StringToByte(SelectedKeyNum, MaskType.All);
                // Key number and version start as the SAM selections and are replaced below only
                // when the software store is in use.
                byte KeyNo = SelectedKeyNumber.Value;
                byte KeyVersion = SelectedKeyVersion.Value;
                byte[] divInput = null;
                byte[] pcdCaps = null;
                byte[] SwKey = null;
                // "DES" is the key type sent in the hardware path; the software path overwrites it
                // with the stored key's type.
                string KeyType = "DES";
                // 1 marks this as the first authentication; the non-first handler sends 0 and is
                // otherwise identical.
                byte FirstAuthentication = 1;

                if (SWKeyStore == true)
                {
                    KeyNo = SelectedSwKey.KeyNr;
                    // Sends a copy of the key bytes, so the provider cannot change the bytes held
                    // by the cloned key store.
                    SwKey = SelectedSwKey.SelectedKey.Clone() as byte[];
                    KeyType = SelectedSwKey.KeyType;
                    KeyVersion = SelectedSwKey.SelectedKeyVersion;
                }

                if (DiversifyAuthentication == true)
                {
                    // DESFire mode is checked first, so it wins when both mode flags are true; for
                    // example both true gives DivOption 0x00.
                    if (DiversifyModeDESFire == true)
                    {
                        DivOption = 0x00;
                        // The default all-zero input "000…0" of 32 characters parses to 16 zero
                        // bytes.
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.All);
                    }
                    else if (m_DiversifyModeMifarePlus == true)
                    {
                        DivOption = 0x01;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.All);
                    }
                    else
                    {
                        // Diversification is on but neither mode is set, so the command is sent as
                        // if it were off.
                        DivOption = 0xFFFF;
                        divInput = null;
                    }
                }
                else
                {
                    DivOption = 0xFFFF;
                    divInput = null;
                }
                // PCD capabilities are sent only when enabled; otherwise "PcdCaps" carries null,
                // and the default "000000000000" parses to 6 zero bytes.
                if (pCapsIsEnabled == true)
                {
                    pcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps, MaskType.All);
                }

                // Every argument is always added, including null arrays, so the provider always
                // gets the same ten keys.
                ntagi2cData.ArgumentMap.Add("FirstAuthentication", new List<object>() { FirstAuthentication, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("DivOption", new List<object>() { DivOption, typeof(ushort) });
                // SWKeyStore is a nullable bool but is labelled as bool in the entry.
                ntagi2cData.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                ntagi2cData.ArgumentMap.Add("CardKeyNo", new List<object>() { CardKeyNo, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("SWKey", new List<object>() { SwKey, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("PcdCaps", new List<object>() { pcdCaps, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });

                // Both handlers use the same provider command name; the "FirstAuthentication" byte
                // is what tells the two modes apart.
                var retVal = m_provider.ExecuteNtagi2cCommand("Authenticate First/Non-First", ntagi2cData);
            }));
        }


        private void ExecuteAuthEV2NonFirstCommand(object arg)
        {
            // Same dispatcher queuing as the first-authentication handler.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
                ushort DivOption = 0xFFFF;
                byte CardKeyNo = HexStringConverter.StringToByte(SelectedKeyNum, MaskType.All);
                byte KeyNo = SelectedKeyNumber.Value;
                byte KeyVersion = SelectedKeyVersion.Value;
                byte[] divInput = null;
                byte[] pcdCaps = null;
                byte[] SwKey = null;
                string KeyType = "DES";
                // 0 marks a non-first authentication; every other argument is built as in
                // ExecuteAuthEV2FirstCommand.
                byte FirstAuthentication = 0;

                // With the software store selected, key number, key bytes, key type and version
                // all come from the selected software key.
                if (SWKeyStore == true)
                {
                    KeyNo = SelectedSwKey.KeyNr;
                    SwKey = SelectedSwKey.SelectedKey.Clone() as byte[];
                    KeyType = SelectedSwKey.KeyType;
                    KeyVersion = SelectedSwKey.SelectedKeyVersion;
                }

                if (DiversifyAuthentication == true)
                {
                    // DESFire mode takes precedence over MIFARE Plus mode, exactly as in the
                    // first-authentication handler.
                    if (DiversifyModeDESFire == true)
                    {
                        DivOption = 0x00;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.All);
                    }
                    else if (m_DiversifyModeMifarePlus == true)
                    {
                        DivOption = 0x01;
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.All);
                    }
                    else
                    {
                        DivOption = 0xFFFF;
                        divInput = null;
                    }
                }
                else
                {
                    // No diversification: DivOption 0xFFFF with a null input.
                    DivOption = 0xFFFF;
                    divInput = null;
                }
                if (pCapsIsEnabled == true)
                {
                    pcdCaps = HexStringConverter.StringToByteArray(SelectedPcdCaps, MaskType.All);
                }

                ntagi2cData.ArgumentMap.Add("FirstAuthentication", new List<object>() { FirstAuthentication, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("DivOption", new List<object>() { DivOption, typeof(ushort) });
                ntagi2cData.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                ntagi2cData.ArgumentMap.Add("CardKeyNo", new List<object>() { CardKeyNo, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("SWKey", new List<object>() { SwKey, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("PcdCaps", new List<object>() { pcdCaps, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });

                // Sent under the same command name as the first authentication, with
                // FirstAuthentication set to 0.
                var retVal = m_provider.ExecuteNtagi2cCommand("Authenticate First/Non-First", ntagi2cData);
            }));
        }

        /// <summary>
        /// Runs on the UI thread each time a profile opens; a SamReaderFlag of 1 switches the page
        /// to the SAM store, any other value to the software store.
        /// </summary>
        private void CheckSamNoSam(object obj)
        {
            if (ProfileModel.SamReaderFlag == 1)
            {
                // m_Sam is set before CurrentKeyType so that the setter's SAM lookup and button
                // check already see the new value.
                m_Sam = true;
                CurrentKeyType = 1;
                GetKeyEntryDetails();
            }
            else
            {
                m_Sam = false;
                CurrentKeyType = 0;
            }

            // Applies the final key type once more after m_Sam and CurrentKeyType both hold their
            // new values.
            KeyStore_TypeSelection(CurrentKeyType);
        }

        /// <summary>
        /// The page acts only through its two commands; this override does nothing.
        /// </summary>
        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            // The provider alone decides whether either authentication can run.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Writes 13 values in a fixed order that Deserialize reads back one to one; adding,
            // removing or reordering a value here requires the same change there.
            try
            {
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedSwKey);
                // A null card key number is replaced by the last entry of the DESFire module's EV2
                // security key list, so a string is always written.
                formatter.Serialize(stream, (SelectedKeyNum == null) ? ModuleDESFire.StaticViewModel.Instance.SecurityKeyListEV2.Last() : SelectedKeyNum);
                formatter.Serialize(stream, DivInputList);
                // A null diversification input is replaced by the last list entry, which for the
                // default list is the all-"F" value.
                formatter.Serialize(stream, (SelectedDivInput == null) ?  DivInputList.Last() : SelectedDivInput);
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
                // Rethrows with the original stack trace, so callers see the formatter's own
                // exception.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Assigning through the property also runs the SAM key entry lookup and the key
                // type selection.
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // The software key is kept aside rather than assigned, so the SelectedSwKey getter
                // can resolve it against the current key store when it is next read.
                m_DeserializedSelectedSwKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                SelectedKeyNum = (string)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                // Diversification is restored before the DESFire mode, so a stored false first
                // clears the DESFire flag and the next line then restores its stored value.
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire = (bool?)formatter.Deserialize(stream);
                DiversifyModeMifarePlus = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesHalf = (bool?)formatter.Deserialize(stream);
                DiversifyModeDESFire2K3DesFull = (bool?)formatter.Deserialize(stream);
                pCapsIsEnabled = (bool?)formatter.Deserialize(stream);
                // The lists are restored before their selections are used, so the restored
                // selection can refer to a restored entry.
                PcdCapsList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedPcdCaps = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
