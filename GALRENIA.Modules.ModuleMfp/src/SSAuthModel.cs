/*
 * Holds the bindable state behind the SSAuth screen and turns it into one provider call. The
 * constructor builds 56 grid rows, a two-entry block list, two diversification input lists and key
 * number (00–7F) and version (00–FF) tables, and selects the first entry of each. Three separately
 * cloned copies of the presenter's software key store are created on first read and re-cloned by
 * observers, and each refresh raises KeyStoreChanged. When Cmd_SSAuth runs, a dispatcher-queued
 * delegate reads the key store type, key selection mode, diversification flags and selected rows,
 * packs them into an MfpData argument map and sends it to the provider as "SSAuth". Serialize and
 * Deserialize handle thirteen values in one fixed order, so the two must always change together.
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
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Passes "Sector Switch" as its name to BaseModel; its Notify calls are what bound views react
    /// to.
    /// </summary>
    public class SSAuthModel : BaseModel, ISSAuthModel
    {

        #region MemberVariables

        /// <summary>
        /// Resolved under the name "Mfp Provider"; used both to decide whether the command can run
        /// and to send the built MfpData.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;

        /// <summary>
        /// The constructor fills this with 56 rows, and Deserialize replaces it with the rows read
        /// from the stream.
        /// </summary>
        ObservableCollection<SSAuthData> m_DatagridData;
        /// <summary>
        /// These rows are the ones sent by the command. Null makes the command show a warning
        /// instead of sending, while an empty list is sent with SecCount 0 and null per-sector
        /// arrays.
        /// </summary>
        List<SSAuthData> m_SelectedSSAUTHRow;

        /// <summary>
        /// Controls whether the SS key is sent with the diversification input from
        /// SelectedDivInput.
        /// </summary>
        Nullable<bool> m_DiversifyAuthentication = false;

        /// <summary>
        /// The key read back by Deserialize is held here until the SelectedKey getter passes it to
        /// KeyStoreHelpers.GetSelectedKey.
        /// </summary>
        IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// Created only once in the KeyStoreModel getter, so KeyStoreItemChanged is registered at
        /// most once.
        /// </summary>
        PropertyObserver<KeyStoreSwModelContainer> m_observer;
        KeyStoreSwModelContainer m_KeyStoreModel;

        ObservableCollection<string> m_DivInputList;
        string m_SelectedDivInput;

        Nullable<bool> m_UseIndividualKeys = true;
        Nullable<bool> m_UseDefaultKey = false;

        /// <summary>
        /// A value of 1 sends each row's own key and 0 sends one default key for all rows; see
        /// DefaultOrIndividualKeySelection.
        /// </summary>
        int m_currentKeySelection = 1;
        /// <summary>
        /// KeyStore_TypeSelection keeps these two flags opposite. With the software store, keys
        /// come from key store clones; with the hardware store, only key numbers and versions from
        /// the dictionaries are sent.
        /// </summary>
        Nullable<bool> m_HWKeyStore = false;
        Nullable<bool> m_SWKeyStore = true;

        IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Maps two-digit uppercase hex text to its byte value, for example "1F" to 31.
        /// </summary>
        Dictionary<string, byte> m_KeyNumbers;
        KeyValuePair<string, byte> m_SelectedKeyNumber;
        Dictionary<string, byte> m_KeyVersionContainer;
        KeyValuePair<string, byte> m_SelectedKeyVersion;

        int m_currentKeyType;
        Nullable<bool> m_SectorKeyHWKeyStore = false;
        Nullable<bool> m_SectorKeySWKeyStore = true;
        int m_SectorKeycurrentKeyType;

        /// <summary>
        /// The MS number and version pairs describe the default sector key when the hardware key
        /// store is selected.
        /// </summary>
        KeyValuePair<string, byte> m_MSSelectedKeyNumber;
        KeyValuePair<string, byte> m_MSSelectedKeyVersion;
        List<string> m_MifareBlockList;
        string m_SelectedMifareBlock;

        ICommand m_Cmd_SSAuth;

        /// <summary>
        /// The "1" fields control diversification of the per-sector keys, while the unnumbered ones
        /// control the SS key.
        /// </summary>
        Nullable<bool> m_DiversifyAuthentication1 = false;
        ObservableCollection<string> m_DivInputList1;
        string m_SelectedDivInput1;
        PropertyObserver<KeyStoreSwModelContainer> m_SSKeyObserver;
        PropertyObserver<KeyStoreSwModelContainer> m_BlockObserver;
        /// <summary>
        /// Separate clones back SelectedKey (SS key) and MSSelectedKey (default sector key), so
        /// each has its own observer and refresh.
        /// </summary>
        KeyStoreSwModelContainer m_KeyStoreSSKeyModel;
        KeyStoreSwModelContainer m_KeyStoreBlockModel;
        IKeyStoreSWModel m_MSSelectedKey;
        IKeyStoreSWModel m_DeserializedSelectedKey1;

        #endregion

        public SSAuthModel(IUnityContainer container)
            : base("Sector Switch", container)
        {
            m_container = container;
            // Resolving this here means construction fails if no IProvider is registered under
            // that name.
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            // create a new data for the Datagrid
            SSAuthData.Container = container;
            // Container is set on the SSAuthData type, not per row, before any row is created.
            m_DatagridData = new ObservableCollection<SSAuthData>();

            // In C#, 055 is decimal 55, so this adds 56 rows. Each row gets i as two hex digits
            // and the ushort i*2 + 0x4001 as four hex digits. For example, i = 3 gives "03" and
            // "4007", and i = 55 gives "37" and "406F". The third value is 32 zero characters.
            for (int i = 0; i <= 055; i++)
            {
                // Add Block to the Datagrid
                m_DatagridData.Add(new SSAuthData(String.Format("{0:X2}", i), String.Format("{0:X4}", (ushort)((i * 2) + 0x0000 + 0x4000 + 1)), "00000000000000000000000000000000"));
            }

            // initialize block list
            m_MifareBlockList = new List<string>();
            // The first of these two entries becomes SelectedMifareBlock.
            m_MifareBlockList.Add("9006");
            m_MifareBlockList.Add("9007");

            // initialize divinput
            m_SelectedMifareBlock = m_MifareBlockList.First();
            // Each entry is 32 hex characters, so with diversification on, the command computes
            // LenDiv = 32 / 2 = 16.
            m_DivInputList = new ObservableCollection<string>() { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInput = m_DivInputList.First();

            // initialize divinput1
            m_DivInputList1 = new ObservableCollection<string>() { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInput1 = m_DivInputList1.First();
            // initialize selected block
            if (SelectedSSAUTHRow == null)
            {
                // The field is always null at this point, so the first grid row starts out
                // selected. Assigning through the property raises Notify.
                SelectedSSAUTHRow = new List<SSAuthData>();
                SelectedSSAUTHRow.Add(DatagridData.ElementAt(0));
            }

            // Key Nr.
            m_KeyNumbers = new Dictionary<string, byte>();
            // Adds 128 entries, keyed "00" to "7F".
            for (int i = 0; i <= 0x7F; i++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", i), (byte)i);
            }
            // Both key number selections start at the first enumerated entry of the same
            // dictionary.
            m_MSSelectedKeyNumber = m_KeyNumbers.First();
            m_SelectedKeyNumber = m_KeyNumbers.First();

            // Key Version
            m_KeyVersionContainer = new Dictionary<string, byte>();
            // Adds 256 entries, keyed "00" to "FF", so every byte value is a valid key version.
            for (int i = 0; i <= 0xFF; i++)
            {
                m_KeyVersionContainer.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_MSSelectedKeyVersion = m_KeyVersionContainer.First();
            m_SelectedKeyVersion = m_KeyVersionContainer.First();
        }
       
        #region KeyStore

        /// <summary>
        /// The explicit accessors take m_eventLock, so subscribing and unsubscribing from several
        /// threads do not lose handlers.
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
        EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// This lock object is shared by the add and remove accessors. Field initializers run
        /// before the constructor, so it exists before any subscription.
        /// </summary>
        private readonly Object m_eventLock = new Object();

        /// <summary>
        /// Each read resolves the presenter. The first read clones the presenter's KeyStoreSwModel
        /// and registers an observer on the presenter's original, not on the clone. Later reads
        /// return the same clone until a change replaces it.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Create instance of presenter model, to get reference for keystore
                ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

                // Clone presenter KeyStore
                if (m_KeyStoreModel == null)
                {
                    // A clone lets this model hold its own copy, which is swapped whole when the
                    // presenter's store reports a change.
                    m_KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                // observer for changes to the presenter KeyStore
                if (m_observer == null)
                {
                    // The observer is registered to run KeyStoreItemChanged when the presenter
                    // model reports KeyStoreChanged.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenter.KeyStoreSwModel)
                                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // The setter raises no property notification; listeners learn of a new clone through
            // the KeyStoreChanged event.
            set
            {
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// Same pattern as KeyStoreModel, with its own clone and observer; SelectedKey reads from
        /// this copy.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreSSKeyModel
        {
            get
            {
                // Create instance of presenter model, to get reference for keystore
                ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

                // Clone presenter KeyStore
                if (m_KeyStoreSSKeyModel == null)
                {
                    m_KeyStoreSSKeyModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                // observer for changes to the presenter KeyStore
                if (m_SSKeyObserver == null)
                {
                    m_SSKeyObserver = new PropertyObserver<KeyStoreSwModelContainer>(presenter.KeyStoreSwModel)
                                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreSSKeyItemChanged);
                }

                return m_KeyStoreSSKeyModel;
            }
            set
            {
                m_KeyStoreSSKeyModel = value;
            }
        }

        /// <summary>
        /// Replaces the SS key clone with a fresh one and raises KeyStoreChanged carrying it. Each
        /// clone whose getter has been read has its own handler, so one presenter change can raise
        /// the event once per such clone.
        /// </summary>
        private void KeyStoreSSKeyItemChanged(KeyStoreSwModelContainer container)
        {
            // Create instance of presenter model, to get reference for keystore
            ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

            // Clone updated presenter KeyStore
            KeyStoreSSKeyModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // raise the KeyStoreChanged event
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            // Copying the delegate to a local first means an unsubscribe on another thread after
            // the null check cannot cause a null call.
            if (handler != null)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreSSKeyModel));
        }

        /// <summary>
        /// Same pattern again; MSSelectedKey reads from this copy.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreBlockModel
        {
            get
            {
                // Create instance of presenter model, to get reference for keystore
                ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

                // Clone presenter KeyStore
                if (m_KeyStoreBlockModel == null)
                {
                    m_KeyStoreBlockModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                // observer for changes to the presenter KeyStore
                if (m_BlockObserver == null)
                {
                    m_BlockObserver = new PropertyObserver<KeyStoreSwModelContainer>(presenter.KeyStoreSwModel)
                                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreBlockItemChanged);
                }

                return m_KeyStoreBlockModel;
            }
            set
            {
                m_KeyStoreBlockModel = value;
            }
        }

        /// <summary>
        /// Same as KeyStoreSSKeyItemChanged, but for the default sector key clone.
        /// </summary>
        private void KeyStoreBlockItemChanged(KeyStoreSwModelContainer container)
        {
            // Create instance of presenter model, to get reference for keystore
            ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

            // Clone updated presenter KeyStore
            KeyStoreBlockModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // raise the KeyStoreChanged event
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            if (handler != null)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreBlockModel));
        }

        #endregion

        // properties

        #region accessor properties

        public ObservableCollection<SSAuthData> DatagridData
        {
            get { return m_DatagridData; }
            set { m_DatagridData = value; Notify("DatagridData"); }
        }

        /// <summary>
        /// Assigning a new list raises Notify, but adding to or removing from the existing list
        /// does not.
        /// </summary>
        public List<SSAuthData> SelectedSSAUTHRow
        {
            get { return m_SelectedSSAUTHRow; }
            set { m_SelectedSSAUTHRow = value; Notify("SelectedSSAUTHRow"); }
        }

        public Nullable<bool> DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set { m_DiversifyAuthentication = value; Notify("DiversifyAuthentication"); }
        }

        public Nullable<bool> DiversifyAuthentication1
        {
            get { return m_DiversifyAuthentication1; }
            set { m_DiversifyAuthentication1 = value; Notify("DiversifyAuthentication1"); }
        }

        public Nullable<bool> UseIndividualKeys
        {
            get { return m_UseIndividualKeys; }
            set { m_UseIndividualKeys = value; Notify("UseIndividualKeys"); }
        }

        public Nullable<bool> UseDefaultKey
        {
            get { return m_UseDefaultKey; }
            set { m_UseDefaultKey = value; Notify("UseDefaultKey"); }
        }

        public KeyValuePair<string, byte> MSSelectedKeyNumber
        {
            get { return m_MSSelectedKeyNumber; }
            set { m_MSSelectedKeyNumber = value; Notify("MSSelectedKeyNumber"); }
        }

        public KeyValuePair<string, byte> MSSelectedKeyVersion
        {
            get { return m_MSSelectedKeyVersion; }
            set { m_MSSelectedKeyVersion = value; Notify("MSSelectedKeyVersion"); }
        }

        /// <summary>
        /// Each read replaces m_SelectedKey with what KeyStoreHelpers.GetSelectedKey returns from
        /// the current key, the deserialized key and the SS key clone. Reading it also creates that
        /// clone and its observer. The getter itself raises no Notify.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreSSKeyModel);
                
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        /// <summary>
        /// Reading has side effects: it applies the stored type to HWKeyStore and SWKeyStore, which
        /// raises their Notify. The field defaults to 0, matching the initial software store flags.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // SamReaderFlag is static on ProfileModel and shared across models. While it is 1,
                // every read forces the hardware store.
                if (GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                // An explicit choice clears the shared flag, so later reads of any model stop
                // forcing the hardware store.
                GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        public Nullable<bool> HWKeyStore
        {
            get { return m_HWKeyStore; }
            set { m_HWKeyStore = value; Notify("HWKeyStore"); }
        }

        public Nullable<bool> SWKeyStore
        {
            get { return m_SWKeyStore; }
            set { m_SWKeyStore = value; Notify("SWKeyStore"); }
        }

        /// <summary>
        /// Maps 0 to the software store and 1 to the hardware store. Any other value, for example 2
        /// or -1, also selects the hardware store.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {

                case 1:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
                case 0:
                    HWKeyStore = false;
                    SWKeyStore = true;
                    break;
                default:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;


            }
        }

        /// <summary>
        /// Like CurrentKeyType, reading reapplies the stored value to UseIndividualKeys and
        /// UseDefaultKey. The setter also clears the shared SamReaderFlag.
        /// </summary>
        public int CurrentKeySelection
        {
            get
            {
                DefaultOrIndividualKeySelection(m_currentKeySelection);
                return m_currentKeySelection;
            }
            set
            {
                m_currentKeySelection = value;
                Notify("CurrentKeySelection");
                GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag = 0;
                DefaultOrIndividualKeySelection(value);
            }
        }

        /// <summary>
        /// Maps 0 to one default key for all rows. 1 and any other value mean individual keys per
        /// row.
        /// </summary>
        public void DefaultOrIndividualKeySelection(int KeySelection)
        {
            switch (KeySelection)
            {
                case 0:
                    UseIndividualKeys = false;
                    UseDefaultKey = true;
                    break;
                case 1:
                    UseIndividualKeys = true;
                    UseDefaultKey = false;
                    break;
                default:
                    UseIndividualKeys = true;
                    UseDefaultKey = false;
                    break;

            }

        }

        /// <summary>
        /// There is no setter; the 128-entry table built by the constructor is the only source of
        /// key numbers.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers
        {
            get
            {
                return m_KeyNumbers;
            }
        }

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); }
        }

        public Dictionary<string, byte> KeyVersionContainer
        {
            get
            {
                return m_KeyVersionContainer;
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }

        /// <summary>
        /// Works like SelectedKey, but uses m_DeserializedSelectedKey1 and the block clone.
        /// </summary>
        public IKeyStoreSWModel MSSelectedKey
        {
            get
            {
                m_MSSelectedKey = KeyStoreHelpers.GetSelectedKey(m_MSSelectedKey, m_DeserializedSelectedKey1, KeyStoreBlockModel);

                return m_MSSelectedKey;
            }
            set
            {
                m_MSSelectedKey = value;
                Notify("MSSelectedKey");
            }
        }

        public List<string> MifareBlockList
        {
            get { return m_MifareBlockList; }
            set { m_MifareBlockList = value; Notify("MifareBlockList"); }
        }

        public string SelectedMifareBlock
        {
            get { return m_SelectedMifareBlock; }
            set { m_SelectedMifareBlock = value; Notify("SelectedMifareBlock"); }
        }

        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set { m_DivInputList = value; Notify("DivInputList"); }
        }

        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set { m_SelectedDivInput = value; Notify("SelectedDivInput"); }
        }

        public ObservableCollection<string> DivInputList1
        {
            get { return m_DivInputList1; }
            set { m_DivInputList1 = value; Notify("DivInputList1"); }
        }

        public string SelectedDivInput1
        {
            get { return m_SelectedDivInput1; }
            set { m_SelectedDivInput1 = value; Notify("SelectedDivInput1"); }
        }
        /// <summary>
        /// Command to run the sector switch authentication
        /// </summary>
        public ICommand Cmd_SSAuth
        {
            get
            {
                // The RelayCommand is created on first read and reused afterwards. It can run only
                // when the provider's CanExecuteMfpPCSCCommand returns true.
                return m_Cmd_SSAuth ?? (m_Cmd_SSAuth = new RelayCommand(ExecuteCmd_MfpEV1SSAuth, CanExecuteCommand));
            }
        }

        #endregion

        #region public methods

        public override void Execute()
        {
        }

        /// <summary>
        /// Serialize the model
        /// </summary>
        /// <param name="stream">Stream to serialize model to</param>
        /// <param name="formatter">Serializer to use</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Deserialize reads these back in exactly this order and casts each one, so
                // inserting, removing or reordering a line here needs the same change there. Key
                // store type, selected rows and key number and version choices are not written, so
                // they keep their current values after loading.
                formatter.Serialize(stream, DatagridData);
                formatter.Serialize(stream, MifareBlockList);
                formatter.Serialize(stream, SelectedMifareBlock);
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                // Written through the getter, so the value stored is whatever GetSelectedKey
                // resolves at save time.
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, UseIndividualKeys);
                formatter.Serialize(stream, UseDefaultKey);
                formatter.Serialize(stream, DiversifyAuthentication1);
                formatter.Serialize(stream, MSSelectedKey);
                formatter.Serialize(stream, DivInputList1);
                formatter.Serialize(stream, SelectedDivInput1);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deserializes the model
        /// </summary>
        /// <param name="stream">Stream to deserialize from</param>
        /// <param name="formatter">Deserializer to use</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each value is cast to the type written at its position; a stream written in
                // another order fails with an InvalidCastException.
                DatagridData = (ObservableCollection<SSAuthData>)formatter.Deserialize(stream);
                // Reassigned after the rows are read, so the type-level Container again points at
                // this model's container.
                SSAuthData.Container = m_container;

                MifareBlockList = (List<string>)formatter.Deserialize(stream);
                SelectedMifareBlock = (string)formatter.Deserialize(stream);

                DiversifyAuthentication = (Nullable<bool>)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                // Stored in the backing field rather than SelectedKey, so the next SelectedKey
                // read hands it to GetSelectedKey for resolution against the current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);

                UseIndividualKeys = (Nullable<bool>)formatter.Deserialize(stream);
                UseDefaultKey = (Nullable<bool>)formatter.Deserialize(stream);
                DiversifyAuthentication1 = (Nullable<bool>)formatter.Deserialize(stream);
                m_DeserializedSelectedKey1 = (IKeyStoreSWModel)formatter.Deserialize(stream);
                DivInputList1 = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput1 = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region private methods

        private bool CanExecuteCommand(object arg)
        {
            // The provider decides whether a reader is available; the model adds no conditions of
            // its own.
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        /// <summary>
        /// Refreshes the KeyStoreModel clone from the presenter and notifies subscribers with it.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Create instance of presenter model, to get reference for keystore
            ModuleMfpPresenterModel presenter = m_container.Resolve<ModuleMfpPresenterModel>();

            // Clone updated presenter KeyStore
            KeyStoreModel = presenter.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // raise the KeyStoreChanged event
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            if (handler != null)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }

        /// <summary>
        /// Queues the whole build-and-send on the Dispatcher at Normal priority. The command
        /// returns before the work runs, and all property reads happen when the delegate executes.
        /// </summary>
        private void ExecuteCmd_MfpEV1SSAuth(object arg)
        {
            // Invoke the action as a delegate on the UI thread
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                // authentication option
                byte Option = 0x01; // Authenticate
                // A null list shows the "Row Select" warning. An empty list still proceeds, with
                // null sector arrays.
                if (SelectedSSAUTHRow != null)
                {
                    MfpData Data = new MfpData();
                    ushort SSKeyNr;
                    ushort SSKeyVer;
                    byte[] SSKey = null;
                    string SSKeyType = "AES 128";
                    // The nullable SWKeyStore value is passed tagged as bool.
                    Data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                    // For the software store, number, version, key bytes and type all come from
                    // SelectedKey. Otherwise, only number and version come from the dictionaries,
                    // SSKey stays null and the type stays "AES 128".
                    if (SWKeyStore == true && SWKeyStore!=null)
                    {
                        SSKeyNr = SelectedKey.KeyNr;
                        SSKeyVer = SelectedKey.SelectedKeyVersion;
                        SSKey = SelectedKey.SelectedKey;
                        SSKeyType = SelectedKey.KeyType;
                    }
                    else
                    {
                        // SSKeyNr
                        SSKeyNr = SelectedKeyNumber.Value;
                        // SSKeyVer
                        SSKeyVer = SelectedKeyVersion.Value;
                    }
                    // SelectedMifareBlock, "9006" by default, is converted with
                    // HexStringConverter.StringToUShort.
                    Data.ArgumentMap.Add("SSKeyBNr", new List<object>() { HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Normal), typeof(ushort) });
                    Data.ArgumentMap.Add("SSKeyNr", new List<object>() { SSKeyNr, typeof(ushort) });
                    Data.ArgumentMap.Add("SSKeyVer", new List<object>() { SSKeyVer, typeof(ushort) });
                    Data.ArgumentMap.Add("SSKeyType", new List<object>() { SSKeyType, typeof(string) });
                    Data.ArgumentMap.Add("SSKey", new List<object>() { SSKey, typeof(byte[]) });
                    //Diversify
                    if (DiversifyAuthentication == true && DiversifyAuthentication!=null)
                    {
                        // Option starts at 0x01, and OR with 0x01 or 0x00 leaves it unchanged, so
                        // every path sends Option 0x01.
                        Option = (byte)(Option | 0x01);

                        // Two hex characters make one byte, so 32 characters give 16. The byte
                        // cast keeps only the low 8 bits, so a 512-character input would give 0.
                        byte LenDiv = (byte)(SelectedDivInput.Length / 2);
                        Data.ArgumentMap.Add("LenDivInputSSKey", new List<object>() { LenDiv, typeof(byte) });
                        Data.ArgumentMap.Add("DivInputSSKey", new List<object>() { HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Normal), typeof(byte[]) });
                    }
                    else
                    {
                        // Without diversification, the length 0 and a null array are still added,
                        // so the map always has both keys.
                        Option = (byte)(Option | 0x01);

                        byte LenDiv = (byte)0x00;
                        Data.ArgumentMap.Add("LenDivInputSSKey", new List<object>() { LenDiv, typeof(byte) });
                        Data.ArgumentMap.Add("DivInputSSKey", new List<object>() { null, typeof(byte[]) });
                    }

                    // The byte cast keeps only the low 8 bits of Count. Selections of at most the
                    // 56 grid rows fit.
                    byte SecCount = (byte)SelectedSSAUTHRow.Count;
                    Data.ArgumentMap.Add("SecCount", new List<object>() { SecCount, typeof(byte) });

                    // All four arrays have length SecCount, and index fills them in the order of
                    // the rows in SelectedSSAUTHRow.
                    ushort[] SectorNos = new ushort[SecCount];
                    ushort[] KeyB_KeyNos = new ushort[SecCount];
                    ushort[] KeyB_KeyVers = new ushort[SecCount];
                    string[] KeyB_KeyType = new string[SecCount];
                    List<byte[]> KeyB_Keys = new List<byte[]>();
                    // If neither individual nor default keys is set, the per-sector arrays are
                    // sent as null, just as when no rows are selected.
                    if (SecCount > 0)
                    {
                        int index = 0;
                        // Each row supplies its own key number, version, type and key bytes
                        // through its SelectedKey, SelectedKeyType and SelectedKeyValue.
                        if (UseIndividualKeys == true && UseIndividualKeys!=null)
                        {
                            if (DiversifyAuthentication1 != null && DiversifyAuthentication1 == true)
                                Option = (byte)(Option | 0x01);

                            // Each row's Block text becomes its sector number.
                            foreach (var row in SelectedSSAUTHRow)
                            {
                                SectorNos[index] = HexStringConverter.StringToUShort(row.Block, MaskType.Normal);
                                KeyB_KeyNos[index] = row.SelectedKey.KeyNr;
                                KeyB_KeyVers[index] = row.SelectedKey.SelectedKeyVersion;
                                KeyB_KeyType[index] = row.SelectedKeyType;
                                KeyB_Keys.Add(row.SelectedKeyValue);
                                index++;
                            }
                        }
                        else if (UseDefaultKey == true && UseDefaultKey!=null)
                        {
                            // Every selected row gets the same default key. The shared SWKeyStore
                            // and HWKeyStore flags choose where it comes from.
                            Option = (byte)(Option | 0x01);

                            foreach (var row in SelectedSSAUTHRow)
                            {
                                SectorNos[index] = HexStringConverter.StringToUShort(row.Block, MaskType.Normal);
                                // With the software store, the key comes from MSSelectedKey, read
                                // once per row, so each read also runs GetSelectedKey.
                                if (SWKeyStore == true && SWKeyStore!=null)
                                {
                                    KeyB_KeyNos[index] = MSSelectedKey.KeyNr;
                                    KeyB_KeyVers[index] = MSSelectedKey.SelectedKeyVersion;
                                    KeyB_KeyType[index] = MSSelectedKey.KeyType;
                                    KeyB_Keys.Add(MSSelectedKey.SelectedKey);
                                }
                                else if (HWKeyStore == true && HWKeyStore!=null)
                                {
                                    // With the hardware store, no key bytes are added, so
                                    // KeyB_Keys stays empty while the arrays hold SecCount
                                    // entries. If neither flag is true, only the sector number is
                                    // filled and the other entries stay 0 or null.
                                    KeyB_KeyNos[index] = MSSelectedKeyNumber.Value;
                                    KeyB_KeyVers[index] = MSSelectedKeyVersion.Value;
                                    KeyB_KeyType[index] = "AES 128";
                                }
                                index++;
                            }

                        }
                        else
                        {
                            // The arrays built above are dropped and sent as null.
                            SectorNos = null;
                            KeyB_KeyNos = null;
                            KeyB_KeyVers = null;
                            KeyB_KeyType = null;
                            KeyB_Keys = null;
                        }
                    }
                    else
                    {
                        // SecCount is 0 here.
                        SectorNos = null;
                        KeyB_KeyNos = null;
                        KeyB_KeyVers = null;
                        KeyB_KeyType = null;
                        KeyB_Keys = null;
                    }
                    // Each argument is a two-item list of the value and its declared type, even
                    // when the value is null.
                    Data.ArgumentMap.Add("SectorNos", new List<object>() { SectorNos, typeof(ushort[]) });
                    Data.ArgumentMap.Add("KeyBKeyNos", new List<object>() { KeyB_KeyNos, typeof(ushort[]) });
                    Data.ArgumentMap.Add("KeyBKeyVers", new List<object>() { KeyB_KeyVers, typeof(ushort[]) });
                    Data.ArgumentMap.Add("KeyBKeyType", new List<object>() { KeyB_KeyType, typeof(string[]) });
                    Data.ArgumentMap.Add("KeyBKeys", new List<object>() { KeyB_Keys, typeof(List<byte[]>) });
                    //Diversify1
                    if (DiversifyAuthentication1 == true && DiversifyAuthentication1!=null)
                    {
                        // The sector key diversification input goes under separate keys from the
                        // SS key input above.
                        Option = (byte)(Option | 0x01);

                        // Same length rule as the SS key input: 32 hex characters give 16.
                        byte LenDiv = (byte)(SelectedDivInput1.Length / 2);
                        Data.ArgumentMap.Add("LenDivInputSectorKeyBs", new List<object>() { LenDiv, typeof(byte) });
                        Data.ArgumentMap.Add("DivInputSectorKeyBs", new List<object>() { HexStringConverter.StringToByteArray(SelectedDivInput1, MaskType.Normal), typeof(byte[]) });
                    }
                    else
                    {
                        // The length 0 and a null array are still added, so the provider always
                        // finds both keys.
                        Option = (byte)(Option | 0x00);

                        byte LenDiv = (byte)0x00;
                        Data.ArgumentMap.Add("LenDivInputSectorKeyBs", new List<object>() { LenDiv, typeof(byte) });
                        Data.ArgumentMap.Add("DivInputSectorKeyBs", new List<object>() { null, typeof(byte[]) });
                    }
                    // Option is added last, after every branch has run. The finished map is then
                    // sent to the provider as the "SSAuth" command.
                    Data.ArgumentMap.Add("Option", new List<object>() { Option, typeof(byte) });

                    // send action to service
                    m_provider.ExecuteMfpCommand("SSAuth", Data);                                          
                }
                else
                    MessageBox.Show("Please select a row in DataGrid", "Row Select", MessageBoxButton.OK, MessageBoxImage.Warning);
            }));            
        }

        #endregion
    }
}
