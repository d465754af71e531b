/*
 * Backs the "Security Level 0" settings screen. SL0Model holds the block, the key number and
 * version, the diversification input, the CAPS value, the key-store choice and the data rows, and
 * announces each change through Notify for binding. Its five commands queue work on the
 * Dispatcher, pack the current selections into an MfpData argument map and pass it by name to the
 * provider resolved as "Mfp Provider", whose CanExecuteMfpPCSCCommand gates all of them. A clone
 * of the presenter's software key store is kept, replaced whenever the original raises
 * KeyStoreChanged, and used to restore the chosen key after Deserialize. HexASCiiConverter turns
 * hex text into characters for display and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ActionService;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Regions;

using Microsoft.Practices.Composite;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using System.Windows.Input;
using System.Windows.Markup;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;

using GALRENIA.Modules;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;
using System.Windows.Data;


namespace GALRENIA.Modules.ModuleMfp
{   
    /// <summary>
    /// Passes "Security Level 0" and the container to BaseModel; the container is also kept to
    /// resolve the provider and the presenter model whose key store is cloned.
    /// </summary>
    public class SL0Model : BaseModel, ISL0Model
    {
        /// <summary>
        /// Key store choice as an integer: 0 selects the software store, 1 or any other value the
        /// hardware store, as mapped by KeyStore_TypeSelection.
        /// </summary>
        private int m_currentKeyType;

        /// <summary>
        /// Guards only the add and remove of KeyStoreChanged handlers; raising the event copies the
        /// delegate instead of taking this lock.
        /// </summary>
        private readonly object m_eventLock = new object();
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        private List<string> m_MifareBlockList;
        private string m_SelectedMifareBlock;

        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;

        private ObservableCollection<string> m_CAPSList;
        private string m_SelectedCAPS;

        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Key read back by Deserialize; the SelectedKey getter hands it to GetSelectedKey together
        /// with the current key store clone.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// Created on the first read of KeyStoreModel and held here; its handler refreshes the
        /// clone through KeyStoreItemChanged.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        private ObservableCollection<MifareData> m_MifareData;
        /// <summary>
        /// Rows chosen for WritePerso; each entry produces its own provider call.
        /// </summary>
        private List<MifareData> m_SelectedMifareData;

        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { lock (m_eventLock) { m_KeyStoreChanged += value; } }
            remove { lock (m_eventLock) { m_KeyStoreChanged -= value; } }
        }

        /// <summary>
        /// These nullable flags are read by the commands with true == checks, so null behaves like
        /// false.
        /// </summary>
        private bool? m_DiversifyAuthentication = false;
        private bool? m_UseCAPS = false;

        /// <summary>
        /// Starts on the hardware store, the same pair KeyStore_TypeSelection sets for a type of 1.
        /// </summary>
        private bool? m_HWKeyStore = true;
        private bool? m_SWKeyStore = false;

        private bool? m_Layer4Authentication = false;

        #region Constructor
        public SL0Model(IUnityContainer container)
            : base("Security Level 0", container)
        {
            m_container = container;

            // Resolved by the registration name "Mfp Provider"; Unity throws here if no such named
            // registration exists.
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            m_MifareBlockList = new List<string>();
            m_MifareBlockList.Add("8000");
            // The list has a single entry, so Last picks "8000" as the initial block.
            m_SelectedMifareBlock = m_MifareBlockList.Last<string>();

            m_KeyNumbers = new Dictionary<string, byte>();
            // Builds 128 entries keyed by two-digit uppercase hex, e.g. i = 10 gives "0A" -> 10
            // and i = 127 gives "7F" -> 127.
            for (int i = 0; i <= 0x7F; i++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First<KeyValuePair<string, byte>>();

            m_KeyVersionContainer = new Dictionary<string, byte>();
            // Same scheme over the full byte range, 256 entries from "00" to "FF"; the counter is
            // an int, so i <= 0xFF ends the loop where a byte counter would wrap to 0.
            for (int i = 0; i <= 0xFF; i++)
            {
                m_KeyVersionContainer.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First<KeyValuePair<string, byte>>();
           
            // Two preset 32-digit hex strings; the selection starts on the first.
            m_DivInputList = new ObservableCollection<string>() { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInput = m_DivInputList.First<string>();

            m_CAPSList = new ObservableCollection<string>() { "000000000000", "FFFFFFFFFFFF" };
            m_SelectedCAPS = m_CAPSList.First<string>();

            // Starts with one default-constructed row that is also preselected, so WritePerso has
            // one row to send before anything is edited.
            m_MifareData = new ObservableCollection<MifareData>() { new MifareData() };
            m_SelectedMifareData = new List<MifareData>() { m_MifareData.First() };
            
        }
        #endregion

        #region Properties

        /// <summary>
        /// Both store flags are normally set as a pair by KeyStore_TypeSelection; setting one
        /// directly leaves the other unchanged.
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
        /// Replacing the list raises a change notice, but adding to it does not, since it is a
        /// plain List.
        /// </summary>
        public List<string> MifareBlockList
        {
            get { return m_MifareBlockList; }
            set
            {
                m_MifareBlockList = value;

                Notify("MifareBlockList");
            }
        }

        public string SelectedMifareBlock
        {
            get
            {
                return m_SelectedMifareBlock;
            }
            set
            {
                m_SelectedMifareBlock = value;

                Notify("SelectedMifareBlock");
            }
        }

        /// <summary>
        /// Read-only: the lookup is fixed at construction and only the selection changes.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        /// <summary>
        /// Its Value is the byte sent as KeyNo unless the software store is active, in which case
        /// SelectedKey.KeyNr is used instead.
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

                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<string, byte> KeyVersionContainer
        {
            get { return m_KeyVersionContainer; }
        }

        /// <summary>
        /// Its Value is sent as KeyVersion unless the software store is active, in which case
        /// SelectedKey.SelectedKeyVersion is used.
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
        /// When true, SelectedDivInput is converted to bytes and sent as DivInput; otherwise
        /// DivInput is sent with a null value.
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
            }
        }

        /// <summary>
        /// When true, SelectedCAPS is converted to bytes and sent as PcdCapsIn; otherwise PcdCapsIn
        /// is sent with a null value.
        /// </summary>
        public bool? UseCAPS
        {
            get
            {
                return m_UseCAPS;
            }
            set
            {
                m_UseCAPS = value;
                Notify("UseCAPS");
            }
        }

        /// <summary>
        /// Sent as 1 when true and 0 when false or null: as Layer4Authentication in the
        /// authenticate and commit calls, and as Layer4Comm in WritePerso.
        /// </summary>
        public bool? Layer4Authentication
        {
            get
            {
                return m_Layer4Authentication;
            }
            set
            {
                m_Layer4Authentication = value;

                Notify("Layer4Authentication");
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


        /// <summary>
        /// Not checked against DivInputList; whatever string is set here is what gets converted
        /// when diversification is on.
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

        public ObservableCollection<string> CAPSList
        {
            get
            {
                return m_CAPSList;
            }
            set
            {
                m_CAPSList = value;

                Notify("CAPSList");
            }
        }


        public string SelectedCAPS
        {
            get
            {
                return m_SelectedCAPS;
            }
            set
            {
                m_SelectedCAPS = value;

                Notify("SelectedCAPS");
            }
        }

        /// <summary>
        /// Resolves the presenter model on every read, but clones its key store only while no clone
        /// is held and registers the observer only once; after that the clone is swapped only by
        /// KeyStoreItemChanged or the setter.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var model = m_container.Resolve<ModuleMfpPresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (null == m_observer)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                                     .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }


                return m_KeyStoreModel;
            }
            // Replaces the clone without raising Notify.
            set { m_KeyStoreModel = value; }
        }

        /// <summary>
        /// Runs when the presenter's container reports KeyStoreChanged: takes a fresh clone,
        /// dropping the one held before, then raises this model's own event carrying the new clone.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var model = m_container.Resolve<ModuleMfpPresenterModel>();
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Copied to a local first so that a handler removed on another thread between the null
            // check and the call cannot leave a null delegate to invoke.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Every read recomputes the key through GetSelectedKey from the current value, the key
        /// restored by Deserialize and KeyStoreModel, so the first read also creates the key store
        /// clone and the observer.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                m_SelectedKey = m_SelectedKey.GetSelectedKey(m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;

                Notify("SelectedKey");
            }
        }

        public ObservableCollection<MifareData> MifareData
        {
            get
            {
                return m_MifareData;
            }
            set
            {
                m_MifareData = value;

                Notify("MifareData");
            }
        }

        public List<MifareData> SelectedMifareData
        {
            get
            {
                return m_SelectedMifareData;
            }
            set
            {
                m_SelectedMifareData = value;

                Notify("SelectedMifareData");
            }
        }


        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first read and then reused; all five share CanExecuteCommand,
        /// so the provider enables or disables them together.
        /// </summary>
        RelayCommand m_FirstAuthCommand;
        public ICommand Cmd_MfpFirstAuthCommand
        {
            get
            {
                return m_FirstAuthCommand ?? (m_FirstAuthCommand = new RelayCommand(ExecuteFirstAuthCommand, CanExecuteCommand));
            }
        }

        RelayCommand m_Cmd_MfpFollowingAuthenticate;
        public ICommand Cmd_MfpFollowingAuthenticate
        {
            get { return m_Cmd_MfpFollowingAuthenticate ?? (m_Cmd_MfpFollowingAuthenticate = new RelayCommand(ExecuteCmd_MfpFollowingAuthenticate, CanExecuteCommand)); }
        }

        RelayCommand m_Cmd_ResetAuthCommand;
        public ICommand Cmd_ResetAuthCommand
        {
            get { return m_Cmd_ResetAuthCommand ?? (m_Cmd_ResetAuthCommand = new RelayCommand(ExecuteCmd_ResetAuthCommand, CanExecuteCommand)); }
        }

        RelayCommand m_Cmd_MfpWritePersoCommand;
        public ICommand Cmd_MfpWritePersoCommand
        {
            get
            {
                return m_Cmd_MfpWritePersoCommand ??
                       (m_Cmd_MfpWritePersoCommand = new RelayCommand(ExcecuteCmd_WritePersoCommand, CanExecuteCommand));
            }
        }


        RelayCommand m_Cmd_MfpCommitPersoCommand;
        public ICommand Cmd_MfpCommitPersoCommand
        {
            get
            {
                return m_Cmd_MfpCommitPersoCommand ??
                       (m_Cmd_MfpCommitPersoCommand = new RelayCommand(ExcecuteCmd_CommitPersoCommand, CanExecuteCommand));
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// The getter has side effects: each read calls KeyStore_TypeSelection, rewriting both
        /// store flags and raising their notices, and it forces type 1 while
        /// ProfileModel.SamReaderFlag is 1. The setter clears that flag first, so a chosen type
        /// holds until the flag is set to 1 again.
        /// </summary>
        public int CurrentKeyType
        {
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }


            get
            {
                if (ProfileModel.SamReaderFlag == 1)
                {
                    
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }

        }
        /// <summary>
        /// Maps the type to the two flags: 0 gives software only, while 1 and every other value
        /// give hardware only. For example, 5 falls into default, giving HWKeyStore true and
        /// SWKeyStore false.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            int str = KeyType;
            switch (str)
            {
                case 0:
                    HWKeyStore = false;
                    SWKeyStore = true;
                    break;

                case 1:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;

                default:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;

            }
        }
        /// <summary>
        /// Override with no body; all provider calls go through the command handlers.
        /// </summary>
        public override void Execute()
        {

        }


        /// <summary>
        /// Writes fifteen values in a fixed order. Deserialize reads them back in exactly this
        /// order and casts each one, so any added, removed or reordered entry must change in both
        /// methods, or loading fails or assigns values to the wrong fields.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedMifareBlock);
                formatter.Serialize(stream, SelectedKeyNumber);

                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);

                formatter.Serialize(stream, SelectedKeyVersion);

                formatter.Serialize(stream, CAPSList);
                formatter.Serialize(stream, SelectedCAPS);

                // Goes through the getter, so what is saved is the result of GetSelectedKey at
                // this moment.
                formatter.Serialize(stream, SelectedKey);



                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, UseCAPS);

                formatter.Serialize(stream, HWKeyStore);
                formatter.Serialize(stream, SWKeyStore);

                formatter.Serialize(stream, Layer4Authentication);

                formatter.Serialize(stream, MifareData);
                formatter.Serialize(stream, SelectedMifareData);                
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
                SelectedMifareBlock = (string)formatter.Deserialize(stream);
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);

                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                CAPSList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCAPS = (string)formatter.Deserialize(stream);

                // Kept aside rather than assigned to SelectedKey; the SelectedKey getter later
                // resolves it against the current key store clone.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);



                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                UseCAPS = (bool?)formatter.Deserialize(stream);

                // Restores the flags directly without KeyStore_TypeSelection; m_currentKeyType is
                // not saved, and the next read of CurrentKeyType rewrites both flags from it.
                HWKeyStore = (bool?)formatter.Deserialize(stream);
                SWKeyStore = (bool?)formatter.Deserialize(stream);

                Layer4Authentication = (bool?)formatter.Deserialize(stream);

                MifareData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
                SelectedMifareData = (List<MifareData>)formatter.Deserialize(stream);
            
            }
            catch (Exception)
            {
                throw;
            }
        }



        #endregion

        #region Private methods
        /// <summary>
        /// Command will be executed if this expression is True
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // The result depends only on the provider; no selection on this model enables or
            // disables the commands.
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        /// <summary>
        /// Queues the work on the Dispatcher at Normal priority and returns; the selections are
        /// read when the queued delegate runs, not when the command was invoked.
        /// </summary>
        private void ExecuteFirstAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    MfpData mfpData = new MfpData();

                    // 1 when the flag is true, 0 when it is false or null.
                    byte layer4Auth = (byte)(Layer4Authentication == true ? 1 : 0);
                    ushort blockNo = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Hex);
                    byte keyNr = SelectedKeyNumber.Value;
                    byte keyVersion = SelectedKeyVersion.Value;

                    byte[] keyValue = null;
                    string keyType = "MIFARE";
                    // With the software store, the key number, version and type come from
                    // SelectedKey and the key bytes are copied with Clone, overriding the dropdown
                    // values read above. The hardware path keeps the dropdown values and the type
                    // "MIFARE" and sends no key bytes.
                    if (true == SWKeyStore)
                    {
                        keyNr = SelectedKey.KeyNr;
                        keyValue = SelectedKey.SelectedKey.Clone() as byte[];
                        keyType = SelectedKey.KeyType;
                        keyVersion = SelectedKey.SelectedKeyVersion;
                    }

                    byte[] caps = null;
                    if (true == UseCAPS)
                    {
                        caps = HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.Hex);
                    }

                    byte[] divInput = null;
                    if (true == DiversifyAuthentication)
                    {
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);

                    }

                    // Each entry maps an argument name to a two-item list of value and type; the
                    // CAPS and diversification entries are always added, holding null when their
                    // flag is off. Add throws on a duplicate name, so each name appears once per
                    // MfpData.
                    mfpData.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                    mfpData.ArgumentMap.Add("Layer4Authentication", new List<object> { layer4Auth, typeof(byte) });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object> { blockNo, typeof(ushort) });
                    mfpData.ArgumentMap.Add("KeyNo", new List<object> { keyNr, typeof(byte) });
                    mfpData.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                    mfpData.ArgumentMap.Add("PcdCapsIn", new List<object> { caps, typeof(byte[]) });
                    mfpData.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                    mfpData.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });
                    // SWKey is present only on the software store path.
                    if (keyValue != null)
                    {
                        mfpData.ArgumentMap.Add("SWKey", new List<object> { keyValue, typeof(byte[]) });                        
                    }

                    m_provider.ExecuteMfpCommand("FirstAuthenticate", mfpData);
                }));
        }

        /// <summary>
        /// Builds the same arguments as ExecuteFirstAuthCommand and differs only in the command
        /// name passed to the provider, so a change to one argument list needs the same change in
        /// the other.
        /// </summary>
        private void ExecuteCmd_MfpFollowingAuthenticate(object arg)

        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                MfpData mfpData = new MfpData();

                byte layer4Auth = (byte)(Layer4Authentication == true ? 1 : 0);
                ushort blockNo = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Hex);
                byte keyNr = SelectedKeyNumber.Value;
                byte keyVersion = SelectedKeyVersion.Value;

                byte[] keyValue = null;
                string keyType = "MIFARE";
                if (true == SWKeyStore)
                {
                    keyNr = SelectedKey.KeyNr;
                    keyValue = SelectedKey.SelectedKey.Clone() as byte[];
                    keyType = SelectedKey.KeyType;
                    keyVersion = SelectedKey.SelectedKeyVersion;
                }

                byte[] caps = null;
                if (true == UseCAPS)
                {
                    caps = HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.Hex);
                }

                byte[] divInput = null;
                if (true == DiversifyAuthentication)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Hex);

                }

                mfpData.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                mfpData.ArgumentMap.Add("Layer4Authentication", new List<object> { layer4Auth, typeof(byte) });
                mfpData.ArgumentMap.Add("BlockNo", new List<object> { blockNo, typeof(ushort) });
                mfpData.ArgumentMap.Add("KeyNo", new List<object> { keyNr, typeof(byte) });
                mfpData.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                mfpData.ArgumentMap.Add("PcdCapsIn", new List<object> { caps, typeof(byte[]) });
                mfpData.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                mfpData.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });
                if (keyValue != null)
                {
                    mfpData.ArgumentMap.Add("SWKey", new List<object> { keyValue, typeof(byte[]) });
                }

                m_provider.ExecuteMfpCommand("FollowingAuthenticate", mfpData);
            }));
        }

        private void ExecuteCmd_ResetAuthCommand(object arg)

        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    MfpData mfpData = new MfpData();

                    // Sends an MfpData with no arguments.
                    m_provider.ExecuteMfpCommand("ReseteAuthenticate", mfpData);
                }));
        }

        /// <summary>
        /// Converts each selected row's Block and Data hex strings and sends one WritePerso per
        /// row, in list order; an empty selection sends nothing.
        /// </summary>
        private void ExcecuteCmd_WritePersoCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // ZENTETRA protocol use 1 for true and other for false
                    byte layer4Comm = (byte)(Layer4Authentication == true ? 1 : 0);

                    // Reads the backing list as it stands when the delegate runs; the Layer4 value
                    // computed above is reused for every row.
                    foreach (var item in m_SelectedMifareData)
                    {
                        ushort blockNo = HexStringConverter.StringToUShort(item.Block, MaskType.Hex);

                        var bytes = HexStringConverter.StringToByteArray(item.Data, MaskType.Hex);

                        // A fresh map for each row, since Add would throw on the repeated argument
                        // names.
                        MfpData mfpData = new MfpData();
                        mfpData.ArgumentMap.Add("Layer4Comm", new List<object> { layer4Comm, typeof(byte) });
                        mfpData.ArgumentMap.Add("BlockNo", new List<object> { blockNo, typeof(ushort) });
                        mfpData.ArgumentMap.Add("Data", new List<object> { bytes, typeof(byte[]) });

                        m_provider.ExecuteMfpCommand("WritePerso", mfpData);
                    }
                }));
        }

        private void ExcecuteCmd_CommitPersoCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // ZENTETRA protocol use 1 for true and other for false
                    byte layer4Comm = (byte)(Layer4Authentication == true ? 1 : 0);

                    MfpData mfpData = new MfpData();
                    // Named Layer4Authentication here rather than the Layer4Comm key that
                    // WritePerso uses, though it carries the same 1 or 0 value.
                    mfpData.ArgumentMap.Add("Layer4Authentication", new List<object> { layer4Comm, typeof(byte) });

                    m_provider.ExecuteMfpCommand("CommitPerso", mfpData);
                }));
        }

        #endregion
    }


    /// <summary>
    /// XAML markup extension and value converter: hex text is shown as characters, and typed
    /// characters are turned back into hex.
    /// </summary>
    public class HexASCiiConverter : MarkupExtension, IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Shared instance handed to every markup use; the converter holds no per-use state.
        /// </summary>
        private static HexASCiiConverter m_converter;


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new HexASCiiConverter();
            }
            return m_converter;
        }

        /// <summary>
        /// Convert Hex to string
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-string values become null here and so return an empty string.
            string str = value as string;

            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // Text that HexStringConverter.IsHexString rejects is shown unchanged.
            if (!HexStringConverter.IsHexString(str))
                return str;

            // A leading 0x is removed before decoding, e.g. "0x4142" gives "AB".
            return HexToASCII(str.StartsWith("0x") ? str.Remove(0, 2) : str);
        }

        /// <summary>
        /// Convert string to Hex
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The result uses lowercase digits, so a round trip of "4A" comes back as "4a".
            return ASCIIToHex((string)value);
        }

        #endregion

        #region Private methods

        private string HexToASCII(string hexString)
        {
            StringBuilder sb = new StringBuilder();

            // Steps two digits at a time and stops when fewer than two remain, so "414" yields "A"
            // and its last digit is dropped.
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                // Each pair is parsed as a hex number and used as a UTF-16 code unit, e.g. "41" ->
                // 65 -> 'A'.
                sb.Append(System.Convert.ToString(System.Convert.ToChar(int.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber))));                
            }

            return sb.ToString();
        }

        private string ASCIIToHex(string asciiString)
        {
            string hex = "";

            foreach (char c in asciiString)
            {
                int tmp = c;
                // Turns the character code into a decimal string and back into a number, then
                // formats it as at least two lowercase hex digits: 'A' -> 65 -> "41", 'é' -> 233
                // -> "e9", while codes above 255 give more digits, e.g. 256 -> "100".
                hex += String.Format("{0:x2}", (uint)System.Convert.ToUInt32(tmp.ToString()));
            }

            return hex;
        }

        #endregion
    }
}
