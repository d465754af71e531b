/*
 * Holds the editable state behind a settings editor as a large set of private fields, bindable
 * properties and command fields. The constructor stores the Unity container, resolves the named
 * provider from it and keeps the parent configuration object, so these are ready before any other
 * member is used. Apart from AuthLimitVal, which parses its input first, every property setter
 * writes its backing field and then raises OnPropertyChanged with its own name, which is how bound
 * views learn of the change. Adding and removing KeyStoreChanged handlers is serialised by a
 * private lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CEditUserSettings : INotifyPropertyChanged
    {
        #region VARIABLES
        /// <summary>
        /// Brush and text pair exposed as Plutus_CmdSuccessColor and Plutus_CmdSuccessText, used
        /// together to show the outcome of a command.
        /// </summary>
        private SolidColorBrush m_CmdSuccessColor;
        private string m_Plutus_CmdSuccessText;
        /// <summary>
        /// Text fields such as these hold values as strings rather than numbers, so any conversion
        /// to bytes happens where they are read, as AuthLimitVal's setter shows.
        /// </summary>
        private string m_UIDSignature;
        private string m_SelectedConfigHeader;
        private string m_TxtCustID;
        private string m_SelectedGlobalCryptoHeader;
        private string m_SelectedCryptoConfigHeader;
        /// <summary>
        /// Explicitly false, which is also the default for a bool, so SecurityCounterEnable reads
        /// false until something sets it.
        /// </summary>
        private bool m_SecurityCounterEnable = false;
        /// <summary>
        /// Backing store for AuthLimitVal; it is assigned only from that property's setter, after
        /// the value has been parsed.
        /// </summary>
        private string m_AuthLimitVal;
        private string m_AFI;
        private string m_DSFID;
        private string m_EASID;
        private string m_AuthSecurityCount;
        /// <summary>
        /// Four header strings, one per index 0 to 3, each exposed through the matching
        /// SelectedKeyHeader property.
        /// </summary>
        private string m_SelectedKeyHeader0;
        private string m_SelectedKeyHeader1;
        private string m_SelectedKeyHeader2;
        private string m_SelectedKeyHeader3;
        /// <summary>
        /// Four privilege strings, indexed 0 to 3 like the headers above, each exposed through the
        /// matching SelectedKeyPrivilege property.
        /// </summary>
        private string m_SelectedKeyPrivilege0;
        private string m_SelectedKeyPrivilege1;
        private string m_SelectedKeyPrivilege2;
        private string m_SelectedKeyPrivilege3;
        /// <summary>
        /// Thirty-two booleans in four groups of eight, named by group number and then position 0
        /// to 7; the group 0 fields are the ones exposed through the KeyPriv0 properties below.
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
        /// <summary>
        /// Four strings, one per group index, alongside the boolean groups above.
        /// </summary>
        private string m_TxtCompilePrivKey0;
        private string m_TxtCompilePrivKey1;
        private string m_TxtCompilePrivKey2;
        private string m_TxtCompilePrivKey3;
        /// <summary>
        /// Backing stores for TxtKey0 to TxtKey3; each setter replaces the text as given, with no
        /// parsing or length check.
        /// </summary>
        private string m_TxtKey0;
        private string m_TxtKey1;
        private string m_TxtKey2;
        private string m_TxtKey3;

        /// <summary>
        /// Plain-interface password texts, one per access kind, kept as strings.
        /// </summary>
        private string m_TxtPlainRead;
        private string m_TxtPlainWrite;
        private string m_TxtPlainPrivacy;
        private string m_TxtPlainDestroy;
        private string m_TxtPlainEAS;
        private string m_TxtPlainRestrictedRead;
        private string m_TxtPlainRestrictedWrite;
        /// <summary>
        /// I2C-side counterparts of the plain password texts above, with the I2C header and limit
        /// text after them.
        /// </summary>
        private string m_TxtI2CRead;
        private string m_TxtI2CWrite;
        private string m_TxtI2CRestrictedRead;
        private string m_TxtI2CRestrictedWrite;
        private string m_SelectedI2CKeyHeader;
        private string m_TxtI2CAuthLimitVal;
        private string m_TxtSynchBlock;
        private string m_TxtPPC;
        private string m_TxtNFCPPC;
        private string m_TxtNFCPP;
        private string m_TxtRestrictedAreaPtr;
        /// <summary>
        /// Low and high flag pairs for read and write areas, split by interface in the next four
        /// fields.
        /// </summary>
        private bool m_ReadArea_L;
        private bool m_ReadArea_H;
        private bool m_WriteArea_L;
        private bool m_WriteArea_H;
        private bool m_NFC_ReadArea_L;
        private bool m_NFC_ReadArea_H;
        private bool m_NFC_WriteArea_L;
        private bool m_NFC_WriteArea_H;
        /// <summary>
        /// Per-interface enable flags for configuration and SRAM access.
        /// </summary>
        private bool m_EnableNFCConfigRead;
        private bool m_EnableNFCConfigWrite;
        private bool m_EnableNFCSRAMRead;
        private bool m_EnableNFCSRAMWrite;
        private bool m_EnableI2CConfigRead;
        private bool m_EnableI2CConfigWrite;

        /// <summary>
        /// SRAM configuration text and PWM on and off values, kept as strings for channels 0 and 1.
        /// </summary>
        private string m_TxtSRAMConfig;
        private string m_PWM0_ON; 
        private string m_PWM1_ON; 
        private string m_PWM0_OFF; 
        private string m_PWM1_OFF;
        private bool m_EnableWDT;
        private string m_TxtWDTConfig;
        /// <summary>
        /// Thirty-two section flags in four groups of eight: NFC0, NFC1, I2C0 and I2C1, each
        /// indexed 0 to 7.
        /// </summary>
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
        private bool m_NFC1Section4;
        private bool m_NFC1Section5;
        private bool m_NFC1Section6;
        private bool m_NFC1Section7;
        private bool m_I2C0Section0;
        private bool m_I2C0Section1;
        private bool m_I2C0Section2;
        private bool m_I2C0Section3;
        private bool m_I2C0Section4;
        private bool m_I2C0Section5;
        private bool m_I2C0Section6;
        private bool m_I2C0Section7;
        private bool m_I2C1Section0;
        private bool m_I2C1Section1;
        private bool m_I2C1Section2;
        private bool m_I2C1Section3;
        private bool m_I2C1Section4;
        private bool m_I2C1Section5;
        private bool m_I2C1Section6;
        private bool m_I2C1Section7;
        /// <summary>
        /// Lock texts for the two NFC and the two I2C lock entries, which pair with the section
        /// flag groups above by name.
        /// </summary>
        private string m_TxtNFCLock0;
        private string m_TxtNFCLock1;
        private string m_TxtI2CLock0;
        private string m_TxtI2CLock1;
        /// <summary>
        /// Flags that sit beside TxtStatusRegister, which follows them.
        /// </summary>
        private bool m_EnableNFCField;
        private bool m_EnableVCCSupply;
        private bool m_EnablePTTransferDir;
        private bool m_EnableSynchBlockRead;
        private bool m_EnableSynchBlockWrite;
        private bool m_EnableSRAMDataReady;
        private bool m_EnableEEPROMWriteError;
        private bool m_EnableEEPROMWriteBusy;
        private bool m_EnableNFCInterfaceLocked;
        private bool m_EnableI2CInterfaceLocked;
        private bool m_EnableALMPLM;
        private bool m_EnableGPIOPAD0;
        private bool m_EnableGPIOPAD1;
        private bool m_EnableNFCBoot;
        private bool m_EnableVCCBoot;
        /// <summary>
        /// Status register value as text, followed by the I2C slave and master timing settings.
        /// </summary>
        private string m_TxtStatusRegister;
        private bool m_EnableI2C_Silence;
        private bool m_EnableI2C_Repeated_Start;
        private string m_TxtI2CSlaveAddr;
        private string m_TxtI2C_Master_SCL_Low;
        private string m_TxtI2C_Master_SCL_High;
        private bool m_StandbyModeEnable;
        private bool m_NFCWakeUpEnable;
        private bool m_I2CWakeupEnable;
        private bool m_StandbyAutoEnable;
        private bool m_NFCWriteEnable;
        private bool m_NFCSilenceEnable;
        private bool m_SRAMCopyEnable;
        private bool m_SRAMEnable;
        private bool m_ArbiterModeEnable;
        private bool m_ActiveNFCSenseEnable;
        private bool m_PTTransferEnable;
        private bool m_UseCaseEnable;
        private bool m_ALMPLMEnable;
        private bool m_LockBlockEnable;
        private bool m_ExtendedCmdEnable;
        private bool m_PadVoltageEnable;
        private bool m_GPIO0PadEnable;
        private bool m_GPIO1PadEnable;
        private bool m_GPIO0SlewEnable;
        private bool m_GPIO1SlewEnable;
        /// <summary>
        /// Tag configuration text, followed by the GPIO pad flags.
        /// </summary>
        private string m_TxtTagConfig;
        private bool m_GPIO_PWM0_SCL_PADEnable;
        private bool m_GPIO_PWM1_SDA_PADEnable;
        private bool m_GPIO_SCL_PADEnable;
        private bool m_GPIO_SDA_PADEnable;
        private bool m_GPIO_SCL_PAD_INEnable;
        private bool m_GPIO_SDA_PAD_INEnable;
        private bool m_GPIO_SCL_PAD_OUTEnable;
        private bool m_GPIO_SDA_PAD_OUTEnable;
        /// <summary>
        /// Four width flags per PWM channel, one each for 6, 8, 10 and 12 bits.
        /// </summary>
        private bool m_PWM0_SixBit;
        private bool m_PWM0_EightBit;
        private bool m_PWM0_TenBit;
        private bool m_PWM0_TweleveBit;
        private bool m_PWM1_SixBit;
        private bool m_PWM1_EightBit;
        private bool m_PWM1_TenBit;
        private bool m_PWM1_TweleveBit;
        /// <summary>
        /// PWM configuration text, followed by the energy harvesting output and threshold flags.
        /// </summary>
        private string m_TxtPWMConfig;
        private bool m_EHEnable;
        private bool m_EH_VOUT_V;
        private bool m_EH_VOUT_I;
        private bool m_OnepointEightVolt;
        private bool m_TwoPointFourVolt;
        private bool m_ThreeVolt;
        private bool m_GreaterThanOne;
        private bool m_GreaterThanTwo;
        private bool m_GreaterThanThree;
        private bool m_GreaterThanFive;
        private bool m_GreaterThanPointThree;
        private bool m_GreaterThanPointFive;
        private bool m_GreaterThanSeven;
        private bool m_GreaterThanTen;
        /// <summary>
        /// Energy harvesting configuration text, followed by the event detection flags.
        /// </summary>
        private string m_TxtEnergyHarvestingConfig;
        private bool m_DisableED;
        private bool m_NFCFieldDetect;
        private bool m_NDEFMsg_TLV_Length;
        private bool m_I2CtoNFC;
        private bool m_NFCtoI2C;
        private bool m_StandbyMode;
        private bool m_PWMEnable;
        private bool m_ArbiterLockEnable;
        private bool m_ReadFromSynchBlock;
        private bool m_WriteToSynchBlock;
        private bool m_ReadCmdIndication;
        private bool m_WriteCmdIndication;
        private bool m_StartOfCmdIndication;
        private bool m_SoftwareInterrupt;
        /// <summary>
        /// Event detection configuration text, followed by flags for session register categories.
        /// </summary>
        private string m_TxtEventDetectionConfig;
        private bool m_IsSessionRegister;
        private bool m_IsSynchSessionRegister;
        private bool m_IsPWMSessionRegister;
        private bool m_IsGPIOSessionRegister;
        private bool m_IsWDTSessionRegister;
        private bool m_IsEHSessionRegister;
        private bool m_IsEDSessionRegister;
        private bool m_IsI2CSlaveSessionRegister;
        /// <summary>
        /// Reset, clear-event and I2C master address, length and status texts, followed by the
        /// master status flags.
        /// </summary>
        private string m_TxtResetReg;
        private string m_TxtClearEventReg;
        private string m_TxtI2C_Master_Add_Reg;
        private string m_TxtI2C_Master_Len_Reg;
        private string m_TxtI2CMasterStatus;
        private bool m_I2C_M_Busy;
        private bool m_I2C_M_T_Addr_NAK;
        private bool m_I2C_M_T_Data_NAK;
        private bool m_I2C_M_T_Reset;
        private bool m_I2C_M_T_Successful;
        private bool m_I2C_M_WDT_Expired;
        /// <summary>
        /// Backing fields for commands; none of them is assigned anywhere in this class, so each
        /// stays null until set elsewhere.
        /// </summary>
        private RelayCommand m_ReadUIDSignature;
        private RelayCommand m_WriteUIDSignature;
        private RelayCommand m_ReadConfigHeader;
        private RelayCommand m_WriteConfigHeader;
        private RelayCommand m_ReadCustID;
        private RelayCommand m_WriteCustID;
        private RelayCommand m_ReadGlobalCryptoHeader;
        private RelayCommand m_WriteGlobalCryptoHeader;
        private RelayCommand m_ReadCryptoConfigHeader;
        private RelayCommand m_WriteCryptoConfigHeader;
        private RelayCommand m_ReadAuthentication;
        private RelayCommand m_WriteAuthentication;
        private RelayCommand m_ReadKeyHeaderPrivileges;
        private RelayCommand m_WriteKeyHeader0;
        private RelayCommand m_WriteKeyHeader1;
        private RelayCommand m_WriteKeyHeader2;
        private RelayCommand m_ComilePrivKey0;
        private RelayCommand m_ComilePrivKey1;
        private RelayCommand m_ComilePrivKey2;
        private RelayCommand m_WriteKeyPrivilege0;
        private RelayCommand m_WriteKeyPrivilege1;
        private RelayCommand m_WriteKeyPrivilege2;
        private RelayCommand m_ReadKey0;
        private RelayCommand m_ReadKey1;
        private RelayCommand m_ReadKey2;
        private RelayCommand m_ReadKey3;
        private RelayCommand m_WriteKey0;
        private RelayCommand m_WriteKey1;
        private RelayCommand m_WriteKey2;
        private RelayCommand m_ReadAllData;
        private RelayCommand m_WriteAllData;
        private RelayCommand m_ReadAFI;
        private RelayCommand m_WriteAFI;
        private RelayCommand m_ReadDSFID;
        private RelayCommand m_WriteDSFID;
        private RelayCommand m_ReadEASID;
        private RelayCommand m_WriteEASID;
        private RelayCommand m_WritePlainReadPwd;
        private RelayCommand m_WritePlainWritePwd;
        private RelayCommand m_WritePlainPrivacyPwd;
        private RelayCommand m_WritePlainDestroyPwd;
        private RelayCommand m_WritePlainEASPwd;
        private RelayCommand m_WritePlainRRPwd;
        private RelayCommand m_WritePlainRWPwd;
        private RelayCommand m_ReadPlainPasswords;
        private RelayCommand m_ReadI2CPasswords;
        private RelayCommand m_WriteI2CReadPwd;
        private RelayCommand m_WriteI2CWritePwd;
        private RelayCommand m_WriteI2CRestrictedReadPwd;
        private RelayCommand m_WriteI2CRestrictedWritePwd;
        private RelayCommand m_ReadI2CKeyHeader;
        private RelayCommand m_WriteI2CKeyHeader;
        private RelayCommand m_ReadI2CAuthLimit;
        private RelayCommand m_WriteI2CAuthLimit;
        private RelayCommand m_ReadI2CPPC;
        private RelayCommand m_WriteI2CPPC;
        private RelayCommand m_ReadSynchBlock;
        private RelayCommand m_WriteSynchBlock;
        private RelayCommand m_ReadPWM0DutyCycle;
        private RelayCommand m_WritePWM0DutyCycle;
        private RelayCommand m_ReadPWM1DutyCycle;
        private RelayCommand m_WritePWM1DutyCycle;
        private RelayCommand m_ReadWDTConfig;
        private RelayCommand m_WriteWDTConfig;
        private RelayCommand m_ReadSRAMConfig;
        private RelayCommand m_WriteSRAMConfig;
        private RelayCommand m_SRAMConfig;
        private RelayCommand m_ReadNFCPPC;
        private RelayCommand m_WriteNFCPPC;
        private RelayCommand m_ReadRestrictedAreaPtr;
        private RelayCommand m_WriteRestrictedAreaPtr;
        private RelayCommand m_ReadNFCPP;
        private RelayCommand m_WriteNFCPP;
        private RelayCommand m_NFCPPC;
        private RelayCommand m_I2CPPC;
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
        private RelayCommand m_StatusRegister;
        private RelayCommand m_ReadStatusRegister;
        private RelayCommand m_WriteStatusRegister;
        private RelayCommand m_ReadSlaveConfig;
        private RelayCommand m_WriteSlaveConfig;
        private RelayCommand m_ReadMasterConfig;
        private RelayCommand m_WriteMasterConfig;
        private RelayCommand m_TagConfig;
        private RelayCommand m_ReadTagConfig;
        private RelayCommand m_WriteTagConfig;
        private RelayCommand m_PWMConfig;
        private RelayCommand m_ReadPWMConfig;
        private RelayCommand m_WritePWMConfig;
        private RelayCommand m_EHConfig;
        private RelayCommand m_ReadEnergyHarvestingConfig;
        private RelayCommand m_WriteEnergyHarvestingConfig;
        private RelayCommand m_EDConfig;
        private RelayCommand m_ReadEventDetectionConfig;
        private RelayCommand m_WriteEventDetectionConfig;
        private RelayCommand m_ReadResetReg;
        private RelayCommand m_WriteResetReg;
        private RelayCommand m_ReadClearEventReg;
        private RelayCommand m_WriteClearEventReg;
        private RelayCommand m_ReadI2CMasterConfig;
        private RelayCommand m_WriteI2CMasterConfig;
        private RelayCommand m_ReadI2CMasterStatus;
        private RelayCommand m_WriteI2CMasterStatus;
        private RelayCommand m_I2CMasterStatus;
        /// <summary>
        /// Each pair holds a display string and the byte value behind it.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// Key store model container, observed through m_observer.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Three selected key store entries, indexed 0 to 2.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey0;
        private IKeyStoreSWModel m_SelectedKey1;
        private IKeyStoreSWModel m_SelectedKey2;
        /// <summary>
        /// Observer typed on KeyStoreSwModelContainer, used to watch changes to the key store
        /// model.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Readonly, so the provider resolved in the constructor is kept for the object's whole
        /// lifetime.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Readonly container kept from construction, so later resolutions use the same Unity
        /// container.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Parent editor passed to the constructor; unlike the two fields above it is not readonly.
        /// </summary>
        private NTAG5I2CEditConfiguration m_parent;
        #endregion

        /// <summary>
        /// Nullable bool starting at false, so it has three possible states, with null distinct
        /// from false.
        /// </summary>
        bool? m_SWKeyStore = false;
        /// <summary>
        /// Starts null; nothing here assigns it, so any reader must handle null.
        /// </summary>
        IKeyStoreSWModel m_DeserializedSelectedKey = null;

        /// <summary>
        /// Backing delegate for KeyStoreChanged; it is changed only inside the lock in the
        /// accessors below.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Private lock object, so outside code cannot take the same lock and block subscriptions.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Needs a container holding a provider registered as IProvider under the name used below,
        /// and the parent editor object.
        /// </summary>
        public NTAG5I2CEditUserSettings(IUnityContainer container,NTAG5I2CEditConfiguration obj)
        {
            // Stored before the Resolve call, which reads the provider through this field.
            m_container = container;
            // Resolved by name during construction, so if the container cannot supply an IProvider
            // under this name the Resolve call fails and the object is never built.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            m_parent = obj;
        }

        /// <summary>
        /// Custom accessors replace the default field-like event, so every add and remove goes
        /// through m_eventLock.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Delegate combination creates a new delegate and writes the field back; holding
                // the lock stops two threads adding at once from losing one handler.
                lock (m_eventLock)
                {
                    m_KeyStoreChanged += value;
                }
            }
            remove
            {
                // Same lock as add, so a removal cannot interleave with an addition and undo it.
                lock (m_eventLock)
                {
                    m_KeyStoreChanged -= value;
                }
            }
        }

        #region BRUSHES
        /// <summary>
        /// Setting this brush raises notification even when the value is unchanged, because the
        /// setter does not compare old and new values.
        /// </summary>
        public SolidColorBrush Plutus_CmdSuccessColor
        {
            get { return m_CmdSuccessColor; }
            set { m_CmdSuccessColor = value; OnPropertyChanged("Plutus_CmdSuccessColor"); }
        }

        public string Plutus_CmdSuccessText
        {
            get { return m_Plutus_CmdSuccessText; }
            set { m_Plutus_CmdSuccessText = value; OnPropertyChanged("Plutus_CmdSuccessText"); }
        }
        #endregion

        /// <summary>
        /// Setters like this one raise OnPropertyChanged with a literal name, which must match the
        /// property name exactly or bound views will not refresh.
        /// </summary>
        public string UIDSignature
        {
            get { return m_UIDSignature; }
            set { m_UIDSignature = value; OnPropertyChanged("UIDSignature"); }
        }

        public string SelectedConfigHeader
        {
            get { return m_SelectedConfigHeader; }
            set { m_SelectedConfigHeader = value; OnPropertyChanged("SelectedConfigHeader"); }
        }

        public string TxtCustID
        {
            get { return m_TxtCustID; }
            set { m_TxtCustID = value; OnPropertyChanged("TxtCustID"); }
        }

        public string SelectedGlobalCryptoHeader
        {
            get { return m_SelectedGlobalCryptoHeader; }
            set { m_SelectedGlobalCryptoHeader = value; OnPropertyChanged("SelectedGlobalCryptoHeader"); }
        }

        public string SelectedCryptoConfigHeader
        {
            get { return m_SelectedCryptoConfigHeader; }
            set { m_SelectedCryptoConfigHeader = value; OnPropertyChanged("SelectedCryptoConfigHeader"); }
        }

        /// <summary>
        /// Bound flag for SecurityCounterEnable, starting false from its field initialiser.
        /// </summary>
        public bool SecurityCounterEnable
        {
            get { return m_SecurityCounterEnable; }
            set { m_SecurityCounterEnable = value; OnPropertyChanged("SecurityCounterEnable"); }
        }

        /// <summary>
        /// Unlike the other properties, the setter parses the incoming text before storing it.
        /// </summary>
        public string AuthLimitVal
        {
            get { return m_AuthLimitVal; }
            set 
            {
                // Text is converted to a 16-bit value with HexStringConverter.StringToUShort under
                // the ushort mask, then cast to ushort for the checks below.
                ushort limit = (ushort)HexStringConverter.StringToUShort(value, MaskType.Ushort);
                // Bit 15 decides which branch runs. If the parsed value is 0x9000, bit 15 is set
                // and the value goes to the range check; if it is 0x0100, bit 15 is clear and the
                // else branch stores it directly.
                if ((limit & 0x8000) == 0x8000)
                {
                    // For a ushort with bit 15 set the value lies between 0x8000 and 0xFFFF, so
                    // 0x9000 passes and is stored.
                    if ((limit >= 0x8000 && limit <= 0xFFFF))
                    {

                        // The original text is stored, not the parsed number, so the getter
                        // returns exactly what was entered.
                        m_AuthLimitVal = value; OnPropertyChanged("AuthLimitVal");
                    }
                    else
                    {
                        MessageBox.Show("Authentication limit value ranges from 0x8000 to 0xFFFF", "DNA Edit Configurations", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    // Values below 0x8000 take this branch and are stored as entered, with
                    // notification raised the same way.
                    m_AuthLimitVal = value; OnPropertyChanged("AuthLimitVal");
                }
            }
        }

        /// <summary>
        /// Text kept as entered, with no parsing, unlike AuthLimitVal.
        /// </summary>
        public string AuthSecurityCount
        {
            get { return m_AuthSecurityCount; }
            set { m_AuthSecurityCount = value; OnPropertyChanged("AuthSecurityCount"); }
        }

        /// <summary>
        /// Header and privilege properties at indices 0 to 3 follow the same store-then-notify
        /// pattern and keep the values as plain strings.
        /// </summary>
        public string SelectedKeyHeader0
        {
            get { return m_SelectedKeyHeader0; }
            set { m_SelectedKeyHeader0 = value; OnPropertyChanged("SelectedKeyHeader0"); }
        }

        public string SelectedKeyHeader1
        {
            get { return m_SelectedKeyHeader1; }
            set { m_SelectedKeyHeader1 = value; OnPropertyChanged("SelectedKeyHeader1"); }
        }

        public string SelectedKeyHeader2
        {
            get { return m_SelectedKeyHeader2; }
            set { m_SelectedKeyHeader2 = value; OnPropertyChanged("SelectedKeyHeader2"); }
        }

        public string SelectedKeyHeader3
        {
            get { return m_SelectedKeyHeader3; }
            set { m_SelectedKeyHeader3 = value; OnPropertyChanged("SelectedKeyHeader3"); }
        }

        public string SelectedKeyPrivilege0
        {
            get { return m_SelectedKeyPrivilege0; }
            set { m_SelectedKeyPrivilege0 = value; OnPropertyChanged("SelectedKeyPrivilege0"); }
        }

        public string SelectedKeyPrivilege1
        {
            get { return m_SelectedKeyPrivilege1; }
            set { m_SelectedKeyPrivilege1 = value; OnPropertyChanged("SelectedKeyPrivilege1"); }
        }

        public string SelectedKeyPrivilege2
        {
            get { return m_SelectedKeyPrivilege2; }
            set { m_SelectedKeyPrivilege2 = value; OnPropertyChanged("SelectedKeyPrivilege2"); }
        }

        public string SelectedKeyPrivilege3
        {
            get { return m_SelectedKeyPrivilege3; }
            set { m_SelectedKeyPrivilege3 = value; OnPropertyChanged("SelectedKeyPrivilege3"); }
        }

        /// <summary>
        /// Key text is stored as given, and notification is raised on every assignment, including
        /// repeats of the same text.
        /// </summary>
        public string TxtKey0
        { 
            get { return m_TxtKey0; }
            set { m_TxtKey0 = value; OnPropertyChanged("TxtKey0"); }
        }

        public string TxtKey1
        { 
            get { return m_TxtKey1; }
            set { m_TxtKey1 = value; OnPropertyChanged("TxtKey1"); }
        }

        public string TxtKey2
        { 
            get { return m_TxtKey2; }
            set { m_TxtKey2 = value; OnPropertyChanged("TxtKey2"); }
        }

        public string TxtKey3
        { 
            get { return m_TxtKey3; }
            set { m_TxtKey3 = value; OnPropertyChanged("TxtKey3"); }
        }

        /// <summary>
        /// Group 0 privilege flags are exposed one per property, each raising notification under
        /// its own name so a bound control refreshes on its own.
        /// </summary>
        public bool KeyPriv0_0
        {
            get { return m_KeyPriv0_0; }
            set { m_KeyPriv0_0 = value; OnPropertyChanged("KeyPriv0_0"); }
        }

        public bool KeyPriv0_1
        {
            get { return m_KeyPriv0_1; }
            set { m_KeyPriv0_1 = value; OnPropertyChanged("KeyPriv0_1"); }
        }

        public bool KeyPriv0_2
        {
            get { return m_KeyPriv0_2; }
            set { m_KeyPriv0_2 = value; OnPropertyChanged("KeyPriv0_2"); }
        }

        public bool KeyPriv0_3
        {
            get { return m_KeyPriv0_3; }
            set { m_KeyPriv0_3 = value; OnPropertyChanged("KeyPriv0_3"); }
        }

        public bool KeyPriv0_4
        {
            get { return m_KeyPriv0_4; }
            set { m_KeyPriv0_4 = value; OnPropertyChanged("KeyPriv0_4"); }
        }

        public bool KeyPriv0_5
        {
            get { return m_KeyPriv0_5; }
            set { m_KeyPriv0_5 = value; OnPropertyChanged("KeyPriv0_5"); }
        }

        public bool KeyPriv0_6
        {
            get { return m_KeyPriv0_6; }
            // Writes m_KeyPriv0_6 and notifies under KeyPriv0_6; each flag in the group is stored
            // in its own field.
            set { m_KeyPriv0_6 = value; OnPropertyChanged("KeyPriv0_6"); }
        }
    }
}
