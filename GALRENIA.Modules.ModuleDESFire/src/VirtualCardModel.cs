/*
 * Backs a virtual card panel for a DESFire card. It holds the selections bound to the UI: IID,
 * MAC/ENC and external-authenticate key numbers and versions, the HW/SW key-store choice and the
 * configuration options. It turns these into argument maps for the provider's "ISO Select", "ISO
 * External Auth" and "VCA Set Conf" calls, and forwards RF reset, activate idle and get ATS to the
 * ISO 14443A layer 3 and layer 4 models. The three provider calls are queued on the dispatcher and
 * run after the command returns. A successful ISO Select stores the returned FCI, which a later
 * ISO External Auth sends as plain data, so select should run first. The software key list is a
 * clone of the DESFire presenter's key store, replaced and announced through KeyStoreChanged when
 * that store changes, and Serialize and Deserialize persist the selections in one fixed order.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;
    using Microsoft.Practices.Unity;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Input;
    using System.Windows.Threading;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.KeyStore;
    using GALRENIA.Modules.ModuleDESFire.Core;
    using GALRENIA.Modules.ModuleISOlayers;
    using GALRENIA.Modules.ProfileManager;
    using GALRENIA.Modules.ProfileManager.Core;
    using GALRENIA.Resources;

    /// <summary>
    /// The virtual card configuration model which stores different attributes for virtual card configuration and exposes different commands which 
    /// are executed to perform the defined actions.
    /// </summary>
    public class VirtualCardModel : BaseModel, IVirtualCardModel
    {

        #region Private variables

        /// <summary>
        /// Backing value for VCISOEACurrentKeyType; its getter overwrites it with the HW type
        /// whenever ProfileModel.SamReaderFlag is 1.
        /// </summary>
        private int m_VCISOEACurrentKeyType;

        /// <summary>
        /// Resolved from the container under the name "Provider"; it decides every command's
        /// CanExecute result and carries out ISO Select, ISO External Auth and VCA Set Conf.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        // For binding to UI
        private KeyStoreSwModelContainer m_KeyStoreISOEAModel;
        /// <summary>
        /// Last key resolved by SelectedISOEAKey; it is replaced on every read of that property
        /// through KeyStoreHelpers.GetSelectedKey.
        /// </summary>
        private IKeyStoreSWModel m_SelectedISOEAKey;
        private ObservableCollection<string> m_IIDContainer;
        private string m_SelectedIID;
        private ObservableCollection<string> m_SetConfigValue;
        /// <summary>
        /// Starts empty, but the constructor sets it to the first entry of m_SetConfigValue, "00".
        /// </summary>
        private string m_SelectedSetConfigValue = "";
        /// <summary>
        /// Both key-store flags start true until VCISOEAStore_TypeSelection runs, which happens on
        /// every read or write of VCISOEACurrentKeyType and leaves exactly one of them true.
        /// </summary>
        private Nullable<bool> m_VCISOEAHWKeyStore = true;
        private Nullable<bool> m_VCISOEASWKeyStore = true;

        /// <summary>
        /// FCI bytes cloned from the last successful ISO Select; null until then, and
        /// ExecuteCmd_ISOExternalAuth sends it as plnData.
        /// </summary>
        private byte[] m_ReceivedFCIValue;

        /// <summary>
        /// Starts false; ExecuteCmd_ISOSelect clears it before each select and sets it again only
        /// when the returned FCI gives a non-empty hex string.
        /// </summary>
        private Nullable<bool> m_ISOExternalAuthenticateEnableDisable = false;
        /// <summary>
        /// Key numbers and versions are pairs of display text and byte value; only the byte Value
        /// goes into the argument maps.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedVCMacKeyNumber;
        private KeyValuePair<string, byte> m_SelectedVCEncKeyNumber;
        private KeyValuePair<string, byte> m_SelectedISOEAKeyNumber;

        private KeyValuePair<string, byte> m_SelectedVCMacKeyVersion;
        private KeyValuePair<string, byte> m_SelectedVCEncKeyVersion;
        private KeyValuePair<string, byte> m_SelectedISOEAKeyVersion;

        /// <summary>
        /// Only this option starts checked, so unless the user changes the boxes, VCA Set Conf
        /// sends SetConf = 1.
        /// </summary>
        private Nullable<bool> m_IsEnbAddInfoChkd = true;
        private Nullable<bool> m_IsEnbWrappModeChkd = false;
        private Nullable<bool> m_IsEnbTimModeChkd = false;
        private Nullable<bool> m_IsEnbLowerThreshChkd = false;
        private Nullable<bool> m_IsEnbExtendedAPDUChkd = false;
        /// <summary>
        /// Set by CheckSamNoSam on each OpenProfileEvent; ExecuteCmd_ISOSelect checks
        /// ProfileModel.ReaderType itself instead of reading this.
        /// </summary>
        private Nullable<bool> m_IsSAMMode = false;

        // Commands
        private RelayCommand m_Cmd_RfReset;
        /// <summary>
        /// Each command is created on the first read of its property and the same instance is
        /// returned afterwards.
        /// </summary>
        private RelayCommand m_Cmd_ActivateIdle;
        private RelayCommand m_Cmd_GetATS;
        private RelayCommand m_Cmd_ISOSelect;
        private RelayCommand m_Cmd_ISOExternalAuth;
        private RelayCommand m_Cmd_SetConf;

        // For storing the serialized/deserialized key objects
        private IKeyStoreSWModel m_DeserializedSelectedISOEAKey;

        // For updating the key objects on any change from the KeyStore Window for ISO External Authenticate
        private PropertyObserver<KeyStoreSwModelContainer> m_observerISOEAKey;

        /// <summary>
        /// Backing delegate for KeyStoreChanged; the event accessors combine and remove handlers
        /// under m_eventLock.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Guards only adding and removing handlers; raising the event in KeyStoreISOEAItemChanged
        /// reads the delegate without taking this lock.
        /// </summary>
        readonly object m_eventLock = new object();

        #endregion Private variables

        #region events

        /// <summary>
        /// Raised when the key store used for ISO External Authenticate has changed.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Delegates are immutable, so += builds a new combined delegate; the lock keeps
                // two concurrent subscribers from overwriting each other's result.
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

        #endregion events

        #region constructor

        /// <summary>
        /// Initializes a new instance of the VirtualCardModel class.
        /// </summary>
        /// <param name="container">The Unity container to get other required resources.</param>
        public VirtualCardModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Virtual Card", container)
        {
            /*Store unity container*/
            this.m_container = container;

            /*Resolve provider resource*/
            this.m_provider = container.Resolve<IProvider>("Provider");

            m_eventAggregator = eventAggregator;

            // Fixed list of IID hex strings offered for ISO Select; the first entry becomes the
            // default selection.
            m_IIDContainer = new ObservableCollection<string> { "D2760000850100", 
                                                                 "A00000039656434103F0154020D4000D",
                                                                 "00000000000000000000000000000000",
                                                                 "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"}; 
            m_SelectedIID = m_IIDContainer.First();

            // Only "00" and "01" are offered; ExecuteCmd_VcaSetConf maps them to Value 0 and 1.
            m_SetConfigValue = new ObservableCollection<string> { "00", "01" };
            m_SelectedSetConfigValue = m_SetConfigValue.First();

            // First() throws if the shared HW key number or version list is empty, so those lists
            // must be filled before this model is constructed.
            m_SelectedVCMacKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedVCEncKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedISOEAKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();

            m_SelectedVCMacKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedVCEncKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedISOEAKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            // Subscribe to the ProfileEvent to Verify the CAM/SAMOnline type
            m_eventAggregator.GetEvent<OpenProfileEvent>().
                Subscribe(CheckSamNoSam, ThreadOption.UIThread, true);
        }
        #endregion

        #region public Properties

        /// <summary>
        /// Enables ISO External Authenticate in the UI; ExecuteCmd_ISOSelect resets it to false and
        /// sets it back to true only after a non-empty FCI.
        /// </summary>
        public Nullable<bool> VCISOExternalAuthenticateEnableDisable
        {
            get
            {
                return m_ISOExternalAuthenticateEnableDisable;
            }
            set
            {
                m_ISOExternalAuthenticateEnableDisable = value;
                Notify("VCISOExternalAuthenticateEnableDisable");
            }
        }

        /// <summary>
        /// Provides the key model object while retrieving the same in the ISO External Authenticate. 
        ///</summary>
        public KeyStoreSwModelContainer KeyStoreISOEAModel
        {
            get
            {
                // The DESFire presenter is resolved on every read, even when the clone and the
                // observer already exist.
                var keyStoreSwModelPresenter = m_container.Resolve<ModuleDESFirePresenterModel>();

                // The first read stores whatever Clone returns for the presenter's key store; this
                // reference is replaced only when KeyStoreISOEAItemChanged takes a new clone.
                if (m_KeyStoreISOEAModel == null)
                    m_KeyStoreISOEAModel = keyStoreSwModelPresenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

                // Created once; it watches the presenter's own store rather than the clone, so a
                // change made in the KeyStore window calls KeyStoreISOEAItemChanged.
                if (m_observerISOEAKey == null)
                {
                    // Register the property handler to track the changed key
                    m_observerISOEAKey = new PropertyObserver<KeyStoreSwModelContainer>(keyStoreSwModelPresenter.KeyStoreSwModel)
                                               .RegisterHandler(n => n.KeyStoreChanged, KeyStoreISOEAItemChanged);
                }

                return m_KeyStoreISOEAModel;
            }
            set
            {
                // Raises no Notify; listeners learn of a replaced store through KeyStoreChanged,
                // raised in KeyStoreISOEAItemChanged.
                m_KeyStoreISOEAModel = value;
            }
        }

        /// <summary>
        /// Provides the selected key object from the keystore List for performing the ISO External Authenticate.
        /// Assigned with the first key from the reference key store list.
        /// </summary>
        public IKeyStoreSWModel SelectedISOEAKey
        {
            get
            {
                // Re-resolved on every read from the current choice, the key restored by
                // Deserialize and the cloned store; reading KeyStoreISOEAModel here also creates
                // the clone and the observer if they don't exist yet.
                m_SelectedISOEAKey = KeyStoreHelpers.GetSelectedKey(
                                            m_SelectedISOEAKey, m_DeserializedSelectedISOEAKey, KeyStoreISOEAModel);
                return m_SelectedISOEAKey;
            }
            set
            {
                m_SelectedISOEAKey = value;
                Notify("SelectedISOEAKey");
            }
        }

        /// <summary>
        /// Provides all the IID values.
        /// </summary>
        public ObservableCollection<string> IIDContainer
        {
            get { return m_IIDContainer; }
            set
            {
                m_IIDContainer = value;
                Notify("IIDContainer");
            }
        }

        public string SelectedIID
        {
            get { return m_SelectedIID; }
            set
            {
                m_SelectedIID = value;
                Notify("SelectedIID");
            }
        }

        public KeyValuePair<string, byte> SelectedVCMacKeyNumber
        {
            get
            {
                return m_SelectedVCMacKeyNumber;
            }
            set
            {
                m_SelectedVCMacKeyNumber = value;
                Notify("SelectedVCMacKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedVCEncKeyNumber
        {
            get
            {
                return m_SelectedVCEncKeyNumber;
            }
            set
            {
                m_SelectedVCEncKeyNumber = value;
                Notify("SelectedVCEncKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedISOEAKeyNumber
        {
            get
            {
                return m_SelectedISOEAKeyNumber;
            }
            set
            {
                m_SelectedISOEAKeyNumber = value;
                Notify("SelectedISOEAKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedVCMacKeyVersion
        {
            get
            {
                return m_SelectedVCMacKeyVersion;
            }
            set
            {
                m_SelectedVCMacKeyVersion = value;
                Notify("SelectedVCMacKeyVersion");
            }
        }

        public KeyValuePair<string, byte> SelectedVCEncKeyVersion
        {
            get
            {
                return m_SelectedVCEncKeyVersion;
            }
            set
            {
                m_SelectedVCEncKeyVersion = value;
                Notify("SelectedVCEncKeyVersion");
            }
        }

        public KeyValuePair<string, byte> SelectedISOEAKeyVersion
        {
            get
            {
                return m_SelectedISOEAKeyVersion;
            }
            set
            {
                m_SelectedISOEAKeyVersion = value;
                Notify("SelectedISOEAKeyVersion");
            }
        }

        /// <summary>
        /// Selection of SW/HW keystore for ISOExternalAuthenticate
        /// </summary>
        public int VCISOEACurrentKeyType
        {
            get
            {
                // With a SAM reader flagged, the HW store is forced; the getter then applies the
                // type to the HW/SW flags, so merely reading this property changes
                // VCISOEAHWKeyStore and VCISOEASWKeyStore.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_VCISOEACurrentKeyType = (int)GALRENIA.Modules.KeyStore.KeyStoreType.HW;
                }

                VCISOEAStore_TypeSelection(m_VCISOEACurrentKeyType);

                return m_VCISOEACurrentKeyType;
            }
            set
            {
                m_VCISOEACurrentKeyType = value;
                Notify("VCISOEACurrentKeyType");
                // An explicit choice clears SamReaderFlag, so later reads no longer force the HW
                // store.
                ProfileModel.SamReaderFlag = 0;
                VCISOEAStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Switching between HW/SW keystore enable/disable
        /// </summary>
        /// <param name="KeyType"></param>
        public void VCISOEAStore_TypeSelection(int KeyType)
        {
            // Any value that isn't the SW type, including unknown numbers, selects the HW store.
            switch (KeyType)
            {
                case (int)GALRENIA.Modules.KeyStore.KeyStoreType.HW:
                    VCISOEAHWKeyStore = true;
                    VCISOEASWKeyStore = false;
                    break;
                case (int)GALRENIA.Modules.KeyStore.KeyStoreType.SW:
                    VCISOEAHWKeyStore = false;
                    VCISOEASWKeyStore = true;
                    break;
                default:
                    VCISOEAHWKeyStore = true;
                    VCISOEASWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// Provide control for HW key store.
        /// </summary>
        public Nullable<bool> VCISOEAHWKeyStore
        {
            get
            {
                return m_VCISOEAHWKeyStore;
            }
            set
            {
                m_VCISOEAHWKeyStore = value;
                Notify("VCISOEAHWKeyStore");
            }
        }

        /// <summary>
        /// Provide control for SW key store.
        /// </summary>
        public Nullable<bool> VCISOEASWKeyStore
        {
            get
            {
                return m_VCISOEASWKeyStore;
            }
            set
            {
                m_VCISOEASWKeyStore = value;
                Notify("VCISOEASWKeyStore");
            }
        }

        /// <summary>
        /// Provides all the set configuration values.
        /// </summary>
        public ObservableCollection<string> SetConfigValue
        {
            get { return m_SetConfigValue; }
            set
            {
                m_SetConfigValue = value;
                Notify("SetConfigValue");
            }
        }

        /// <summary>
        /// Provides the selected value from the set configuration control collection .
        /// </summary>
        public string SelectedSetConfigValue
        {
            get { return m_SelectedSetConfigValue; }
            set
            {
                m_SelectedSetConfigValue = value;
                Notify("SelectedSetConfigValue");
            }
        }

        /// <summary>
        /// Provides received fci data after ISOSelect command execution.
        /// </summary>
        public byte[] ReceivedFCIValue
        {
            get { return m_ReceivedFCIValue; }
            set
            {
                this.m_ReceivedFCIValue = value;
                Notify("ReceivedFCIValue");
            }
        }

        public Nullable<bool> IsEnbAddInfoChkd
        {
            get { return m_IsEnbAddInfoChkd; }
            set
            {
                m_IsEnbAddInfoChkd = value;
                Notify("IsEnbAddInfoChkd");
            }
        }

        public Nullable<bool> IsEnbWrappModeChkd
        {
            get { return m_IsEnbWrappModeChkd; }
            set
            {
                m_IsEnbWrappModeChkd = value;
                Notify("IsEnbWrappModeChkd");
            }
        }

        public Nullable<bool> IsEnbTimModeChkd
        {
            get { return m_IsEnbTimModeChkd; }
            set
            {
                m_IsEnbTimModeChkd = value;
                Notify("IsEnbTimModeChkd");
            }
        }

        public Nullable<bool> IsEnbLowerThreshChkd
        {
            get { return m_IsEnbLowerThreshChkd; }
            set
            {
                m_IsEnbLowerThreshChkd = value;
                Notify("IsEnbLowerThreshChkd");
            }
        }

        public Nullable<bool> IsEnbExtendedAPDUChkd
        {
            get { return m_IsEnbExtendedAPDUChkd; }
            set
            {
                m_IsEnbExtendedAPDUChkd = value;
                Notify("IsEnbExtendedAPDUChkd");
            }
        }

        public Nullable<bool> IsSAMMode
        {
            get
            {
                return m_IsSAMMode;
            }
            set
            {
                m_IsSAMMode = value;
                Notify("IsSAMMode");
            }
        }

        #endregion public Properties

        #region commands

        /// <summary>
        /// Executes RfReset command.
        /// </summary>
        public ICommand Cmd_RfReset
        {
            get
            {
                // CanExecutePCSCCommand gates RF reset, activate idle and get ATS; the other three
                // commands use CanExecuteCommand.
                return m_Cmd_RfReset ?? (m_Cmd_RfReset = new RelayCommand(ExecuteCmd_RfResete,
                    CanExecutePCSCCommand));
            }
        }

        /// <summary>
        /// Executes ActivateIdle command.
        /// </summary>
        public ICommand Cmd_ActivateIdle
        {
            get
            {
                return m_Cmd_ActivateIdle ?? (m_Cmd_ActivateIdle = new RelayCommand(ExecuteCmd_ActivateIdle,
                    CanExecutePCSCCommand));
            }
        }

        /// <summary>
        /// Executes GetATS command.
        /// </summary>
        public ICommand Cmd_GetATS
        {
            get
            {
                return m_Cmd_GetATS ?? (m_Cmd_GetATS = new RelayCommand(ExecuteCmd_GetATS,
                    CanExecutePCSCCommand));
            }
        }

        /// <summary>
        /// Executes ISOSelect command.
        /// </summary>
        public ICommand Cmd_ISOSelect
        {
            get
            {
                return m_Cmd_ISOSelect ?? (m_Cmd_ISOSelect = new RelayCommand(ExecuteCmd_ISOSelect, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Executes ISOExternalAuthenticate command.
        /// </summary>
        public ICommand Cmd_ISOExternalAuth
        {
            get
            {
                return m_Cmd_ISOExternalAuth ?? (m_Cmd_ISOExternalAuth = new RelayCommand(ExecuteCmd_ISOExternalAuth, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Executes SetConf command.
        /// </summary>
        public ICommand Cmd_SetConf
        {
            get
            {
                return m_Cmd_SetConf ?? (m_Cmd_SetConf = new RelayCommand(ExecuteCmd_VcaSetConf, CanExecuteCommand));
            }
        }

        #endregion commands

        #region Methods

        /// <summary>
        /// Does nothing; the work runs through the ICommand properties.
        /// </summary>
        public override void Execute()
        {
        }
        /// <summary>
        /// Writes ten values in a fixed order that Deserialize reads back one by one; changing the
        /// order, or adding or removing an entry in only one of the two methods, shifts every later
        /// value and breaks the casts there. Only the SW key-store flag is written.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, IIDContainer);
                formatter.Serialize(stream, SelectedIID);
                // Reading SelectedISOEAKey runs GetSelectedKey first, so the written key is the
                // resolved one.
                formatter.Serialize(stream, SelectedISOEAKey);
                formatter.Serialize(stream, m_VCISOEASWKeyStore);

                formatter.Serialize(stream, SelectedVCMacKeyNumber);
                formatter.Serialize(stream, SelectedVCEncKeyNumber);

                formatter.Serialize(stream, SelectedVCMacKeyVersion);
                formatter.Serialize(stream, SelectedVCEncKeyVersion);

                formatter.Serialize(stream, SelectedISOEAKeyNumber);
                formatter.Serialize(stream, SelectedISOEAKeyVersion);
            }
            catch (Exception)
            {

                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // These assignments go through the property setters and raise Notify; the two
                // field assignments below don't.
                IIDContainer = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedIID = (string)formatter.Deserialize(stream);
                // Stored apart from SelectedISOEAKey, so the next read of that property passes it
                // to GetSelectedKey together with the current key store.
                m_DeserializedSelectedISOEAKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // Assigned to the field directly, so no VCISOEASWKeyStore notification is raised
                // and VCISOEAHWKeyStore keeps its previous value until VCISOEAStore_TypeSelection
                // runs again.
                m_VCISOEASWKeyStore = (Nullable<bool>)formatter.Deserialize(stream);

                SelectedVCMacKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedVCEncKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                SelectedVCMacKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedVCEncKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                SelectedISOEAKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedISOEAKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                throw;
            }
        }

        #endregion

        #region can execute commands

        /// <summary>
        /// Whether ISO Select, ISO External Auth and VCA Set Conf are enabled depends only on the
        /// provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        private bool CanExecutePCSCCommand(object arg)
        {
            // Any selected PC/SC reader text other than exactly "Not Used" disables RF reset,
            // activate idle and get ATS, whatever the provider says.
            if (ActionService.CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
                return false;

            return m_provider.CanExecuteDESFireEV2Command();
        }

        #endregion can execute commands

        #region KeyStore model Methods
        /// <summary>
        /// Calls the KeyStore Item Change, to update with the altered key.
        /// </summary>
        /// <param name="container">The Key Store Model Container</param>
        private void KeyStoreISOEAItemChanged(KeyStoreSwModelContainer container)
        {
            // Replaces the stored store with a fresh Clone of the presenter's store.
            var keyStoreSwModelPresenter = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreISOEAModel = keyStoreSwModelPresenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Invoke external event handler 
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            // The delegate was copied to a local first, so an unsubscribe on another thread
            // between the null check and the call can't leave a null to invoke; subscribers
            // receive the new clone.
            if (handler != null)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreISOEAModel));
        }
        #endregion KeyStore model Methods

        #region DESFire Execution Methods
        private void ExecuteCmd_RfResete(object arg)
        {
            // The layer 3 model is resolved by its registration name on each run; if its command
            // can't execute, the click does nothing and reports nothing.
            var iso14443AL3Presenter = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");

            if (iso14443AL3Presenter.RFResetCommand.CanExecute(null))
                iso14443AL3Presenter.RFResetCommand.Execute(null);
        }

        private void ExecuteCmd_ActivateIdle(object arg)
        {
            var iso14443AL3Presenter = m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3");

            if (iso14443AL3Presenter.ActivateIdleCommand.CanExecute(null))
                iso14443AL3Presenter.ActivateIdleCommand.Execute(null);
        }

        private void ExecuteCmd_GetATS(object arg)
        {
            // Get ATS goes to the layer 4 model, resolved as "ISO14443A Layer 4", with the same
            // silent CanExecute check.
            var iso14443AL4Presenter = m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4");

            if (iso14443AL4Presenter.GetATSCommand.CanExecute(null))
                iso14443AL4Presenter.GetATSCommand.Execute(null);
        }

        private void ExecuteCmd_ISOSelect(object arg)
        {
            // Queued with BeginInvoke at Normal priority, so the command returns at once and the
            // select runs later on the dispatcher thread; a second click before then queues a
            // second select.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart
                (
                    delegate()
                    {
                        var args = new ActionService.DesData();
                        // Cleared first, so a failed select or an empty FCI leaves external
                        // authentication disabled.
                        VCISOExternalAuthenticateEnableDisable = false;

                        // The DFName bytes come from the selected IID text through
                        // HexStringConverter with no mask.
                        var dfName = HexStringConverter.StringToByteArray(this.SelectedIID, MaskType.None);
                        // SelectionControl is always 4 and Option always 0 in this call.
                        const byte configcontrl = 4; // Fixed as 0x04
                        byte option = 0; //Currently default set as 0x00

                        var macKeyNr    = SelectedVCMacKeyNumber.Value;
                        var macKeyVer   = SelectedVCMacKeyVersion.Value;

                        var encKeyNr    = SelectedVCEncKeyNumber.Value;
                        var encKeyVer   = SelectedVCEncKeyVersion.Value;

                        // SAM mode is decided here from ReaderType containing "SAM", which is
                        // case-sensitive, not from IsSAMMode.
                        bool isSAMMode  = ProfileModel.ReaderType.Contains("SAM");

                        args.ArgumentMap.Add("SelectionControl", new List<object> { configcontrl, typeof(byte) });
                        args.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                        args.ArgumentMap.Add("DFName", new List<object> { dfName, typeof(byte[]) });
                        args.ArgumentMap.Add("IsSAMMode", new List<object> { isSAMMode, typeof(bool) });
                        // The MAC and ENC key numbers and versions are added only for SAM readers;
                        // otherwise the map holds just SelectionControl, Option, DFName and
                        // IsSAMMode.
                        if (isSAMMode)
                        {
                            args.ArgumentMap.Add("MacKeyNo", new List<object> { macKeyNr, typeof(byte) });
                            args.ArgumentMap.Add("MacKeyVersion", new List<object> { macKeyVer, typeof(byte) });

                            args.ArgumentMap.Add("EncKeyNo", new List<object> { encKeyNr, typeof(byte) });
                            args.ArgumentMap.Add("EncKeyVersion", new List<object> { encKeyVer, typeof(byte) });
                        }

                        // Only the returned Status and the first element of its "FCI" entry are
                        // read back.
                        var returnedData = m_provider.ExecuteDESFireCommand("ISO Select", args);

                        // A status other than Success, an empty argument map or a null FCI leaves
                        // ReceivedFCIValue as the previous select left it.
                        if (returnedData.Status == (int)StatusCode.Success)
                        {
                            if (returnedData.ArgumentMap.Count > 0)
                            {
                                if (returnedData.ArgumentMap["FCI"][0] != null)
                                {
                                    // Two clones are taken: ReceivedFCIValue keeps one for later
                                    // authentication, and this one only feeds the hex-string
                                    // check.
                                    var selectResult = (byte[])(((byte[])returnedData.ArgumentMap["FCI"][0])).Clone();

                                    ReceivedFCIValue = (byte[])(((byte[])returnedData.ArgumentMap["FCI"][0])).Clone();

                                    var readValueAsStr = HexStringConverter.ByteArrayToString2(selectResult, MaskType.None);

                                    // Only a non-empty hex string re-enables external
                                    // authentication.
                                    if (readValueAsStr != String.Empty)
                                        VCISOExternalAuthenticateEnableDisable = true;
                                }

                            }
                        }

                    }

                ));
        }

        private void ExecuteCmd_ISOExternalAuth(object arg)
        {
            // Also queued on the dispatcher; the provider's result is not inspected here.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart
                (

                    delegate()
                    {
                        var args = new ActionService.DesData();

                        byte[] dataWithKeyState = null;
                        byte[] swKey = null;
                        // Defaults for the HW store are no key bytes, type "AES", and the HW key
                        // number and version bytes widened to ushort.
                        String keyType = "AES";

                        ushort keyID = SelectedISOEAKeyNumber.Value;
                        ushort keyVram = SelectedISOEAKeyVersion.Value;

                        // The check == true is false for both false and null, so only an explicit
                        // SW choice takes number, version, key bytes and type from
                        // SelectedISOEAKey. Example: with HW chosen, number byte 2 and version
                        // byte 0 go out as VcFCIKeyNo 2 and VcFCIKeyVersion 0 with a null SWKey.
                        if (VCISOEASWKeyStore == true)
                        {
                            keyID = SelectedISOEAKey.KeyNr;
                            keyVram = SelectedISOEAKey.SelectedKeyVersion;

                            // Array.Clone gives the provider its own copy of the key bytes rather
                            // than the store's array.
                            swKey = (byte[])SelectedISOEAKey.SelectedKey.Clone();
                            keyType = SelectedISOEAKey.KeyType;
                        }

                        // Without a prior successful ISO Select, plnData is sent as null.
                        if (ReceivedFCIValue != null)
                            dataWithKeyState = ReceivedFCIValue;

                        args.ArgumentMap.Add("VcFCIKeyNo", new List<object> { keyID, typeof(UInt16) });
                        args.ArgumentMap.Add("VcFCIKeyVersion", new List<object> { keyVram , typeof(UInt16) });
                        args.ArgumentMap.Add("plnData", new List<object> { dataWithKeyState, typeof(byte[]) });
                        // The nullable flag is passed as it is, tagged as bool.
                        args.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { VCISOEASWKeyStore, typeof(bool) });
                        args.ArgumentMap.Add("SWKey", new List<object> { swKey, typeof(byte[]) });
                        args.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(String) });

                        m_provider.ExecuteDESFireCommand("ISO External Auth", args);
                    }

                ));
        }

        /// <summary>
        /// Queued on the dispatcher like the other provider calls; the result is not read.
        /// </summary>
        private void ExecuteCmd_VcaSetConf(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart
                (

                    delegate()
                    {
                        var args = new ActionService.DesData();
                        // Both values start at 0, which is sent when no option is checked or the
                        // selected value is neither "00" nor "01".
                        ushort setconfValue = 0;
                        ushort configValue = 0;

                        if (SelectedSetConfigValue == "00")
                            configValue = 0;
                        else if (SelectedSetConfigValue == "01")
                            configValue = 1;

                        // Only the first checked option in this order is sent; for example, with
                        // Add Info and Timing both checked, SetConf is 1 and the timing choice is
                        // dropped.
                        if (IsEnbAddInfoChkd == true)
                            setconfValue = 1;
                        else if (IsEnbWrappModeChkd == true)
                            setconfValue = 2;
                        else if (IsEnbTimModeChkd == true)
                            setconfValue = 3;
                        else if (IsEnbLowerThreshChkd == true)
                            setconfValue = 4;
                        else if (IsEnbExtendedAPDUChkd == true)
                            setconfValue = 5;

                        args.ArgumentMap.Add("SetConf", new List<object> { setconfValue, typeof(ushort) });
                        args.ArgumentMap.Add("Value", new List<object> { configValue, typeof(ushort) });

                        m_provider.ExecuteDESFireCommand("VCA Set Conf", args);
                    }

                ));
        }



        /// <summary>
        /// This method checks the reader type and sets the IsSAMMode Nullable boolean value appropriately. 
        /// </summary>
        /// <param name="obj">None</param>
        private void CheckSamNoSam(object obj)
        {
            // Runs on the UI thread for every OpenProfileEvent, because the constructor subscribes
            // with ThreadOption.UIThread and keeps the subscriber reference alive; the Contains
            // check is case-sensitive.
            if (ProfileModel.ReaderType.Contains("SAM"))
            {
                this.IsSAMMode = true;
                return;
            }

            this.IsSAMMode = false;
        }
        #endregion DESFire Execution Methods
    }
}
