/*
 * Holds the bindable state behind a WPF screen for tag system information, signature and
 * random-number results, a password list, and security settings such as keys, key privileges, area
 * access and section flags. Each property keeps its value in a private field and, on set, passes
 * its own name to OnPropertyChanged or Notify. Only the BytArr random-number property sets no
 * notification, and only AuthLimitVal may refuse a value. No setter compares the new value with
 * the old one, so assigning an unchanged value still announces a change. Two small helpers act on
 * several of these properties at once: one maps a pass/fail flag to the signature status
 * visibility, and one resets the signature fields.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using PlutusCardPassword = GALRENIA.Modules.ModuleICode.SLIXCardPassword;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5GPIOSecuritySettingsModel : BaseModel, INTAG5GPIOSecuritySettingsModel, INotifyPropertyChanged
    {
        #region SystemInformation
        /// <summary>
        /// The system-information flags are nullable, so each one can hold true, false or null.
        /// Null is stored and announced like any other value, which lets a bound three-state
        /// control show a third state. The setter passes the literal property name, so a rename
        /// must change both the property and the string, or bindings will miss the update.
        /// </summary>
        public bool? GetNXPSystemInformation_TagAuth
        {
            get
            {
                return m_GetNXPSystemInformation_TagAuth;
            }
            set
            {
                m_GetNXPSystemInformation_TagAuth = value;
                OnPropertyChanged("GetNXPSystemInformation_TagAuth");
            }
        }

        /// <summary>
        /// Works the same way as the TagAuth flag: the value is stored as given, including null,
        /// and announced under its own name with no check against the other flags.
        /// </summary>
        public bool? GetNXPSystemInformation_MutualAuth
        {
            get
            {
                return m_GetNXPSystemInformation_MutualAuth;
            }
            set
            {
                m_GetNXPSystemInformation_MutualAuth = value;
                OnPropertyChanged("GetNXPSystemInformation_MutualAuth");
            }
        }

        /// <summary>
        /// Stored on its own. Setting this flag does not change or read any of the other
        /// system-information flags.
        /// </summary>
        public bool? GetNXPSystemInformation_KeyPriv
        {
            get
            {
                return m_GetNXPSystemInformation_KeyPriv;
            }
            set
            {
                m_GetNXPSystemInformation_KeyPriv = value;
                OnPropertyChanged("GetNXPSystemInformation_KeyPriv");
            }
        }

        /// <summary>
        /// Same pattern as the flags above. The string passed to OnPropertyChanged must stay
        /// spelled exactly like the property name for a binding to refresh.
        /// </summary>
        public bool? GetNXPSystemInformation_GPIOED
        {
            get
            {
                return m_GetNXPSystemInformation_GPIOED;
            }
            set
            {
                m_GetNXPSystemInformation_GPIOED = value;
                OnPropertyChanged("GetNXPSystemInformation_GPIOED");
            }
        }

        /// <summary>
        /// Same nullable store-and-announce pattern. Null is a valid value here and is passed
        /// through untouched.
        /// </summary>
        public bool? GetNXPSystemInformation_HostIf
        {
            get
            {
                return m_GetNXPSystemInformation_HostIf;
            }
            set
            {
                m_GetNXPSystemInformation_HostIf = value;
                OnPropertyChanged("GetNXPSystemInformation_HostIf");
            }
        }

        /// <summary>
        /// Last of the nullable system-information flags. Like the others it stores the value and
        /// announces it, with no validation.
        /// </summary>
        public bool? GetNXPSystemInformation_ExtFlag
        {
            get
            {
                return m_GetNXPSystemInformation_ExtFlag;
            }
            set
            {
                m_GetNXPSystemInformation_ExtFlag = value;
                OnPropertyChanged("GetNXPSystemInformation_ExtFlag");
            }
        }
        /// <summary>
        /// Kept as text exactly as set, with no parsing or format check. Null and empty strings are
        /// stored and announced like any other value.
        /// </summary>
        public string Plutus_PPPointer
        {
            get
            {
                return m_Plutus_PPPointer;
            }
            set
            {
                m_Plutus_PPPointer = value;
                OnPropertyChanged("Plutus_PPPointer");
            }
        }
        /// <summary>
        /// Text value with no validation. Whatever string is assigned, including null, is what the
        /// getter returns afterwards.
        /// </summary>
        public string Plutus_NumKey
        {
            get
            {
                return m_Plutus_NumKey;
            }
            set
            {
                m_Plutus_NumKey = value;
                OnPropertyChanged("Plutus_NumKey");
            }
        }
        /// <summary>
        /// Starts the group of nullable flags for extended system information. Each flag is stored
        /// on its own, announced under its own name, and may be null as well as true or false.
        /// </summary>
        public bool? ExtendedGetSystemInformation_DSFID
        {
            get
            {
                return m_ExtendedGetSystemInformation_DSFID;
            }
            set
            {
                m_ExtendedGetSystemInformation_DSFID = value;
                OnPropertyChanged("ExtendedGetSystemInformation_DSFID");
            }
        }

        /// <summary>
        /// Same pattern: the value is stored and announced without reference to the other extended
        /// flags.
        /// </summary>
        public bool? ExtendedGetSystemInformation_AFI
        {
            get
            {
                return m_ExtendedGetSystemInformation_AFI;
            }
            set
            {
                m_ExtendedGetSystemInformation_AFI = value;
                OnPropertyChanged("ExtendedGetSystemInformation_AFI");
            }
        }

        /// <summary>
        /// Same nullable store-and-announce pattern as the other extended system-information flags.
        /// </summary>
        public bool? ExtendedGetSystemInformation_VICCMemory
        {
            get
            {
                return m_ExtendedGetSystemInformation_VICCMemory;
            }
            set
            {
                m_ExtendedGetSystemInformation_VICCMemory = value;
                OnPropertyChanged("ExtendedGetSystemInformation_VICCMemory");
            }
        }

        /// <summary>
        /// Same pattern. A change to this flag does not affect any sibling flag.
        /// </summary>
        public bool? ExtendedGetSystemInformation_IC
        {
            get
            {
                return m_ExtendedGetSystemInformation_IC;
            }
            set
            {
                m_ExtendedGetSystemInformation_IC = value;
                OnPropertyChanged("ExtendedGetSystemInformation_IC");
            }
        }

        /// <summary>
        /// Same nullable flag pattern. Null is passed through to listeners unchanged.
        /// </summary>
        public bool? ExtendedGetSystemInformation_MOI
        {
            get
            {
                return m_ExtendedGetSystemInformation_MOI;
            }
            set
            {
                m_ExtendedGetSystemInformation_MOI = value;
                OnPropertyChanged("ExtendedGetSystemInformation_MOI");
            }
        }

        /// <summary>
        /// Same pattern as the other extended flags. The name string must match the property name
        /// exactly.
        /// </summary>
        public bool? ExtendedGetSystemInformation_VICC
        {
            get
            {
                return m_ExtendedGetSystemInformation_VICC;
            }
            set
            {
                m_ExtendedGetSystemInformation_VICC = value;
                OnPropertyChanged("ExtendedGetSystemInformation_VICC");
            }
        }

        /// <summary>
        /// Same nullable flag pattern, stored on its own.
        /// </summary>
        public bool? ExtendedGetSystemInformation_CSIInfo
        {
            get
            {
                return m_ExtendedGetSystemInformation_CSIInfo;
            }
            set
            {
                m_ExtendedGetSystemInformation_CSIInfo = value;
                OnPropertyChanged("ExtendedGetSystemInformation_CSIInfo");
            }
        }

        /// <summary>
        /// Last flag of the extended group. It follows the same store-then-announce rule and has no
        /// validation.
        /// </summary>
        public bool? ExtendedGetSystemInformation_InfoFlag
        {
            get
            {
                return m_ExtendedGetSystemInformation_InfoFlag;
            }
            set
            {
                m_ExtendedGetSystemInformation_InfoFlag = value;
                OnPropertyChanged("ExtendedGetSystemInformation_InfoFlag");
            }
        }
        /// <summary>
        /// Text value stored unparsed. Setting it does not update SelUIDtxt or any other
        /// UID-related property.
        /// </summary>
        public string Plutus_UID
        {
            get
            {
                return m_Plutus_UID;
            }
            set
            {
                m_Plutus_UID = value;
                OnPropertyChanged("Plutus_UID");
            }
        }
        /// <summary>
        /// Announces through Notify rather than OnPropertyChanged. Its backing field is
        /// m_VerifySignatureColor, which has no Plutus_ prefix, so search for that name when
        /// tracing where the colour is stored.
        /// </summary>
        public SolidColorBrush Plutus_VerifySignatureColor
        {
            get { return m_VerifySignatureColor; }
            set
            {
                m_VerifySignatureColor = value;
                Notify("Plutus_VerifySignatureColor");
            }
        }

        /// <summary>
        /// Text form of a random-number result. It announces changes, unlike the byte-array
        /// property below it.
        /// </summary>
        public string Plutus_GetRandomNumber
        {
            get
            {
                return m_Plutus_GetRandomNumber;
            }
            set
            {
                m_Plutus_GetRandomNumber = value;
                OnPropertyChanged("Plutus_GetRandomNumber");
            }
        }
        /// <summary>
        /// The setter stores the array reference without copying it and raises no change
        /// notification. Any binding on this property therefore keeps its old value until something
        /// else refreshes it, and later changes to the array's contents show up through the getter
        /// without any event.
        /// </summary>
        public byte[] Plutus_GetRandomNumberBytArr
        {
            get
            {
                return m_Plutus_GetRandomNumberBytArr;
            }
            set
            {
                m_Plutus_GetRandomNumberBytArr = value;
            }
        }
        /// <summary>
        /// Assigning a new collection raises Notify for this property. Adding or removing items in
        /// the current collection raises the collection's own CollectionChanged event instead and
        /// does not go through this setter.
        /// </summary>
        public ObservableCollection<PlutusCardPassword> ICODEPlutusPasswd
        {
            get { return m_Plutus_Passwd; }
            set
            {
                m_Plutus_Passwd = value;
                Notify("ICODEPlutusPasswd");
            }
        }
        /// <summary>
        /// Same rule as the password list: only replacing the whole collection passes through this
        /// setter, while changes to its items are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> PointerAddrList
        {
            get { return m_pointerAddrList; }
            set
            {
                m_pointerAddrList = value;
                Notify("PointerAddrList");
            }
        }

        /// <summary>
        /// The notified name uses a lower-case "passwd", exactly as the property is spelled. If
        /// only one of the two is renamed, bindings to the selection stop refreshing.
        /// </summary>
        public PlutusCardPassword SelectedICODEPlutuspasswd
        {
            get { return m_SelectedICODEPlutusPasswd; }
            set
            {
                m_SelectedICODEPlutusPasswd = value;
                Notify("SelectedICODEPlutuspasswd");
            }
        }

        /// <summary>
        /// Status text announced through Notify. Nothing here changes SelStatustxtcolor, so any
        /// code that sets the text must set the colour separately.
        /// </summary>
        public string SelStatustxt
        {
            get { return m_SelStatustxt; }
            set
            {
                m_SelStatustxt = value;
                Notify("SelStatustxt");
            }
        }

        /// <summary>
        /// Brush paired with SelStatustxt. The reference is stored as given, and null is accepted.
        /// </summary>
        public SolidColorBrush SelStatustxtcolor
        {
            get { return m_SelStatustxtcolor; }
            set
            {
                m_SelStatustxtcolor = value;
                Notify("SelStatustxtcolor");
            }
        }

        /// <summary>
        /// Text stored as given. It is not derived from Plutus_UID and does not update that
        /// property.
        /// </summary>
        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");

            }
        }

        /// <summary>
        /// Plain bool, not nullable, so a bound checkbox can only be true or false here.
        /// </summary>
        public bool PwdChkAFI
        {
            get
            { return m_PwdChkAFI; }
            set
            {
                m_PwdChkAFI = value;
                Notify("PwdChkAFI");
            }
        }

        /// <summary>
        /// Same two-state pattern as PwdChkAFI. Each flag is stored independently of the other.
        /// </summary>
        public bool PwdChkEAS
        {
            get
            { return m_PwdChkEAS; }
            set
            {
                m_PwdChkEAS = value;
                Notify("PwdChkEAS");
            }
        }

        /// <summary>
        /// Text value with no format or range check on set.
        /// </summary>
        public string SelProtectpageptr
        {
            get { return m_selProtectpageptr; }
            set
            {
                m_selProtectpageptr = value;
                Notify("SelProtectpageptr");
            }
        }

        /// <summary>
        /// Starts four independent two-state checkbox flags. Setting one does not clear or change
        /// the others.
        /// </summary>
        public bool ChkWL_checked
        {
            get { return m_chkWL_checked; }
            set
            {
                m_chkWL_checked = value;
                Notify("ChkWL_checked");

            }
        }

        /// <summary>
        /// Same pattern as ChkWL_checked.
        /// </summary>
        public bool ChkRL_checked
        {
            get { return m_chkRL_checked; }
            set
            {
                m_chkRL_checked = value;
                Notify("ChkRL_checked");

            }
        }

        /// <summary>
        /// Same pattern as ChkWL_checked.
        /// </summary>
        public bool ChkWH_checked
        {
            get { return m_chkWH_checked; }
            set
            {
                m_chkWH_checked = value;
                Notify("ChkWH_checked");

            }
        }

        /// <summary>
        /// Last of the four checkbox flags, following the same pattern.
        /// </summary>
        public bool ChkRH_checked
        {
            get { return m_chkRH_checked; }
            set
            {
                m_chkRH_checked = value;
                Notify("ChkRH_checked");

            }
        }

        /// <summary>
        /// Normally set through SetSigVerifyStatus, which only ever uses Visible or Collapsed. A
        /// direct assignment can also store Hidden, which still reserves layout space.
        /// </summary>
        public Visibility SigStatusVis
        {
            get
            { return m_SigStatusVis; }
            set
            {
                m_SigStatusVis = value;
                Notify("SigStatusVis");
            }
        }

        /// <summary>
        /// Turns a pass/fail result into visibility. For example, true gives Visible and false
        /// gives Collapsed, so on failure the status element is removed from layout instead of
        /// leaving an empty gap. The assignment goes through SigStatusVis, so listeners are
        /// notified either way.
        /// </summary>
        private void SetSigVerifyStatus(bool status)
        {
            if (status)
                SigStatusVis = Visibility.Visible;
            else
                SigStatusVis = Visibility.Collapsed;
        }


        /// <summary>
        /// Stores the array reference as given. Null is a valid value here, because Clear uses null
        /// to mean "no signature".
        /// </summary>
        public byte[] Signature
        {
            get
            { return m_Signature; }
            set
            {
                m_Signature = value;
                Notify("Signature");
            }
        }

        /// <summary>
        /// Resets both signature-related values in one call. Each assignment goes through its
        /// property setter, so each raises its own notification, and the order of the two steps
        /// does not matter.
        /// </summary>
        private void Clear()
        {
            // Uses an empty string rather than null, so code reading this value after a reset gets
            // an empty string back.
            ReadSignatureData = string.Empty;
            Signature = null;
        }

        /// <summary>
        /// Brush stored and announced through OnPropertyChanged. Nothing here keeps it in step with
        /// Plutus_CmdSuccessText, so both must be set by the caller.
        /// </summary>
        public SolidColorBrush Plutus_CmdSuccessColor
        {
            get
            {
                return m_CmdSuccessColor;
            }
            set
            {
                m_CmdSuccessColor = value;
                OnPropertyChanged("Plutus_CmdSuccessColor");
            }
        }

        /// <summary>
        /// Result text for a command. Like the colour above, it is stored as given with no link to
        /// other properties.
        /// </summary>
        public string Plutus_CmdSuccessText
        {
            get
            {
                return m_Plutus_CmdSuccessText;
            }
            set
            {
                m_Plutus_CmdSuccessText = value;
                OnPropertyChanged("Plutus_CmdSuccessText");
            }
        }

        /// <summary>
        /// Text value stored as given. It is separate from the byte-array Signature property and is
        /// not updated when Signature changes.
        /// </summary>
        public string UIDSignature
        {
            get { return m_UIDSignature; }
            set
            {
                m_UIDSignature = value;
                OnPropertyChanged("UIDSignature");
            }
        }
        #endregion

        #region SecuritySettings
        /// <summary>
        /// Starts the security-settings region. This header text is stored and announced with no
        /// check against any list of allowed values.
        /// </summary>
        public string SelectedConfigHeader
        {
            get
            {
                return m_SelectedConfigHeader;
            }
            set
            {
                m_SelectedConfigHeader = value;
                OnPropertyChanged("SelectedConfigHeader");
            }
        }

        /// <summary>
        /// Text value with no format or length check on set.
        /// </summary>
        public string TxtCustID
        {
            get
            {
                return m_TxtCustID;
            }
            set
            {
                m_TxtCustID = value;
                OnPropertyChanged("TxtCustID");
            }
        }

        /// <summary>
        /// Header text stored as given, like the other Selected*Header properties.
        /// </summary>
        public string SelectedGlobalCryptoHeader
        {
            get
            {
                return m_SelectedGlobalCryptoHeader;
            }
            set
            {
                m_SelectedGlobalCryptoHeader = value;
                OnPropertyChanged("SelectedGlobalCryptoHeader");
            }
        }

        /// <summary>
        /// Same pattern as SelectedGlobalCryptoHeader.
        /// </summary>
        public string SelectedCryptoConfigHeader
        {
            get
            {
                return m_SelectedCryptoConfigHeader;
            }
            set
            {
                m_SelectedCryptoConfigHeader = value;
                OnPropertyChanged("SelectedCryptoConfigHeader");
            }
        }

        /// <summary>
        /// Two-state flag. Setting it does not enable or disable any other property here.
        /// </summary>
        public bool SecurityCounterEnable
        {
            get
            {
                return m_SecurityCounterEnable;
            }
            set
            {
                m_SecurityCounterEnable = value;
                OnPropertyChanged("SecurityCounterEnable");
            }
        }

        /// <summary>
        /// The only setter in this file that can refuse a value. Text is parsed as hex into a
        /// 16-bit value: when bit 15 is clear the text is stored as is, and when it is set the
        /// value must lie between 0x8000 and 0xFFFF. A refused value leaves the old text in place
        /// and raises no notification.
        /// </summary>
        public string AuthLimitVal
        {
            get
            {
                return m_AuthLimitVal;
            }
            set
            {
                // The raw text, not the parsed number, is what gets stored. The getter therefore
                // returns the user's original formatting, such as "8001" rather than a normalised
                // form.
                ushort authLimit = HexStringConverter.StringToUShort(value, MaskType.Hex);
                // Masks bit 15. For example, "8001" parses to 0x8001, whose top bit is set, so it
                // goes to the range check, while "0010" parses to 0x0010, whose top bit is clear,
                // so it goes to the else branch.
                if ((authLimit & 0x8000) == 0x8000)
                {
                    // Both bounds are compared on the parsed ushort. Continuing the example,
                    // 0x8001 falls between 0x8000 and 0xFFFF, so "8001" is stored and announced.
                    if (authLimit >= 0x8000 && authLimit <= 0xFFFF)
                    {
                        m_AuthLimitVal = value;
                        OnPropertyChanged("AuthLimitVal");
                    }
                    else
                    {
                        // Shows a modal warning and returns without storing, so the previous value
                        // and the field stay unchanged.
                        MessageBox.Show("Authentication limit value ranges from 0x8000 to 0xFFFF", "DNA Edit Configurations", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    // Values without bit 15, such as 0x0010, are accepted with no further range
                    // check.
                    m_AuthLimitVal = value;
                    OnPropertyChanged("AuthLimitVal");
                }
            }
        }

        /// <summary>
        /// Unlike AuthLimitVal, this setter stores any text with no parsing or range check.
        /// </summary>
        public string AuthSecurityCount
        {
            get
            {
                return m_AuthSecurityCount;
            }
            set
            {
                m_AuthSecurityCount = value;
                OnPropertyChanged("AuthSecurityCount");
            }
        }

        /// <summary>
        /// Starts four parallel headers whose suffix 0 to 3 matches TxtKey0 to TxtKey3 and
        /// SelectedKeyPrivilege0 to SelectedKeyPrivilege3. Each is stored on its own, and setting
        /// one does not change another.
        /// </summary>
        public string SelectedKeyHeader0
        {
            get
            {
                return m_SelectedKeyHeader0;
            }
            set
            {
                m_SelectedKeyHeader0 = value;
                OnPropertyChanged("SelectedKeyHeader0");
            }
        }

        /// <summary>
        /// Same pattern as SelectedKeyHeader0.
        /// </summary>
        public string SelectedKeyHeader1
        {
            get
            {
                return m_SelectedKeyHeader1;
            }
            set
            {
                m_SelectedKeyHeader1 = value;
                OnPropertyChanged("SelectedKeyHeader1");
            }
        }

        /// <summary>
        /// Same pattern as SelectedKeyHeader0.
        /// </summary>
        public string SelectedKeyHeader2
        {
            get
            {
                return m_SelectedKeyHeader2;
            }
            set
            {
                m_SelectedKeyHeader2 = value;
                OnPropertyChanged("SelectedKeyHeader2");
            }
        }

        /// <summary>
        /// Last of the four key headers, same pattern.
        /// </summary>
        public string SelectedKeyHeader3
        {
            get
            {
                return m_SelectedKeyHeader3;
            }
            set
            {
                m_SelectedKeyHeader3 = value;
                OnPropertyChanged("SelectedKeyHeader3");
            }
        }

        /// <summary>
        /// Privilege text for slot 0. It is stored as given and is not built from or synced with
        /// the KeyPriv0_* flags.
        /// </summary>
        public string SelectedKeyPrivilege0
        {
            get
            {
                return m_SelectedKeyPrivilege0;
            }
            set
            {
                m_SelectedKeyPrivilege0 = value;
                OnPropertyChanged("SelectedKeyPrivilege0");
            }
        }

        /// <summary>
        /// Same pattern as SelectedKeyPrivilege0.
        /// </summary>
        public string SelectedKeyPrivilege1
        {
            get
            {
                return m_SelectedKeyPrivilege1;
            }
            set
            {
                m_SelectedKeyPrivilege1 = value;
                OnPropertyChanged("SelectedKeyPrivilege1");
            }
        }

        /// <summary>
        /// Same pattern as SelectedKeyPrivilege0.
        /// </summary>
        public string SelectedKeyPrivilege2
        {
            get
            {
                return m_SelectedKeyPrivilege2;
            }
            set
            {
                m_SelectedKeyPrivilege2 = value;
                OnPropertyChanged("SelectedKeyPrivilege2");
            }
        }

        /// <summary>
        /// Last privilege text, same pattern.
        /// </summary>
        public string SelectedKeyPrivilege3
        {
            get
            {
                return m_SelectedKeyPrivilege3;
            }
            set
            {
                m_SelectedKeyPrivilege3 = value;
                OnPropertyChanged("SelectedKeyPrivilege3");
            }
        }

        /// <summary>
        /// Key text for slot 0. It is stored as entered with no length or hex check on set.
        /// </summary>
        public string TxtKey0
        {
            get
            {
                return m_TxtKey0;
            }
            set
            {
                m_TxtKey0 = value;
                OnPropertyChanged("TxtKey0");
            }
        }

        /// <summary>
        /// Same pattern as TxtKey0.
        /// </summary>
        public string TxtKey1
        {
            get
            {
                return m_TxtKey1;
            }
            set
            {
                m_TxtKey1 = value;
                OnPropertyChanged("TxtKey1");
            }
        }

        /// <summary>
        /// Same pattern as TxtKey0.
        /// </summary>
        public string TxtKey2
        {
            get
            {
                return m_TxtKey2;
            }
            set
            {
                m_TxtKey2 = value;
                OnPropertyChanged("TxtKey2");
            }
        }

        /// <summary>
        /// Last key text, same pattern as TxtKey0.
        /// </summary>
        public string TxtKey3
        {
            get
            {
                return m_TxtKey3;
            }
            set
            {
                m_TxtKey3 = value;
                OnPropertyChanged("TxtKey3");
            }
        }

        /// <summary>
        /// Starts a grid of 32 flags: four groups, KeyPriv0 to KeyPriv3, each with eight flags
        /// numbered _0 to _7. Every flag is stored and announced on its own, so setting one never
        /// changes a sibling or the matching SelectedKeyPrivilege text.
        /// </summary>
        public bool KeyPriv0_0
        {
            get { return m_KeyPriv0_0; }
            set
            {
                m_KeyPriv0_0 = value;
                OnPropertyChanged("KeyPriv0_0");
            }
        }

        public bool KeyPriv0_1
        {
            get { return m_KeyPriv0_1; }
            set
            {
                m_KeyPriv0_1 = value;
                OnPropertyChanged("KeyPriv0_1");
            }
        }

        public bool KeyPriv0_2
        {
            get { return m_KeyPriv0_2; }
            set
            {
                m_KeyPriv0_2 = value;
                OnPropertyChanged("KeyPriv0_2");
            }
        }

        public bool KeyPriv0_3
        {
            get { return m_KeyPriv0_3; }
            set
            {
                m_KeyPriv0_3 = value;
                OnPropertyChanged("KeyPriv0_3");
            }
        }

        public bool KeyPriv0_4
        {
            get { return m_KeyPriv0_4; }
            set
            {
                m_KeyPriv0_4 = value;
                OnPropertyChanged("KeyPriv0_4");
            }
        }

        public bool KeyPriv0_5
        {
            get { return m_KeyPriv0_5; }
            set
            {
                m_KeyPriv0_5 = value;
                OnPropertyChanged("KeyPriv0_5");
            }
        }

        public bool KeyPriv0_6
        {
            get { return m_KeyPriv0_6; }
            set
            {
                m_KeyPriv0_6 = value;
                OnPropertyChanged("KeyPriv0_6");
            }
        }

        public bool KeyPriv0_7
        {
            get { return m_KeyPriv0_7; }
            set
            {
                m_KeyPriv0_7 = value;
                OnPropertyChanged("KeyPriv0_7");
            }
        }

        /// <summary>
        /// Second group of eight privilege flags, with the same independent store-and-announce
        /// pattern.
        /// </summary>
        public bool KeyPriv1_0
        {
            get { return m_KeyPriv1_0; }
            set
            {
                m_KeyPriv1_0 = value;
                OnPropertyChanged("KeyPriv1_0");
            }
        }

        public bool KeyPriv1_1
        {
            get { return m_KeyPriv1_1; }
            set
            {
                m_KeyPriv1_1 = value;
                OnPropertyChanged("KeyPriv1_1");
            }
        }

        public bool KeyPriv1_2
        {
            get { return m_KeyPriv1_2; }
            set
            {
                m_KeyPriv1_2 = value;
                OnPropertyChanged("KeyPriv1_2");
            }
        }

        public bool KeyPriv1_3
        {
            get { return m_KeyPriv1_3; }
            set
            {
                m_KeyPriv1_3 = value;
                OnPropertyChanged("KeyPriv1_3");
            }
        }

        public bool KeyPriv1_4
        {
            get { return m_KeyPriv1_4; }
            set
            {
                m_KeyPriv1_4 = value;
                OnPropertyChanged("KeyPriv1_4");
            }
        }

        public bool KeyPriv1_5
        {
            get { return m_KeyPriv1_5; }
            set
            {
                m_KeyPriv1_5 = value;
                OnPropertyChanged("KeyPriv1_5");
            }
        }

        public bool KeyPriv1_6
        {
            get { return m_KeyPriv1_6; }
            set
            {
                m_KeyPriv1_6 = value;
                OnPropertyChanged("KeyPriv1_6");
            }
        }

        public bool KeyPriv1_7
        {
            get { return m_KeyPriv1_7; }
            set
            {
                m_KeyPriv1_7 = value;
                OnPropertyChanged("KeyPriv1_7");
            }
        }

        /// <summary>
        /// Third group of eight privilege flags, same pattern.
        /// </summary>
        public bool KeyPriv2_0
        {
            get { return m_KeyPriv2_0; }
            set
            {
                m_KeyPriv2_0 = value;
                OnPropertyChanged("KeyPriv2_0");
            }
        }

        public bool KeyPriv2_1
        {
            get { return m_KeyPriv2_1; }
            set
            {
                m_KeyPriv2_1 = value;
                OnPropertyChanged("KeyPriv2_1");
            }
        }

        public bool KeyPriv2_2
        {
            get { return m_KeyPriv2_2; }
            set
            {
                m_KeyPriv2_2 = value;
                OnPropertyChanged("KeyPriv2_2");
            }
        }

        public bool KeyPriv2_3
        {
            get { return m_KeyPriv2_3; }
            set
            {
                m_KeyPriv2_3 = value;
                OnPropertyChanged("KeyPriv2_3");
            }
        }

        public bool KeyPriv2_4
        {
            get { return m_KeyPriv2_4; }
            set
            {
                m_KeyPriv2_4 = value;
                OnPropertyChanged("KeyPriv2_4");
            }
        }

        public bool KeyPriv2_5
        {
            get { return m_KeyPriv2_5; }
            set
            {
                m_KeyPriv2_5 = value;
                OnPropertyChanged("KeyPriv2_5");
            }
        }

        public bool KeyPriv2_6
        {
            get { return m_KeyPriv2_6; }
            set
            {
                m_KeyPriv2_6 = value;
                OnPropertyChanged("KeyPriv2_6");
            }
        }

        public bool KeyPriv2_7
        {
            get { return m_KeyPriv2_7; }
            set
            {
                m_KeyPriv2_7 = value;
                OnPropertyChanged("KeyPriv2_7");
            }
        }

        /// <summary>
        /// Fourth and last group of eight privilege flags, same pattern.
        /// </summary>
        public bool KeyPriv3_0
        {
            get { return m_KeyPriv3_0; }
            set
            {
                m_KeyPriv3_0 = value;
                OnPropertyChanged("KeyPriv3_0");
            }
        }

        public bool KeyPriv3_1
        {
            get { return m_KeyPriv3_1; }
            set
            {
                m_KeyPriv3_1 = value;
                OnPropertyChanged("KeyPriv3_1");
            }
        }

        public bool KeyPriv3_2
        {
            get { return m_KeyPriv3_2; }
            set
            {
                m_KeyPriv3_2 = value;
                OnPropertyChanged("KeyPriv3_2");
            }
        }

        public bool KeyPriv3_3
        {
            get { return m_KeyPriv3_3; }
            set
            {
                m_KeyPriv3_3 = value;
                OnPropertyChanged("KeyPriv3_3");
            }
        }

        public bool KeyPriv3_4
        {
            get { return m_KeyPriv3_4; }
            set
            {
                m_KeyPriv3_4 = value;
                OnPropertyChanged("KeyPriv3_4");
            }
        }

        public bool KeyPriv3_5
        {
            get { return m_KeyPriv3_5; }
            set
            {
                m_KeyPriv3_5 = value;
                OnPropertyChanged("KeyPriv3_5");
            }
        }

        public bool KeyPriv3_6
        {
            get { return m_KeyPriv3_6; }
            set
            {
                m_KeyPriv3_6 = value;
                OnPropertyChanged("KeyPriv3_6");
            }
        }

        public bool KeyPriv3_7
        {
            get { return m_KeyPriv3_7; }
            set
            {
                m_KeyPriv3_7 = value;
                OnPropertyChanged("KeyPriv3_7");
            }
        }

        /// <summary>
        /// Starts four independent area flags, ReadArea_L, ReadArea_H, WriteArea_L and WriteArea_H.
        /// Setting one does not change the others or the NFC_ flags below.
        /// </summary>
        public bool ReadArea_L
        {
            get { return m_ReadArea_L; }
            set
            {
                m_ReadArea_L = value;
                OnPropertyChanged("ReadArea_L");
            }
        }

        public bool ReadArea_H
        {
            get { return m_ReadArea_H; }
            set
            {
                m_ReadArea_H = value;
                OnPropertyChanged("ReadArea_H");
            }
        }

        public bool WriteArea_L
        {
            get { return m_WriteArea_L; }
            set
            {
                m_WriteArea_L = value;
                OnPropertyChanged("WriteArea_L");
            }
        }

        public bool WriteArea_H
        {
            get { return m_WriteArea_H; }
            set
            {
                m_WriteArea_H = value;
                OnPropertyChanged("WriteArea_H");
            }
        }

        /// <summary>
        /// The NFC_ area flags are kept apart from the four flags above. Changing ReadArea_L, for
        /// example, does not change NFC_ReadArea_L.
        /// </summary>
        public bool NFC_ReadArea_L
        {
            get { return m_NFC_ReadArea_L; }
            set
            {
                m_NFC_ReadArea_L = value;
                OnPropertyChanged("NFC_ReadArea_L");
            }
        }

        public bool NFC_ReadArea_H
        {
            get { return m_NFC_ReadArea_H; }
            set
            {
                m_NFC_ReadArea_H = value;
                OnPropertyChanged("NFC_ReadArea_H");
            }
        }

        public bool NFC_WriteArea_L
        {
            get { return m_NFC_WriteArea_L; }
            set
            {
                m_NFC_WriteArea_L = value;
                OnPropertyChanged("NFC_WriteArea_L");
            }
        }

        public bool NFC_WriteArea_H
        {
            get { return m_NFC_WriteArea_H; }
            set
            {
                m_NFC_WriteArea_H = value;
                OnPropertyChanged("NFC_WriteArea_H");
            }
        }

        /// <summary>
        /// Text stored as given. It is not computed from the KeyPriv flags when they change.
        /// </summary>
        public string TxtCompilePrivKey0
        {
            get
            {
                return m_TxtCompilePrivKey0;
            }
            set
            {
                m_TxtCompilePrivKey0 = value;
                OnPropertyChanged("TxtCompilePrivKey0");
            }
        }

        /// <summary>
        /// Same pattern as TxtCompilePrivKey0.
        /// </summary>
        public string TxtCompilePrivKey1
        {
            get
            {
                return m_TxtCompilePrivKey1;
            }
            set
            {
                m_TxtCompilePrivKey1 = value;
                OnPropertyChanged("TxtCompilePrivKey1");
            }
        }

        /// <summary>
        /// Same pattern as TxtCompilePrivKey0.
        /// </summary>
        public string TxtCompilePrivKey2
        {
            get
            {
                return m_TxtCompilePrivKey2;
            }
            set
            {
                m_TxtCompilePrivKey2 = value;
                OnPropertyChanged("TxtCompilePrivKey2");
            }
        }

        /// <summary>
        /// Same pattern as TxtCompilePrivKey0.
        /// </summary>
        public string TxtCompilePrivKey3
        {
            get
            {
                return m_TxtCompilePrivKey3;
            }
            set
            {
                m_TxtCompilePrivKey3 = value;
                OnPropertyChanged("TxtCompilePrivKey3");
            }
        }

        /// <summary>
        /// Text stored as entered, with no parsing or range check on set.
        /// </summary>
        public string AFI
        {
            get
            {
                return m_AFI;
            }
            set
            {
                m_AFI = value;
                OnPropertyChanged("AFI");
            }
        }

        /// <summary>
        /// Same unvalidated text pattern as AFI.
        /// </summary>
        public string DSFID
        {
            get
            {
                return m_DSFID;
            }
            set
            {
                m_DSFID = value;
                OnPropertyChanged("DSFID");
            }
        }

        /// <summary>
        /// Same unvalidated text pattern as AFI.
        /// </summary>
        public string EASID
        {
            get
            {
                return m_EASID;
            }
            set
            {
                m_EASID = value;
                OnPropertyChanged("EASID");
            }
        }

        /// <summary>
        /// Starts a set of text fields, TxtPlainRead to TxtPlainRestrictedWrite. Each is stored and
        /// announced on its own, with no parsing.
        /// </summary>
        public string TxtPlainRead
        {
            get
            {
                return m_TxtPlainRead;
            }
            set
            {
                m_TxtPlainRead = value;
                OnPropertyChanged("TxtPlainRead");
            }
        }

        public string TxtPlainWrite
        {
            get
            {
                return m_TxtPlainWrite;
            }
            set
            {
                m_TxtPlainWrite = value;
                OnPropertyChanged("TxtPlainWrite");
            }
        }

        public string TxtPlainPrivacy
        {
            get
            {
                return m_TxtPlainPrivacy;
            }
            set
            {
                m_TxtPlainPrivacy = value;
                OnPropertyChanged("TxtPlainPrivacy");
            }
        }

        public string TxtPlainDestroy
        {
            get
            {
                return m_TxtPlainDestroy;
            }
            set
            {
                m_TxtPlainDestroy = value;
                OnPropertyChanged("TxtPlainDestroy");
            }
        }

        public string TxtPlainEAS
        {
            get
            {
                return m_TxtPlainEAS;
            }
            set
            {
                m_TxtPlainEAS = value;
                OnPropertyChanged("TxtPlainEAS");
            }
        }

        /// <summary>
        /// Same pattern as the other TxtPlain fields.
        /// </summary>
        public string TxtPlainRestrictedRead
        {
            get
            {
                return m_TxtPlainRestrictedRead;
            }
            set
            {
                m_TxtPlainRestrictedRead = value;
                OnPropertyChanged("TxtPlainRestrictedRead");
            }
        }

        public string TxtPlainRestrictedWrite
        {
            get
            {
                return m_TxtPlainRestrictedWrite;
            }
            set
            {
                m_TxtPlainRestrictedWrite = value;
                OnPropertyChanged("TxtPlainRestrictedWrite");
            }
        }

        /// <summary>
        /// Starts the I2C text fields. They follow the same pattern as the TxtPlain fields and are
        /// kept separate from them.
        /// </summary>
        public string TxtI2CRead
        {
            get
            {
                return m_TxtI2CRead;
            }
            set
            {
                m_TxtI2CRead = value;
                OnPropertyChanged("TxtI2CRead");
            }
        }

        public string TxtI2CWrite
        {
            get
            {
                return m_TxtI2CWrite;
            }
            set
            {
                m_TxtI2CWrite = value;
                OnPropertyChanged("TxtI2CWrite");
            }
        }

        public string TxtI2CRestrictedRead
        {
            get
            {
                return m_TxtI2CRestrictedRead;
            }
            set
            {
                m_TxtI2CRestrictedRead = value;
                OnPropertyChanged("TxtI2CRestrictedRead");
            }
        }

        public string TxtI2CRestrictedWrite
        {
            get
            {
                return m_TxtI2CRestrictedWrite;
            }
            set
            {
                m_TxtI2CRestrictedWrite = value;
                OnPropertyChanged("TxtI2CRestrictedWrite");
            }
        }

        /// <summary>
        /// Header text stored as given, like the other Selected*Header properties.
        /// </summary>
        public string SelectedI2CKeyHeader
        {
            get
            {
                return m_SelectedI2CKeyHeader;
            }
            set
            {
                m_SelectedI2CKeyHeader = value;
                OnPropertyChanged("SelectedI2CKeyHeader");
            }
        }

        /// <summary>
        /// Stored without parsing or a range check, unlike AuthLimitVal, so any string is accepted
        /// and announced.
        /// </summary>
        public string TxtI2CAuthLimitVal
        {
            get
            {
                return m_TxtI2CAuthLimitVal;
            }
            set
            {
                m_TxtI2CAuthLimitVal = value;
                OnPropertyChanged("TxtI2CAuthLimitVal");
            }
        }

        /// <summary>
        /// Text stored as given. It is separate from TxtNFCPPC and TxtNFCPP.
        /// </summary>
        public string TxtPPC
        {
            get
            {
                return m_TxtPPC;
            }
            set
            {
                m_TxtPPC = value;
                OnPropertyChanged("TxtPPC");
            }
        }

        /// <summary>
        /// Same unvalidated text pattern as TxtPPC.
        /// </summary>
        public string TxtNFCPPC
        {
            get
            {
                return m_TxtNFCPPC;
            }
            set
            {
                m_TxtNFCPPC = value;
                OnPropertyChanged("TxtNFCPPC");
            }
        }
        /// <summary>
        /// Same unvalidated text pattern as TxtPPC.
        /// </summary>
        public string TxtNFCPP
        {
            get
            {
                return m_TxtNFCPP;
            }
            set
            {
                m_TxtNFCPP = value;
                OnPropertyChanged("TxtNFCPP");
            }
        }

        /// <summary>
        /// Text stored as given, with no address or range check on set.
        /// </summary>
        public string TxtRestrictedAreaPtr
        {
            get
            {
                return m_TxtRestrictedAreaPtr;
            }
            set
            {
                m_TxtRestrictedAreaPtr = value;
                OnPropertyChanged("TxtRestrictedAreaPtr");
            }
        }

        /// <summary>
        /// Starts the two-state enable flags for config access. Read and write are separate flags,
        /// so enabling read does not enable write.
        /// </summary>
        public bool EnableNFCConfigRead
        {
            get { return m_EnableNFCConfigRead; }
            set
            {
                m_EnableNFCConfigRead = value;
                OnPropertyChanged("EnableNFCConfigRead");
            }
        }

        public bool EnableNFCConfigWrite
        {
            get { return m_EnableNFCConfigWrite; }
            set
            {
                m_EnableNFCConfigWrite = value;
                OnPropertyChanged("EnableNFCConfigWrite");
            }
        }

        /// <summary>
        /// Text stored as entered. It is not kept in step with the EnableNFCSRAM flags.
        /// </summary>
        public string TxtSRAMConfig
        {
            get
            {
                return m_TxtSRAMConfig;
            }
            set
            {
                m_TxtSRAMConfig = value;
                OnPropertyChanged("TxtSRAMConfig");
            }
        }

        /// <summary>
        /// Same pattern as the config enable flags, covering SRAM read.
        /// </summary>
        public bool EnableNFCSRAMRead
        {
            get { return m_EnableNFCSRAMRead; }
            set
            {
                m_EnableNFCSRAMRead = value;
                OnPropertyChanged("EnableNFCSRAMRead");
            }
        }

        /// <summary>
        /// Same pattern as EnableNFCSRAMRead, covering SRAM write.
        /// </summary>
        public bool EnableNFCSRAMWrite
        {
            get { return m_EnableNFCSRAMWrite; }
            set
            {
                m_EnableNFCSRAMWrite = value;
                OnPropertyChanged("EnableNFCSRAMWrite");
            }
        }

        /// <summary>
        /// I2C counterpart of the NFC config flags. It is stored separately from them.
        /// </summary>
        public bool EnableI2CConfigRead
        {
            get { return m_EnableI2CConfigRead; }
            set
            {
                m_EnableI2CConfigRead = value;
                OnPropertyChanged("EnableI2CConfigRead");
            }
        }

        /// <summary>
        /// Same pattern as EnableI2CConfigRead.
        /// </summary>
        public bool EnableI2CConfigWrite
        {
            get { return m_EnableI2CConfigWrite; }
            set
            {
                m_EnableI2CConfigWrite = value;
                OnPropertyChanged("EnableI2CConfigWrite");
            }
        }

        /// <summary>
        /// Starts eight independent section flags, NFC0Section0 to NFC0Section7. Each is stored and
        /// announced on its own.
        /// </summary>
        public bool NFC0Section0
        {
            get { return m_NFC0Section0; }
            set
            {
                m_NFC0Section0 = value;
                OnPropertyChanged("NFC0Section0");
            }
        }

        public bool NFC0Section1
        {
            get { return m_NFC0Section1; }
            set
            {
                m_NFC0Section1 = value;
                OnPropertyChanged("NFC0Section1");
            }
        }

        public bool NFC0Section2
        {
            get { return m_NFC0Section2; }
            set
            {
                m_NFC0Section2 = value;
                OnPropertyChanged("NFC0Section2");
            }
        }

        public bool NFC0Section3
        {
            get { return m_NFC0Section3; }
            set
            {
                m_NFC0Section3 = value;
                OnPropertyChanged("NFC0Section3");
            }
        }

        public bool NFC0Section4
        {
            get { return m_NFC0Section4; }
            set
            {
                m_NFC0Section4 = value;
                OnPropertyChanged("NFC0Section4");
            }
        }

        public bool NFC0Section5
        {
            get { return m_NFC0Section5; }
            set
            {
                m_NFC0Section5 = value;
                OnPropertyChanged("NFC0Section5");
            }
        }

        public bool NFC0Section6
        {
            get { return m_NFC0Section6; }
            set
            {
                m_NFC0Section6 = value;
                OnPropertyChanged("NFC0Section6");
            }
        }

        public bool NFC0Section7
        {
            get { return m_NFC0Section7; }
            set
            {
                m_NFC0Section7 = value;
                OnPropertyChanged("NFC0Section7");
            }
        }

        /// <summary>
        /// Starts the NFC1 section flags. There are four of them, numbered 0 to 3, compared with
        /// eight for NFC0.
        /// </summary>
        public bool NFC1Section0
        {
            get { return m_NFC1Section0; }
            set
            {
                m_NFC1Section0 = value;
                OnPropertyChanged("NFC1Section0");
            }
        }

        public bool NFC1Section1
        {
            get { return m_NFC1Section1; }
            set
            {
                m_NFC1Section1 = value;
                OnPropertyChanged("NFC1Section1");
            }
        }

        public bool NFC1Section2
        {
            get { return m_NFC1Section2; }
            set
            {
                m_NFC1Section2 = value;
                OnPropertyChanged("NFC1Section2");
            }
        }

        /// <summary>
        /// Last NFC1 section flag, following the same independent pattern.
        /// </summary>
        public bool NFC1Section3
        {
            get { return m_NFC1Section3; }
            set
            {
                m_NFC1Section3 = value;
                OnPropertyChanged("NFC1Section3");
            }
        }
        #endregion
    }
}
