/*
 * Holds the choices for which NFC and I2C memory sections are to be protected, four free-text lock
 * values, and a large set of commands for a view to bind to. Each value property stores into its
 * backing field and then raises a change notification under its own name, so bound controls
 * refresh after every assignment. Each command is created lazily the first time its property is
 * read. It is a RelayCommand that pairs one named execute handler with the shared
 * CanExecuteCommand predicate, and it is then cached in its field. The getters only build and
 * return command objects, and the real work is done in the handlers they wrap.
 */
#region Using Directive

using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

#endregion Using Directive


// ReSharper disable CheckNamespace
namespace GALRENIA.Modules.ModuleNtagi2c
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// GPIO security settings model
    /// 
    /// Stores the section protection flags and lock values, and exposes the
    /// security related commands.
    /// </summary>
    public partial class NTAG5GPIOSecuritySettingsModel : BaseModel, INTAG5GPIOSecuritySettingsModel
    {
        #region Local Variables

        // Flags to specify which section of NFC is to be protected

        private bool m_NFC1Section4 = false;
        /// <summary>
        /// Only sections 4 to 7 of NFC1 have flags here, while I2C0 and I2C1 each run from 0 to 7.
        /// Like every flag in this group, NFC1Section4 starts false, so no section is selected
        /// until the view or other code sets one.
        /// </summary>
        public bool NFC1Section4
        {
            // Reading the flag returns the backing field and has no side effect, so code that only
            // reads these properties never raises a notification.
            get { return m_NFC1Section4; }
            set
            {
                // The field is written before the notification is raised, so a listener that reads
                // NFC1Section4 inside its handler already sees the new value. Swapping these two
                // lines would hand listeners the old value.
                m_NFC1Section4 = value;
                // The string must match the property name exactly. A misspelt name leaves bound
                // controls showing stale state with no exception, because WPF binding failures are
                // reported only as trace output.
                OnPropertyChanged("NFC1Section4");
            }
        }

        private bool m_NFC1Section5 = false;
        public bool NFC1Section5
        {
            get { return m_NFC1Section5; }
            set
            {
                // No equality check guards the assignment. Setting NFC1Section5 to false while it
                // is already false still raises a notification, so listeners must tolerate
                // repeated events that carry an unchanged value.
                m_NFC1Section5 = value;
                OnPropertyChanged("NFC1Section5");
            }
        }

        private bool m_NFC1Section6 = false;
        /// <summary>
        /// Each flag has its own field and setter, so setting NFC1Section6 never changes its
        /// neighbours. Any combination of the four NFC1 flags, from none to all of them, can be
        /// held at once.
        /// </summary>
        public bool NFC1Section6
        {
            get { return m_NFC1Section6; }
            set
            {
                m_NFC1Section6 = value;
                OnPropertyChanged("NFC1Section6");
            }
        }

        private bool m_NFC1Section7 = false;
        /// <summary>
        /// NFC1Section7 closes the NFC1 group. Nothing in this model derives a combined value from
        /// the four NFC1 flags, so any packing into a single setting happens wherever they are
        /// read.
        /// </summary>
        public bool NFC1Section7
        {
            get { return m_NFC1Section7; }
            set
            {
                m_NFC1Section7 = value;
                OnPropertyChanged("NFC1Section7");
            }
        }


        // Flags to specify which section of I2C is to be protected

        private bool m_I2C0Section0 = false;
        /// <summary>
        /// I2C0Section0 is the first of eight I2C0 flags numbered 0 to 7. Eight I2C1 flags with the
        /// same numbering follow, and all sixteen default to false and use the same
        /// store-then-notify setter.
        /// </summary>
        public bool I2C0Section0
        {
            get { return m_I2C0Section0; }
            set
            {
                m_I2C0Section0 = value;
                // The notification name repeats the property name by hand, so renaming
                // I2C0Section0 means changing this string, any view binding and any listener that
                // filters on the name, all together.
                OnPropertyChanged("I2C0Section0");
            }
        }

        private bool m_I2C0Section1 = false;
        public bool I2C0Section1
        {
            get { return m_I2C0Section1; }
            set
            {
                m_I2C0Section1 = value;
                OnPropertyChanged("I2C0Section1");
            }
        }

        private bool m_I2C0Section2 = false;
        public bool I2C0Section2
        {
            get { return m_I2C0Section2; }
            set
            {
                // As with the NFC1 flags, assigning true twice raises two notifications. A
                // listener that reacts to each event, for example by sending a write, would react
                // twice.
                m_I2C0Section2 = value;
                OnPropertyChanged("I2C0Section2");
            }
        }

        private bool m_I2C0Section3 = false;
        public bool I2C0Section3
        {
            get { return m_I2C0Section3; }
            set
            {
                m_I2C0Section3 = value;
                OnPropertyChanged("I2C0Section3");
            }
        }

        private bool m_I2C0Section4 = false;
        /// <summary>
        /// The I2C0 flags for sections 4 to 7 are separate from the NFC1 flags with the same
        /// section numbers. Setting I2C0Section4 leaves NFC1Section4 unchanged.
        /// </summary>
        public bool I2C0Section4
        {
            get { return m_I2C0Section4; }
            set
            {
                m_I2C0Section4 = value;
                OnPropertyChanged("I2C0Section4");
            }
        }

        private bool m_I2C0Section5 = false;
        public bool I2C0Section5
        {
            get { return m_I2C0Section5; }
            set
            {
                m_I2C0Section5 = value;
                OnPropertyChanged("I2C0Section5");
            }
        }

        private bool m_I2C0Section6 = false;
        public bool I2C0Section6
        {
            get { return m_I2C0Section6; }
            set
            {
                m_I2C0Section6 = value;
                OnPropertyChanged("I2C0Section6");
            }
        }

        private bool m_I2C0Section7 = false;
        public bool I2C0Section7
        {
            get { return m_I2C0Section7; }
            set
            {
                m_I2C0Section7 = value;
                OnPropertyChanged("I2C0Section7");
            }
        }

        /// <summary>
        /// The I2C1 flags mirror I2C0 one for one but keep their own backing fields. Selecting
        /// section 0 on I2C0 therefore leaves I2C1Section0 untouched, and the reverse holds too.
        /// </summary>
        private bool m_I2C1Section0 = false;
        public bool I2C1Section0
        {
            get { return m_I2C1Section0; }
            set
            {
                m_I2C1Section0 = value;
                OnPropertyChanged("I2C1Section0");
            }
        }

        private bool m_I2C1Section1 = false;
        public bool I2C1Section1
        {
            get { return m_I2C1Section1; }
            set
            {
                m_I2C1Section1 = value;
                OnPropertyChanged("I2C1Section1");
            }
        }

        private bool m_I2C1Section2 = false;
        public bool I2C1Section2
        {
            get { return m_I2C1Section2; }
            set
            {
                m_I2C1Section2 = value;
                OnPropertyChanged("I2C1Section2");
            }
        }

        private bool m_I2C1Section3 = false;
        public bool I2C1Section3
        {
            get { return m_I2C1Section3; }
            set
            {
                m_I2C1Section3 = value;
                OnPropertyChanged("I2C1Section3");
            }
        }

        /// <summary>
        /// The model places no limits on how many I2C1 sections are set together. All eight can be
        /// true at once, and the flags hold no link to the lock text values below.
        /// </summary>
        private bool m_I2C1Section4 = false;
        public bool I2C1Section4
        {
            get { return m_I2C1Section4; }
            set
            {
                m_I2C1Section4 = value;
                OnPropertyChanged("I2C1Section4");
            }
        }

        private bool m_I2C1Section5 = false;
        public bool I2C1Section5
        {
            get { return m_I2C1Section5; }
            set
            {
                m_I2C1Section5 = value;
                OnPropertyChanged("I2C1Section5");
            }
        }

        private bool m_I2C1Section6 = false;
        public bool I2C1Section6
        {
            get { return m_I2C1Section6; }
            set
            {
                m_I2C1Section6 = value;
                OnPropertyChanged("I2C1Section6");
            }
        }

        private bool m_I2C1Section7 = false;
        public bool I2C1Section7
        {
            get { return m_I2C1Section7; }
            set
            {
                // Every flag setter follows this same shape. A new section flag needs its own
                // field, property and matching notification string, because nothing here generates
                // them.
                m_I2C1Section7 = value;
                OnPropertyChanged("I2C1Section7");
            }
        }


        /// <summary>
        /// The lock text starts as an empty string rather than null, so a bound text box shows
        /// blank and string operations on the initial value need no null check.
        /// </summary>
        private string m_TxtNFCLock0 = string.Empty;
        public string TxtNFCLock0
        {
            get { return m_TxtNFCLock0; }
            set
            {
                // Any string is stored exactly as given, null included, with no parsing, trimming
                // or length check. Code that reads TxtNFCLock0 receives the raw text the user
                // typed.
                m_TxtNFCLock0 = value;
                OnPropertyChanged("TxtNFCLock0");
            }
        }

        private string m_TxtNFCLock1 = string.Empty;
        /// <summary>
        /// NFC and I2C each get two lock texts, numbered 0 and 1, and all four behave the same way.
        /// Changing a section flag never updates a lock text, and changing a lock text never
        /// updates a flag.
        /// </summary>
        public string TxtNFCLock1
        {
            get { return m_TxtNFCLock1; }
            set
            {
                m_TxtNFCLock1 = value;
                OnPropertyChanged("TxtNFCLock1");
            }
        }

        private string m_TxtI2CLock0 = string.Empty;
        public string TxtI2CLock0
        {
            get { return m_TxtI2CLock0; }
            set
            {
                // Like the other lock texts, this setter does not compare the old and new text.
                // Re-entering the same value still notifies listeners once for each assignment.
                m_TxtI2CLock0 = value;
                OnPropertyChanged("TxtI2CLock0");
            }
        }

        private string m_TxtI2CLock1 = string.Empty;
        public string TxtI2CLock1
        {
            get { return m_TxtI2CLock1; }
            set
            {
                m_TxtI2CLock1 = value;
                OnPropertyChanged("TxtI2CLock1");
            }
        }

        #endregion Local Variables

        #region Cmd_PlutusCommands

        /// <summary>
        /// The backing field stays null until Cmd_Plutus_GetRandomNumberCommand is first read. From
        /// then on it holds the one command instance that every later read returns.
        /// </summary>
        private ICommand m_Plutus_GetRandomNumberCommand;
        /// <summary>
        /// Command to execute Plutus_GetRandomNumberCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_GetRandomNumberCommand
        {
            get
            {
                // On the first read the field is null, so the right side of ?? runs, stores a new
                // RelayCommand in the field, and the assignment yields that same instance as the
                // result. On the second read the field is non-null, the right side is skipped, and
                // the cached instance is returned.
                return m_Plutus_GetRandomNumberCommand ?? (m_Plutus_GetRandomNumberCommand
                           = new RelayCommand(ExecutePlutus_GetRandomNumberCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_SetPasswordCommand;

        /// <summary>
        /// Command to execute PlutusSET_PASSWORDCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_SetPasswordCommand
        {
            get
            {
                // CanExecuteCommand is the single predicate passed to every command in this model.
                // Whatever it decides applies to all of them at once, and no command here has its
                // own enable rule.
                return m_Plutus_SetPasswordCommand ?? (m_Plutus_SetPasswordCommand
                           = new RelayCommand(ExecutePlutus_SetPasswordCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_WritePasswordCommand;

        /// <summary>
        /// Command to execute PlutusWRITE_PASSWORDCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_WritePasswordCommand
        {
            get
            {
                // Passing the method group creates a delegate bound to this model instance. The
                // cached command therefore keeps this model reachable for as long as a view holds
                // on to the command.
                return m_Plutus_WritePasswordCommand ?? (m_Plutus_WritePasswordCommand
                           = new RelayCommand(ExecutePlutus_WritePasswordCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_LockPasswordCommand;

        /// <summary>
        /// Command to execute Plutus_LOCK_PASSWORDCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_LockPasswordCommand
        {
            get
            {
                // Because the same instance is returned every time, a control's subscription to
                // the command's CanExecuteChanged stays on one object. Resetting the field to a
                // new command would leave controls that are already bound holding the previous
                // one.
                return m_Plutus_LockPasswordCommand ?? (m_Plutus_LockPasswordCommand
                           = new RelayCommand(ExecutePlutus_LockPasswordCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_ProtectPageCommand;

        /// <summary>
        /// Command to execute Plutus_PROTECT_PAGECommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_ProtectPageCommand
        {
            get
            {
                // None of these getters calls its handler. ExecutePlutus_ProtectPageCommand runs
                // only when a bound control invokes the command, and a bound button stays disabled
                // while CanExecuteCommand reports false.
                return m_Plutus_ProtectPageCommand ?? (m_Plutus_ProtectPageCommand
                           = new RelayCommand(ExecutePlutus_ProtectPageCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_LockPageProtectionCommand;

        /// <summary>
        /// Command to execute Plutus_LOCK_PAGE_PROTECTIONCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_LockPageProtectionCommand
        {
            get
            {
                return m_Plutus_LockPageProtectionCommand ?? (m_Plutus_LockPageProtectionCommand
                           = new RelayCommand(ExecutePlutus_LockPageProtectionCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_64BitProtectionCommand;

        /// <summary>
        /// Command to execute ExecutePlutus_64BitProtectionCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_m_Plutus_64BitProtectionCommand
        {
            get
            {
                // Bindings must use the public name Cmd_m_Plutus_64BitProtectionCommand as
                // written, including its m_ segment. The backing field behind it has the separate
                // name m_Plutus_64BitProtectionCommand.
                return m_Plutus_64BitProtectionCommand ?? (m_Plutus_64BitProtectionCommand
                           = new RelayCommand(ExecutePlutus_64BitProtectionCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_PasswordProtectCommand;

        /// <summary>
        /// Command to execute Plutus_PASSWORD_PROTECCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_PasswordProtectCommand
        {
            get
            {
                return m_Plutus_PasswordProtectCommand ?? (m_Plutus_PasswordProtectCommand
                           = new RelayCommand(ExecutePlutus_PasswordProtectCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_EnablePrivacyCommand;

        /// <summary>
        /// Command to execute Plutus_ENABLE_PRIVACYCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_EnablePrivacyCommand
        {
            get
            {
                // Commands are built on demand. A view that never reads
                // Cmd_Plutus_EnablePrivacyCommand never creates that RelayCommand or the delegate
                // it holds.
                return m_Plutus_EnablePrivacyCommand ?? (m_Plutus_EnablePrivacyCommand
                           = new RelayCommand(ExecutePlutus_EnablePrivacyCommand, CanExecuteCommand));
            }
        }


        private ICommand m_Plutus_DestroyCommand;

        /// <summary>
        /// Command to execute Plutus_DestroyCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_DestroyCommand
        {
            get
            {
                // This getter is shaped like the others. The destroy action lives entirely in
                // ExecutePlutus_DestroyCommand and is gated only by the shared CanExecuteCommand
                // predicate, with no extra confirmation step in this model.
                return m_Plutus_DestroyCommand ?? (m_Plutus_DestroyCommand
                           = new RelayCommand(ExecutePlutus_DestroyCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_PickRandomIDCommand;

        /// <summary>
        /// Command to execute Plutus_PICKRANDOM_IDCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_PickRandomIDCommand
        {
            get
            {
                return m_Plutus_PickRandomIDCommand ?? (m_Plutus_PickRandomIDCommand
                           = new RelayCommand(ExecutePlutus_PickRandomIDCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_GetOBSARIASystemInformationCommand;

        /// <summary>
        /// Command to execute Plutus_GetOBSARIASystemInformationCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_GetOBSARIASystemInformationCommand
        {
            get
            {
                // The long field and property names are repeated on both sides of ??. A rename has
                // to change the field, the null check, the assignment and the view binding
                // together.
                return m_Plutus_GetOBSARIASystemInformationCommand ?? (m_Plutus_GetOBSARIASystemInformationCommand
                           = new RelayCommand(ExecutePlutus_GetOBSARIASystemInformationCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_ReadSignatureCommand;

        /// <summary>
        /// Command to execute Plutus_ReadSignatureCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_ReadSignatureCommand
        {
            get
            {
                return m_Plutus_ReadSignatureCommand ?? (m_Plutus_ReadSignatureCommand
                           = new RelayCommand(ExecutePlutus_ReadSignatureCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_ValidationCheckCommand;

        /// <summary>
        /// Command to execute Plutus_ValidationCheckCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_ValidationCheckCommand
        {
            get
            {
                return m_Plutus_ValidationCheckCommand ?? (m_Plutus_ValidationCheckCommand
                           = new RelayCommand(ExecutePlutus_ValidationCheckCommand, CanExecuteCommand));
            }
        }

        private ICommand m_Plutus_ExtendedGetSystemInformationCommand;

        /// <summary>
        /// Command to execute Plutus_ExtendedGetSystemInformationCommand
        /// </summary>
        /// <returns>ICommand</returns>
        public ICommand Cmd_Plutus_ExtendedGetSystemInformationCommand
        {
            get
            {
                // Cmd_Plutus_ExtendedGetSystemInformationCommand and
                // Cmd_Plutus_GetOBSARIASystemInformationCommand are separate instances bound to
                // different handlers. Invoking one does not run the other.
                return m_Plutus_ExtendedGetSystemInformationCommand ?? (m_Plutus_ExtendedGetSystemInformationCommand
                           = new RelayCommand(ExecutePlutus_ExtendedGetSystemInformationCommand, CanExecuteCommand));
            }
        }
        #endregion Cmd_PlutusCommands

        #region Cmd_Auth memory

        /// <summary>
        /// The commands in this region have no Cmd_ prefix, so views bind to ReadUIDSignature and
        /// the other names exactly as written here.
        /// </summary>
        private ICommand m_ReadUIDSignature;
        public ICommand ReadUIDSignature
        {
            get
            {
                // The same lazy null-coalescing pattern applies as in the Plutus region: the first
                // read creates and stores the command, and later reads return the stored one.
                return m_ReadUIDSignature ?? (m_ReadUIDSignature
                           = new RelayCommand(Execute_ReadUIDSignature, CanExecuteCommand));
            }
        }

        private ICommand m_WriteUIDSignature;
        public ICommand WriteUIDSignature
        {
            get
            {
                // Each read command and its matching write command are distinct objects with
                // distinct handlers. Invoking ReadUIDSignature never runs
                // Execute_WriteUIDSignature, and the reverse holds too.
                return m_WriteUIDSignature ?? (m_WriteUIDSignature
                           = new RelayCommand(Execute_WriteUIDSignature, CanExecuteCommand));
            }
        }

        private ICommand m_ReadConfigHeader;
        public ICommand ReadConfigHeader
        {
            get
            {
                return m_ReadConfigHeader ?? (m_ReadConfigHeader
                           = new RelayCommand(Execute_ReadConfigHeader, CanExecuteCommand));
            }
        }

        private ICommand m_WriteConfigHeader;
        public ICommand WriteConfigHeader
        {
            get
            {
                return m_WriteConfigHeader ?? (m_WriteConfigHeader
                           = new RelayCommand(Execute_WriteConfigHeader, CanExecuteCommand));
            }
        }

        private ICommand m_ReadCustID;
        public ICommand ReadCustID
        {
            get
            {
                return m_ReadCustID ?? (m_ReadCustID
                           = new RelayCommand(Execute_ReadCustID, CanExecuteCommand));
            }
        }

        private ICommand m_WriteCustID;
        public ICommand WriteCustID
        {
            get
            {
                return m_WriteCustID ?? (m_WriteCustID
                           = new RelayCommand(Execute_WriteCustID, CanExecuteCommand));
            }
        }

        private ICommand m_ReadGlobalCryptoHeader;
        public ICommand ReadGlobalCryptoHeader
        {
            get
            {
                // Both crypto header families, global and config, have separate read and write
                // commands. Each of the four routes to its own handler, with no shared argument
                // that tells them apart.
                return m_ReadGlobalCryptoHeader ?? (m_ReadGlobalCryptoHeader
                           = new RelayCommand(Execute_ReadGlobalCryptoHeader, CanExecuteCommand));
            }
        }

        private ICommand m_WriteGlobalCryptoHeader;
        public ICommand WriteGlobalCryptoHeader
        {
            get
            {
                return m_WriteGlobalCryptoHeader ?? (m_WriteGlobalCryptoHeader
                           = new RelayCommand(Execute_WriteGlobalCryptoHeader, CanExecuteCommand));
            }
        }

        private ICommand m_ReadCryptoConfigHeader;
        public ICommand ReadCryptoConfigHeader
        {
            get
            {
                return m_ReadCryptoConfigHeader ?? (m_ReadCryptoConfigHeader
                           = new RelayCommand(Execute_ReadCryptoConfigHeader, CanExecuteCommand));
            }
        }

        private ICommand m_WriteCryptoConfigHeader;
        public ICommand WriteCryptoConfigHeader
        {
            get
            {
                return m_WriteCryptoConfigHeader ?? (m_WriteCryptoConfigHeader
                           = new RelayCommand(Execute_WriteCryptoConfigHeader, CanExecuteCommand));
            }
        }

        private ICommand m_ReadAuthentication;
        public ICommand ReadAuthentication
        {
            get
            {
                return m_ReadAuthentication ?? (m_ReadAuthentication
                           = new RelayCommand(Execute_ReadAuthentication, CanExecuteCommand));
            }
        }

        private ICommand m_WriteAuthentication;
        public ICommand WriteAuthentication
        {
            get
            {
                return m_WriteAuthentication ?? (m_WriteAuthentication
                           = new RelayCommand(Execute_WriteAuthentication, CanExecuteCommand));
            }
        }

        private ICommand m_ReadKeyHeaderPrivileges;
        public ICommand ReadKeyHeaderPrivileges
        {
            get
            {
                return m_ReadKeyHeaderPrivileges ?? (m_ReadKeyHeaderPrivileges
                           = new RelayCommand(Execute_ReadKeyHeaderPrivileges, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKeyHeader0;
        /// <summary>
        /// WriteKeyHeader0 to 2 each bind a separate handler instead of passing an index.
        /// Supporting another header means adding a new field, property and handler, not changing a
        /// parameter.
        /// </summary>
        public ICommand WriteKeyHeader0
        {
            get
            {
                return m_WriteKeyHeader0 ?? (m_WriteKeyHeader0
                           = new RelayCommand(Execute_WriteKeyHeader0, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKeyHeader1;
        public ICommand WriteKeyHeader1
        {
            get
            {
                return m_WriteKeyHeader1 ?? (m_WriteKeyHeader1
                           = new RelayCommand(Execute_WriteKeyHeader1, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKeyHeader2;
        public ICommand WriteKeyHeader2
        {
            get
            {
                return m_WriteKeyHeader2 ?? (m_WriteKeyHeader2
                           = new RelayCommand(Execute_WriteKeyHeader2, CanExecuteCommand));
            }
        }

        private ICommand m_ComilePrivKey0;
        /// <summary>
        /// ComilePrivKey0 to 2 follow the same per-index pattern. Each index owns its own cached
        /// command and its own Execute_ComilePrivKey handler.
        /// </summary>
        public ICommand ComilePrivKey0
        {
            get
            {
                return m_ComilePrivKey0 ?? (m_ComilePrivKey0
                           = new RelayCommand(Execute_ComilePrivKey0, CanExecuteCommand));
            }
        }

        private ICommand m_ComilePrivKey1;
        public ICommand ComilePrivKey1
        {
            get
            {
                return m_ComilePrivKey1 ?? (m_ComilePrivKey1
                           = new RelayCommand(Execute_ComilePrivKey1, CanExecuteCommand));
            }
        }

        private ICommand m_ComilePrivKey2;
        public ICommand ComilePrivKey2
        {
            get
            {
                return m_ComilePrivKey2 ?? (m_ComilePrivKey2
                           = new RelayCommand(Execute_ComilePrivKey2, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKeyPrivilege0;
        /// <summary>
        /// The WriteKeyPrivilege commands are numbered 0 to 2, in parallel with the key headers
        /// above. The number in each property name matches the number in its handler name, and a
        /// binding for one index never reaches another index's handler.
        /// </summary>
        public ICommand WriteKeyPrivilege0
        {
            get
            {
                return m_WriteKeyPrivilege0 ?? (m_WriteKeyPrivilege0
                           = new RelayCommand(Execute_WriteKeyPrivilege0, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKeyPrivilege1;
        public ICommand WriteKeyPrivilege1
        {
            get
            {
                return m_WriteKeyPrivilege1 ?? (m_WriteKeyPrivilege1
                           = new RelayCommand(Execute_WriteKeyPrivilege1, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKeyPrivilege2;
        public ICommand WriteKeyPrivilege2
        {
            get
            {
                return m_WriteKeyPrivilege2 ?? (m_WriteKeyPrivilege2
                           = new RelayCommand(Execute_WriteKeyPrivilege2, CanExecuteCommand));
            }
        }

        private ICommand m_ReadKey0;
        /// <summary>
        /// ReadKey0 to ReadKey3 are four independent commands. Each holds its own delegate to its
        /// own Execute_ReadKey handler.
        /// </summary>
        public ICommand ReadKey0
        {
            get
            {
                return m_ReadKey0 ?? (m_ReadKey0
                           = new RelayCommand(Execute_ReadKey0, CanExecuteCommand));
            }
        }

        private ICommand m_ReadKey1;
        public ICommand ReadKey1
        {
            get
            {
                return m_ReadKey1 ?? (m_ReadKey1
                           = new RelayCommand(Execute_ReadKey1, CanExecuteCommand));
            }
        }

        private ICommand m_ReadKey2;
        public ICommand ReadKey2
        {
            get
            {
                return m_ReadKey2 ?? (m_ReadKey2
                           = new RelayCommand(Execute_ReadKey2, CanExecuteCommand));
            }
        }

        private ICommand m_ReadKey3;
        public ICommand ReadKey3
        {
            get
            {
                return m_ReadKey3 ?? (m_ReadKey3
                           = new RelayCommand(Execute_ReadKey3, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKey0;
        public ICommand WriteKey0
        {
            get
            {
                return m_WriteKey0 ?? (m_WriteKey0
                           = new RelayCommand(Execute_WriteKey0, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKey1;
        public ICommand WriteKey1
        {
            get
            {
                return m_WriteKey1 ?? (m_WriteKey1
                           = new RelayCommand(Execute_WriteKey1, CanExecuteCommand));
            }
        }

        private ICommand m_WriteKey2;
        public ICommand WriteKey2
        {
            get
            {
                return m_WriteKey2 ?? (m_WriteKey2
                           = new RelayCommand(Execute_WriteKey2, CanExecuteCommand));
            }
        }

        private ICommand m_ReadAllData;
        /// <summary>
        /// ReadAllData and WriteAllData are separate commands like the rest, and nothing in this
        /// model calls the single-item read or write commands on their behalf.
        /// </summary>
        public ICommand ReadAllData
        {
            get
            {
                return m_ReadAllData ?? (m_ReadAllData
                           = new RelayCommand(Execute_ReadAllData, CanExecuteCommand));
            }
        }

        private ICommand m_WriteAllData;
        public ICommand WriteAllData
        {
            get
            {
                return m_WriteAllData ?? (m_WriteAllData
                           = new RelayCommand(Execute_WriteAllData, CanExecuteCommand));
            }
        }

        private ICommand m_ReadAFI;
        public ICommand ReadAFI
        {
            get
            {
                return m_ReadAFI ?? (m_ReadAFI
                           = new RelayCommand(Execute_ReadAFI, CanExecuteCommand));
            }
        }

        private ICommand m_WriteAFI;
        public ICommand WriteAFI
        {
            get
            {
                return m_WriteAFI ?? (m_WriteAFI
                           = new RelayCommand(Execute_WriteAFI, CanExecuteCommand));
            }
        }

        private ICommand m_ReadDSFID;
        public ICommand ReadDSFID
        {
            get
            {
                return m_ReadDSFID ?? (m_ReadDSFID
                           = new RelayCommand(Execute_ReadDSFID, CanExecuteCommand));
            }
        }

        private ICommand m_WriteDSFID;
        public ICommand WriteDSFID
        {
            get
            {
                return m_WriteDSFID ?? (m_WriteDSFID
                           = new RelayCommand(Execute_WriteDSFID, CanExecuteCommand));
            }
        }

        private ICommand m_ReadEASID;
        public ICommand ReadEASID
        {
            get
            {
                return m_ReadEASID ?? (m_ReadEASID
                           = new RelayCommand(Execute_ReadEASID, CanExecuteCommand));
            }
        }

        private ICommand m_WriteEASID;
        public ICommand WriteEASID
        {
            get
            {
                return m_WriteEASID ?? (m_WriteEASID
                           = new RelayCommand(Execute_WriteEASID, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainReadPwd;
        /// <summary>
        /// Each plain password kind has its own write command and handler. ReadPlainPasswords is a
        /// single command that is not tied to any one of these write commands.
        /// </summary>
        public ICommand WritePlainReadPwd
        {
            get
            {
                return m_WritePlainReadPwd ?? (m_WritePlainReadPwd
                           = new RelayCommand(Execute_WritePlainReadPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainWritePwd;
        public ICommand WritePlainWritePwd
        {
            get
            {
                return m_WritePlainWritePwd ?? (m_WritePlainWritePwd
                           = new RelayCommand(Execute_WritePlainWritePwd, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainPrivacyPwd;
        public ICommand WritePlainPrivacyPwd
        {
            get
            {
                return m_WritePlainPrivacyPwd ?? (m_WritePlainPrivacyPwd
                           = new RelayCommand(Execute_WritePlainPrivacyPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainDestroyPwd;
        public ICommand WritePlainDestroyPwd
        {
            get
            {
                return m_WritePlainDestroyPwd ?? (m_WritePlainDestroyPwd
                           = new RelayCommand(Execute_WritePlainDestroyPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainEASPwd;
        public ICommand WritePlainEASPwd
        {
            get
            {
                return m_WritePlainEASPwd ?? (m_WritePlainEASPwd
                           = new RelayCommand(Execute_WritePlainEASPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainRRPwd;
        public ICommand WritePlainRRPwd
        {
            get
            {
                return m_WritePlainRRPwd ?? (m_WritePlainRRPwd
                           = new RelayCommand(Execute_WritePlainRRPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WritePlainRWPwd;
        public ICommand WritePlainRWPwd
        {
            get
            {
                return m_WritePlainRWPwd ?? (m_WritePlainRWPwd
                           = new RelayCommand(Execute_WritePlainRWPwd, CanExecuteCommand));
            }
        }

        private ICommand m_ReadPlainPasswords;
        public ICommand ReadPlainPasswords
        {
            get
            {
                return m_ReadPlainPasswords ?? (m_ReadPlainPasswords
                           = new RelayCommand(Execute_ReadPlainPasswords, CanExecuteCommand));
            }
        }

        private ICommand m_ReadI2CPasswords;
        /// <summary>
        /// The I2C password commands form their own set, apart from the plain password commands
        /// above. Binding a control to WriteI2CReadPwd never triggers Execute_WritePlainReadPwd.
        /// </summary>
        public ICommand ReadI2CPasswords
        {
            get
            {
                return m_ReadI2CPasswords ?? (m_ReadI2CPasswords
                           = new RelayCommand(Execute_ReadI2CPasswords, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CReadPwd;
        public ICommand WriteI2CReadPwd
        {
            get
            {
                return m_WriteI2CReadPwd ?? (m_WriteI2CReadPwd
                           = new RelayCommand(Execute_WriteI2CReadPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CWritePwd;
        public ICommand WriteI2CWritePwd
        {
            get
            {
                return m_WriteI2CWritePwd ?? (m_WriteI2CWritePwd
                           = new RelayCommand(Execute_WriteI2CWritePwd, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CRestrictedReadPwd;
        public ICommand WriteI2CRestrictedReadPwd
        {
            get
            {
                // The restricted read and write password commands are distinct from
                // WriteI2CReadPwd and WriteI2CWritePwd. Each of the four routes to its own
                // handler.
                return m_WriteI2CRestrictedReadPwd ?? (m_WriteI2CRestrictedReadPwd
                           = new RelayCommand(Execute_WriteI2CRestrictedReadPwd, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CRestrictedWritePwd;
        public ICommand WriteI2CRestrictedWritePwd
        {
            get
            {
                return m_WriteI2CRestrictedWritePwd ?? (m_WriteI2CRestrictedWritePwd
                           = new RelayCommand(Execute_WriteI2CRestrictedWritePwd, CanExecuteCommand));
            }
        }

        private ICommand m_ReadI2CKeyHeader;
        public ICommand ReadI2CKeyHeader
        {
            get
            {
                return m_ReadI2CKeyHeader ?? (m_ReadI2CKeyHeader
                           = new RelayCommand(Execute_ReadI2CKeyHeader, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CKeyHeader;
        public ICommand WriteI2CKeyHeader
        {
            get
            {
                return m_WriteI2CKeyHeader ?? (m_WriteI2CKeyHeader
                           = new RelayCommand(Execute_WriteI2CKeyHeader, CanExecuteCommand));
            }
        }

        private ICommand m_ReadI2CAuthLimit;
        public ICommand ReadI2CAuthLimit
        {
            get
            {
                // ReadI2CAuthLimit and WriteI2CAuthLimit are a read/write pair with no shared
                // state in this model. Whatever value they move is handled wholly inside their
                // handlers.
                return m_ReadI2CAuthLimit ?? (m_ReadI2CAuthLimit
                           = new RelayCommand(Execute_ReadI2CAuthLimit, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CAuthLimit;
        public ICommand WriteI2CAuthLimit
        {
            get
            {
                return m_WriteI2CAuthLimit ?? (m_WriteI2CAuthLimit
                           = new RelayCommand(Execute_WriteI2CAuthLimit, CanExecuteCommand));
            }
        }


        private ICommand m_I2CPPC;
        /// <summary>
        /// I2CPPC, ReadI2CPPC and WriteI2CPPC are three separate commands with three handlers.
        /// Invoking I2CPPC does not run the read or write handler.
        /// </summary>
        public ICommand I2CPPC
        {
            get
            {
                return m_I2CPPC ?? (m_I2CPPC
                           = new RelayCommand(Execute_I2CPPC, CanExecuteCommand));
            }
        }

        private ICommand m_NFCPPC;
        /// <summary>
        /// NFCPPC has a single command here, with no separate read or write pair like the I2C one.
        /// </summary>
        public ICommand NFCPPC
        {
            get
            {
                return m_NFCPPC ?? (m_NFCPPC
                           = new RelayCommand(Execute_NFCPPC, CanExecuteCommand));
            }
        }

        private ICommand m_ReadI2CPPC;
        public ICommand ReadI2CPPC
        {
            get
            {
                return m_ReadI2CPPC ?? (m_ReadI2CPPC
                           = new RelayCommand(Execute_ReadI2CPPC, CanExecuteCommand));
            }
        }

        private ICommand m_WriteI2CPPC;
        public ICommand WriteI2CPPC
        {
            get
            {
                return m_WriteI2CPPC ?? (m_WriteI2CPPC
                           = new RelayCommand(Execute_WriteI2CPPC, CanExecuteCommand));
            }
        }

        private ICommand m_SRAMConfig;
        /// <summary>
        /// SRAMConfig and ReadSRAMConfig each cache their own instance. Like every command in this
        /// model, both are enabled or disabled together by CanExecuteCommand.
        /// </summary>
        public ICommand SRAMConfig
        {
            get
            {
                return m_SRAMConfig ?? (m_SRAMConfig
                           = new RelayCommand(Execute_SRAMConfig, CanExecuteCommand));
            }
        }

        private ICommand m_ReadSRAMConfig;
        public ICommand ReadSRAMConfig
        {
            get
            {
                // ReadSRAMConfig ends the command list. Adding a command means repeating this
                // shape: a nullable ICommand field, a getter that assigns through ??, and a named
                // handler paired with CanExecuteCommand.
                return m_ReadSRAMConfig ?? (m_ReadSRAMConfig
                           = new RelayCommand(Execute_ReadSRAMConfig, CanExecuteCommand));
            }
        }
        #endregion Cmd_Auth memory return
    }
}
