/*
 * Holds the bindable state and the user commands of NTAG5I2CEditUserSettings. The state is a set
 * of flag and text properties backed by m_-prefixed fields. Every setter stores its value and then
 * calls OnPropertyChanged with the property's own name, which is how views bound through
 * INotifyPropertyChanged hear about changes. Each command property builds its RelayCommand on
 * first read, keeps it in its field and hands back that same instance from then on. All commands
 * share one enable check, CanExecuteCommand, so their availability moves together, while each
 * sends execution to its own Execute_ method.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Properties;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.History;
using BraviNor;



namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CEditUserSettings : INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Each setter writes the field first and only then calls OnPropertyChanged, so a listener
        /// that reads the property back during the notification already sees the new value. No
        /// setter here compares old and new values, so assigning the current value again still
        /// raises a notification.
        /// </summary>
        public bool GPIO_SCL_PADEnable
        {
            get { return m_GPIO_SCL_PADEnable; }
            // The string literal is the only link between this setter and its notification.
            // Renaming the property without also changing the literal would make the notification
            // name a property that no longer exists, and bindings to the new name would not
            // refresh.
            set { m_GPIO_SCL_PADEnable = value; OnPropertyChanged("GPIO_SCL_PADEnable"); }
        }
        public bool GPIO_SDA_PADEnable
        {
            get { return m_GPIO_SDA_PADEnable; }
            set { m_GPIO_SDA_PADEnable = value; OnPropertyChanged("GPIO_SDA_PADEnable"); }
        }
        /// <summary>
        /// The IN flags are plain booleans that are separate from the PAD enable flags above.
        /// Setting or clearing a PAD enable flag leaves these unchanged, and nothing here ties
        /// their values together.
        /// </summary>
        public bool GPIO_SCL_PAD_INEnable
        {
            get { return m_GPIO_SCL_PAD_INEnable; }
            set { m_GPIO_SCL_PAD_INEnable = value; OnPropertyChanged("GPIO_SCL_PAD_INEnable"); }
        }
        public bool GPIO_SDA_PAD_INEnable
        {
            get { return m_GPIO_SDA_PAD_INEnable; }
            set { m_GPIO_SDA_PAD_INEnable = value; OnPropertyChanged("GPIO_SDA_PAD_INEnable"); }
        }
        /// <summary>
        /// The OUT flags stand apart from the IN flags for the same pad. Both can be true at once
        /// as far as this code goes, so any rule that one pad is either input or output has to be
        /// kept wherever these are assigned.
        /// </summary>
        public bool GPIO_SCL_PAD_OUTEnable
        {
            get { return m_GPIO_SCL_PAD_OUTEnable; }
            set { m_GPIO_SCL_PAD_OUTEnable = value; OnPropertyChanged("GPIO_SCL_PAD_OUTEnable"); }
        }
        public bool GPIO_SDA_PAD_OUTEnable
        {
            get { return m_GPIO_SDA_PAD_OUTEnable; }
            set { m_GPIO_SDA_PAD_OUTEnable = value; OnPropertyChanged("GPIO_SDA_PAD_OUTEnable"); }
        }

        /// <summary>
        /// PWM0 has four resolution flags, each its own boolean. Setting one does not clear the
        /// others, so if the view treats them as a single choice, that exclusivity comes from
        /// wherever they are assigned and not from these setters.
        /// </summary>
        public bool PWM0_SixBit
        {
            get { return m_PWM0_SixBit; }
            set { m_PWM0_SixBit = value; OnPropertyChanged("PWM0_SixBit"); }
        }
        public bool PWM0_EightBit
        {
            get { return m_PWM0_EightBit; }
            set { m_PWM0_EightBit = value; OnPropertyChanged("PWM0_EightBit"); }
        }
        public bool PWM0_TenBit
        {
            get { return m_PWM0_TenBit; }
            set { m_PWM0_TenBit = value; OnPropertyChanged("PWM0_TenBit"); }
        }
        /// <summary>
        /// Bindings must use the property name exactly as written here, PWM0_TweleveBit, because
        /// the notification carries that same literal and a path spelled any other way would never
        /// match.
        /// </summary>
        public bool PWM0_TweleveBit
        {
            get { return m_PWM0_TweleveBit; }
            set { m_PWM0_TweleveBit = value; OnPropertyChanged("PWM0_TweleveBit"); }
        }
        /// <summary>
        /// The PWM1 flags mirror the PWM0 set but have their own fields. Changing a flag on one
        /// channel never touches the other channel's flags.
        /// </summary>
        public bool PWM1_SixBit
        {
            get { return m_PWM1_SixBit; }
            set { m_PWM1_SixBit = value; OnPropertyChanged("PWM1_SixBit"); }
        }
        public bool PWM1_EightBit
        {
            get { return m_PWM1_EightBit; }
            set { m_PWM1_EightBit = value; OnPropertyChanged("PWM1_EightBit"); }
        }
        public bool PWM1_TenBit
        {
            get { return m_PWM1_TenBit; }
            set { m_PWM1_TenBit = value; OnPropertyChanged("PWM1_TenBit"); }
        }
        /// <summary>
        /// Like its PWM0 counterpart, this name must be matched letter for letter by any binding
        /// path.
        /// </summary>
        public bool PWM1_TweleveBit
        {
            get { return m_PWM1_TweleveBit; }
            set { m_PWM1_TweleveBit = value; OnPropertyChanged("PWM1_TweleveBit"); }
        }

        /// <summary>
        /// The setter stores any string just as given, with no parsing or validation. Any check
        /// that the text is well formed has to happen in the code that reads it.
        /// </summary>
        public string TxtEnergyHarvestingConfig
        {
            get { return m_TxtEnergyHarvestingConfig; }
            set { m_TxtEnergyHarvestingConfig = value; OnPropertyChanged("TxtEnergyHarvestingConfig"); }
        }
        /// <summary>
        /// EHEnable is independent of the flags that follow. Clearing it does not reset EH_VOUT_V,
        /// EH_VOUT_I or the voltage and threshold flags, so they keep whatever values they last
        /// had.
        /// </summary>
        public bool EHEnable
        {
            get { return m_EHEnable; }
            set { m_EHEnable = value; OnPropertyChanged("EHEnable"); }
        }
        /// <summary>
        /// EH_VOUT_V and EH_VOUT_I are separate booleans. Nothing here prevents both from being set
        /// or both from being cleared.
        /// </summary>
        public bool EH_VOUT_V
        {
            get { return m_EH_VOUT_V; }
            set { m_EH_VOUT_V = value; OnPropertyChanged("EH_VOUT_V"); }
        }
        public bool EH_VOUT_I
        {
            get { return m_EH_VOUT_I; }
            set { m_EH_VOUT_I = value; OnPropertyChanged("EH_VOUT_I"); }
        }
        /// <summary>
        /// The three voltage flags are unconstrained booleans. Selecting one does not deselect the
        /// others, so code that builds a setting from them has to decide what happens when none or
        /// several are true.
        /// </summary>
        public bool OnepointEightVolt
        {
            get { return m_OnepointEightVolt; }
            set { m_OnepointEightVolt = value; OnPropertyChanged("OnepointEightVolt"); }
        }
        public bool TwoPointFourVolt
        {
            get { return m_TwoPointFourVolt; }
            set { m_TwoPointFourVolt = value; OnPropertyChanged("TwoPointFourVolt"); }
        }
        public bool ThreeVolt
        {
            get { return m_ThreeVolt; }
            set { m_ThreeVolt = value; OnPropertyChanged("ThreeVolt"); }
        }
        /// <summary>
        /// There are eight GreaterThan flags in this group, all plain, uncoupled booleans with
        /// their own notifications. As with the voltage flags, any one-of-many rule has to be
        /// applied where they are set or read.
        /// </summary>
        public bool GreaterThanOne
        {
            get { return m_GreaterThanOne; }
            set { m_GreaterThanOne = value; OnPropertyChanged("GreaterThanOne"); }
        }
        public bool GreaterThanTwo
        {
            get { return m_GreaterThanTwo; }
            set { m_GreaterThanTwo = value; OnPropertyChanged("GreaterThanTwo"); }
        }
        public bool GreaterThanThree
        {
            get { return m_GreaterThanThree; }
            set { m_GreaterThanThree = value; OnPropertyChanged("GreaterThanThree"); }
        }
        public bool GreaterThanFive
        {
            get { return m_GreaterThanFive; }
            set { m_GreaterThanFive = value; OnPropertyChanged("GreaterThanFive"); }
        }
        /// <summary>
        /// The Point flags are separate fields from the whole-number ones. A change to
        /// GreaterThanPointThree raises only its own name, so views bound to the other flags are
        /// not refreshed by it.
        /// </summary>
        public bool GreaterThanPointThree
        {
            get { return m_GreaterThanPointThree; }
            set { m_GreaterThanPointThree = value; OnPropertyChanged("GreaterThanPointThree"); }
        }
        public bool GreaterThanPointFive
        {
            get { return m_GreaterThanPointFive; }
            set { m_GreaterThanPointFive = value; OnPropertyChanged("GreaterThanPointFive"); }
        }
        public bool GreaterThanSeven
        {
            get { return m_GreaterThanSeven; }
            set { m_GreaterThanSeven = value; OnPropertyChanged("GreaterThanSeven"); }
        }
        public bool GreaterThanTen
        {
            get { return m_GreaterThanTen; }
            set { m_GreaterThanTen = value; OnPropertyChanged("GreaterThanTen"); }
        }

        /// <summary>
        /// Like TxtEnergyHarvestingConfig, this holds raw text unvalidated. Its notification does
        /// not refresh any of the event flags below.
        /// </summary>
        public string TxtEventDetectionConfig
        {
            get { return m_TxtEventDetectionConfig; }
            set { m_TxtEventDetectionConfig = value; OnPropertyChanged("TxtEventDetectionConfig"); }
        }
        /// <summary>
        /// DisableED sits beside NFCFieldDetect and NDEFMsg_TLV_Length but does not clear them. All
        /// three can be true at once unless the code that assigns them prevents it.
        /// </summary>
        public bool DisableED
        {
            get { return m_DisableED; }
            set { m_DisableED = value; OnPropertyChanged("DisableED"); }
        }
        public bool NFCFieldDetect
        {
            get { return m_NFCFieldDetect; }
            set { m_NFCFieldDetect = value; OnPropertyChanged("NFCFieldDetect"); }
        }
        public bool NDEFMsg_TLV_Length
        {
            get { return m_NDEFMsg_TLV_Length; }
            set { m_NDEFMsg_TLV_Length = value; OnPropertyChanged("NDEFMsg_TLV_Length"); }
        }

        /// <summary>
        /// I2CtoNFC and NFCtoI2C are two independent booleans. These setters let both be true or
        /// both false, so whatever combines them must handle all four combinations.
        /// </summary>
        public bool I2CtoNFC
        {
            get { return m_I2CtoNFC; }
            set { m_I2CtoNFC = value; OnPropertyChanged("I2CtoNFC"); }
        }
        public bool NFCtoI2C
        {
            get { return m_NFCtoI2C; }
            set { m_NFCtoI2C = value; OnPropertyChanged("NFCtoI2C"); }
        }
        public bool StandbyMode
        {
            get { return m_StandbyMode; }
            set { m_StandbyMode = value; OnPropertyChanged("StandbyMode"); }
        }
        /// <summary>
        /// PWMEnable is separate from the PWM0 and PWM1 resolution flags. Turning it off leaves
        /// their values untouched.
        /// </summary>
        public bool PWMEnable
        {
            get { return m_PWMEnable; }
            set { m_PWMEnable = value; OnPropertyChanged("PWMEnable"); }
        }
        public bool ArbiterLockEnable
        {
            get { return m_ArbiterLockEnable; }
            set { m_ArbiterLockEnable = value; OnPropertyChanged("ArbiterLockEnable"); }
        }
        /// <summary>
        /// The read and write synch-block flags are stored separately. Each one raises only its own
        /// notification.
        /// </summary>
        public bool ReadFromSynchBlock
        {
            get { return m_ReadFromSynchBlock; }
            set { m_ReadFromSynchBlock = value; OnPropertyChanged("ReadFromSynchBlock"); }
        }
        public bool WriteToSynchBlock
        {
            get { return m_WriteToSynchBlock; }
            set { m_WriteToSynchBlock = value; OnPropertyChanged("WriteToSynchBlock"); }
        }
        /// <summary>
        /// The indication flags, and SoftwareInterrupt after them, are independent booleans. Their
        /// values are not derived from one another anywhere in this code.
        /// </summary>
        public bool ReadCmdIndication
        {
            get { return m_ReadCmdIndication; }
            set { m_ReadCmdIndication = value; OnPropertyChanged("ReadCmdIndication"); }
        }
        public bool WriteCmdIndication
        {
            get { return m_WriteCmdIndication; }
            set { m_WriteCmdIndication = value; OnPropertyChanged("WriteCmdIndication"); }
        }
        public bool StartOfCmdIndication
        {
            get { return m_StartOfCmdIndication; }
            set { m_StartOfCmdIndication = value; OnPropertyChanged("StartOfCmdIndication"); }
        }
        public bool SoftwareInterrupt
        {
            get { return m_SoftwareInterrupt; }
            set { m_SoftwareInterrupt = value; OnPropertyChanged("SoftwareInterrupt"); }
        }
        /// <summary>
        /// The Is...SessionRegister flags are plain stored booleans with notification, like the
        /// rest. Setting IsSessionRegister does not change any of the more specific
        /// Is...SessionRegister flags, so each must be assigned on its own.
        /// </summary>
        public bool IsSessionRegister
        {
            get { return m_IsSessionRegister; }
            set { m_IsSessionRegister = value; OnPropertyChanged("IsSessionRegister"); }
        }
        public bool IsSynchSessionRegister
        {
            get { return m_IsSynchSessionRegister; }
            set { m_IsSynchSessionRegister = value; OnPropertyChanged("IsSynchSessionRegister"); }
        }
        public bool IsPWMSessionRegister
        {
            get { return m_IsPWMSessionRegister; }
            set { m_IsPWMSessionRegister = value; OnPropertyChanged("IsPWMSessionRegister"); }
        }
        public bool IsGPIOSessionRegister
        {
            get { return m_IsGPIOSessionRegister; }
            set { m_IsGPIOSessionRegister = value; OnPropertyChanged("IsGPIOSessionRegister"); }
        }
        public bool IsWDTSessionRegister
        {
            get { return m_IsWDTSessionRegister; }
            set { m_IsWDTSessionRegister = value; OnPropertyChanged("IsWDTSessionRegister"); }
        }
        public bool IsEHSessionRegister
        {
            get { return m_IsEHSessionRegister; }
            set { m_IsEHSessionRegister = value; OnPropertyChanged("IsEHSessionRegister"); }
        }
        public bool IsEDSessionRegister
        {
            get { return m_IsEDSessionRegister; }
            set { m_IsEDSessionRegister = value; OnPropertyChanged("IsEDSessionRegister"); }
        }
        public bool IsI2CSlaveSessionRegister
        {
            get { return m_IsI2CSlaveSessionRegister; }
            set { m_IsI2CSlaveSessionRegister = value; OnPropertyChanged("IsI2CSlaveSessionRegister"); }
        }

        /// <summary>
        /// The I2C_M status flags notify on every assignment, even when the value is unchanged.
        /// Code that refreshes them from a status read produces one notification per flag each time
        /// it runs.
        /// </summary>
        public bool I2C_M_Busy
        {
            get { return m_I2C_M_Busy; }
            set { m_I2C_M_Busy = value; OnPropertyChanged("I2C_M_Busy"); }
        }
        public bool I2C_M_T_Addr_NAK
        {
            get { return m_I2C_M_T_Addr_NAK; }
            set { m_I2C_M_T_Addr_NAK = value; OnPropertyChanged("I2C_M_T_Addr_NAK"); }
        }
        public bool I2C_M_T_Data_NAK
        {
            get { return m_I2C_M_T_Data_NAK; }
            set { m_I2C_M_T_Data_NAK = value; OnPropertyChanged("I2C_M_T_Data_NAK"); }
        }
        public bool I2C_M_T_Reset
        {
            get { return m_I2C_M_T_Reset; }
            set { m_I2C_M_T_Reset = value; OnPropertyChanged("I2C_M_T_Reset"); }
        }
        public bool I2C_M_T_Successful
        {
            get { return m_I2C_M_T_Successful; }
            set { m_I2C_M_T_Successful = value; OnPropertyChanged("I2C_M_T_Successful"); }
        }
        public bool I2C_M_WDT_Expired
        {
            get { return m_I2C_M_WDT_Expired; }
            set { m_I2C_M_WDT_Expired = value; OnPropertyChanged("I2C_M_WDT_Expired"); }
        }
        /// <summary>
        /// The register text properties store strings verbatim. Turning them into numbers, and
        /// handling empty or malformed text, is left to the code that consumes them.
        /// </summary>
        public string TxtResetReg
        {
            get { return m_TxtResetReg; }
            set { m_TxtResetReg = value; OnPropertyChanged("TxtResetReg"); }
        }
        public string TxtClearEventReg
        {
            get { return m_TxtClearEventReg; }
            set { m_TxtClearEventReg = value; OnPropertyChanged("TxtClearEventReg"); }
        }
        public string TxtI2C_Master_Add_Reg
        {
            get { return m_TxtI2C_Master_Add_Reg; }
            set { m_TxtI2C_Master_Add_Reg = value; OnPropertyChanged("TxtI2C_Master_Add_Reg"); }
        }
        public string TxtI2C_Master_Len_Reg
        {
            get { return m_TxtI2C_Master_Len_Reg; }
            set { m_TxtI2C_Master_Len_Reg = value; OnPropertyChanged("TxtI2C_Master_Len_Reg"); }
        }
        /// <summary>
        /// TxtI2CMasterStatus is a text value held beside the I2C_M flags. Setting it does not
        /// update those flags, and setting them does not update it.
        /// </summary>
        public string TxtI2CMasterStatus
        {
            get { return m_TxtI2CMasterStatus; }
            set { m_TxtI2CMasterStatus = value; OnPropertyChanged("TxtI2CMasterStatus"); }
        }
        #endregion

        #region Commands

        /// <summary>
        /// The command is created lazily. On the first read m_ReadUIDSignature is null, so the
        /// right side of ?? builds a RelayCommand, stores it in the field and returns it as the
        /// value of the assignment. Every later read finds the field set and returns that same
        /// instance, so every binding shares one command object.
        /// </summary>
        public ICommand ReadUIDSignature
        {

            get
            {
                // The delegate types fix the handler signatures. Execute_ReadUIDSignature must
                // take one object and return nothing, and CanExecuteCommand must take one object
                // and return bool. Both are bound to this instance, so the command acts on this
                // object's state.
                return m_ReadUIDSignature ??
                     (m_ReadUIDSignature = new RelayCommand(new Action<object>(Execute_ReadUIDSignature), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// Read and write commands are separate objects with separate handlers. Each still uses
        /// CanExecuteCommand, so both are enabled or disabled under the same rule.
        /// </summary>
        public ICommand WriteUIDSignature
        {

            get
            {
                return m_WriteUIDSignature ??
                     (m_WriteUIDSignature = new RelayCommand(new Action<object>(Execute_WriteUIDSignature), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The same lazy, cached construction is used for the config-header pair. Reading the
        /// property only creates the command; execution happens when the command is invoked.
        /// </summary>
        public ICommand ReadConfigHeader
        {

            get
            {
                return m_ReadConfigHeader ??
                     (m_ReadConfigHeader = new RelayCommand(new Action<object>(Execute_ReadConfigHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteConfigHeader
        {

            get
            {
                return m_WriteConfigHeader ??
                     (m_WriteConfigHeader = new RelayCommand(new Action<object>(Execute_WriteConfigHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }


        /// <summary>
        /// Each command gets its own backing field, so caching one command never affects another.
        /// If two properties ever wrote to the same field, they would return each other's command.
        /// </summary>
        public ICommand ReadCustID
        {

            get
            {
                return m_ReadCustID ??
                     (m_ReadCustID = new RelayCommand(new Action<object>(Execute_ReadCustID), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteCustID
        {

            get
            {
                return m_WriteCustID ??
                     (m_WriteCustID = new RelayCommand(new Action<object>(Execute_WriteCustID), new Predicate<object>(CanExecuteCommand)));
            }
        }


        /// <summary>
        /// The crypto-header commands follow the same pattern. Only the Execute_ target differs,
        /// which is the whole difference in behaviour between these properties.
        /// </summary>
        public ICommand ReadGlobalCryptoHeader
        {

            get
            {
                return m_ReadGlobalCryptoHeader ??
                     (m_ReadGlobalCryptoHeader = new RelayCommand(new Action<object>(Execute_ReadGlobalCryptoHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteGlobalCryptoHeader
        {

            get
            {
                return m_WriteGlobalCryptoHeader ??
                     (m_WriteGlobalCryptoHeader = new RelayCommand(new Action<object>(Execute_WriteGlobalCryptoHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// Because construction waits until first access, a command that no view ever reads is
        /// never created.
        /// </summary>
        public ICommand ReadCryptoConfigHeader
        {

            get
            {
                return m_ReadCryptoConfigHeader ??
                     (m_ReadCryptoConfigHeader = new RelayCommand(new Action<object>(Execute_ReadCryptoConfigHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteCryptoConfigHeader
        {

            get
            {
                return m_WriteCryptoConfigHeader ??
                     (m_WriteCryptoConfigHeader = new RelayCommand(new Action<object>(Execute_WriteCryptoConfigHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }



        /// <summary>
        /// The authentication commands share the common enable check. There is no per-command
        /// predicate, so a command cannot be disabled on its own without changing this
        /// construction.
        /// </summary>
        public ICommand ReadAuthentication
        {

            get
            {
                return m_ReadAuthentication ??
                     (m_ReadAuthentication = new RelayCommand(new Action<object>(Execute_ReadAuthentication), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteAuthentication
        {

            get
            {
                return m_WriteAuthentication ??
                     (m_WriteAuthentication = new RelayCommand(new Action<object>(Execute_WriteAuthentication), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The key-header commands have one read command and three write commands, numbered 0 to 2.
        /// Each write command maps to the Execute_ method with the matching suffix.
        /// </summary>
        public ICommand ReadKeyHeaderPrivileges
        {

            get
            {
                return m_ReadKeyHeaderPrivileges ??
                     (m_ReadKeyHeaderPrivileges = new RelayCommand(new Action<object>(Execute_ReadKeyHeaderPrivileges), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The suffix on the property, the field and the Execute_ method must agree. A mismatch
        /// would still compile but would run another header's handler.
        /// </summary>
        public ICommand WriteKeyHeader0
        {

            get
            {
                return m_WriteKeyHeader0 ??
                     (m_WriteKeyHeader0 = new RelayCommand(new Action<object>(Execute_WriteKeyHeader0), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteKeyHeader1
        {

            get
            {
                return m_WriteKeyHeader1 ??
                     (m_WriteKeyHeader1 = new RelayCommand(new Action<object>(Execute_WriteKeyHeader1), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteKeyHeader2
        {

            get
            {
                return m_WriteKeyHeader2 ??
                     (m_WriteKeyHeader2 = new RelayCommand(new Action<object>(Execute_WriteKeyHeader2), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The ComilePrivKey commands are built the same way as the others. Their names, fields and
        /// handlers all carry this same spelling, so bindings must use it exactly.
        /// </summary>
        public ICommand ComilePrivKey0
        {

            get
            {
                return m_ComilePrivKey0 ??
                     (m_ComilePrivKey0 = new RelayCommand(new Action<object>(Execute_ComilePrivKey0), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand ComilePrivKey1
        {

            get
            {
                return m_ComilePrivKey1 ??
                     (m_ComilePrivKey1 = new RelayCommand(new Action<object>(Execute_ComilePrivKey1), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand ComilePrivKey2
        {

            get
            {
                return m_ComilePrivKey2 ??
                     (m_ComilePrivKey2 = new RelayCommand(new Action<object>(Execute_ComilePrivKey2), new Predicate<object>(CanExecuteCommand)));
            }
        }


        /// <summary>
        /// The key-privilege writes are numbered 0 to 2 like the key headers, and each is its own
        /// cached instance with its own handler.
        /// </summary>
        public ICommand WriteKeyPrivilege0
        {

            get
            {
                return m_WriteKeyPrivilege0 ??
                     (m_WriteKeyPrivilege0 = new RelayCommand(new Action<object>(Execute_WriteKeyPrivilege0), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteKeyPrivilege1
        {

            get
            {
                return m_WriteKeyPrivilege1 ??
                     (m_WriteKeyPrivilege1 = new RelayCommand(new Action<object>(Execute_WriteKeyPrivilege1), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteKeyPrivilege2
        {

            get
            {
                return m_WriteKeyPrivilege2 ??
                     (m_WriteKeyPrivilege2 = new RelayCommand(new Action<object>(Execute_WriteKeyPrivilege2), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The read-key commands run from 0 to 3, with four separate fields and handlers. Each one
        /// is created independently on first access.
        /// </summary>
        public ICommand ReadKey0
        {

            get
            {
                return m_ReadKey0 ??
                     (m_ReadKey0 = new RelayCommand(new Action<object>(Execute_ReadKey0), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand ReadKey1
        {

            get
            {
                return m_ReadKey1 ??
                     (m_ReadKey1 = new RelayCommand(new Action<object>(Execute_ReadKey1), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand ReadKey2
        {

            get
            {
                return m_ReadKey2 ??
                     (m_ReadKey2 = new RelayCommand(new Action<object>(Execute_ReadKey2), new Predicate<object>(CanExecuteCommand)));
            }
        }
        public ICommand ReadKey3
        {

            get
            {
                return m_ReadKey3 ??
                     (m_ReadKey3 = new RelayCommand(new Action<object>(Execute_ReadKey3), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The write-key commands use the same lazy caching. Each invokes its own Execute_WriteKey
        /// handler with whatever parameter the binding supplies.
        /// </summary>
        public ICommand WriteKey0
        {

            get
            {
                return m_WriteKey0 ??
                     (m_WriteKey0 = new RelayCommand(new Action<object>(Execute_WriteKey0), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteKey1
        {

            get
            {
                return m_WriteKey1 ??
                     (m_WriteKey1 = new RelayCommand(new Action<object>(Execute_WriteKey1), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteKey2
        {

            get
            {
                return m_WriteKey2 ??
                     (m_WriteKey2 = new RelayCommand(new Action<object>(Execute_WriteKey2), new Predicate<object>(CanExecuteCommand)));
            }
        }

        // Read/Write All
        public ICommand ReadAllData
        {

            // ReadAllData and WriteAllData are ordinary cached commands like the rest. Nothing in
            // this construction orders them against, or groups them with, the individual read and
            // write commands.
            get
            {
                return m_ReadAllData ??
                     (m_ReadAllData = new RelayCommand(new Action<object>(Execute_ReadAllData), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteAllData
        {

            get
            {
                return m_WriteAllData ??
                     (m_WriteAllData = new RelayCommand(new Action<object>(Execute_WriteAllData), new Predicate<object>(CanExecuteCommand)));
            }
        }

        // Read/Write AFI
        public ICommand ReadAFI
        {

            // AFI read and write each have their own cached command. The shared predicate means
            // they become available together.
            get
            {
                return m_ReadAFI ??
                     (m_ReadAFI = new RelayCommand(new Action<object>(Execute_ReadAFI), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteAFI
        {

            get
            {
                return m_WriteAFI ??
                     (m_WriteAFI = new RelayCommand(new Action<object>(Execute_WriteAFI), new Predicate<object>(CanExecuteCommand)));
            }
        }

        // Read/Write DSFID
        public ICommand ReadDSFID
        {

            // The DSFID pair follows the same construction. Only the handler target differs.
            get
            {
                return m_ReadDSFID ??
                     (m_ReadDSFID = new RelayCommand(new Action<object>(Execute_ReadDSFID), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteDSFID
        {

            get
            {
                return m_WriteDSFID ??
                     (m_WriteDSFID = new RelayCommand(new Action<object>(Execute_WriteDSFID), new Predicate<object>(CanExecuteCommand)));
            }
        }

        // Read/Write EAS ID
        public ICommand ReadEASID
        {

            // The EASID pair is built the same way, bound to Execute_ReadEASID and
            // Execute_WriteEASID.
            get
            {
                return m_ReadEASID ??
                     (m_ReadEASID = new RelayCommand(new Action<object>(Execute_ReadEASID), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteEASID
        {

            get
            {
                return m_WriteEASID ??
                     (m_WriteEASID = new RelayCommand(new Action<object>(Execute_WriteEASID), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// Each plain password has its own write command and handler, while all of them are read
        /// back through the single ReadPlainPasswords command below.
        /// </summary>
        public ICommand WritePlainReadPwd
        {

            get
            {
                return m_WritePlainReadPwd ??
                     (m_WritePlainReadPwd = new RelayCommand(new Action<object>(Execute_WritePlainReadPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WritePlainWritePwd
        {

            get
            {
                return m_WritePlainWritePwd ??
                     (m_WritePlainWritePwd = new RelayCommand(new Action<object>(Execute_WritePlainWritePwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WritePlainPrivacyPwd
        {

            get
            {
                return m_WritePlainPrivacyPwd ??
                     (m_WritePlainPrivacyPwd = new RelayCommand(new Action<object>(Execute_WritePlainPrivacyPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WritePlainDestroyPwd
        {

            get
            {
                return m_WritePlainDestroyPwd ??
                     (m_WritePlainDestroyPwd = new RelayCommand(new Action<object>(Execute_WritePlainDestroyPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }
        /// <summary>
        /// The EAS, RR and RW password writes are further members of the plain-password set, each
        /// cached in its own field.
        /// </summary>
        public ICommand WritePlainEASPwd
        {

            get
            {
                return m_WritePlainEASPwd ??
                     (m_WritePlainEASPwd = new RelayCommand(new Action<object>(Execute_WritePlainEASPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WritePlainRRPwd
        {

            get
            {
                return m_WritePlainRRPwd ??
                     (m_WritePlainRRPwd = new RelayCommand(new Action<object>(Execute_WritePlainRRPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }
        public ICommand WritePlainRWPwd
        {

            get
            {
                return m_WritePlainRWPwd ??
                     (m_WritePlainRWPwd = new RelayCommand(new Action<object>(Execute_WritePlainRWPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand ReadPlainPasswords
        {
            // This getter builds and caches its command exactly like the other command properties,
            // even though its layout differs slightly.
            get
            {
                return m_ReadPlainPasswords ??
                    (m_ReadPlainPasswords = new RelayCommand(new Action<object>(Execute_ReadPlainPasswords), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The I2C passwords mirror the plain ones: one command reads them, and a separate write
        /// command exists for each I2C password.
        /// </summary>
        public ICommand ReadI2CPasswords
        {

            get
            {
                return m_ReadI2CPasswords ??
                     (m_ReadI2CPasswords = new RelayCommand(new Action<object>(Execute_ReadI2CPasswords), new Predicate<object>(CanExecuteCommand)));
            }
        }
        public ICommand WriteI2CReadPwd
        {

            get
            {
                return m_WriteI2CReadPwd ??
                     (m_WriteI2CReadPwd = new RelayCommand(new Action<object>(Execute_WriteI2CReadPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteI2CWritePwd
        {

            get
            {
                return m_WriteI2CWritePwd ??
                     (m_WriteI2CWritePwd = new RelayCommand(new Action<object>(Execute_WriteI2CWritePwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// The restricted read and write password commands are distinct from the unrestricted I2C
        /// ones, with their own fields and handlers.
        /// </summary>
        public ICommand WriteI2CRestrictedReadPwd
        {

            get
            {
                return m_WriteI2CRestrictedReadPwd ??
                     (m_WriteI2CRestrictedReadPwd = new RelayCommand(new Action<object>(Execute_WriteI2CRestrictedReadPwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        public ICommand WriteI2CRestrictedWritePwd
        {

            get
            {
                return m_WriteI2CRestrictedWritePwd ??
                     (m_WriteI2CRestrictedWritePwd = new RelayCommand(new Action<object>(Execute_WriteI2CRestrictedWritePwd), new Predicate<object>(CanExecuteCommand)));
            }
        }

        /// <summary>
        /// ReadI2CKeyHeader comes last and uses the same lazy construction. Like every command
        /// here, it is enabled only when CanExecuteCommand allows it.
        /// </summary>
        public ICommand ReadI2CKeyHeader
        {

            get
            {
                return m_ReadI2CKeyHeader ??
                     (m_ReadI2CKeyHeader = new RelayCommand(new Action<object>(Execute_ReadI2CKeyHeader), new Predicate<object>(CanExecuteCommand)));
            }
        }
        #endregion
    }
}
