/*
 * Collects the settings for a delegated application and turns them into three provider commands:
 * generate an encrypted default key, generate a MAC over the application parameters, and create
 * the application. Properties hold the choices as hex text and nullable flags. Each command runs
 * on the WPF dispatcher, packs them into bytes and passes them by name to the resolved IProvider
 * in an ActionService.DesData argument map. Order matters: the key and MAC results are written to
 * EncDAMDefaultKey and GeneratedDAMMAC, and the later commands send those. Key selections come
 * from a cloned key store that is refreshed on change, and Serialize and Deserialize persist most
 * fields in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using Microsoft.Practices.Unity;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Input;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Create Delegated Application View Model class
    /// </summary>
    public class CreateDelegatedApplicationModel : BaseModel, ICreateDelegatedApplicationModel
    {
        #region Fields

        /// <summary>
        /// Kept so that KeyStoreModel and KeyStoreItemChanged can resolve the presenter model
        /// through the container each time they run, instead of holding a reference to it.
        /// </summary>
        private IUnityContainer m_container;

        /// <summary>
        /// The communication object
        /// </summary>
        private IProvider m_provider;

        /// <summary>
        /// Key store type for the encryption and default keys, compared with KeyStoreType values
        /// cast to int. It starts as software, but the getter forces hardware whenever the shared
        /// reader flag is 1.
        /// </summary>
        int m_DAMEncDefaultCurrentKeyType = (int)KeyStoreType.Software;        
        /// <summary>
        /// Same rule as the field above, for the key that the MAC command uses.
        /// </summary>
        int m_DAMCurrentKeyType = (int)KeyStoreType.Software;
        /// <summary>
        /// Sixteen two-digit hex options, 00 to 0F. The selected one is OR'd into the low nibble of
        /// KeySettings2, so no option can spill into the flag bits above it.
        /// </summary>
        List<string> m_NoofKeysOption;
        string m_SelectedNoofKeysOption;
        string m_SelectedCreateAppKeyAccessOption;
        /// <summary>
        /// Stays null until the view sets it. The create command shows a message and stops unless
        /// this text is exactly four characters long.
        /// </summary>
        string m_SelectedKeySettingsByteValue;
        /// <summary>
        /// Sent as the last of the four KeySetValues bytes by both the MAC and create commands.
        /// </summary>
        string m_SelectedRollKeySetAccessOpt;

        /// <summary>
        /// Private clone of the presenter's shared key store. It is created on the first read of
        /// KeyStoreModel and replaced whenever the shared store reports a change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedDAMEncKey;
        private IKeyStoreSWModel m_SelectedDAMDefaultKey;
        private IKeyStoreSWModel m_SelectedDAMKey;
        
        private KeyValuePair<string, byte> m_SelectedDAMEncKeyNumber;
        private KeyValuePair<string, byte> m_SelectedDAMEncKeyVersion;
        private KeyValuePair<string, byte> m_SelectedDAMDefaultKeyNumber;
        private KeyValuePair<string, byte> m_SelectedDAMDefaultKeyVersion;
        private KeyValuePair<string, byte> m_SelectedDAMKeyNumber;
        private KeyValuePair<string, byte> m_SelectedDAMKeyVersion;
        /// <summary>
        /// Selections restored by Deserialize or mirrored by the setters. On every get,
        /// KeyStoreHelpers.GetSelectedKey receives them together with the live selection and the
        /// current clone.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedDAMEncKey = null;
        private IKeyStoreSWModel m_DeserializedSelectedDAMDefaultKey = null;
        private IKeyStoreSWModel m_DeserializedSelectedDAMKey = null;
        /// <summary>
        /// Watches the presenter's shared store rather than the clone, so changes there reach
        /// KeyStoreItemChanged. It is created once, on the first read of KeyStoreModel.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        
        /// <summary>
        /// The flags are nullable to suit check-box and toggle bindings. The commands test them
        /// with == true or == false, so a null value passes neither test and counts as unset.
        /// </summary>
        bool? m_CreateAppUseISOFileID = false;
        bool? m_CreateAppUseISODFName = false;
        /// <summary>
        /// The hex DF name is the default input, paired with CreateAppUseISODFName set to false.
        /// ExecuteCreateAppDFNameCommand always sets these two to opposite values.
        /// </summary>
        bool? m_CreateAppUseISODFHexName = true;
        bool? m_IsDFNameEnabled = false;
        bool? m_CreateAppConfigChange = false;
        bool? m_CreateAppCreateDelWOMasterKey = false;
        bool? m_CreateAppFreeDirListWOMasterKey = false;
        bool? m_CreateAppAllowMasterKeyChange = false;
        bool? m_CreateAppAllowApptoCreateISOFileIDs = false;
        /// <summary>
        /// Gates the three KeySettings3 flags below. Setting it to false through the property
        /// clears all three.
        /// </summary>
        bool? m_IsKeySetPresent = false;
        bool? m_IsKeySett3Bit0Present = false;
        bool? m_IsKeySett3Bit1Present = false;
        bool? m_IsKeySett3Bit2Present = false;
        string m_CreateAppAppID;
        string m_CreateAppISOFileID;
        string m_CreateAppISODFName;
        string m_CreateAppISODFHexName;
        bool? m_CreateAppISOFileIDsforFiles = false;
        string m_MaxKeySize;
        List<string> m_MaxKeySizeList;
        List<string> m_NoOfKeySets;
        string m_SelectedNoOfKeySets;
        string m_AKSVersion;
        /// <summary>
        /// Radio-style flags that ExecuteEV2CreateAppCryptoModeCommand keeps mutually exclusive.
        /// The 3DES default matches the initial crypto mode of 0x00.
        /// </summary>
        bool? m_Is3DESSelected = true;
        bool? m_Is3k3DESSelected = false;
        bool? m_IsAESSelected = false;
        /// <summary>
        /// Two-bit mode shifted into bits 7 and 6 of KeySettings2: 0x00 for 3DES, 0x01 for 3K3DES
        /// and 0x02 for AES.
        /// </summary>
        byte m_CreateAppCryptoMode = 0x00;
        /// <summary>
        /// Filled from the generate-key result. The MAC and create commands both convert it and
        /// send it as EncKey.
        /// </summary>
        string m_EncDAMDefaultKey;
        string m_DAMSlot;
        string m_DAMSlotVer;
        /// <summary>
        /// Hex text of one or two bytes that ends up in DamParams[3] and DamParams[4].
        /// </summary>
        string m_QuotaLimit;
        string m_EncDAMDefaultKeyInput;
        /// <summary>
        /// Filled from the MAC command's result. The create command converts it and sends it as
        /// DAMMAC.
        /// </summary>
        string m_GeneratedDAMMAC;

        /// <summary>
        /// Hardware/software toggle pairs for the two key groups. The TypeSelection methods always
        /// set one of each pair to true and the other to false.
        /// </summary>
        bool? m_DAMEncDefaultHWKeyStore = true;
        bool? m_DAMEncDefaultSWKeyStore = false;
        bool? m_DAMHWKeyStore = true;
        bool? m_DAMSWKeyStore = false;

        /// <summary>
        /// Commands are not part of the persisted values. Each one is built on the first read of
        /// its property and then cached.
        /// </summary>
        [NonSerialized]
        private RelayCommand m_CreateAppCryptoModeSelectCommand;

        [NonSerialized]
        private RelayCommand m_CreateAppDFNameSelectCommand;

        [NonSerialized]
        private RelayCommand m_Cmd_GenerateDAMENCKeyCommand;

        [NonSerialized]
        private RelayCommand m_Cmd_GenerateDAMMACCommand;

        [NonSerialized]
        private RelayCommand m_Cmd_DESEV2CreateDegatedAppCommand;

        /// <summary>
        /// Backing delegate of the KeyStoreChanged event. It is only combined or removed while
        /// m_eventLock is held.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private readonly object m_eventLock = new object();
        #endregion //Fields

        #region Construction

        /// <summary>
        /// Create Delegated Application Model constructor
        /// </summary>
        /// <param name="container">The IUnity Module Container</param>
        public CreateDelegatedApplicationModel(IUnityContainer container)
            : base("Create Delegated Application", container)
        {
            // The container is stored first because KeyStoreModel later resolves the presenter
            // model through it.
            m_container = container;
            //Get the provider
            m_provider = container.Resolve<IProvider>("Provider");

            m_NoofKeysOption = new List<string>();

            // Builds the entries 00 through 0F as two-digit upper-case hex, so each converts to a
            // single byte from 0x00 to 0x0F.
            for (int i = 0x00; i <= 0x0F; i++)
            {
                m_NoofKeysOption.Add(String.Format("{0:X2}", (byte)i));
            }
            // The number of keys starts at the first entry, 00.
            m_SelectedNoofKeysOption = m_NoofKeysOption.First();

            // The access option text 0E is later converted and shifted left by four, giving 0xE0
            // as the upper nibble of KeySettings1.
            m_SelectedCreateAppKeyAccessOption = "0E";
            m_SelectedRollKeySetAccessOpt = "0E";//Rolling Not Allowed in UI

            m_NoOfKeySets = new List<string>();
            // Builds the fifteen entries 02 through 10. The default 02 is sent as KeySetValues[1].
            for (int i = 0x02; i <= 0x10; i++)
            {
                m_NoOfKeySets.Add(String.Format("{0:X2}", (byte)i));
            }
            m_SelectedNoOfKeySets = m_NoOfKeySets.First();

            m_MaxKeySizeList = new List<string>();
            // The two maximum key size choices keep the 0x prefix in their text. The default is
            // the first, 0x10, and it is converted into KeySetValues[2].
            m_MaxKeySizeList.Add(String.Format("0x{0:X2}", 0x10));
            m_MaxKeySizeList.Add(String.Format("0x{0:X2}", 0x18));
            m_MaxKeySize = m_MaxKeySizeList.First();

            // The text defaults below are what the commands convert if the user changes nothing.
            // The DAM slot, slot version and quota default to zero digits.
            m_CreateAppAppID = "000000";
            m_CreateAppISOFileID = "";
            m_CreateAppISODFName = "";
            m_CreateAppISODFHexName = "";           
            m_AKSVersion = "00";            
            m_EncDAMDefaultKey = "";
            m_DAMSlot = "0000";
            m_DAMSlotVer = "00";
            m_QuotaLimit = "0000";
            m_EncDAMDefaultKeyInput = "";
            m_GeneratedDAMMAC = "";

            // Each hardware key number and version defaults to the first pair of the shared lists.
            // The commands send only the pair's byte Value, widened to ushort, when the hardware
            // store is active.
            m_SelectedDAMEncKeyNumber = (GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers).First();
            m_SelectedDAMEncKeyVersion = (GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion).First();
            m_SelectedDAMDefaultKeyNumber = (GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers).First();
            m_SelectedDAMDefaultKeyVersion = (GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion).First();
            m_SelectedDAMKeyNumber = (GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers).First();
            m_SelectedDAMKeyVersion = (GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion).First();
        }

        #endregion //Construction

        #region ICommand Members

        /// <summary>
        /// CreateAppCryptoModeSelectCommand Command
        /// </summary>
        public ICommand CreateAppCryptoModeSelectCommand
        {
            get
            {
                // Built lazily without a can-execute check, unlike the three provider-backed
                // commands below.
                return m_CreateAppCryptoModeSelectCommand ?? (m_CreateAppCryptoModeSelectCommand = new RelayCommand(ExecuteEV2CreateAppCryptoModeCommand));
            }
        }

        /// <summary>
        /// CreateAppDFNameSelectCommand Command
        /// </summary>
        public ICommand CreateAppDFNameSelectCommand
        {
            get
            {
                return m_CreateAppDFNameSelectCommand ?? (m_CreateAppDFNameSelectCommand = new RelayCommand(ExecuteCreateAppDFNameCommand));
            }
        }

        /// <summary>
        /// Cmd_GenerateDAMENCKey Command
        /// </summary>
        public ICommand Cmd_GenerateDAMENCKeyCommand
        {
            get
            {
                // Enabled only while CanExecuteCommand, and so the provider, reports that EV2
                // commands can run.
                return m_Cmd_GenerateDAMENCKeyCommand ?? (m_Cmd_GenerateDAMENCKeyCommand = new RelayCommand(ExecuteGenerateDAMENCKeyCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Cmd_GenerateDAMMAC Command
        /// </summary>
        public ICommand Cmd_GenerateDAMMACCommand
        {
            get
            {
                // Uses the same provider-based enablement as the key generation command.
                return m_Cmd_GenerateDAMMACCommand ?? (m_Cmd_GenerateDAMMACCommand = new RelayCommand(ExecuteGenerateDAMMACCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Cmd_DESEV2CreateDegatedAppCommand Command
        /// </summary>
        public ICommand Cmd_DESEV2CreateDegatedAppCommand
        {
            get
            {
                // Uses the same provider-based enablement. The create logic first validates
                // SelectedKeySettingsByteValue on the calling thread.
                return m_Cmd_DESEV2CreateDegatedAppCommand ?? (m_Cmd_DESEV2CreateDegatedAppCommand = new RelayCommand(ExecuteDESEV2CreateDegatedAppCommand, CanExecuteCommand));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the NoofKeysOption 
        /// </summary>
        public List<string> NoofKeysOption
        {
            get { return m_NoofKeysOption; }
            set
            {
                m_NoofKeysOption = value;
                // Every setter in this region raises Notify with the property's own name so that
                // bound controls refresh. The name string must match the property name exactly.
                Notify("NoofKeysOption");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedNoofKeysOption 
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
        /// <summary>
        /// Gets or sets the SelectedCreateAppKeyAccessOption 
        /// </summary>
        public string SelectedCreateAppKeyAccessOption
        {
            get { return m_SelectedCreateAppKeyAccessOption; }
            set
            {
                m_SelectedCreateAppKeyAccessOption = value;
                Notify("SelectedCreateAppKeyAccessOption");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedKeySettingsByteValue 
        /// </summary>
        public string SelectedKeySettingsByteValue
        {
            get { return m_SelectedKeySettingsByteValue; }
            set
            {
                m_SelectedKeySettingsByteValue = value;
                Notify("SelectedKeySettingsByteValue");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedRollKeySetAccessOpt 
        /// </summary>
        public string SelectedRollKeySetAccessOpt
        {
            get { return m_SelectedRollKeySetAccessOpt; }
            set
            {
                m_SelectedRollKeySetAccessOpt = value;
                Notify("SelectedRollKeySetAccessOpt");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppUseISOFileID 
        /// </summary>
        public bool? CreateAppUseISOFileID
        {
            get { return m_CreateAppUseISOFileID; }
            set
            {
                m_CreateAppUseISOFileID = value;
                Notify("CreateAppUseISOFileID");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppUseISODFName 
        /// </summary>
        public bool? CreateAppUseISODFName
        {
            get { return m_CreateAppUseISODFName; }
            set 
            {
                m_CreateAppUseISODFName = value;
                Notify("CreateAppUseISODFName");
            }
        }

        /// <summary>
        /// Gets or sets the IsDFNameEnabled 
        /// </summary>
        public bool? IsDFNameEnabled
        {
            get { return m_IsDFNameEnabled; }
            set
            {
                m_IsDFNameEnabled = value;
                Notify("IsDFNameEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppUseISODFHexName 
        /// </summary>
        public bool? CreateAppUseISODFHexName
        {
            get { return m_CreateAppUseISODFHexName; }
            set
            {
                m_CreateAppUseISODFHexName = value;
                Notify("CreateAppUseISODFHexName");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppConfigChange 
        /// </summary>
        public bool? CreateAppConfigChange
        {
            get { return m_CreateAppConfigChange; }
            set
            {
                m_CreateAppConfigChange = value;
                Notify("CreateAppConfigChange");
            }
        }


        /// <summary>
        /// Gets or sets the CreateAppCreateDelWOMasterKey 
        /// </summary>
        public bool? CreateAppCreateDelWOMasterKey
        {
            get { return m_CreateAppCreateDelWOMasterKey; }
            set
            {
                m_CreateAppCreateDelWOMasterKey = value;
                Notify("CreateAppCreateDelWOMasterKey");
            }
        }

      
        /// <summary>
        /// Gets or sets the CreateAppAllowApptoCreateISOFileIDs 
        /// </summary>
        public bool? CreateAppAllowApptoCreateISOFileIDs
        {
            get { return m_CreateAppAllowApptoCreateISOFileIDs; }
            set
            {
                m_CreateAppAllowApptoCreateISOFileIDs = value;
                Notify("CreateAppAllowApptoCreateISOFileIDs");
            }
        }
        /// <summary>
        /// Gets or sets the CreateAppFreeDirListWOMasterKey 
        /// </summary>
        public bool? CreateAppFreeDirListWOMasterKey
        {
            get { return m_CreateAppFreeDirListWOMasterKey; }
            set
            {
                m_CreateAppFreeDirListWOMasterKey = value;
                Notify("CreateAppFreeDirListWOMasterKey");
            }
        }

       

        /// <summary>
        /// Gets or sets the CreateAppAllowMasterKeyChange 
        /// </summary>
        public bool? CreateAppAllowMasterKeyChange
        {
            get { return m_CreateAppAllowMasterKeyChange; }
            set
            {
                m_CreateAppAllowMasterKeyChange = value;
                Notify("CreateAppAllowMasterKeyChange");
            }
        }

        /// <summary>
        /// Gets or sets the IsKeySetPresent 
        /// </summary>
        public bool? IsKeySetPresent
        {
            get { return m_IsKeySetPresent; }
            set
            {
                m_IsKeySetPresent = value;
                // Only an explicit false clears the three KeySettings3 flags; null leaves them as
                // they were. The flags are cleared through their properties, so each one raises
                // its own notification.
                if (m_IsKeySetPresent == false)
                {
                    IsKeySett3Bit0Present = false;
                    IsKeySett3Bit1Present = false;
                    IsKeySett3Bit2Present = false;
                }
                Notify("IsKeySetPresent");
            }
        }

        /// <summary>
        /// Gets or sets the IsKeySett3Bit0Present 
        /// </summary>
        public bool? IsKeySett3Bit0Present
        {
            get { return m_IsKeySett3Bit0Present; }
            set
            {
                m_IsKeySett3Bit0Present = value;
                Notify("IsKeySett3Bit0Present");
            }
        }

        /// <summary>
        /// Gets or sets the IsKeySett3Bit1Present 
        /// </summary>
        public bool? IsKeySett3Bit1Present
        {
            get { return m_IsKeySett3Bit1Present; }
            set
            {
                m_IsKeySett3Bit1Present = value;
                Notify("IsKeySett3Bit1Present");
            }
        }

        /// <summary>
        /// Gets or sets the IsKeySett3Bit2Present 
        /// </summary>
        public bool? IsKeySett3Bit2Present
        {
            get { return m_IsKeySett3Bit2Present; }
            set
            {
                m_IsKeySett3Bit2Present = value;
                Notify("IsKeySett3Bit2Present");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppAppID 
        /// </summary>
        public string CreateAppAppID
        {
            get { return m_CreateAppAppID; }
            set
            {
                // The application ID text is converted with MaskType.WithSpace into the AppID
                // bytes of both the MAC and create requests.
                m_CreateAppAppID = value;
                Notify("CreateAppAppID");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppISOFileID 
        /// </summary>
        public string CreateAppISOFileID
        {
            get { return m_CreateAppISOFileID; }
            set
            {
                m_CreateAppISOFileID = value;
                Notify("CreateAppISOFileID");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppISODFName 
        /// </summary>
        public string CreateAppISODFName
        {
            get { return m_CreateAppISODFName; }
            set
            {
                m_CreateAppISODFName = value;
                Notify("CreateAppISODFName");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppISODFHexName 
        /// </summary>
        public string CreateAppISODFHexName
        {
            get { return m_CreateAppISODFHexName; }
            set
            {
                m_CreateAppISODFHexName = value;
                Notify("CreateAppISODFHexName");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppISOFileIDsforFiles 
        /// </summary>
        public bool? CreateAppISOFileIDsforFiles
        {
            get { return m_CreateAppISOFileIDsforFiles; }
            set
            {
                m_CreateAppISOFileIDsforFiles = value;
                Notify("CreateAppISOFileIDsforFiles");
            }
        }
       
        /// <summary>
        /// Gets or sets the MaxKeySize 
        /// </summary>
        public string MaxKeySize
        {
            get { return m_MaxKeySize; }
            set
            {
                m_MaxKeySize = value;
                Notify("MaxKeySize");
            }
        }


        /// <summary>
        /// Gets or sets the MaxKeySizeList 
        /// </summary>
        public List<string> MaxKeySizeList
        {
            get { return m_MaxKeySizeList; }
            set
            {
                m_MaxKeySizeList = value;
                Notify("MaxKeySizeList");
            }
        }

        /// <summary>
        /// Gets or sets the NoOfKeySets 
        /// </summary>
        public List<string> NoOfKeySets
        {
            get { return m_NoOfKeySets; }
            set
            {
                m_NoOfKeySets = value;
                Notify("NoOfKeySets");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedNoOfKeySets 
        /// </summary>
        public string SelectedNoOfKeySets
        {
            get { return m_SelectedNoOfKeySets; }
            set
            {
                m_SelectedNoOfKeySets = value;
                Notify("SelectedNoOfKeySets");
            }
        }

        /// <summary>
        /// Gets or sets the AKSVersion 
        /// </summary>
        public string AKSVersion
        {
            get { return m_AKSVersion; }
            set
            {
                m_AKSVersion = value;
                Notify("AKSVersion");
            }
        }

        /// <summary>
        /// Gets or sets the CreateAppCryptoMode 
        /// </summary>
        public byte CreateAppCryptoMode
        {
            get { return m_CreateAppCryptoMode; }
            set
            {
                m_CreateAppCryptoMode = value;
                Notify("CreateAppCryptoMode");
            }
        }
        
        /// <summary>
        /// Gets or sets the EncDAMDefaultKey 
        /// </summary>
        public string EncDAMDefaultKey
        {
            get { return m_EncDAMDefaultKey; }
            set
            {
                m_EncDAMDefaultKey = value;
                Notify("EncDAMDefaultKey");
            }
        }

        /// <summary>
        /// Gets or sets the DAMSlot 
        /// </summary>
        public string DAMSlot
        {
            get { return m_DAMSlot; }
            set
            {
                m_DAMSlot = value;
                Notify("DAMSlot");
            }
        }

        /// <summary>
        /// Gets or sets the DAMSlotVer 
        /// </summary>
        public string DAMSlotVer
        {
            get { return m_DAMSlotVer; }
            set
            {
                m_DAMSlotVer = value;
                Notify("DAMSlotVer");
            }
        }

        /// <summary>
        /// Gets or sets the QuotaLimit 
        /// </summary>
        public string QuotaLimit
        {
            get { return m_QuotaLimit; }
            set
            {
                m_QuotaLimit = value;
                Notify("QuotaLimit");
            }
        }

        /// <summary>
        /// Gets or sets the EncDAMDefaultKeyInput 
        /// </summary>
        public string EncDAMDefaultKeyInput
        {
            get { return m_EncDAMDefaultKeyInput; }
            set
            {
                m_EncDAMDefaultKeyInput = value;
                Notify("EncDAMDefaultKeyInput");
            }
        }

        /// <summary>
        /// Gets or sets the GeneratedDAMMAC 
        /// </summary>
        public string GeneratedDAMMAC
        {
            get { return m_GeneratedDAMMAC; }
            set
            {
                m_GeneratedDAMMAC = value;
                Notify("GeneratedDAMMAC");
            }
        }

        /// <summary>
        /// Gets or sets the Is3DESSelected 
        /// </summary>
        public bool? Is3DESSelected
        {
            get { return m_Is3DESSelected; }
            set
            {
                m_Is3DESSelected = value;
                Notify("Is3DESSelected");
            }
        }
        
        /// <summary>
        /// Gets or sets the Is3k3DESSelected 
        /// </summary>
        public bool? Is3k3DESSelected
        {
            get { return m_Is3k3DESSelected; }
            set
            {
                m_Is3k3DESSelected = value;
                Notify("Is3k3DESSelected");
            }
        }

        /// <summary>
        /// Gets or sets the IsAESSelected 
        /// </summary>
        public bool? IsAESSelected
        {
            get { return m_IsAESSelected; }
            set
            {
                m_IsAESSelected = value;
                Notify("IsAESSelected");
            }
        }

        /// <summary>
        /// Gets or sets the keystore model 
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even after the clone exists,
                // because the observer check below needs its shared store.
                ModuleDESFirePresenterModel model = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // The shared store is cloned only once here, so selections work on a private
                    // copy. Later refreshes come only from KeyStoreItemChanged.
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    // Registers the change handler on the shared store once. Without it, the clone
                    // would never pick up keys added or changed in the shared store.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                                    .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set
            {
                // The setter raises no notification. Subscribers learn of a new clone through the
                // KeyStoreChanged event that KeyStoreItemChanged raises right after setting it.
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMEncKey 
        /// </summary>
        public IKeyStoreSWModel SelectedDAMEncKey
        {
            get
            {
                // Every read reruns the helper with the live selection, the deserialized selection
                // and the current clone, and stores the result. A read can therefore replace the
                // selection after a reclone or after Deserialize.
                m_SelectedDAMEncKey = KeyStoreHelpers.GetSelectedKey(m_SelectedDAMEncKey, m_DeserializedSelectedDAMEncKey, KeyStoreModel);
                return m_SelectedDAMEncKey;
            }
            set
            {
                m_SelectedDAMEncKey = value;
                // The value is mirrored into the deserialized field so that both selection inputs
                // passed to the helper agree after a user choice.
                m_DeserializedSelectedDAMEncKey = m_SelectedDAMEncKey;
                Notify("SelectedDAMEncKey");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMDefaultKey 
        /// </summary>
        public IKeyStoreSWModel SelectedDAMDefaultKey
        {
            get
            {
                // Same resolution as SelectedDAMEncKey, for the default key used by the
                // generate-key command.
                m_SelectedDAMDefaultKey = KeyStoreHelpers.GetSelectedKey(m_SelectedDAMDefaultKey, m_DeserializedSelectedDAMDefaultKey, KeyStoreModel);
                return m_SelectedDAMDefaultKey;

            }
            set
            {
                m_SelectedDAMDefaultKey = value;
                m_DeserializedSelectedDAMDefaultKey = m_SelectedDAMDefaultKey;
                Notify("SelectedDAMDefaultKey");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMKey 
        /// </summary>
        public IKeyStoreSWModel SelectedDAMKey
        {
            get
            {
                // Same resolution, for the key that signs the MAC when the software store is
                // active.
                m_SelectedDAMKey = KeyStoreHelpers.GetSelectedKey(m_SelectedDAMKey, m_DeserializedSelectedDAMKey, KeyStoreModel);
                return m_SelectedDAMKey;

            }
            set
            {
                m_SelectedDAMKey = value;
                m_DeserializedSelectedDAMKey = m_SelectedDAMKey;
                Notify("SelectedDAMKey");
            }
        }
        
        /// <summary>
        /// Gets or sets the SelectedDAMEncKeyNumber 
        /// </summary>
        public KeyValuePair<string, byte> SelectedDAMEncKeyNumber
        {
            get { return m_SelectedDAMEncKeyNumber; }
            set
            {
                // The key number and version pairs below only matter while the hardware store of
                // their group is selected. The commands take the byte Value of each pair.
                m_SelectedDAMEncKeyNumber = value;
                Notify("SelectedDAMEncKeyNumber");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMEncKeyVersion 
        /// </summary>
        public KeyValuePair<string, byte> SelectedDAMEncKeyVersion
        {
            get { return m_SelectedDAMEncKeyVersion; }
            set
            {
                m_SelectedDAMEncKeyVersion = value;
                Notify("SelectedDAMEncKeyVersion");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMDefaultKeyNumber 
        /// </summary>
        public KeyValuePair<string, byte> SelectedDAMDefaultKeyNumber
        {
            get { return m_SelectedDAMDefaultKeyNumber; }
            set
            {
                m_SelectedDAMDefaultKeyNumber = value;
                Notify("SelectedDAMDefaultKeyNumber");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMDefaultKeyVersion 
        /// </summary>
        public KeyValuePair<string, byte> SelectedDAMDefaultKeyVersion
        {
            get { return m_SelectedDAMDefaultKeyVersion; }
            set
            {
                m_SelectedDAMDefaultKeyVersion = value;
                Notify("SelectedDAMDefaultKeyVersion");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMKeyNumber 
        /// </summary>
        public KeyValuePair<string, byte> SelectedDAMKeyNumber
        {
            get { return m_SelectedDAMKeyNumber; }
            set
            {
                m_SelectedDAMKeyNumber = value;
                Notify("SelectedDAMKeyNumber");
            }
        }

        /// <summary>
        /// Gets or sets the SelectedDAMKeyVersion 
        /// </summary>
        public KeyValuePair<string, byte> SelectedDAMKeyVersion
        {
            get { return m_SelectedDAMKeyVersion; }
            set
            {
                m_SelectedDAMKeyVersion = value;
                Notify("SelectedDAMKeyVersion");
            }
        }
        /// <summary>
        /// Raised when the KeyStore has been changed
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Add and remove take the lock because delegate combination is a
                // read-modify-write. Without the lock, two concurrent subscriptions could
                // overwrite each other.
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
        /// Gets or sets the DAMEncDefaultCurrentKeyType 
        /// </summary>
        public int DAMEncDefaultCurrentKeyType
        {
            get
            {
                //Initial Key Store has to appear according to the Connection mode type
                if (ProfileManager.ProfileModel.SamReaderFlag == 1)
                {
                    // A reader flag of 1 forces the hardware store on every read, until either key
                    // type setter resets the shared flag to 0.
                    m_DAMEncDefaultCurrentKeyType = (int)KeyStoreType.Hardware;
                }

                // The getter also syncs the two toggle properties, so simply reading the type can
                // raise notifications.
                DAMEncDefaultKeyStore_TypeSelection(m_DAMEncDefaultCurrentKeyType);
                return m_DAMEncDefaultCurrentKeyType;
            }
            set
            {
                // After storing and notifying, the setter clears the shared reader flag, so later
                // reads keep this choice instead of forcing hardware. The flag is shared with
                // DAMCurrentKeyType, so that property stops forcing hardware as well.
                m_DAMEncDefaultCurrentKeyType = value;
                Notify("DAMEncDefaultCurrentKeyType");

                //To restore original value getting changed above in ConnectionMode Selection. Also to be in sync with Select Key Buttons.
                ProfileManager.ProfileModel.SamReaderFlag = 0;

                DAMEncDefaultKeyStore_TypeSelection(value);


            }
        }

        /// <summary>
        /// Key Store Type Selection on toggle button change
        /// </summary>
        /// <param name="KeyType">Key Type</param>
        public void DAMEncDefaultKeyStore_TypeSelection(int KeyType)
        {
            // Maps a key store type to the toggle pair. Any value other than the two known types
            // falls back to hardware, so an unknown number gives HW true and SW false.
            switch (KeyType)
            {
                case (int)KeyStoreType.Hardware:
                    DAMEncDefaultHWKeyStore = true;
                    DAMEncDefaultSWKeyStore = false;
                    break;
                case (int)KeyStoreType.Software:
                    DAMEncDefaultHWKeyStore = false;
                    DAMEncDefaultSWKeyStore = true;
                    break;
                default: //Default to hardware key store
                    DAMEncDefaultHWKeyStore = true;
                    DAMEncDefaultSWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the DAMEncDefaultHWKeyStore 
        /// </summary>
        public bool? DAMEncDefaultHWKeyStore
        {
            get { return m_DAMEncDefaultHWKeyStore; }
            set
            {
                m_DAMEncDefaultHWKeyStore = value;
                Notify("DAMEncDefaultHWKeyStore");
            }
        }

        /// <summary>
        /// Gets or sets the DAMEncDefaultSWKeyStore 
        /// </summary>
        public bool? DAMEncDefaultSWKeyStore
        {
            get { return m_DAMEncDefaultSWKeyStore; }
            set
            {
                m_DAMEncDefaultSWKeyStore = value;
                Notify("DAMEncDefaultSWKeyStore");
            }
        }

        /// <summary>
        /// Gets or sets the DAMCurrentKeyType 
        /// </summary>
        public int DAMCurrentKeyType
        {
            get
            {
                //Initial Key Store has to appear according to the Connection mode type
                if (ProfileManager.ProfileModel.SamReaderFlag == 1)
                {
                    // Same forcing rule as DAMEncDefaultCurrentKeyType, for the MAC key's store.
                    // It reads the same shared reader flag.
                    m_DAMCurrentKeyType = (int)KeyStoreType.Hardware;
                }

                DAMKeyStore_TypeSelection(m_DAMCurrentKeyType);
                return m_DAMCurrentKeyType;
            }
            set
            {
                // Setting the type also clears the shared reader flag and then syncs DAMHWKeyStore
                // and DAMSWKeyStore to the new value.
                m_DAMCurrentKeyType = value;
                Notify("DAMCurrentKeyType");

                //To restore original value getting changed above in ConnectionMode Selection. Also to be in sync with Select Key Buttons.
                ProfileManager.ProfileModel.SamReaderFlag = 0;

                DAMKeyStore_TypeSelection(value);


            }
        }

        /// <summary>
        /// Key Store Type Selection on toggle button change
        /// </summary>
        /// <param name="KeyType">Key Type</param>
        public void DAMKeyStore_TypeSelection(int KeyType)
        {
            // Same mapping as DAMEncDefaultKeyStore_TypeSelection, with the same fallback to
            // hardware for unknown values.
            switch (KeyType)
            {
                case (int)KeyStoreType.Hardware:
                    DAMHWKeyStore = true;
                    DAMSWKeyStore = false;
                    break;
                case (int)KeyStoreType.Software:
                    DAMHWKeyStore = false;
                    DAMSWKeyStore = true;
                    break;
                default: //Default to hardware key store
                    DAMHWKeyStore = true;
                    DAMSWKeyStore = false;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the DAMHWKeyStore 
        /// </summary>
        public bool? DAMHWKeyStore
        {
            get { return m_DAMHWKeyStore; }
            set
            {
                m_DAMHWKeyStore = value;
                Notify("DAMHWKeyStore");
            }
        }

        /// <summary>
        /// Gets or sets the DAMSWKeyStore 
        /// </summary>
        public bool? DAMSWKeyStore
        {
            get { return m_DAMSWKeyStore; }
            set
            {
                m_DAMSWKeyStore = value;
                Notify("DAMSWKeyStore");
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Runs when the shared store raises KeyStoreChanged. It replaces the clone through the
        /// property, then passes the new clone to this model's subscribers.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleDESFirePresenterModel model = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        #endregion //Private Helpers

        #region Events

        private void ExecuteEV2CreateAppCryptoModeCommand(object arg)
        {
            // The change is queued on the dispatcher, so the mode and flags update after this
            // method returns. A null or unknown text falls back to 3DES. A non-string argument
            // fails the cast inside the queued delegate.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "3DES":
                        CreateAppCryptoMode = 0x00;
                        Is3DESSelected = true;
                        Is3k3DESSelected = false;
                        IsAESSelected = false;
                        break;

                    case "3K3DES":
                        // After the shift into KeySettings2, 0x01 becomes 0x40.
                        CreateAppCryptoMode = 0x01;
                        Is3DESSelected = false;
                        Is3k3DESSelected = true;
                        IsAESSelected = false;
                        break;

                    case "AES":
                        // After the shift into KeySettings2, 0x02 becomes 0x80.
                        CreateAppCryptoMode = 0x02;
                        Is3DESSelected = false;
                        Is3k3DESSelected = false;
                        IsAESSelected = true;
                        break;

                    default:
                        CreateAppCryptoMode = 0x00;
                        Is3DESSelected = true;
                        Is3k3DESSelected = false;
                        IsAESSelected = false;
                        break;
                }
            }));
        }

        
        private void ExecuteCreateAppDFNameCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Only DFHEX and DFSTR change anything, and each keeps the two name flags
                // opposite. Any other text leaves both flags as they were.
                switch ((string)arg)
                {
                    case "DFHEX":
                        CreateAppUseISODFHexName = true;
                        CreateAppUseISODFName = false;
                        break;

                    case "DFSTR":
                        CreateAppUseISODFName = true;
                        CreateAppUseISODFHexName = false;
                        break;

                }
            }));
        }

        /// <summary> 
        /// Generate DAM ENC Key
        /// </summary>
        /// <param name="parameter">Parameter to execute command.</param>
        private void ExecuteGenerateDAMENCKeyCommand(object parameter)
        {
            // Every property read below happens when the queued delegate runs on the dispatcher,
            // not when the command fires. Edits made in between are therefore included.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData genDAMENCKeyInputDesData = new ActionService.DesData();
                //Initialize to the selected HW key number and version
                ushort keyNoAppDAMEnc = SelectedDAMEncKeyNumber.Value;
                // Defaults for the hardware store: numbers and versions come from the selected
                // pairs, and no key bytes are passed.
                ushort keyVerAppDAMEnc = SelectedDAMEncKeyVersion.Value;
                ushort keyNoAppDAMDefault = SelectedDAMDefaultKeyNumber.Value;                
                ushort keyVerAppDAMDefault = SelectedDAMDefaultKeyVersion.Value;                               

                // Both key types default to AES 128 unless the software store supplies a key type.
                string keyTypeDefaultEnc = "AES 128";
                string keyTypeDefault = "AES 128";

                byte[] DAMEncKey = null;
                byte[] DAMDefaultKey = null;

                // With the software store active, the number, version, type and a copy of the key
                // bytes come from the two software selections. SelectedDAMEncKey and
                // SelectedDAMDefaultKey must therefore both be set before this runs.
                if (DAMEncDefaultSWKeyStore == true)
                {
                    keyNoAppDAMEnc = SelectedDAMEncKey.KeyNr;
                    keyVerAppDAMEnc = SelectedDAMEncKey.SelectedKeyVersion;
                    keyTypeDefaultEnc = SelectedDAMEncKey.KeyType;
                    // Clone gives the request its own byte array instead of the key store's array.
                    DAMEncKey = SelectedDAMEncKey.SelectedKey.Clone() as byte[];

                    keyNoAppDAMDefault = SelectedDAMDefaultKey.KeyNr;
                    keyVerAppDAMDefault = SelectedDAMDefaultKey.SelectedKeyVersion;
                    keyTypeDefault = SelectedDAMDefaultKey.KeyType;
                    DAMDefaultKey = SelectedDAMDefaultKey.SelectedKey.Clone() as byte[];
                }

                // Each map entry pairs an argument name with a two-item list holding the value and
                // its type. The provider receives the whole map with the command name.
                genDAMENCKeyInputDesData.ArgumentMap.Add("KeyNoDAMEnc", new List<object> { keyNoAppDAMEnc, typeof(UInt16) });
                genDAMENCKeyInputDesData.ArgumentMap.Add("KeyVerDAMEnc", new List<object> { keyVerAppDAMEnc, typeof(UInt16) });
                genDAMENCKeyInputDesData.ArgumentMap.Add("KeyTypeEnc", new List<object> { keyTypeDefaultEnc, typeof(string) });
                genDAMENCKeyInputDesData.ArgumentMap.Add("DAMEncKey", new List<object> { DAMEncKey, typeof(byte[]) });

                genDAMENCKeyInputDesData.ArgumentMap.Add("KeyNoAppDAMDefault", new List<object> { keyNoAppDAMDefault, typeof(UInt16) });
                genDAMENCKeyInputDesData.ArgumentMap.Add("KeyVerAppDAMDefault", new List<object> { keyVerAppDAMDefault, typeof(UInt16) });
                genDAMENCKeyInputDesData.ArgumentMap.Add("KeyTypeDefault", new List<object> { keyTypeDefault, typeof(string) });
                genDAMENCKeyInputDesData.ArgumentMap.Add("DAMDefaultKey", new List<object> { DAMDefaultKey, typeof(byte[]) });

                genDAMENCKeyInputDesData.ArgumentMap.Add("UseDAMEncDefaultSWKeyStore", new List<object> { DAMEncDefaultSWKeyStore, typeof(Boolean[]) });

                var genDAMENCKeyOutputDesData = this.m_provider.ExecuteDESFireCommand("EV2GenerateDAMENCKey", genDAMENCKeyInputDesData);
                // Only status 0x00 updates the view. Any other status leaves both key fields
                // unchanged and shows no message.
                if (genDAMENCKeyOutputDesData.Status == 0x00)
                {
                    if (genDAMENCKeyOutputDesData.ArgumentMap["DAMEncKey"][0] != null)
                    {
                        // The result is copied and written as spaced hex to both the displayed key
                        // and its input field. EncDAMDefaultKey then becomes EncKey in the MAC and
                        // create requests.
                        byte[] Generated_DAMENCKey_Bytearray = (byte[])(genDAMENCKeyOutputDesData.ArgumentMap["DAMEncKey"][0] as byte[]).Clone();
                        EncDAMDefaultKey = HexStringConverter.ByteArrayToString2(Generated_DAMENCKey_Bytearray, MaskType.WithSpace);
                        EncDAMDefaultKeyInput = HexStringConverter.ByteArrayToString2(Generated_DAMENCKey_Bytearray, MaskType.WithSpace);
                    }
                }

            }));
        }

        /// <summary>
        /// GenerateDAMMAC
        /// </summary>
        /// <param name="parameter">Parameter to execute command.</param>
        private void ExecuteGenerateDAMMACCommand(object parameter)
        {
            // Builds the same application parameters as the create command and asks the provider
            // for a MAC over them. The result lands in GeneratedDAMMAC, which the create command
            // sends.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData genDAMMAC_DesData = new ActionService.DesData();
                //Initialize User DisplayedInput Settings
                byte option = 0x00;
                ushort DAMMACKeyNo = SelectedDAMKeyNumber.Value;
                ushort DAMMACKeyVer = SelectedDAMKeyVersion.Value;
                byte[] ISOFileID = null;
                byte[] ISODFName = null;
                byte[] DAMMACKey = null;
                byte keySettings1 = 0x00;
                byte keySettings2 = 0x00;
                byte keySettings3 = 0x00;
                byte keySet1bit0 = 0x00;
                byte keySet1bit1 = 0x00;
                byte keySet1bit2 = 0x00;
                byte keySet1bit3 = 0x00;
                // These sizes give a four-byte KeySetValues and a five-byte DamParams: two slot
                // bytes, one slot version byte and two quota bytes.
                int keySetValueSize = 0x04; //fixed according to spec
                int quotaLimitSize = 0x02; //fixed according to spec
                int damSlotSize = 0x02; //fixed according to spec

                byte[] AppID;
                byte[] DamParams = new byte[damSlotSize + 1 + quotaLimitSize];
                byte[] quotaLimitDamParams;
                byte[] KeySetValues = new byte[keySetValueSize];
                byte[] EncKey;
                byte[] DAMMAC;
                string DAMMACKeyType = "AES 128";

                DAMMACKeyNo = SelectedDAMKeyNumber.Value;
                DAMMACKeyVer = SelectedDAMKeyVersion.Value;

                // With the software store active, the number, version, type and a copy of the key
                // bytes come from SelectedDAMKey. Otherwise DAMMACKey stays null and only the
                // hardware pair is sent.
                if (DAMSWKeyStore == true)
                {
                    DAMMACKeyNo = SelectedDAMKey.KeyNr;
                    DAMMACKeyVer = SelectedDAMKey.SelectedKeyVersion;
                    DAMMACKeyType = SelectedDAMKey.KeyType;
                    DAMMACKey = SelectedDAMKey.SelectedKey.Clone() as byte[];
                }

                //KeySettings1
                keySettings1 = (byte)(HexStringConverter.StringToByte(SelectedCreateAppKeyAccessOption, MaskType.WithSpace) << 4); //Default All Key Access
                // The scratch names below do not match the bit positions they end up in:
                // keySet1bit0 (configuration change) lands in bit 3 and keySet1bit3 (master key
                // change) in bit 0.
                keySet1bit0 = CreateAppConfigChange == true ? (byte)0x01 : (byte)0x00;
                keySet1bit1 = CreateAppCreateDelWOMasterKey == true ? (byte)0x01 : (byte)0x00;
                keySet1bit2 = CreateAppFreeDirListWOMasterKey == true ? (byte)0x01 : (byte)0x00;
                keySet1bit3 = CreateAppAllowMasterKeyChange == true ? (byte)0x01 : (byte)0x00; //Enable to allow change of master key
                // KeySettings1 holds the access option in the upper nibble and the four flags in
                // bits 0 to 3. For example, access 0E with only configuration change checked gives
                // 0xE0 | 0x08 = 0xE8, and all four checked gives 0xEF.
                keySettings1 |= (byte)(keySet1bit3); //0th bit - master key changeable
                keySettings1 |= (byte)(keySet1bit2 << 1); //1st bit - free directory list without master key
                keySettings1 |= (byte)(keySet1bit1 << 2); //2nd bit - free create/delete without master key
                keySettings1 |= (byte)(keySet1bit0 << 3); //3rd bit - configuration changeable

                //KeySettings2
                keySettings2 = (byte)(CreateAppCryptoMode << 6); //8th to 7th bit for crypto mode  
                // keySet1bit0 is reused as scratch for each single flag below, so its earlier
                // value no longer matters.
                keySet1bit0 = CreateAppAllowApptoCreateISOFileIDs  == true ? (byte)0x01 : (byte)0x00;
                keySettings2 |= (byte)(keySet1bit0 << 5); //6th bit App Specific ISO Files

                keySet1bit0 = IsKeySetPresent == true ? (byte)0x01 : (byte)0x00;
                keySettings2 |= (byte)(keySet1bit0 << 4); //5th bit 0 - No Key Sets , 1 - Key Sets Present
                // The number of keys fills the low nibble. For example, AES (0x80), ISO file IDs
                // allowed (0x20), key sets present (0x10) and option 05 give 0xB5.
                keySettings2 |= HexStringConverter.StringToByte(SelectedNoofKeysOption, MaskType.WithSpace);

                //KeySettings3
                keySettings3 = 0x00;
                // KeySettings3 uses only bits 0 to 2. For example, bits 0 and 2 set give 0x05.
                // These flags are cleared whenever IsKeySetPresent is set to false.
                keySet1bit0 = IsKeySett3Bit0Present == true ? (byte)0x01 : (byte)0x00;
                keySet1bit1 = IsKeySett3Bit1Present == true ? (byte)0x01 : (byte)0x00;
                keySet1bit2 = IsKeySett3Bit2Present == true ? (byte)0x01 : (byte)0x00;

                keySettings3 |= keySet1bit0;
                keySettings3 |= (byte)(keySet1bit1 << 1);
                keySettings3 |= (byte)(keySet1bit2 << 2);
                
                //Set StringToByteArray with conversion mask
                AppID = HexStringConverter.StringToByteArray(CreateAppAppID, MaskType.WithSpace);

                // The option comes from the two nullable flags: 0x01 for ISO file ID only, 0x02
                // for DF name only, 0x03 for both and 0x00 for neither. If either flag is null, no
                // branch matches and the final else sends 0x00 with no ID or name.
                if ((CreateAppUseISOFileID == true) && (IsDFNameEnabled == true)) //use both ISOFileID and DF name
                {
                    option = 0x03;
                    ISOFileID = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.WithSpace);
                    // CreateAppUseISODFName picks the text name, converted with MaskType.None.
                    // Otherwise the hex name is used, converted with MaskType.WithSpace.
                    if (CreateAppUseISODFName == true)
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.None);
                    }
                    else
                    {                        
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.WithSpace);
                    }
                }
                else if ((CreateAppUseISOFileID == false) && (IsDFNameEnabled == false))
                {
                    option = 0; //no isoFileID no isoDFName specified
                }
                else if ((CreateAppUseISOFileID == true) && (IsDFNameEnabled == false)) // isoFileID but no isoDFName
                {
                    option = 0x01;
                    ISOFileID = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.WithSpace);
                }
                else if ((CreateAppUseISOFileID == false) && (IsDFNameEnabled == true)) // no isoFileID but isoDFName
                {
                    option = 0x02;
                    if (CreateAppUseISODFName == true)
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.None);
                    }
                    else
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.WithSpace);
                    }
                }
                else
                {
                    //No Option, Default
                    option = 0x00;
                }
                
                // create damParams
                byte[] damSlotBytes = HexStringConverter.StringToByteArray(DAMSlot, MaskType.WithSpace);
                // A one-byte slot goes into DamParams[1] and [0] stays zero, so a slot of 12
                // becomes 00 12. Two or more bytes fill [0] and [1] in order and drop any extra
                // bytes. An empty result leaves both bytes zero.
                if (damSlotBytes.Length == 0x01)
                {
                    DamParams[1] = damSlotBytes[0];
                }
                else if (damSlotBytes.Length >= 0x02)
                {
                    DamParams[0] = damSlotBytes[0];
                    DamParams[1] = damSlotBytes[1];
                }
                // The slot version takes the middle byte of DamParams.
                DamParams[2] = HexStringConverter.StringToByte(DAMSlotVer, MaskType.WithSpace);

                // Handle QuotaLimit for 1-2 bytes
                quotaLimitDamParams = HexStringConverter.StringToByteArray(QuotaLimit, MaskType.WithSpace);
                // The quota fills the last two bytes: one byte goes into [4] and exactly two fill
                // [3] and [4]. Unlike the slot, three or more bytes leave both quota bytes at
                // zero.
                if (quotaLimitDamParams.Length == 0x01)
                {
                    DamParams[4] = quotaLimitDamParams[0];
                }
                else if (quotaLimitDamParams.Length == 0x02)
                {
                    DamParams[3] = quotaLimitDamParams[0];
                    DamParams[4] = quotaLimitDamParams[1];
                }

                // Crearte KeySetValues according to spec
                KeySetValues[0] = HexStringConverter.StringToByte(AKSVersion, MaskType.WithSpace);
                // KeySetValues is AKS version, number of key sets, maximum key size and roll
                // access option, in that order. The create command builds the same four bytes.
                KeySetValues[1] = HexStringConverter.StringToByte(SelectedNoOfKeySets, MaskType.WithSpace);
                KeySetValues[2] = HexStringConverter.StringToByte(MaxKeySize, MaskType.WithSpace);
                KeySetValues[3] = HexStringConverter.StringToByte(SelectedRollKeySetAccessOpt, MaskType.WithSpace);
               
                // The key comes from the generate-key step. It is still the initial empty text if
                // that step has never succeeded.
                EncKey = HexStringConverter.StringToByteArray(EncDAMDefaultKey, MaskType.WithSpace);
                DAMMAC = HexStringConverter.StringToByteArray(GeneratedDAMMAC, MaskType.WithSpace); //from SAM processing response

                // This request carries the MAC key selection, EncKey and the store flag. It has no
                // ISODFNameCount or DAMMAC entries, unlike the create request.
                genDAMMAC_DesData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                genDAMMAC_DesData.ArgumentMap.Add("DAMMACKeyNo", new List<object> { DAMMACKeyNo, typeof(UInt16) });
                genDAMMAC_DesData.ArgumentMap.Add("DAMMACKeyVer", new List<object> { DAMMACKeyVer, typeof(UInt16) });
                genDAMMAC_DesData.ArgumentMap.Add("DAMMACKeyType", new List<object> { DAMMACKeyType, typeof(string) });
                genDAMMAC_DesData.ArgumentMap.Add("DAMMACKey", new List<object> { DAMMACKey, typeof(byte[]) });

                genDAMMAC_DesData.ArgumentMap.Add("AppID", new List<object> { AppID, typeof(byte[]) });
                genDAMMAC_DesData.ArgumentMap.Add("DamParams", new List<object> { DamParams, typeof(byte[]) });
                genDAMMAC_DesData.ArgumentMap.Add("KeySettings1", new List<object> { keySettings1, typeof(byte) });
                genDAMMAC_DesData.ArgumentMap.Add("KeySettings2", new List<object> { keySettings2, typeof(byte) });
                genDAMMAC_DesData.ArgumentMap.Add("KeySettings3", new List<object> { keySettings3, typeof(byte) });                
                genDAMMAC_DesData.ArgumentMap.Add("KeySetValues", new List<object> { KeySetValues, typeof(byte[]) });
                genDAMMAC_DesData.ArgumentMap.Add("ISOFileID", new List<object> { ISOFileID, typeof(byte[]) });
                genDAMMAC_DesData.ArgumentMap.Add("ISODFName", new List<object> { ISODFName, typeof(byte[]) });                
                genDAMMAC_DesData.ArgumentMap.Add("EncKey", new List<object> { EncKey, typeof(byte[]) });

                genDAMMAC_DesData.ArgumentMap.Add("UseDAMSWKeyStore", new List<object> { DAMSWKeyStore, typeof(Boolean[]) });

                var genDAMMAC_OutputDesData = this.m_provider.ExecuteDESFireCommand("EV2GenerateDAMMAC", genDAMMAC_DesData);
                // Only a zero status with a non-null DAMMAC output replaces GeneratedDAMMAC.
                // Otherwise the previous MAC text stays in place.
                if (genDAMMAC_OutputDesData.Status == 0x00)
                {
                    if (genDAMMAC_OutputDesData.ArgumentMap["DAMMAC"][0] != null)
                    {
                        byte[] Generated_DAMMAC_Bytearray = (byte[])(genDAMMAC_OutputDesData.ArgumentMap["DAMMAC"][0] as byte[]).Clone();
                        GeneratedDAMMAC = HexStringConverter.ByteArrayToString2(Generated_DAMMAC_Bytearray, MaskType.WithSpace);
                    }
                }
            }));
        }

        /// <summary> 
        /// DESEV2CreateDegatedAppCommand Command
        /// </summary>
        /// <param name="arg">Parameter to execute command.</param>
        private void ExecuteDESEV2CreateDegatedAppCommand(object arg)
        {
            byte[] keySetsByteArray;
            // This check runs on the calling thread before anything is queued. A null key settings
            // text, or one that is not exactly four characters, shows a message and stops here.
            if (SelectedKeySettingsByteValue == null || SelectedKeySettingsByteValue.Length != 4)
            {
                MessageBox.Show("Key Settings HEX value should be typed or selected from drop down or chosen using Check Boxes.");
                return;
            }

            // Everything below runs later on the dispatcher and reads the properties at that time.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData createDelegatedAppInputDesData = new ActionService.DesData();
                //Initialize User DisplayedInput Settings
                byte option = 0x00;                              
                // Here KeySettings1 takes its low nibble from SelectedKeySettingsByteValue, not
                // from the four check boxes used by ExecuteGenerateDAMMACCommand. The two requests
                // match only if that text agrees with the boxes.
                byte KeySettings1 = (byte)(HexStringConverter.StringToByte(SelectedCreateAppKeyAccessOption, MaskType.WithSpace) << 4); //Default All Key Access
                keySetsByteArray = HexStringConverter.StringToByteArray(SelectedKeySettingsByteValue, MaskType.WithSpace);
                // The value is merged only when its first converted byte is at most 0x0F.
                // Otherwise the queued work ends without a message and without calling the
                // provider.
                if (keySetsByteArray[0] >= 0x00 && keySetsByteArray[0] <= 0x0F)
                {
                    KeySettings1 |= HexStringConverter.StringToByte(SelectedKeySettingsByteValue, MaskType.WithSpace);
                }
                else
                {
                    //Invalid Key Settings Byte value
                    return;
                }
                // KeySettings2 and KeySettings3 use the same bit layout as in
                // ExecuteGenerateDAMMACCommand: crypto mode in bits 7 and 6, ISO files in bit 5,
                // key sets in bit 4 and the key count below.
                byte KeySettings2 = (byte)(CreateAppCryptoMode << 6);
                byte keySet1bit0 = CreateAppAllowApptoCreateISOFileIDs == true ? (byte)0x01 : (byte)0x00;
                byte KeySettings3 = 0x00;
                
                KeySettings2 |= (byte)(keySet1bit0 << 5); //6th bit App Specific ISO Files
                keySet1bit0 = IsKeySetPresent == true ? (byte)0x01 : (byte)0x00;
                KeySettings2 |= (byte)(keySet1bit0 << 4); //5th bit 0 - No Key Sets , 1 - Key Sets Present
                KeySettings2 |= HexStringConverter.StringToByte(SelectedNoofKeysOption, MaskType.WithSpace);

                keySet1bit0 = IsKeySett3Bit0Present == true ? (byte)0x01 : (byte)0x00;
                byte keySet1bit1 = IsKeySett3Bit1Present == true ? (byte)0x01 : (byte)0x00;
                byte keySet1bit2 = IsKeySett3Bit2Present == true ? (byte)0x01 : (byte)0x00;

                KeySettings3 |= keySet1bit0;
                KeySettings3 |= (byte)(keySet1bit1 << 1);
                KeySettings3 |= (byte)(keySet1bit2 << 2);
                
                byte[] AppId = HexStringConverter.StringToByteArray(CreateAppAppID, MaskType.WithSpace);
                byte[] ISOFileID = null;
                byte[] ISODFName = null;
                // Same option choice as the MAC command, so both requests describe the same ISO
                // file ID and DF name. A null flag falls through to option 0x00.
                if ((CreateAppUseISOFileID == true) && (IsDFNameEnabled == true)) //use both ISOFileID and DF name
                {
                    option = 0x03;
                    ISOFileID = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.WithSpace);
                    if (CreateAppUseISODFName == true)
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.None);
                    }
                    else
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.WithSpace);                        
                    }
                }
                 else if ((CreateAppUseISOFileID == false) && (IsDFNameEnabled == false))
                {
                    option = 0; //no isoFileID no isoDFName specified
                }
                else if ((CreateAppUseISOFileID == true) && (IsDFNameEnabled == false)) // isoFileID but no isoDFName
                {
                    option = 0x01;
                    ISOFileID = HexStringConverter.StringToByteArray(CreateAppISOFileID, MaskType.WithSpace);
                }
                else if ((CreateAppUseISOFileID == false) && (IsDFNameEnabled == true)) // no isoFileID but isoDFName
                {
                    option = 0x02;
                    if (CreateAppUseISODFName == true)
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFName, MaskType.None);
                    }
                    else
                    {
                        ISODFName = HexStringConverter.StringToByteArray(CreateAppISODFHexName, MaskType.WithSpace);                        
                    }
                }
                else
                {
                    //No Option, Default
                    option = 0x00;
                }
                
                // create damParams
                int damSlotSize = 0x02; //fixed according to spec
                int quotaLimitSize = 0x02; //fixed according to spec
                // DamParams is built the same way as in the MAC command: slot in [0..1], version
                // in [2], quota in [3..4].
                byte[] DamParams = new byte[damSlotSize + 1 + quotaLimitSize];
                byte[] damSlotBytes = HexStringConverter.StringToByteArray(DAMSlot, MaskType.WithSpace);
                if (damSlotBytes.Length == 0x01)
                {
                    DamParams[1] = damSlotBytes[0];
                }
                else if (damSlotBytes.Length >= 0x02)
                {
                    DamParams[0] = damSlotBytes[0];
                    DamParams[1] = damSlotBytes[1];
                }
                DamParams[2] = HexStringConverter.StringToByte(DAMSlotVer, MaskType.WithSpace);

                // Handle QuotaLimit for 1-2 bytes
                byte[] quotaLimitDamParams = HexStringConverter.StringToByteArray(QuotaLimit, MaskType.WithSpace);
                // Same quota rule as the MAC command: one byte goes into [4], two bytes fill [3]
                // and [4], and any other length leaves both zero.
                if (quotaLimitDamParams.Length == 0x01)
                {
                    DamParams[4] = quotaLimitDamParams[0];
                }
                else if (quotaLimitDamParams.Length == 0x02)
                {
                    DamParams[3] = quotaLimitDamParams[0];
                    DamParams[4] = quotaLimitDamParams[1];
                }

                // Crearte KeySetValues according to spec
                int keySetValueSize = 0x04; //fixed according to spec
                // Same four KeySetValues bytes as the MAC command, in the same order.
                byte[] KeySetValues = new byte[keySetValueSize];
                KeySetValues[0] = HexStringConverter.StringToByte(AKSVersion, MaskType.WithSpace);
                KeySetValues[1] = HexStringConverter.StringToByte(SelectedNoOfKeySets, MaskType.WithSpace);
                KeySetValues[2] = HexStringConverter.StringToByte(MaxKeySize, MaskType.WithSpace);
                KeySetValues[3] = HexStringConverter.StringToByte(SelectedRollKeySetAccessOpt, MaskType.WithSpace);

                // Both values come from the text filled by the two generate commands, so running
                // those first supplies the key and the MAC.
                byte[] ENCKey = HexStringConverter.StringToByteArray(EncDAMDefaultKey, MaskType.WithSpace);
                byte[] DAMMAC = HexStringConverter.StringToByteArray(GeneratedDAMMAC, MaskType.WithSpace);

                //keeping this value is necessary for crypto engine and is handled on the card.
                byte ISODFNameCount = 0x00;
                // The count is the DF name length cast to a byte, and zero when no name is sent.
                // For example, a 16-byte name gives 0x10, and a length above 255 would wrap.
                if (ISODFName != null)
                {
                    ISODFNameCount = (byte)ISODFName.Count();
                }

                
                // These twelve named entries form the create request, which the provider receives
                // under the command name below.
                createDelegatedAppInputDesData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                createDelegatedAppInputDesData.ArgumentMap.Add("AppID", new List<object> { AppId, typeof(byte[]) });
                createDelegatedAppInputDesData.ArgumentMap.Add("DamParams", new List<object> { DamParams, typeof(byte[]) });
                createDelegatedAppInputDesData.ArgumentMap.Add("KeySettings1", new List<object> { KeySettings1, typeof(byte) });
                createDelegatedAppInputDesData.ArgumentMap.Add("KeySettings2", new List<object> { KeySettings2, typeof(byte) });
                createDelegatedAppInputDesData.ArgumentMap.Add("KeySettings3", new List<object> { KeySettings3, typeof(byte) });                
                createDelegatedAppInputDesData.ArgumentMap.Add("KeySetValues", new List<object> { KeySetValues, typeof(byte[]) });
                createDelegatedAppInputDesData.ArgumentMap.Add("ISOFileID", new List<object> { ISOFileID, typeof(byte[]) });
                createDelegatedAppInputDesData.ArgumentMap.Add("ISODFName", new List<object> { ISODFName, typeof(byte[]) });
                createDelegatedAppInputDesData.ArgumentMap.Add("ISODFNameCount", new List<object> { ISODFNameCount, typeof(byte) });
                createDelegatedAppInputDesData.ArgumentMap.Add("EncKey", new List<object> { ENCKey, typeof(byte[]) });
                createDelegatedAppInputDesData.ArgumentMap.Add("DAMMAC", new List<object> { DAMMAC, typeof(byte[]) });
                
                var createDelegatedAppOutputDesData = this.m_provider.ExecuteDESFireCommand("EV2CreateDegatedApp", createDelegatedAppInputDesData);                
            }));                        
        }             

        /// <summary>
        /// Method called by RelayCommand to execute current model command
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Method called by Relay Command to determine if the command can be executed
        /// </summary>
        /// <param name="arg">Always null</param>
        /// <returns>True if command can be executed false otherwise</returns>
        private bool CanExecuteCommand(object arg)
        {
            // Enablement of the three provider-backed commands depends entirely on the provider's
            // answer.
            return this.m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion

        #region Serialize and Deserialize

        /// <summary>
        /// Writes 33 values in a fixed order that Deserialize reads back one to one. Adding,
        /// removing or reordering a value here needs the same change there. The key settings text,
        /// the KeySettings3 flags, the hardware key numbers and versions and the store types are
        /// not written.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, CreateAppAppID);
                // A null selection is replaced by the last list entry, 0F for the number of keys,
                // so Deserialize never reads a null here.
                formatter.Serialize(stream, SelectedNoofKeysOption != null ? SelectedNoofKeysOption : NoofKeysOption.Last());
                // A null access option is replaced by the last entry of
                // StaticViewModel.Instance.AccessOptions.
                formatter.Serialize(stream, SelectedCreateAppKeyAccessOption != null ? SelectedCreateAppKeyAccessOption : StaticViewModel.Instance.AccessOptions.Last());               
                formatter.Serialize(stream, CreateAppConfigChange);
                formatter.Serialize(stream, CreateAppCreateDelWOMasterKey);
                formatter.Serialize(stream, CreateAppFreeDirListWOMasterKey);
                formatter.Serialize(stream, CreateAppAllowMasterKeyChange);
                formatter.Serialize(stream, CreateAppAllowApptoCreateISOFileIDs);
                formatter.Serialize(stream, CreateAppUseISOFileID);
                formatter.Serialize(stream, IsDFNameEnabled);
                formatter.Serialize(stream, CreateAppUseISODFName);
                formatter.Serialize(stream, CreateAppUseISODFHexName);
                formatter.Serialize(stream, CreateAppISOFileID);
                formatter.Serialize(stream, CreateAppISODFName);
                formatter.Serialize(stream, CreateAppISODFHexName);                              
                formatter.Serialize(stream, IsKeySetPresent);
                formatter.Serialize(stream, AKSVersion);
                formatter.Serialize(stream, SelectedNoOfKeySets);
                formatter.Serialize(stream, MaxKeySize);
                formatter.Serialize(stream, SelectedRollKeySetAccessOpt);
                formatter.Serialize(stream, CreateAppCryptoMode);
                formatter.Serialize(stream, EncDAMDefaultKey);
                formatter.Serialize(stream, DAMSlot);
                formatter.Serialize(stream, DAMSlotVer);
                formatter.Serialize(stream, QuotaLimit);
                formatter.Serialize(stream, EncDAMDefaultKeyInput);
                formatter.Serialize(stream, GeneratedDAMMAC);
                // Reading these properties runs their getters, which go through KeyStoreModel and
                // KeyStoreHelpers.GetSelectedKey before the value is written.
                formatter.Serialize(stream, SelectedDAMEncKey);
                formatter.Serialize(stream, SelectedDAMDefaultKey);
                formatter.Serialize(stream, SelectedDAMKey);
                formatter.Serialize(stream, Is3DESSelected);
                formatter.Serialize(stream, Is3k3DESSelected);
                formatter.Serialize(stream, IsAESSelected);

            }
            catch (Exception)
            {
                // Rethrows the exception unchanged to the caller. A failure partway through leaves
                // the stream partly written.
                throw;
            }
        }

        /// <summary>
        /// Reads the values in the same order and with the same types that Serialize wrote. One
        /// mismatch fails a cast or shifts every later value. Most values go through property
        /// setters, so each raises its notification.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                CreateAppAppID = (string)formatter.Deserialize(stream);
                SelectedNoofKeysOption = (string)formatter.Deserialize(stream);
                SelectedCreateAppKeyAccessOption = (string)formatter.Deserialize(stream);
                CreateAppConfigChange = (bool?)formatter.Deserialize(stream);
                CreateAppCreateDelWOMasterKey = (bool?)formatter.Deserialize(stream);
                CreateAppFreeDirListWOMasterKey = (bool?)formatter.Deserialize(stream);               
                CreateAppAllowMasterKeyChange = (bool?)formatter.Deserialize(stream);
                CreateAppAllowApptoCreateISOFileIDs = (bool?)formatter.Deserialize(stream);
                CreateAppUseISOFileID = (bool?)formatter.Deserialize(stream);
                IsDFNameEnabled = (bool?)formatter.Deserialize(stream);
                CreateAppUseISODFName = (bool?)formatter.Deserialize(stream);
                CreateAppUseISODFHexName = (bool?)formatter.Deserialize(stream);
                CreateAppISOFileID = (string)formatter.Deserialize(stream);
                CreateAppISODFName = (string)formatter.Deserialize(stream);
                CreateAppISODFHexName = (string)formatter.Deserialize(stream);              
                // Restoring false here also clears the three KeySettings3 flags, which are not
                // stored.
                IsKeySetPresent = (bool?)formatter.Deserialize(stream);
                AKSVersion = (string)formatter.Deserialize(stream);
                SelectedNoOfKeySets = (string)formatter.Deserialize(stream);
                MaxKeySize = (string)formatter.Deserialize(stream);
                SelectedRollKeySetAccessOpt = (string)formatter.Deserialize(stream);
                // The value was written as a byte, so the unboxing cast matches. The three crypto
                // flags are restored separately below and are not checked against it.
                CreateAppCryptoMode = (byte)formatter.Deserialize(stream);
                EncDAMDefaultKey = (string)formatter.Deserialize(stream);
                DAMSlot = (string)formatter.Deserialize(stream);
                DAMSlotVer = (string)formatter.Deserialize(stream);
                QuotaLimit = (string)formatter.Deserialize(stream);
                EncDAMDefaultKeyInput = (string)formatter.Deserialize(stream);
                GeneratedDAMMAC = (string)formatter.Deserialize(stream);
                // The key selections bypass their setters and no notification is raised. The next
                // get passes them to KeyStoreHelpers.GetSelectedKey with the current selection and
                // the current clone.
                m_DeserializedSelectedDAMEncKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                m_DeserializedSelectedDAMDefaultKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                m_DeserializedSelectedDAMKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                Is3DESSelected = (bool?)formatter.Deserialize(stream);
                Is3k3DESSelected = (bool?)formatter.Deserialize(stream);
                IsAESSelected = (bool?)formatter.Deserialize(stream);


            }
            catch (Exception)
            {
                // Rethrows unchanged. Properties already restored before the failure keep their
                // new values.
                throw;
            }
        }

        #endregion
    }
}
