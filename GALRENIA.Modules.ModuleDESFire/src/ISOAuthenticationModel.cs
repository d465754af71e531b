/*
 * Holds the state behind a DESFire ISO authentication screen and turns it into four card commands
 * (GetChallenge, ISO authenticate, external and internal authenticate). Each command collects its
 * inputs into a DesData argument map and passes it to the resolved IProvider. The key comes from
 * the hardware key-number pickers or, when the software store is chosen, from a software key-store
 * entry. Results flow between commands through shared text fields: a successful GetChallenge fills
 * the external-authenticate RPICC1 field, and each external or internal authenticate overwrites
 * the RPCD12 field that the next internal authenticate reads. Serialize and Deserialize must read
 * and write the same values in the same order.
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
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;
    using GALRENIA.Modules.KeyStore;
    using GALRENIA.Modules.ModuleDESFire.Core;
    using GALRENIA.Modules.ProfileManager;
    using GALRENIA.Resources;
    using ActionService;

    /// <summary>
    /// Built with the display name passed to BaseModel. Its commands run their work later through
    /// Dispatcher.BeginInvoke, so property values are read when the queued delegate runs, not when
    /// the button is pressed.
    /// </summary>
    public class ISOAuthenticationModel : BaseModel, IISOAuthenticationModel
    {
        #region Private Fields
        #region Key Store

        /// <summary>
        /// 1 selects the hardware key store and 0 the software one, as applied by
        /// KeyStore_TypeSelection. CurrentKeyType forces it to 1 while ProfileModel.SamReaderFlag
        /// is 1.
        /// </summary>
        private int m_currentKeyType;
        // Reference to container
        private IUnityContainer m_container = null;

        /// <summary>
        /// Resolved by the name "Provider" in the constructor. Every command method and
        /// CanExecuteCommand go through this one instance.
        /// </summary>
        private IProvider m_provider = null;

        // Contains Key Information
        private KeyStoreSwModelContainer m_KeyStoreModelISO;

        //Selected values
        private IKeyStoreSWModel m_SelectedKeyISO = null;

        /// <summary>
        /// In hardware key-store mode, its byte Value becomes KeyNo. When SWKeyStoreISO is true,
        /// the selected software key's KeyNr replaces it.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumberISO;

        /// <summary>
        /// In hardware mode, its byte Value becomes KeyVersion. In software mode, the software
        /// key's SelectedKeyVersion replaces it.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyVersionISO;

        //For saving the keystore changed values
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        // Deserialized selected key
        private IKeyStoreSWModel m_DeserializedSelectedKey = null;

        /// <summary>
        /// Created the first time KeyStoreModelISO is read, and kept so the handler on the
        /// presenter's key store is registered only once.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        #endregion Key Store

        /// <summary>
        /// Options for the GetChallenge length. The selected string is parsed to a byte by
        /// HexStringConverter.StringToByte.
        /// </summary>
        private ObservableCollection<string> m_LengthRPICC1;
        /// <summary>
        /// Card key numbers for ISO authenticate, filled in the constructor with "00" through "0D".
        /// </summary>
        private List<string> m_IsoAuthCardKeyNo;
        /// <summary>
        /// These entries are compared as literal strings in the external and internal authenticate
        /// methods. Renaming an entry changes which Algo byte is sent.
        /// </summary>
        private ObservableCollection<string> m_CryptoAlgorithmType;
        /// <summary>
        /// A separate list, so the internal/external card key selection does not depend on the ISO
        /// authenticate selection.
        /// </summary>
        private List<string> m_ISOAuthIntExtCardKeyNo;
        /// <summary>
        /// Options for RndLen. The internal/external methods keep the parsed value only when
        /// "Context Defined" is selected; the other algorithms force it.
        /// </summary>
        private ObservableCollection<string> m_RandomNoLen;

        #region ICommands
        // To execute the ISO GetChallenge command
        private RelayCommand m_ChangeRadioButtonSelectionCommandMasterDFKey;

        /// <summary>
        /// The four command fields are created lazily in their property getters. All of them share
        /// CanExecuteCommand as their enable check.
        /// </summary>
        private RelayCommand m_Cmd_ISOGetChallengeCommand;

        private RelayCommand m_Cmd_ISOAuthCommand;

        private RelayCommand m_Cmd_ISOExternalAuthCommand;

        private RelayCommand m_Cmd_ISOInternalAuthCommand;
        #endregion ICommands

        // Reference to event aggregator
        private readonly IEventAggregator m_eventAggregator;

        #region Events

        ///To sacve the keystorechanged events
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Combining delegates is not atomic, so add and remove take m_eventLock. Field
            // initializers run before the constructor body, so the lock object exists before any
            // subscriber can attach.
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
        #endregion Events

        #region Private Fields For Properties
        /// <summary>
        /// This hardware/software flag pair is kept opposite by KeyStore_TypeSelection. Only
        /// SWKeyStoreISO is read by the command methods.
        /// </summary>
        private Nullable<bool> m_HWKeyStoreISO = true;
        private Nullable<bool> m_SWKeyStoreISO = false;

        private readonly object m_eventLock = new object();
        private string m_SelectedLengthRPICC1 = "";

        // Contains GetChallenge value
        private string m_RPICC1GetChallenge = "";

        /// <summary>
        /// ISO authenticate sends IsPICCMasKey 0x01 when this is true. The internal/external
        /// layouts put 0x00 in DataIn[1] when it is true and 0x01 otherwise.
        /// </summary>
        private Nullable<bool> m_ISOAuthIsPICCMasterKey = true;

        //Optional card key no
        private string m_SelectedIsoAuthCardKeyNo = "";

        private string m_SelectedCryptoAlgorithmType = "";

        /// <summary>
        /// This pair is set by ExecuteRadioButtonCommandMasterDFKey and becomes the IsDFKey byte.
        /// If neither is true, IsDFKey stays 0x00.
        /// </summary>
        private Nullable<bool> m_MasterKeyISOIntExtAuth = true;
        private Nullable<bool> m_DFKeyISOIntExtAuth = false;
        private Nullable<bool> m_ExtendedLengthAPDUChkdAuth = false;
        /// <summary>
        /// When true, GetChallenge sends ExtendedLenAPDU 1 instead of 0.
        /// </summary>
        private Nullable<bool> m_ExtendedLengthAPDUChkdGetChallenge = false;
        /// <summary>
        /// Read by both the external and the internal authenticate, which both set ExtendedLenAPDU
        /// from it.
        /// </summary>
        private Nullable<bool> m_ExtendedLengthAPDUChkdAuthenticate = false;
        private string m_SelectedISOAuthIntExtCardKeyNo = "";
        /// <summary>
        /// Parsed to bytes as RPICC1 by external authenticate. A successful GetChallenge overwrites
        /// it with the challenge it received.
        /// </summary>
        private string m_ISOAuthIntExtRPICC1 = "";
        /// <summary>
        /// Sent as RPCD1 by external authenticate and as RPCD2 by internal authenticate. Each of
        /// them replaces it with its own DataOut on success.
        /// </summary>
        private string m_ISOAuthIntExtRPCD12 = "";

        // Selected Random Number Length
        private string m_SelectedRandomNoLen = "";

        // Flag for execute commands of the authentication
        private Nullable<bool> m_IsAuthISO = false;
        #endregion Private Fields For Properties

        #endregion Private Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ISOAuthenticationModel class.
        /// </summary>
        /// <param name="container">Instance of the container.</param>
        /// <param name="eventAggregator">Instance of the eventAggregator.</param>
        public ISOAuthenticationModel(IUnityContainer container, IEventAggregator eventAggregator) : base("ISO Authentication ", container)
        {
            // Register the instance of unityContainer and eventAggregator
            m_container = container;
            m_eventAggregator = eventAggregator;
            // This is the only place the provider is obtained, so a missing "Provider"
            // registration stops construction here.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Initialize ISO GetChallenge command collections
            m_LengthRPICC1 = new ObservableCollection<string>();
            // Options are two-digit strings, the same "{0:X2}" style used for the key-number
            // lists. The auth methods compare parsed lengths against 0x08 and 0x10.
            m_LengthRPICC1.Add("08");
            m_LengthRPICC1.Add("10");
            m_SelectedLengthRPICC1 = m_LengthRPICC1.First();
            // Display value shown until a successful GetChallenge replaces it.
            m_RPICC1GetChallenge = "00000000000000000000000000000000";

            // Initialize CardKeyNo_ISOAuthentication collection
            m_IsoAuthCardKeyNo = new List<string>();
            // The byte loop runs from 0x00 to 0x0D inclusive, giving 14 entries "00".."0D". The
            // bound is below 255, so the counter cannot wrap.
            for (byte i = (byte)0x00; i <= (byte)0x0D; i++)
            {
                var v = string.Format("{0:X2}", i);
                m_IsoAuthCardKeyNo.Add(v);
            }

            // Default selection is "00", the first entry.
            m_SelectedIsoAuthCardKeyNo = m_IsoAuthCardKeyNo.First();

            //Initialize ISO AUTH internal  external  cardkeyno collection
            m_ISOAuthIntExtCardKeyNo = new List<string>();
            // Same 0x00..0x0D range as the ISO authenticate list, giving another 14 entries.
            for (byte i = (byte)0x00; i <= (byte)0x0D; i++)
            {
                var v = string.Format("{0:X2}", i);
                m_ISOAuthIntExtCardKeyNo.Add(v);
            }

            m_SelectedISOAuthIntExtCardKeyNo = m_ISOAuthIntExtCardKeyNo.First();

            //initialize ISO AUTH internal external cryptoAlgorithm collection
            m_CryptoAlgorithmType = new ObservableCollection<string>();
            // Order matters: First() makes "2K3DES" the default, and Serialize falls back to
            // Last(), "Context Defined", when the selection is null.
            m_CryptoAlgorithmType.Add("2K3DES");
            m_CryptoAlgorithmType.Add("3K3DES");
            m_CryptoAlgorithmType.Add("AES128");
            m_CryptoAlgorithmType.Add("Context Defined");

            m_SelectedCryptoAlgorithmType = m_CryptoAlgorithmType.First();

            //initialize
            m_RandomNoLen = new ObservableCollection<string>();
            // First() makes "08" the default length. Serialize's fallback through Last() would
            // write "10".
            m_RandomNoLen.Add("08");
            m_RandomNoLen.Add("10");
            m_SelectedRandomNoLen = m_RandomNoLen.First();
            // Both internal/external fields start with the same display value. GetChallenge and
            // the auth commands replace them.
            m_ISOAuthIntExtRPICC1 = "00000000000000000000000000000000";
            m_ISOAuthIntExtRPCD12 = "00000000000000000000000000000000";

            // Takes the first hardware key number and version from the shared
            // GlobalStaticKeyNumbersViewModel. LINQ First() throws if either collection is empty.
            m_SelectedKeyNumberISO = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionISO = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
        }
        #endregion Constructor

        #region Public Properties
        #region ICommands

        /// <summary>
        /// Bound to the master-key / DF-key radio buttons. The button's string parameter is the
        /// argument of the handler.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommandMasterDFKey
        {
            get
            {
                if (m_ChangeRadioButtonSelectionCommandMasterDFKey == null)
                {
                    m_ChangeRadioButtonSelectionCommandMasterDFKey = new RelayCommand(ExecuteRadioButtonCommandMasterDFKey);
                }
                return m_ChangeRadioButtonSelectionCommandMasterDFKey;
            }
        }

        /// <summary>
        /// Get the ISO GetChallenge ICommands
        /// </summary>
        public ICommand Cmd_DESISOGetChallengeCommand
        {
            // Built on first access and cached, so bindings always get the same RelayCommand
            // instance.
            get
            {
                if (m_Cmd_ISOGetChallengeCommand == null)
                {
                    m_Cmd_ISOGetChallengeCommand = new RelayCommand(ExecuteISOGetChallengeCommand, CanExecuteCommand);
                }
                return m_Cmd_ISOGetChallengeCommand;
            }
        }

        /// <summary>
        /// Get the ISO Authentication ICommands
        /// </summary>
        public ICommand Cmd_DESISOAuthCommand
        {
            get
            {
                if (m_Cmd_ISOAuthCommand == null)
                {
                    m_Cmd_ISOAuthCommand = new RelayCommand(ExecuteISOAuthCommand, CanExecuteCommand);
                }
                return m_Cmd_ISOAuthCommand;
            }
        }

        /// <summary>
        /// Get the ISO ExternalAuth ICommands
        /// </summary>
        public ICommand Cmd_DESISOExternalAuthCommand
        {
            get
            {
                if (m_Cmd_ISOExternalAuthCommand == null)
                {
                    m_Cmd_ISOExternalAuthCommand = new RelayCommand(ExecuteISOExternalAuthCommand, CanExecuteCommand);
                }
                return m_Cmd_ISOExternalAuthCommand;
            }
        }

        /// <summary>
        /// Get the ISO InternalAuth ICommands
        /// </summary>
        public ICommand Cmd_DESISOInternalAuthCommand
        {
            get
            {
                if (m_Cmd_ISOInternalAuthCommand == null)
                {
                    m_Cmd_ISOInternalAuthCommand = new RelayCommand(ExecuteISOInternalAuthCommand, CanExecuteCommand);
                }
                return m_Cmd_ISOInternalAuthCommand;
            }
        }
        #endregion ICommands

        /// <summary>
        /// The presenter is resolved on every read. On the first read, the presenter's
        /// KeyStoreSwModel is cloned into the local field. Later reads return that stored copy
        /// until KeyStoreItemChanged or the setter replaces it.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModelISO
        {
            get
            {
                // get the keystore from the keystore module
                ModuleDESFirePresenterModel keyStoreModel = m_container.Resolve<ModuleDESFirePresenterModel>();

                if (m_KeyStoreModelISO == null)
                {

                    m_KeyStoreModelISO = keyStoreModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                // register to any key store changes
                if (m_observer == null)
                {
                    // Watches the presenter's store, not the local copy. A KeyStoreChanged
                    // notification there runs KeyStoreItemChanged, which takes a fresh Clone().
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(keyStoreModel.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModelISO;
            }
            // Assigning here raises no Notify. Bindings to KeyStoreModelISO are not told about a
            // new container.
            set
            {
                m_KeyStoreModelISO = value;
            }

        }

        /// <summary>
        /// Each read recomputes the key through KeyStoreHelpers.GetSelectedKey. It passes the
        /// current choice, any key read by Deserialize, and KeyStoreModelISO, which triggers the
        /// lazy clone and observer setup above.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyISO
        {
            get
            {
                m_SelectedKeyISO = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyISO,
                    m_DeserializedSelectedKey, KeyStoreModelISO);
                return m_SelectedKeyISO;
            }
            set
            {
                m_SelectedKeyISO = value;
                Notify("SelectedKeyISO");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyNumberISO
        {
            get
            {
                return m_SelectedKeyNumberISO;
            }
            set
            {
                m_SelectedKeyNumberISO = value;
                Notify("SelectedKeyNumberISO");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersionISO
        {
            get
            {
                return m_SelectedKeyVersionISO;
            }
            set
            {
                m_SelectedKeyVersionISO = value;
                Notify("SelectedKeyVersionISO");
            }
        }

        public ObservableCollection<string> LengthRPICC1
        {
            get
            {
                return m_LengthRPICC1;
            }
            set
            {
                m_LengthRPICC1 = value;
                Notify("LengthRPICC1");
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected length of the RPICC1
        /// </summary>
        public string SelectedLengthRPICC1
        {
            get
            {
                return m_SelectedLengthRPICC1;
            }
            set
            {
                m_SelectedLengthRPICC1 = value;
                Notify("SelectedLengthRPICC1");
            }
        }

        /// <summary>
        /// Gets or sets the value of the RPICC1 of the GetChallenge
        /// </summary>
        public string RPICC1GetChallenge
        {
            get
            {
                return m_RPICC1GetChallenge;
            }
            set
            {
                m_RPICC1GetChallenge = value;
                Notify("RPICC1GetChallenge");
            }
        }

        /// <summary>
        /// Used by three commands: ISO authenticate (IsPICCMasKey byte) and the DataIn[1] byte of
        /// both internal/external layouts.
        /// </summary>
        public Nullable<bool> ISOAuthIsPICCMasterKey
        {
            get
            {
                return m_ISOAuthIsPICCMasterKey;
            }
            set
            {
                m_ISOAuthIsPICCMasterKey = value;
                Notify("ISOAuthIsPICCMasterKey");
            }
        }

        /// <summary>
        /// Gets or sets the value of the ExtendedLengthAPDUChkdAuth
        /// </summary>
        public Nullable<bool> ExtendedLengthAPDUChkdAuth
        {
            get
            {
                return m_ExtendedLengthAPDUChkdAuth;
            }
            set
            {
                m_ExtendedLengthAPDUChkdAuth = value;
                Notify("ExtendedLengthAPDUChkdAuth");
            }
        }

        /// <summary>
        /// Gets or sets the value of the ExtendedLengthAPDUChkdGetChallenge
        /// </summary>
        public Nullable<bool> ExtendedLengthAPDUChkdGetChallenge
        {
            get
            {
                return m_ExtendedLengthAPDUChkdGetChallenge;
            }
            set
            {
                m_ExtendedLengthAPDUChkdGetChallenge = value;
                Notify("ExtendedLengthAPDUChkdGetChallenge");
            }
        }

        /// <summary>
        /// Gets or sets the value of the ExtendedLengthAPDUChkdAuthenticate
        /// </summary>
        public Nullable<bool> ExtendedLengthAPDUChkdAuthenticate
        {
            get
            {
                return m_ExtendedLengthAPDUChkdAuthenticate;
            }
            set
            {
                m_ExtendedLengthAPDUChkdAuthenticate = value;
                Notify("ExtendedLengthAPDUChkdAuthenticate");
            }
        }

        /// <summary>
        /// Gets or sets the collection of the CardKeyNo_ISOAuthentication
        /// </summary>
        public List<string> IsoAuthCardKeyNo
        {
            get
            {
                return m_IsoAuthCardKeyNo;
            }
            set
            {
                m_IsoAuthCardKeyNo = value;
                Notify("IsoAuthCardKeyNo");
            }
        }

        /// <summary>
        /// Gets or sets the selected value of the CardKeyNo_ISOAuthentication
        /// </summary>
        public string SelectedIsoAuthCardKeyNo
        {
            get
            {
                return m_SelectedIsoAuthCardKeyNo;
            }
            set
            {
                m_SelectedIsoAuthCardKeyNo = value;
                Notify("SelectedIsoAuthCardKeyNo");
            }
        }

        /// <summary>
        /// Gets or sets the collection of the CryptoAlgoType
        /// </summary>
        public ObservableCollection<string> CryptoAlgorithmType
        {
            get
            {
                return m_CryptoAlgorithmType;
            }
            set
            {
                m_CryptoAlgorithmType = value;
                Notify("CryptoAlgorithmType");
            }
        }

        /// <summary>
        /// Gets or sets the selected value of the CryptoAlgoType
        /// </summary>
        public string SelectedCryptoAlgorithmType
        {
            get
            {
                return m_SelectedCryptoAlgorithmType;
            }
            set
            {
                m_SelectedCryptoAlgorithmType = value;
                Notify("SelectedCryptoAlgorithmType");
            }
        }


        /// <summary>
        /// Gets or sets the selected value of the IsMasterKey_ISO_Int_Ext_Auth
        /// </summary>
        public Nullable<bool> MasterKeyISOIntExtAuth
        {
            get
            {
                return m_MasterKeyISOIntExtAuth;
            }
            set
            {
                m_MasterKeyISOIntExtAuth = value;
                Notify("MasterKeyISOIntExtAuth");
            }
        }

        /// <summary>
        /// Gets or sets the selected value of the IsDFKey_ISO_Int_Ext_Auth
        /// </summary>
        public Nullable<bool> DFKeyISOIntExtAuth
        {
            get
            {
                return m_DFKeyISOIntExtAuth;
            }
            set
            {
                m_DFKeyISOIntExtAuth = value;
                Notify("DFKeyISOIntExtAuth");
            }
        }

        /// <summary>
        /// Gets or sets the collection of the ISOAuth_Int_Ext_to_CardKeyNo
        /// </summary>
        public List<string> ISOAuthIntExtCardKeyNo
        {
            get
            {
                return m_ISOAuthIntExtCardKeyNo;
            }
            set
            {
                m_ISOAuthIntExtCardKeyNo = value;
                Notify("ISOAuthIntExtCardKeyNo");
            }
        }

        /// <summary>
        /// Gets or sets the selected value of the ISOAuth_Int_Ext_to_CardKeyNo
        /// </summary>
        public string SelectedISOAuthIntExtCardKeyNo
        {
            get
            {
                return m_SelectedISOAuthIntExtCardKeyNo;
            }
            set
            {
                m_SelectedISOAuthIntExtCardKeyNo = value;
                Notify("SelectedISOAuthIntExtCardKeyNo");
            }
        }

        /// <summary>
        /// Gets or sets the value of the RPICC1 of the internal and external authentication
        /// </summary>
        public string ISOAuthIntExtRPICC1
        {
            get
            {
                return m_ISOAuthIntExtRPICC1;
            }
            set
            {
                m_ISOAuthIntExtRPICC1 = value;
                Notify("ISOAuthIntExtRPICC1");
            }
        }

        public string ISOAuthIntExtRPCD12
        {
            get
            {
                return m_ISOAuthIntExtRPCD12;
            }
            set
            {
                m_ISOAuthIntExtRPCD12 = value;
                Notify("ISOAuthIntExtRPCD12");
            }
        }

        /// <summary>
        /// Gets or sets the collection of the RndLen_ISOAuth_Int_Ext
        /// </summary>
        public ObservableCollection<string> RandomNoLen
        {
            get
            {
                return m_RandomNoLen;
            }
            set
            {
                m_RandomNoLen = value;
                Notify("RandomNoLen");
            }
        }

        /// <summary>
        /// Gets or sets the selected value of the RndLen_ISOAuth_Int_Ext
        /// </summary>
        public string SelectedRandomNoLen
        {
            get
            {
                return m_SelectedRandomNoLen;
            }
            set
            {
                m_SelectedRandomNoLen = value;
                Notify("SelectedRandomNoLen");
            }
        }

        /// <summary>
        /// Reading has side effects. If SamReaderFlag is 1, the type is forced to 1. Every read
        /// then reapplies the hardware/software flags. For example, with the flag at 1 and the
        /// field at 0, a read returns 1 and sets HWKeyStoreISO to true.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // For Sam flag
                if (ProfileModel.SamReaderFlag == 1)
                {
                    //set SamReaderFlag variable
                    m_currentKeyType = 1;
                }
                /* For Sw Componemnt */
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            // Clearing SamReaderFlag here keeps the user's explicit choice on later reads. Without
            // it, the next getter call would force the type back to 1.
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }


        /// <summary>
        /// Any value other than 0 selects the hardware store. For example, 2 falls to the default
        /// branch and gives HW=true, SW=false.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 1:
                    HWKeyStoreISO = true;
                    SWKeyStoreISO = false;
                    break;
                case 0:
                    HWKeyStoreISO = false;
                    SWKeyStoreISO = true;
                    break;
                default:
                    HWKeyStoreISO = true;
                    SWKeyStoreISO = false;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the hardware key store has been selected
        /// </summary>
        public Nullable<bool> HWKeyStoreISO
        {
            get
            {
                return m_HWKeyStoreISO;
            }
            set
            {
                m_HWKeyStoreISO = value;
                Notify("HWKeyStoreISO");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the software key store has been selected
        /// </summary>
        public Nullable<bool> SWKeyStoreISO
        {
            get
            {
                return m_SWKeyStoreISO;
            }
            set
            {
                m_SWKeyStoreISO = value;
                Notify("SWKeyStoreISO");
            }
        }

        /// <summary>
        /// Set to true after a successful ISO authenticate. The setter raises no Notify, so
        /// bindings are not refreshed by this change.
        /// </summary>
        public Nullable<bool> IsAuthISO
        {
            get
            {
                return m_IsAuthISO;
            }
            set
            {
                m_IsAuthISO = value;
            }
        }

        #endregion Public Properties

        #region Private Methods
        /// <summary>
        /// Runs when the presenter's key store reports a change. It replaces the local copy with a
        /// fresh Clone(), then raises KeyStoreChanged carrying that new copy.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleDESFirePresenterModel keyStoreModel = m_container.Resolve<ModuleDESFirePresenterModel>();

            // Update the keystore model
            KeyStoreModelISO = keyStoreModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Call the keystorechanged events
            var edr = m_KeyStoreChanged;
            if (edr != null)
            {
                edr(this, new KeyStoreChangedEventArgs(m_KeyStoreModelISO));
            }
        }

        /// <summary>
        /// The argument is cast to string inside the queued delegate. A null or unknown value falls
        /// to the default branch and selects the master key, while a non-string argument throws
        /// InvalidCastException on the dispatcher.
        /// </summary>
        private void ExecuteRadioButtonCommandMasterDFKey(object arg)
        {
            Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            (ThreadStart)(() =>
            {
                switch ((string)arg)
                {
                    case "MAS_KEY":
                        MasterKeyISOIntExtAuth = true;
                        DFKeyISOIntExtAuth = false;
                        break;

                    case "DF_KEY":
                        MasterKeyISOIntExtAuth = false;
                        DFKeyISOIntExtAuth = true;
                        break;

                    default:
                        MasterKeyISOIntExtAuth = true;
                        DFKeyISOIntExtAuth = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Method to execute my ISO GetChallenge commands
        /// </summary>
        /// <param name="arg">Instance of the argument.</param>
        private void ExecuteISOGetChallengeCommand(object arg)
        {
            Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            (ThreadStart)(() =>
            {
                // A fresh DesData is built on every run. ArgumentMap.Add would throw on a repeated
                // key if one map were reused.
                var commandArgs = new DesData();
                var output = new DesData();

                // Initialize the arguments
                byte RPICC1Len = HexStringConverter.StringToByte(SelectedLengthRPICC1, MaskType.Space);
                // Hardware-store defaults. The software-store block below replaces the key number
                // and version and adds key bytes and type.
                byte KeyNo = SelectedKeyNumberISO.Value;
                byte KeyVersion = SelectedKeyVersionISO.Value;
                byte[] SWKey = null;
                // Default key type for hardware mode. Software mode uses the selected key's
                // KeyType instead.
                string keytype = "DES";
                byte ExtLen = 0;

                // Update Key Information
                if (SWKeyStoreISO == true && SWKeyStoreISO != null)
                {
                    KeyNo = SelectedKeyISO.KeyNr;
                    // The key bytes are Clone()d so the argument map holds its own array rather
                    // than the key-store entry's.
                    SWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    keytype = SelectedKeyISO.KeyType;
                    KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                // For selecting the Extended Lenght APDU is checked
                if (ExtendedLengthAPDUChkdGetChallenge == true && ExtendedLengthAPDUChkdGetChallenge != null)
                {
                    ExtLen = 1;
                }

                // Update the arguments
                commandArgs.ArgumentMap.Add("RPICC1Len", new List<object> { RPICC1Len, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyNo", new List<object> { KeyNo, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });
                commandArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("KeyType", new List<object> { keytype, typeof(string) });
                commandArgs.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { ExtLen, typeof(byte) });
                commandArgs.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });

                // Execute the ISO GetChallenge command
                output = m_provider.ExecuteDESFireCommand("EV2ISOGetChallenge", commandArgs);

                // Status 0 counts as success. Only then, and only if an RPICC1 value came back, is
                // the display updated; otherwise both RPICC1 fields keep their old text.
                if (output.Status == 0 && output.ArgumentMap["RPICC1"][0] != null)
                {
                    // Retrieve the random number s
                    byte[] randomNo = (byte[])(output.ArgumentMap["RPICC1"][0] as byte[]).Clone();

                    // Convert it for the displaying it
                    RPICC1GetChallenge = HexStringConverter.ByteArrayToString2(randomNo, MaskType.Space);

                    // Copying the challenge here is what lets the next external authenticate use
                    // it without retyping, so GetChallenge is expected to run first.
                    ISOAuthIntExtRPICC1 = RPICC1GetChallenge;
                }

            }));
        }
        /// <summary>
        /// Method to execute my ISO Authentication commands
        /// </summary>
        /// <param name="arg">Instance of the argument.</param>
        private void ExecuteISOAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            (ThreadStart)(() =>
            {
                var commandArgs = new DesData();
                var output = new DesData();

                // Initialise the arguments
                byte CardKeyNo = HexStringConverter.StringToByte(SelectedIsoAuthCardKeyNo, MaskType.Space);
                byte KeyNo = SelectedKeyNumberISO.Value;
                byte KeyVersion = SelectedKeyVersionISO.Value;
                // Stays 0x00 unless ISOAuthIsPICCMasterKey is true, which changes it to 0x01.
                byte IsPICCMasKey = 0x00;
                byte[] SWKey = null;
                string keytype = "DES";

                // Update Key Information
                if (SWKeyStoreISO == true && SWKeyStoreISO != null)
                {
                    KeyNo = SelectedKeyISO.KeyNr;
                    SWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    keytype = SelectedKeyISO.KeyType;
                    KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                // Update the IsPICCMasKey depending on radio button
                if (ISOAuthIsPICCMasterKey == true && ISOAuthIsPICCMasterKey != null)
                {
                    IsPICCMasKey = 0x01;
                }

                // Update the arguments
                commandArgs.ArgumentMap.Add("CardKeyNo", new List<object> { CardKeyNo, typeof(byte) });
                // Unlike GetChallenge, no ExtendedLenAPDU entry is added for this command.
                commandArgs.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                commandArgs.ArgumentMap.Add("KeyNo", new List<object> { KeyNo, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });
                commandArgs.ArgumentMap.Add("IsPICCMasKey", new List<object> { IsPICCMasKey, typeof(byte) });
                commandArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("KeyType", new List<object> { keytype, typeof(string) });
              
                // Execute the authentication command
                output = m_provider.ExecuteDESFireCommand("EV2ISOAuth", commandArgs);

                // On status 0, IsAuthISO is set and AuthISOEventEV2 is published. The payload is a
                // bare object, so subscribers only learn that authentication succeeded.
                if (output.Status == 0)
                {
                    IsAuthISO = true;
                    m_eventAggregator.GetEvent<AuthISOEventEV2>().Publish(new object());
                }
            }));
        }

        /// <summary>
        /// Method to execute my ISO ExternalAuthentication commands
        /// </summary>
        /// <param name="arg">Instance of the argument.</param>
        private void ExecuteISOExternalAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            (ThreadStart)(() =>
            {
                var commandArgs = new DesData();
 
                // Initialise the arguments
                byte KeyNo = SelectedKeyNumberISO.Value;
                byte KeyVersion = SelectedKeyVersionISO.Value;
                byte[] SWKey = null;
                byte Algo = 0x00;
                byte IsDFKey = 0x00;
                // Card key number for the internal/external pair, taken from its own selection
                // list.
                byte CardKeyNo = HexStringConverter.StringToByte(SelectedISOAuthIntExtCardKeyNo, MaskType.Space);
                // RPICC1 comes from the editable text field, so its byte length depends on what
                // the field holds. The layout below only copies it when the length fits.
                byte[] RPICC1 = HexStringConverter.StringToByteArray(ISOAuthIntExtRPICC1, MaskType.Space);
                byte[] RPCD1 = HexStringConverter.StringToByteArray(ISOAuthIntExtRPCD12, MaskType.Space);
                // Start value from the length picker. Every algorithm except "Context Defined"
                // overwrites it below.
                byte RndLen = HexStringConverter.StringToByte(SelectedRandomNoLen, MaskType.Space);

                // Sized for the largest layout, 40 bytes (0x28). InputLength tells the provider
                // how many leading bytes are meaningful.
                byte[] DataIn = new byte[40];
                byte DataInLen = 0x00;
                byte[] Constant2KTDEAC1 = new byte[8];
                byte[] Constant3KTDEAC1 = new byte[16];
                // Fills the constant block with random bytes: 8 bytes for 2K3DES, 16 for 3K3DES
                // and AES128. "Context Defined" leaves both arrays as allocated.
                RandomNumberGenerator rnd1 = RandomNumberGenerator.Create();
                // Never set to true in this method, so the DataIn layout block always runs.
                bool DoesDataInEnc = false;

                byte ExtLenSelected = 0;

                // Update the algorithm type
                if (SelectedCryptoAlgorithmType == "Context Defined")
                {
                    Algo = 0x00;
                }
                else if (SelectedCryptoAlgorithmType == "2K3DES")
                {
                    Algo = 0x02;
                    rnd1.GetBytes(Constant2KTDEAC1);
                    RndLen = 0x08;
                }
                else if (SelectedCryptoAlgorithmType == "3K3DES")
                {
                    Algo = 0x04;
                    rnd1.GetBytes(Constant3KTDEAC1);
                    RndLen = 0x10;
                }
                else if (SelectedCryptoAlgorithmType == "AES128")
                {
                    Algo = 0x09;
                    rnd1.GetBytes(Constant3KTDEAC1);
                    RndLen = 0x10;
                }
                else
                {
                    // Context defined
                    Algo = 0x00;
                }

                // Check for Radio button selection
                if (MasterKeyISOIntExtAuth == true && MasterKeyISOIntExtAuth != null)
                {
                    IsDFKey = 0x00;
                }
                else if (DFKeyISOIntExtAuth == true && DFKeyISOIntExtAuth != null)
                {
                    IsDFKey = 0x01;
                }
                else
                {
                    IsDFKey = 0x00;
                }

                // Update Key Information
                if (SWKeyStoreISO == true && SWKeyStoreISO != null)
                {
                    KeyNo = SelectedKeyISO.KeyNr;
                    SWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                // For extended APDU initialisation
                if (ExtendedLengthAPDUChkdAuthenticate == true && ExtendedLengthAPDUChkdAuthenticate != null)
                {
                    ExtLenSelected = 0x01;
                }

                // Update the data in
                if (DoesDataInEnc != true)
                {
                    // Header bytes: 0 is Algo, 1 is the master-key marker, 2 is the card key
                    // number, 3 is RndLen.
                    DataIn[0] = Algo;
                    // 0x01 by default. It becomes 0x00 below when ISOAuthIsPICCMasterKey is true,
                    // the reverse of the IsPICCMasKey byte in ISO authenticate.
                    DataIn[1] = 0x01;

                    if (ISOAuthIsPICCMasterKey == true && ISOAuthIsPICCMasterKey != null)
                    {
                        DataIn[1] = 0x00;
                    }

                    DataIn[2] = CardKeyNo;
                    DataIn[3] = RndLen;

                    // Update the data in for the 16 bytes
                    if (RndLen == 0x08)
                    {
                        int i = 0;
                        int j = 4;

                        if (RPICC1.Length >= 8)
                        {
                            while (i < 8)
                            {
                                DataIn[j] = Constant2KTDEAC1[i];
                                // Writes 8 positions ahead of the constant, so each RPICC1 byte
                                // lands right after the 8-byte constant block.
                                DataIn[j + 8] = RPICC1[i];
                                i++;
                                j++;
                            }
                        }

                        DataIn[20] = KeyNo;
                        DataIn[21] = 0x00;
                        DataIn[22] = KeyVersion;
                        DataIn[23] = 0x00;

                        DataInLen = 0x18;
                    }
                    else if (RndLen >= 0x10)
                    {
                        // update the data in for the 32 bytes
                        int i = 0;
                        int j = 4;

                        if (RPICC1.Length == 16)
                        {
                            while (i < 16)
                            {
                                DataIn[j] = Constant3KTDEAC1[i];
                                DataIn[j + 16] = RPICC1[i];
                                i++;
                                j++;
                            }
                        }

                        DataIn[36] = KeyNo;
                        DataIn[37] = 0x00;
                        DataIn[38] = KeyVersion;
                        DataIn[39] = 0x00;

                        // A RndLen between 0x09 and 0x0F matches neither branch. In that case
                        // DataInLen stays 0 and only the 4 header bytes are set.
                        DataInLen = 0x28;
                    }
                }
                
                // Update the arguments
                commandArgs.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                // The whole 40-byte buffer is passed; InputLength (0x18, 0x28 or 0) tells the
                // provider how much of it is used.
                commandArgs.ArgumentMap.Add("Input", new List<object> { DataIn, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("InputLength", new List<object> { DataInLen, typeof(byte) });
                commandArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("Algo", new List<object> { Algo, typeof(byte) });
                commandArgs.ArgumentMap.Add("IsDFKey", new List<object> { IsDFKey, typeof(byte) });
                commandArgs.ArgumentMap.Add("CardKeyNo", new List<object> { CardKeyNo, typeof(byte) });
                // The raw RPICC1 and RPCD1 arrays are sent as well as the assembled DataIn.
                commandArgs.ArgumentMap.Add("RPICC1", new List<object> { RPICC1, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("RPCD1", new List<object> { RPCD1, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("RndLen", new List<object> { RndLen, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyNo", new List<object> { KeyNo, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });
                commandArgs.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { ExtLenSelected, typeof(byte) });
                
                // Execute the  ISO Authenticate command
                 DesData outputresult = m_provider.ExecuteDESFireCommand("EV2ISOExternalAuth", commandArgs);

                // Validate the output
                if (outputresult.Status == 0 && outputresult.ArgumentMap.Count > 0 && outputresult.ArgumentMap["DataOut"][0] != null)
                {
                    // Retrieving data out
                    byte[] DataOut = (byte[])(outputresult.ArgumentMap["DataOut"][0] as byte[]).Clone();

                    // Displaying the data out
                    if (DataOut.Length > 0)
                    {
                        // A non-empty DataOut replaces the RPCD12 text, which the next internal
                        // authenticate sends as RPCD2. An empty DataOut leaves the field
                        // unchanged.
                        ISOAuthIntExtRPCD12 = HexStringConverter.ByteArrayToString2(DataOut, MaskType.Space);
                    }
                }

            }));
        }

        /// <summary>
        /// Method to execute my ISO InternalAuthentication commands
        /// </summary>
        /// <param name="arg">Instance of the argument.</param>
        private void ExecuteISOInternalAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            (ThreadStart)(() =>
            {
                var commandArgs = new DesData();
                
                // Initialise the arguments
                byte KeyNo = SelectedKeyNumberISO.Value;
                byte KeyVersion = SelectedKeyVersionISO.Value;
                byte[] SWKey = null;
                byte Algo = 0x00;
                byte IsDFKey = 0x00;
                byte CardKeyNo = HexStringConverter.StringToByte(SelectedISOAuthIntExtCardKeyNo, MaskType.Space);
                // Reads the same RPCD12 field that external authenticate writes, so running
                // external first feeds its DataOut in here.
                byte[] RPCD2 = HexStringConverter.StringToByteArray(ISOAuthIntExtRPCD12, MaskType.Space);
                // As in external authenticate, only "Context Defined" keeps this picked value; the
                // other algorithms force 0x08 or 0x10.
                byte RndLen = HexStringConverter.StringToByte(SelectedRandomNoLen, MaskType.Space);

                byte[] DataIn = new byte[40];
                byte DataInLen = 0x00;
                byte[] Constant2KTDEAC1 = new byte[8];
                byte[] Constant3KTDEAC1 = new byte[16];
                RandomNumberGenerator rnd1 = RandomNumberGenerator.Create();
                // Never set to true in this method, so the layout block always runs.
                bool DoesDataInEnc = false;

                byte ExtLenSelected = 0;

                // Update the crypto Algorithm type
                if (SelectedCryptoAlgorithmType == "Context Defined")
                {
                    Algo = 0x00;
                }
                else if (SelectedCryptoAlgorithmType == "2K3DES")
                {
                    // Same algorithm mapping as external authenticate: 2K3DES gives 0x02 with 8
                    // random constant bytes; 3K3DES gives 0x04 and AES128 gives 0x09, each with
                    // 16.
                    Algo = 0x02;
                    rnd1.GetBytes(Constant2KTDEAC1);
                    RndLen = 0x08;
                }
                else if (SelectedCryptoAlgorithmType == "3K3DES")
                {
                    Algo = 0x04;
                    rnd1.GetBytes(Constant3KTDEAC1);
                    RndLen = 0x10;
                }
                else if (SelectedCryptoAlgorithmType == "AES128")
                {
                    Algo = 0x09;
                    rnd1.GetBytes(Constant3KTDEAC1);
                    RndLen = 0x10;
                }
                else
                {
                    // Context defined
                    Algo = 0x00;
                }

                // Updating the radio button selection
                if (MasterKeyISOIntExtAuth == true && MasterKeyISOIntExtAuth != null)
                {
                    IsDFKey = 0x00;
                }
                else if (DFKeyISOIntExtAuth == true && DFKeyISOIntExtAuth != null)
                {
                    IsDFKey = 0x01;
                }
                else
                {
                    IsDFKey = 0x00;
                }

                // Update Key Information
                if (SWKeyStoreISO == true && SWKeyStoreISO != null)
                {
                    KeyNo = SelectedKeyISO.KeyNr;
                    SWKey = SelectedKeyISO.SelectedKey.Clone() as byte[];
                    KeyVersion = SelectedKeyISO.SelectedKeyVersion;
                }

                // For extended APDU initialisation
                if (ExtendedLengthAPDUChkdAuthenticate == true && ExtendedLengthAPDUChkdAuthenticate != null)
                {
                    ExtLenSelected = 0x01;
                }

                // Update the data in form according to the crypto algorithm
                if (DoesDataInEnc != true)
                {
                    // Same four header bytes as external authenticate, including the inverted
                    // master-key marker in byte 1.
                    DataIn[0] = Algo;
                    DataIn[1] = 0x01;

                    if (ISOAuthIsPICCMasterKey == true && ISOAuthIsPICCMasterKey != null)
                    {
                        DataIn[1] = 0x00;
                    }

                    DataIn[2] = CardKeyNo;
                    DataIn[3] = RndLen;

                    // Update the data in for the 16 bytes
                    if (RndLen == 0x08)
                    {
                        int i = 0;

                        while (i < 8)
                        {
                            DataIn[i + 4] = Constant2KTDEAC1[i];
                            i++;
                        }

                        DataIn[12] = KeyNo;
                        DataIn[13] = 0x00;
                        DataIn[14] = KeyVersion;
                        DataIn[15] = 0x00;
                        DataInLen = 0x10;
                    }
                    else if (RndLen == 0x10)
                    {
                        // Update the data in for the 32 bytes
                        int j = 0;

                        while (j < 16)
                        {
                            DataIn[j + 4] = Constant3KTDEAC1[j];
                            j++;
                        }

                        DataIn[20] = KeyNo;
                        DataIn[21] = 0x00;
                        DataIn[22] = KeyVersion;
                        DataIn[23] = 0x00;
                        DataInLen = 0x18;
                    }
                }

                // Update the arguments
                commandArgs.ArgumentMap.Add("UseSWKeyStoreISO", new List<object> { SWKeyStoreISO, typeof(bool) });
                commandArgs.ArgumentMap.Add("Input", new List<object> { DataIn, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("InputLength", new List<object> { DataInLen, typeof(byte) });
                commandArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                // RPCD2 is the only challenge-style array passed here; the RPICC1 field is not
                // read by this command.
                commandArgs.ArgumentMap.Add("RPCD2", new List<object> { RPCD2, typeof(byte[]) });
                commandArgs.ArgumentMap.Add("Algo", new List<object> { Algo, typeof(byte) });
                commandArgs.ArgumentMap.Add("IsDFKey", new List<object> { IsDFKey, typeof(byte) });
                commandArgs.ArgumentMap.Add("CardKeyNo", new List<object> { CardKeyNo, typeof(byte) });
                commandArgs.ArgumentMap.Add("RndLen", new List<object> { RndLen, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyNo", new List<object> { KeyNo, typeof(byte) });
                commandArgs.ArgumentMap.Add("KeyVersion", new List<object> { KeyVersion, typeof(byte) });
                commandArgs.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { ExtLenSelected, typeof(byte) });

                // Get the output
                DesData outputresult = m_provider.ExecuteDESFireCommand("EV2ISOInternalAuth", commandArgs);

                // Valid the output
                if (outputresult.Status == 0 && outputresult.ArgumentMap.Count > 0 && outputresult.ArgumentMap["DataOut"][0] != null)
                {
                    // Get the DataOut
                    byte[] DataOut = (byte[])(outputresult.ArgumentMap["DataOut"][0] as byte[]).Clone();

                    // Display the DataOut
                    ISOAuthIntExtRPCD12 = HexStringConverter.ByteArrayToString2(DataOut, MaskType.Space);
                }
            }));
        }


        /// <summary>
        /// Required by BaseModel but does nothing here; all work runs through the four
        /// RelayCommands.
        /// </summary>
        public override void Execute()
        { }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Checks if command can be executed or not
        /// </summary>
        /// <param name="arg"> Command argument.</param>
        /// <returns>True if command can be executed otherwise false.</returns>
        private bool CanExecuteCommand(object arg)
        {
            // Enabling depends only on the provider's answer. The model adds no check of its own,
            // such as whether GetChallenge has run.
            if (m_provider.CanExecuteDESFireEV2Command() == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method used to serialize Authentication params
        /// </summary>
        /// <param name="stream">File stream</param>
        /// <param name="formatter">Formatter instance</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Writes 14 values in a fixed order that Deserialize reads back one-to-one. Adding,
            // removing or reordering a value here needs the same change there, or older saved
            // files will load into the wrong properties.
            try
            {              
                // Goes through the SelectedKeyISO getter, so the key resolved by GetSelectedKey is
                // written. It must be something the formatter can serialize.
                formatter.Serialize(stream, SelectedKeyISO);
                // The fallback applies only to null. For example, a null length writes "10", while
                // an empty string is written as it is.
                formatter.Serialize(stream, SelectedLengthRPICC1 ?? LengthRPICC1.Last());
                // Only the DF-key flag is saved for the Int/Ext scope. MasterKeyISOIntExtAuth is
                // derived from it on load, and the key-store type is not restored.
                formatter.Serialize(stream, ISOAuthIsPICCMasterKey);
                formatter.Serialize(stream, SelectedIsoAuthCardKeyNo ?? IsoAuthCardKeyNo.Last());
                formatter.Serialize(stream, SelectedCryptoAlgorithmType ?? CryptoAlgorithmType.Last());
                formatter.Serialize(stream, DFKeyISOIntExtAuth);
                formatter.Serialize(stream, SelectedISOAuthIntExtCardKeyNo ?? ISOAuthIntExtCardKeyNo.Last());
                formatter.Serialize(stream, SelectedRandomNoLen ?? RandomNoLen.Last());
                formatter.Serialize(stream, RPICC1GetChallenge);
                formatter.Serialize(stream, ISOAuthIntExtRPICC1);
                formatter.Serialize(stream, ISOAuthIntExtRPCD12);
                formatter.Serialize(stream, ExtendedLengthAPDUChkdAuth);
                formatter.Serialize(stream, ExtendedLengthAPDUChkdGetChallenge);
                formatter.Serialize(stream, ExtendedLengthAPDUChkdAuthenticate);
            }
            catch (Exception)
            {
                // throw; rethrows the original exception with its stack trace, so callers see the
                // formatter's own error.
                throw;
            }
        }

        /// <summary>
        /// Method used to deserialize Authentication params
        /// </summary>
        /// <param name="stream">File stream</param>
        /// <param name="formatter">Formatter instance</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The key is stored in m_DeserializedSelectedKey rather than set as the selection.
                // It takes effect the next time SelectedKeyISO is read through GetSelectedKey.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // The values are assigned through the property setters, so each one raises Notify
                // and refreshes bound controls.
                SelectedLengthRPICC1 = (string)formatter.Deserialize(stream);
                ISOAuthIsPICCMasterKey = (Nullable<bool>)formatter.Deserialize(stream);
                SelectedIsoAuthCardKeyNo = (string)formatter.Deserialize(stream);
                SelectedCryptoAlgorithmType = (string)formatter.Deserialize(stream);
                DFKeyISOIntExtAuth = (Nullable<bool>)formatter.Deserialize(stream);
                // For example, DF true gives master false; DF false or null gives master true.
                // This keeps the radio pair opposite after loading.
                MasterKeyISOIntExtAuth = DFKeyISOIntExtAuth != true;
                SelectedISOAuthIntExtCardKeyNo = (string)formatter.Deserialize(stream);
                SelectedRandomNoLen = (string)formatter.Deserialize(stream);
                RPICC1GetChallenge = (string)formatter.Deserialize(stream);
                ISOAuthIntExtRPICC1 = (string)formatter.Deserialize(stream);
                ISOAuthIntExtRPCD12 = (string)formatter.Deserialize(stream);
                ExtendedLengthAPDUChkdAuth = (Nullable<bool>)formatter.Deserialize(stream);
                ExtendedLengthAPDUChkdGetChallenge = (Nullable<bool>)formatter.Deserialize(stream);
                ExtendedLengthAPDUChkdAuthenticate = (Nullable<bool>)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows unchanged. Properties assigned before the failure keep their newly
                // loaded values.
                throw;
            }
        }
        #endregion Public Methods

    }
}
