/*
 * Drives NTAG5 tag operations over ISO 15693 through a named NTAG provider and backs the view that
 * triggers them: mutual authentication with a key from the software key store, challenge, buffer
 * read, configuration block read and write, and bit-rate and timing parameter request and select.
 * Each command property builds a RelayCommand once. Its execute method resets the bound UI state,
 * then queues the provider call on the dispatcher. The call packs arguments into an Ntagi2cData
 * ArgumentMap of name to value-and-type pairs and copies results back into notifying properties.
 * Key selection reads a clone of the presenter model's key store, which is refreshed and
 * re-announced through KeyStoreChanged whenever the shared store changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleRwd;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.ProfileManager.Core;
using ActionService;
using Microsoft.Practices.Unity;
using System.Threading;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// View model for the NTAG5 GPIO authenticate page. Every bound setter calls Notify with a name
    /// equal to its property name, so a renamed property needs its string changed too or the view
    /// stops updating.
    /// </summary>
    public class NTAG5GPIOAuthenticateModel : BaseModel, INTAG5GPIOAuthenticateModel
    {
        #region members

        /// <summary>
        /// Resolved by name in the constructor. Every tag command, the can-execute check and the
        /// selected UID come through this provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Used only by ApplyProtocol to switch the reader protocol before ISO 15693 commands. It
        /// is created directly rather than taken from the container.
        /// </summary>
        private readonly ITypeBDao m_typebService;
        private RelayCommand m_Plutus_Authenticate;
        private RelayCommand m_Plutus_Challenge;
        private RelayCommand m_Plutus_ReadBuffer;
        private RelayCommand m_Plutus_ReadConfig;
        private RelayCommand m_Plutus_WriteConfig;
        private RelayCommand m_Plutus_ParameterRequest;
        private RelayCommand m_Plutus_ParameterSelect;
        private RelayCommand m_Cmd_EditUserConfiguration;
        private RelayCommand m_Cmd_I2CEditUserConfiguration;
        private RelayCommand m_Cmd_I2CActiveEditUserConfiguration;
        /// <summary>
        /// Watches the presenter's shared key store. It is created once, on the first read of
        /// KeyStoreModel, and then kept.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// Hex text of the card key number sent by Authenticate and Challenge. The constructor
        /// seeds it with the first entry of the DNA key list.
        /// </summary>
        private string m_SelectedSecurityKey = null;
        private string m_SelectedConfigKey = null;
        private string m_SelectedWriteConfigKey = null;
        private string m_SelectedBitRates = null;
        private string m_SelectedTimingInfo = null;
        /// <summary>
        /// Guards subscribe and unsubscribe on KeyStoreChanged so that concurrent handler changes
        /// are combined without one being lost.
        /// </summary>
        private readonly object m_eventLock = new object();
        private SolidColorBrush m_CmdSuccessColor = null;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// Private clone of the presenter's key store. It is null until KeyStoreModel is first read
        /// and is replaced each time the shared store changes.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel = null;
        /// <summary>
        /// Last chosen key. The SelectedKey getter recomputes and overwrites it on every read.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey = null;
        private bool? m_SWKeyStore = false;
        /// <summary>
        /// Sent as the KeyStore argument of Authenticate. That command adds the software key type
        /// and key bytes only while this is 0, which is its starting value.
        /// </summary>
        private int m_currentKeyType = 0;
        private IKeyStoreSWModel m_DeserializedSelectedKey = null;
        private string m_selUIDtxt = null;
        private string m_selStatustxt = null;
        private SolidColorBrush m_selStatustxtcolor = null;
        /// <summary>
        /// Delegate behind the KeyStoreChanged event. It is changed only under m_eventLock, but
        /// KeyStoreItemChanged reads it without taking the lock.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        /// <summary>
        /// Raised when changes are made to the key store.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Combining delegates yields a new instance, so the lock keeps two concurrent adds
            // from overwriting each other.
            add
            {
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
        /// Read Buffer sends Verify as 1 when this is set and 0 otherwise.
        /// </summary>
        private bool m_verify = false;
        /// <summary>
        /// Chooses the authentication variant: true sends TAM1, false sends MAM. It starts true.
        /// </summary>
        private bool m_RdbtnTagType = true;
        private string m_ReadBufferValue = "";
        private string m_ReadConfigValue = "";
        private string m_WriteConfigValue = "";
        private string m_ParameterBitRates="";
        private string m_ParameterTimingInfo="";
        private string m_BitRateValue="";
        private string m_TimingInfoValue="";
        #region BitRates properties
        /// <summary>
        /// Nullable flags bound to the parameter check boxes. Parameter Request sets them from the
        /// reply bytes, and ResetUI sets them all back to false.
        /// </summary>
        private bool? m_OneSixZero_US = false;
        private bool? m_ThreeTwoZero_US = false;
        private bool? m_EightZero_US = false;
        private bool? m_SAME_BOTH_DIRECTIONS = false;
        private bool? m_OneZeroSixKBPS_VCD_VICC = false;
        private bool? m_OneZeroSixKBPS_VICC_VCD = false;
        private bool? m_TwoOneTwoKBPS_VCD_VICC = false;
        private bool? m_TwoOneTwoKBPS_VICC_VCD = false;
        private bool? m_FiveThreeKBPS_VCD_VICC = false;
        private bool? m_FiveThreeKBPS_VICC_VCD = false;
        private bool? m_TwoSixKBPS_BOTH_DIRECTIONS = false;
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the NTAG5GPIOAuthenticateModel
        /// class.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public NTAG5GPIOAuthenticateModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG5 GPIO Authenticate ", container)
        {
            // The container is kept for later lookups of the presenter model, which holds the
            // shared key store, and for the edit dialogs.
            m_container = container;
            //Get and assign the event aggregator.
            m_eventAggregator = eventAggregator;
            
            //Get and assign the NTAG provider.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");


            // ClearAll runs on the UI thread for each RF reset. Passing true keeps a strong
            // reference to this handler, so the subscription lives as long as the event does, not
            // only while other references exist.
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_typebService = new ActionService.ActionService();
            // First throws if the DNA key list is empty. With this seed, Authenticate skips its
            // "Select Card Key" message until the selection is set to null.
            SelectedSecurityKey = StaticViewModel.Instance.SecurityKeyListDNA.First();
            // The status fields start null. They are filled here only when the provider's selected
            // UID equals the empty string, giving the red unselected state; any other UID, null
            // included, leaves them unset.
            if (m_provider.SelectedUid == "")
            {
                SelStatustxt = "UnAddressed-UnSelected";
                SelStatustxtcolor = Brushes.Red;
                SelUIDtxt = "";
            }
        }
        #endregion

        public bool ChkbxVerify
        {
            get { return m_verify; }
            set
            {
                m_verify = value;
                Notify("ChkbxVerify");
            }
        }

        public bool RdbtnTagType
        {
            get { return m_RdbtnTagType; }
            set
            {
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
                m_ReadBufferValue = value;
                Notify("ReadBufferValue");
            }
        }
        /// <summary>
        /// Hex text that Parameter Select writes from the chosen bit-rate name just before parsing
        /// it into the byte it sends.
        /// </summary>
        public string ParameterBitRates
        {
            get
            {
                return m_ParameterBitRates;
            }
            set
            {
                m_ParameterBitRates = value;
                Notify("ParameterBitRates");
            }
        }
        public string ParameterTimingInfo
        {
            get
            {
                return m_ParameterTimingInfo;
            }
            set
            {
                m_ParameterTimingInfo = value;
                Notify("ParameterTimingInfo");
            }
        }
        public string BitRatesValue
        {
            get
            {
                return m_BitRateValue;
            }
            set
            {
                m_BitRateValue = value;
                Notify("BitRatesValue");
            }
        }
        public string TimingInfoValue
        {
            get
            {
                return m_TimingInfoValue;
            }
            set
            {
                m_TimingInfoValue = value;
                Notify("TimingInfoValue");
            }
        }

        #region BitRate properties
        /// <summary>
        /// Set from bit 0x02 of the bit-rate byte returned by Parameter Request.
        /// </summary>
        public bool? OneZeroSixKBPS_VCD_VICC
        {
            get
            {
                return m_OneZeroSixKBPS_VCD_VICC;
            }
            set
            {
                m_OneZeroSixKBPS_VCD_VICC = value;
                Notify("OneZeroSixKBPS_VCD_VICC");
            }
        }

        /// <summary>
        /// Set from bit 0x20 of the bit-rate byte returned by Parameter Request.
        /// </summary>
        public bool? OneZeroSixKBPS_VICC_VCD
        {
            get
            {
                return m_OneZeroSixKBPS_VICC_VCD;
            }
            set
            {
                m_OneZeroSixKBPS_VICC_VCD = value;
                Notify("OneZeroSixKBPS_VICC_VCD");
            }
        }

        /// <summary>
        /// Set from bit 0x04 of the bit-rate byte returned by Parameter Request.
        /// </summary>
        public bool? TwoOneTwoKBPS_VCD_VICC
        {
            get
            {
                return m_TwoOneTwoKBPS_VCD_VICC;
            }
            set
            {
                m_TwoOneTwoKBPS_VCD_VICC = value;
                Notify("TwoOneTwoKBPS_VCD_VICC");
            }
        }

        /// <summary>
        /// Set from bit 0x40 of the bit-rate byte returned by Parameter Request.
        /// </summary>
        public bool? TwoOneTwoKBPS_VICC_VCD
        {
            get
            {
                return m_TwoOneTwoKBPS_VICC_VCD;
            }
            set
            {
                m_TwoOneTwoKBPS_VICC_VCD = value;
                Notify("TwoOneTwoKBPS_VICC_VCD");
            }
        }

        /// <summary>
        /// Set from bit 0x01 of the bit-rate byte returned by Parameter Request.
        /// </summary>
        public bool? FiveThreeKBPS_VCD_VICC
        {
            get
            {
                return m_FiveThreeKBPS_VCD_VICC;
            }
            set
            {
                m_FiveThreeKBPS_VCD_VICC = value;
                Notify("FiveThreeKBPS_VCD_VICC");
            }
        }

        /// <summary>
        /// Set from bit 0x10 of the bit-rate byte returned by Parameter Request.
        /// </summary>
        public bool? FiveThreeKBPS_VICC_VCD
        {
            get
            {
                return m_FiveThreeKBPS_VICC_VCD;
            }
            set
            {
                m_FiveThreeKBPS_VICC_VCD = value;
                Notify("FiveThreeKBPS_VICC_VCD");
            }
        }

        public bool? TwoSixKBPS_BOTH_DIRECTIONS
        {
            get
            {
                return m_TwoSixKBPS_BOTH_DIRECTIONS;
            }
            set
            {
                m_TwoSixKBPS_BOTH_DIRECTIONS = value;
                Notify("TwoSixKBPS_BOTH_DIRECTIONS");
            }
        }


        /// <summary>
        /// Set from bit 0x01 of the timing byte returned by Parameter Request. Parameter Select
        /// sends the same code for TIMING_160_5_US.
        /// </summary>
        public bool? OneSixZero_US
        {
            get
            {
                return m_OneSixZero_US;
            }
            set
            {
                m_OneSixZero_US = value;
                Notify("OneSixZero_US");
            }
        }

        public bool? ThreeTwoZero_US
        {
            get
            {
                return m_ThreeTwoZero_US;
            }
            set
            {
                m_ThreeTwoZero_US = value;
                Notify("ThreeTwoZero_US");
            }
        }

        /// <summary>
        /// Set from bit 0x02 of the timing byte returned by Parameter Request. Parameter Select
        /// sends the same code for TIMING_80_2_US.
        /// </summary>
        public bool? EightZero_US
        {
            get
            {
                return m_EightZero_US;
            }
            set
            {
                m_EightZero_US = value;
                Notify("EightZero_US");
            }
        }

        /// <summary>
        /// Set from bit 0x10 of the timing byte returned by Parameter Request. Parameter Select
        /// sends the same code for TIMING_SAME_BOTH_DIRECTIONS.
        /// </summary>
        public bool? SAME_BOTH_DIRECTIONS
        {
            get
            {
                return m_SAME_BOTH_DIRECTIONS;
            }
            set
            {
                m_SAME_BOTH_DIRECTIONS = value;
                Notify("SAME_BOTH_DIRECTIONS");
            }
        }

        #endregion

        /// <summary>
        /// Hex text of the last block that Read Config read successfully. ResetUI empties it.
        /// </summary>
        public string ReadConfigValue
        {
            get
            {
                return m_ReadConfigValue;
            }
            set
            {
                m_ReadConfigValue = value;
                Notify("ReadConfigValue");
            }
        }

        /// <summary>
        /// Hex text that Write Config parses into the bytes it sends. Read Config fills it with the
        /// block just read, except for the signature, so a block can be edited and written back.
        /// </summary>
        public string WriteConfigValue
        {
            get
            {
                return m_WriteConfigValue;
            }
            set
            {
                m_WriteConfigValue = value;
                Notify("WriteConfigValue");
            }
        }
        public string SelUIDtxt
        {
            get { return m_selUIDtxt; }
            set
            {
                m_selUIDtxt = value;
                Notify("SelUIDtxt");
            }
        }

        public string SelStatustxt
        {
            get { return m_selStatustxt; }
            set
            {
                m_selStatustxt = value;
                Notify("SelStatustxt");
            }
        }

        public SolidColorBrush SelStatustxtcolor
        {
            get { return m_selStatustxtcolor; }
            set
            {
                m_selStatustxtcolor = value; ;
                Notify("SelStatustxtcolor");
            }
        }

        /// <summary>
        /// Selected Key bit for Authenticate.
        /// </summary>
        public string SelectedSecurityKey
        {
            get
            {
                return m_SelectedSecurityKey;
            }
            // A null value here makes Authenticate show a message box instead of contacting the
            // tag.
            set
            {
                m_SelectedSecurityKey = value;
                Notify("SelectedSecurityKey");
            }

        }
        /// <summary>
        /// Holds one of the BITRATE_ names that Parameter Select maps to a code. While it is null,
        /// that command sends nothing.
        /// </summary>
        public string SelectedBitRates
        {
            get
            {
                return m_SelectedBitRates;
            }
            set
            {
                m_SelectedBitRates = value;
                Notify("SelectedBitRates");
            }
        }
        /// <summary>
        /// Holds one of the TIMING_ names that Parameter Select maps to a code. While it is null,
        /// that command sends nothing.
        /// </summary>
        public string SelectedTimingInfo
        {
            get
            {
                return m_SelectedTimingInfo;
            }
            set
            {
                m_SelectedTimingInfo = value;
                Notify("SelectedTimingInfo");
            }
        }
        /// <summary>
        /// Selected Key bit for Read Config data.
        /// </summary>
        public string SelectedConfigKey
        {
            get
            {
                return m_SelectedConfigKey;
            }
            set
            {
                m_SelectedConfigKey = value;
                Notify("SelectedConfigKey");
                // The write target follows the read selection so that a block just read can be
                // written back. For ORIGINALITY_SIGNATURE it becomes null, and Write Config then
                // does nothing.
                if(m_SelectedConfigKey == "ORIGINALITY_SIGNATURE")
                {
                    // Set No data for check
                    SelectedWriteConfigKey = null;
                }
                else
                {
                    SelectedWriteConfigKey = SelectedConfigKey;
                }
            }
        }

        /// <summary>
        /// Selected Key bit for Write Config data.
        /// </summary>
        public string SelectedWriteConfigKey
        {
            get
            {
                return m_SelectedWriteConfigKey;
            }
            set
            {
                m_SelectedWriteConfigKey = value;
                Notify("SelectedWriteConfigKey");
            }
        }

        /// <summary>
        /// Get and set the command success color status.
        /// </summary>
        public SolidColorBrush Plutus_CmdSuccessColor
        {
            get
            {
                return m_CmdSuccessColor;
            }
            // Authenticate sets green #FF1FC71F or red #FF0000. Both resets set it to the fully
            // transparent #00000000, which hides the indicator.
            set
            {
                m_CmdSuccessColor = value;
                Notify("Plutus_CmdSuccessColor");
            }
        }

        /// <summary>
        /// Gets and sets the key store to SW.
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
        /// Gets or sets the selected key number.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get
            {
                return m_SelectedKeyNumber;
            }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// Gets or sets the selected key version.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get
            {
                return m_SelectedKeyVersion;
            }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// Key store item information has changed.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Ignores the container argument and takes a fresh clone of the presenter's store
            // instead. The property setter raises no notification, so subscribers to
            // KeyStoreChanged receive the new clone as the event argument.
            var model = m_container.Resolve<ModuleNtagi2cPresenterModel>();
            KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // With no subscribers, nothing is raised and only the stored clone changes.
            if (m_KeyStoreChanged != null)
            {
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Gets or sets the key store model.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even when the clone already
                // exists.
                var model = m_container.Resolve<ModuleNtagi2cPresenterModel>();
                //Get and assign the KeyStore view model.
                if (m_KeyStoreModel == null)
                {
                    // The clone is made only once here. Later replacements come only from
                    // KeyStoreItemChanged.
                    m_KeyStoreModel = model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                // The observer is registered on the presenter's original store, not on the clone,
                // so edits to the shared store reach KeyStoreItemChanged while edits to the clone
                // do not.
                if (m_observer == null)
                {
                    //Register for KeyStore container property container changed events.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(model.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // Assigning raises no change notification. Listeners learn of a new store only through
            // KeyStoreChanged.
            set
            {
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected key name.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Each read recomputes the selection from the stored key, a deserialized key and
                // the current clone, then stores the result. Reading KeyStoreModel here can create
                // the clone and the observer on first use.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        public int CurrentKeyType
        {
            get
            {
                return m_currentKeyType;
            }
            set
            {
            }
        }

        #endregion

        #region ICommand Implementations

        /// <summary>
        /// Returns the Plutus authenticate command.
        /// </summary>
        public ICommand Cmd_Plutus_Authenticate
        {
            get
            {
                // Each command is built on first read and cached in its field. Every command in
                // this class shares CanExecuteCommand, so all of them are enabled or disabled
                // together.
                return m_Plutus_Authenticate ??
                       (m_Plutus_Authenticate = new RelayCommand(ExecutePlutus_AuthenticateCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Returns the Plutus challenge command.
        /// </summary>
        public ICommand Cmd_Plutus_Challenge
        {
            get
            {
                return m_Plutus_Challenge ??
                       (m_Plutus_Challenge = new RelayCommand(ExecutePlutus_ChallengeCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Returns the Plutus Read Buffer command.
        /// </summary>
        public ICommand Cmd_Plutus_ReadBuffer
        {
            get
            {
                return m_Plutus_ReadBuffer ??
                       (m_Plutus_ReadBuffer = new RelayCommand(ExecutePlutus_ReadBufferCommand, CanExecuteCommand));
            }
        }


        /// <summary>
        /// Returns the Plutus Read Config command.
        /// </summary>
        public ICommand Cmd_Plutus_ReadConfig
        {
            get
            {
                return m_Plutus_ReadConfig ??
                       (m_Plutus_ReadConfig = new RelayCommand(ExecutePlutus_Read_ConfigCommand, CanExecuteCommand));
            }

        }

        /// <summary>
        /// Returns the Plutus Write Config command.
        /// </summary>
        public ICommand Cmd_Plutus_WriteConfig
        {
            get
            {
                return m_Plutus_WriteConfig ??
                       (m_Plutus_WriteConfig = new RelayCommand(ExecutePlutus_Write_ConfigCommand, CanExecuteCommand));
            }

        }

        public ICommand Cmd_EditUserConfiguration
        {
            get
            {
                return m_Cmd_EditUserConfiguration ??
                       (m_Cmd_EditUserConfiguration = new RelayCommand(ExecuteCmd_EditUserConfiguration, CanExecuteCommand));
            }

        }
        public ICommand Cmd_I2CEditUserConfiguration
        {
            get
            {
                return m_Cmd_I2CEditUserConfiguration ??
                       (m_Cmd_I2CEditUserConfiguration = new RelayCommand(ExecuteCmd_I2CEditUserConfiguration, CanExecuteCommand));
            }

        }
        public ICommand Cmd_I2CActiveEditUserConfiguration
        {
            get
            {
                return m_Cmd_I2CActiveEditUserConfiguration ??
                       (m_Cmd_I2CActiveEditUserConfiguration = new RelayCommand(ExecuteCmd_I2CActiveEditUserConfiguration, CanExecuteCommand));
            }

        }

        /// <summary>
        /// Returns the Plutus Parameter Request command.
        /// </summary>
        public ICommand Cmd_Plutus_ParameterRequest
        {
            get
            {
                return m_Plutus_ParameterRequest ??
                       (m_Plutus_ParameterRequest = new RelayCommand(ExecutePlutus_ParameterRequestCommand, CanExecuteCommand));
            }

        }

        /// <summary>
        /// Returns the Plutus Parameter Select command.
        /// </summary>
        public ICommand Cmd_Plutus_ParameterSelect
        {
            get
            {
                return m_Plutus_ParameterSelect ??
                       (m_Plutus_ParameterSelect = new RelayCommand(ExecutePlutus_ParameterSelectCommand, CanExecuteCommand));
            }

        }
        #endregion

        /// <summary>
        /// Switches the reader to ISO 15693 and sends SetConfig with the id and value as int
        /// arguments. It runs synchronously on the calling thread and ignores the result. Challenge
        /// calls it with id 0 and value 2.
        /// </summary>
        private void ChkUnaddressed_SetConfig_Command(int ConfigId,int ConfigVal)
        {
            var parameters = new Ntagi2cData();

            /*************************************************************
            *  The block of code below use to set Protocol (i.e type D)
            * 1. Create a ApplyPrtocolSetting
            * 2. add list item to Arguement 
            * 3. Type Key<string> Val <objeclt value, Object type>
            **************************************************************/
            ApplyProtocol(CardType.ISO15693);
            // Each ArgumentMap entry is a two-item list of the value and its type. Every provider
            // call in this class uses this form, and results are read back from index 0 of such
            // lists.
            parameters.ArgumentMap.Add("ConfigId", new List<object> { ConfigId, typeof(int) });
            parameters.ArgumentMap.Add("ConfigVal", new List<object> { ConfigVal, typeof(int) });
            Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("SetConfig", parameters); 
        }
        #region Execute Command

        /// <summary>
        /// Returns whether the NTAG commands can be executed.
        /// </summary>
        /// <param name="arg"></param>
        private bool CanExecuteCommand(object arg)
        {
            // The argument is ignored. Whether a command may run depends only on the provider's
            // state.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecutePlutus_AuthenticateCommand(object arg)
        {
            // The protocol switch and both resets run synchronously before the command is queued.
            // ResetUI repeats ClearAll's four fields and also blanks the read values and parameter
            // flags.
            ApplyProtocol(CardType.ISO15693);
            ClearAll(arg);
            ResetUI();
            // BeginInvoke queues the body at Normal priority on this model's dispatcher, so the
            // method returns before the tag is contacted.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var parameters = new Ntagi2cData();

                // This is checked inside the queued body, so the selection that counts is the one
                // present when the body runs, not the one at click time.
                if (SelectedSecurityKey != null)
                {
                    /*************************************************************
                    * 1. Check for verify
                    * 2. AddToList with Key<string>,Val <object,Type>
                    **************************************************************/

                    byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.MASK_2);
                    // Key number and version come from the key store selection. A null SelectedKey
                    // throws a NullReferenceException here inside the queued body.
                    byte keyNo = this.SelectedKey.KeyNr;
                    byte keyVersion = this.SelectedKey.SelectedKeyVersion;
                    // No diversification is requested: the input is null and its length is 0.
                    byte[] divInput = null;
                    byte divInputLength = 0x00;
                    divInputLength = 0x00;
                    byte[] newKey = null;
                    string keyType = this.SelectedKey.KeyType;
                    // The key bytes are copied with Array.Clone, so the argument map does not
                    // share the array held by the key store model.
                    newKey = this.SelectedKey.SelectedKey.Clone() as byte[];

                    parameters.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                    parameters.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                    parameters.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                    parameters.ArgumentMap.Add("DivInputLen", new List<object> { divInputLength, typeof(byte) });
                    // KeyStore carries CurrentKeyType. While that is 0, the key type name and the
                    // raw key bytes are added as well.
                    parameters.ArgumentMap.Add("KeyStore", new List<object> { CurrentKeyType, typeof(int) });
                    if (CurrentKeyType == 0)
                    {
                        parameters.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });
                        parameters.ArgumentMap.Add("SWKey", new List<object> { newKey, typeof(byte[]) });
                    }

                    /*************************************************************
                     * 1.call ExecuteCommand with NTAG5_Authentiocation with 
                     * 2. MAM or TAM Selection based on selected CardType
                     **************************************************************/
                    Ntagi2cData result = null;
                    byte PurposeMAM2;
                    // Both variants send the same arguments. MAM additionally carries PurposeMAM2
                    // set to 0x00.
                    if(RdbtnTagType)
                    {
                        result = m_provider.ExecuteNtagi2cCommand("NTAG5_Authenticate TAM1", parameters);
                    }
                    else
                    {
                        PurposeMAM2 = 0x00;
                        parameters.ArgumentMap.Add("PurposeMAM2", new List<object> { PurposeMAM2, typeof(byte) });
                        result = m_provider.ExecuteNtagi2cCommand("NTAG5_Authenticate MAM", parameters);
                    }
                    
                    /*************************************************************
                     * 1.Check for result.ErrorMessage,if its not NULL then check for Status code
                     * 2. set colour successfull or failure
                     **************************************************************/
                    if (result.ErrorMessage != null)
                    {
                        // The colour is set only when the result carries an error message. In that
                        // case status 0x00 shows green and any other status shows red.
                        if (result.Status == 0x00)
                        {
                            Plutus_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                        }
                        else
                        {
                            Plutus_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                        }
                    }
                }
                else
                    MessageBox.Show("Select Card Key", "ICode Plutus Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }));
        }
        private void ExecutePlutus_ChallengeCommand(object arg)
        {
            // ResetUI covers ClearAll's fields, so only the reset is needed. The SetConfig call,
            // including its own protocol switch, completes before the challenge is queued.
            ResetUI();
            ChkUnaddressed_SetConfig_Command(0, 2);
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var parameters = new Ntagi2cData();
                // The card key number, parsed with the same MASK_2 conversion as in Authenticate,
                // is the only argument sent with the challenge.
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedSecurityKey, MaskType.MASK_2);

                parameters.ArgumentMap.Add("CardKeyNo", new List<object> { cardKeyNo, typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Challenge", parameters);
            }));

        }
        /// <summary>
        /// Execute the Plutus Read Buffer command.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecutePlutus_ReadBufferCommand(object arg)
        {
            // Unlike Authenticate, no protocol switch is made here. The reader is used in whatever
            // mode the last command left it.
            ResetUI();
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var parameters = new Ntagi2cData();

                byte verify = 0;
                if (ChkbxVerify) verify = 1;
                // SelectedKey supplies the key number and version. The card key number is not sent
                // with this command.
                byte keyNo = this.SelectedKey.KeyNr;
                byte keyVersion = this.SelectedKey.SelectedKeyVersion;
                parameters.ArgumentMap.Add("Verify", new List<object> { verify, typeof(byte) });
                parameters.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                parameters.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });


                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Buffer", parameters);

                // An empty result map means nothing came back, and the buffer text stays empty
                // after the reset.
                int count = result.ArgumentMap.Count();

                if (count > 0)
                {
                    if (result.Status == 0x00)
                    {
                        // A null at index 0 of BufferVal, or a nonzero status, leaves
                        // ReadBufferValue empty.
                        if (result.ArgumentMap["BufferVal"][0] != null)
                        {
                            // The bytes are copied before formatting, so the shown text does not
                            // depend on the provider's array.
                            byte[] bufferBlockData = (byte[])((byte[])result.ArgumentMap["BufferVal"][0]).Clone();
                            ReadBufferValue = HexStringConverter.ByteArrayToString2(bufferBlockData, MaskType.MASK_2);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Execute the Plutus Read Config command.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecutePlutus_Read_ConfigCommand(object arg)
        {
            // No reset happens here, so previous read and write texts remain until a successful
            // read replaces them. A null SelectedConfigKey makes the whole body do nothing.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (this.SelectedConfigKey != null)
                {
                    var parameters = new Ntagi2cData();

                    byte[] ConfigValue = null;

                    // The buffer size sent depends on the block name: 32 bytes for the originality
                    // signature, 16 for KEY_0 through KEY_3, and 4 for any other name. For
                    // example, KEY_2 sends a zeroed 16-byte array.
                    if (SelectedConfigKey == "ORIGINALITY_SIGNATURE")
                    {
                        ConfigValue = new byte[32];
                    }
                    else if (SelectedConfigKey == "KEY_0" || SelectedConfigKey == "KEY_1" || SelectedConfigKey == "KEY_2" || SelectedConfigKey == "KEY_3")
                    {
                        ConfigValue = new byte[16];
                    }
                    else
                    {
                        ConfigValue = new byte[4];
                    }

                    // The block address comes from dictConfigDataType, keyed by the selected name,
                    // and is parsed as the decimal number the map holds. Any new name added to the list
                    // needs an entry there.
                    byte BlockAddrOffset = HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[SelectedConfigKey], MaskType.Number);

                    parameters.ArgumentMap.Add("BlockAddr", new List<object> { BlockAddrOffset, typeof(byte) });
                    parameters.ArgumentMap.Add("ConfigValue", new List<object> { ConfigValue, typeof(byte[]) });

                    Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Read Config", parameters);

                    int count = result.ArgumentMap.Count();

                    // The output is taken from the ConfigValue entry of the result. The local
                    // buffer is replaced only when the map is non-empty, the status is 0x00 and
                    // the entry is non-null.
                    if (count > 0)
                    {
                        if (result.Status == 0x00)
                        {
                            if (result.ArgumentMap["ConfigValue"][0] != null)
                            {
                                ConfigValue = (byte[])((byte[])result.ArgumentMap["ConfigValue"][0]).Clone();

                                // An empty returned array leaves both texts unchanged.
                                if (ConfigValue.Length > 0)
                                {
                                    // The signature is displayed but never copied into the write
                                    // text, which matches its null write key.
                                    ReadConfigValue = HexStringConverter.ByteArrayToString2(ConfigValue, MaskType.MASK_2);

                                    // Set Read config block Data to Write config block data
                                    if (SelectedConfigKey != "ORIGINALITY_SIGNATURE")
                                        WriteConfigValue = ReadConfigValue;
                                }
                            }
                        }
                    }
                }

            }));
        }
        /// <summary>
        /// No reset or protocol switch happens here. The body sends nothing while
        /// SelectedWriteConfigKey is null, which is the case after selecting the signature.
        /// </summary>
        private void ExecutePlutus_Write_ConfigCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (this.SelectedWriteConfigKey != null)
                {
                    var parameters = new Ntagi2cData();

                    // The parsed array is sent as it comes from WriteConfigValue, independent of
                    // the 32, 16 or 4 byte sizes that Read Config uses.
                    byte[] ConfigValue = HexStringConverter.StringToByteArray(WriteConfigValue, MaskType.MASK_2);

                    // The block address is looked up by the write key in the same map, and with
                    // the same decimal parsing, that Read Config uses for the read key.
                    byte WriteBlockAddrOffset = HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[SelectedWriteConfigKey], MaskType.Number);

                    parameters.ArgumentMap.Add("BlockAddr", new List<object> { WriteBlockAddrOffset, typeof(byte) });
                    parameters.ArgumentMap.Add("ConfigValue", new List<object> { ConfigValue, typeof(byte[]) });

                    Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Write Config", parameters);
                }
            }));
        }
        private void ExecuteCmd_EditUserConfiguration(object arg)
        {
            // All three edit commands build a new dialog, pass it the container and make the main
            // window its owner; they differ only in the dialog class they create.
            var view = new NTAG5GPIOEditConfiguration(m_container);
            view.Owner = Application.Current.MainWindow;
            view.ShowNTAG5EditConfiguration();
        }
        private void ExecuteCmd_I2CEditUserConfiguration(object arg)
        {
            var view = new NTAG5I2CEditConfiguration(m_container);
            view.Owner = Application.Current.MainWindow;
            view.ShowNTAG5EditConfiguration();
        }
        private void ExecuteCmd_I2CActiveEditUserConfiguration(object arg)
        {
            var view = new NTAG5I2CActiveEditConfiguration(m_container);
            view.Owner = Application.Current.MainWindow;
            view.ShowNTAG5EditConfiguration();
        }
        private void ExecutePlutus_ParameterRequestCommand(object arg)
        {
            // ResetUI first clears every flag, so after this command the flags reflect only this
            // reply.
            ResetUI();
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var parameters = new Ntagi2cData();

                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Parameter_Request", parameters);

                // The reply must have status 0x00. The values are the first items of the BitRate
                // and Timing lists, converted to bytes.
                if ((result.Status == 0x00) && ((result.ArgumentMap["BitRate"] != null) && (result.ArgumentMap["Timing"] != null)))
                {
                    var resBitrate = Convert.ToByte(result.ArgumentMap["BitRate"][0]);
                    var resTiming = Convert.ToByte(result.ArgumentMap["Timing"][0]);

                    // Each bit-rate bit maps to one flag: 0x01, 0x02 and 0x04 to the FiveThree,
                    // OneZeroSix and TwoOneTwo VCD_VICC flags, and 0x10, 0x20 and 0x40 to the
                    // matching VICC_VCD flags. For example, 0x23 sets FiveThreeKBPS_VCD_VICC,
                    // OneZeroSixKBPS_VCD_VICC and OneZeroSixKBPS_VICC_VCD and clears the other
                    // three.
                    if ((resBitrate & 0x01) != 0)
                    {
                        FiveThreeKBPS_VCD_VICC = true;
                    }
                    else
                        FiveThreeKBPS_VCD_VICC = false;

                    if ((resBitrate & 0x02) != 0)
                    {
                        OneZeroSixKBPS_VCD_VICC = true;
                    }
                    else
                        OneZeroSixKBPS_VCD_VICC = false;


                    if ((resBitrate & 0x04) != 0)
                    {
                        TwoOneTwoKBPS_VCD_VICC = true;
                    }
                    else
                        TwoOneTwoKBPS_VCD_VICC = false;

                    if ((resBitrate & 0x10) != 0)
                    {
                        FiveThreeKBPS_VICC_VCD = true;
                    }
                    else
                        FiveThreeKBPS_VICC_VCD = false;

                    if ((resBitrate & 0x20) != 0)
                    {
                        OneZeroSixKBPS_VICC_VCD = true;
                    }
                    else
                        OneZeroSixKBPS_VICC_VCD = false;

                    if ((resBitrate & 0x40) != 0)
                    {
                        TwoOneTwoKBPS_VICC_VCD = true;
                    }
                    else
                        TwoOneTwoKBPS_VICC_VCD = false;

                    if ((resBitrate & 0x00) == 0)
                    {
                        TwoSixKBPS_BOTH_DIRECTIONS = true;
                    }
                    else
                        TwoSixKBPS_BOTH_DIRECTIONS = false;


                    if ((resTiming & 0x00) == 0)
                    {
                        ThreeTwoZero_US = true;
                    }
                    else
                        ThreeTwoZero_US = false;

                    // Timing bits map as 0x01 to OneSixZero_US, 0x02 to EightZero_US and 0x10 to
                    // SAME_BOTH_DIRECTIONS. For example, a timing byte of 0x11 sets OneSixZero_US
                    // and SAME_BOTH_DIRECTIONS and clears EightZero_US.
                    if ((resTiming & 0x01) != 0)
                    {
                        OneSixZero_US = true;
                    }
                    else
                        OneSixZero_US = false;


                    if ((resTiming & 0x02) != 0)
                    {
                        EightZero_US = true;
                    }
                    else
                        EightZero_US = false;

                    if ((resTiming & 0x10) != 0)
                    {
                        SAME_BOTH_DIRECTIONS = true;
                    }
                    else
                        SAME_BOTH_DIRECTIONS = false;

                }
            }));

        }
        private void ExecutePlutus_ParameterSelectCommand(object arg)
        {
            // Both selections must be non-null. Otherwise nothing is sent and the view stays
            // reset.
            ResetUI();
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (this.SelectedBitRates != null && this.SelectedTimingInfo != null)
                {
                    var parameters = new Ntagi2cData();
                    // Codes here match the bits decoded by Parameter Request, and 26 kbps both
                    // ways and 320.9 us are sent as 0x00. Only one rate is sent at a time. A name not in this
                    // list leaves ParameterBitRates at its last value, which starts as "".
                    switch (SelectedBitRates)
                    {
                        case "BITRATE_26KBPS_BOTH_DIRECTIONS":
                            ParameterBitRates = "0x00";
                            break;

                        case "BITRATE_53KBPS_VCD_VICC":
                            ParameterBitRates = "0x01";
                            break;

                        case "BITRATE_106KBPS_VCD_VICC":
                            ParameterBitRates = "0x02";
                            break;

                        case "BITRATE_212KBPS_VCD_VICC":
                            ParameterBitRates = "0x04";
                            break;

                        case "BITRATE_53KBPS_VICC_VCD":
                            ParameterBitRates = "0x10";
                            break;

                        case "BITRATE_106KBPS_VICC_VCD":
                            ParameterBitRates = "0x20";
                            break;

                        case "BITRATE_212KBPS_VICC_VCD":
                            ParameterBitRates = "0x40";
                            break;
                    }

                    if (this.SelectedTimingInfo != null)
                        switch (SelectedTimingInfo)
                        {
                            case "TIMING_160_5_US":
                                ParameterTimingInfo = "0x01";
                                break;

                            case "TIMING_320_9_US":
                                ParameterTimingInfo = "0x00";
                                break;

                            case "TIMING_80_2_US":
                                ParameterTimingInfo = "0x02";
                                break;

                            case "TIMING_SAME_BOTH_DIRECTIONS":
                                ParameterTimingInfo = "0x10";
                                break;
                        }

                    // The chosen hex texts are parsed back into bytes with MASK_2 and sent as
                    // BitRate and TimingInfo. A timing name that matches no case keeps
                    // ParameterTimingInfo at its previous text.
                    byte BitRate = HexStringConverter.StringToByte(ParameterBitRates, MaskType.MASK_2);
                    byte TimingInfo = HexStringConverter.StringToByte(ParameterTimingInfo, MaskType.MASK_2);

                    parameters.ArgumentMap.Add("BitRate", new List<object> { BitRate, typeof(byte) });
                    parameters.ArgumentMap.Add("TimingInfo", new List<object> { TimingInfo, typeof(byte) });
                    Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG5_Parameter_Select", parameters);
                }
            }));

        }
        #endregion

        /// <summary>
        /// Clears the slot user interface.
        /// </summary>
        private void ClearAll(object arg)
        {
            // Resets only the status text, its colour, the UID and the command colour. It runs on
            // each RF reset and at the start of Authenticate; the argument is unused.
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            Plutus_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");
        }

        /// <summary>
        /// Clears the view.
        /// </summary>
        private void ResetUI()
        {
            // Does everything ClearAll does, and also empties the three value texts and sets all
            // eleven bit-rate and timing flags to false. The parameter code texts used by
            // Parameter Select are left as they are.
            SelStatustxt = "UnAddressed-UnSelected";
            SelStatustxtcolor = Brushes.Red;
            SelUIDtxt = string.Empty;
            Plutus_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#00000000");
            ReadBufferValue = string.Empty;
            ReadConfigValue = string.Empty;
            WriteConfigValue = string.Empty;
            OneZeroSixKBPS_VCD_VICC = false;
            OneZeroSixKBPS_VICC_VCD = false;
            TwoOneTwoKBPS_VCD_VICC = false;
            TwoOneTwoKBPS_VICC_VCD = false;
            FiveThreeKBPS_VCD_VICC = false;
            FiveThreeKBPS_VICC_VCD = false;
            TwoSixKBPS_BOTH_DIRECTIONS = false;
            OneSixZero_US = false;
            ThreeTwoZero_US = false;
            EightZero_US = false;
            SAME_BOTH_DIRECTIONS = false;
        }

        /// <summary>
        /// Applies the Protocol selected via the PageManager application control.
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            // Builds a single flag entry naming the protocol: MIFARE maps to TYPE_A, ISO15693 to
            // TYPE_ISO15693, NFCIP1 to TYPE_EPCUID, and any other type to NONE.
            CardTypeBData result = new CardTypeBData();

            var applyTypeBSettings = new CardTypeBData();

            if (type == CardType.MIFARE)
            {
                applyTypeBSettings.ArgumentMap.Add("TYPE_A", new List<object> { true, typeof(bool) });
            }
            else if (type == CardType.ISO15693)
            {
                applyTypeBSettings.ArgumentMap.Add("TYPE_ISO15693", new List<object> { true, typeof(bool) });
            }
            else if (type == CardType.NFCIP1)
            {
                applyTypeBSettings.ArgumentMap.Add("TYPE_EPCUID", new List<object> { true, typeof(bool) });
            }
            else
            {
                applyTypeBSettings.ArgumentMap.Add("NONE", new List<object> { true, typeof(bool) });
            }

            // Applied synchronously through the action service on the calling thread. The
            // service's result is returned, and the callers in this class ignore it.
            result = m_typebService.ApplyPrtocolSettings(applyTypeBSettings);
            return result;
        }

        #region Overrides of BaseModel

        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
        #endregion
    }
    
}
