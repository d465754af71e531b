/*
 * Holds the state behind the ICODE DNA tag screen and turns each of its buttons into a named call
 * on the ICode provider. Bound properties keep the selected card key, the configuration key, the
 * diversification settings, the key store mode and the result text. Each status color raises
 * Notify so the view can redraw it. Most tag commands work in the same order. They switch the
 * reader to ISO 15693 through the ActionService protocol call and make every status brush
 * transparent. They then queue their work on the dispatcher, where they fill an ArgumentMap of
 * name to value and type, call the provider, and read Status and ErrorMessage back to set a color
 * or a text field. Keys come from a private clone of the presenter's shared software key store,
 * which is cloned again whenever that store reports a change, and an RF reset event clears the
 * selection status and the colors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq; 
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows; 
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;



using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using ActionService;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Uses Notify and Dispatcher, which this class does not declare, for every bound property and
    /// every queued command. Each bound setter raises Notify with the property's own name so the
    /// view reads the new value.
    /// </summary>
    public class ICodeDNAAuthenticateModel : BaseModel, IICodeDNAAuthenticateModel
    {
        #region Private Fields


        /// <summary>
        /// Resolved in the constructor by the name ICodeProvider. CanExecuteCommand and every
        /// reader command in this class go through this one instance.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept for later use. It resolves the shared ModuleICodePresenterModel on each
        /// KeyStoreModel read and in KeyStoreItemChanged, and it is handed to the edit
        /// configuration window.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Used once, in the constructor, to subscribe ClearAll to RfResetEvent.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Protocol switch service, created directly in the constructor and not resolved from the
        /// container. ApplyProtocol is its only caller here.
        /// </summary>
        private readonly ActionService.ITypeBDao m_typebService;

        /// <summary>
        /// Each command is created on the first read of its public property and cached here. Every
        /// binding therefore receives the same RelayCommand instance.
        /// </summary>
        private RelayCommand m_DNA_Authenticate;
        private RelayCommand m_DNA_Challenge;
        private RelayCommand m_DNA_ReadBuffer;
        private RelayCommand m_DNA_ReadConfig;
        private RelayCommand m_DNA_WriteConfig;
        private RelayCommand m_DNA_EnablePrivacy;
        private RelayCommand m_DNA_DisableEnablePrivacyHFReset;
        private RelayCommand m_DNA_DisableEnablePrivacy;
        private RelayCommand m_DNA_PickRandomID;
        private RelayCommand m_DNA_DestroyIC;
        private RelayCommand m_Cmd_EditUserConfiguration;
        /// <summary>
        /// Created on the first KeyStoreModel read and kept afterwards. This way the handler on the
        /// shared store is registered only once, however often KeyStoreModel is read.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Card key number as hex text. The authenticate-style commands parse it to one byte, and a
        /// null value stops them with a Select Card Key message before anything is sent.
        /// </summary>
        private string m_SelectedSecurityKey = null;
        /// <summary>
        /// Key of the block shown by Read Config. Its setter also drives m_SelectedWriteConfigKey.
        /// </summary>
        private string m_SelectedConfigKey = null;
        private string m_SelectedWriteConfigKey = null;
        private string m_DiversificationValue = null;
        /// <summary>
        /// 0 selects the software key store; any other value selects the hardware one (see
        /// KeyStore_TypeSelection). The CurrentKeyType getter can force this field to 1.
        /// </summary>
        private int m_currentKeyType = 0;
        /// <summary>
        /// Nullable because it binds to a check box. Only a value of exactly true turns
        /// diversification on in the commands; false and null both send no diversification input.
        /// </summary>
        private bool? m_DiversifyAuthentication = false;
        /// <summary>
        /// These start as hardware selected while m_currentKeyType starts at 0, which means
        /// software. The first read or write of CurrentKeyType brings the two flags in line with
        /// the field.
        /// </summary>
        private bool? m_HWKeyStore = true;
        private bool? m_SWKeyStore = false;

        /// <summary>
        /// One status brush per command button. CommandStatusClearAll makes them all transparent,
        /// and the command that ran then sets its own brush from the reader result.
        /// </summary>
        private SolidColorBrush m_CmdSuccessColor;

        private SolidColorBrush m_DNA_CmdEnablePrivacySuccessColor;

        private SolidColorBrush m_DNA_CmdDisablePrivacyHFSuccessColor; 

        private SolidColorBrush m_DNA_CmdDisablePrivacySuccessColor; 

        private SolidColorBrush m_DNA_CmdPickRandomSuccessColor;

        private SolidColorBrush m_DNA_CmdDestroySuccessColor;

        /// <summary>
        /// Set in the constructor from the first hardware key number and version, directly on the
        /// fields, so no notification fires. The commands here take KeyNr and SelectedKeyVersion
        /// from SelectedKey.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        
        /// <summary>
        /// Private clone of the shared software key store. KeyStoreModel creates it lazily and
        /// KeyStoreItemChanged replaces it when the shared store changes.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Cached key selection. The SelectedKey getter overwrites it through KeyStoreHelpers on
        /// every read.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        /// <summary>
        /// True sends the TAM1 authentication, false sends the MAM authentication with PurposeMAM2
        /// 0.
        /// </summary>
        private bool m_RdbtnTagType = true;
        private string m_ReadBufferValue = "";
        private string m_ReadConfigValue = "";
        private string m_WriteConfigValue = "";

        /// <summary>
        /// Passed to Read Buffer as the byte 1 when checked and 0 when not.
        /// </summary>
        private bool m_verify;

        /// <summary>
        /// Selection status texts and their color. The constructor and ClearAll both set them to a
        /// red UnAddressed-UnSelected state.
        /// </summary>
        private string m_selUIDtxt;
        private string m_selStatustxt;
        private SolidColorBrush m_selStatustxtcolor;

        /// <summary>
        /// Backing delegate for the public KeyStoreChanged event. Its add and remove accessors both
        /// lock m_eventLock.
        /// </summary>
        private event EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Fixed diversification input of 31 bytes. When DiversifyAuthentication is true, the array
        /// is sent with its length, 31, and the constructor shows it as hex text in
        /// DiversificationValue.
        /// </summary>
        public byte[] DivInput = new byte[]{0xA7, 0x38, 0x73, 0xBF, 0x58, 0x0A, 0x6C, 0x60, 0x4D, 0x3D,
            0x16, 0x46, 0x0F, 0x80, 0xC0,0xBD, 0x0D, 0x78, 0x48, 0xDA, 0x67, 0xCF,
            0x87, 0xDA, 0x83, 0x79, 0x00, 0xC5, 0xEB, 0xE5, 0x32};


        #endregion

        #region IICodeDNAIMAuthenticateModel Implementation


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public ICodeDNAAuthenticateModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("ICODE Authenticate ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider must be registered in the container under this name; otherwise Resolve
            // throws and the model is not built.
            m_provider = m_container.Resolve<IProvider>("ICodeProvider");
            // keepSubscriberReferenceAlive is true, so the aggregator holds a strong reference to
            // this model. ClearAll then runs on the UI thread for every RF reset for as long as
            // the aggregator lives.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_typebService = new ActionService.ActionService();
            // First throws if any of these static lists is empty. Key version and number are
            // written to the fields directly, so only SelectedSecurityKey raises a notification
            // here.
            this.SelectedSecurityKey = StaticViewModel.Instance.SecurityKeyListDNA.First();
            this.m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            this.m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            // The diversification text starts as the hex form of DivInput. At the end of the
            // constructor it is given a leading 0x, after DivInputMask is set.
            this.DiversificationValue = HexStringConverter.ByteArrayToString2(DivInput, MaskType.HexString);
            // When the provider reports an empty SelectedUid, the status starts as the same red
            // UnAddressed-UnSelected text that ClearAll sets. Otherwise the three selection fields
            // stay null until something sets them.
            if (m_provider.SelectedUid == "")
            {
                this.SelStatustxt = "UnAddressed-UnSelected";
                this.SelStatustxtcolor = Brushes.Red;
                this.SelUIDtxt = "";       
            }
            // Hex mask for the diversification input box.
            this.DivInputMask =MaskType.HexString;
            this.DiversificationValue = "0x" + DiversificationValue;
            
        }

        /// <summary>
        /// Explicit accessors, so that subscribing and unsubscribing from different threads are
        /// serialized by m_eventLock. The event is raised only from KeyStoreItemChanged.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { lock (m_eventLock) { m_KeyStoreChanged += value; } }
            remove { lock (m_eventLock) { m_KeyStoreChanged -= value; } }
        }

        public MaskType DivInputMask
        { get; set; }

        /// <summary>        
        /// Verify Parameter
        /// </summary>
        public bool ChkbxVerify 
        {
            get
            {
                return m_verify;
            }
            set
            {
                // Read Buffer reads this flag when its queued body runs, not when the button is
                // clicked.
                m_verify = value;
                Notify("ChkbxVerify");

            }
        }


        /// <summary>
        /// Tag type
        /// </summary>
        public bool RdbtnTagType
        {
            get
            {
                return m_RdbtnTagType;
            }
            set
            {
                // Read by the Authenticate body when it runs on the dispatcher, so a change made
                // after the click but before the body runs still applies.
                m_RdbtnTagType = value;
                Notify("RdbtnTagType");
            }
        }

        public string ReadBufferValue
        {
            get
            {
                return m_ReadBufferValue;
            }
            set
            {
                // Written by Read Buffer only when the reader returns Status 0 and a non-empty
                // BufferVal. A failed or empty read leaves the previous text on screen.
                m_ReadBufferValue = value;
                Notify("ReadBufferValue");
            }
        }

        public string ReadConfigValue
        {
            get
            {
                return m_ReadConfigValue;
            }
            set
            {
                // Replaced with the hex text of the returned block after each Read Config that
                // returns a non-empty buffer.
                m_ReadConfigValue = value;
                Notify("ReadConfigValue");
            }
        }

        public string WriteConfigValue
        {
            get
            {
                return m_WriteConfigValue;
            }
            set
            {
                // Parsed as hex by Write Config to form the bytes it writes. Read Config fills it
                // with the value just read, except for ORIGINALITY_SIGNATURE.
                m_WriteConfigValue = value;
                Notify("WriteConfigValue");
            }
        }

        public string SelUIDtxt
        {
            get
            {
                return m_selUIDtxt;
            }
            set
            {
                // Set to empty in the constructor when no UID is selected and again in ClearAll.
                m_selUIDtxt = value;
                Notify("SelUIDtxt");

            }
        }

        public string SelStatustxt
        {
            get
            {
                return m_selStatustxt;
            }
            set
            {
                // Paired with SelStatustxtcolor; both are reset together in ClearAll.
                m_selStatustxt = value;
                Notify("SelStatustxt");

            }
        }
        public SolidColorBrush SelStatustxtcolor
        {
            get
            {
                return m_selStatustxtcolor;
            }
            set
            {
                m_selStatustxtcolor = value;
                Notify("SelStatustxtcolor");

            }
        }

        /// <summary>
        /// Selected Security Key
        /// </summary>
        public string SelectedSecurityKey
        {
            get
            {
                return m_SelectedSecurityKey;
            }
            set
            {
                // When this is null, each authenticate-style command shows a Select Card Key
                // message and sends nothing.
                m_SelectedSecurityKey = value;
                Notify("SelectedSecurityKey");

            }
        }

        //12May2022 Added to show selected configuration
        public string SelectedConfigKey
        {
            get
            {
                return m_SelectedConfigKey;
            }
            set
            {
                // Notifies first and then drives the write selection. ORIGINALITY_SIGNATURE clears
                // SelectedWriteConfigKey, so Write Config, which needs a non-null key, does
                // nothing for it. Any other key is copied across; for example, choosing KEY_1 sets
                // SelectedWriteConfigKey to KEY_1.
                m_SelectedConfigKey = value;
                Notify("SelectedConfigKey");
                if(m_SelectedConfigKey == "ORIGINALITY_SIGNATURE")
                {
                    this.SelectedWriteConfigKey = null;
                }
                else
                {
                    this.SelectedWriteConfigKey = this.SelectedConfigKey;
                }
                
            }
        }

        //12May2022 Added to show selected Write configuration
        public string SelectedWriteConfigKey
        {
            get
            {
                return m_SelectedWriteConfigKey;
            }
            set
            {
                // Write Config looks this key up in dictConfigDataType for its block address, so a
                // non-null value must be a key of that dictionary.
                m_SelectedWriteConfigKey = value;
                Notify("SelectedWriteConfigKey");

            }
        }

        /// <summary>
        /// DiversifyAuthentication flag set
        /// </summary>
        public bool? DiversifyAuthentication
        {
            get
            {
                return m_DiversifyAuthentication;
            }
            set
            {
                // Compared with true in each command. False and null give a DivInput of null with
                // a length of 0.
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");

            }
        }
        /// <summary>
        /// DiversificationValue value
        /// </summary>
        public string DiversificationValue
        {
            get
            {
                return m_DiversificationValue;
            }
            set
            {
                // Holds hex text that starts with 0x after construction and is parsed with the
                // HexString mask by the commands.
                m_DiversificationValue = value;
                Notify("DiversificationValue");

            }
        }

        #region keystores

        public int CurrentKeyType
        {
            get
            {
                // When ProfileModel.SamReaderFlag is 1, the getter forces the field to 1. It then
                // syncs HWKeyStore and SWKeyStore, so a plain read can raise notifications.
                // Example: with the flag at 1 and the field at 0, the getter returns 1 and leaves
                // HWKeyStore true.
                if(GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag == 1 )
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                // Writing stores the value and clears the shared SamReaderFlag, so the next read
                // does not override the user's choice. The two store flags are then synced from
                // the new value.
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        public void KeyStore_TypeSelection(int KeyType)
        {
            // 0 shows the software store; 1 and any other value show the hardware store. Example:
            // KeyType 2 gives HWKeyStore true and SWKeyStore false.
            switch (KeyType)
            {
                case 0:
                    HWKeyStore = false;
                    SWKeyStore = true;
                    break;
                case 1:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;
                default:
                    HWKeyStore = true;
                    SWKeyStore = false;
                    break;

            }
        }

        #endregion

        /// <summary>
        /// Status brush for Authenticate. It is transparent after CommandStatusClearAll, then
        /// #FF1FC71F for Status 0 or #FF0000 for any other Status.
        /// </summary>
        public SolidColorBrush DNA_CmdSuccessColor
        {
            get
            {
                return m_CmdSuccessColor;
            }
            set
            {
                m_CmdSuccessColor = value;
                Notify("DNA_CmdSuccessColor");
            }
        }

        /// <summary>
        /// Status brush for the Authenticate MAM run with PurposeMAM2 9 (the enable privacy
        /// button).
        /// </summary>
        public SolidColorBrush DNA_CmdEnablePrivacySuccessColor
        {
            get
            {
                return m_DNA_CmdEnablePrivacySuccessColor;
            }
            set
            {
                m_DNA_CmdEnablePrivacySuccessColor = value;
                Notify("DNA_CmdEnablePrivacySuccessColor");
            }
        }

        /// <summary>
        /// Status brush for the Authenticate MAM run with PurposeMAM2 8.
        /// </summary>
        public SolidColorBrush DNA_CmdDisablePrivacyHFSuccessColor
        {
            get
            {
                return m_DNA_CmdDisablePrivacyHFSuccessColor;
            }
            set
            {
                m_DNA_CmdDisablePrivacyHFSuccessColor = value;
                Notify("DNA_CmdDisablePrivacyHFSuccessColor");
            }
        }


        /// <summary>
        /// Status brush for the Authenticate MAM run with PurposeMAM2 10.
        /// </summary>
        public SolidColorBrush DNA_CmdDisablePrivacySuccessColor
        {
            get
            {
                return m_DNA_CmdDisablePrivacySuccessColor;
            }
            set
            {
                m_DNA_CmdDisablePrivacySuccessColor = value;
                Notify("DNA_CmdDisablePrivacySuccessColor");
            }
        }

        /// <summary>
        /// Status brush for Pick_RandomID.
        /// </summary>
        public SolidColorBrush DNA_CmdPickRandomSuccessColor
        {
            get
            {
                return m_DNA_CmdPickRandomSuccessColor;
            }
            set
            {
                m_DNA_CmdPickRandomSuccessColor = value;
                Notify("DNA_CmdPickRandomSuccessColor");
            }
        }

        /// <summary>
        /// Status brush for the Authenticate MAM run with PurposeMAM2 11, which is sent only after
        /// the user confirms the destroy prompt.
        /// </summary>
        public SolidColorBrush DNA_CmdDestroySuccessColor
        {
            get
            {
                return m_DNA_CmdDestroySuccessColor;
            }
            set
            {
                m_DNA_CmdDestroySuccessColor = value;
                Notify("DNA_CmdDestroySuccessColor");
            }
        }

        /// <summary>
        /// Written in this class only by KeyStore_TypeSelection, which always sets it to the
        /// opposite of HWKeyStore.
        /// </summary>
        public bool? SWKeyStore
        {
            get
            {
                return m_SWKeyStore;
            }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        /// <summary>
        /// True for key type 1 and for any value other than 0.
        /// </summary>
        public bool? HWKeyStore
        {
            get
            {
                return m_HWKeyStore;
            }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        /// <summary>
        /// Set from the first hardware key number in the constructor without a notification.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// Handler for the shared store's KeyStoreChanged property. It clones the shared store
        /// again, so this model sees outside edits only as a fresh copy, and then raises
        /// KeyStoreChanged with that copy.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleICodePresenterModel m_sharedModel = m_container.Resolve<ModuleICodePresenterModel>();
            //Clone the SharedModel
            KeyStoreModel = m_sharedModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // raise keystored changed event
            EventHandler<KeyStoreChangedEventArgs> keyStoreChanged = m_KeyStoreChanged; 
            // The handler is copied to a local first. A subscriber removed between the null check
            // and the call therefore cannot cause a null delegate to be invoked.
            if (keyStoreChanged != null) 
                keyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }


        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolves the shared presenter model on every read. The first read clones its
                // store and registers the observer; later reads return the cached clone.
                ModuleICodePresenterModel m_sharedModel = m_container.Resolve<ModuleICodePresenterModel>();

                // if m_keyStoreContainer not configured - clone the shared model
                if (m_KeyStoreModel == null)
                    m_KeyStoreModel = m_sharedModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

                // Register property changed event listener
                if (m_observer == null)
                {
                    // The observer is bound to the shared store instance that exists at the first
                    // read. A store swapped in later is not watched.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(
                        m_sharedModel.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                // return the KeyStoreModel
                return m_KeyStoreModel;
            }
            // Setting the model raises no notification and does not touch the observer.
            set { m_KeyStoreModel = value; }
        }

        public IKeyStoreSWModel SelectedKey
        {
            // Each read recomputes the selection from the cached key, m_DeserializedSelectedKey
            // and the current KeyStoreModel. A first read here can therefore create the clone and
            // the observer.
            get
            {
                // get the selected key
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);

                return m_SelectedKey;
            }
            set
            {
                // The getter recomputes the selection through KeyStoreHelpers on its next read.
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        #endregion

        #region ICommand Public properties

        /// <summary>
        /// DNA_Authenticate command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_Authenticate
        {
            get
            {
                // Every command shares CanExecuteCommand, so all the buttons enable and disable
                // together with the provider state.
                if (m_DNA_Authenticate == null)
                    m_DNA_Authenticate = new RelayCommand(ExecuteDNA_AuthenticateCommand, CanExecuteCommand);
                return m_DNA_Authenticate;
            }
        }

        /// <summary>
        /// DNA_CHALLENGE command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_Challenge
        {
            get
            {
                if (m_DNA_Challenge == null)
                    m_DNA_Challenge = new RelayCommand(ExecuteDNA_ChallengeCommand, CanExecuteCommand);
                return m_DNA_Challenge;
            }
        }


        /// <summary>
        /// DNA_Read_Buffer command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_ReadBuffer
        {
            get
            {
                if (m_DNA_ReadBuffer == null)
                    m_DNA_ReadBuffer = new RelayCommand(ExecuteDNA_ReadBufferCommand, CanExecuteCommand);
                return m_DNA_ReadBuffer;
            }
        }

        /// <summary>
        /// DNA_Read_Config command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_ReadConfig
        {
            get
            {
                if (m_DNA_ReadConfig == null)
                    m_DNA_ReadConfig = new RelayCommand(ExecuteDNA_Read_ConfigCommand, CanExecuteCommand);
                return m_DNA_ReadConfig;
            }
        }

        /// <summary>
        /// DNA_Write_Config command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_WriteConfig
        {
            get
            {
                if (m_DNA_WriteConfig == null)
                    m_DNA_WriteConfig = new RelayCommand(ExecuteDNA_Write_ConfigCommand, CanExecuteCommand);
                return m_DNA_WriteConfig;
            }
        }

        /// <summary>
        /// Edit user configuration ICommand interface implementation
        /// </summary>
        public ICommand Cmd_EditUserConfiguration
        {
            get
            {
                if (m_Cmd_EditUserConfiguration == null)
                    m_Cmd_EditUserConfiguration = new RelayCommand(ExecuteCmd_EditUserConfiguration, CanExecuteCommand);
                return m_Cmd_EditUserConfiguration;
            }
        }

        /// <summary>
        /// DNA_EnablePrivacy command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_EnablePrivacy
        {
            get
            {
                if (m_DNA_EnablePrivacy == null)
                    m_DNA_EnablePrivacy = new RelayCommand(ExecuteDNA_PrivacyCommand, CanExecuteCommand);
                return m_DNA_EnablePrivacy;
            }
        }

        public ICommand Cmd_DNA_DisableEnablePrivacyHFReset
        {
            get
            {
                // Runs the Authenticate MAM variant with PurposeMAM2 8.
                if (m_DNA_DisableEnablePrivacyHFReset == null)
                    m_DNA_DisableEnablePrivacyHFReset = new RelayCommand(ExecuteDNA_DisableEnablePrivacyHFReset, CanExecuteCommand);
                return m_DNA_DisableEnablePrivacyHFReset;
            }
        }

        /// <summary>
        /// DNA_DisableEnablePrivacy command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_DisableEnablePrivacy
        {
            get
            {
                if (m_DNA_DisableEnablePrivacy == null)
                    m_DNA_DisableEnablePrivacy = new RelayCommand(ExecuteDNA_DisableEnablePrivacy, CanExecuteCommand);
                return m_DNA_DisableEnablePrivacy;
            }
        }

        /// <summary>
        /// DNA_PickRandomID command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_PickRandomID
        {
            get
            {
                if (m_DNA_PickRandomID == null)
                    m_DNA_PickRandomID = new RelayCommand(ExecuteDNA_PickRandomId, CanExecuteCommand);
                return m_DNA_PickRandomID;
            }
        }

        /// <summary>
        /// DNA_DestroyIC command ICommand interface implementation
        /// </summary>
        public ICommand Cmd_DNA_DestroyIC
        {
            get
            {
                if (m_DNA_DestroyIC == null)
                    m_DNA_DestroyIC = new RelayCommand(ExecuteDNA_DestroyIC, CanExecuteCommand);
                return m_DNA_DestroyIC;
            }
        }

        #endregion

        #region ICommand Internal implementation

        /// <summary>
        /// Switches the reader to ISO 15693, then sends SetConfig with the two integers packed as
        /// ConfigId and ConfigVal.
        /// </summary>
        private void ChkUnaddressed_SetConfig_Command(int ConfigId, int ConfigVal)
        {
            ActionService.ICodeData parameters = new ActionService.ICodeData();
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            parameters.ArgumentMap.Add("ConfigId", new List<object>() { ConfigId, typeof(int) });
            parameters.ArgumentMap.Add("ConfigVal", new List<object>() { ConfigVal, typeof(int) });
            m_provider.ExecuteICodeCommand("SetConfig", parameters);
        }

        /// <summary>
        /// Asks the provider on each query, so the button state follows the provider without being
        /// cached here.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            if (m_provider.CanExecuteICodeCommand())
                return true;
            else
                return false;
        }

        private void ExecuteDNA_AuthenticateCommand(object arg)
        {
            // The protocol switch and the color reset run at once on the calling thread. The
            // argument build and the reader call run later from the dispatcher queue and read the
            // selections as they are then.
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData inputArgs = new ActionService.ICodeData();
                // Without a card key, nothing is sent and the user is asked to choose one.
                if (SelectedSecurityKey != null)
                {
                    // The hex card key text becomes a one-byte card key number. KeyNr,
                    // SelectedKeyVersion and KeyType come from SelectedKey, which is recomputed on
                    // each access.
                    byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.HexString);
                    byte KeyNr = SelectedKey.KeyNr;
                    byte KeyVersion = SelectedKey.SelectedKeyVersion;
                    byte[] Key = null;
                    string KeyType = SelectedKey.KeyType;
                    byte[] DivInpt = HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexString);
                    byte DivInptLen = 0;
                    // Only a DiversifyAuthentication of exactly true sends the DivInput field with
                    // its length, 31. False or null send null and 0.
                    DivInpt = DiversifyAuthentication == true ? this.DivInput : null;
                    DivInptLen = DiversifyAuthentication == true ? (byte)this.DivInput.Length : (byte)0;
                    // The key bytes are cloned, so the argument map holds its own array and not
                    // the store's.
                    Key = SelectedKey.SelectedKey.Clone() as byte[];
                    inputArgs.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                    inputArgs.ArgumentMap.Add("KeyNo", new List<object>() { KeyNr, typeof(byte) });
                    inputArgs.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                    inputArgs.ArgumentMap.Add("DivInput", new List<object>() { DivInpt, typeof(byte[]) });
                    inputArgs.ArgumentMap.Add("DivInputLen", new List<object>() { DivInptLen, typeof(byte) });
                    // The CurrentKeyType getter may force hardware mode and sync the store flags.
                    // KeyType and SWKey are added only when the software store (0) is selected.
                    inputArgs.ArgumentMap.Add("KeyStore", new List<object>() { CurrentKeyType, typeof(int) });
                    if (CurrentKeyType == 0)
                    {
                        inputArgs.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                        inputArgs.ArgumentMap.Add("SWKey", new List<object>() { Key, typeof(byte[]) });
                    }
                    ActionService.ICodeData outputData = null;
                    // RdbtnTagType true sends Authenticate TAM1 for either key store. False adds
                    // PurposeMAM2 0 and sends Authenticate MAM.
                    if (RdbtnTagType)
                    {
                        //Tam1
                        if (CurrentKeyType == 1)
                        {
                            outputData = m_provider.ExecuteICodeCommand("Authenticate TAM1", inputArgs);
                        }
                        else
                        {
                            outputData = m_provider.ExecuteICodeCommand("Authenticate TAM1", inputArgs);
                        }
                    }
                    //Mam
                    else
                    {
                        byte PurposeMAM2 = 0;
                        inputArgs.ArgumentMap.Add("PurposeMAM2", new List<object>() { PurposeMAM2, typeof(byte) });
                        outputData = m_provider.ExecuteICodeCommand("Authenticate MAM", inputArgs);
                    }
                    // A color is set only when ErrorMessage is non-null: Status 0 gives #FF1FC71F
                    // and any other Status gives #FF0000. With a null ErrorMessage, the brush
                    // stays transparent from the reset.
                    if (outputData.ErrorMessage != null)
                    {
                        if (outputData.Status == 0)
                        {
                            this.DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                            return;
                        }
                        else
                        {
                            this.DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Select Card Key", "ICode DNA Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return;
            }));
        }


        private void ExecuteDNA_ChallengeCommand(object arg)
        {
            // Sends SetConfig with ConfigId 0 and ConfigVal 2 synchronously before the color
            // reset. The queued body then sends Challenge with only CardKeyNo and sets no status
            // color.
            this.ChkUnaddressed_SetConfig_Command(0, 2);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();

                byte CardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.HexString);
                parameters.ArgumentMap.Add("CardKeyNo", new List<object>() { CardKeyNo, typeof(byte) });
                ActionService.ICodeData outputData = m_provider.ExecuteICodeCommand("Challenge", parameters);
                return;
            }));
        }

        private void ExecuteDNA_ReadBufferCommand(object arg)
        {
            // No protocol switch here; the reader is used in whatever mode it is already in.
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();

                byte Verify = 0;
                if (ChkbxVerify)
                {
                    Verify = 1;
                }
                
                byte KeyNo = SelectedKey.KeyNr;
                byte KeyVersion = SelectedKey.SelectedKeyVersion;

                parameters.ArgumentMap.Add("Verify", new List<object>() { Verify, typeof(byte) });
                parameters.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                parameters.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                // Verify, KeyNo and KeyVersion go in, and the response comes back as the first
                // element of BufferVal.
                ActionService.ICodeData outputData = m_provider.ExecuteICodeCommand("Read Buffer", parameters);
                //11Feb2022 Added "outputData.Status == 0" Condition Added
                //To extract the set value from the Byte buffer in the argument map
                if ((outputData.Status == 0) && ((byte[])outputData.ArgumentMap["BufferVal"][0]) != null)
                {
                    //Byte buffer contains the command response from the reader
                    byte[] value = (byte[])((byte[])outputData.ArgumentMap["BufferVal"][0]).Clone();
                    // The text is updated only for a non-empty response, so a zero-length buffer
                    // leaves the previous text.
                    if (value.Length > 0)
                    {
                        this.ReadBufferValue = HexStringConverter.ByteArrayToString2(value, MaskType.HexString);
                    }
                }
                return;
            }));
        }
     
        private void ExecuteDNA_Read_ConfigCommand(object arg)
        {
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                // With no configuration key selected, the queued body does nothing.
                if (SelectedConfigKey != null)
                {
                    ActionService.ICodeData parameters = new ActionService.ICodeData();
                    byte[] ConfigValue = null;
                    //12May2022 Added to handle different keys length dynamically
                    if (this.SelectedConfigKey == "ORIGINALITY_SIGNATURE")
                    {
                        // Buffer size by key: 32 bytes for ORIGINALITY_SIGNATURE, 16 for KEY_0 to
                        // KEY_3, and 4 for any other key. The sized array is passed in as
                        // ConfigValue.
                        ConfigValue = new Byte[32];
                    }
                    else if (this.SelectedConfigKey == "KEY_0" || this.SelectedConfigKey == "KEY_1" ||
                        this.SelectedConfigKey == "KEY_2" || this.SelectedConfigKey == "KEY_3")
                    {
                        ConfigValue = new Byte[16];
                    }
                    else
                    {
                        ConfigValue = new Byte[4];
                    }

                    // The block address is the dictConfigDataType entry for the key, parsed as hex
                    // numeric text. A key missing from the dictionary throws KeyNotFoundException
                    // inside the queued call.
                    byte BlockAddr = HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[SelectedConfigKey],
                        MaskType.HexNumericString);

                    parameters.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    parameters.ArgumentMap.Add("ConfigValue", new List<object>() { ConfigValue, typeof(byte[]) });
                    ActionService.ICodeData outputData = m_provider.ExecuteICodeCommand("Read Config", parameters);
                    // The returned ConfigValue array is cloned before use, so the text is built
                    // from a copy.
                    ConfigValue = (byte[]) ((byte[])outputData.ArgumentMap["ConfigValue"][0]).Clone();
                    if (ConfigValue.Length > 0)
                    {
                        this.ReadConfigValue = HexStringConverter.ByteArrayToString2(ConfigValue, MaskType.HexString);
                        // The signature is shown but not copied to the write box, in line with the
                        // write selection being cleared for that key.
                        if (SelectedConfigKey != "ORIGINALITY_SIGNATURE")
                        {
                            this.WriteConfigValue = this.ReadConfigValue;
                        }
                    }
                }
                return;
            }));
        }

        private void ExecuteDNA_Write_ConfigCommand(object arg)
        {
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                // With no write key selected, nothing is sent; this includes the case where
                // ORIGINALITY_SIGNATURE was chosen for reading.
                if (SelectedWriteConfigKey != null)
                {
                    ActionService.ICodeData parameters = new ActionService.ICodeData();
                    // WriteConfigValue is parsed as hex to give the bytes written. The block
                    // address comes from SelectedWriteConfigKey the same way Read Config gets its
                    // own.
                    byte[] ConfigValue = HexStringConverter.StringToByteArray(WriteConfigValue, MaskType.HexString);

                    byte BlockAddr = HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[SelectedWriteConfigKey],
                        MaskType.HexNumericString);

                    parameters.ArgumentMap.Add("BlockAddr", new List<object>() { BlockAddr, typeof(byte) });
                    parameters.ArgumentMap.Add("ConfigValue", new List<object>() { ConfigValue, typeof(byte[]) });
                    ActionService.ICodeData outputData = m_provider.ExecuteICodeCommand("Write Config", parameters);
                }
                return;
            }));
        }

        private void ExecuteCmd_EditUserConfiguration(object arg)
        {
            CommandStatusClearAll();
            // Runs at once without the protocol switch or the dispatcher queue. The window gets
            // the container and is owned by the main window.
            DNAEditConfiguration window = new DNAEditConfiguration(m_container)
            {
                Owner = Application.Current.MainWindow
            };
            window.ShowDNAEditConfiguration();
        }

        private void ExecuteDNA_PrivacyCommand(object arg)
        {
            // Same order as Authenticate: switch the protocol and clear the colors now, then build
            // and send the arguments from the dispatcher queue.
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();

                if (SelectedSecurityKey != null)
                {
                    byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.HexString);
                    byte KeyNo = SelectedKey.KeyNr;
                    byte KeyVersion = SelectedKey.SelectedKeyVersion;
                    byte[] DivInp = HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexString);
                    byte DivInpLen = 0;
                    DivInp = DiversifyAuthentication == true ? this.DivInput : null;
                    DivInpLen = DiversifyAuthentication == true ? (byte)this.DivInput.Length : (byte)0;
                    byte[] Key = null;
                    string KeyType = SelectedKey.KeyType;
                    Key = SelectedKey.SelectedKey.Clone() as byte[];

                    // PurposeMAM2 9 is the only value that sets this run apart from the other
                    // privacy and destroy runs. KeyType and SWKey are sent whichever key store is
                    // selected.
                    byte PurposeMAM2 = 9;
                    parameters.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                    parameters.ArgumentMap.Add("DivInput", new List<object>() { DivInp, typeof(byte[]) });
                    parameters.ArgumentMap.Add("DivInputLen", new List<object>() { DivInpLen, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                    parameters.ArgumentMap.Add("SWKey", new List<object>() { Key, typeof(byte[]) });
                    parameters.ArgumentMap.Add("KeyStore", new List<object>() { CurrentKeyType, typeof(int) });
                    parameters.ArgumentMap.Add("PurposeMAM2", new List<object>() { PurposeMAM2, typeof(byte) });
                    ActionService.ICodeData outputData = null; ;
                    outputData = m_provider.ExecuteICodeCommand("Authenticate MAM", parameters);
                    // Same rule as Authenticate: a brush is set only for a non-null ErrorMessage,
                    // #FF1FC71F for Status 0 and #FF0000 otherwise.
                    if (outputData.ErrorMessage != null)
                    {
                        if (outputData.Status == 0)
                        {
                            this.DNA_CmdEnablePrivacySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                            return;
                        }
                        else
                        {
                            this.DNA_CmdEnablePrivacySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Select Card Key", "ICode DNA Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return;
            }));
        }

        private void ExecuteDNA_DisableEnablePrivacyHFReset(object arg)
        {
            // Same arguments as ExecuteDNA_PrivacyCommand, with PurposeMAM2 8 and its own status
            // brush.
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();

                if (SelectedSecurityKey != null)
                {
                    byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.HexString);
                    byte KeyNo = SelectedKey.KeyNr;
                    byte KeyVersion = SelectedKey.SelectedKeyVersion;
                    byte[] DivInp = HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexString);
                    byte DivInpLen = 0;
                    DivInp = DiversifyAuthentication == true ? this.DivInput : null;
                    DivInpLen = DiversifyAuthentication == true ? (byte)this.DivInput.Length : (byte)0;
                    byte[] Key = null;
                    string KeyType = SelectedKey.KeyType;
                    Key = SelectedKey.SelectedKey.Clone() as byte[];

                    // This value, and the brush set below, are what set this run apart from the
                    // other MAM variants.
                    byte PurposeMAM2 = 8;
                    parameters.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                    parameters.ArgumentMap.Add("DivInput", new List<object>() { DivInp, typeof(byte[]) });
                    parameters.ArgumentMap.Add("DivInputLen", new List<object>() { DivInpLen, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                    parameters.ArgumentMap.Add("SWKey", new List<object>() { Key, typeof(byte[]) });
                    parameters.ArgumentMap.Add("KeyStore", new List<object>() { CurrentKeyType, typeof(int) });
                    parameters.ArgumentMap.Add("PurposeMAM2", new List<object>() { PurposeMAM2, typeof(byte) });
                    ActionService.ICodeData outputData = null; ;
                    outputData = m_provider.ExecuteICodeCommand("Authenticate MAM", parameters);
                    if (outputData.ErrorMessage != null)
                    {
                        if (outputData.Status == 0)
                        {
                            this.DNA_CmdDisablePrivacyHFSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                            return;
                        }
                        else
                        {
                            this.DNA_CmdDisablePrivacyHFSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Select Card Key", "ICode DNA Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return;
            }));
        }


        private void ExecuteDNA_DisableEnablePrivacy(object arg)
        {
            // Same arguments as ExecuteDNA_PrivacyCommand, with PurposeMAM2 10 and its own status
            // brush.
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();

                if (SelectedSecurityKey != null)
                {
                    byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.HexString);
                    byte KeyNo = SelectedKey.KeyNr;
                    byte KeyVersion = SelectedKey.SelectedKeyVersion;
                    byte[] DivInp = HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexString);
                    byte DivInpLen = 0;
                    DivInp = DiversifyAuthentication == true ? this.DivInput : null;
                    DivInpLen = DiversifyAuthentication == true ? (byte)this.DivInput.Length : (byte)0;
                    byte[] Key = null;
                    string KeyType = SelectedKey.KeyType;
                    Key = SelectedKey.SelectedKey.Clone() as byte[];
                    // This value, and the brush set below, are what set this run apart from the
                    // other MAM variants.
                    byte PurposeMAM2 = 10;

                    parameters.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                    parameters.ArgumentMap.Add("DivInput", new List<object>() { DivInp, typeof(byte[]) });
                    parameters.ArgumentMap.Add("DivInputLen", new List<object>() { DivInpLen, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                    parameters.ArgumentMap.Add("SWKey", new List<object>() { Key, typeof(byte[]) });
                    parameters.ArgumentMap.Add("KeyStore", new List<object>() { CurrentKeyType, typeof(int) });
                    parameters.ArgumentMap.Add("PurposeMAM2", new List<object>() { PurposeMAM2, typeof(byte) });
                    ActionService.ICodeData outputData = null; ;
                    outputData = m_provider.ExecuteICodeCommand("Authenticate MAM", parameters);
                    if (outputData.ErrorMessage != null)
                    {
                        if (outputData.Status == 0)
                        {
                            this.DNA_CmdDisablePrivacySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                            return;
                        }
                        else
                        {
                            this.DNA_CmdDisablePrivacySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                            return;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Select Card Key", "ICode DNA Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return;
            }));
        }

        private void ExecuteDNA_PickRandomId(object arg)
        {
            // Sends Pick_RandomID with an empty argument map and updates only its own status
            // brush.
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();
                ActionService.ICodeData outputData = null; ;
                outputData = m_provider.ExecuteICodeCommand("Pick_RandomID", parameters);
                // Non-null ErrorMessage with Status 0 gives #FF1FC71F; any other Status gives
                // #FF0000.
                if (outputData.ErrorMessage != null)
                {
                    if (outputData.Status == 0)
                    {
                        this.DNA_CmdPickRandomSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                        return;
                    }
                    else
                    {
                        this.DNA_CmdPickRandomSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                    }
                }
                return;
            }));
        }

        private void ExecuteDNA_DestroyIC(object arg)
        {
            // The confirmation prompt is shown inside the queued body, after the protocol switch
            // and the color reset. Only Yes goes on, and the card key check comes after the
            // prompt.
            this.ApplyProtocol(CardType.TYPE_ISO_15693);
            CommandStatusClearAll();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate ()
            {
                ActionService.ICodeData parameters = new ActionService.ICodeData();
                string message = "The IC will be permanently destroyed. Do you want to continue?";
                string caption = "ICODE DNA destroy command";
                var button = MessageBoxButton.YesNo;
                // The result defaults to No, so any answer except Yes skips the reader call.
                MessageBoxResult messageBoxResult = MessageBoxResult.No;
                MessageBoxImage icon = MessageBoxImage.Exclamation;
                messageBoxResult = MessageBox.Show(message, caption, button, icon);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    if (SelectedSecurityKey != null)
                    {
                        byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.HexString);
                        byte KeyNo = SelectedKey.KeyNr;
                        byte KeyVersion = SelectedKey.SelectedKeyVersion;
                        byte[] DivInp = HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexString);
                        byte DivInpLen = 0;
                        DivInp = DiversifyAuthentication == true ? this.DivInput : null;
                        DivInpLen = DiversifyAuthentication == true ? (byte)this.DivInput.Length : (byte)0;
                        byte[] Key = null;
                        string KeyType = SelectedKey.KeyType;
                        Key = SelectedKey.SelectedKey.Clone() as byte[];
                        // Same arguments as the privacy runs, with PurposeMAM2 11.
                        byte PurposeMAM2 = 11;

                        parameters.ArgumentMap.Add("CardKeyNo", new List<object>() { cardKeyNo, typeof(byte) });
                        parameters.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                        parameters.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                        parameters.ArgumentMap.Add("DivInput", new List<object>() { DivInp, typeof(byte[]) });
                        parameters.ArgumentMap.Add("DivInputLen", new List<object>() { DivInpLen, typeof(byte) });
                        parameters.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                        parameters.ArgumentMap.Add("SWKey", new List<object>() { Key, typeof(byte[]) });
                        parameters.ArgumentMap.Add("KeyStore", new List<object>() { CurrentKeyType, typeof(int) });
                        parameters.ArgumentMap.Add("PurposeMAM2", new List<object>() { PurposeMAM2, typeof(byte) });
                        ActionService.ICodeData outputData = null; ;
                        outputData = m_provider.ExecuteICodeCommand("Authenticate MAM", parameters);
                        // Non-null ErrorMessage with Status 0 gives #FF1FC71F; any other Status
                        // gives #FF0000 on the destroy brush.
                        if (outputData.ErrorMessage != null)
                        {
                            if (outputData.Status == 0)
                            {
                                this.DNA_CmdDestroySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                                return;
                            }
                            else
                            {
                                this.DNA_CmdDestroySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                                return;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Select Card Key", "ICode DNA Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                return;
            }));
        }

        /// <summary>
        /// RfResetEvent handler, run on the UI thread; the event payload is ignored. It returns the
        /// selection status to red UnAddressed-UnSelected with an empty UID and clears every
        /// command color.
        /// </summary>
        private void ClearAll(object arg)
        {
            this.SelStatustxt = "UnAddressed-UnSelected";
            this.SelStatustxtcolor = Brushes.Red;
            this.SelUIDtxt = string.Empty;
            CommandStatusClearAll();
        }

        /// <summary>
        /// #00000000 has zero alpha, so every status brush becomes fully transparent. Each command
        /// runs this before its queued body, so no earlier result stays on screen.
        /// </summary>
        private void CommandStatusClearAll()
        {
            //Authenticate Success
            DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");

            //Enable Privacy Success
            DNA_CmdEnablePrivacySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");

            //Disable PrivacyHF Success
            DNA_CmdDisablePrivacyHFSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");

            //Disable Privacy Success
            DNA_CmdDisablePrivacySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");

            //Pick Random ID Success
            DNA_CmdPickRandomSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");

            //Destroy Success
            DNA_CmdDestroySuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");
        }

        /// <summary>
        /// Builds a CardTypeBData with a single true flag for the chosen card type and passes it to
        /// the ActionService protocol call. Every caller in this class passes TYPE_ISO_15693.
        /// </summary>
        public ActionService.CardTypeBData ApplyProtocol(ModuleRwd.CardType type)
        {
            ActionService.CardTypeBData outputArg = new ActionService.CardTypeBData();
            ActionService.CardTypeBData inputArg = new ActionService.CardTypeBData();
            // TYPE_A, TYPE_ISO_15693 and TYPE_EPC_UID each map to their own key. Any other type
            // sends NONE.
            if (type == ModuleRwd.CardType.TYPE_A)
            {
                inputArg.ArgumentMap.Add("TYPE_A", new List<object>() { true, typeof(bool) });
            }
            else if (type == ModuleRwd.CardType.TYPE_ISO_15693)
            {
                inputArg.ArgumentMap.Add("TYPE_ISO15693", new List<object>() { true, typeof(bool) });
            }
            else if (type == ModuleRwd.CardType.TYPE_EPC_UID)
            {
                inputArg.ArgumentMap.Add("TYPE_EPCUID", new List<object>() { true, typeof(bool) });

            }
            else
            {
                inputArg.ArgumentMap.Add("NONE", new List<object>() { true, typeof(bool) });
            }

            // The service result is returned to the caller; the commands in this class do not read
            // it.
            outputArg = m_typebService.ApplyPrtocolSettings(inputArg);
            return outputArg;
        }

        /// <summary>
        /// Empty override: commands run through the ICommand properties, not through Execute.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Empty override: nothing is written to the stream.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// Empty override: nothing is read from the stream, so the state keeps its constructor
        /// defaults.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        #endregion

    }
}
