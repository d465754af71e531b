/*
 * Lets the virtual card page send MIFARE Plus virtual card selection and proximity check commands,
 * built from the keys and hex values the user picks. Each button's command is built once by
 * Command and cached by name. It runs its action later on the dispatcher, and only while the
 * provider says commands may run. The actions fill an MfpData argument map from the current
 * selections and pass it to the provider under a command name. The four key selectors each hold a
 * separate clone of the presenter's key store and are cloned again whenever that store reports a
 * change. Serialize and Deserialize persist seven of the selections in a fixed order.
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
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Model of the Virtual Card page (its view is a Lite page): the virtual card selection
    /// (VC support, VC support last, select and deselect) with the encryption, MAC and VC keys,
    /// and the proximity check with its key. The EV1 page's model derives from it.
    /// </summary>
    public class VirtualCardModel : BaseModel, IVirtualCardModel
    {
        #region members

        protected readonly IUnityContainer m_container;
        protected readonly IProvider m_provider;
        /// <summary>
        /// One clone per selector, so each of the four lists keeps its own selection state.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreEncryptionModel;
        private KeyStoreSwModelContainer m_KeyStoreMacModel;
        private KeyStoreSwModelContainer m_KeyStoreVCModel;
        private KeyStoreSwModelContainer m_KeyStoreProximityModel;
        /// <summary>
        /// Null until the user picks a key. The commands then send key number 0, version 0, no key
        /// bytes and the "AES" type, with the matching Use…SWKeyStore flag false.
        /// </summary>
        private IKeyStoreSWModel m_SelectedEncryptionKey;
        private IKeyStoreSWModel m_SelectedMacKey;
        private IKeyStoreSWModel m_SelectedVCKey;
        private IKeyStoreSWModel m_SelectedProximityKey;
        /// <summary>
        /// Created on the first key store read and kept, so the change handler is registered only
        /// once however many selectors are read.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private ObservableCollection<string> m_IIDContainer;
        private string m_SelectedIID;
        private ObservableCollection<string> m_RndQContainer;
        private string m_SelectedRndQ;
        private ObservableCollection<string> m_PCDCapsContainer;
        private string m_SelectedPCDCaps;
        private ObservableCollection<string> m_IterationsPCConatainer;
        private string m_SelectedIterationsPC;
        private ObservableCollection<string> m_RndCContainer;
        private string m_SelectedRndC;
        private bool? m_UseRndQ = false;
        private bool? m_UsePCDCaps = false;
        private bool? m_GenerateRndC = true;
        /// <summary>
        /// Stays 0 until Virtual Card Support Last succeeds. After that it keeps its last value,
        /// even when a later call fails.
        /// </summary>
        private int m_numValidIids;
        /// <summary>
        /// One command object per name, so repeated reads of a command property return the same
        /// instance.
        /// </summary>
        private readonly Dictionary<string, ICommand> m_commands = new Dictionary<string, ICommand>();
        /// <summary>
        /// Backing delegate for KeyStoreChanged, raised by KeyStoreItemChanged after the selectors
        /// have been refreshed.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { m_KeyStoreChanged += value; }
            remove { m_KeyStoreChanged -= value; }
        }

        #endregion

        /// <summary>
        /// The public page uses the fixed name "Virtual Card". Derived models pass their own name
        /// through the protected constructor.
        /// </summary>
        public VirtualCardModel(IUnityContainer container)
            : this("Virtual Card", container)
        {
        }

        protected VirtualCardModel(string commandName, IUnityContainer container)
            : base(commandName, container)
        {
            m_container = container;
            // Resolves the provider registered under this name. All Mfp commands and the
            // CanExecute check go through it.
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            // Each list starts with default entries and its selection set to the first one, so the
            // commands never read a null selection. Iterations, for example, start at "1".
            m_IIDContainer = new ObservableCollection<string> { "00000000000000000000000000000000" };
            m_SelectedIID = m_IIDContainer.First();
            m_RndQContainer = new ObservableCollection<string> { "0000000000000000" };
            m_SelectedRndQ = m_RndQContainer.First();
            m_PCDCapsContainer = new ObservableCollection<string> { "000000", "FFFFFF" };
            m_SelectedPCDCaps = m_PCDCapsContainer.First();
            m_IterationsPCConatainer = new ObservableCollection<string> { "1", "2", "4", "8" };
            m_SelectedIterationsPC = m_IterationsPCConatainer.First();
            m_RndCContainer = new ObservableCollection<string> { "0000000000000000" };
            m_SelectedRndC = m_RndCContainer.First();
        }

        #region property

        /// <summary>
        /// The four selectors each work on their own copy of the presenter's key store.
        /// </summary>
        private KeyStoreSwModelContainer KeyStoreCopy()
        {
            // The presenter is resolved on every call rather than stored.
            ModuleMfpPresenterModel presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();
            if (m_observer == null)
            {
                m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel).
                    RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
            }
            // Every call returns a new clone, so the four selectors never share one object.
            return presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
        }

        public KeyStoreSwModelContainer KeyStoreEncryptionModel
        {
            // Filled on the first read only; after that only a setter or KeyStoreItemChanged
            // replaces it.
            get { return m_KeyStoreEncryptionModel ?? (m_KeyStoreEncryptionModel = KeyStoreCopy()); }
            set { m_KeyStoreEncryptionModel = value; Notify("KeyStoreEncryptionModel"); }
        }

        public IKeyStoreSWModel SelectedEncryptionKey
        {
            get { return m_SelectedEncryptionKey; }
            set { m_SelectedEncryptionKey = value; Notify("SelectedEncryptionKey"); }
        }

        public KeyStoreSwModelContainer KeyStoreMacModel
        {
            get { return m_KeyStoreMacModel ?? (m_KeyStoreMacModel = KeyStoreCopy()); }
            set { m_KeyStoreMacModel = value; Notify("KeyStoreMacModel"); }
        }

        public IKeyStoreSWModel SelectedMacKey
        {
            get { return m_SelectedMacKey; }
            set { m_SelectedMacKey = value; Notify("SelectedMacKey"); }
        }

        public KeyStoreSwModelContainer KeyStoreVCModel
        {
            get { return m_KeyStoreVCModel ?? (m_KeyStoreVCModel = KeyStoreCopy()); }
            set { m_KeyStoreVCModel = value; Notify("KeyStoreVCModel"); }
        }

        public IKeyStoreSWModel SelectedVCKey
        {
            get { return m_SelectedVCKey; }
            set { m_SelectedVCKey = value; Notify("SelectedVCKey"); }
        }

        public KeyStoreSwModelContainer KeyStoreProximityModel
        {
            get { return m_KeyStoreProximityModel ?? (m_KeyStoreProximityModel = KeyStoreCopy()); }
            set { m_KeyStoreProximityModel = value; Notify("KeyStoreProximityModel"); }
        }

        public IKeyStoreSWModel SelectedProximityKey
        {
            get { return m_SelectedProximityKey; }
            set { m_SelectedProximityKey = value; Notify("SelectedProximityKey"); }
        }

        public ObservableCollection<string> IIDContainer
        {
            get { return m_IIDContainer; }
            set { m_IIDContainer = value; Notify("IIDContainer"); }
        }

        public string SelectedIID
        {
            get { return m_SelectedIID; }
            set { m_SelectedIID = value; Notify("SelectedIID"); }
        }

        public ObservableCollection<string> RndQContainer
        {
            get { return m_RndQContainer; }
            set { m_RndQContainer = value; Notify("RndQContainer"); }
        }

        public string SelectedRndQ
        {
            get { return m_SelectedRndQ; }
            set { m_SelectedRndQ = value; Notify("SelectedRndQ"); }
        }

        public ObservableCollection<string> PCDCapsContainer
        {
            get { return m_PCDCapsContainer; }
            set { m_PCDCapsContainer = value; Notify("PCDCapsContainer"); }
        }

        public string SelectedPCDCaps
        {
            get { return m_SelectedPCDCaps; }
            set { m_SelectedPCDCaps = value; Notify("SelectedPCDCaps"); }
        }

        public ObservableCollection<string> IterationsPCConatainer
        {
            get { return m_IterationsPCConatainer; }
            set { m_IterationsPCConatainer = value; Notify("IterationsPCConatainer"); }
        }

        public string SelectedIterationsPC
        {
            get { return m_SelectedIterationsPC; }
            set { m_SelectedIterationsPC = value; Notify("SelectedIterationsPC"); }
        }

        public ObservableCollection<string> RndCContainer
        {
            get { return m_RndCContainer; }
            set { m_RndCContainer = value; Notify("RndCContainer"); }
        }

        public string SelectedRndC
        {
            get { return m_SelectedRndC; }
            set { m_SelectedRndC = value; Notify("SelectedRndC"); }
        }

        public bool? UseRndQ
        {
            get { return m_UseRndQ; }
            set { m_UseRndQ = value; Notify("UseRndQ"); }
        }

        public bool? UsePCDCaps
        {
            get { return m_UsePCDCaps; }
            set { m_UsePCDCaps = value; Notify("UsePCDCaps"); }
        }

        public bool? GenerateRndC
        {
            get { return m_GenerateRndC; }
            set { m_GenerateRndC = value; Notify("GenerateRndC"); }
        }

        #endregion

        #region Icommands

        /// <summary>
        /// Only the first execute passed for a name is kept. Later calls with the same name return
        /// the cached command and drop their argument.
        /// </summary>
        private ICommand Command(string name, Action execute)
        {
            ICommand command;
            if (!m_commands.TryGetValue(name, out command))
            {
                // The action is queued with BeginInvoke, so Execute returns before the command has
                // run. CanExecute asks the provider each time.
                command = new RelayCommand(arg => Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() => execute())),
                                           arg => m_provider.CanExecuteMfpCommand());
                m_commands.Add(name, command);
            }
            return command;
        }

        public ICommand Cmd_RfReset
        {
            // A new ActionService is created per click and sent an empty RwdData.
            get { return Command("RfReset", () => ((IRwdDao)new ActionService.ActionService()).RFReset(new RwdData())); }
        }

        public ICommand Cmd_ActivateIdle
        {
            // Uses the same fixed ISO arguments as Get ATS, but calls ActivateIdle on a fresh
            // ActionService.
            get { return Command("ActivateIdle", () => IsoLayers().ActivateIdle(IsoLayersArguments())); }
        }

        /// <summary>
        /// RATS with the largest frame size and CID 0, as the security level check sends it.
        /// </summary>
        public ICommand Cmd_GetATS
        {
            get { return Command("GetATS", () => IsoLayers().ActivateCard(IsoLayersArguments())); }
        }

        public ICommand Cmd_MfpVCS
        {
            // Passes false, so this request carries the key and IID arguments but no PCDCaps.
            get { return Command("VCS", () => m_provider.ExecuteMfpCommand("Virtual Card Support", SelectionArguments(false))); }
        }

        /// <summary>
        /// The number of valid IIDs it reports is the one Select Virtual Card then uses.
        /// </summary>
        public ICommand Cmd_MfpVCLS
        {
            get
            {
                return Command("VCLS", () =>
                {
                    // Passes true, so PCDCaps is added to the same arguments Virtual Card Support
                    // sends.
                    var result = m_provider.ExecuteMfpCommand("Virtual Card Support Last", SelectionArguments(true));
                    // The count is read only when a result came back with Status 0.
                    if (result != null && result.Status == 0)
                        m_numValidIids = (int)result.ArgumentMap["NumValidIIDs"][0];
                });
            }
        }

        public ICommand Cmd_MfpSVC
        {
            get
            {
                return Command("SVC", () =>
                {
                    var data = new MfpData();
                    // The VC key's type is also sent as MACKeyType, so this command uses a single
                    // key.
                    Add(data, "UseVCSWKeyStore", SelectedVCKey != null);
                    Add(data, "VCKeyNo", KeyNumber(SelectedVCKey));
                    Add(data, "VCKeyVersion", KeyVersion(SelectedVCKey));
                    Add(data, "VCKey", KeyBytes(SelectedVCKey));
                    // Needs Virtual Card Support Last to have run first. Otherwise 0 is sent.
                    Add(data, "NumValidIIDs", m_numValidIids);
                    Add(data, "MACKeyType", KeyType(SelectedVCKey));
                    m_provider.ExecuteMfpCommand("Select Virtual Card", data);
                });
            }
        }

        public ICommand Cmd_MfpDVC
        {
            // Takes no arguments, so an empty MfpData is sent.
            get { return Command("DVC", () => m_provider.ExecuteMfpCommand("Deselect Virtual Card", new MfpData())); }
        }

        /// <summary>
        /// The proximity check runs whole (prepare, check, verify): the library has no DAO for a
        /// single step, so the three step buttons and the combined one all send it.
        /// </summary>
        public ICommand Cmd_MfpPPC
        {
            get { return Cmd_MfpPC; }
        }

        public ICommand Cmd_MfpPC
        {
            // The ProximityCheck method group binds to the runtime type, so an override in a
            // derived model runs for all four proximity buttons.
            get { return Command("PC", ProximityCheck); }
        }

        public ICommand Cmd_MfpVPC
        {
            get { return Cmd_MfpPC; }
        }

        public ICommand Cmd_MfpPPCandPCandVPC
        {
            get { return Cmd_MfpPC; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Each argument becomes a two-item list of the value and the compile-time type T. A null
        /// key from KeyBytes is still sent with typeof(byte[]).
        /// </summary>
        private static void Add<T>(MfpData data, string name, T value)
        {
            data.ArgumentMap.Add(name, new List<object> { value, typeof(T) });
        }

        /// <summary>
        /// Keeps the null case out of every caller: no key gives number 0.
        /// </summary>
        protected static int KeyNumber(IKeyStoreSWModel key)
        {
            return key == null ? 0 : key.KeyNr;
        }

        protected static int KeyVersion(IKeyStoreSWModel key)
        {
            return key == null ? 0 : key.SelectedKeyVersion;
        }

        protected static byte[] KeyBytes(IKeyStoreSWModel key)
        {
            // Array.Clone gives the provider a new array, so anything it writes cannot change the
            // bytes held by the key store entry.
            return key == null ? null : key.SelectedKey.Clone() as byte[];
        }

        /// <summary>
        /// With no key selected the type defaults to "AES".
        /// </summary>
        protected static string KeyType(IKeyStoreSWModel key)
        {
            return key == null ? "AES" : key.KeyType;
        }

        private static IIsoLayersDao IsoLayers()
        {
            // A new ActionService instance is returned on each call; nothing is kept between
            // commands.
            return new ActionService.ActionService();
        }

        private static IsoLayersData IsoLayersArguments()
        {
            // Builds a fresh map on every call, holding fixed values only and nothing from the
            // page.
            var data = new IsoLayersData();
            data.ArgumentMap.Add("DisableLoging", new List<object> { false, typeof(bool) });
            data.ArgumentMap.Add("Fsdi", new List<object> { (byte)0x08, typeof(byte) });
            data.ArgumentMap.Add("Cid", new List<object> { (byte)0x00, typeof(byte) });
            data.ArgumentMap.Add("Dri", new List<object> { (byte)0x00, typeof(byte) });
            data.ArgumentMap.Add("Dsi", new List<object> { (byte)0x00, typeof(byte) });
            return data;
        }

        private MfpData SelectionArguments(bool last)
        {
            var data = new MfpData();
            Add(data, "UseVCEncSWKeyStore", SelectedEncryptionKey != null);
            Add(data, "UseVCMacSWKeyStore", SelectedMacKey != null);
            Add(data, "EncryptionKeyNo", KeyNumber(SelectedEncryptionKey));
            Add(data, "EncryptionKeyVersion", KeyVersion(SelectedEncryptionKey));
            Add(data, "EncryptionKey", KeyBytes(SelectedEncryptionKey));
            Add(data, "MacKeyNo", KeyNumber(SelectedMacKey));
            Add(data, "MacKeyVersion", KeyVersion(SelectedMacKey));
            Add(data, "MacKey", KeyBytes(SelectedMacKey));
            Add(data, "IID", SelectedIID.StringToByteArray(MaskType.HexString));
            Add(data, "ENCKeyType", KeyType(SelectedEncryptionKey));
            Add(data, "MACKeyType", KeyType(SelectedMacKey));
            // With UsePCDCaps unchecked or null, three zero bytes are sent in place of the
            // selected PCDCaps.
            if (last)
                Add(data, "PCDCaps", UsePCDCaps == true ? SelectedPCDCaps.StringToByteArray(MaskType.HexString) : new byte[3]);
            return data;
        }

        protected virtual void ProximityCheck()
        {
            var data = new MfpData();
            Add(data, "UsePCSWKeyStore", SelectedProximityKey != null);
            // The nullable checkbox becomes a byte, and only true gives 1. With false or null, 0
            // is sent and the selected RndC is still included.
            Add(data, "GenerateRndC", GenerateRndC == true ? (byte)1 : (byte)0);
            Add(data, "RndC", SelectedRndC.StringToByteArray(MaskType.HexString));
            Add(data, "Pps1", (byte)0x00);
            // Parses the chosen iteration text, so "8" becomes byte 8. Text that is not a number
            // from 0 to 255 makes Convert.ToByte throw.
            Add(data, "NumSteps", Convert.ToByte(SelectedIterationsPC));
            Add(data, "ProxKeyNo", KeyNumber(SelectedProximityKey));
            Add(data, "ProxKeyVersion", KeyVersion(SelectedProximityKey));
            Add(data, "ProxKey", KeyBytes(SelectedProximityKey));
            Add(data, "KeyType", KeyType(SelectedProximityKey));
            m_provider.ExecuteMfpCommand("Proximity Check", data);
        }

        /// <summary>
        /// The presenter's key store changed: the selectors take fresh copies and the view is told.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Clones are taken from the presenter's store, not from the argument.
            var store = m_container.Resolve<ModuleMfpPresenterModel>().KeyStoreSwModel;
            KeyStoreEncryptionModel = store.Clone() as KeyStoreSwModelContainer;
            KeyStoreMacModel = store.Clone() as KeyStoreSwModelContainer;
            KeyStoreVCModel = store.Clone() as KeyStoreSwModelContainer;
            KeyStoreProximityModel = store.Clone() as KeyStoreSwModelContainer;

            // Copies the delegate before the null check, so a handler removed in between cannot
            // cause a null call. Handlers receive the presenter's store itself, not a clone.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(store));
            }
        }

        /// <summary>
        /// Does nothing; the page acts only through its commands.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes seven values in a fixed order. Deserialize reads them back in that same order, so
        /// any change here must be made in both methods. Key selections, RndQ and UseRndQ are not
        /// saved.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            formatter.Serialize(stream, m_IIDContainer);
            formatter.Serialize(stream, m_SelectedIID);
            formatter.Serialize(stream, m_SelectedPCDCaps);
            formatter.Serialize(stream, m_SelectedIterationsPC);
            formatter.Serialize(stream, m_SelectedRndC);
            formatter.Serialize(stream, m_UsePCDCaps);
            formatter.Serialize(stream, m_GenerateRndC);
        }

        /// <summary>
        /// Assigns through the properties, so the view is notified of each restored value. The IID
        /// list is replaced as a whole.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            IIDContainer = (ObservableCollection<string>)formatter.Deserialize(stream);
            SelectedIID = (string)formatter.Deserialize(stream);
            SelectedPCDCaps = (string)formatter.Deserialize(stream);
            SelectedIterationsPC = (string)formatter.Deserialize(stream);
            SelectedRndC = (string)formatter.Deserialize(stream);
            UsePCDCaps = (bool?)formatter.Deserialize(stream);
            GenerateRndC = (bool?)formatter.Deserialize(stream);
        }

        #endregion
    }
}
