/*
 * Exposes bindable state and commands for a WPF editing view. Each value property stores into its
 * private m_ field and then calls OnPropertyChanged with its own name, so any PropertyChanged
 * listener learns of the change. Each ICommand property lazily builds one RelayCommand on its
 * first read and caches it in its m_ field. The bool and Txt properties are grouped under regions
 * named for configuration, event detection and I2C registers. No setter here validates, converts
 * or links one value to another. Every command pairs its own Execute_ handler with the one
 * CanExecuteCommand predicate.
 */
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Log;
namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CActiveEditUserSettings : INotifyPropertyChanged
    {
        #region Tamper Loop - GPIO Configuration Register

        /// <summary>
        /// The setter stores first and notifies second, so a PropertyChanged handler that reads
        /// GPIO1PadEnable back already sees the new value. There is no equality check, so assigning
        /// the current value still raises a notification.
        /// </summary>
        public bool GPIO1PadEnable
        {
            get { return m_GPIO1PadEnable; }
            // The literal passed to OnPropertyChanged must stay identical to the property name.
            // Listeners that filter PropertyChanged by name, such as WPF bindings, ignore a string
            // that does not match, so renaming the property means updating this literal as well.
            set { m_GPIO1PadEnable = value; OnPropertyChanged("GPIO1PadEnable"); }
        }
        /// <summary>
        /// The GPIO0 and GPIO1 slew flags are separate fields, so setting either one never touches
        /// the other or GPIO1PadEnable.
        /// </summary>
        public bool GPIO0SlewEnable
        {
            get { return m_GPIO0SlewEnable; }
            set { m_GPIO0SlewEnable = value; OnPropertyChanged("GPIO0SlewEnable"); }
        }

        public bool GPIO1SlewEnable
        {
            get { return m_GPIO1SlewEnable; }
            set { m_GPIO1SlewEnable = value; OnPropertyChanged("GPIO1SlewEnable"); }
        }

        /// <summary>
        /// No format check is made here: null, empty or malformed text is stored and announced
        /// unchanged. Setting this text does not update any of the bool flags, and the flag setters
        /// never rewrite it, so the two can disagree if only one side is assigned.
        /// </summary>
        public string TxtPWMConfig
        {
            get { return m_TxtPWMConfig; }
            set { m_TxtPWMConfig = value; OnPropertyChanged("TxtPWMConfig"); }
        }

        #endregion
        #region PWM and GPIO Configuration Register

        /// <summary>
        /// Each pad flag in this region has its own field, and turning one on does not clear the
        /// matching SCL or SDA flags. For example, GPIO_PWM0_SCL_PADEnable and GPIO_SCL_PADEnable
        /// can both be true at once, since no setter here rejects that combination.
        /// </summary>
        public bool GPIO_PWM0_SCL_PADEnable
        {
            get { return m_GPIO_PWM0_SCL_PADEnable; }
            set
            {
                // The multi-line body behaves the same as the one-line setters above: it stores
                // the value and then raises the change.
                m_GPIO_PWM0_SCL_PADEnable = value;
                OnPropertyChanged("GPIO_PWM0_SCL_PADEnable");
            }
        }

        public bool GPIO_PWM1_SDA_PADEnable
        {
            get { return m_GPIO_PWM1_SDA_PADEnable; }
            set
            {
                m_GPIO_PWM1_SDA_PADEnable = value;
                OnPropertyChanged("GPIO_PWM1_SDA_PADEnable");
            }
        }

        /// <summary>
        /// The plain SCL and SDA pad flags are kept apart from the PWM-named pad flags above, so
        /// changing one set leaves the other as it was.
        /// </summary>
        public bool GPIO_SCL_PADEnable
        {
            get { return m_GPIO_SCL_PADEnable; }
            set
            {
                m_GPIO_SCL_PADEnable = value;
                OnPropertyChanged("GPIO_SCL_PADEnable");
            }
        }
        public bool GPIO_SDA_PADEnable
        {
            get { return m_GPIO_SDA_PADEnable; }
            set
            {
                m_GPIO_SDA_PADEnable = value;
                OnPropertyChanged("GPIO_SDA_PADEnable");
            }
        }
        /// <summary>
        /// The IN flag for a pad and its OUT flag further down are stored separately, so both can
        /// be true together. Nothing in these setters reconciles direction.
        /// </summary>
        public bool GPIO_SCL_PAD_INEnable
        {
            get { return m_GPIO_SCL_PAD_INEnable; }
            set
            {
                m_GPIO_SCL_PAD_INEnable = value;
                OnPropertyChanged("GPIO_SCL_PAD_INEnable");
            }
        }

        public bool GPIO_SDA_PAD_INEnable
        {
            get { return m_GPIO_SDA_PAD_INEnable; }
            set
            {
                m_GPIO_SDA_PAD_INEnable = value;
                OnPropertyChanged("GPIO_SDA_PAD_INEnable");
            }
        }
        /// <summary>
        /// This OUT flag mirrors GPIO_SCL_PAD_INEnable. Setting it never clears the IN flag, so any
        /// rule that keeps direction exclusive has to be applied by whatever assigns these values.
        /// </summary>
        public bool GPIO_SCL_PAD_OUTEnable
        {
            get { return m_GPIO_SCL_PAD_OUTEnable; }
            set
            {
                m_GPIO_SCL_PAD_OUTEnable = value;
                OnPropertyChanged("GPIO_SCL_PAD_OUTEnable");
            }
        }
        public bool GPIO_SDA_PAD_OUTEnable
        {
            get { return m_GPIO_SDA_PAD_OUTEnable; }
            set
            {
                m_GPIO_SDA_PAD_OUTEnable = value;
                OnPropertyChanged("GPIO_SDA_PAD_OUTEnable");
            }
        }
        /// <summary>
        /// PWM0_SixBit, PWM0_EightBit, PWM0_TenBit and PWM0_TweleveBit are four independent bools,
        /// and no setter clears the others. For example, setting PWM0_TenBit true after PWM0_SixBit
        /// was true leaves both true unless PWM0_SixBit is also set false.
        /// </summary>
        public bool PWM0_SixBit
        {
            get { return m_PWM0_SixBit; }
            set
            {
                m_PWM0_SixBit = value;
                OnPropertyChanged("PWM0_SixBit");
            }
        }
        public bool PWM0_EightBit
        {
            get { return m_PWM0_EightBit; }
            set
            {
                m_PWM0_EightBit = value;
                OnPropertyChanged("PWM0_EightBit");
            }
        }
        public bool PWM0_TenBit
        {
            get { return m_PWM0_TenBit; }
            set
            {
                m_PWM0_TenBit = value;
                OnPropertyChanged("PWM0_TenBit");
            }
        }
        /// <summary>
        /// The spelling TweleveBit is also the name raised below, so a binding path must use that
        /// exact spelling to receive the notification.
        /// </summary>
        public bool PWM0_TweleveBit
        {
            get { return m_PWM0_TweleveBit; }
            set
            {
                m_PWM0_TweleveBit = value;
                OnPropertyChanged("PWM0_TweleveBit");
            }
        }
        /// <summary>
        /// The PWM1 resolution flags have their own fields, so changing any PWM0 flag never alters
        /// these, and the reverse holds too.
        /// </summary>
        public bool PWM1_SixBit
        {
            get { return m_PWM1_SixBit; }
            set
            {
                m_PWM1_SixBit = value;
                OnPropertyChanged("PWM1_SixBit");
            }
        }
        public bool PWM1_EightBit
        {
            get { return m_PWM1_EightBit; }
            set
            {
                m_PWM1_EightBit = value;
                OnPropertyChanged("PWM1_EightBit");
            }
        }
        public bool PWM1_TenBit
        {
            get { return m_PWM1_TenBit; }
            set
            {
                m_PWM1_TenBit = value;
                OnPropertyChanged("PWM1_TenBit");
            }
        }
        /// <summary>
        /// This is the last of the eight resolution flags, four for each PWM channel. Each one
        /// raises only its own name, so a listener watching a single flag hears nothing when a
        /// sibling flag changes.
        /// </summary>
        public bool PWM1_TweleveBit
        {
            get { return m_PWM1_TweleveBit; }
            set
            {
                m_PWM1_TweleveBit = value;
                OnPropertyChanged("PWM1_TweleveBit");
            }
        }

        /// <summary>
        /// This register text is held apart from the bool flags in the next region. Assigning it
        /// does not set EHEnable or the voltage flags, and setting those flags does not rebuild
        /// this string.
        /// </summary>
        public string TxtEnergyHarvestingConfig
        {
            get { return m_TxtEnergyHarvestingConfig; }
            set { m_TxtEnergyHarvestingConfig = value; OnPropertyChanged("TxtEnergyHarvestingConfig"); }
        }
        #endregion
        #region Energy Harvesting Configuration Register

        /// <summary>
        /// A plain stored flag. Enabling it does not change EH_VOUT_V, EH_VOUT_I or any voltage or
        /// threshold flag.
        /// </summary>
        public bool EHEnable
        {
            get { return m_EHEnable; }
            set { m_EHEnable = value; OnPropertyChanged("EHEnable"); }
        }

        /// <summary>
        /// EH_VOUT_V and EH_VOUT_I are two separate fields, so both can be true or both false.
        /// Neither setter touches the other.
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
        /// OnepointEightVolt, TwoPointFourVolt and ThreeVolt each keep their own field. For
        /// example, setting ThreeVolt true while TwoPointFourVolt is true leaves both true, because
        /// no setter clears the others.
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
        /// The GreaterThan flags run from GreaterThanPointThree up to GreaterThanTen but are
        /// declared out of numeric order here. Declaration order has no effect on binding or
        /// notification; each flag stores and raises only its own name.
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
        /// GreaterThanPointThree and GreaterThanPointFive sit after GreaterThanFive in the
        /// declaration order. They behave exactly like the other threshold flags.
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
        /// Like the other Txt register properties, this accepts any string, including null, and
        /// stores it without parsing. The event flags that follow are not derived from it.
        /// </summary>
        public string TxtEventDetectionConfig
        {
            get { return m_TxtEventDetectionConfig; }
            set { m_TxtEventDetectionConfig = value; OnPropertyChanged("TxtEventDetectionConfig"); }
        }
        #endregion
        #region Event Detection Configuration Register

        /// <summary>
        /// DisableED is stored independently of the event flags below. Setting it true does not
        /// clear NFCFieldDetect or any other flag here, so the flags keep whatever values they
        /// held.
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
        /// I2CtoNFC and NFCtoI2C are separate fields, so both can be true at once. Neither setter
        /// checks or changes the other.
        /// </summary>
        public bool I2CtoNFC
        {
            get { return m_I2CtoNFC; }
            set { m_I2CtoNFC = value; OnPropertyChanged("I2CtoNFC"); }
        }

        public bool NFCtoI2C
        {
            get { return m_NFCtoI2C; }
            set {  m_NFCtoI2C = value; OnPropertyChanged("NFCtoI2C"); }
        }

        public bool StandbyMode
        {
            get { return m_StandbyMode; }
            set { m_StandbyMode = value; OnPropertyChanged("StandbyMode"); }
        }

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
        /// ReadFromSynchBlock and WriteToSynchBlock are independent flags, and
        /// IsSynchSessionRegister further down does not change either of them.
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
        /// The read, write and start-of-command indication flags are three separate bools. Each one
        /// notifies only under its own name.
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

        /// <summary>
        /// This is the last of the event flags in this region. It is stored and announced like the
        /// others, and no other property changes when it does.
        /// </summary>
        public bool SoftwareInterrupt
        {
            get { return m_SoftwareInterrupt; }
            set { m_SoftwareInterrupt = value; OnPropertyChanged("SoftwareInterrupt"); }
        }

        /// <summary>
        /// Each Is…SessionRegister flag has its own field. IsSessionRegister does not drive
        /// IsSynchSessionRegister, IsPWMSessionRegister or the others, so flipping it leaves the
        /// rest unchanged.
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

        /// <summary>
        /// IsI2CSlaveSessionRegister closes the group of session-register flags. Like each of them,
        /// it raises a change on every assignment, even when the value is the same.
        /// </summary>
        public bool IsI2CSlaveSessionRegister
        {
            get { return m_IsI2CSlaveSessionRegister; }
            set { m_IsI2CSlaveSessionRegister = value; OnPropertyChanged("IsI2CSlaveSessionRegister"); }
        }

        #endregion
        #region  I2C Register 

        /// <summary>
        /// These status flags have public setters just like the configuration flags, so any
        /// assignment raises a change. Several can be true together, such as I2C_M_Busy and
        /// I2C_M_T_Successful, because nothing here ties them to each other.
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
        /// <summary>
        /// I2C_M_T_Reset, I2C_M_T_Successful and I2C_M_WDT_Expired are stored independently of the
        /// two NAK flags above. Setting one does not reset the others.
        /// </summary>
        public bool I2C_M_T_Reset
        {
            get { return m_I2C_M_T_Reset; }
            set { m_I2C_M_T_Reset = value; OnPropertyChanged("I2C_M_T_Reset"); }
        }

        public bool I2C_M_T_Successful
        {
            get { return m_I2C_M_T_Successful; }
            set { m_I2C_M_T_Successful= value; OnPropertyChanged("I2C_M_T_Successful"); }
        }

        public bool I2C_M_WDT_Expired
        {
            get { return m_I2C_M_WDT_Expired; }
            set { m_I2C_M_WDT_Expired = value; OnPropertyChanged("I2C_M_WDT_Expired"); }
        }

        /// <summary>
        /// TxtResetReg and TxtClearEventReg hold free text with no parsing or length check. An
        /// empty or null value is stored and announced unchanged.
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
        /// <summary>
        /// The I2C master address and length texts are not range-checked here. For example, a
        /// length string far larger than any buffer is stored exactly as typed.
        /// </summary>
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
        /// The status text is separate from the I2C_M_ bool flags above. Assigning it does not
        /// update them, and changing them does not rewrite it.
        /// </summary>
        public string TxtI2CMasterStatus
        {
            get { return m_TxtI2CMasterStatus; }
            set { m_TxtI2CMasterStatus = value; OnPropertyChanged("TxtI2CMasterStatus"); }
        }
        #endregion
        #region RelayCommand
        /// <summary>
        /// Each command getter follows the same pattern. It wraps its own Execute_ handler together
        /// with the shared CanExecuteCommand predicate, so one method decides whether every command
        /// in this region is enabled.
        /// </summary>
        public ICommand ReadUIDSignature
        {
            get
            {
                // The null-coalescing assignment builds the RelayCommand on the first get and
                // returns the cached field afterwards, so every binding to ReadUIDSignature
                // receives the same instance. If m_ReadUIDSignature is set back to null, the next
                // get builds a new one.
                return m_ReadUIDSignature ?? (m_ReadUIDSignature = new RelayCommand(Execute_ReadUIDSignature, CanExecuteCommand));
            }
        }
        /// <summary>
        /// This is the write half of the UID signature pair. It has its own cached field, so
        /// reading ReadUIDSignature never creates this command, or the reverse.
        /// </summary>
        public ICommand WriteUIDSignature
        {
            get
            {
                return m_WriteUIDSignature ?? (m_WriteUIDSignature = new RelayCommand(Execute_WriteUIDSignature, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The configuration header and customer ID commands come in read and write pairs. Each
        /// pair shares only CanExecuteCommand, not a field or a handler.
        /// </summary>
        public ICommand ReadConfigHeader
        {
            get
            {
                return m_ReadConfigHeader ?? (m_ReadConfigHeader = new RelayCommand(Execute_ReadConfigHeader, CanExecuteCommand));
            }
        }
        public ICommand WriteConfigHeader
        {
            get
            {
                return m_WriteConfigHeader ?? (m_WriteConfigHeader = new RelayCommand(Execute_WriteConfigHeader, CanExecuteCommand));
            }
        }
        public ICommand ReadCustID
        {
            get
            {
                return m_ReadCustID ?? (m_ReadCustID = new RelayCommand(Execute_ReadCustID, CanExecuteCommand));
            }
        }
        public ICommand WriteCustID
        {
            get
            {
                return m_WriteCustID ?? (m_WriteCustID = new RelayCommand(Execute_WriteCustID, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The global crypto header and crypto configuration header commands follow the same lazy
        /// pattern, each with its own handler.
        /// </summary>
        public ICommand ReadGlobalCryptoHeader
        {
            get
            {
                return m_ReadGlobalCryptoHeader ?? (m_ReadGlobalCryptoHeader = new RelayCommand(Execute_ReadGlobalCryptoHeader, CanExecuteCommand));
            }
        }
        public ICommand WriteGlobalCryptoHeader
        {
            get
            {
                return m_WriteGlobalCryptoHeader ?? (m_WriteGlobalCryptoHeader = new RelayCommand(Execute_WriteGlobalCryptoHeader, CanExecuteCommand));
            }
        }
        public ICommand ReadCryptoConfigHeader
        {
            get
            {
                return m_ReadCryptoConfigHeader ?? (m_ReadCryptoConfigHeader = new RelayCommand(Execute_ReadCryptoConfigHeader, CanExecuteCommand));
            }
        }
        public ICommand WriteCryptoConfigHeader
        {
            get
            {
                return m_WriteCryptoConfigHeader ?? (m_WriteCryptoConfigHeader = new RelayCommand(Execute_WriteCryptoConfigHeader, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The authentication read and write commands are created only when first read, like the
        /// others. Until a binding or caller reads the property, its field stays null.
        /// </summary>
        public ICommand ReadAuthentication
        {
            get
            {
                return m_ReadAuthentication ?? (m_ReadAuthentication = new RelayCommand(Execute_ReadAuthentication, CanExecuteCommand));
            }
        }
        public ICommand WriteAuthentication
        {
            get
            {
                return m_WriteAuthentication ?? (m_WriteAuthentication = new RelayCommand(Execute_WriteAuthentication, CanExecuteCommand));
            }
        }
        /// <summary>
        /// A single read command covers key headers and privileges, while the writes are split by
        /// number into separate key-header and key-privilege commands below.
        /// </summary>
        public ICommand ReadKeyHeaderPrivileges
        {
            get
            {
                return m_ReadKeyHeaderPrivileges ?? (m_ReadKeyHeaderPrivileges = new RelayCommand(Execute_ReadKeyHeaderPrivileges, CanExecuteCommand));
            }
        }
        /// <summary>
        /// WriteKeyHeader0, WriteKeyHeader1 and WriteKeyHeader2 each keep their own cached field
        /// and handler. The index in the name selects which Execute_ method runs.
        /// </summary>
        public ICommand WriteKeyHeader0
        {
            get
            {
                return m_WriteKeyHeader0 ?? (m_WriteKeyHeader0 = new RelayCommand(Execute_WriteKeyHeader0, CanExecuteCommand));
            }
        }
        public ICommand WriteKeyHeader1
        {
            get
            {
                return m_WriteKeyHeader1 ?? (m_WriteKeyHeader1 = new RelayCommand(Execute_WriteKeyHeader1, CanExecuteCommand));
            }
        }
        public ICommand WriteKeyHeader2
        {
            get
            {
                return m_WriteKeyHeader2 ?? (m_WriteKeyHeader2 = new RelayCommand(Execute_WriteKeyHeader2, CanExecuteCommand));
            }
        }
        /// <summary>
        /// ComilePrivKey0 to ComilePrivKey2 are named as declared. A binding must use this exact
        /// spelling, because it is the property name.
        /// </summary>
        public ICommand ComilePrivKey0
        {
            get
            {
                return m_ComilePrivKey0 ?? (m_ComilePrivKey0 = new RelayCommand(Execute_ComilePrivKey0, CanExecuteCommand));
            }
        }
        public ICommand ComilePrivKey1
        {
            get
            {
                return m_ComilePrivKey1 ?? (m_ComilePrivKey1 = new RelayCommand(Execute_ComilePrivKey1, CanExecuteCommand));
            }
        }
        public ICommand ComilePrivKey2
        {
            get
            {
                return m_ComilePrivKey2 ?? (m_ComilePrivKey2 = new RelayCommand(Execute_ComilePrivKey2, CanExecuteCommand));
            }
        }
        /// <summary>
        /// WriteKeyPrivilege0 to WriteKeyPrivilege2 follow the numbering of the key-header commands
        /// above, one command per index.
        /// </summary>
        public ICommand WriteKeyPrivilege0
        {
            get
            {
                return m_WriteKeyPrivilege0 ?? (m_WriteKeyPrivilege0 = new RelayCommand(Execute_WriteKeyPrivilege0, CanExecuteCommand));
            }
        }
        public ICommand WriteKeyPrivilege1
        {
            get
            {
                return m_WriteKeyPrivilege1 ?? (m_WriteKeyPrivilege1 = new RelayCommand(Execute_WriteKeyPrivilege1, CanExecuteCommand));
            }
        }
        public ICommand WriteKeyPrivilege2
        {
            get
            {
                return m_WriteKeyPrivilege2 ?? (m_WriteKeyPrivilege2 = new RelayCommand(Execute_WriteKeyPrivilege2, CanExecuteCommand));
            }
        }
        /// <summary>
        /// There are four read commands, ReadKey0 to ReadKey3, while the write commands run only
        /// from WriteKey0 to WriteKey2. Each one is a separate RelayCommand bound to its own
        /// handler.
        /// </summary>
        public ICommand ReadKey0
        {
            get
            {
                return m_ReadKey0 ?? (m_ReadKey0 = new RelayCommand(Execute_ReadKey0, CanExecuteCommand));
            }
        }
        public ICommand ReadKey1
        {
            get
            {
                return m_ReadKey1 ?? (m_ReadKey1 = new RelayCommand(Execute_ReadKey1, CanExecuteCommand));
            }
        }
        public ICommand ReadKey2
        {
            get
            {
                return m_ReadKey2 ?? (m_ReadKey2 = new RelayCommand(Execute_ReadKey2, CanExecuteCommand));
            }
        }
        public ICommand ReadKey3
        {
            get
            {
                return m_ReadKey3 ?? (m_ReadKey3 = new RelayCommand(Execute_ReadKey3, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The key write commands are cached independently of the read commands, so using ReadKey0
        /// never creates WriteKey0.
        /// </summary>
        public ICommand WriteKey0
        {
            get
            {
                return m_WriteKey0 ?? (m_WriteKey0 = new RelayCommand(Execute_WriteKey0, CanExecuteCommand));
            }
        }
        public ICommand WriteKey1
        {
            get
            {
                return m_WriteKey1 ?? (m_WriteKey1 = new RelayCommand(Execute_WriteKey1, CanExecuteCommand));
            }
        }
        public ICommand WriteKey2
        {
            get
            {
                return m_WriteKey2 ?? (m_WriteKey2 = new RelayCommand(Execute_WriteKey2, CanExecuteCommand));
            }
        }
        /// <summary>
        /// ReadAllData and WriteAllData are ordinary cached commands. Their handlers are chosen by
        /// name, like those of the single-item commands.
        /// </summary>
        public ICommand ReadAllData
        {
            get
            {
                return m_ReadAllData ?? (m_ReadAllData = new RelayCommand(Execute_ReadAllData, CanExecuteCommand));
            }
        }
        public ICommand WriteAllData
        {
            get
            {
                return m_WriteAllData ?? (m_WriteAllData = new RelayCommand(Execute_WriteAllData, CanExecuteCommand));
            }
        }
        /// <summary>
        /// AFI, DSFID and EASID each get a read and write pair, so there are six commands in all,
        /// every one with its own field.
        /// </summary>
        public ICommand ReadAFI
        {
            get
            {
                return m_ReadAFI ?? (m_ReadAFI = new RelayCommand(Execute_ReadAFI, CanExecuteCommand));
            }
        }
        public ICommand WriteAFI
        {
            get
            {
                return m_WriteAFI ?? (m_WriteAFI = new RelayCommand(Execute_WriteAFI, CanExecuteCommand));
            }
        }
        public ICommand ReadDSFID
        {
            get
            {
                return m_ReadDSFID ?? (m_ReadDSFID = new RelayCommand(Execute_ReadDSFID, CanExecuteCommand));
            }
        }
        public ICommand WriteDSFID
        {
            get
            {
                return m_WriteDSFID ?? (m_WriteDSFID = new RelayCommand(Execute_WriteDSFID, CanExecuteCommand));
            }
        }
        public ICommand ReadEASID
        {
            get
            {
                return m_ReadEASID ?? (m_ReadEASID = new RelayCommand(Execute_ReadEASID, CanExecuteCommand));
            }
        }
        public ICommand WriteEASID
        {
            get
            {
                return m_WriteEASID ?? (m_WriteEASID = new RelayCommand(Execute_WriteEASID, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The WritePlain commands number seven in total, from WritePlainReadPwd to
        /// WritePlainRWPwd. A single ReadPlainPasswords command below serves as their read side.
        /// </summary>
        public ICommand WritePlainReadPwd
        {
            get
            {
                return m_WritePlainReadPwd ?? (m_WritePlainReadPwd = new RelayCommand(Execute_WritePlainReadPwd, CanExecuteCommand));
            }
        }
        public ICommand WritePlainWritePwd
        {
            get
            {
                return m_WritePlainWritePwd ?? (m_WritePlainWritePwd = new RelayCommand(Execute_WritePlainWritePwd, CanExecuteCommand));
            }
        }
        public ICommand WritePlainPrivacyPwd
        {
            get
            {
                return m_WritePlainPrivacyPwd ?? (m_WritePlainPrivacyPwd = new RelayCommand(Execute_WritePlainPrivacyPwd, CanExecuteCommand));
            }
        }
        public ICommand WritePlainDestroyPwd
        {
            get
            {
                return m_WritePlainDestroyPwd ?? (m_WritePlainDestroyPwd = new RelayCommand(Execute_WritePlainDestroyPwd, CanExecuteCommand));
            }
        }
        public ICommand WritePlainEASPwd
        {
            get
            {
                return m_WritePlainEASPwd ?? (m_WritePlainEASPwd = new RelayCommand(Execute_WritePlainEASPwd, CanExecuteCommand));
            }
        }   
        public ICommand WritePlainRRPwd
        {
            get
            {
                return m_WritePlainRRPwd ?? (m_WritePlainRRPwd = new RelayCommand(Execute_WritePlainRRPwd, CanExecuteCommand));
            }
        }
        public ICommand WritePlainRWPwd
        {
            get
            {
                return m_WritePlainRWPwd ?? (m_WritePlainRWPwd = new RelayCommand(Execute_WritePlainRWPwd, CanExecuteCommand));
            }
        }
        /// <summary>
        /// This one read command sits beside the seven separate WritePlain commands. It is lazily
        /// created and shares CanExecuteCommand, like all the rest.
        /// </summary>
        public ICommand ReadPlainPasswords
        {
            get
            {
                return m_ReadPlainPasswords ?? (m_ReadPlainPasswords = new RelayCommand(Execute_ReadPlainPasswords, CanExecuteCommand));
            }
        }
        /// <summary>
        /// The I2C password commands are one read and two writes. Each is built on first access and
        /// returned from its cached field after that.
        /// </summary>
        public ICommand ReadI2CPasswords
        {
            get
            {
                return m_ReadI2CPasswords ?? (m_ReadI2CPasswords = new RelayCommand(Execute_ReadI2CPasswords, CanExecuteCommand));
            }
        }
        public ICommand WriteI2CReadPwd
        {
            get
            {
                return m_WriteI2CReadPwd ?? (m_WriteI2CReadPwd = new RelayCommand(Execute_WriteI2CReadPwd, CanExecuteCommand));
            }
        }
        /// <summary>
        /// This is the last command in the region. Like every command here, it is created once on
        /// the first read of WriteI2CWritePwd and then reused.
        /// </summary>
        public ICommand WriteI2CWritePwd
        {
            get
            {
                return m_WriteI2CWritePwd ?? (m_WriteI2CWritePwd = new RelayCommand(Execute_WriteI2CWritePwd, CanExecuteCommand));
            }
        }
     
        #endregion


    }
}
