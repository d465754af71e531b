using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using ActionService;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// A view model for the Security Level 0 EV1 panel. It holds the GUI selections, turns them
    /// into argument maps for the Mfp provider, and saves and restores them with the workspace.
    /// </summary>
    public class SL0EV1Model : BaseModel, ISL0EV1Model
    {
        #region members

        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Holds value for HW_KEY or SW_KEY
        /// </summary>
        private int m_currentKeyType;

        /// <summary>
        /// List of exising Mifare Blocks
        /// </summary>
        private List<string> m_MifareBlockList;

        /// <summary>
        /// Holds the selected Mifare Block
        /// </summary>
        private string m_SelectedMifareBlock;

        /// <summary>
        /// List of KeyNumbers used for background items in the ComboBox
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;

        /// <summary>
        /// Holds the selected KeyNumber in the ComboBox
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        /// <summary>
        /// List of KeyVersions used for background items in the ComboBox
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionContainer;

        /// <summary>
        /// Holds the selected KeyVersion in the ComboBox
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// List of background items in the ComboBox, holds the DivInputList value
        /// </summary>
        private ObservableCollection<string> m_DivInputList;

        /// <summary>
        /// ShowProperty for the selected DivInput value
        /// </summary>
        private string m_SelectedDivInput;

        /// <summary>
        /// List of background items in the ComboBox, holds the CAPSList value
        /// </summary>
        private ObservableCollection<string> m_CAPSList;

        /// <summary>
        /// ShowProperty for the selected CAPS value
        /// </summary>
        private string m_SelectedCAPS;

        /// <summary>
        /// Copy of the software keystore container of the ModuleMfpPresenterModel
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;

        /// <summary>
        /// Holds the selected item in the ComboBox to pass to GUI 
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey;

        /// <summary>
        /// Deserialized selected key of the ComboBox
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        /// <summary>
        /// Observing our return type of the KeyStoreSwModelContainer class in the GetContainer method. we observe the KeyStoreChanged property of the KeyStoreSwModelContainer class 
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// Data of the MifareBlock datagrid
        /// </summary>
        private ObservableCollection<MifareData> m_MifareData;

        /// <summary>
        /// Data of the MifareBlock selected in the datagrid
        /// </summary>
        private List<MifareData> m_SelectedMifareData;

        /// <summary>
        /// ICommand member of the Ev1FirstAuthCommand method
        /// </summary>
        private RelayCommand m_Ev1FirstAuthCommand;

        /// <summary>
        /// ICommand member of the FollowingAuthCommand method
        /// </summary>
        private RelayCommand m_Cmd_MfpEv1FollowingAuthenticate;

        /// <summary>
        /// ICommand member of the Ev1ResetAuthCommand method
        /// </summary>
        private RelayCommand m_Cmd_Ev1ResetAuthCommand;

        /// <summary>
        /// ICommand member of the Ev1WritePersoCommand method
        /// </summary>
        private RelayCommand m_Cmd_MfpEv1WritePersoCommand;

        /// <summary>
        /// ICommand member of the Ev1CommitPersoCommand method
        /// </summary>
        private RelayCommand m_Cmd_MfpEv1CommitPersoCommand;

        /// <summary>
        /// ICommand member of the RadioButtonCommand method
        /// </summary>
        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        /// <summary>
        /// ICommand member of the SecurityLevelRadioButton method
        /// </summary>
        private RelayCommand m_cmd_SecurityLevelRadioButton;

        /// <summary>
        /// Holds the value of the checkbox for Diversify Authentication
        /// </summary>
        private bool? m_DiversifyAuthentication = false;

        /// <summary>
        /// Holds the value of the checkbox for Use CAPS
        /// </summary>
        private bool? m_UseCAPS = false;

        /// <summary>
        /// Holds the value of the checkbox for HW_KEYSTORE
        /// </summary>
        private bool? m_HWKeyStore = true;

        /// <summary>
        /// Holds the value of the checkbox for SW_KEYSTORE
        /// </summary>
        private bool? m_SWKeyStore = false;

        /// <summary>
        /// Holds the value of the checkbox for Secure Messaging
        /// </summary>
        private bool? m_Layer4Authentication = false;

        /// <summary>
        /// Holds the value of the checkbox for Commit Personalization
        /// </summary>
        private bool? m_SelectSecurity = false;

        /// <summary>
        /// Holds the value of the checkbox for Security Level 1
        /// </summary>
        private bool? m_SelectRadioSL1 = true;

        /// <summary>
        /// Holds the value of the checkbox for Security Level 2
        /// </summary>
        private bool? m_SelectRadioSL2 = false;

        /// <summary>
        /// Holds the value of the checkbox for Security Level 3
        /// </summary>
        private bool? m_SelectRadioSL3 = false;

        /// <summary>
        /// Lock object for the KeyStoreChanged event accessors
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Handlers of the KeyStoreChanged event
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        #endregion members

        #region ctor

        /// <summary>
        /// SL0 EV1 Model contains wrapper methods to calll the SL0 functions
        /// </summary>
        /// <param name="container"></param>
        public SL0EV1Model(IUnityContainer container)
            : base("Security Level 0 ", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Mfp Provider");
            //list of Mifare Blocks and default first selected Item
            m_MifareBlockList = new List<string>();
            // The personalization blocks offered in the panel, as hex strings. WritePerso parses
            // these, and it also relies on them having equal length so that string sorting gives
            // numeric order.
            m_MifareBlockList.Add("8000");
            m_MifareBlockList.Add("8001");
            m_MifareBlockList.Add("8002");
            m_MifareBlockList.Add("8003");
            m_SelectedMifareBlock = m_MifareBlockList.First();
            //list of Key Numbers and default first selected Item
            m_KeyNumbers = new Dictionary<string, byte>();
            // Key numbers 00 to 7F use two-digit hex keys, and the four E0 to E3 entries use a 0x
            // prefix. Keys must stay unique, because Dictionary.Add throws on a duplicate.
            for (int index = 0; index <= 127; index++)
            {
                
                m_KeyNumbers.Add(string.Format("{0:X2}", index), (byte)index);
            }
            m_KeyNumbers.Add("0xE0", (byte)0xE0);
            m_KeyNumbers.Add("0xE1", (byte)0xE1);
            m_KeyNumbers.Add("0xE2", (byte)0xE2);
            m_KeyNumbers.Add("0xE3", (byte)0xE3);
            m_SelectedKeyNumber = m_KeyNumbers.First();
            //list of Key Versions and default first selected Item
            m_KeyVersionContainer = new Dictionary<string, byte>();
            // Key versions cover the full byte range 00 to FF, which gives 256 entries. The first
            // entry is 00.
            for (int index = 0; index <= 255; index++)
            {
                m_KeyVersionContainer.Add(string.Format("{0:X2}", index), (byte)index);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();
            //list of Div. Inputs and default first selected Item
            m_DivInputList = new ObservableCollection<string> { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInput = m_DivInputList.First();
            //list of Caps and default first selected Item
            m_CAPSList = new ObservableCollection<string> { "000000000000", "FFFFFFFFFFFF" };
            m_SelectedCAPS = m_CAPSList.First();
            //datagrid properties
            m_MifareData = new ObservableCollection<MifareData> { new MifareData() };
            m_SelectedMifareData = new List<MifareData> { m_MifareData.First() };
        }

        #endregion ctor

        #region properties

        /// <summary>
        /// Holds the value for HW_KEY or SW_KEY and inserts it into the KeyStore_TypeSelection function
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // While SamReaderFlag is 1, the getter forces the hardware key store and ignores
                // the stored value. Every read also calls KeyStore_TypeSelection, so reading this
                // property rewrites HWKeyStore and SWKeyStore.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    this.m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            // when we throw the Code back to the GUI, this property will be called and we give our KeyStore_TypeSellection funtion a value
            set
            {
                this.m_currentKeyType = value;
                this.Notify("CurrentKeyType");
                // Setting the type through the GUI clears the SAM flag. Later reads then return
                // the user's choice instead of forcing hardware.
                ProfileModel.SamReaderFlag = 0;
                this.KeyStore_TypeSelection(value);
            }
        }


        /// <summary>
        /// This Function switches from HW_KEYSTORE to SW_KEYSTORE if there is no SAM in the System  
        /// </summary>
        /// <param name="KeyType"> holds the value for the switch statement, yields from the CurrentKeyType Property</param>
        public void KeyStore_TypeSelection(int KeyType)
        {
            // Only 0 selects the software store. Any other value, not just 1, falls to the
            // hardware store.
            switch (KeyType)
            {
                // case 0 for SW_KEYSTORE
                case 0:
                    {
                        this.HWKeyStore = false;
                        this.SWKeyStore = true;
                    }
                    break;
                    // case 1 HW_KEYSTORE
                default:
                    {
                        this.HWKeyStore = true;
                        this.SWKeyStore = false;
                    }
                    break;
            }

        }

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
        public List<string> MifareBlockList
        {
            get 
            {
                return m_MifareBlockList;
            }
            set
            {
                m_MifareBlockList = value;
                Notify("MifareBlockList");
            }
        }
        public Dictionary<string, byte> KeyNumbers
        {
            get
            {
                return m_KeyNumbers;
            }
        }
        public string SelectedMifareBlock
        {
            get
            {
                return m_SelectedMifareBlock;
            }
            set
            {
                m_SelectedMifareBlock = value;
                Notify("SelectedMifareBlock");
            }
        }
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
        public Dictionary<string, byte> KeyVersionContainer
        {
            get
            {
                return m_KeyVersionContainer;
            }
        }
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
        /// Holds the bool value for the Diversify Authentication checkbox
        /// </summary>
        public bool? DiversifyAuthentication
        {
            get
            {
                return m_DiversifyAuthentication;
            }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }

        /// <summary>
        /// Holds the bool value for the Use CAPS checkbox
        /// </summary>
        public bool? UseCAPS
        {
            get
            {
                return m_UseCAPS;
            }
            set
            {
                m_UseCAPS = value;
                Notify("UseCAPS");
            }
        }

        /// <summary>
        /// Holds the bool value for the Secure Messaging checkbox
        /// </summary>
        public bool? Layer4Authentication
        {
            get
            {
                return m_Layer4Authentication;
            }
            set
            {
                m_Layer4Authentication = value;
                Notify("Layer4Authentication");
            }
        }

        /// <summary>
        /// Shows the property DivInputList
        /// </summary>
        public ObservableCollection<string> DivInputList
        {
            get
            {
                return m_DivInputList;
            }
            set
            {

                m_DivInputList = value;
                Notify("DivInputList");
            }
        }

        /// <summary>
        /// Holds the value for the selected Div. Input in the DivInputList
        /// </summary>
        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        /// <summary>
        /// Shows the property CAPSList
        /// </summary>
        public ObservableCollection<string> CAPSList
        {
            get
            {
                return m_CAPSList;
            }
            set
            {

                m_CAPSList = value;
                Notify("CAPSList");
            }
        }

        /// <summary>
        /// Holds the value for the selected CAPS in the CAPSList
        /// </summary>
        public string SelectedCAPS
        {
            get { return m_SelectedCAPS; }
            set
            {
                m_SelectedCAPS = value;
                Notify("SelectedCAPS");
            }
        }

        /// <summary>
        /// Gets a copy of the keystore container and registers for its KeyStoreChanged notification
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Get the model container from the ModuleMfpPresenterModel
                var m = m_container.Resolve<ModuleMfpPresenterModel>();

                // Get container of keystore models.
                if(m_KeyStoreModel == null)
                m_KeyStoreModel = m.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

                // If the model has changed, notify about the change.
                if (m_observer == null)
                {

                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(m.KeyStoreSwModel)
                                    .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);

                }
                return m_KeyStoreModel;
            }
            set
            {
                m_KeyStoreModel = value;
            }

        }
        /// <summary>
        /// Method from KeyStoreChanged.  Updates the ComboBox after the KeyStore has been changed
        /// </summary>
        /// <param name="container"></param> the container holds the ObservableCollection list of the KeyStore  
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Return updated container of KeyStores.
            var m = m_container.Resolve<ModuleMfpPresenterModel>();
            // A fresh clone replaces the cached copy before subscribers are told. The event args
            // therefore carry the updated list.
            m_KeyStoreModel = m.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Notify all subscribers that the list of keystores has changed.
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            if (handler != null)
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }

        /// <summary>
        /// Shows the data of the selected key in the KeyStore 
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // The getter recalculates the selection on every read from the current selection,
                // the key restored by Deserialize and the key store list. Reading it also triggers
                // the KeyStoreModel getter.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);

                return m_SelectedKey;
            }
            set
            {
                this.m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        /// <summary>
        /// Shows the data of the datagrid 
        /// </summary>
        public ObservableCollection<MifareData> MifareData
        {
            get
            {
                return m_MifareData;

            }
            set
            {
                m_MifareData = value;
                Notify("MifareData");
            }
        }

        /// <summary>
        /// Shows the data of the selected row in the datagrid 
        /// </summary>
        public List<MifareData> SelectedMifareData
        {
            get
            {
                return m_SelectedMifareData;

            }
            set
            {
                m_SelectedMifareData = value;
                Notify("SelectedMifareData");
            }

        }

        /// <summary>
        /// Holds the value for the Commit Safety selection in the GUI
        /// </summary>
        public bool? SelectSecurity
        {
            get
            {
                return m_SelectSecurity;

            }
            set
            {
                m_SelectSecurity = value;
                Notify("SelectSecurity");
            }
        }

        /// <summary>
        /// Holds the value for the Security Level 1 selection in the GUI
        /// </summary>
        public bool? SelectRadioSL1
        {
            get
            {
                return m_SelectRadioSL1;
            }
            set
            {
                m_SelectRadioSL1 = value;
                Notify("SelectRadioSL1");
            }

        }

        /// <summary>
        /// Holds the value for the Security Level 2 selection in the GUI
        /// </summary>
        public bool? SelectRadioSL2
        {
            get
            {
                return m_SelectRadioSL2;
            }
            set
            {
                m_SelectRadioSL2 = value;
                Notify("SelectRadioSL2");
            }

        }

        /// <summary>
        /// Holds the value for the Security Level 3 selection in the GUI
        /// </summary>
        public bool? SelectRadioSL3
        {
            get
            {
                return m_SelectRadioSL3;
            }
            set
            {
                m_SelectRadioSL3 = value;
                Notify("SelectRadioSL3");
            }

        }
        #endregion properties

        #region command properties

        /// <summary>
        /// Getter of the Ev1FirstAuthCommand Method  
        /// </summary>
        public ICommand Cmd_MfpEv1FirstAuthCommand
        {
            get
            {
                return m_Ev1FirstAuthCommand ?? (m_Ev1FirstAuthCommand = new RelayCommand(ExecuteEv1FirstAuthCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Getter of the FollowingAuthCommand Method  
        /// </summary>
        public ICommand Cmd_MfpEv1FollowingAuthenticate
        {
            get
            {
                return m_Cmd_MfpEv1FollowingAuthenticate ?? (m_Cmd_MfpEv1FollowingAuthenticate = new RelayCommand(ExecuteCmd_MfpEv1FollowingAuthenticate, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Getter of the Ev1ResetAuthCommand Method  
        /// </summary>
        public ICommand Cmd_Ev1ResetAuthCommand
        {
            get
            {
                return m_Cmd_Ev1ResetAuthCommand ?? (m_Cmd_Ev1ResetAuthCommand = new RelayCommand(ExecuteCmd_Ev1ResetAuthCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Getter of the Ev1WritePersoCommand Method  
        /// </summary>
        public ICommand Cmd_MfpEv1WritePersoCommand
        {
            get
            {
                return m_Cmd_MfpEv1WritePersoCommand ?? (m_Cmd_MfpEv1WritePersoCommand = new RelayCommand(ExcecuteCmd_Ev1WritePersoCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Getter of the Ev1CommitPersoCommand Method  
        /// </summary>
        public ICommand Cmd_MfpEv1CommitPersoCommand
        {
            get
            {
                return m_Cmd_MfpEv1CommitPersoCommand ?? (m_Cmd_MfpEv1CommitPersoCommand = new RelayCommand(ExcecuteCmd_Ev1CommitPersoCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Getter of the RadioButtonCommand Method  
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        /// <summary>
        /// Getter of the SecurityLevelRadioButton Method  
        /// </summary>
        public ICommand Cmd_SecurityLevelRadioButton
        {
            get
            {
                return m_cmd_SecurityLevelRadioButton ?? (m_cmd_SecurityLevelRadioButton = new RelayCommand
                    (ExecuteSecurityLevelRadioButton));
            }
        }
        #endregion command properties



        #region eventhandler

        /// <summary>
        /// Raised when the list of keystores has changed
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Adding and removing handlers under a private lock keeps concurrent subscriptions
                // from losing each other.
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
        #endregion eventhandler

        #region base model overrides

        public override void Execute()
        {

        }

        /// <summary>
        /// Serializes the data from the SL0EV1 GUI Container if IO operations are done on the Module
        /// </summary>
        /// <param name="stream"></param> the datastream that holds the currently active data in this module
        /// <param name="formatter"></param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedMifareBlock);
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, SelectedKeyVersion);
                formatter.Serialize(stream, CAPSList);
                formatter.Serialize(stream, SelectedCAPS);
                // The serialized SelectedKey value goes through its getter, so it is the resolved
                // key, not just the stored field.
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, UseCAPS);
                formatter.Serialize(stream, HWKeyStore);
                formatter.Serialize(stream, SWKeyStore);
                formatter.Serialize(stream, Layer4Authentication);
                formatter.Serialize(stream, MifareData);
                formatter.Serialize(stream, SelectedMifareData);
                formatter.Serialize(stream, SelectSecurity);
                formatter.Serialize(stream, SelectRadioSL1);
                formatter.Serialize(stream, SelectRadioSL2);
                formatter.Serialize(stream, SelectRadioSL3);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Deserializes the data form the data from the SL0EV1 GUI Container if IO operations are done on the Module
        /// </summary>
        /// <param name="stream"></param> the datastream that holds the currently active data in this module
        /// <param name="formatter"></param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedMifareBlock = (string)formatter.Deserialize(stream);
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                CAPSList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCAPS = (string)formatter.Deserialize(stream);
                // The restored key goes into m_DeserializedSelectedKey instead of SelectedKey. The
                // SelectedKey getter resolves it against the current key store list.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                UseCAPS = (bool?)formatter.Deserialize(stream);
                // The restored HW and SW flags are set directly and do not pass through
                // CurrentKeyType, so the SAM flag is left untouched.
                HWKeyStore = (bool?)formatter.Deserialize(stream);
                SWKeyStore = (bool?)formatter.Deserialize(stream);
                Layer4Authentication = (bool?)formatter.Deserialize(stream);
                MifareData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
                // The restored selection is a separate list from the restored grid rows unless the
                // formatter keeps references shared. WritePerso only reads the Block and Data
                // fields from it.
                SelectedMifareData = (List<MifareData>)formatter.Deserialize(stream);
                SelectSecurity = (bool?)formatter.Deserialize(stream);
                SelectRadioSL1 = (bool?)formatter.Deserialize(stream);
                SelectRadioSL2 = (bool?)formatter.Deserialize(stream);
                SelectRadioSL3 = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                throw;
            }           
        }

        #endregion base model overrides

        #region private methods
        /// <summary>
        /// Commands that use the reader connection can only be executed when the provider allows it
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // Every card command except the two radio commands depends on the provider's
            // permission. The radio commands are always enabled.
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        /// <summary>
        /// Method handling the first Authentication that is implemented into the SL0 Functions
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteEv1FirstAuthCommand(object arg)
        {
			// All command bodies are queued through the Dispatcher at Normal priority. Properties
			// are read when the queued work runs, not when the button is clicked. A change made in
			// between is what gets sent.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    // get the params which should be starte the new activity
			    MfpData mfpData = new MfpData();
			    
			    //Authentication Layer 4 comm. 0x00: Encryption-/MAC-calculation disabled 0x01: Encryption-/MAC-calculation enabled 0x03: If one byte of MACing is required
			    byte _Layer4Authentication = Layer4Authentication == null
			                                ? (byte)0x00
			                                : (byte)(((bool)Layer4Authentication) ? 0x01 : 0x00);
			
			    //Mifare Block
			    var _BlockNo = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.Data);
			    //Mifare Keynumber
			    var _KeyNr = SelectedKeyNumber.Value;
			    //Mifare Key Version
			    var _KeyVersion = SelectedKeyVersion.Value;
			    //Key 
			    byte[] _SWKey = null;
			    //KeyType
			    var _KeyType = "MIFARE";
			    //when SW KeyStore is true then assign the values of the SelectedKeyStore parameters to the GetSelectedKeysStores values
			    if (SWKeyStore == true)
			    {
			        _KeyNr = SelectedKey.KeyNr;
			        // The key bytes are cloned so that the argument map holds its own array,
			        // separate from the key store model.
			        _SWKey = SelectedKey.SelectedKey.Clone() as byte[];
			        _KeyType = SelectedKey.KeyType;
			        _KeyVersion = SelectedKey.SelectedKeyVersion;
			    }
			
			    //PcdCapsIn 
			    byte[] _PcdCapsIn = null;
			
			    //if (UseCAPS false then the UseCaps assigns a null value to the gui button call
			    if (UseCAPS == true)
			    {
			        _PcdCapsIn = HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.Data);
			    }
			
			    //DivInput 
			    byte[] _DivInput = null;
			
			    //when DivInput false then the _DivInput assigns a null value to the gui button call
			    if (DiversifyAuthentication == true)
			    {
			        _DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Data);
			    }
			
			    //create the parameterlist that should be send to the activity
			    mfpData.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
			    mfpData.ArgumentMap.Add("Layer4Authentication", new List<object>() { _Layer4Authentication, typeof(byte) });
			    mfpData.ArgumentMap.Add("BlockNo", new List<object>() { _BlockNo, typeof(UInt16) });
			    mfpData.ArgumentMap.Add("KeyNo", new List<object>() { _KeyNr, typeof(byte) });
			    mfpData.ArgumentMap.Add("KeyVersion", new List<object>() { _KeyVersion, typeof(byte) });
			    mfpData.ArgumentMap.Add("PcdCapsIn", new List<object>() { _PcdCapsIn, typeof(byte[]) });
			    mfpData.ArgumentMap.Add("DivInput", new List<object>() { _DivInput, typeof(byte[]) });
			    mfpData.ArgumentMap.Add("KeyType", new List<object>() { _KeyType, typeof(string) });
			    // SWKey is added only when a software key was taken. The hardware path never
			    // carries key bytes in the argument map.
			    if (_SWKey != null)
			    {
			        mfpData.ArgumentMap.Add("SWKey", new List<object>() {_SWKey, typeof(byte[])});
			    }
			
			    //start activity through our Provider
			    m_provider.ExecuteMfpCommand("FirstAuthenticate MFPEV1", mfpData);
			
			}));
        }

        /// <summary>
        /// Wrapper method for the FollowingAuthenticate command. Handles the Following Authentications of the MfpEV1 Tag
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCmd_MfpEv1FollowingAuthenticate(object arg)
        {
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    // Send the parameter to the task
			    MfpData mfpData = new MfpData();
			
			    //Authentication Layer 4 comm. 0x00: Encryption-/MAC-calculation disabled 0x01: Encryption-/MAC-calculation enabled 0x03: If one byte of MACing is required
			    byte _Layer4Authentication = Layer4Authentication == null
			                                ? (byte)0x00
			                                : (byte)(((bool)Layer4Authentication) ? 0x01 : 0x00);
			
			    //Mifare Block
			    UInt16 _BlockNo = HexStringConverter.StringToUShort(SelectedMifareBlock,MaskType.Data);
			    //Mifare Keynumber
			    byte _KeyNr = SelectedKeyNumber.Value;
			    //Mifare Key Version
			    byte _KeyVersion = SelectedKeyVersion.Value;
			    //Key 
			    byte[] _SWKey = null;
			    //KeyType
			    string _KeyType = "MIFARE";
			    //when SW KeyStore is true then assign the values of the SelectedKeyStore parameters to the GetSelectedKeysStores values
			    if (SWKeyStore == true)
			    {
			        _KeyNr = this.SelectedKey.KeyNr;
			        _SWKey = this.SelectedKey.SelectedKey.Clone() as byte[];
			        _KeyType = this.SelectedKey.KeyType;
			        _KeyVersion = this.SelectedKey.SelectedKeyVersion;
			    }
			
			    //PcdCapsIn 
			    byte[] _PcdCapsIn = null;
			
			    //if (UseCAPS false then the UseCaps assigns a null value to the gui button call
			    if (UseCAPS == true)
			    {
			        _PcdCapsIn= HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.Data);
			    }
			
			    //DivInput 
			    byte[] _DivInput = null;
			
			    //when DivInput false then the _DivInput assigns a null value to the gui button call
			    if (DiversifyAuthentication == true)
			    {
			        _DivInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Data);
			    }
			
			    //create the parameterlist that should be send to the activity
			    mfpData.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
			    mfpData.ArgumentMap.Add("Layer4Authentication", new List<object>() { _Layer4Authentication, typeof(byte) });
			    mfpData.ArgumentMap.Add("BlockNo", new List<object>() { _BlockNo, typeof(UInt16) });
			    mfpData.ArgumentMap.Add("KeyNo", new List<object>() { _KeyNr, typeof(byte) });
			    mfpData.ArgumentMap.Add("KeyVersion", new List<object>() { _KeyVersion, typeof(byte) });
			    mfpData.ArgumentMap.Add("PcdCapsIn", new List<object>() { _PcdCapsIn, typeof(byte[]) });
			    mfpData.ArgumentMap.Add("DivInput", new List<object>() { _DivInput, typeof(byte[]) });
			    mfpData.ArgumentMap.Add("KeyType", new List<object>() { _KeyType, typeof(string) });
			    if (_SWKey != null)
			    {
			        mfpData.ArgumentMap.Add("SWKey", new List<object>() { _SWKey, typeof(byte[]) });
			    }
			    //start our task
			    m_provider.ExecuteMfpCommand("FollowingAuthenticate MFPEV1", mfpData);
			}));
        }

        /// <summary>
        /// Wrapper method for the ResetAuthentication command. Handles the ResetAuthenticate of the MifareEV1 tag
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCmd_Ev1ResetAuthCommand(object arg)
        {
			// Reset sends no arguments. The provider acts only on the command name.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    MfpData mfpData = new MfpData();
			
			    // Argument name strings are kept exactly as they stand, because the provider
			    // matches commands by this string.
			    m_provider.ExecuteMfpCommand("ReseteAuthenticate MFPEV1", mfpData);
			}));
        }

        /// <summary>
        /// Wrapper method for the WritePerso command. Handles the WritePerso of the MifareEV1 tag
        /// </summary>
        /// <param name="arg"></param>
        private void ExcecuteCmd_Ev1WritePersoCommand(object arg)
        {
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    //Authentication Layer 4 comm. 0x00: Encryption-/MAC-calculation disabled 0x01: Encryption-/MAC-calculation enabled 0x03: If one byte of MACing is required
			    byte _Layer4Authentication = Layer4Authentication == null ? (byte)0x00 : (byte)(((bool)Layer4Authentication) ? 0x01 : 0x00);
			
			    //sort the SelectedMifareData and save it to a list
			    SelectedMifareData.Sort(delegate(MifareData x, MifareData y) { return string.Compare(x.Block , y.Block); });
			
			    // First() throws on an empty selection. The constructor seeds one row, but a
			    // deserialized or UI-assigned list is not checked.
			    var first = SelectedMifareData.First();
			    var last = SelectedMifareData.Last();
			
			    // Counts the hex distance between the lowest and highest selected block. If that
			    // distance equals the row count minus one and no block repeats, the rows form one
			    // gap-free run. For example, 8000, 8001 and 8002 give a distance of 2 with 3 rows.
			    // Gapped or duplicated selections fail this test and fall through to one write per
			    // row.
			    int range = HexStringConverter.StringToInt(last.Block, MaskType.Data) - HexStringConverter.StringToInt(first.Block, MaskType.Data);
			
			    if (range == SelectedMifareData.Count() - 1
			        && SelectedMifareData.Select(d => HexStringConverter.StringToInt(d.Block, MaskType.Data)).Distinct().Count() == SelectedMifareData.Count())
			    {
			        var _BlockNo = HexStringConverter.StringToUShort(SelectedMifareData.First().Block, MaskType.Data);
			
			
			        byte[] _Data = null;
			
			        for (int i = 0; i < SelectedMifareData.Count(); i++)
			        {
			            MifareData Data = SelectedMifareData[i];
			            if (i == 0)
			            {
			                _Data = HexStringConverter.StringToByteArray(Data.Data, MaskType.Data);
			            }
			            else
			            {
			                // Data from each block is appended in ascending block order. The card
			                // receives one buffer whose length is the sum of the row payloads,
			                // starting at BlockNo.
			                _Data = _Data.Concat(HexStringConverter.StringToByteArray(Data.Data, MaskType.Data)).ToArray();
			            }
			        }
			
			        var mfpData = new MfpData();
			
			        mfpData.ArgumentMap.Add("Layer4Comm", new List<object>() { _Layer4Authentication, typeof(byte) });
			        mfpData.ArgumentMap.Add("BlockNo", new List<object>() { _BlockNo, typeof(UInt16) });
			        // The count is cast to a byte. A contiguous run longer than 255 rows would
			        // wrap around.
			        mfpData.ArgumentMap.Add("NoofBlocks", new List<object>() { (byte)SelectedMifareData.Count(), typeof(byte) });
			        mfpData.ArgumentMap.Add("Data", new List<object>() { _Data, typeof(byte[]) });
			
			        m_provider.ExecuteMfpCommand("WritePerso MFPEV1", mfpData);
			    }
			    else
			    {
			        // This path runs when rows are not contiguous. It sends one single-block
			        // WritePerso per row, in sorted order, and each one is queued to the provider
			        // separately.
			        foreach (var Selected in SelectedMifareData)
			        {
			            var _BlockNo = HexStringConverter.StringToUShort(Selected.Block, MaskType.Data);
			
			            var _Data = HexStringConverter.StringToByteArray(Selected.Data, MaskType.Data);
			
			            var mfpData = new MfpData();
			
			            mfpData.ArgumentMap.Add("Layer4Comm", new List<object>() { _Layer4Authentication, typeof(byte) });
			            mfpData.ArgumentMap.Add("BlockNo", new List<object>() { _BlockNo, typeof(UInt16) });
			            mfpData.ArgumentMap.Add("NoofBlocks", new List<object>() { (byte)1, typeof(byte) });
			            mfpData.ArgumentMap.Add("Data", new List<object>() { _Data, typeof(byte[]) });
			
			            m_provider.ExecuteMfpCommand("WritePerso MFPEV1", mfpData);
			        }
			    }
			}));
        }


        /// <summary>
        /// Wrapper method for the CommitPerso command. Handles the CommitPerso of the MifareEV1 tag
        /// </summary>
        /// <param name="arg"></param>
        private void ExcecuteCmd_Ev1CommitPersoCommand(object arg)
        {
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    //Authentication Layer 4 comm. 0x00: Encryption-/MAC-calculation disabled 0x01: Encryption-/MAC-calculation enabled 0x03: If one byte of MACing is required
			    byte _Layer4Authentication = Layer4Authentication == null
			                                ? (byte)0x00
			                                : (byte)(((bool)Layer4Authentication) ? 0x01 : 0x00);
			
			    //security boxes to find out wich level of security we have (1, 2, 3)
			    byte _Level;
			    // A level is chosen only when Commit Security is checked. Otherwise the commit is
			    // sent with level 0x00. If no radio is set, the level also falls back to 0x00.
			    if (SelectSecurity != null && (bool) SelectSecurity)
			    {
			        if (SelectRadioSL1 == true)
			        {
			            _Level = 0x01;
			        }
			        else if (SelectRadioSL2 == true)
			        {
			            _Level = 0x02;
			        }
			        else if (SelectRadioSL3 == true)
			        {
			            _Level = 0x03;
			        }
			        else
			        {
			            _Level = 0x00;
			        }
			    }
			    else
			    {
			        _Level = 0x00;
			    }
			
			    // create the list wich gets send back to the ActionService
			    MfpData mfpData = new MfpData();
			
			    mfpData.ArgumentMap.Add("Layer4Authentication", new List<object>() { _Layer4Authentication, typeof(byte) });
			    mfpData.ArgumentMap.Add("Level", new List<object>() { _Level, typeof(byte) });
			
			    m_provider.ExecuteMfpCommand("CommitPerso MFPEV1", mfpData); 
			}));
        }

        /// <summary>
        /// This function allows to threar only one radio button as selected
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteRadioButtonCommand(Object arg)
        {
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    // The argument is cast to string, so a non-string command parameter throws inside
			    // the dispatched work. Any unknown or null string falls back to the hardware
			    // store.
			    switch ((string)arg)
			    {
			        case "HW_KEY":
			            {
			                this.HWKeyStore = true;
			                this.SWKeyStore = false;
			            }
			            break;
			        case "SW_KEY":
			            {
			                this.HWKeyStore = false;
			                this.SWKeyStore = true;
			            }
			            break;
			
			        default:
			            {
			                this.HWKeyStore = true;
			                this.SWKeyStore = false;
			            }
			            break;
			    }
			}));
        }

        /// <summary>
        /// This function allows to threar only one radio button as selected
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteSecurityLevelRadioButton(Object arg)
        {
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new ThreadStart(() => 
			{
			    // An unknown or null parameter falls back to Security Level 1. Exactly one of the
			    // three flags is true after each run.
			    switch ((string)arg)
			    {
			        case "SL1":
			            {
			                this.SelectRadioSL1 = true;
			                this.SelectRadioSL2 = false;
			                this.SelectRadioSL3 = false;
			            }
			            break;
			        case "SL2":
			            {
			                this.SelectRadioSL1 = false;
			                this.SelectRadioSL2 = true;
			                this.SelectRadioSL3 = false;
			            }
			            break;
			        case "SL3":
			            {
			                this.SelectRadioSL1 = false;
			                this.SelectRadioSL2 = false;
			                this.SelectRadioSL3 = true;
			            }
			            break;
			
			        default:
			            {
			                this.SelectRadioSL1 = true;
			                this.SelectRadioSL2 = false;
			                this.SelectRadioSL3 = false;
			            }
			            break;
			    }
			}));
        }
        #endregion private methods

    }
}
