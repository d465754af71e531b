/*
 * Holds the bindable state for a security settings screen. The constructor fills the selection
 * lists and defaults, and each public property pairs a private field with a change notification.
 * The constructor resolves a named provider from the Unity container, reads that provider's
 * selected UID once, and subscribes ClearAll to the RF reset event so that a reset reaches this
 * model on the UI thread. The lists it builds (public keys, card passwords and protect-page
 * pointer addresses) each get their first entry preselected, so a bound selector does not start
 * with nothing chosen. The nullable flag properties store whatever value they are given and call
 * OnPropertyChanged with their own name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

using GALRENIA.Modules.ModuleNtagi2c.Core;

using System.Collections.ObjectModel;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using PlutusCardPassword = GALRENIA.Modules.ModuleICode.SLIXCardPassword;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5GPIOSecuritySettingsModel : BaseModel, INTAG5GPIOSecuritySettingsModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These result strings are private, so only code in the parts of this partial class can
        /// use them.
        /// </summary>
        private const String FAIL_MSG = "Result: FAIL";
        private const String PASS_MSG = "Result: PASS";

        #region Plutus Card

        /// <summary>
        /// This starts as an empty string rather than null, so code that reads the signature status
        /// before any check sets it still gets a string.
        /// </summary>
        private String m_VerifySigStatus = "";
        private SolidColorBrush m_VerifySignatureColor;
        private ObservableCollection<string> m_PublicKeyList;
        private string m_PublicKeySelectedValue;

        /// <summary>
        /// NonSerialized applies only to the field right after it, m_SigStatusVis, and leaves it
        /// out of runtime field serialization; the fields around it are not affected.
        /// </summary>
        [NonSerialized]
        private Visibility m_SigStatusVis;

        private string m_ReadSignatureData;
        private byte[] m_Signature;
        /// <summary>
        /// This nullable flag starts as false, not null; the system-information flags further down
        /// follow the same pattern.
        /// </summary>
        private Nullable<Boolean> m_SWKeyStore = false;

        /// <summary>
        /// These three are assigned once in the constructor and are readonly after that, so every
        /// part of this partial class shares the same provider, container and event aggregator for
        /// the model's lifetime.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        private SolidColorBrush m_CmdSuccessColor;
        private String m_Plutus_CmdSuccessText;
        private String m_UIDSignature;

        private string m_SelectedConfigHeader;
        private IKeyStoreSWModel m_DeserializedSelectedKey = null;

        private String m_TxtCustID;
        private String m_SelectedGlobalCryptoHeader;
        private String m_SelectedCryptoConfigHeader;



        private bool m_SecurityCounterEnable;
        private string m_AuthLimitVal;
        private string m_AFI;
        private string m_DSFID;
        private string m_EASID;
        private string m_AuthSecurityCount;

        private string m_SelectedKeyHeader0;
        private string m_SelectedKeyHeader1;
        private string m_SelectedKeyHeader2;
        private string m_SelectedKeyHeader3;

        private string m_SelectedKeyPrivilege0;
        private string m_SelectedKeyPrivilege1;
        private string m_SelectedKeyPrivilege2;
        private string m_SelectedKeyPrivilege3;

        /// <summary>
        /// Thirty-two flags in four groups of eight, indexed by the two numbers in each field name;
        /// as plain bool fields they all start false.
        /// </summary>
        private bool m_KeyPriv0_0;
        private bool m_KeyPriv0_1;
        private bool m_KeyPriv0_2;
        private bool m_KeyPriv0_3;
        private bool m_KeyPriv0_4;
        private bool m_KeyPriv0_5;
        private bool m_KeyPriv0_6;
        private bool m_KeyPriv0_7;

        private bool m_KeyPriv1_0;
        private bool m_KeyPriv1_1;
        private bool m_KeyPriv1_2;
        private bool m_KeyPriv1_3;
        private bool m_KeyPriv1_4;
        private bool m_KeyPriv1_5;
        private bool m_KeyPriv1_6;
        private bool m_KeyPriv1_7;

        private bool m_KeyPriv2_0;
        private bool m_KeyPriv2_1;
        private bool m_KeyPriv2_2;
        private bool m_KeyPriv2_3;
        private bool m_KeyPriv2_4;
        private bool m_KeyPriv2_5;
        private bool m_KeyPriv2_6;
        private bool m_KeyPriv2_7;

        private bool m_KeyPriv3_0;
        private bool m_KeyPriv3_1;
        private bool m_KeyPriv3_2;
        private bool m_KeyPriv3_3;
        private bool m_KeyPriv3_4;
        private bool m_KeyPriv3_5;
        private bool m_KeyPriv3_6;
        private bool m_KeyPriv3_7;

        private String m_TxtCompilePrivKey0;
        private String m_TxtCompilePrivKey1;
        private String m_TxtCompilePrivKey2;
        private String m_TxtCompilePrivKey3;



        private String m_TxtKey0;
        private String m_TxtKey1;
        private String m_TxtKey2;
        private String m_TxtKey3;

        private String m_TxtPlainRead;
        private String m_TxtPlainWrite;
        private String m_TxtPlainPrivacy;
        private String m_TxtPlainDestroy;
        private String m_TxtPlainEAS;
        private String m_TxtPlainRestrictedRead;
        private String m_TxtPlainRestrictedWrite;

        private String m_TxtI2CRead;
        private String m_TxtI2CWrite;
        private String m_TxtI2CRestrictedRead;
        private String m_TxtI2CRestrictedWrite;
        private string m_SelectedI2CKeyHeader;
        private string m_TxtI2CAuthLimitVal;
        private String m_TxtSynchBlock;
        private String m_TxtPPC;
        private String m_TxtNFCPPC;
        private String m_TxtNFCPP;
        private String m_TxtRestrictedAreaPtr;

        private bool m_ReadArea_L;
        private bool m_ReadArea_H;
        private bool m_WriteArea_L;
        private bool m_WriteArea_H;
        private bool m_NFC_ReadArea_L;
        private bool m_NFC_ReadArea_H;
        private bool m_NFC_WriteArea_L;
        private bool m_NFC_WriteArea_H;

        private bool m_EnableNFCConfigRead;
        private bool m_EnableNFCConfigWrite;
        private bool m_EnableNFCSRAMRead;
        private bool m_EnableNFCSRAMWrite;
        private bool m_EnableI2CConfigRead;
        private bool m_EnableI2CConfigWrite;

        private String m_TxtSRAMConfig;

        private bool m_NFC0Section0;
        private bool m_NFC0Section1;
        private bool m_NFC0Section2;
        private bool m_NFC0Section3;
        private bool m_NFC0Section4;
        private bool m_NFC0Section5;
        private bool m_NFC0Section6;
        private bool m_NFC0Section7;

        private bool m_NFC1Section0;
        private bool m_NFC1Section1;
        private bool m_NFC1Section2;
        private bool m_NFC1Section3;




        /// <summary>
        /// KeyValuePair is a struct, so until assigned these selections hold a pair of a null
        /// string and byte 0, not a null reference.
        /// </summary>
        private KeyValuePair<String, Byte> m_SelectedKeyNumber;
        private KeyValuePair<String, Byte> m_SelectedKeyVersion;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey0;
        private IKeyStoreSWModel m_SelectedKey1;
        private IKeyStoreSWModel m_SelectedKey2;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        private PropertyObserver<KeyStoreSwModelContainer> m_observer;






        /// <summary>
        /// All RelayCommand fields start as null, and the constructor below creates none of them.
        /// </summary>
        private RelayCommand m_WriteSRAMConfig;

        private RelayCommand m_ReadNFCPPC;
        private RelayCommand m_WriteNFCPPC;
        private RelayCommand m_ReadRestrictedAreaPtr;
        private RelayCommand m_WriteRestrictedAreaPtr;
        private RelayCommand m_ReadNFCPP;
        private RelayCommand m_WriteNFCPP;

        private RelayCommand m_NFCLock0;
        private RelayCommand m_NFCLock1;
        private RelayCommand m_I2CLock0;
        private RelayCommand m_I2CLock1;
        private RelayCommand m_ReadNFCLock0;
        private RelayCommand m_WriteNFCLock0;
        private RelayCommand m_ReadNFCLock1;
        private RelayCommand m_WriteNFCLock1;
        private RelayCommand m_ReadI2CLock0;
        private RelayCommand m_WriteI2CLock0;
        private RelayCommand m_ReadI2CLock1;
        private RelayCommand m_WriteI2CLock1;
         
        private RelayCommand m_Plutus_GetNXPSystemInformationCommand;

        /// <summary>
        /// Each system-information flag starts as false rather than null, and its property returns
        /// that value unchanged until a setter replaces it.
        /// </summary>
        private Boolean? m_GetNXPSystemInformation_RL = false;
        private Boolean? m_GetNXPSystemInformation_WL = false;
        private Boolean? m_GetNXPSystemInformation_RH = false;
        private Boolean? m_GetNXPSystemInformation_WH = false;
        private Boolean? m_GetNXPSystemInformation_AFILock = false;
        private Boolean? m_GetNXPSystemInformation_EASLock = false;
        private Boolean? m_GetNXPSystemInformation_DSFIDLock = false;
        private Boolean? m_GetNXPSystemInformation_PPPLock = false;
        private Boolean? m_GetNXPSystemInformation_UMProt = false;
        private Boolean? m_GetNXPSystemInformation_Counter = false;
        private Boolean? m_GetNXPSystemInformation_EASID = false;
        private Boolean? m_GetNXPSystemInformation_EASProt = false;
        private Boolean? m_GetNXPSystemInformation_AFIProt = false;
        private Boolean? m_GetNXPSystemInformation_InvRead = false;
        private Boolean? m_GetNXPSystemInformation_EASIR = false;
        private Boolean? m_GetNXPSystemInformation_CID = false;
        private Boolean? m_GetNXPSystemInformation_OrigSig = false;
        private Boolean? m_GetNXPSystemInformation_PresQuiet = false;
        private Boolean? m_GetNXPSystemInformation_Privacy = false;
        private Boolean? m_GetNXPSystemInformation_Destroy = false;
        private Boolean? m_GetNXPSystemInformation_WriteCID = false;
        private Boolean? m_GetNXPSystemInformation_HighBR = false;
        private Boolean? m_GetNXPSystemInformation_TagAuth = false;
        private Boolean? m_GetNXPSystemInformation_MutualAuth = false;
        private Boolean? m_GetNXPSystemInformation_KeyPriv = false;
        private Boolean? m_GetNXPSystemInformation_GPIOED = false;
        private Boolean? m_GetNXPSystemInformation_HostIf = false;
        private Boolean? m_GetNXPSystemInformation_ExtFlag = false;

        /// <summary>
        /// This second group of nullable flags also starts as false; no property for it appears in
        /// this part of the class.
        /// </summary>
        private Boolean? m_ExtendedGetSystemInformation_DSFID = false;
        private Boolean? m_ExtendedGetSystemInformation_AFI = false;
        private Boolean? m_ExtendedGetSystemInformation_VICCMemory = false;
        private Boolean? m_ExtendedGetSystemInformation_IC = false;
        private Boolean? m_ExtendedGetSystemInformation_MOI = false;
        private Boolean? m_ExtendedGetSystemInformation_VICC = false;
        private Boolean? m_ExtendedGetSystemInformation_CSIInfo = false;
        private Boolean? m_ExtendedGetSystemInformation_InfoFlag = false;

        private ObservableCollection<PlutusCardPassword> m_Plutus_Passwd;
        private ObservableCollection<string> m_pointerAddrList;
        private PlutusCardPassword m_SelectedICODEPlutusPasswd;

        private string m_SelStatustxt;
        private SolidColorBrush m_SelStatustxtcolor;
        private String m_selUIDtxt;

        private bool m_PwdChkAFI;
        private bool m_PwdChkEAS;
        private string m_selProtectpageptr;

        /// <summary>
        /// The explicit false here is the same as the default value of a bool field.
        /// </summary>
        private bool m_chkWL_checked = false;
        private bool m_chkRL_checked = false;
        private bool m_chkWH_checked = false;
        private bool m_chkRH_checked = false;
        private String m_Plutus_GetRandomNumber;
        private String m_Plutus_PPPointer;
        private String m_Plutus_UID;
        /// <summary>
        /// This field has no access modifier, so C# makes it private like the fields around it.
        /// </summary>
        byte[] m_Plutus_GetRandomNumberBytArr;
        private String m_Plutus_NumKey;

        #endregion

        /// <summary>
        /// The constructor needs a container that can resolve IProvider under the name
        /// Ntagi2cProvider. The base class receives the display title and the same container.
        /// </summary>
        public NTAG5GPIOSecuritySettingsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG5 GPIO Security Settings", container)
        {
             m_container = container;
            m_eventAggregator = eventAggregator;
            // Unity resolves by interface and registration name; if nothing is registered under
            // this name for the interface, Resolve throws and the constructor fails with it.
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");

             // The list has exactly one entry, so First cannot throw on an empty sequence here,
             // and the selected public key starts as that entry.
             m_PublicKeyList = new ObservableCollection<string>();
             m_PublicKeyList.Add("048878A2A2D3EEC336B4F261A082BD71F9BE11C4E2E896648B32EFA59CEA6E59F0");
             m_PublicKeySelectedValue = m_PublicKeyList.First();

            // ThreadOption.UIThread makes the aggregator run ClearAll on the UI thread when an RF
            // reset is published. The true argument keeps a strong reference, so the aggregator
            // holds this model alive until the subscription is removed.
            eventAggregator
                   .GetEvent<GALRENIA.Modules.ModuleISOlayers.Core.RfResetEvent>()
                   .Subscribe(ClearAll, ThreadOption.UIThread, true);


             //Plutus
             m_Plutus_Passwd = new ObservableCollection<PlutusCardPassword>();
             // Five password entries are added. Their codes 01h, 02h, 04h, 08h and 10h are
             // single-bit values, so no two entries share a bit. Read, Write and EAS/AFI share one
             // default value, and Privacy and Destroy share another.
             m_Plutus_Passwd.Add(new PlutusCardPassword("01h", "Read", "00000000"));
             m_Plutus_Passwd.Add(new PlutusCardPassword("02h", "Write", "00000000"));
             m_Plutus_Passwd.Add(new PlutusCardPassword("04h", "Privacy", "0F0F0F0F"));
             m_Plutus_Passwd.Add(new PlutusCardPassword("08h", "Destroy", "0F0F0F0F"));
             m_Plutus_Passwd.Add(new PlutusCardPassword("10h", "EAS/AFI", "00000000"));
             // First picks the Read entry, the first one added, as the starting selection.
             m_SelectedICODEPlutusPasswd = m_Plutus_Passwd.First<PlutusCardPassword>();

             //Pointer Address for Protect Page
             m_pointerAddrList = new ObservableCollection<string>();
             // Builds 80 pointer values, from 0 through 79 inclusive. The format {0:X2} gives two
             // uppercase hex digits with zero padding, so 5 becomes "05", 10 becomes "0A" and 79
             // becomes "4F".
             for (int i = 0; i <= 79; i++)
             {
                 string result = string.Format("{0:X2}", i);
                 m_pointerAddrList.Add(result);
             }
             // The protect-page pointer selection starts at "00", the string made for i = 0.
             m_selProtectpageptr = m_pointerAddrList.First();


             
             
             // SelectedUid is read only here, at construction. Only an exact empty string matches,
             // so a null UID or any non-empty value leaves the three status fields at their
             // defaults. A UID selected later does not pass through this check.
             if (m_provider.SelectedUid == "")
             {
                 // These are set through the SelStatustxt, SelStatustxtcolor and SelUIDtxt
                 // properties rather than their fields, so any logic in those setters also runs.
                 SelStatustxt      = "UnAddressed-UnSelected";
                 SelStatustxtcolor = System.Windows.Media.Brushes.Red;
                 SelUIDtxt = string.Empty;
             }
        
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_RL"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_RL
        {
            // Returns the stored value as it is. It can be null even though the field starts as
            // false, because the setter accepts null.
            get { return m_GetNXPSystemInformation_RL; }
            set
            {
                // There is no equality check, so every assignment stores the value and raises a
                // notification, even when the value is unchanged.
                m_GetNXPSystemInformation_RL = value;
                // The string must match the property name exactly. A WPF binding listens for that
                // name, and a misspelled name would leave the view showing the old value.
                OnPropertyChanged("GetNXPSystemInformation_RL");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_WL"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_WL
        {
            get { return m_GetNXPSystemInformation_WL; }
            set
            {
                // Same store-then-notify order as GetNXPSystemInformation_RL, so a handler that
                // reacts to the notification reads the new value through the getter.
                m_GetNXPSystemInformation_WL = value;
                OnPropertyChanged("GetNXPSystemInformation_WL");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_RH"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_RH
        {
            get { return m_GetNXPSystemInformation_RH; }
            set
            {
                // The field is assigned before the notification. Reversing the two lines would let
                // listeners read the old value while handling the change.
                m_GetNXPSystemInformation_RH = value;
                OnPropertyChanged("GetNXPSystemInformation_RH");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_WH"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_WH
        {
            get { return m_GetNXPSystemInformation_WH; }
            set
            {
                // Assigning null stores null, and readers of this property must handle three
                // states: true, false and null.
                m_GetNXPSystemInformation_WH = value;
                OnPropertyChanged("GetNXPSystemInformation_WH");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_AFILock"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_AFILock
        {
            get { return m_GetNXPSystemInformation_AFILock; }
            set
            {
                // Each property reports only its own name, so setting this flag does not notify
                // the EAS lock or DSFID lock properties next to it.
                m_GetNXPSystemInformation_AFILock = value;
                OnPropertyChanged("GetNXPSystemInformation_AFILock");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_EASLock"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_EASLock
        {
            get { return m_GetNXPSystemInformation_EASLock; }
            set
            {
                m_GetNXPSystemInformation_EASLock = value;
                OnPropertyChanged("GetNXPSystemInformation_EASLock");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_DSFIDLock"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_DSFIDLock
        {
            get { return m_GetNXPSystemInformation_DSFIDLock; }
            set
            {
                // Like the other flags, this one is not tied to a string field that has a similar
                // name; setting it changes only m_GetNXPSystemInformation_DSFIDLock.
                m_GetNXPSystemInformation_DSFIDLock = value;
                OnPropertyChanged("GetNXPSystemInformation_DSFIDLock");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_PPPLock"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_PPPLock
        {
            get { return m_GetNXPSystemInformation_PPPLock; }
            set
            {
                m_GetNXPSystemInformation_PPPLock = value;
                OnPropertyChanged("GetNXPSystemInformation_PPPLock");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_UMProt"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_UMProt
        {
            get { return m_GetNXPSystemInformation_UMProt; }
            set
            {
                // This property has no validation or range check; any bool, or null, passes
                // straight into the field.
                m_GetNXPSystemInformation_UMProt = value;
                OnPropertyChanged("GetNXPSystemInformation_UMProt");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_Counter"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_Counter
        {
            get { return m_GetNXPSystemInformation_Counter; }
            set
            {
                // This flag only records a true, false or null value. The security counter text
                // and enable fields declared earlier are separate and do not change when it is
                // set.
                m_GetNXPSystemInformation_Counter = value;
                OnPropertyChanged("GetNXPSystemInformation_Counter");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_EASID"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_EASID
        {
            get { return m_GetNXPSystemInformation_EASID; }
            set
            {
                // This flag is separate from m_EASID, the string field declared earlier. Setting
                // one does not change the other.
                m_GetNXPSystemInformation_EASID = value;
                OnPropertyChanged("GetNXPSystemInformation_EASID");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_EASProt"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_EASProt
        {
            get { return m_GetNXPSystemInformation_EASProt; }
            set
            {
                m_GetNXPSystemInformation_EASProt = value;
                OnPropertyChanged("GetNXPSystemInformation_EASProt");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_AFIProt"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_AFIProt
        {
            get { return m_GetNXPSystemInformation_AFIProt; }
            set
            {
                // The getter has no side effects, so bindings can read it as often as they like
                // without changing the model's state.
                m_GetNXPSystemInformation_AFIProt = value;
                OnPropertyChanged("GetNXPSystemInformation_AFIProt");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_InvRead"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_InvRead
        {
            get { return m_GetNXPSystemInformation_InvRead; }
            set
            {
                // The setter does nothing but assign the field and send one notification, so
                // repeated writes from a binding cost only that notification each time.
                m_GetNXPSystemInformation_InvRead = value;
                OnPropertyChanged("GetNXPSystemInformation_InvRead");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_EASIR"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_EASIR
        {
            get { return m_GetNXPSystemInformation_EASIR; }
            set
            {
                m_GetNXPSystemInformation_EASIR = value;
                OnPropertyChanged("GetNXPSystemInformation_EASIR");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Information_CID"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_CID
        {
            get { return m_GetNXPSystemInformation_CID; }
            set
            {
                // As with every flag here, the name passed to OnPropertyChanged is a literal
                // string, so renaming the property means changing this string too.
                m_GetNXPSystemInformation_CID = value;
                OnPropertyChanged("GetNXPSystemInformation_CID");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "OrigSig"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_OrigSig
        {
            get { return m_GetNXPSystemInformation_OrigSig; }
            set
            {
                // This flag is separate from the signature fields declared earlier, such as
                // m_Signature and m_VerifySigStatus; setting it leaves them unchanged.
                m_GetNXPSystemInformation_OrigSig = value;
                OnPropertyChanged("GetNXPSystemInformation_OrigSig");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "PresQuiet"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_PresQuiet
        {
            get { return m_GetNXPSystemInformation_PresQuiet; }
            set
            {
                m_GetNXPSystemInformation_PresQuiet = value;
                OnPropertyChanged("GetNXPSystemInformation_PresQuiet");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Privacy"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_Privacy
        {
            get { return m_GetNXPSystemInformation_Privacy; }
            set
            {
                // Setting this flag does not clear or update any other flag. Each flag stays as it
                // was until code assigns it again.
                m_GetNXPSystemInformation_Privacy = value;
                OnPropertyChanged("GetNXPSystemInformation_Privacy");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "Destroy"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_Destroy
        {
            get { return m_GetNXPSystemInformation_Destroy; }
            set
            {
                m_GetNXPSystemInformation_Destroy = value;
                OnPropertyChanged("GetNXPSystemInformation_Destroy");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "WriteCID"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_WriteCID
        {
            get { return m_GetNXPSystemInformation_WriteCID; }
            set
            {
                // The store-then-notify pair is the whole setter. Code that sets several flags in
                // a row raises one notification for each flag.
                m_GetNXPSystemInformation_WriteCID = value;
                OnPropertyChanged("GetNXPSystemInformation_WriteCID");
            }
        }

        /// <summary>
        /// Gets or sets the GetNXPSys info "HighBR"
        /// </summary>
        public Nullable<Boolean> GetNXPSystemInformation_HighBR
        {
            get { return m_GetNXPSystemInformation_HighBR; }
            set
            {
                // This is the last flag property in this part of the class. It keeps the same
                // pattern of storing the value, including null, and then notifying under its own
                // name.
                m_GetNXPSystemInformation_HighBR = value;
                OnPropertyChanged("GetNXPSystemInformation_HighBR");
            }
        }

    }
}
