/*
 * Backs a change-key screen for DESFire cards. It holds the user's choices: the card key to
 * change, old and new keys from a hardware or software key store, the master-key crypto type, and
 * the diversification flags and input. Both commands turn these choices into a named argument map
 * for the provider's ExecuteDESFireCommand. A cloned software key store is kept in step with the
 * presenter's store through a property observer. Event-aggregator subscriptions refresh or reset
 * the diversification input list. Several setters cascade into ChangekeyDisable, which sets the
 * enable flag, and Serialize/Deserialize persist the selections in one fixed order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using System.Linq;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.StatusBar.Core;
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.StatusBar;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.Navigator;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class ChangeKeyModel : BaseModel, IChangeKeyModel
    {
        #region Data Members

        /// <summary>
        /// Resolves the provider, AppGetSelDelModel and ModuleDESFirePresenterModel on demand, so
        /// those lookups happen at use time rather than once at construction.
        /// </summary>
        private IUnityContainer m_container;
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Hardware key-store slot and version chosen for the current (old) key; when SWKeyStoreOld
        /// is true these are ignored and replaced by the software key's own number and version.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberOld;
        private KeyValuePair<string, byte> m_SelectedKeyVersionOld;
        private KeyValuePair<string, byte> m_SelectedKeyNumberNew;
        private KeyValuePair<string, byte> m_SelectedKeyVersionNew;
        /// <summary>
        /// Private clone of the presenter's software key store, created lazily by the KeyStoreModel
        /// getter and replaced whenever the source store reports a change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKeyOld;
        private IKeyStoreSWModel m_SelectedKeyNew;
        /// <summary>
        /// Slots written by Deserialize and by the SelectedKeyNew/SelectedKeyOld setters; the
        /// getters pass them to KeyStoreHelpers.GetSelectedKey alongside the live field and the key
        /// store.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKeyNew;
        private IKeyStoreSWModel m_DeserializedSelectedKeyOld;
        /// <summary>
        /// Created once and never replaced, so the change handler is registered on the presenter's
        /// store a single time however often KeyStoreModel is read.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private List<string> m_ChangeKeySetList;
        private ObservableCollection<string> m_DivInputListChangeKey;
        private int m_currentKeyType = 1; //0 = Hardware Keys, 1 = SW Keys
        private RelayCommand m_Cmd_ChangeKeyCommand;
        private RelayCommand m_Cmd_ChangeKeyEV2Command;
        /// <summary>
        /// The three MasterKeyChange flags act as a choice of crypto type for key 0; DES starts
        /// selected, and the command code checks DES first, then 3K3DES, then AES.
        /// </summary>
        private bool? m_MasterKeyChangeDES = true;
        private bool? m_MasterKeyChange3K3DES = false;
        private bool? m_MasterKeyChangeAES = false;
        /// <summary>
        /// Drives whether the change-key action is available; only ChangekeyDisable writes it apart
        /// from the public setter.
        /// </summary>
        private bool? m_IsChangekeyEnable = true;
        private bool? m_IsSecApIdChkdForKeySetForChgKey = false;
        private bool? m_DiversifyAuthenticationChangeKey = false;
        private bool? m_NewKeyDiversification = false;
        private bool? m_OldKeyDiversified = false;
        private bool? m_NewKeyDiversificationOneRound = false;
        private bool? m_OldKeyDiversifiedOneRound = false;
        private bool? m_DiversificationMethodMFP = false;
        private string m_SelectedChangeKey = "";
        private string m_SelectedChangeKeySet = "";
        private bool? m_IsMasterKeyChangeKey = true;
        private string m_SelectedDivInputChangeKey = "";
        private bool? m_IsckSecAppIdChecked = false;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Raised by KeyStoreItemChanged with the freshly cloned store; add and remove take
        /// m_eventLock so concurrent subscribers do not lose each other's delegates.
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
        /// <summary>
        /// Field initializers run before the constructor body, so this lock exists before any
        /// subscriber can reach the add or remove accessors.
        /// </summary>
        private readonly object m_eventLock = new object();
        private bool? m_HWKeyStoreOld = true;
        private bool? m_SWKeyStoreOld = false;
        private bool? m_HWKeyStoreNew = true;
        private bool? m_SWKeyStoreNew = false;

        #endregion Data Members

        #region Constructor

        public ChangeKeyModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Change Key ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider is fetched by the registration name "Provider"; both commands and
            // CanExecuteCommand depend on it.
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_SelectedChangeKey = StaticViewModel.Instance.SecurityKeyListEV2.First<string>();
            m_ChangeKeySetList = new List<string>();
            // Builds the sixteen key set choices "00" through "0F" using two-digit uppercase hex;
            // a byte loop bound of 0x0F ends after 0x0F because 0x10 fails the test.
            for (byte i = 0x00; i <= 0x0F; i++)
            {
                m_ChangeKeySetList.Add(string.Format(@"{0:X2}", i));
            }
            m_SelectedChangeKeySet = m_ChangeKeySetList.First();
            // Starts with two fixed 32-character hex entries; OnDesUIDChange later puts the card
            // UID in front of them and ClearDesDivInput restores just these two.
            m_DivInputListChangeKey = new ObservableCollection<string> { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInputChangeKey = m_DivInputListChangeKey.First();
            // Defaults come from the first hardware key number and version; they only take effect
            // in the commands while the hardware key store is in use.
            m_SelectedKeyNumberOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedKeyNumberNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            // With the default type of 1 this selects the software store on both the old and new
            // side before any profile is opened.
            KeyStore_TypeSelection(m_currentKeyType);

            //Subscribe to Activate Idle Event
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(OnDesUIDChange, ThreadOption.UIThread, true);

            //Subscribe to rfReset Event
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);

            //Subscribe to RequestA Event
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);

            //Subscribe to offfieldEvent
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);

            // Closing a profile resets the diversification input like a field or RF reset, while
            // opening one re-chooses the key store type from the SAM reader flag.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);
        }

        #endregion Constructor

        #region Public Properties

        public ICommand Cmd_DESChangeKeyCommand
        {
            get
            {
                // Created lazily and cached, so bindings always see the same command instance;
                // availability is decided by the provider through CanExecuteCommand.
                return m_Cmd_ChangeKeyCommand ??
                       (m_Cmd_ChangeKeyCommand = new RelayCommand(ExecuteChangeKeyCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESChangeKeyEV2Command
        {
            get
            {
                return m_Cmd_ChangeKeyEV2Command ??
                       (m_Cmd_ChangeKeyEV2Command = new RelayCommand(ExecuteChangeKeyEV2Command, CanExecuteCommand));
            }
        }

        public bool? IsckSecAppIdChecked
        {
            get { return m_IsckSecAppIdChecked; }
            set
            {
                m_IsckSecAppIdChecked = value;
                Notify("IsKeySetRtrvlChkd"); ;
            }
        }

        public string SelectedChangeKey
        {
            get
            {
                return m_SelectedChangeKey;
            }
            set
            {
                m_SelectedChangeKey = value;
                Notify("SelectedChangeKey");
                // AppGetSelDelModel is looked up by its registered name on every change, so the
                // master-key decision uses the current app selection state.
                AppGetSelDelModel appGetSelDelViewModel = m_container.Resolve<AppGetSelDelModel>("App [Get, Select & Delete] ");

                // Key "00" counts as the master key when no application is selected or the PICC
                // application is selected; any other key or app state clears the flag, and the
                // IsMasterKeyChangeKey setter then re-runs ChangekeyDisable.
                if (SelectedChangeKey == "00" && appGetSelDelViewModel.IsAppSelected == false)
                {
                    IsMasterKeyChangeKey = true;
                }
                else if (SelectedChangeKey == "00" && appGetSelDelViewModel.IsPICCAppSelected == true)
                {
                    IsMasterKeyChangeKey = true;
                }
                else
                {
                    IsMasterKeyChangeKey = false;
                }
            }
        }

        public List<string> ChangeKeySetList
        {
            get
            {
                return m_ChangeKeySetList;
            }
            set
            {
                m_ChangeKeySetList = value;
                Notify("ChangeKeySetList");
            }
        }

        public string SelectedChangeKeySet
        {
            get
            {
                return m_SelectedChangeKeySet;
            }
            set
            {
                m_SelectedChangeKeySet = value;
                Notify("SelectedChangeKeySet");
            }
        }

        public IKeyStoreSWModel SelectedKeyOld
        {
            get
            {
                // Every read passes the current value, the stored deserialized value and the
                // current key store to GetSelectedKey and keeps the result, so the returned key
                // can change after the store is replaced.
                m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyOld, m_DeserializedSelectedKeyOld, KeyStoreModel);
                return m_SelectedKeyOld;
            }

            set
            {
                m_SelectedKeyOld = value;
                // The deserialized slot is kept equal to the user's choice so the next getter call
                // starts from it.
                m_DeserializedSelectedKeyOld = m_SelectedKeyOld;
                Notify("SelectedKeyOld");
            }
        }

        public IKeyStoreSWModel SelectedKeyNew
        {
            get
            {
                m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyNew, m_DeserializedSelectedKeyNew, KeyStoreModel);
                return m_SelectedKeyNew;
            }

            set
            {
                m_SelectedKeyNew = value;
                m_DeserializedSelectedKeyNew = m_SelectedKeyNew;
                Notify("SelectedKeyNew");
                // Only the new key's type matters to ChangekeyDisable, so changing the old key
                // does not re-evaluate the enable flag.
                ChangekeyDisable();
            }
        }
        public bool? DiversifyAuthenticationChangeKey
        {
            get { return m_DiversifyAuthenticationChangeKey; }
            set
            {
                m_DiversifyAuthenticationChangeKey = value;
                Notify("DiversifyAuthenticationChangeKey");
            }
        }

        public bool? NewKeyDiversification
        {
            get { return m_NewKeyDiversification; }
            set
            {
                m_NewKeyDiversification = value;
                Notify("NewKeyDiversification");
            }
        }

        public bool? OldKeyDiversified
        {
            get { return m_OldKeyDiversified; }
            set
            {
                m_OldKeyDiversified = value;
                Notify("OldKeyDiversified");
            }
        }

        public bool? NewKeyDiversificationOneRound
        {
            get { return m_NewKeyDiversificationOneRound; }
            set
            {
                m_NewKeyDiversificationOneRound = value;
                Notify("NewKeyDiversificationOneRound");
            }
        }

        public bool? OldKeyDiversifiedOneRound
        {
            get { return m_OldKeyDiversifiedOneRound; }
            set
            {
                m_OldKeyDiversifiedOneRound = value;
                Notify("OldKeyDiversifiedOneRound");
            }
        }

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
            get
            {
                return m_DivInputListChangeKey;
            }
            set
            {
                m_DivInputListChangeKey = value;
                Notify("DivInputListChangeKey");
            }
        }

        public string SelectedDivInputChangeKey
        {
            get
            {
                return m_SelectedDivInputChangeKey;
            }

            set
            {
                m_SelectedDivInputChangeKey = value;
                Notify("SelectedDivInputChangeKey");
            }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The clone is taken from the presenter's store only when no local copy exists
                // yet; after that, refreshes come from KeyStoreItemChanged.
                ModuleDESFirePresenterModel modelDESFire = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = modelDESFire.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    // The observer watches the presenter's original store, not the clone, so edits
                    // made elsewhere raise KeyStoreItemChanged here.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(modelDESFire.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            // This setter raises no notification; KeyStoreItemChanged signals the change through
            // the KeyStoreChanged event instead.
            set { m_KeyStoreModel = value; }
        }

        public bool? IsMasterKeyChangeKey
        {
            get
            {
                return m_IsMasterKeyChangeKey;
            }
            set
            {
                m_IsMasterKeyChangeKey = value;
                Notify("IsMasterKeyChangeKey");
                ChangekeyDisable();
            }
        }

        public bool? IsSecApIdChkdForKeySetForChgKey
        {
            get { return m_IsSecApIdChkdForKeySetForChgKey; }
            set { m_IsSecApIdChkdForKeySetForChgKey = value; Notify("IsSecApIdChkdForKeySetForChgKey"); }
        }

        public bool? MasterKeyChangeDES
        {
            get { return m_MasterKeyChangeDES; }
            set
            {
                m_MasterKeyChangeDES = value;
                Notify("MasterKeyChangeDES");
                ChangekeyDisable();
            }
        }

        public bool? MasterKeyChange3K3DES
        {
            get { return m_MasterKeyChange3K3DES; }
            set
            {
                m_MasterKeyChange3K3DES = value;
                Notify("MasterKeyChange3K3DES");
                ChangekeyDisable();
            }
        }

        public bool? MasterKeyChangeAES
        {
            get { return m_MasterKeyChangeAES; }
            set
            {
                m_MasterKeyChangeAES = value;
                Notify("MasterKeyChangeAES");
                ChangekeyDisable();
            }
        }
        public bool? IsChangekeyEnable
        {
            get { return m_IsChangekeyEnable; }
            set
            {
                m_IsChangekeyEnable = value;
                Notify("IsChangekeyEnable"); ;
            }
        }

        public int CurrentKeyType
        {
            get
            {
                return m_currentKeyType;
            }

            // 0 selects the hardware store and 1 the software store. The setter flips the four
            // store flags and then re-checks the enable flag, which only applies restrictions for
            // software keys.
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                KeyStore_TypeSelection(value);
                ChangekeyDisable();
            }
        }

        /// <summary>
        /// Sets the old and new store flags together, so both sides always use the same store type;
        /// any value other than 0 falls through to software keys.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 0: //HW keys
                    HWKeyStoreOld = true;
                    SWKeyStoreOld = false;
                    HWKeyStoreNew = true;
                    SWKeyStoreNew = false;
                    break;

                case 1:
                default: //SW keys
                    HWKeyStoreOld = false;
                    SWKeyStoreOld = true;
                    HWKeyStoreNew = false;
                    SWKeyStoreNew = true;
                    break;
            }
        }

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

        public KeyValuePair<string, byte> SelectedKeyNumberNew
        {
            get { return m_SelectedKeyNumberNew; }
            set
            {
                m_SelectedKeyNumberNew = value;
                Notify("SelectedKeyNumberNew");
            }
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

        public KeyValuePair<string, byte> SelectedKeyNumberOld
        {
            get { return m_SelectedKeyNumberOld; }
            set
            {
                m_SelectedKeyNumberOld = value;
                Notify("SelectedKeyNumberOld");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionOld
        {
            get { return m_SelectedKeyVersionOld; }
            set
            {
                m_SelectedKeyVersionOld = value;
                Notify("SelectedKeyVersionOld");
            }
        }

        #endregion Public Properties

        #region private methods

        private void ExecuteChangeKeyCommand(object arg)
        {
            // The work is queued on the model's Dispatcher at Normal priority, so it runs after
            // the command handler returns and reads the property values current at that moment.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();

                #region For Initialization
                // 0xFFFF is kept as the DivOption value when authentication diversification is
                // off; otherwise the value is rebuilt from zero below.
                UInt16 encSessionIndOld = 0xFFFF; //0xFFFF, Enc session key for use with SAM transaction.
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedChangeKey, MaskType.Mask_16); //Key number of key to be changed
                byte keyNoOld = (byte)SelectedKeyNumberOld.Value;
                byte keyVerOld = (byte)SelectedKeyVersionOld.Value;
                byte keyNoNew = (byte)SelectedKeyNumberNew.Value;
                byte keyVerNew = (byte)SelectedKeyVersionNew.Value;
                byte[] origSwKey = null;
                byte[] newSwKey = null;
                byte[] diversifyInput = null;
                string origKeyType = "DES";
                string newKeyType = "DES";
                #endregion For Initialization
                #region Key Selection
                // This block only runs for key number 0, so the masks leave zero unchanged and
                // only the OR adds a type bit. Example: AES chosen gives 0x00 & 0x3F = 0x00, then
                // | 0x80 = 0x80.
                if (IsMasterKeyChangeKey == true && cardKeyNo == 0x00)
                {
                    if (MasterKeyChangeDES == true)
                    {
                        cardKeyNo &= 0x3F;
                    }
                    else if (MasterKeyChange3K3DES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x40;
                    }
                    else if (MasterKeyChangeAES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x80;
                    }
                    else
                    {
                        cardKeyNo &= 0xFF;
                    }
                }
                //if HW key module then set SW key to null
                if (SWKeyStoreOld == true)
                {
                    // For software keys the number, version and type come from the selected
                    // key-store entry, overriding the combo box defaults; the key bytes are cloned
                    // so the provider gets its own array.
                    keyNoOld = SelectedKeyOld.KeyNr;
                    origSwKey = SelectedKeyOld.SelectedKey.Clone() as byte[];
                    origKeyType = SelectedKeyOld.KeyType;
                    keyVerOld = (byte)SelectedKeyOld.SelectedKeyVersion;
                }
                if (SWKeyStoreNew == true)
                {
                    keyNoNew = SelectedKeyNew.KeyNr;
                    newSwKey = SelectedKeyNew.SelectedKey.Clone() as byte[];
                    newKeyType = SelectedKeyNew.KeyType;
                    keyVerNew = (byte)SelectedKeyNew.SelectedKeyVersion;
                }
                // Key numbers 0x10, 0x11 and 0x12 are sent as chosen; any other number gets 0x80
                // ORed in when IsSecApIdChkdForKeySetForChgKey is true, so key "05" becomes 0x85.
                if ((cardKeyNo != 0x10) && (cardKeyNo != 0x11) && (cardKeyNo != 0x12))
                {
                    cardKeyNo |= (byte)((IsSecApIdChkdForKeySetForChgKey == true) ? 0x80 : 0x00);
                }
                #endregion Key Selection
                #region Diversify Key
                // Each ticked option ORs in its own bit. Example: NewKeyDiversification and
                // OldKeyDiversified ticked gives 0x0002 | 0x0004 = 0x0006, and adding
                // DiversificationMethodMFP makes it 0x0026.
                if (DiversifyAuthenticationChangeKey == true)
                {
                    diversifyInput = null;
                    encSessionIndOld = 0x0000;
                    if (NewKeyDiversification == true)
                    { encSessionIndOld |= 0x0002; }
                    if (DiversificationMethodMFP == true)
                    { encSessionIndOld |= 0x20; }
                    if (NewKeyDiversificationOneRound == true)
                    { encSessionIndOld |= 0x0008; }
                    if (OldKeyDiversified == true)
                    { encSessionIndOld |= 0x0004; }
                    if (OldKeyDiversifiedOneRound == true)
                    { encSessionIndOld |= 0x0010; }
                    // The selected hex string, for example the card UID or one of the two fixed
                    // 32-character entries, becomes the diversification input bytes.
                    diversifyInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey, MaskType.Mask_16);
                }
                else
                {
                    encSessionIndOld = 0xFFFF;
                    diversifyInput = null;
                }
                #endregion Diversify Key

                //Set function parameter.
                data.ArgumentMap.Add("DivOption", new List<object> { encSessionIndOld, typeof(UInt16) });
                data.ArgumentMap.Add("UseSWKeyStoreOld", new List<object> { SWKeyStoreOld, typeof(bool) });
                data.ArgumentMap.Add("UseSWKeyStoreNew", new List<object> { SWKeyStoreOld, typeof(bool) });
                data.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyNoOld", new List<object> { keyNoOld, typeof(byte) });
                data.ArgumentMap.Add("KeyVersionOld", new List<object> { keyVerOld, typeof(byte) });
                data.ArgumentMap.Add("KeyNoNew", new List<object> { keyNoNew, typeof(byte) });
                data.ArgumentMap.Add("KeyVersionNew", new List<object> { keyVerNew, typeof(byte) });
                data.ArgumentMap.Add("SWKeyOld", new List<object> { origSwKey, typeof(byte[]) });
                data.ArgumentMap.Add("SWKeyNew", new List<object> { newSwKey, typeof(byte[]) });
                data.ArgumentMap.Add("DivInput", new List<object> { diversifyInput, typeof(byte[]) });
                data.ArgumentMap.Add("KeyTypeNew", new List<object> { newKeyType, typeof(string) });
                data.ArgumentMap.Add("KeyTypeOld", new List<object> { origKeyType, typeof(string) });
                // This path sends the command name "EV2ChangeKey" without a key set number.
                m_provider.ExecuteDESFireCommand("EV2ChangeKey", data);
            }));
        }

        /// <summary>
        /// Prepares the same arguments as ExecuteChangeKeyCommand, adds the selected key set number
        /// and sends "EV2ChangeKeyEV2".
        /// </summary>
        private void ExecuteChangeKeyEV2Command(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData data = new DesData();
                #region For Initialization
                UInt16 encSessionIndOld = 0xFFFF; //0xFFFF, Enc session key for use with SAM transaction.
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedChangeKey, MaskType.Mask_16); //Key number of key to be changed.
                // Reads the key set from the field, for example "0A" from the 00 to 0F list.
                byte cardKeySetNo = HexStringConverter.StringToByte(m_SelectedChangeKeySet, MaskType.Mask_16); //Key set number of key to be changed
                byte keyNoOld = (byte)SelectedKeyNumberOld.Value;
                byte keyVerOld = (byte)SelectedKeyVersionOld.Value;
                byte keyNoNew = (byte)SelectedKeyNumberNew.Value;
                byte keyVerNew = (byte)SelectedKeyVersionNew.Value;
                byte[] origSwKey = null;
                byte[] newSwKey = null;
                byte[] diversifyInput = null;
                string origKeyType = "DES";
                string newKeyType = "DES";
                #endregion For Initialization
                #region Key Selection
                if (IsMasterKeyChangeKey == true && (cardKeyNo == 0x00))
                {
                    if (MasterKeyChangeDES == true)
                    {
                        cardKeyNo &= 0x3F;
                    }
                    else if (MasterKeyChange3K3DES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x40;
                    }
                    else if (MasterKeyChangeAES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x80;
                    }
                    else
                    {
                        cardKeyNo &= 0xFF;
                    }
                }
                // Unlike the other command, the 0x80 bit is ORed in for every key number,
                // including 0x10 to 0x12, whenever IsSecApIdChkdForKeySetForChgKey is true; after
                // an AES master-key choice the bit is already set, so the value stays 0x80.
                cardKeyNo |= (byte)((IsSecApIdChkdForKeySetForChgKey == true) ? 0x80 : 0x00);

                //if HW key module then set SW key to null
                if (SWKeyStoreOld == true)
                {
                    keyNoOld = this.SelectedKeyOld.KeyNr;
                    origSwKey = this.SelectedKeyOld.SelectedKey.Clone() as byte[];
                    origKeyType = this.SelectedKeyOld.KeyType;
                    keyVerOld = (byte)this.SelectedKeyOld.SelectedKeyVersion;
                }
                if (SWKeyStoreNew == true)
                {
                    keyNoNew = this.SelectedKeyNew.KeyNr;
                    newSwKey = this.SelectedKeyNew.SelectedKey.Clone() as byte[];
                    newKeyType = this.SelectedKeyNew.KeyType;
                    keyVerNew = (byte)SelectedKeyNew.SelectedKeyVersion;
                }
                #endregion Key Selection
                #region Diversify Key
                if (DiversifyAuthenticationChangeKey == true)
                {
                    diversifyInput = null;
                    encSessionIndOld = 0x0000;
                    if (NewKeyDiversification == true)
                    { encSessionIndOld |= 0x0002; }
                    if (DiversificationMethodMFP == true)
                    { encSessionIndOld |= 0x20; }
                    if (NewKeyDiversificationOneRound == true)
                    { encSessionIndOld |= 0x0008; }
                    if (OldKeyDiversified == true)
                    { encSessionIndOld |= 0x0004; }
                    if (OldKeyDiversifiedOneRound == true)
                    { encSessionIndOld |= 0x0010; }
                    diversifyInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey, MaskType.Mask_16);
                }
                else
                {
                    encSessionIndOld = 0xFFFF;
                    diversifyInput = null;
                }
                #endregion Diversify Key
                //Set function parameter.
                data.ArgumentMap.Add("DivOption", new List<object> { encSessionIndOld, typeof(UInt16) });
                data.ArgumentMap.Add("UseSWKeyStoreOld", new List<object> { SWKeyStoreOld, typeof(bool) });
                data.ArgumentMap.Add("UseSWKeyStoreNew", new List<object> { SWKeyStoreOld, typeof(bool) });
                data.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                // This is the only argument the other command does not send.
                data.ArgumentMap.Add("KeySetNo", new List<object> { cardKeySetNo, typeof(byte) });
                data.ArgumentMap.Add("KeyNoOld", new List<object> { keyNoOld, typeof(byte) });
                data.ArgumentMap.Add("KeyVersionOld", new List<object> { keyVerOld, typeof(byte) });
                data.ArgumentMap.Add("KeyNoNew", new List<object> { keyNoNew, typeof(byte) });
                data.ArgumentMap.Add("KeyVersionNew", new List<object> { keyVerNew, typeof(byte) });
                data.ArgumentMap.Add("SWKeyOld", new List<object> { origSwKey, typeof(byte[]) });
                data.ArgumentMap.Add("SWKeyNew", new List<object> { newSwKey, typeof(byte[]) });
                data.ArgumentMap.Add("DivInput", new List<object> { diversifyInput, typeof(byte[]) });
                data.ArgumentMap.Add("KeyTypeNew", new List<object> { newKeyType, typeof(string) });
                data.ArgumentMap.Add("KeyTypeOld", new List<object> { origKeyType, typeof(string) });
                m_provider.ExecuteDESFireCommand("EV2ChangeKeyEV2", data);
            }));
        }

        /// <summary>
        /// Replaces the local clone with a new clone of the presenter's store and passes that clone
        /// to every KeyStoreChanged subscriber; subscribers see the new instance, not the old one.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleDESFirePresenterModel modelDESFire = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Assigning through the property replaces the clone outright, so the lazy null check
            // in the getter does not run again.
            KeyStoreModel = modelDESFire.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        //Update Diversify Input when a tag has been activated
        private void OnDesUIDChange(object obj)
        {
            // Runs only while the navigator's module name contains "DESFIRE", compared in upper
            // case, so activations in other modules leave this list alone.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                GALRENIA.Modules.ModuleISOlayers.IProvider provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                // The UID bytes are turned into a hex string and its first two characters are
                // dropped before use.
                string selectedUID = HexStringConverter.ByteArrayToString(provider.SelectedUid, (MaskType.Mask_16)).Remove(0, 2);
                if (selectedUID != null)
                {
                    // The UID is placed first and selected, so a freshly activated card becomes
                    // the default diversification input.
                    DivInputListChangeKey = new ObservableCollection<string> { selectedUID, "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
                    SelectedDivInputChangeKey = DivInputListChangeKey.First();
                }
            }
        }

        //Clear random UID input
        private void ClearDesDivInput(object obj)
        {
            // Uses the same module-name check as OnDesUIDChange, so events from other modules do
            // not reset this list.
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("DESFIRE"))
            {
                // Resets to the two fixed entries and selects the first, dropping any card UID
                // added earlier.
                DivInputListChangeKey = new ObservableCollection<string> { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
                SelectedDivInputChangeKey = DivInputListChangeKey.First();
            }
        }

        #endregion private methods

        #region  overrides

        /// <summary>
        /// Has an empty body, so work is only started through the two commands.
        /// </summary>
        public override void Execute()
        {
        }

        private bool CanExecuteCommand(object arg)
        {
            // Both commands share this check, so they are enabled or disabled together.
            return m_provider.CanExecuteDESFireEV2Command();
        }

        #endregion overrides

        /// <summary>
        /// Applies only to software keys with a master-key change: an AES new key is blocked when
        /// DES or 3K3DES is chosen, and a new key whose type contains "TDEA" is blocked when AES is
        /// chosen. Example: an AES key with MasterKeyChangeDES true sets IsChangekeyEnable to
        /// false. Every other case sets it to true.
        /// </summary>
        private void ChangekeyDisable()
        {
            if (CurrentKeyType == 1)
            {
                if (IsMasterKeyChangeKey == true)
                {
                    // Reading SelectedKeyNew here goes through GetSelectedKey, so the check uses
                    // the key as resolved against the current store.
                    if (SelectedKeyNew.KeyType.Contains("AES") && (MasterKeyChangeDES == true || MasterKeyChange3K3DES == true))
                        IsChangekeyEnable = false;
                    else if (SelectedKeyNew.KeyType.Contains("TDEA") && (MasterKeyChangeAES == true))
                        IsChangekeyEnable = false;
                    else
                        IsChangekeyEnable = true;
                }
                else
                {
                    IsChangekeyEnable = true;
                }
            }
            else
                IsChangekeyEnable = true;
        }

        private void CheckSamNoSam(object obj)
        {
            // A SAM reader flag of 1 in the opened profile selects hardware keys; any other value
            // selects software keys.
            if (ProfileModel.SamReaderFlag == 1)
            {//HW-KEYS
                CurrentKeyType = 0;
            }
            else
            {//SW-KEYS
                CurrentKeyType = 1;
            }
            // The CurrentKeyType setter has already applied the store flags, so this call sets the
            // same values again.
            KeyStore_TypeSelection(CurrentKeyType);
        }

        #region Serialization

        /// <summary>
        /// Writes seventeen values in a fixed order that Deserialize reads back position by
        /// position; adding, removing or reordering an entry here must be mirrored there or the
        /// cast on read fails.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // A null selected key is stored as the last entry of the EV2 security key list,
                // and a null diversification selection as the last entry of the current list, so
                // no null string is written for them.
                formatter.Serialize(stream, (SelectedChangeKey == null) ? StaticViewModel.Instance.SecurityKeyListEV2.Last<string>() : SelectedChangeKey);
                // The selected keys are read through their getters, so the values written are the
                // ones GetSelectedKey resolved at save time.
                formatter.Serialize(stream, SelectedKeyNew);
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
                formatter.Serialize(stream, (SelectedDivInputChangeKey == null) ? DivInputListChangeKey.Last<string>() : SelectedDivInputChangeKey);
                formatter.Serialize(stream, SelectedChangeKeySet);
                formatter.Serialize(stream, IsSecApIdChkdForKeySetForChgKey);
            }
            catch (Exception )
            {
                // Rethrows the original exception unchanged, so a partial write is left for the
                // caller to handle.
                throw;
            }
        }

        /// <summary>
        /// Reads values in the same order Serialize wrote them, and the setters raise notifications
        /// and side effects as each value is applied.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The SelectedChangeKey setter recomputes IsMasterKeyChangeKey from the current
                // app selection, but the stored value read a few steps later overwrites it.
                SelectedChangeKey = (string)formatter.Deserialize(stream);
                // The keys go straight into the deserialized slots rather than through the
                // setters, so the getters resolve them against the current store. They are read
                // before the master-key flags because those setters call ChangekeyDisable, which
                // reads SelectedKeyNew.
                m_DeserializedSelectedKeyNew = (IKeyStoreSWModel)formatter.Deserialize(stream);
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
                // The list is restored before its selection, so the restored selection refers to
                // entries of the restored list.
                DivInputListChangeKey = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInputChangeKey = (string)formatter.Deserialize(stream);
                SelectedChangeKeySet = (string)formatter.Deserialize(stream);
                IsSecApIdChkdForKeySetForChgKey = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so properties applied before the failure keep their new
                // values.
                throw;
            }
        }

        #endregion
    }
}
