/*
 * Collects the settings of a DESFire EV2 SetConfiguration command from bound checkboxes, radio
 * buttons and combo boxes. It packs them into an option byte and a data byte array, then sends
 * both by command name through a provider resolved from the Unity container. The SetConf radio
 * command writes seven option flags, and ExecuteSetConfiguration picks the first true one in a
 * fixed order to choose the payload layout. A second command asks the provider for a DAM MAC built
 * from the selected software key store key and the old and new DAPP IDs. Its hex result is stored
 * and later appended to the new DAPP ID in the option 0x06 DAPPID payload, so generating comes
 * before sending. Key store data is a private clone of the presenter model's key store, replaced
 * whenever a property observer reports a change, and Serialize and Deserialize write and read most
 * settings in one shared order.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    #region Using Directives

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
    using GALRENIA.Resources;
        
    #endregion Using Directives

    /// <summary>
    /// DESFire Ev2 Set Configuration Model
    /// </summary>
    public class EV2SetConfigurationModel : BaseModel, IEV2SetConfigurationModel
    {
        #region Private Fields
        
        /// <summary>
        /// Kept after construction because the presenter model is resolved through it again on
        /// every KeyStoreModel read and on each key store change, not only once.
        /// </summary>
        private IUnityContainer m_container;

        /// <summary>
        /// First of the option flags set by the SetConf radio command. ExecuteSetConfiguration
        /// tests them in the order PICC config, default key, ATS, SAK, secure messaging, VC data,
        /// PICC/app IDs, and the first that is true decides the option byte. Starting true makes
        /// PICC configuration the initial choice, and the `== true` tests treat null as false.
        /// </summary>
        private Boolean? m_SetPiccConfig = true;

        private Boolean? m_SetDefaultKeyVer = false;

        private Boolean? m_SetUserATS = false;

        private Boolean? m_SetUserSAK = false;

        private Boolean? m_SetSecMsgConf = false;

        /// <summary>
        /// Selects option 0x06, whose payload is chosen by the SetVCIID, SetDAPPID and SetCAPPID
        /// sub-flags below.
        /// </summary>
        private Boolean? m_SetPICCVCAP = false;

        /// <summary>
        /// Saved and restored with the other flags; no branch of ExecuteSetConfiguration reads it,
        /// and the HW_CONF_DATA radio case leaves it as it is.
        /// </summary>
        private Boolean? m_SetHwConf = false;

        /// <summary>
        /// Selects option 0x05, whose ten-byte payload is packed from the VCT override, card size,
        /// proximity support, master keyset ID and the two PDCap bytes.
        /// </summary>
        private Boolean? m_SetVCData = false;

        /// <summary>
        /// Default sub-option of option 0x06. The PiccAndApp radio command leaves exactly one of
        /// SetVCIID, SetDAPPID and SetCAPPID true; ExecuteSetConfiguration tests only the first
        /// two, so any state where both are false builds the CAPPID payload.
        /// </summary>
        private Boolean? m_SetVCIID = true;

        private Boolean? m_SetDAPPID = false;

        private Boolean? m_SetCAPPID = false;

        /// <summary>
        /// Sets bit 3 (0x08) of the one-byte PICC configuration payload.
        /// </summary>
        private Boolean? m_IsSetVCMandatory = false;
        
        /// <summary>
        /// Sets bit 2 (0x04) of the PICC configuration payload.
        /// </summary>
        private Boolean? m_IsSetPrxChkd = false;

        /// <summary>
        /// Sets bit 0 (0x01) of the PICC configuration payload.
        /// </summary>
        private Boolean? m_IsDisCmdFmtChkd = false;

        /// <summary>
        /// Sets bit 1 (0x02) of the PICC configuration payload.
        /// </summary>
        private Boolean? m_IsISORndIdChkd = false;

        /// <summary>
        /// Adds 0x04 to the second byte of the two-byte secure messaging payload; the first byte is
        /// always sent as zero.
        /// </summary>
        private Boolean? m_IschkdisChainedWrt = false;

        /// <summary>
        /// Adds 0x02 to the second byte of the secure messaging payload.
        /// </summary>
        private Boolean? m_IsDisEv1MsgChkd = false;

        /// <summary>
        /// Adds 0x01 to the second byte of the secure messaging payload.
        /// </summary>
        private Boolean? m_IsDisD40MsgChkd = false;

        /// <summary>
        /// Choices for the option 0x01 payload. The selected hex string is converted whole by
        /// StringToByteArray at send time, so the payload length follows the string, not a fixed
        /// size.
        /// </summary>
        private ObservableCollection<String> m_SetDefaultKeyValues;
        private String m_SelectedSetDefaultKeyValues = "";

        /// <summary>
        /// Choices for the option 0x02 payload, converted whole from the selected string when sent.
        /// </summary>
        private ObservableCollection<String> m_UserATSValues;
        private String m_SelectedUserATSValues = "";

        /// <summary>
        /// Choices for the option 0x03 payload, converted whole from the selected string when sent.
        /// </summary>
        private ObservableCollection<String> m_UserSAKValues;
        private String m_SelectedUserSAKValues = "";

        /// <summary>
        /// Display strings whose first three characters are a binary code. Only Substring(0, 3) is
        /// used when packing, so the text after the code may change, but the prefix must match a
        /// switch case or the card size bits stay zero.
        /// </summary>
        private ObservableCollection<string> m_CardSize;
        private string m_SelectedCardSize = "";

        /// <summary>
        /// Same scheme with a two-character prefix, mapped to 0x00, 0x08 or 0x10, that is bits 3
        /// and 4 of the packed VC byte.
        /// </summary>
        private ObservableCollection<String> m_ProxSupport;
        private String m_SelectedProxSupport = "";

        /// <summary>
        /// Three-character binary strings matched whole, not by prefix, and moved to the top three
        /// bits of the packed byte: "101" becomes 0xA0.
        /// </summary>
        private ObservableCollection<String> m_MasterKeysetId;
        private String m_SelectedMasterKeysetId = "";
        /// <summary>
        /// Hex text for one byte each, parsed by StringToByte into bytes 8 and 9 of the VC
        /// configuration payload; both start as "00".
        /// </summary>
        private String m_PDCap25 = "";
        private String m_PDCap26 = "";

        /// <summary>
        /// Sixty-four two-digit hex strings filled by the constructor; the selection is parsed by
        /// StringToByte into byte 0 of the VC configuration payload.
        /// </summary>
        private ObservableCollection<String> m_VctIdOverride;
        private String m_SelectedVctIdOverride = "";

        /// <summary>
        /// Old DAPP ID choices; the selection is used only by the DAM MAC command, as its
        /// ISODFNameOld argument.
        /// </summary>
        private ObservableCollection<string> m_OldDAPPIDValues;
        private String m_SelectedOldDAPPIDValue = "";

        /// <summary>
        /// New DAPP ID choices; the selection is both the ISODFNameNew argument of the DAM MAC
        /// command and the leading part of the option 0x06 DAPPID payload, so both should use the
        /// same value.
        /// </summary>
        private ObservableCollection<string> m_NewDAPPIDValues;
        private String m_SelectedNewDAPPIDValue = "";

        /// <summary>
        /// VCIID choices for the option 0x06 VCIID payload, where the converted bytes are
        /// right-aligned in a sixteen-byte field.
        /// </summary>
        private ObservableCollection<string> m_VCIIDValues;
        private String m_SelectedVCIIDValue = "";

        /// <summary>
        /// CAPPID choices for the option 0x06 payload taken when neither SetVCIID nor SetDAPPID is
        /// true, laid out like the VCIID payload.
        /// </summary>
        private ObservableCollection<string> m_CAPPIDValues;
        private String m_SelectedCAPPIDValue = "";

        /// <summary>
        /// Hex text of the last DAM MAC returned by the provider. It starts empty and is appended
        /// to the new DAPP ID when the DAPPID payload is built, so that payload expects a
        /// successful generate to have run first.
        /// </summary>
        private string m_SetConfGeneratedDAMMAC;

        /// <summary>
        /// Result text of the last DAM MAC generation, "Result: PASS" or "Result: FAIL"; null until
        /// the first run.
        /// </summary>
        private string m_DAMMACStatus;

        /// <summary>
        /// Resolved once by name in the constructor; every card command of this page goes through
        /// it, addressed by a command name string.
        /// </summary>
        private IProvider m_provider;

        /// <summary>
        /// Clone of the presenter model's key store, made on the first KeyStoreModel read and
        /// replaced by a fresh clone on each key store change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        
        /// <summary>
        /// Created on the first KeyStoreModel read and kept afterwards; it watches the presenter's
        /// key store, not the clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Current DAM key selection. The getter passes it, the second reference below and the
        /// current clone to KeyStoreHelpers.GetSelectedKey and stores what comes back here.
        /// </summary>
        private IKeyStoreSWModel m_SelectedDAMKey;
        /// <summary>
        /// Set together with m_SelectedDAMKey by the setter; the getter only reads it, so the two
        /// can differ after a getter call.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedDAMKey;

        /// <summary>
        /// Command backing fields, each built on first read of its property and reused after that.
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommandSetConf;

        private RelayCommand m_Cmd_SetConfiguration;

        private RelayCommand m_ChangeRadioButtonSelectionCommandPiccAndApp;

        [NonSerialized]
        private RelayCommand m_Cmd_SetConfGenerateDAMMACCommand;

        /// <summary>
        /// Backing delegate of KeyStoreChanged; null while no handler is attached.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EV2SetConfigurationModel"/> class.
        /// </summary>
        /// <param name="container">
        /// The container.
        /// </param>
        public EV2SetConfigurationModel(IUnityContainer container)
            : base("Set Configuration ", container)
        {
            this.m_container = container;
            // Resolved by the registration name "Provider"; the instance is held for the life of
            // the model and used by every command below.
            this.m_provider = this.m_container.Resolve<IProvider>("Provider");

            // Filling all collections with values.
            this.m_SetDefaultKeyValues = new ObservableCollection<string>(
                new[] { "00000000000000000000000000000000000000000000000000", 
                        "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" });
            // Each Selected value starts at the first entry of its list, so no selection is empty
            // when a command first runs.
            this.m_SelectedSetDefaultKeyValues = this.m_SetDefaultKeyValues.First();

            this.m_UserATSValues = new ObservableCollection<string>(new[] { "0000000000000000000000000000000000000000", 
                                                                                        "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" });
            this.m_SelectedUserATSValues = this.m_UserATSValues.First();

            this.m_UserSAKValues = new ObservableCollection<string>(new[] { "0000", 
                                                                                   "FFFF" });
            this.m_SelectedUserSAKValues = this.m_UserSAKValues.First();
            
            this.m_CardSize = new ObservableCollection<string>();
            this.m_CardSize.Add("000 - <1kB");
            this.m_CardSize.Add("001 - 1kB");
            this.m_CardSize.Add("010 - 2kB");
            this.m_CardSize.Add("011 - 4kB");
            this.m_CardSize.Add("100 - 8kB");
            this.m_SelectedCardSize = this.m_CardSize.First();
            
            this.m_ProxSupport = new ObservableCollection<string>();
            this.m_ProxSupport.Add("00 - Proximity Check not supported");
            this.m_ProxSupport.Add("01 - Proximity Check supported, not mandatory");
            this.m_ProxSupport.Add("10 - Proximity Check mandatory");
            this.m_SelectedProxSupport = this.m_ProxSupport.First();
            
            this.m_MasterKeysetId = new ObservableCollection<string>();
            this.m_MasterKeysetId.Add("000");
            this.m_MasterKeysetId.Add("001");
            this.m_MasterKeysetId.Add("010");
            this.m_MasterKeysetId.Add("011");
            this.m_MasterKeysetId.Add("100");
            this.m_MasterKeysetId.Add("101");
            this.m_MasterKeysetId.Add("110");
            this.m_MasterKeysetId.Add("111");
            this.m_SelectedMasterKeysetId = this.m_MasterKeysetId.First();

            this.m_PDCap25 = "00";
            this.m_PDCap26 = "00";

            this.m_VctIdOverride = new ObservableCollection<string>();
            // Sixty-four values formatted as two uppercase hex digits: 10 gives "0A", 63 gives
            // "3F".
            for (int i = 0; i < 64; i++)
            {
                this.m_VctIdOverride.Add(string.Format("{0:X2}", (byte)i));
            }

            this.m_SelectedVctIdOverride = this.m_VctIdOverride.First();

            this.m_VCIIDValues = new ObservableCollection<string>();
            this.m_VCIIDValues.Add("00000000000000000000000000000000");
            this.m_VCIIDValues.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            this.m_SelectedVCIIDValue = this.m_VCIIDValues.First();

            this.m_OldDAPPIDValues = new ObservableCollection<string>();
            this.m_OldDAPPIDValues.Add("00000000000000000000000000000000");
            this.m_OldDAPPIDValues.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            this.m_SelectedOldDAPPIDValue = this.m_OldDAPPIDValues.First();

            this.m_NewDAPPIDValues = new ObservableCollection<string>();
            this.m_NewDAPPIDValues.Add("00000000000000000000000000000000");
            this.m_NewDAPPIDValues.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            this.m_SelectedNewDAPPIDValue = this.m_NewDAPPIDValues.First();

            this.m_CAPPIDValues = new ObservableCollection<string>();
            this.m_CAPPIDValues.Add("00000000000000000000000000000000");
            this.m_CAPPIDValues.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            this.m_SelectedCAPPIDValue = this.m_CAPPIDValues.First();

            // Stays empty until ExecuteSetConfGenerateDAMMACCommand succeeds and writes the
            // returned MAC as hex.
            this.m_SetConfGeneratedDAMMAC = "";
                                                                                 
        }

        #region Public Properties

        /// <summary>
        /// Radio button selection changed command. Triggered when radio button from View got selected.
        /// </summary>
        /// <returns>ChangeRadioButtonSelectionCommand.</returns>
        public ICommand ChangeRadioButtonSelectionCommandSetConf
        {
            get
            {
                // The ?? builds the RelayCommand on the first read and returns the cached instance
                // afterwards, so every binding gets the same object; no can-execute predicate is
                // passed.
                return this.m_ChangeRadioButtonSelectionCommandSetConf ??
                       (this.m_ChangeRadioButtonSelectionCommandSetConf = new RelayCommand(ExecuteRadioButtonCommandSetConf));
            }
        }

        public ICommand Cmd_SetConfiguration
        {
            get
            {
                // Same lazy pattern; the command queues ExecuteSetConfiguration.
                return this.m_Cmd_SetConfiguration ??
                       (this.m_Cmd_SetConfiguration = new RelayCommand(ExecuteSetConfiguration));
            }
        }

        public ICommand ChangeRadioButtonSelectionCommandPiccAndApp
        {
            get
            {
                // Same lazy pattern for the sub-option radio buttons of option 0x06.
                return this.m_ChangeRadioButtonSelectionCommandPiccAndApp ??
                       (this.m_ChangeRadioButtonSelectionCommandPiccAndApp = new RelayCommand(ExecuteRadioButtonCommandPiccAndApp));
            }
        }

        public ICommand Cmd_SetConfGenerateDAMMACCommand
        {
            get
            {
                // Same lazy pattern for the DAM MAC generate button.
                return this.m_Cmd_SetConfGenerateDAMMACCommand ??
                       (this.m_Cmd_SetConfGenerateDAMMACCommand = new RelayCommand(ExecuteSetConfGenerateDAMMACCommand));
            }
        }
        #endregion fields

        #region SetConfiguration fields

        #region Get Method

        public ObservableCollection<String> SetDefaultKeyValues
        {
            get { return this.m_SetDefaultKeyValues; }

            set
            {
                this.m_SetDefaultKeyValues = value;
                // The string passed to Notify must match the property name for WPF bindings to
                // refresh, so renaming a property means changing this string too.
                this.Notify("SetDefaultKeyValues");
            }
        }

        public String SelectedSetDefaultKeyValues
        {
            get { return this.m_SelectedSetDefaultKeyValues; }

            set
            {
                this.m_SelectedSetDefaultKeyValues = value;
                this.Notify("SelectedSetDefaultKeyValues");
            }
        }

        public ObservableCollection<String> UserATSValues
        {
            get { return this.m_UserATSValues; }

            set
            {
                this.m_UserATSValues = value;
                this.Notify("UserATSValues");
            }
        }

        public String SelectedUserATSValues
        {
            get { return this.m_SelectedUserATSValues; }

            set
            {
                this.m_SelectedUserATSValues = value;
                this.Notify("SelectedUserATSValues");
            }
        }

        public ObservableCollection<String> UserSAKValues
        {
            get { return this.m_UserSAKValues; }

            set
            {
                this.m_UserSAKValues = value;
                this.Notify("UserSAKValues");
            }
        }

        public String SelectedUserSAKValues
        {
            get { return this.m_SelectedUserSAKValues; }

            set
            {
                this.m_SelectedUserSAKValues = value;
                this.Notify("SelectedUserSAKValues");
            }
        }

        public Boolean? SetPiccConfig
        {
            get { return this.m_SetPiccConfig; }

            set
            {
                // The radio command writes all seven option flags one after another, so a single
                // click raises up to seven of these notifications.
                this.m_SetPiccConfig = value;
                this.Notify("SetPiccConfig");
            }
        }

        public Boolean? SetDefaultKeyVer
        {
            get { return this.m_SetDefaultKeyVer; }

            set
            {
                this.m_SetDefaultKeyVer = value;
                this.Notify("SetDefaultKeyVer");
            }
        }

        public Boolean? SetUserATS
        {
            get { return this.m_SetUserATS; }

            set
            {
                this.m_SetUserATS = value;
                this.Notify("SetUserATS");
            }
        }

        public Boolean? SetUserSAK
        {
            get { return this.m_SetUserSAK; }

            set
            {
                this.m_SetUserSAK = value;
                this.Notify("SetUserSAK");
            }
        }

        public Boolean? SetSecMsgConf
        {
            get { return this.m_SetSecMsgConf; }

            set
            {
                this.m_SetSecMsgConf = value;
                this.Notify("SetSecMsgConf");
            }
        }

        public Boolean? SetVCData
        {
            get { return this.m_SetVCData; }

            set
            {
                this.m_SetVCData = value;
                this.Notify("SetVCData");
            }
        }

        public Boolean? SetPICCVCAP
        {
            get { return this.m_SetPICCVCAP; }

            set
            {
                this.m_SetPICCVCAP = value;
                this.Notify("SetPICCVCAP");
            }
        }

        public Boolean? SetVCIID
        {
            get { return this.m_SetVCIID; }

            set
            {
                this.m_SetVCIID = value;
                this.Notify("SetVCIID");
            }
        }

        public Boolean? SetDAPPID
        {
            get { return this.m_SetDAPPID; }

            set
            {
                this.m_SetDAPPID = value;
                this.Notify("SetDAPPID");
            }
        }

        public Boolean? SetCAPPID
        {
            get { return this.m_SetCAPPID; }

            set
            {
                this.m_SetCAPPID = value;
                this.Notify("SetCAPPID");
            }
        }

        public string DAMMACStatus
        {
            get { return this.m_DAMMACStatus; }

            set
            {
                this.m_DAMMACStatus = value;
                this.Notify("DAMMACStatus");
            }
        }

        public string SetConfGeneratedDAMMAC
        {
            get { return this.m_SetConfGeneratedDAMMAC; }

            set
            {
                this.m_SetConfGeneratedDAMMAC = value;
                this.Notify("SetConfGeneratedDAMMAC");
            }
        }

        public Boolean? SetHwConf
        {
            get { return this.m_SetHwConf; }

            set
            {
                this.m_SetHwConf = value;
                this.Notify("SetHwConf");
            }
        }

        public Boolean? IsSetPrxChkd
        {
            get { return this.m_IsSetPrxChkd; }

            set
            {
                this.m_IsSetPrxChkd = value;
                this.Notify("IsSetPrxChkd");
            }
        }

        public Boolean? IsSetVCMandatory
        {
            get { return this.m_IsSetVCMandatory; }

            set
            {
                this.m_IsSetVCMandatory = value;
                this.Notify("IsSetVCMandatory");
            }
        }

        public Boolean? IsDisCmdFmtChkd
        {
            get { return this.m_IsDisCmdFmtChkd; }

            set
            {
                this.m_IsDisCmdFmtChkd = value;
                this.Notify("IsDisCmdFmtChkd");
            }
        }

        public Boolean? IschkdisChainedWrt
        {
            get { return this.m_IschkdisChainedWrt; }

            set
            {
                this.m_IschkdisChainedWrt = value;
                this.Notify("IschkdisChainedWrt");
            }
        }

        public Boolean? IsDisEv1MsgChkd
        {
            get { return this.m_IsDisEv1MsgChkd; }

            set
            {
                this.m_IsDisEv1MsgChkd = value;
                this.Notify("IsDisEv1MsgChkd");
            }
        }
        
        public Boolean? IsDisD40MsgChkd
        {
            get { return this.m_IsDisD40MsgChkd; }

            set
            {
                this.m_IsDisD40MsgChkd = value;
                this.Notify("IsDisD40MsgChkd");
            }
        }

        public Boolean? IsISORndIdChkd
        {
            get { return this.m_IsISORndIdChkd; }

            set
            {
                this.m_IsISORndIdChkd = value;
                this.Notify("IsISORndIdChkd");
            }
        }

        public ObservableCollection<String> CardSize
        {
            get
            {
                return this.m_CardSize;
            }
            set
            {
                this.m_CardSize = value;
                this.Notify("CardSize");
            }
        }

        public String SelectedCardSize
        {
            get
            {
                return this.m_SelectedCardSize;
            }
            set
            {
                this.m_SelectedCardSize = value;
                this.Notify("SelectedCardSize");
            }
        }

        public ObservableCollection<String> ProxSupport
        {
            get
            {
                return this.m_ProxSupport;
            }

            set
            {
                this.m_ProxSupport = value;
            }
        }

        public String SelectedProxSupport
        {
            get
            {
                return this.m_SelectedProxSupport;
            }
            set
            {
                this.m_SelectedProxSupport = value;
                this.Notify("SelectedProxSupport");
            }
        }

        public ObservableCollection<String> MasterKeysetId
        {
            get
            {
                return this.m_MasterKeysetId;
            }
            set
            {
                this.m_MasterKeysetId = value;
                this.Notify("MasterKeysetId");
            }
        }

        public String SelectedMasterKeysetId
        {
            get
            {
                return this.m_SelectedMasterKeysetId;
            }
            set
            {
                this.m_SelectedMasterKeysetId = value;
                this.Notify("SelectedMasterKeysetId");
            }
        }

        public ObservableCollection<String> VctIdOverride
        {
            get
            {
                return this.m_VctIdOverride;
            }
            set
            {
                this.m_VctIdOverride = value;
                this.Notify("VctIdOverride");
            }
        }

        public String SelectedVctIdOverride
        {
            get
            {
                return this.m_SelectedVctIdOverride;
            }
            set
            {
                this.m_SelectedVctIdOverride = value;
                this.Notify("SelectedVctIdOverride");
            }
        }

        public ObservableCollection<String> VCIIDValues
        {
            get
            {
                return this.m_VCIIDValues;
            }
            set
            {
                this.m_VCIIDValues = value;
                this.Notify("VCIIDValues");
            }
        }

        public String SelectedVCIIDValue
        {
            get
            {
                return this.m_SelectedVCIIDValue;
            }
            set
            {
                this.m_SelectedVCIIDValue = value;
                this.Notify("SelectedVCIIDValue");
            }
        }

        public ObservableCollection<String> OldDAPPIDValues
        {
            get
            {
                return this.m_OldDAPPIDValues;
            }
            set
            {
                this.m_OldDAPPIDValues = value;
                this.Notify("OldDAPPIDValues");
            }
        }

        public String SelectedOldDAPPIDValue
        {
            get
            {
                return this.m_SelectedOldDAPPIDValue;
            }
            set
            {
                this.m_SelectedOldDAPPIDValue = value;
                this.Notify("SelectedOldDAPPIDValue");
            }
        }

        public ObservableCollection<String> NewDAPPIDValues
        {
            get
            {
                return this.m_NewDAPPIDValues;
            }
            set
            {
                this.m_NewDAPPIDValues = value;
                this.Notify("NewDAPPIDValues");
            }
        }

        public String SelectedNewDAPPIDValue
        {
            get
            {
                return this.m_SelectedNewDAPPIDValue;
            }
            set
            {
                this.m_SelectedNewDAPPIDValue = value;
                this.Notify("SelectedNewDAPPIDValue");
            }
        }

        public ObservableCollection<String> CAPPIDValues
        {
            get
            {
                return this.m_CAPPIDValues;
            }
            set
            {
                this.m_CAPPIDValues = value;
                this.Notify("CAPPIDValues");
            }
        }

        public String SelectedCAPPIDValue
        {
            get
            {
                return this.m_SelectedCAPPIDValue;
            }
            set
            {
                this.m_SelectedCAPPIDValue = value;
                this.Notify("SelectedCAPPIDValue");
            }
        }

        public String PDCap25
        {
            get
            {
                return this.m_PDCap25;
            }
            set
            {
                this.m_PDCap25 = value;
                this.Notify("PDCap25");
            }
        }

        public String PDCap26
        {
            get
            {
                return this.m_PDCap26;
            }
            set
            {
                this.m_PDCap26 = value;
                this.Notify("PDCap26");
            }
        }
        #endregion
        #endregion

        #region KeyStore

        /// <summary>
        /// The getter resolves the presenter model on every read, clones its key store only while
        /// no clone exists, and registers the observer only once. The observer then keeps the clone
        /// current through KeyStoreItemChanged.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var presenterModel = this.m_container.Resolve<ModuleDESFirePresenterModel>();
                if (this.m_KeyStoreModel == null)
                {
                    this.m_KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (this.m_observer == null)
                {
                    this.m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel)
                       .RegisterHandler(n => n.KeyStoreChanged, this.KeyStoreItemChanged);
                }

                return this.m_KeyStoreModel;
            }
            set
            {
                // Plain assignment without Notify; KeyStoreItemChanged uses this setter and then
                // raises KeyStoreChanged itself.
                this.m_KeyStoreModel = value;
            }
        }

        public IKeyStoreSWModel SelectedDAMKey
        {
            get
            {
                // Every read re-runs the helper with the last selection, the setter's reference
                // and the current clone, and caches the result, so the key can follow a replaced
                // clone.
                this.m_SelectedDAMKey = KeyStoreHelpers.GetSelectedKey(this.m_SelectedDAMKey, this.m_DeserializedSelectedDAMKey, this.KeyStoreModel);
                return this.m_SelectedDAMKey;
            }
            set
            {
                this.m_SelectedDAMKey = value;
                // The setter keeps both references equal; only the helper call in the getter
                // updates m_SelectedDAMKey alone.
                this.m_DeserializedSelectedDAMKey = this.m_SelectedDAMKey;
                this.Notify("SelectedDAMKey");
            }
        }

        /// <summary>
        /// Occurs when [key store changed].
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Explicit accessors over the private delegate. Combine with a null field yields just
            // the new handler, and removing the last handler leaves null, which
            // KeyStoreItemChanged checks before raising.
            add { this.m_KeyStoreChanged = (EventHandler<KeyStoreChangedEventArgs>)Delegate.Combine(this.m_KeyStoreChanged, value); }
            remove { this.m_KeyStoreChanged = (EventHandler<KeyStoreChangedEventArgs>)Delegate.Remove(this.m_KeyStoreChanged, value); }
        }

        /// <summary>
        /// Handler that is executed when key in KeyStore is changed.
        /// </summary>
        /// <param name="container">Object that holds the data for KeyStore.</param>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // The key store is read again from the presenter model instead of from the argument,
            // and cloned again so the whole private copy is replaced.
            var model = this.m_container.Resolve<ModuleDESFirePresenterModel>();
            this.KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            if (this.m_KeyStoreChanged != null)
            {
                // Listeners receive the new clone, not the presenter's key store.
                this.m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(this.m_KeyStoreModel));
            }
        }
        #endregion

        #region Process & Transaction methods

        /// <summary>
        /// Executes the Set Configuration command with the specified argument.
        /// </summary>
        /// <param name="arg"> The argument.</param>
        private void ExecuteSetConfiguration(object arg)
        {
            // Queued on the Dispatcher at Normal priority, so the command returns at once and
            // every property below is read when the action runs, not at the moment of the click.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Default option and a one-byte payload; branches that need another size replace
                // the array.
                byte option = 0;

                byte[] data = new byte[1];

                // set Option & Data
                if (this.SetPiccConfig == true)
                {
                    // Worked example for the flags below: with VC mandatory and ISO random ID
                    // checked the byte is 0x08 | 0x02 = 0x0A; with nothing checked it is 0x00.
                    option = 0x00;
                    //  param_byte computation => param_byte = IsSetVCMandatory<<3b + IsSetPrxChkd<<2b + 
                    // IsISORndIdChkd<<1b + IsDisCmdFmtChkd<<0b             
                    data[0] = (byte)(0x00
                                | (IsSetVCMandatory == true ? 1 << 3 : 0)
                                | (IsSetPrxChkd == true ? 1 << 2 : 0)
                                | (IsISORndIdChkd == true ? 1 << 1 : 0)
                                | (IsDisCmdFmtChkd == true ? 1 << 0 : 0));
                }
                else if (this.SetDefaultKeyVer == true)
                {
                    // Option 0x01 sends the chosen string converted whole by StringToByteArray.
                    option = 0x01;
                    // Default Key Values
                    data = SelectedSetDefaultKeyValues.StringToByteArray();
                    
                }
                else if (this.SetUserATS == true)
                {
                    // Option 0x02 sends the chosen string converted whole.
                    option = 0x02;
                    // User ATS Values
                    data = SelectedUserATSValues.StringToByteArray();
                    
                }
                else if (this.SetUserSAK == true)
                {
                    // Option 0x03 sends the chosen string converted whole.
                    option = 0x03;
                    // User SAK Values
                    data = SelectedUserSAKValues.StringToByteArray();
                    
                }
                else if (this.SetSecMsgConf == true)
                {
                    // Option 0x04 sends two bytes: a zero byte, then the three secure messaging
                    // flags.
                    option = 0x04;
                    // Secure Messaging Configuration
                    data = new byte[2];
                    // A new byte array starts zeroed, so these ORs only set bits in byte 1: all
                    // three boxes checked give 0x07, only the Ev1 box gives 0x02.
                    data[1] = (byte)(data[1] | ((this.IschkdisChainedWrt == true) ? 4 : 0));
                    data[1] = (byte)(data[1] | ((this.IsDisEv1MsgChkd == true) ? 2 : 0));
                    data[1] = (byte)(data[1] | ((this.IsDisD40MsgChkd == true) ? 1 : 0));
                 
                }
                else if (this.SetVCData == true)
                {
                    // Option 0x05 sends ten bytes, all zero until filled below.
                    option = 0x05;
                    // VC Configuration Data
                    data = new byte[10];

                    // fill in the first byte of data: VCOverrideFPConfIdent[7..0]
                    data[0] = this.SelectedVctIdOverride.StringToByte();

                    // fill in the third byte of data: MasterKeysetId<<5b + ProxSupport<<3b + CardSize
                    byte tempByte = 0x00;
                    // Substring(0, 3) throws ArgumentOutOfRangeException inside the queued action
                    // when the selection has fewer than three characters, for example an empty
                    // string restored by Deserialize; a prefix matching no case leaves tempByte at
                    // 0.
                    switch (this.SelectedCardSize.Substring(0, 3))
                    {
                        case "000": tempByte = 0x00;
                        break;
                        case "001": tempByte = 0x01;
                        break;
                        case "010": tempByte = 0x02;
                        break;
                        case "011": tempByte = 0x03;
                        break;
                        case "100": tempByte = 0x04;
                        break;
                    }

                    // Proximity bits are added on top of the card size. The values sit in separate
                    // bits, so adding here gives the same result as OR.
                    switch (this.SelectedProxSupport.Substring(0, 2))
                    {
                        case "00":
                            tempByte = (byte)(tempByte + 0x00);
                            break;
                        case "01":
                            tempByte = (byte)(tempByte + 0x08);
                            break;
                        case "10":
                            tempByte = (byte)(tempByte + 0x10);
                            break;
                    }

                    // Matched on the whole string. Worked example: "011 - 4kB" gives 0x03, "01 -
                    // Proximity..." adds 0x08 for 0x0B, and "101" adds 0xA0 for 0xAB in data[2].
                    switch (this.SelectedMasterKeysetId)
                    {
                        case "000":
                            tempByte = (byte)(tempByte + 0x00);
                            break;
                        case "001":
                            tempByte = (byte)(tempByte + 0x20);
                            break;
                        case "010":
                            tempByte = (byte)(tempByte + 0x40);
                            break;
                        case "011":
                            tempByte = (byte)(tempByte + 0x60);
                            break;
                        case "100":
                            tempByte = (byte)(tempByte + 0x80);
                            break;
                        case "101":
                            tempByte = (byte)(tempByte + 0xA0);
                            break;
                        case "110":
                            tempByte = (byte)(tempByte + 0xC0);
                            break;
                        case "111":
                            tempByte = (byte)(tempByte + 0xE0);
                            break;
                    }

                    data[2] = tempByte;

                    // Bytes 1 and 3..7 of the ten stay zero. The PDCap25 value is written to byte
                    // 8 and the PDCap26 value to byte 9.
                    data[8] = this.PDCap25.StringToByte();
                    // StringToByte runs on each PDCap text at send time, so malformed text entered
                    // in the view surfaces here, not when it is typed.
                    data[9] = this.PDCap26.StringToByte();
                    
                }
                else if (this.SetPICCVCAP == true)
                {
                    // Option 0x06 payloads start with a zero byte and a length byte, followed by
                    // the ID right-aligned in a sixteen-byte field, plus an eight-byte MAC for
                    // DAPPID.
                    option = 0x06;
                    // PICC and application ID data

                    //set either SetVCIID, SetDAPPID or SetCAPPID option
                    //default value: SetVCIID
                    //set the remaining part of Data starting from Data[2]
                    if (this.SetVCIID == true)
                    {
                        // Branch for the VCIID sub-option, the default after construction.
                        int dataIndex = 0x02;

                        int padding;

                        // Eighteen bytes: data[0] zero, data[1] the ID length, data[2..17] the
                        // sixteen-byte ID field.
                        data = new Byte[18];
                        data[0] = 0x00;
                        byte[] temp = new Byte[1];

                        //Set VCIIDLen
                        data[1] = (byte)0x00;

                        temp = new Byte[(int)data[1]];
                        temp = this.SelectedVCIIDValue.StringToByteArray();

                        // The length byte is the converted ID's byte count, taken after
                        // conversion; the layout relies on it being at most 16.
                        data[1] = (byte)temp.Length;

                        //padding with 0
                        dataIndex = 0x02;
                        // Zeroes the head of the ID field up to index 18 - length. With an 8-byte
                        // ID, bytes 2..9 are zeroed and the ID fills 10..17; with 16 bytes nothing
                        // is zeroed and it fills 2..17.
                        for (; dataIndex < 16 - temp.Length + 0x02; dataIndex++)
                        {
                            data[dataIndex] = (byte)0x00;
                        }

                        // padding is the index of the first ID byte, 18 minus the ID length.
                        padding = 16 - temp.Length + 0x02;

                        //Set VCIID
                        dataIndex = 0x00;
                        for (; dataIndex < temp.Length; dataIndex++)
                        {
                            // Copies the ID into the tail of the field so that its last byte lands
                            // at data[17].
                            data[padding] = temp[dataIndex];
                            padding++;
                        }

                    }
                    else if (this.SetDAPPID == true)
                    {
                        // Branch for the DAPPID sub-option, which carries the new DAPP ID followed
                        // by the generated DAM MAC.
                        int dataIndex = 0x00;

                        int padding;

                        // Twenty-six bytes: two header bytes, a sixteen-byte DAPP ID field, then
                        // eight bytes for the DAM MAC.
                        data = new Byte[26];
                        data[0] = 0x00;
                        byte[] temp = new Byte[1];

                        //Set NewDAPPID || DAMMAC
                        temp = (this.SelectedNewDAPPIDValue + this.SetConfGeneratedDAMMAC).StringToByteArray();

                        //Set DAPPIDLen
                        data[1] = (byte)(temp.Length - 0x08);

                        // The length byte above counts only the DAPP ID, since eight bytes are
                        // taken off for the MAC, so the layout relies on an eight-byte MAC being
                        // present. If conversion yields 24 bytes, data[1] is 16, nothing is zeroed
                        // and bytes 2..25 take ID and MAC; with 16 bytes, data[1] is 8, bytes 2..9
                        // stay zero and bytes 10..25 take them.
                        dataIndex = 0x02;

                        //padding with 0
                        for (; dataIndex < 16 - data[1] + 0x02; dataIndex++)
                        {
                            data[dataIndex] = (byte)0x00;
                        }

                        // Index of the first ID byte, 18 minus the ID length; the MAC follows
                        // straight after the ID.
                        padding = 16 - data[1] + 0x02;

                        //Set DAPPID
                        dataIndex = 0x00;
                        // Copies data[1] + 8 bytes, the whole concatenation, so the last MAC byte
                        // lands at data[25].
                        for (; dataIndex < data[1] + 0x08; dataIndex++)
                        {
                            data[padding] = temp[dataIndex];
                            padding++;
                        }

                    } // Set CAPPID
                    else
                    {
                        // Reached whenever neither SetVCIID nor SetDAPPID is true; same
                        // eighteen-byte layout as the VCIID branch, using the CAPPID selection.
                        int dataIndex = 0x00;

                        int padding;

                        data = new Byte[18];
                        data[0] = (byte)0x00;
                        byte[] temp = new Byte[1];

                        //Set CAPPIDLen
                        data[1] = (byte)0x00;

                        temp = new Byte[(int)data[1]];
                        temp = this.SelectedCAPPIDValue.StringToByteArray();

                        // As with the VCIID, the length is the converted byte count and the layout
                        // relies on it being at most 16.
                        data[1] = (byte)temp.Length;

                        dataIndex = 0x02;

                        //padding with 0
                        for (; dataIndex < 16 - temp.Length + 0x02; dataIndex++)
                        {
                            data[dataIndex] = (byte)0x00;
                        }

                        // Index of the first CAPPID byte, 18 minus its length.
                        padding = 16 - temp.Length + 0x02;

                        //Set CAPPID
                        dataIndex = 0x00;
                        for (; dataIndex < temp.Length; dataIndex++)
                        {
                            // Right-aligns the CAPPID so that its last byte lands at data[17].
                            data[padding] = temp[dataIndex];
                            padding++;
                        }
                    }
                }
                else
                {
                    // No option flag is true, as after the HW_CONF_DATA radio button: option 0x00
                    // with one zero byte, the same bytes as PICC configuration with no box
                    // checked.
                    option = 0x00;
                    data[0] = 0x00;
                }

                // Each argument is a two-item list of value and type, keyed by the name the
                // provider reads.
                DesData inputData = new DesData();

                inputData.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                inputData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });
                
                // The returned DesData is not inspected, so this page shows no status for
                // SetConfiguration.
                this.m_provider.ExecuteDESFireCommand("EV2SetConfiguration", inputData);
                
            }));
}

        /// <summary>
        /// Executes the radio button command set conf with the specified arg.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void ExecuteRadioButtonCommandSetConf(object arg)
        {
            // Queued like the send, so a send clicked right after a radio button runs after the
            // flags have been updated.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // A null arg casts to a null string and goes to default; a non-string arg throws
                // InvalidCastException inside the queued action.
                switch ((string)arg)
                {
                    //Select Radio Button
                    case "PICC_CONF":
                        // Each case writes all seven flags so that at most one stays true, which
                        // the first-true-wins chain in ExecuteSetConfiguration relies on.
                        this.SetPiccConfig = true;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;

                    case "DEFAULTKEY_VER":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = true;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;

                    case "USER_ATS":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = true;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;

                    case "USER_SAK":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = true;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;

                    case "SEC_MSG_CFG":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = true;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;

                    case "VC_CFG_DATA":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = true;
                        this.SetPICCVCAP = false;
                        break;

                    case "PICC_APP_ID_DATA":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = true;
                        break;

                    // Clears all seven flags and leaves SetHwConf unchanged, so the next send
                    // takes the final else branch.
                    case "HW_CONF_DATA":
                        this.SetPiccConfig = false;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;

                    // Unknown parameters fall back to PICC configuration, the constructor's
                    // default.
                    default:
                        this.SetPiccConfig = true;
                        this.SetDefaultKeyVer = false;
                        this.SetUserATS = false;
                        this.SetUserSAK = false;
                        this.SetSecMsgConf = false;
                        this.SetVCData = false;
                        this.SetPICCVCAP = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Executes the radio button command picc and app with the specified arg.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void ExecuteRadioButtonCommandPiccAndApp(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Same casting rule as the SetConf radio command: null goes to default, a
                // non-string throws.
                switch ((string)arg)
                {
                    //Select Radio Button
                    case "VC_IID_DATA":
                        // After any case exactly one of the three sub-flags is true.
                        this.SetVCIID = true;
                        this.SetDAPPID = false;
                        this.SetCAPPID = false;
                        break;

                    case "DAPP_ID_DATA":
                        this.SetVCIID = false;
                        this.SetDAPPID = true;
                        this.SetCAPPID = false;
                        break;

                    case "CAPP_ID_DATA":
                        this.SetVCIID = false;
                        this.SetDAPPID = false;
                        this.SetCAPPID = true;
                        break;

                    // Unknown parameters fall back to VCIID, the constructor's default.
                    default:
                        this.SetVCIID = true;
                        this.SetDAPPID = false;
                        this.SetCAPPID = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Executes the set conf generate DAMMAC command with the specified arg.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void ExecuteSetConfGenerateDAMMACCommand(object arg)
        {
            // Queued on the Dispatcher like the other commands; the provider call inside runs
            // synchronously on the dispatcher's thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                DesData inputData = new DesData();
                byte[] oldISODFNameData = null;
                byte[] newISODFNameData = null;
                byte[] dataToValidate = null;

                // SelectedDAMKey resolves through the key store helper, so the key number,
                // version, type and bytes come from the current clone even after a restore.
                ushort keyNr = SelectedDAMKey.KeyNr;
                ushort keyVer = SelectedDAMKey.SelectedKeyVersion;

                // The old and new DAPP ID selections are converted as whole hex strings; the new
                // one is the same value that prefixes this MAC in the DAPPID payload.
                oldISODFNameData = this.SelectedOldDAPPIDValue.StringToByteArray();
                newISODFNameData = this.SelectedNewDAPPIDValue.StringToByteArray();
                dataToValidate = this.SetConfGeneratedDAMMAC.StringToByteArray();

                // Key number and version come from the software key store entry picked in the
                // view.
                inputData.ArgumentMap.Add("DAMMACKeyNo", new List<object>() { keyNr, typeof(ushort) });
                inputData.ArgumentMap.Add("DAMMACKeyVer", new List<object>() { keyVer, typeof(ushort) });
                inputData.ArgumentMap.Add("DAMMACKeyType", new List<object>() { SelectedDAMKey.KeyType, typeof(string) });
                inputData.ArgumentMap.Add("DAMMACKey", new List<object>() { SelectedDAMKey.SelectedKey.Clone() as byte[], typeof(byte[]) });
                // The page's DAM MAC key always comes from the software key store.
                inputData.ArgumentMap.Add("UseDAMSWKeyStore", new List<object>() { true, typeof(bool) });
                inputData.ArgumentMap.Add("ISODFNameOld", new List<object>() { oldISODFNameData, typeof(byte[]) }); // oldDAPPID
                inputData.ArgumentMap.Add("ISODFNameNew", new List<object>() { newISODFNameData, typeof(byte[]) }); // newDAPPID

                // The provider's Status and its DAMMAC entry decide the result text below.
                DesData returnData = this.m_provider.ExecuteDESFireCommand("EV2SetConfGenerateDAMMAC", inputData);

                byte[] generateCommandCrypto;

                // Status 0 is treated as success; any other value shows FAIL and keeps the
                // previous MAC text.
                if (returnData.Status == 0)
                {
                    // A success without a MAC array also shows FAIL and leaves the previous MAC in
                    // place.
                    if (((byte[])returnData.ArgumentMap["DAMMAC"][0]) != null)
                    {
                        // The returned array is cloned before conversion and stored as hex text
                        // through ByteArrayToString2, which the DAPPID payload later reads back
                        // from SetConfGeneratedDAMMAC.
                        generateCommandCrypto = (byte[])(((byte[])returnData.ArgumentMap["DAMMAC"][0]).Clone());
                        this.SetConfGeneratedDAMMAC = generateCommandCrypto.ByteArrayToString2();
                        this.DAMMACStatus = "Result: PASS";
                    }
                    else
                    {
                        // Command didn't respond
                        this.DAMMACStatus = "Result: FAIL";
                    }
                }
                else
                {
                    // Command is not allowed
                    this.DAMMACStatus = "Result: FAIL";
                }
            }));

        }

        /// <summary>
        /// Executes the specified argument.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Determines whether this instance [can Execute Command] the specified argument.
        /// </summary>
        /// <param name="arg">The argument.</param>
        /// <returns>
        /// <c>true</c> if this instance [can execute command] the specified argument; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCommand(object arg)
        {
            // Asks the provider whether a DESFire EV2 command can run now.
            return this.m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion

        #region Serialize/Deserialize

        /// <summary>
        /// Serializes the specified stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        /// <param name="formatter">
        /// The formatter.
        /// </param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Writes one object per property in a fixed order that Deserialize reads back one by
            // one. A new field must be added at the same position in both methods, and streams
            // written before such a change no longer match. SetVCIID, SetDAPPID, SetCAPPID, the
            // DAM key selection and the generated MAC are not written, so a restore leaves them as
            // they were.
            try
            {
                formatter.Serialize(stream, this.SetPiccConfig);
                formatter.Serialize(stream, this.SetDefaultKeyVer);
                formatter.Serialize(stream, this.SetUserATS);
                formatter.Serialize(stream, this.SetUserSAK);
                formatter.Serialize(stream, this.SetSecMsgConf);
                formatter.Serialize(stream, this.SetVCData);
                formatter.Serialize(stream, this.SetPICCVCAP);
                formatter.Serialize(stream, this.SetHwConf);
                formatter.Serialize(stream, this.IsSetPrxChkd);
                formatter.Serialize(stream, this.IsDisCmdFmtChkd);
                formatter.Serialize(stream, this.IsISORndIdChkd);
                formatter.Serialize(stream, this.IsDisEv1MsgChkd);
                formatter.Serialize(stream, this.IsDisD40MsgChkd);
                formatter.Serialize(stream, this.SetDefaultKeyValues);
                formatter.Serialize(stream, this.SelectedSetDefaultKeyValues);
                formatter.Serialize(stream, this.UserATSValues);
                formatter.Serialize(stream, this.SelectedUserATSValues);
                formatter.Serialize(stream, this.UserSAKValues);
                formatter.Serialize(stream, this.SelectedUserSAKValues);
                formatter.Serialize(stream, this.CardSize);
                formatter.Serialize(stream, this.SelectedCardSize);
                formatter.Serialize(stream, this.ProxSupport);
                formatter.Serialize(stream, this.SelectedProxSupport);
                formatter.Serialize(stream, this.MasterKeysetId);
                formatter.Serialize(stream, this.SelectedMasterKeysetId);
                formatter.Serialize(stream, this.PDCap25);
                formatter.Serialize(stream, this.PDCap26);
                formatter.Serialize(stream, this.VctIdOverride);
                formatter.Serialize(stream, this.SelectedVctIdOverride);
                formatter.Serialize(stream, this.VCIIDValues);
                formatter.Serialize(stream, this.SelectedVCIIDValue);
                formatter.Serialize(stream, this.OldDAPPIDValues);
                formatter.Serialize(stream, this.SelectedOldDAPPIDValue);
                formatter.Serialize(stream, this.NewDAPPIDValues);
                formatter.Serialize(stream, this.SelectedNewDAPPIDValue);
                formatter.Serialize(stream, this.CAPPIDValues);
                formatter.Serialize(stream, this.SelectedCAPPIDValue);
                // These two are written last, after the lists, and Deserialize reads them last as
                // well.
                formatter.Serialize(stream, this.IsSetVCMandatory);
                formatter.Serialize(stream, this.IschkdisChainedWrt);
                
            }
            catch (Exception)
            {
                // Rethrows the same exception with its original stack trace; the catch adds no
                // handling.
                throw;
            }
        }

        /// <summary>
        /// Deserializes the specified stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        /// <param name="formatter">
        /// The formatter.
        /// </param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each value goes through its property setter, which notifies bound views. A
                // stream written in another order fails with InvalidCastException at the first
                // mismatched cast, after the earlier properties have already been replaced.
                this.SetPiccConfig = (Boolean?)formatter.Deserialize(stream);
                this.SetDefaultKeyVer = (Boolean?)formatter.Deserialize(stream);
                this.SetUserATS = (Boolean?)formatter.Deserialize(stream);
                this.SetUserSAK = (Boolean?)formatter.Deserialize(stream);
                this.SetSecMsgConf = (Boolean?)formatter.Deserialize(stream);
                this.SetVCData = (Boolean?)formatter.Deserialize(stream);
                this.SetPICCVCAP = (Boolean?)formatter.Deserialize(stream);
                this.SetHwConf = (Boolean?)formatter.Deserialize(stream);
                this.IsSetPrxChkd = (Boolean?)formatter.Deserialize(stream);
                this.IsDisCmdFmtChkd = (Boolean?)formatter.Deserialize(stream);
                this.IsISORndIdChkd = (Boolean?)formatter.Deserialize(stream);
                this.IsDisEv1MsgChkd = (Boolean?)formatter.Deserialize(stream);
                this.IsDisD40MsgChkd = (Boolean?)formatter.Deserialize(stream);
                // Lists are replaced by the stored ones, not refilled, and each selection string
                // is restored on its own without a check against its list.
                this.SetDefaultKeyValues = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedSetDefaultKeyValues = (String)formatter.Deserialize(stream);
                this.UserATSValues = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedUserATSValues = (String)formatter.Deserialize(stream);
                this.UserSAKValues = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedUserSAKValues = (String)formatter.Deserialize(stream);
                this.CardSize = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedCardSize = (String)formatter.Deserialize(stream);
                this.ProxSupport = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedProxSupport = (String)formatter.Deserialize(stream);
                this.MasterKeysetId = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedMasterKeysetId = (String)formatter.Deserialize(stream);
                this.PDCap25 = (String)formatter.Deserialize(stream);
                this.PDCap26 = (String)formatter.Deserialize(stream);
                this.VctIdOverride = (ObservableCollection<String>)formatter.Deserialize(stream);
                this.SelectedVctIdOverride = (String)formatter.Deserialize(stream);
                this.VCIIDValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedVCIIDValue = (String)formatter.Deserialize(stream);
                this.OldDAPPIDValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedOldDAPPIDValue = (String)formatter.Deserialize(stream);
                this.NewDAPPIDValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedNewDAPPIDValue = (String)formatter.Deserialize(stream);
                this.CAPPIDValues = (ObservableCollection<string>)formatter.Deserialize(stream);
                this.SelectedCAPPIDValue = (String)formatter.Deserialize(stream);
                this.IsSetVCMandatory = (Boolean?)formatter.Deserialize(stream);
                this.IschkdisChainedWrt = (Boolean?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows the same exception with its original stack trace; properties set before
                // the failure keep their new values.
                throw;
            }
        }
        #endregion
    }
}
