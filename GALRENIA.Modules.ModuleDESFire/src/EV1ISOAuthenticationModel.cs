/*
 * Exposes the settings of an ISO-style authentication page for a DESFire EV1 card to a WPF view
 * and turns them into card commands sent through an IProvider. Each command reads the bound
 * properties, packs bytes into a DesData argument map and calls ExecuteDESFireCommand through the
 * dispatcher. On status 0 it writes the returned bytes back into bound hex-string fields. Those
 * fields chain the steps: Get Challenge fills the card challenge that External Authenticate sends,
 * and External Authenticate's output fills the field that Internal Authenticate sends. The HW/SW
 * flags decide whether key data comes from the combo boxes or from an entry of a lazily cloned
 * software key store, which is re-cloned and announced through KeyStoreChanged when the parent
 * store changes. Serialize and Deserialize store the page state as one positional sequence that
 * both must keep in the same order.
 */
using ActionService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1ISOAuthenticationModel : BaseModel, IEV1ISOAuthenticationModel
    {
        #region Private Members

        /// <summary>
        /// Resolved once in the constructor under the name "Provider". All four card commands are
        /// sent through it, and it also decides whether they are enabled.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Used only to publish AuthISOEvent after an ISOAuth call returns status 0.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// The byte Value of these pairs is sent as KeyNo and KeyVersion while the hardware key
        /// store is selected. In software mode the selected key entry overrides both.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberISO;
        private KeyValuePair<string, byte> m_SelectedKeyVersionISO;
        /// <summary>
        /// Backing rows for the command data grid. The constructor fills twelve empty rows, and the
        /// selection list holds the first of them.
        /// </summary>
        private ObservableCollection<DESFireISOCmdData> m_DesISOCmdData2;
        private List<DESFireISOCmdData> m_SelectedDesISOCmdData2;


        /// <summary>
        /// Private copy of the parent module's software key store. It stays null until
        /// KeyStoreModelISO is first read, which clones it, so reading the field directly can see
        /// null.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModelISO;
        private IKeyStoreSWModel m_SelectedKeyISO;
        /// <summary>
        /// Key read back from a saved profile. It is not used on its own; the SelectedKeyISO getter
        /// passes it to KeyStoreHelpers.GetSelectedKey together with the current selection and the
        /// cloned store.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// A non-null value means the handler on the parent key store is already registered. The
        /// KeyStoreModelISO getter checks it so the handler is attached only once.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Hardware and software store flags, starting as hardware. Every command tests
        /// SWKeyStoreISO == true, so a false or null SW flag makes a command use the combo box key
        /// number and version.
        /// </summary>
        private bool? m_HWKeyStoreISO = true;
        private bool? m_SWKeyStoreISO = false;
        /// <summary>
        /// Starts true. ISOAuth sends it as IsPICCMasKey (0x01 when true, 0x00 for false or null),
        /// and both Internal and External Authenticate turn it into byte 1 of their input buffer.
        /// </summary>
        private bool? m_ISOAuthIsPICCMasterKey = true;

        /// <summary>
        /// Lengths offered for the Get Challenge request. The selected text is parsed with
        /// HexStringConverter.StringToByte and sent as RPICC1Len.
        /// </summary>
        private ObservableCollection<string> m_LengthRPICC1;
        private string m_SelectedLengthRPICC1;
        /// <summary>
        /// Hex text of the last card challenge. The constructor sets a zero placeholder, and a
        /// successful Get Challenge replaces it.
        /// </summary>
        private string m_RPICC1GetChallenge;

        /// <summary>
        /// Hex text of the card key number used only by ISOAuth. It is parsed into a single byte
        /// when the command runs.
        /// </summary>
        private string m_SelectedIsoAuthCardKeyNo;

        /// <summary>
        /// Card key number shared by Internal and External Authenticate. Both parse it into one
        /// byte and send it as CardKeyNo and as byte 2 of the input buffer.
        /// </summary>
        private string m_SelectedISOAuthIntExtCardKeyNo;

        /// <summary>
        /// Radio pair for the Internal and External Authenticate key choice. Master starts true and
        /// DF false, and the pair sets the IsDFKey byte: 0x00 for master, 0x01 for DF. If neither
        /// is true the byte stays 0.
        /// </summary>
        private bool? m_DFKeyISOIntExtAuth = false;
        private bool? m_MasterKeyISOIntExtAuth = true;

        /// <summary>
        /// The four entries are compared as exact strings in both Internal and External
        /// Authenticate. Renaming an entry here without changing those comparisons makes the
        /// command fall through every branch, sending algo 0 and generating no random.
        /// </summary>
        private ObservableCollection<string> m_CryptoAlgorithmType;
        private string m_SelectedCryptoAlgorithmType;

        /// <summary>
        /// Random lengths offered to the user. Only "Context Defined" keeps this choice, because
        /// the other algorithm entries overwrite the parsed length with 8 or 16.
        /// </summary>
        private ObservableCollection<string> m_RandomNoLen;
        private string m_SelectedRandomNoLen;

        /// <summary>
        /// Hex text of the card challenge sent by External Authenticate. Get Challenge copies its
        /// result here on success.
        /// </summary>
        private string m_ISOAuthIntExtRPICC1;
        /// <summary>
        /// Shared between two commands. External Authenticate sends it as RPCD1 and on success
        /// overwrites it with its DataOut; Internal Authenticate sends it as RPCD2 and also
        /// overwrites it.
        /// </summary>
        private string m_ISOAuthIntExtRPCD12;

        /// <summary>
        /// Command objects are created lazily by their property getters and then reused, so a
        /// binding always gets the same instance.
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandISO;
        private RelayCommand m_ChangeRadioButtonSelectionCommandMasterDFKey;
        private RelayCommand m_Cmd_ISOGetChallengeCommand;
        private RelayCommand m_Cmd_ISOAuthCommand;
        private RelayCommand m_Cmd_ISOExternalAuthCommand;
        private RelayCommand m_Cmd_ISOInternalAuthCommand;
        

        #endregion

        #region Event and Delecare

        //to notify pageModle reset UI depend on profile's keystore
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // The lock keeps two threads subscribing or unsubscribing at once from losing a
            // handler, since += and -= on a delegate field are a read followed by a write.
            add
            {
                lock (m_eventLock) { m_KeyStoreChanged += value; }
            }
            remove
            {
                lock (m_eventLock) { m_KeyStoreChanged -= value; }
            }
        }
        /// <summary>
        /// Backing delegate for KeyStoreChanged. It is only raised in KeyStoreItemChanged, after
        /// the local key store has been replaced.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Set to true after a successful ISOAuth. Nothing in this class sets it back to false.
        /// </summary>
        private System.Nullable<bool> m_IsAuthISOEV1 = false;
        /// <summary>
        /// A field initializer, so the lock object exists before the constructor body runs and
        /// before any handler can be added.
        /// </summary>
        private readonly object m_eventLock = new object();
        #endregion
       
        #region Constructor

        /// <summary>
        /// Sets every selection to its first list entry and fills the challenge and random fields
        /// with zero text, so a command can run before the user picks anything.
        /// </summary>
        public EV1ISOAuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ISO Authentication", container)
        {
            m_container = container;
            // The provider is looked up by the name "Provider". If the container has no such
            // registration, Resolve throws and the model is not built.
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_eventAggregator = eventAggregator;
            // First() throws InvalidOperationException if the shared key number or key version
            // list is empty, so those lists must be filled before this model is created.
            m_SelectedKeyNumberISO = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionISO = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

            // The entries are hex text parsed later by HexStringConverter.StringToByte. The
            // commands then test the parsed length against 0x08 and 0x10.
            m_LengthRPICC1 = new ObservableCollection<string>();
            m_LengthRPICC1.Add("08");
            m_LengthRPICC1.Add("10");
            m_SelectedLengthRPICC1 = m_LengthRPICC1.First();

            // 32 hex digits give a 16-byte zero placeholder until a challenge is fetched.
            m_RPICC1GetChallenge = "00000000000000000000000000000000";

            // Both card key number selections start at the first entry of the shared EV1 security
            // key list.
            m_SelectedIsoAuthCardKeyNo = StaticViewModel.Instance.SecurityKeyListEV1.First();

            m_SelectedISOAuthIntExtCardKeyNo = StaticViewModel.Instance.SecurityKeyListEV1.First();

            // Defaults to "2K3DES", which makes Internal and External Authenticate use an 8-byte
            // random until the user changes it.
            m_CryptoAlgorithmType = new ObservableCollection<string>();
            m_CryptoAlgorithmType.Add("2K3DES");
            m_CryptoAlgorithmType.Add("3K3DES");
            m_CryptoAlgorithmType.Add("AES128");
            m_CryptoAlgorithmType.Add("Context Defined");
            m_SelectedCryptoAlgorithmType = m_CryptoAlgorithmType.First();

            m_RandomNoLen = new ObservableCollection<string>();
            m_RandomNoLen.Add("08");
            m_RandomNoLen.Add("10");
            m_SelectedRandomNoLen = m_RandomNoLen.First();

            // Same 32-digit zero placeholder as the Get Challenge field, so the first External
            // Authenticate has a challenge value to parse.
            m_ISOAuthIntExtRPICC1 = "00000000000000000000000000000000";
            m_ISOAuthIntExtRPCD12 = "00000000000000000000000000000000";


            // Twelve empty rows (0 through 11) are created so the grid has a fixed row count, with
            // the first row selected.
            m_DesISOCmdData2 = new ObservableCollection<DESFireISOCmdData>();
            for (int i = 0; i <= 11; i++)
            {
                m_DesISOCmdData2.Add(new DESFireISOCmdData(""));
            }
            // A new list is built rather than kept as a view of the grid, so replacing
            // DesISOCmdData2 later does not change this selection.
            m_SelectedDesISOCmdData2 = new List<DESFireISOCmdData> { m_DesISOCmdData2.First() };
        }
        
        #endregion
         
        #region Public Command Properties
      
        public override void Execute()
        {
        }

        /// <summary>
        /// The setter replaces the whole collection and reports it through Notify; editing rows
        /// inside the existing collection does not call the setter.
        /// </summary>
        public ObservableCollection<DESFireISOCmdData> DesISOCmdData2
        {
            get
            {
                return m_DesISOCmdData2;
            }
            set
            {
                m_DesISOCmdData2 = value;
                Notify("DesISOCmdData2");
            }
        }

        /// <summary>
        /// Holds row objects from DesISOCmdData2; the constructor starts it with the first row.
        /// </summary>
        public List<DESFireISOCmdData> SelectedDesISOCmdData2
        {
            get { return m_SelectedDesISOCmdData2; }
            set
            {
                m_SelectedDesISOCmdData2 = value;
                Notify("SelectedDesISOCmdData2");
            }
        }

        /// <summary>
        /// HWKeyStoreISO and SWKeyStoreISO are separate properties. The radio command,
        /// KeyStore_TypeSelection and CurrentKeyType always set them as an opposite pair, but
        /// Deserialize sets each on its own from the stream.
        /// </summary>
        public bool? HWKeyStoreISO
        {
            get { return m_HWKeyStoreISO; }
            set
            {
                m_HWKeyStoreISO = value;
                Notify("HWKeyStoreISO");
            }
        }

        public bool? SWKeyStoreISO
        {
            get { return m_SWKeyStoreISO; }
            set
            {
                m_SWKeyStoreISO = value;
                Notify("SWKeyStoreISO");
            }
        }

        /// <summary>
        /// Unlike the other properties, the setter does not call Notify. ExecuteISOAuthCommand sets
        /// it to true on status 0.
        /// </summary>
        public System.Nullable<bool> IsAuthISOEV1
        {
            get { return m_IsAuthISOEV1; }
            set { m_IsAuthISOEV1 = value; }
        }

        /// <summary>
        /// Serialize writes this value twice in its sequence, so it also occupies two positions in
        /// a saved stream.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumberISO
        {
            get { return m_SelectedKeyNumberISO; }
            set
            {
                m_SelectedKeyNumberISO = value;
                Notify("SelectedKeyNumberISO");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionISO
        {
            get { return m_SelectedKeyVersionISO; }
            set
            {
                m_SelectedKeyVersionISO = value;
                Notify("SelectedKeyVersionISO");
            }
        }       

        public ObservableCollection<string> LengthRPICC1
        {
            get { return m_LengthRPICC1; }
            set
            {
                m_LengthRPICC1 = value;
                Notify("LengthRPICC1");
            }
        }

        public string SelectedLengthRPICC1
        {
            get { return m_SelectedLengthRPICC1; }
            set
            {
                m_SelectedLengthRPICC1 = value;
                Notify("SelectedLengthRPICC1");
            } 
        }

        /// <summary>
        /// Written as hex text by ExecuteISOGetChallengeCommand and saved by Serialize as a plain
        /// string.
        /// </summary>
        public string RPICC1GetChallenge
        {
            get { return m_RPICC1GetChallenge; }
            set
            {
                m_RPICC1GetChallenge = value;
                Notify("RPICC1GetChallenge");
            }
        }

        /// <summary>
        /// The parent key store is cloned once, on first access, so edits here do not touch the
        /// parent. The observer is registered once too, so that later changes to the parent
        /// re-clone the store through KeyStoreItemChanged.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModelISO
        {
            get
            {
                // The parent model is resolved from the container on every read, so the clone and
                // the observer refer to whichever instance the container returns at that moment.
                var parentModel = m_container.Resolve<ModuleDESFirePresenterModel>();
                //Clone source keystore
                if (m_KeyStoreModelISO == null)
                {
                    // Clone is followed by an as cast; if the result is not a
                    // KeyStoreSwModelContainer, the field stays null and the next read clones
                    // again.
                    m_KeyStoreModelISO = parentModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // The observer watches the parent store's KeyStoreChanged property and calls
                    // KeyStoreItemChanged with it, which rebuilds the local copy.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(parentModel.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModelISO;
            }
            // The setter does not call Notify. KeyStoreItemChanged uses it to replace the clone
            // and then raises KeyStoreChanged itself.
            set
            {
                m_KeyStoreModelISO = value;
            }
        }

        /// <summary>
        /// The local clone is replaced first and then subscribers are told, so handlers see the new
        /// store in the event args.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var parentModel = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Goes through the property setter, so the old clone is dropped. SelectedKeyISO will
            // resolve against the new store the next time it is read.
            KeyStoreModelISO = parentModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // The delegate is copied before the null check so a handler removed on another thread
            // between the check and the call cannot cause a null invocation.
            EventHandler<KeyStoreChangedEventArgs> copy = m_KeyStoreChanged;
            if (copy != null)
            {
                copy(this, new KeyStoreChangedEventArgs(m_KeyStoreModelISO));
            }
        }

        /// <summary>
        /// Each read recomputes the selection from the stored value, the key read from a saved
        /// profile and the current clone. Every software-store command reads it, and Serialize does
        /// too.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyISO
        {
            get
            {
                // Reading KeyStoreModelISO here can create the clone and register the parent
                // observer as a side effect.
                m_SelectedKeyISO = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyISO, m_DeserializedSelectedKey, KeyStoreModelISO);
                return m_SelectedKeyISO;
            }
            set
            {
                m_SelectedKeyISO = value;
                Notify("SelectedKeyISO");
            }
        }

        /// <summary>
        /// Separate from the master/DF radio pair: this flag sets ISOAuth's IsPICCMasKey byte and
        /// byte 1 of the Internal and External Authenticate input.
        /// </summary>
        public System.Nullable<bool> ISOAuthIsPICCMasterKey
        {
            get { return m_ISOAuthIsPICCMasterKey; }
            set
            {
                m_ISOAuthIsPICCMasterKey = value;
                Notify("ISOAuthIsPICCMasterKey");
            }
        }

        public string SelectedIsoAuthCardKeyNo
        {
            get { return m_SelectedIsoAuthCardKeyNo; }
            set
            {
                m_SelectedIsoAuthCardKeyNo = value;
                Notify("SelectedIsoAuthCardKeyNo");
            }
        }

        public string SelectedISOAuthIntExtCardKeyNo
        {
            get { return m_SelectedISOAuthIntExtCardKeyNo; }
            set
            {
                m_SelectedISOAuthIntExtCardKeyNo = value;
                Notify("SelectedISOAuthIntExtCardKeyNo");
            }
        }

        /// <summary>
        /// The selected text chooses the algo code sent as Algo: 2 for "2K3DES", 4 for "3K3DES", 9
        /// for "AES128" and 0 for "Context Defined".
        /// </summary>
        public ObservableCollection<string> CryptoAlgorithmType
        {
            get { return m_CryptoAlgorithmType; }
            set
            {
                m_CryptoAlgorithmType = value;
                Notify("CryptoAlgorithmType");
            }
        }

        public string SelectedCryptoAlgorithmType
        {
            get { return m_SelectedCryptoAlgorithmType; }
            set
            {
                m_SelectedCryptoAlgorithmType = value;
                Notify("SelectedCryptoAlgorithmType");
            }
        }

        public ObservableCollection<string> RandomNoLen
        {
            get { return m_RandomNoLen; }
            set
            {
                m_RandomNoLen = value;
                Notify("RandomNoLen");
            }
        }

        /// <summary>
        /// Read by both Internal and External Authenticate, but it only decides the random length
        /// when the algorithm is "Context Defined". For example, "08" under "Context Defined" leads
        /// to the 8-byte layout with a zero random.
        /// </summary>
        public string SelectedRandomNoLen
        {
            get { return m_SelectedRandomNoLen; }
            set
            {
                m_SelectedRandomNoLen = value;
                Notify("SelectedRandomNoLen");
            }
        }

        /// <summary>
        /// Parsed with HexStringConverter.StringToByteArray when External Authenticate runs. Its
        /// byte length decides whether the challenge is copied into the input buffer.
        /// </summary>
        public string ISOAuthIntExtRPICC1
        {
            get { return m_ISOAuthIntExtRPICC1; }
            set
            {
                m_ISOAuthIntExtRPICC1 = value;
                Notify("ISOAuthIntExtRPICC1");
            }
        }

        /// <summary>
        /// Parsed into bytes by both Internal and External Authenticate. The two commands send it
        /// under different argument names.
        /// </summary>
        public string ISOAuthIntExtRPCD12
        {
            get { return m_ISOAuthIntExtRPCD12; }
            set
            {
                m_ISOAuthIntExtRPCD12 = value;
                Notify("ISOAuthIntExtRPCD12");
            }
        }

        /// <summary>
        /// Deserialize does not read this value from the stream; it derives it from
        /// DFKeyISOIntExtAuth, so the two always load as opposites.
        /// </summary>
        public bool? MasterKeyISOIntExtAuth
        {
            get { return m_MasterKeyISOIntExtAuth; }
            set
            {
                m_MasterKeyISOIntExtAuth = value;
                Notify("MasterKeyISOIntExtAuth");
            }
        }

        public bool? DFKeyISOIntExtAuth
        {
            get { return m_DFKeyISOIntExtAuth; }
            set
            {
                m_DFKeyISOIntExtAuth = value;
                Notify("DFKeyISOIntExtAuth");
            }
        }

        #endregion
      
        #region Serialization & Deserialization Section
        /// <summary>
        /// Writes the settings as one fixed sequence of values with no field names or tags.
        /// Deserialize reads them back in exactly this order and casts each one, so adding,
        /// removing or reordering an entry here without doing the same there shifts every later
        /// read and breaks the cast.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The two key pairs go first. Deserialize casts the first two objects back to
                // KeyValuePair<string, byte>.
                formatter.Serialize(stream, SelectedKeyNumberISO);
                formatter.Serialize(stream, SelectedKeyVersionISO);

                formatter.Serialize(stream, HWKeyStoreISO);
                formatter.Serialize(stream, SWKeyStoreISO);
                // Reading SelectedKeyISO here goes through its getter, which resolves the key
                // against the key store first and can create the cloned store and observer as a
                // side effect.
                formatter.Serialize(stream, SelectedKeyISO);
                formatter.Serialize(stream, SelectedKeyNumberISO);

                // A null selection is written as the last list entry, so Deserialize never reads
                // back a null for these combo box values.
                formatter.Serialize(stream, SelectedLengthRPICC1 == null ? LengthRPICC1.Last() : SelectedLengthRPICC1);
                formatter.Serialize(stream, ISOAuthIsPICCMasterKey);
                formatter.Serialize(stream, SelectedIsoAuthCardKeyNo == null ? StaticViewModel.Instance.SecurityKeyListEV1.Last() : SelectedIsoAuthCardKeyNo);
                // For example, a null algorithm selection is saved as "Context Defined", the last
                // entry of CryptoAlgorithmType.
                formatter.Serialize(stream, SelectedCryptoAlgorithmType == null ? CryptoAlgorithmType.Last() : SelectedCryptoAlgorithmType);
                
                formatter.Serialize(stream, DFKeyISOIntExtAuth);
                formatter.Serialize(stream, SelectedISOAuthIntExtCardKeyNo == null ? StaticViewModel.Instance.SecurityKeyListEV1.Last() : SelectedISOAuthIntExtCardKeyNo);
                formatter.Serialize(stream, SelectedRandomNoLen == null ? RandomNoLen.Last() : SelectedRandomNoLen );

                // The three hex fields are saved as text in the order challenge, RPICC1, RPCD12,
                // and Deserialize assigns them back in that order.
                formatter.Serialize(stream, RPICC1GetChallenge);
                formatter.Serialize(stream, ISOAuthIntExtRPICC1);
                formatter.Serialize(stream, ISOAuthIntExtRPCD12);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads values in exactly the order Serialize writes them. Each cast must match the type
        /// written at the same position. A profile saved with a different sequence throws, and the
        /// exception is rethrown to the caller.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Assigning through the property setters calls Notify for each restored value, so
                // a bound view updates as the stream is read.
                SelectedKeyNumberISO = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersionISO = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                // The two flags are restored separately, without KeyStore_TypeSelection, so they
                // load exactly as they were saved.
                HWKeyStoreISO = (bool?)formatter.Deserialize(stream);
                SWKeyStoreISO = (bool?)formatter.Deserialize(stream);
                // The stored key is not assigned to SelectedKeyISO directly. It is kept aside so
                // the SelectedKeyISO getter can pass it to KeyStoreHelpers.GetSelectedKey and
                // match it against the cloned key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // SelectedKeyNumberISO is written twice by Serialize, so it is read twice here to
                // stay aligned with the stream. The second read overwrites the first.
                SelectedKeyNumberISO = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                SelectedLengthRPICC1 = (string)formatter.Deserialize(stream);
                ISOAuthIsPICCMasterKey = (bool?)formatter.Deserialize(stream);
                SelectedIsoAuthCardKeyNo = (string)formatter.Deserialize(stream);
                SelectedCryptoAlgorithmType = (string)formatter.Deserialize(stream);

                DFKeyISOIntExtAuth = (bool?)formatter.Deserialize(stream);
                // DF true gives master false; DF false or null gives master true. For example, a
                // profile saved with DFKeyISOIntExtAuth = null loads with the master key selected.
                MasterKeyISOIntExtAuth = DFKeyISOIntExtAuth != true;
                SelectedISOAuthIntExtCardKeyNo = (string)formatter.Deserialize(stream);
                SelectedRandomNoLen = (string)formatter.Deserialize(stream);

                // A profile saved with other challenge text is restored as it is. The commands
                // parse it only when they run.
                RPICC1GetChallenge = (string)formatter.Deserialize(stream);
                ISOAuthIntExtRPICC1 = (string)formatter.Deserialize(stream);
                ISOAuthIntExtRPCD12 = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Radio Button Selection Commands

        /// <summary>
        /// To support radio button selection
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommandISO
        {
            // Bound to the HW/SW radio buttons, whose command parameter is expected to be "HW_KEY"
            // or "SW_KEY".
            get
            {
                return m_ChangeRadioButtonSelectionCommandISO ??
                       (m_ChangeRadioButtonSelectionCommandISO = new RelayCommand(ExecuteRadioButtonCommandISO));
            }
        }

        public ICommand ChangeRadioButtonSelectionCommandMasterDFKey
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommandMasterDFKey ??
                       (m_ChangeRadioButtonSelectionCommandMasterDFKey = new RelayCommand(ExecuteRadioButtonCommandMasterDFKey));
            }
        }

        /// <summary>
        /// Any argument other than "DF_KEY" falls back to the master key.
        /// </summary>
        private void ExecuteRadioButtonCommandMasterDFKey(object arg)
        {
            // BeginInvoke queues the change and returns at once, so the flags change after the
            // command handler has returned.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new System.Threading.ThreadStart(() =>
                                   {
                                       // A null argument matches no case in a switch on a string
                                       // and takes the default branch, which selects the master
                                       // key.
                                       switch ((string)arg)
                                       {
                                           case "MAS_KEY":
                                               {
                                                   MasterKeyISOIntExtAuth = true;
                                                   DFKeyISOIntExtAuth = false;
                                               }
                                               break;

                                           case "DF_KEY":
                                               {
                                                   MasterKeyISOIntExtAuth = false;
                                                   DFKeyISOIntExtAuth = true;
                                               }
                                               break;
                                           default:
                                               {
                                                   MasterKeyISOIntExtAuth = true;
                                                   DFKeyISOIntExtAuth = false;
                                               }
                                               break;
                                       }
                                   }));
        }

        /// <summary>
        /// Any argument other than "SW_KEY" falls back to the hardware store, so the two flags
        /// never end up both true or both false.
        /// </summary>
        private void ExecuteRadioButtonCommandISO(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new System.Threading.ThreadStart(() =>
                                   {
                                       // A null argument goes to the default branch and selects
                                       // the hardware store.
                                       switch ((string)arg)
                                       {
                                           case "HW_KEY":
                                               {
                                                   HWKeyStoreISO = true;
                                                   SWKeyStoreISO = false;
                                               }
                                               break;

                                           case "SW_KEY":
                                               {
                                                   HWKeyStoreISO = false;
                                                   SWKeyStoreISO = true;
                                               }
                                               break;
                                           default:
                                               {
                                                   HWKeyStoreISO = true;
                                                   SWKeyStoreISO = false;
                                               }
                                               break;
                                       }
                                   }));
        }
        #endregion

        #region Command Properties

        public ICommand Cmd_DESISOGetChallengeCommand
        {
            get
            {
                // All four card commands share CanExecuteCommand, so they are enabled or disabled
                // together by the provider.
                return m_Cmd_ISOGetChallengeCommand ?? (m_Cmd_ISOGetChallengeCommand =
                    new RelayCommand(ExecuteISOGetChallengeCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESISOAuthCommand
        {
            get
            {
                return m_Cmd_ISOAuthCommand ?? (m_Cmd_ISOAuthCommand =
                    new RelayCommand(ExecuteISOAuthCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESISOExternalAuthCommand
        {
            get
            {
                return m_Cmd_ISOExternalAuthCommand ?? (m_Cmd_ISOExternalAuthCommand =
                    new RelayCommand(ExecuteISOExternalAuthCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESISOInternalAuthCommand
        {
            get
            {
                return m_Cmd_ISOInternalAuthCommand ?? (m_Cmd_ISOInternalAuthCommand =
                    new RelayCommand(ExecuteISOInternalAuthCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Starts at 0, which KeyStore_TypeSelection maps to the software store, unless the SAM
        /// reader flag forces 1 on read.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// Reading this property has side effects. When the SAM reader flag is 1 it forces the
        /// hardware key store, and it always re-applies the HW/SW radio state.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // ProfileModel.SamReaderFlag is shared static state. While it is 1, any value
                // written through the setter is replaced by 1 on the next read.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType=1;
                }
                // Because the getter calls this, a binding that only reads CurrentKeyType still
                // resets the HW/SW flags, and each reset calls Notify.
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                // Choosing a key type by hand clears the SAM reader flag, so the getter stops
                // forcing the hardware store.
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// 0 selects the software store. 1 and any other value select the hardware store, so the
        /// two flags are always opposite after this call.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            // For example, passing 2 or -1 hits the default label and selects the hardware store,
            // the same as 1.
            switch (KeyType)
            {
                case 0:
                    {
                        HWKeyStoreISO = false;
                        SWKeyStoreISO = true;
                        break;
                    }
                case 1:
                default:
                    {
                        HWKeyStoreISO = true;
                        SWKeyStoreISO = false;
                        break;
                    }
            }
        }

        #endregion

        #region Command Body

        private bool CanExecuteCommand(object arg)
        {
            // The result comes entirely from the provider; this model adds no conditions of its
            // own.
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// Commands run on the dispatcher queue at Normal priority, so they execute after the
        /// current UI input has been handled and then run on the UI thread.
        /// </summary>
        private void ExecuteISOAuthCommand(object arg)
        {
            // The delegate reads the bound properties when it runs, not when the command was
            // invoked, so a change made in between is the one that is sent.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new System.Threading.ThreadStart(() =>
                                   {
                                       DesData DESData = new DesData();
                                       // The card key number text is parsed into a single byte and
                                       // sent as CardKeyNo.
                                       byte KeyCardKeyNo = HexStringConverter.StringToByte(SelectedIsoAuthCardKeyNo, MaskType.RemoveSpace);
                                       byte KeyNumber = SelectedKeyNumberISO.Value;
                                       byte KeyVersion = SelectedKeyVersionISO.Value;
                                       byte isPICCMasKey = 0x00;
                                       byte[] keySWKey = null;
                                       // The hardware path always sends the key type "DES". Only
                                       // the software path replaces it with the key entry's
                                       // KeyType.
                                       string keyType = "DES";

                                       // With the software key store, the key number, version,
                                       // type and key bytes come from the selected key entry
                                       // instead of the hardware combo boxes. The key bytes are
                                       // cloned so the provider cannot alter the stored key.
                                       if (SWKeyStoreISO == true)
                                       {
                                           KeyNumber = SelectedKeyISO.KeyNr;
                                           keySWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                                           keyType = SelectedKeyISO.KeyType;
                                           KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                                       }

                                       if (ISOAuthIsPICCMasterKey == true)
                                       {
                                           isPICCMasKey = 0x01;
                                       }

                                       // Each ArgumentMap entry is a two-item list: the value and
                                       // its type. The provider reads arguments by these exact
                                       // names, so they must match on both sides.
                                       DESData.ArgumentMap.Add("CardKeyNo", new List<object> { KeyCardKeyNo, typeof(byte) });

                                       DESData.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                                       DESData.ArgumentMap.Add("KeyNo", new List<object> { KeyNumber, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });

                                       DESData.ArgumentMap.Add("IsPICCMasKey", new List<object> { isPICCMasKey, typeof(byte) });
                                       DESData.ArgumentMap.Add("SWKey", new List<object> { keySWKey, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(String) });

                                       // The command name string selects the operation on the
                                       // provider side. No exception handling surrounds this call
                                       // inside the dispatched delegate.
                                       var result = m_provider.ExecuteDESFireCommand("ISOAuth", DESData);

                                       // Only status 0 marks the session as authenticated and
                                       // tells other modules through AuthISOEvent. A failure
                                       // leaves IsAuthISOEV1 unchanged.
                                       if (result.Status == 0)
                                       {
                                           IsAuthISOEV1 = true;
                                           m_eventAggregator.GetEvent<AuthISOEvent>().Publish(new object());
                                       }
                                   }));
        }

        private void ExecuteISOGetChallengeCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new System.Threading.ThreadStart(() =>
                                   {
                                       DesData DESData = new DesData();

                                       // The selected length text, "08" or "10" by default, is
                                       // parsed and sent as RPICC1Len.
                                       byte getChallengeLen = HexStringConverter.StringToByte(SelectedLengthRPICC1, MaskType.RemoveSpace);
                                       byte KeyNumber = SelectedKeyNumberISO.Value;
                                       byte KeyVersion = SelectedKeyVersionISO.Value;
                                       string keyType = "DES";
                                       byte[] keySWKey = null;

                                       if (SWKeyStoreISO == true)
                                       {
                                           KeyNumber = SelectedKeyISO.KeyNr;
                                           keySWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                                           keyType = SelectedKeyISO.KeyType;
                                           KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                                       }

                                       DESData.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });

                                       // Get Challenge sends the key number, version and software
                                       // key like ISOAuth, but no card key number.
                                       DESData.ArgumentMap.Add("RPICC1Len", new List<object> { getChallengeLen, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyNo", new List<object> { KeyNumber, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });

                                       DESData.ArgumentMap.Add("SWKey", new List<object> { keySWKey, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(String) });

                                       // On status 0 the response's RPICC1 entry is read; on any
                                       // other status the challenge fields keep their old text.
                                       var result = m_provider.ExecuteDESFireCommand("ISOGetChallenge", DESData);

                                       if (result.Status == 0)
                                       {
                                           // The card challenge is copied into the external auth
                                           // field too, so the next External Authenticate uses it
                                           // without re-entry.
                                           var bZBuffer = (result.ArgumentMap["RPICC1"][0] as byte[]).Clone() as byte[];
                                           // The challenge bytes are turned into hex text. For
                                           // example, an 8-byte challenge becomes 16 hex
                                           // characters.
                                           RPICC1GetChallenge = HexStringConverter.ByteArrayToString2(bZBuffer, MaskType.RemoveSpace);

                                           ISOAuthIntExtRPICC1 = RPICC1GetChallenge;
                                       }
                                   }));
        }

        private void ExecuteISOExternalAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new System.Threading.ThreadStart(() =>
                                   {
                                       DesData DESData = new DesData();
                                       // Starts from the hardware combo boxes; the software-store
                                       // block below replaces the key number and version.
                                       byte KeyNumber = SelectedKeyNumberISO.Value;
                                       byte KeyVersion = SelectedKeyVersionISO.Value;

                                       byte[] KeySWKey = null;
                                       byte SMAlgo = 0;
                                       byte IsDFKey = 0;

                                       // All inputs are parsed from their bound strings at the
                                       // moment the command runs.
                                       byte CardKeyNo = HexStringConverter.StringToByte(SelectedISOAuthIntExtCardKeyNo, MaskType.RemoveSpace);
                                       byte[] RPICC1 = HexStringConverter.StringToByteArray(ISOAuthIntExtRPICC1, MaskType.RemoveSpace);
                                       // The RPCD12 field is sent as RPCD1 here. It holds whatever
                                       // the last Internal or External Authenticate wrote, or the
                                       // zero placeholder.
                                       byte[] RPCD1 = HexStringConverter.StringToByteArray(ISOAuthIntExtRPCD12, MaskType.RemoveSpace);
                                       // Only a starting value: every algorithm except "Context
                                       // Defined" overwrites it.
                                       byte rndLen = HexStringConverter.StringToByte(SelectedRandomNoLen, MaskType.RemoveSpace);

                                       // The buffer is sized for the largest layout: 4 header
                                       // bytes, two 16-byte randoms and 4 key bytes, 4 + 16 + 16 +
                                       // 4 = 40.
                                       byte[] input = new byte[40];
                                       byte inLen = 0;
                                       byte[] rndA8 = new byte[8];
                                       byte[] rndA16 = new byte[16];

                                       // A new generator is created on each run, and the random
                                       // buffers are filled only for the three named algorithms.
                                       RandomNumberGenerator ranNum = RandomNumberGenerator.Create();
                                       bool exitErr = false;

                                       // The algorithm choice fixes both the algo code sent and
                                       // the random length, overriding SelectedRandomNoLen. For
                                       // example, 2K3DES forces an 8-byte random and the AES and
                                       // 3K3DES choices force 16 bytes. "Context Defined" keeps
                                       // the length picked in the UI and generates no random, so
                                       // the random part stays zero.
                                       if (SelectedCryptoAlgorithmType == "Context Defined")
                                       {
                                           SMAlgo = 0;
                                       }
                                       else if (SelectedCryptoAlgorithmType == "2K3DES")
                                       {
                                           SMAlgo = 2;
                                           ranNum.GetBytes(rndA8);
                                           rndLen = 8;
                                       }
                                       else if (SelectedCryptoAlgorithmType == "3K3DES")
                                       {
                                           SMAlgo = 4;
                                           ranNum.GetBytes(rndA16);
                                           rndLen = 16;
                                       }
                                       else if (SelectedCryptoAlgorithmType == "AES128")
                                       {
                                           SMAlgo = 9;
                                           ranNum.GetBytes(rndA16);
                                           rndLen = 16;
                                       }

                                       // The master flag is checked first, so if both flags are
                                       // true the byte is 0x00.
                                       if (MasterKeyISOIntExtAuth == true)
                                       {
                                           IsDFKey = 0x00;
                                       }
                                       else if (DFKeyISOIntExtAuth == true)
                                       {
                                           IsDFKey = 0x01;
                                       }

                                       // Unlike ISOAuth and Get Challenge, no KeyType argument is
                                       // sent, so the software key entry's type is not passed on.
                                       if (SWKeyStoreISO == true)
                                       {
                                           KeyNumber = SelectedKeyISO.KeyNr;
                                           KeySWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                                           KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                                       }

                                       if (!exitErr)
                                       {
                                           // Layout: [0] algo, [1] 0x00 for the PICC master key or
                                           // 0x01 otherwise, [2] card key number, [3] random
                                           // length. After that come the local random, then
                                           // RPICC1, then key number, 0x00, key version, 0x00.
                                           input[0] = SMAlgo;
                                           // Byte 1 comes from ISOAuthIsPICCMasterKey, not from
                                           // the master/DF radio pair, which is sent separately as
                                           // IsDFKey.
                                           input[1] = 0x01;
                                           if (ISOAuthIsPICCMasterKey == true)
                                           {
                                               input[1] = 0x00;
                                           }
                                           input[2] = CardKeyNo;
                                           input[3] = rndLen;
                                           // With rndLen 8 the trailer starts at 8 + 8 + 4 = 20
                                           // and inLen is 8 + 8 + 8 = 24.
                                           if (rndLen == 0x08)
                                           {
                                               int i = 0, j = 4;
                                               // If RPICC1 is shorter than the random length,
                                               // neither random is copied and those bytes stay
                                               // zero. The key trailer is still written and inLen
                                               // is unchanged.
                                               if (RPICC1.Length >= 8)
                                               {
                                                   // Both randoms are copied side by side in one loop:
                                                   // the local random into bytes 4 to 11, and the first
                                                   // eight challenge bytes into 12 to 19. A 16-byte
                                                   // challenge therefore contributes only its first
                                                   // half.
                                                   while (i < rndLen)
                                                   {
                                                       input[j] = rndA8[i];
                                                       input[j + rndLen] = RPICC1[i];
                                                       i++; j++;
                                                   }
                                               }
                                               // The trailer positions follow rndLen, so they land
                                               // at 20 to 23 in the 8-byte case.
                                               input[rndLen + rndLen + 4] = KeyNumber;
                                               input[rndLen + rndLen + 5] = 0x00;
                                               input[rndLen + rndLen + 6] = KeyVersion;
                                               input[rndLen + rndLen + 7] = 0x00;
                                               inLen = (byte)(rndLen + rndLen + 8);
                                           }
                                           else if (rndLen >= 0x10)
                                           {
                                               // With 16-byte randoms, bytes 4 to 19 hold the local
                                               // random and 20 to 35 hold the challenge, followed
                                               // by the trailer at 36 to 39.
                                               int i = 0, j = 4;
                                               // The copy only happens for a challenge of exactly
                                               // 16 bytes. Otherwise the random and challenge areas
                                               // stay zero.
                                               if (RPICC1.Length == 16)
                                               {
                                                   while (i < 16)
                                                   {
                                                       input[j] = rndA16[i];
                                                       input[j + 16] = RPICC1[i];
                                                       i++; j++;
                                                   }
                                               }
                                               // These fixed positions fit the 40-byte buffer
                                               // exactly. Because the test is >= 0x10, a length
                                               // above 16 from "Context Defined" still uses the
                                               // 16-byte layout, while the byte sent as RndLen and
                                               // stored in input[3] keeps the larger value.
                                               input[36] = KeyNumber;
                                               input[37] = 0x00;
                                               input[38] = KeyVersion;
                                               input[39] = 0x00;
                                               inLen = 40;
                                           }
                                       }

                                       // The full 40-byte buffer is always sent; InputLength says
                                       // how many leading bytes count. For a length that is
                                       // neither 8 nor at least 16, it is 0.
                                       DESData.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                                       DESData.ArgumentMap.Add("Input", new List<object> { input, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("InputLength", new List<object> { inLen, typeof(byte) });

                                       DESData.ArgumentMap.Add("SWKey", new List<object> { KeySWKey, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("Algo", new List<object> { SMAlgo, typeof(byte) });

                                       DESData.ArgumentMap.Add("IsDFKey", new List<object> { IsDFKey, typeof(byte) });
                                       DESData.ArgumentMap.Add("CardKeyNo", new List<object> { CardKeyNo, typeof(byte) });
                                       DESData.ArgumentMap.Add("RPICC1", new List<object> { RPICC1, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("RPCD1", new List<object> { RPCD1, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("RndLen", new List<object> { rndLen, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyNo", new List<object> { KeyNumber, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });

                                       // The arguments sent include both the packed buffer and the
                                       // separate values it was built from.
                                       var result = m_provider.ExecuteDESFireCommand("ISOExternalAuth", DESData);
                                       // The RPCD12 field is only replaced on success with a
                                       // non-empty DataOut, so an earlier value survives a failed
                                       // call.
                                       if (result.Status == 0 && result.ArgumentMap.Count > 0)
                                       {
                                           // DataOut is copied before it is converted, so later
                                           // changes to the response array do not reach the field.
                                           var OutPut = (result.ArgumentMap["DataOut"][0] as byte[]).Clone() as byte[];
                                           if (OutPut.Length > 0)
                                           {
                                               ISOAuthIntExtRPCD12 = HexStringConverter.ByteArrayToString2(OutPut, MaskType.RemoveSpace);
                                           }
                                       }
                                   }));
        }

        private void ExecuteISOInternalAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new System.Threading.ThreadStart(() =>
                                   {
                                       // Built like External Authenticate, except that the card
                                       // challenge is not used and the buffer holds only the local
                                       // random.
                                       DesData DESData = new DesData();
                                       byte KeyNumber = SelectedKeyNumberISO.Value;
                                       byte KeyVersion = SelectedKeyVersionISO.Value;

                                       byte[] KeySWKey = null;
                                       byte SMAlgo = 0;
                                       byte IsDFKey = 0;

                                       byte CardKeyNo = HexStringConverter.StringToByte(SelectedISOAuthIntExtCardKeyNo, MaskType.RemoveSpace);
                                       // Reads the same RPCD12 field that External Authenticate
                                       // fills, and sends it under the name RPCD2.
                                       byte[] RPCD2 = HexStringConverter.StringToByteArray(ISOAuthIntExtRPCD12, MaskType.RemoveSpace);
                                       byte rndLen = HexStringConverter.StringToByte(SelectedRandomNoLen, MaskType.RemoveSpace);

                                       // The 40-byte size is shared with External Authenticate;
                                       // this command uses at most the first 24 bytes.
                                       byte[] input = new byte[40];
                                       byte inLen = 0;
                                       byte[] rndA8 = new byte[8];
                                       byte[] rndA16 = new byte[16];

                                       RandomNumberGenerator ranNum = RandomNumberGenerator.Create();
                                       bool exitErr = false;

                                       if (SelectedCryptoAlgorithmType == "Context Defined")
                                       {
                                           SMAlgo = 0;
                                       }
                                       else if (SelectedCryptoAlgorithmType == "2K3DES")
                                       {
                                           SMAlgo = 2;
                                           ranNum.GetBytes(rndA8);
                                           rndLen = 8;
                                       }
                                       else if (SelectedCryptoAlgorithmType == "3K3DES")
                                       {
                                           SMAlgo = 4;
                                           ranNum.GetBytes(rndA16);
                                           rndLen = 16;
                                       }
                                       else if (SelectedCryptoAlgorithmType == "AES128")
                                       {
                                           SMAlgo = 9;
                                           ranNum.GetBytes(rndA16);
                                           rndLen = 16;
                                       }

                                       // Same rule as in External Authenticate: the master flag
                                       // wins, and the byte stays 0 when neither flag is true.
                                       if (MasterKeyISOIntExtAuth == true)
                                       {
                                           IsDFKey = 0x00;
                                       }
                                       else if (DFKeyISOIntExtAuth == true)
                                       {
                                           IsDFKey = 0x01;
                                       }

                                       if (SWKeyStoreISO == true)
                                       {
                                           KeyNumber = SelectedKeyISO.KeyNr;
                                           KeySWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                                           KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                                       }

                                       if (!exitErr)
                                       {
                                           // Header bytes 0 to 3 have the same meaning as in
                                           // External Authenticate.
                                           input[0] = SMAlgo;
                                           input[1] = 0x01;
                                           if (ISOAuthIsPICCMasterKey == true)
                                           {
                                               input[1] = 0x00;
                                           }
                                           input[2] = CardKeyNo;
                                           input[3] = rndLen;
                                           // Internal auth carries only the local random, not the
                                           // card challenge. With rndLen 8 the trailer is at 12 to
                                           // 15 and inLen is 16. With 16 the trailer is at 20 to
                                           // 23 and inLen is 24. Any other length leaves inLen at
                                           // 0.
                                           if (rndLen == 0x08)
                                           {
                                               // Copies the 8-byte random into bytes 4 to 11, just
                                               // after the header.
                                               for (int i = 0; i < 8; i++)
                                               {
                                                   input[i + 4] = rndA8[i];
                                               }
                                               input[rndLen + 4] = KeyNumber;
                                               input[rndLen + 5] = 0x00;
                                               input[rndLen + 6] = KeyVersion;
                                               input[rndLen + 7] = 0x00;
                                               inLen = (byte)(rndLen + 8);
                                           }
                                           else if (rndLen == 0x10)
                                           {
                                               // Copies the 16-byte random into bytes 4 to 19. This
                                               // branch needs exactly 0x10, while External
                                               // Authenticate accepts any length of at least 0x10.
                                               for (int i = 0; i < 16; i++)
                                               {
                                                   input[i + 4] = rndA16[i];
                                               }
                                               input[20] = KeyNumber;
                                               input[21] = 0x00;
                                               input[22] = KeyVersion;
                                               input[23] = 0x00;
                                               inLen = 24;
                                           }
                                       }

                                       // RPCD2 is sent as a separate argument, not inside the
                                       // input buffer.
                                       DESData.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                                       DESData.ArgumentMap.Add("Input", new List<object> { input, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("InputLength", new List<object> { inLen, typeof(byte) });
                                       DESData.ArgumentMap.Add("SWKey", new List<object> { KeySWKey, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("RPCD2", new List<object> { RPCD2, typeof(byte[]) });
                                       DESData.ArgumentMap.Add("Algo", new List<object> { SMAlgo, typeof(byte) });
                                       DESData.ArgumentMap.Add("IsDFKey", new List<object> { IsDFKey, typeof(byte) });
                                       DESData.ArgumentMap.Add("CardKeyNo", new List<object> { CardKeyNo, typeof(byte) });
                                       DESData.ArgumentMap.Add("RndLen", new List<object> { rndLen, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyNo", new List<object> { KeyNumber, typeof(byte) });
                                       DESData.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });

                                       // Only status 0 with a non-empty response map updates the
                                       // RPCD12 field; otherwise it keeps its earlier text.
                                       var result = m_provider.ExecuteDESFireCommand("ISOInternalAuth", DESData);
                                       if (result.Status == 0 && result.ArgumentMap.Count > 0)
                                       {
                                           // Unlike external auth, an empty DataOut still
                                           // overwrites the field, here with an empty string.
                                           var OutPut = (result.ArgumentMap["DataOut"][0] as byte[]).Clone() as byte[];
                                           ISOAuthIntExtRPCD12 = HexStringConverter.ByteArrayToString2(OutPut, MaskType.RemoveSpace);
                                       }
                                   }));
        }


        #endregion

    }
}
