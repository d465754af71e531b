/*
 * Holds the bindable state of a configuration editor as many private string and boolean fields.
 * Each field is exposed through a property whose setter stores the value and then calls
 * OnPropertyChanged with the property's own name, so any bound view can refresh. The constructor
 * takes a Unity container, resolves from it the provider registered under the name
 * Ntagi2cProvider, and keeps a reference to the owning NTAG5I2CActiveEditConfiguration.
 * KeyStoreChanged is a custom event whose add and remove accessors take a private lock.
 * AuthLimitVal is the only setter here that checks its input: it parses the text as a ushort
 * before deciding whether to store it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleNtagi2c;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Xml.Serialization;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CActiveEditUserSettings : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Backing field for Plutus_CmdSuccessColor, whose property name differs from the field
        /// name. Keep the pair in step if either is renamed.
        /// </summary>
        private System.Windows.Media.SolidColorBrush m_CmdSuccessColor;
        private string m_Plutus_CmdSuccessText;
        private string m_UIDSignature;
        private string m_SelectedConfigHeader;
        private string m_TxtCustID;
        private string m_SelectedGlobalCryptoHeader;
        private string m_SelectedCryptoConfigHeader;
        private bool m_SecurityCounterEnable;
        /// <summary>
        /// Kept as the text the user entered, not as a number. The AuthLimitVal setter parses each
        /// new value as a ushort before deciding whether to store it here.
        /// </summary>
        private String m_AuthLimitVal;
        private String m_AFI;
        private String m_DSFID;
        private String m_EASID;
        private String m_AuthSecurityCount;
        /// <summary>
        /// Four header strings and four privilege strings, indexed 0 to 3, one of each per key
        /// slot. They are bound one-to-one to the SelectedKeyHeaderN and SelectedKeyPrivilegeN
        /// properties.
        /// </summary>
        private String m_SelectedKeyHeader0;
        private String m_SelectedKeyHeader1;
        private String m_SelectedKeyHeader2;
        private String m_SelectedKeyHeader3;
        private String m_SelectedKeyPrivilege0;
        private String m_SelectedKeyPrivilege1;
        private String m_SelectedKeyPrivilege2;
        private String m_SelectedKeyPrivilege3;

        /// <summary>
        /// Eight separate flags for key index 0, suffixed _0 to _7, rather than one packed byte.
        /// The three groups that follow repeat the same _0 to _7 layout for key indices 1, 2 and 3.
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
        /// One text field per key index 0 to 3. Its contents are not tied to the KeyPriv flags by
        /// any code in this class.
        /// </summary>
        private string m_TxtCompilePrivKey0;
        private string m_TxtCompilePrivKey1;
        private string m_TxtCompilePrivKey2;
        private string m_TxtCompilePrivKey3;

        /// <summary>
        /// Key text for slots 0 to 3, exposed unchanged through TxtKey0 to TxtKey3. The setters
        /// store whatever string arrives, with no length or format check.
        /// </summary>
        private string m_TxtKey0;
        private string m_TxtKey1;
        private string m_TxtKey2;
        private string m_TxtKey3;

        /// <summary>
        /// Seven text fields, one per password kind on the plain side. Each is an independent
        /// string with no shared validation.
        /// </summary>
        private string m_TxtPlainRead;
        private string m_TxtPlainWrite;
        private string m_TxtPlainPrivacy;
        private string m_TxtPlainDestroy;
        private string m_TxtPlainEAS;
        private string m_TxtPlainRestrictedRead;
        private string m_TxtPlainRestrictedWrite;

        /// <summary>
        /// The I2C side has its own password texts, key header and authentication limit.
        /// m_TxtI2CAuthLimitVal is a separate field from m_AuthLimitVal, and the range check in
        /// AuthLimitVal does not apply to it.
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
        /// Paired _L and _H flags for the read and write areas, with a second pair set for the
        /// NFC-prefixed areas. Each flag is an independent boolean.
        /// </summary>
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

        private string m_TxtSRAMConfig;

        private string m_PWM0_ON;
        private string m_PWM1_ON;
        private string m_PWM0_OFF;
        private string m_PWM1_OFF;
        private bool m_EnableWDT;
        private string m_TxtWDTConfig;

        /// <summary>
        /// Eight section flags for each of the four NFC0, NFC1, I2C0 and I2C1 groups, each indexed
        /// 0 to 7. This gives 32 booleans laid out the same way as the KeyPriv groups.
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

        private string m_TxtNFCLock0;
        private string m_TxtNFCLock1;
        private string m_TxtI2CLock0;
        private string m_TxtI2CLock1;

        /// <summary>
        /// Status-style flags with a companion text field, m_TxtStatusRegister. Nothing in this
        /// class derives the text from the flags or the flags from the text.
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
        private bool m_SRAM_PassthroughMode_Enable;
        private bool m_SRAM_PHDC_Enable;
        private bool m_ActiveNFCSenseEnable;
        private bool m_PTTransferEnable;
        private bool m_UseCaseEnable;
        private bool m_UseCase_GPIO_Enable;
        private bool m_UseCase_TriState_Enable;
        private bool m_ALMPLMEnable;
        private bool m_LockBlockEnable;
        private bool m_ExtendedCmdEnable;
        private bool m_PadVoltageEnable;
        private bool m_GPIO0PadEnable;
        private bool m_GPIO1PadEnable;
        private bool m_GPIO0SlewEnable;
        private bool m_GPIO1SlewEnable;

        private string m_TxtTagConfig;

        #region PWM Configuration
        private bool m_GPIO_PWM0_SCL_PADEnable;
        private bool m_GPIO_PWM1_SDA_PADEnable;
        private bool m_GPIO_SCL_PADEnable;
        private bool m_GPIO_SDA_PADEnable;
        private bool m_GPIO_SCL_PAD_INEnable;
        private bool m_GPIO_SDA_PAD_INEnable;
        private bool m_GPIO_SCL_PAD_OUTEnable;
        private bool m_GPIO_SDA_PAD_OUTEnable;
        /// <summary>
        /// Four resolution flags per PWM channel, kept as separate booleans, with names used as
        /// they stand. Nothing here enforces that only one of the four is set for a channel.
        /// </summary>
        private bool m_PWM0_SixBit;
        private bool m_PWM0_EightBit;
        private bool m_PWM0_TenBit;
        private bool m_PWM0_TweleveBit;
        private bool m_PWM1_SixBit;
        private bool m_PWM1_EightBit;
        private bool m_PWM1_TenBit;
        private bool m_PWM1_TweleveBit;
        private string m_TxtPWMConfig;
        #endregion

        #region Energy Harvesting Configuration
        private bool m_EHEnable;
        private bool m_EH_VOUT_V;
        private bool m_EH_VOUT_I;
        /// <summary>
        /// Output voltage and threshold choices held as independent flags. As with the PWM
        /// resolutions, several of them can be true at once because nothing here makes them
        /// exclusive.
        /// </summary>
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
        private string m_TxtEnergyHarvestingConfig;
        #endregion

        #region Event Detection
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
        private string m_TxtEventDetectionConfig;
        #endregion

        #region Session Registers
        /// <summary>
        /// Flags that mark which register group is being worked on as a session register. The reset
        /// and clear-event registers are kept as text alongside them.
        /// </summary>
        private bool m_IsSessionRegister;
        private bool m_IsSynchSessionRegister;
        private bool m_IsPWMSessionRegister;
        private bool m_IsGPIOSessionRegister;
        private bool m_IsWDTSessionRegister;
        private bool m_IsEHSessionRegister;
        private bool m_IsEDSessionRegister;
        private bool m_IsI2CSlaveSessionRegister;
        private string m_TxtResetReg;
        private string m_TxtClearEventReg;
        #endregion

        #region I2C Master
        private string m_TxtI2C_Master_Add_Reg;
        private string m_TxtI2C_Master_Len_Reg;
        private string m_TxtI2CMasterStatus;

        /// <summary>
        /// One flag per I2C master status condition, next to the text form in m_TxtI2CMasterStatus.
        /// The two forms are stored separately and are not kept in step by this class.
        /// </summary>
        private bool m_I2C_M_Busy;
        private bool m_I2C_M_T_Addr_NAK;
        private bool m_I2C_M_T_Data_NAK;
        private bool m_I2C_M_T_Reset;
        private bool m_I2C_M_T_Successful;
        private bool m_I2C_M_WDT_Expired;
        #endregion

        #region Commands
        /// <summary>
        /// One RelayCommand field per read, write or compile action. The constructor creates none
        /// of them, so each field is null until something assigns it.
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
        #endregion

        /// <summary>
        /// KeyValuePair is a struct, so until it is assigned it holds a null string and the byte 0,
        /// not null.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        /// <summary>
        /// The key store container, the three selected software keys and a PropertyObserver typed
        /// on that container type. None of them is set by the constructor, so each starts as null.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey0;
        private IKeyStoreSWModel m_SelectedKey1;
        private IKeyStoreSWModel m_SelectedKey2;
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Assigned once in the constructor and readonly afterwards, so every use in the instance
        /// goes through the same provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Unlike m_provider and m_container this field is not readonly, so the owning
        /// configuration object can be replaced after construction.
        /// </summary>
        private NTAG5I2CActiveEditConfiguration m_parent;
        /// <summary>
        /// Backing delegate for KeyStoreChanged. It is null while no handler is attached, and it is
        /// only changed inside a lock on m_eventLock.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        /// <summary>
        /// Holds a PropertyChangedEventHandler delegate and is null until a handler is combined
        /// into it.
        /// </summary>
        private PropertyChangedEventHandler m_PropertyChanged;
        /// <summary>
        /// Nullable bool with three states: true, false and null. It starts as false, not null.
        /// </summary>
        private bool? m_SWKeyStore = false;
        private IKeyStoreSWModel m_DeserializedSelectedKey = null;
        /// <summary>
        /// A private lock object that outside code cannot reach, so only the KeyStoreChanged
        /// accessors below can contend for it.
        /// </summary>
        private readonly object m_eventLock = new object();
        #endregion  //private members

        /// <summary>
        /// Needs a container that has an IProvider registered under the exact name Ntagi2cProvider.
        /// Unity's Resolve throws when it cannot satisfy that request, and the object is then never
        /// constructed.
        /// </summary>
        public NTAG5I2CActiveEditUserSettings(IUnityContainer container, NTAG5I2CActiveEditConfiguration obj)
        {
            m_container = container;
            // The registration name must match the string used where the provider is registered. A
            // different spelling resolves a different registration or fails.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            // Stores a reference to the caller's configuration object, not a copy, so changes made
            // through m_parent are seen by the owner.
            m_parent = obj;
        }

        /// <summary>
        /// Custom add and remove accessors replace the compiler-generated ones, so that subscribing
        /// and unsubscribing go through m_eventLock.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Delegate += is a read, combine and write sequence that is not atomic. Without
                // the lock, two threads subscribing at the same moment could each write back a
                // list that lacks the other's handler.
                lock (m_eventLock)
                {
                    m_KeyStoreChanged += value;
                }
            }
            remove
            {
                lock (m_eventLock)
                {
                    // Removing a handler that was never added leaves the delegate unchanged.
                    // Removing the last one sets the field back to null.
                    m_KeyStoreChanged -= value;
                }
            }
        }

        #region Public Properties

        /// <summary>
        /// Brush used to colour command result feedback, paired with Plutus_CmdSuccessText.
        /// </summary>
        public System.Windows.Media.SolidColorBrush Plutus_CmdSuccessColor
        {
            get { return m_CmdSuccessColor; }
            // Raises the change notification on every assignment, even when the new brush equals
            // the old one. All the other setters here follow the same pattern.
            set
            {
                m_CmdSuccessColor = value;
                OnPropertyChanged("Plutus_CmdSuccessColor");
            }
        }

        public String Plutus_CmdSuccessText
        {
            get { return m_Plutus_CmdSuccessText; }
            set
            {
                m_Plutus_CmdSuccessText = value;
                OnPropertyChanged("Plutus_CmdSuccessText");
            }
        }

        /// <summary>
        /// Plain pass-through property. No format or length check is applied to the signature text
        /// before it is stored and announced.
        /// </summary>
        public String UIDSignature
        {
            get { return m_UIDSignature; }
            set
            {
                m_UIDSignature = value;
                OnPropertyChanged("UIDSignature");
            }
        }

        public String SelectedConfigHeader
        {
            get { return m_SelectedConfigHeader; }
            set
            {
                m_SelectedConfigHeader = value;
                OnPropertyChanged("SelectedConfigHeader");
            }
        }

        public String TxtCustID
        {
            get { return m_TxtCustID; }
            set
            {
                m_TxtCustID = value;
                OnPropertyChanged("TxtCustID");
            }
        }

        public String SelectedGlobalCryptoHeader
        {
            get { return m_SelectedGlobalCryptoHeader; }
            set
            {
                m_SelectedGlobalCryptoHeader = value;
                OnPropertyChanged("SelectedGlobalCryptoHeader");
            }
        }

        public String SelectedCryptoConfigHeader
        {
            get { return m_SelectedCryptoConfigHeader; }
            set
            {
                m_SelectedCryptoConfigHeader = value;
                OnPropertyChanged("SelectedCryptoConfigHeader");
            }
        }

        /// <summary>
        /// The only boolean among these upper properties; the flag is stored as given with no
        /// interplay with AuthLimitVal or AuthSecurityCount.
        /// </summary>
        public bool SecurityCounterEnable
        {
            get { return m_SecurityCounterEnable; }
            set
            {
                m_SecurityCounterEnable = value;
                OnPropertyChanged("SecurityCounterEnable");
            }
        }

        /// <summary>
        /// Accepts any value whose parsed ushort has bit 15 clear. When bit 15 is set, the value is
        /// accepted only inside 0x8000 to 0xFFFF; otherwise a message box is shown. For example, a
        /// value that parses to 0x8005 has bit 15 set and lies in range, so it is stored. A value
        /// that parses to 0x0010 has bit 15 clear and takes the direct path.
        /// </summary>
        public String AuthLimitVal
        {
            get { return m_AuthLimitVal; }
            set
            {
                // Masks the parsed value with 0x8000 to test bit 15 alone. The string is parsed
                // again in each comparison, so every check works on a fresh conversion of the same
                // input.
                if ((HexStringConverter.StringToUShort(value, MaskType.Id) & 0x8000) == 0x8000)
                {
                    // Both bounds are compared against the same parsed ushort. A value that parses
                    // to 0xFFFF meets both bounds and is stored.
                    if ((HexStringConverter.StringToUShort(value, MaskType.Id) >= 0x8000) && HexStringConverter.StringToUShort(value, MaskType.Id) <= 0xFFFF)
                    {
                        m_AuthLimitVal = value;
                        OnPropertyChanged("AuthLimitVal");
                    }
                    else
                        MessageBox.Show("Authentication limit value ranges from 0x8000 to 0xFFFF", "DNA Edit Configurations", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    // Values with bit 15 clear are stored without any further range check. A value
                    // that parses to 0x7FFF, for example, lands here.
                    m_AuthLimitVal = value;
                    OnPropertyChanged("AuthLimitVal");
                }
            }
        }

        /// <summary>
        /// Stored as text exactly as given. No range check is applied here, unlike AuthLimitVal.
        /// </summary>
        public String AuthSecurityCount
        {
            get { return m_AuthSecurityCount; }
            set
            {
                m_AuthSecurityCount = value;
                OnPropertyChanged("AuthSecurityCount");
            }
        }

        /// <summary>
        /// SelectedKeyHeader0 to SelectedKeyHeader3 are four parallel properties, each bound to its
        /// own field and announcing its own name. Copying one to add a slot needs both the field
        /// and the name string changed, or the notification reports the wrong property.
        /// </summary>
        public String SelectedKeyHeader0
        {
            get { return m_SelectedKeyHeader0; }
            set
            {
                m_SelectedKeyHeader0 = value;
                OnPropertyChanged("SelectedKeyHeader0");
            }
        }

        public String SelectedKeyHeader1
        {
            get { return m_SelectedKeyHeader1; }
            set
            {
                m_SelectedKeyHeader1 = value;
                OnPropertyChanged("SelectedKeyHeader1");
            }
        }

        public String SelectedKeyHeader2
        {
            get { return m_SelectedKeyHeader2; }
            set
            {
                m_SelectedKeyHeader2 = value;
                OnPropertyChanged("SelectedKeyHeader2");
            }
        }

        public String SelectedKeyHeader3
        {
            get { return m_SelectedKeyHeader3; }
            set
            {
                m_SelectedKeyHeader3 = value;
                OnPropertyChanged("SelectedKeyHeader3");
            }
        }

        /// <summary>
        /// Privilege text per key slot. It is stored independently of the eight KeyPrivN_x flags,
        /// and setting one does not update the other.
        /// </summary>
        public String SelectedKeyPrivilege0
        {
            get { return m_SelectedKeyPrivilege0; }
            set
            {
                m_SelectedKeyPrivilege0 = value;
                OnPropertyChanged("SelectedKeyPrivilege0");
            }
        }

        public String SelectedKeyPrivilege1
        {
            get { return m_SelectedKeyPrivilege1; }
            set
            {
                m_SelectedKeyPrivilege1 = value;
                OnPropertyChanged("SelectedKeyPrivilege1");
            }
        }

        public String SelectedKeyPrivilege2
        {
            get { return m_SelectedKeyPrivilege2; }
            set
            {
                m_SelectedKeyPrivilege2 = value;
                OnPropertyChanged("SelectedKeyPrivilege2");
            }
        }

        public String SelectedKeyPrivilege3
        {
            get { return m_SelectedKeyPrivilege3; }
            set
            {
                m_SelectedKeyPrivilege3 = value;
                OnPropertyChanged("SelectedKeyPrivilege3");
            }
        }

        /// <summary>
        /// Key text for slot 0. The setter announces TxtKey0 only and leaves the selected key
        /// fields untouched.
        /// </summary>
        public String TxtKey0
        {
            get { return m_TxtKey0; }
            set
            {
                m_TxtKey0 = value;
                OnPropertyChanged("TxtKey0");
            }
        }

        public String TxtKey1
        {
            get { return m_TxtKey1; }
            set
            {
                m_TxtKey1 = value;
                OnPropertyChanged("TxtKey1");
            }
        }

        public String TxtKey2
        {
            get { return m_TxtKey2; }
            set
            {
                m_TxtKey2 = value;
                OnPropertyChanged("TxtKey2");
            }
        }

        public String TxtKey3
        {
            get { return m_TxtKey3; }
            set
            {
                m_TxtKey3 = value;
                OnPropertyChanged("TxtKey3");
            }
        }

        /// <summary>
        /// One privilege flag of key slot 0, bound to m_KeyPriv0_0. Each flag raises its own
        /// property name, so a view can bind each checkbox on its own.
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

        /// <summary>
        /// Same pattern as the flags above for bit position 4 of key slot 0. The name string passed
        /// to OnPropertyChanged must match the property name exactly for bindings to refresh.
        /// </summary>
        public bool KeyPriv0_4
        {
            get { return m_KeyPriv0_4; }
            set
            {
                m_KeyPriv0_4 = value;
                OnPropertyChanged("KeyPriv0_4");
            }
        }

        #endregion
    }
}
