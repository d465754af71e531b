/*
 * Backs a DESFire keys and key-settings panel. It holds the bound state, turns it into named
 * argument maps and sends them through the provider as EV2 commands: get key version, get and
 * change key settings, change key, and change key with a key set. Each RelayCommand body is queued
 * on the Dispatcher, reads the current bindings when it runs, and writes any reply back through
 * setters that raise change notifications. Key choices come from a private clone of the
 * presenter's software key store; the clone is refreshed, and KeyStoreChanged raised, when the
 * presenter's store reports a change. Serialize and Deserialize write and read 25 values in one
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using Fasterflect;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Resources;
using Action = System.Action;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Implements IKeysAndKeySettingModel on BaseModel, passing the label "Keys &amp; KeySet " and
    /// the container to the base constructor.
    /// </summary>
    public class KeysAndKeySettingModel : BaseModel, IKeysAndKeySettingModel
    {
        #region Public Var

        /// <summary>
        /// The custom accessors take m_eventLock, so handlers added or removed from different
        /// threads are combined one at a time. KeyStoreItemChanged raises the event with the
        /// refreshed key store clone.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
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
        

        #endregion

        #region Private Var

        private IUnityContainer m_container;
        /// <summary>
        /// Resolved under the name "Provider" in the constructor. Every card command and the shared
        /// can-execute check go through it.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Private clone of the presenter's key store. KeyStoreModel creates it lazily and
        /// KeyStoreItemChanged replaces it. Key choices are made against this copy, not the
        /// presenter's instance.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKeyOld;
        private IKeyStoreSWModel m_SelectedKeyNew;
        /// <summary>
        /// The deserialized fields hold the key remembered by Deserialize or by the last setter
        /// call. On every read of SelectedKeyNew or SelectedKeyOld it is handed to
        /// KeyStoreHelpers.GetSelectedKey together with the live selection.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKeyNew;
        private IKeyStoreSWModel m_DeserializedSelectedKeyOld;
        /// <summary>
        /// Created once by the KeyStoreModel getter and then kept, so KeyStoreItemChanged is
        /// registered a single time.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// One row per key number, each holding "???" until a GetKeyVer reply fills it. There are
        /// 14 rows normally and 16 when key-set retrieval is on.
        /// </summary>
        private ObservableCollection<DESFireSecurityData> m_DesSecurityData;
        private List<DESFireSecurityData> m_SelectedDesSecurityData;
        /// <summary>
        /// Null until a value is entered or loaded. ExecuteChangeKeySettingsCommand refuses to run
        /// unless it holds exactly four characters.
        /// </summary>
        private String m_DesEV2_SelectedKeySettingsByteValue = null;        
        private List<String> m_ChangeKeyList;
        private List<String> m_ChangeKeySetList;
        private ObservableCollection<String> m_DivInputListChangeKey;
        private RelayCommand m_Cmd_GetKeySettingsCommand;
        private RelayCommand m_Cmd_ChangeKeySettingsCommand;
        private RelayCommand m_Cmd_GetKeyVerCommand;
        private RelayCommand m_Cmd_ChangeKeyCommand;
        private RelayCommand m_Cmd_ChangeKeyEV2Command;
        /// <summary>
        /// Backing delegate for KeyStoreChanged. The accessors only change it while holding
        /// m_eventLock.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private bool? m_Config_Changeable = false;
        private bool? m_CreateDel_without_MKey = false;
        private bool? m_DirAccess_without_MKey = false;
        private bool? m_MKey_Changeable = false;
        private bool? m_IsSecApIdChkdForKeySet = false;
        private bool? m_IsKeySetRtrvlChkd = false;

        private bool? m_Crypto3k3DesSelected = false;
        private bool? m_Crypto2K3DesSelected = false;
        private bool? m_CryptoAesSelected = false;
        private string m_SelectedKeyAccessOption = "";
        private string m_SelectedChangeKey = "";
        private string m_SelectedChangeKeySet = "";
        private string m_SelectedDivInputChangeKey = "";
        private bool? m_IsckSecAppIdChecked = false;

        /// <summary>
        /// DES is preselected for a master key change; 3K3DES and AES start off.
        /// </summary>
        private bool? m_MasterKeyChangeDES = true;
        private bool? m_MasterKeyChange3K3DES = false;
        private bool? m_MasterKeyChangeAES = false;
        private bool? m_DiversifyAuthenticationChangeKey = false;
        private bool? m_NewKeyDiversification = false;
        private bool? m_OldKeyDiversified = false;
        private bool? m_NewKeyDiversificationOneRound = false;
        private bool? m_OldKeyDiversifiedOneRound = false;
        private bool? m_DiversificationMethodMFP = false;
        private bool? m_IsMasterKeyChangeKey = false;
        private bool? m_IsSecApIdChkdForKeySetForChgKey = false;

        private String m_AKSVersion = "";
        private String m_NoOfKeySets = "";
        private String m_MaxKeySize = "";
        private String m_MaxNoOfKeys = "";

        /// <summary>
        /// Lock object used only by the KeyStoreChanged add and remove accessors.
        /// </summary>
        private readonly object m_eventLock = new Object();

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the default lists and selections and subscribes to ActivateIdleEvent. IProvider
        /// must be registered in the container under "Provider" before this runs, or the Resolve
        /// call fails.
        /// </summary>
        public KeysAndKeySettingModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Keys & KeySet ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = container.Resolve<IProvider>("Provider");
            
            
            m_DesSecurityData = new ObservableCollection<DESFireSecurityData>();
            // Rows 00 to 0D, 14 in all. This is the same set that IsKeySetRtrvlChkd rebuilds when
            // retrieval is off.
            for (int i = 0x00; i <= 13; i++)
            {
                string number = String.Format("{0:X2}", i);
                this.m_DesSecurityData.Add(new DESFireSecurityData(number, "???"));
            }
            // The selection list starts with the first row, so the SelectedDesSecurityData[0] read
            // in GetKeyVer has an element to use.
            m_SelectedDesSecurityData = new List<DESFireSecurityData>() { m_DesSecurityData.First() };
            // Default access option "0E". ExecuteChangeKeySettingsCommand shifts it into the high
            // nibble, giving 0xE0.
            m_SelectedKeyAccessOption = "0E";
            
            this.m_ChangeKeyList = new List<string>();
            // Card key numbers 00 to 0D, offered for both change-key commands.
            for (byte i = 0; i <= 13; i++)
            {
                this.m_ChangeKeyList.Add(String.Format("{0:X2}", i));
            }

            this.m_SelectedChangeKey = this.m_ChangeKeyList.First();

            this.m_ChangeKeySetList = new List<string>();
            // Key set numbers 00 to 0F. Only the EV2 change-key variant sends this choice.
            for (byte i = 0; i <= 15; i++)
            {
                this.m_ChangeKeySetList.Add(String.Format("{0:X2}", i));
            }

            this.m_SelectedChangeKeySet = this.m_ChangeKeySetList.First();

            // Two 16-byte diversification inputs written as 32 hex characters each. OnUIDChange
            // later puts the card UID in front of them.
            this.m_DivInputListChangeKey = new ObservableCollection<string>() { "00000000000000000000000000000000",
                                                                                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"};
            this.m_SelectedDivInputChangeKey = m_DivInputListChangeKey.First();

            // ThreadOption.UIThread runs OnUIDChange on the UI thread. The final true makes the
            // aggregator keep a strong reference, so the subscription does not depend on anything
            // else holding this model.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(OnUIDChange, ThreadOption.UIThread, true);
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// instance. All five commands share CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_DESGetKeySettingsCommand
        {
            get
            {
                return
                    m_Cmd_GetKeySettingsCommand ?? (m_Cmd_GetKeySettingsCommand = new RelayCommand(ExecuteGetKeySettingsCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESChangeKeySettingsCommand
        {
            get
            {
                return
                    m_Cmd_ChangeKeySettingsCommand ?? (m_Cmd_ChangeKeySettingsCommand = new RelayCommand(ExecuteChangeKeySettingsCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESGetKeyVerCommand
        {
            get
            {
                return
                    m_Cmd_GetKeyVerCommand ?? (m_Cmd_GetKeyVerCommand = new RelayCommand(ExecuteGetKeyVerCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESChangeKeyCommand
        {
            get
            {
                return
                    m_Cmd_ChangeKeyCommand ?? (m_Cmd_ChangeKeyCommand = new RelayCommand(ExecuteChangeKeyCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESChangeKeyEV2Command
        {
            get
            {
                return
                    m_Cmd_ChangeKeyEV2Command ?? (m_Cmd_ChangeKeyEV2Command = new RelayCommand(ExecuteChangeKeyEV2Command, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Replaced as a whole by IsKeySetRtrvlChkd; the setter's notification lets bound lists
        /// switch to the new instance.
        /// </summary>
        public ObservableCollection<DESFireSecurityData> DesSecurityData
        {
            get { return m_DesSecurityData; }
            set { m_DesSecurityData = value; Notify("DesSecurityData"); }
        }

        /// <summary>
        /// GetKeyVer reads only element 0 of this list, both for the key number it sends and for
        /// the row it fills.
        /// </summary>
        public List<DESFireSecurityData> SelectedDesSecurityData
        {
            get { return m_SelectedDesSecurityData; }
            set { m_SelectedDesSecurityData = value; Notify("SelectedDesSecurityData"); }
        }
        
        /// <summary>
        /// The four settings flags are filled by ExecuteGetKeySettingsCommand from the low nibble
        /// of reply byte 0, and they are saved by Serialize.
        /// </summary>
        public bool? Config_Changeable
        {
            get { return m_Config_Changeable; }
            set { m_Config_Changeable = value; Notify("Config_Changeable"); }
        }
        public bool? CreateDel_without_MKey
        {
            get { return m_CreateDel_without_MKey; }
            set { m_CreateDel_without_MKey = value; Notify("CreateDel_without_MKey"); }
        }
        public bool? DirAccess_without_MKey
        {
            get { return m_DirAccess_without_MKey; }
            set { m_DirAccess_without_MKey = value; Notify("DirAccess_without_MKey"); }
        }
        public bool? MKey_Changeable
        {
            get { return m_MKey_Changeable; }
            set { m_MKey_Changeable = value; Notify("MKey_Changeable"); }
        }

        /// <summary>
        /// At most one of the three crypto flags is set true by a GetKeySettings reply. A reply
        /// with crypto value 3 leaves all three as they were.
        /// </summary>
        public bool? Crypto3k3DesSelected
        {
            get { return m_Crypto3k3DesSelected; }
            set { m_Crypto3k3DesSelected = value; Notify("Crypto3k3DesSelected"); }
        }
        public bool? Crypto2K3DesSelected
        {
            get { return m_Crypto2K3DesSelected; }
            set { m_Crypto2K3DesSelected = value; Notify("Crypto2K3DesSelected"); }
        }
        public bool? CryptoAesSelected
        {
            get { return m_CryptoAesSelected; }
            set { m_CryptoAesSelected = value; Notify("CryptoAesSelected"); }
        }

        public bool? IsSecApIdChkdForKeySet
        {
            get { return m_IsSecApIdChkdForKeySet; }
            // Raises "IsSecApIdChkdForKeySet", matching the property name, so a binding on
            // IsSecApIdChkdForKeySet is refreshed by this notification.
            set { m_IsSecApIdChkdForKeySet = value; Notify("IsSecApIdChkdForKeySet"); }
        }

        /// <summary>
        /// Switches the row set between the 16 key-set rows and the 14 key rows.
        /// </summary>
        public bool? IsKeySetRtrvlChkd
        {
            get { return m_IsKeySetRtrvlChkd; }
            set 
            { 
                m_IsKeySetRtrvlChkd = value; 
                // True gives rows 00 to 0F; false or null gives rows 00 to 0D.
                if (m_IsKeySetRtrvlChkd == true)
                {
                    // A new collection is built instead of clearing the old one. Any values
                    // already read back into rows are therefore dropped, and every row shows "???"
                    // again.
                    m_DesSecurityData = new ObservableCollection<DESFireSecurityData>();

                    for(int i = 0x00; i < 16; i++)
                    {
                        string number = String.Format("{0:X2}", i);
                        this.m_DesSecurityData.Add(new DESFireSecurityData(number, "???"));
                    }
                }
                else
                {
                    m_DesSecurityData = new ObservableCollection<DESFireSecurityData>();

                    for(int i = 0x00; i < 14; i++)
                    {
                        string number = String.Format("{0:X2}", i);
                        this.m_DesSecurityData.Add(new DESFireSecurityData(number, "???"));
                    }
                }
                // The selection is reset to row 00 either way, because GetKeyVer reads index 0 of
                // this list.
                m_SelectedDesSecurityData = new List<DESFireSecurityData>() { m_DesSecurityData.First() };


                // The fields were written directly, so the three notifications are raised by hand
                // after the rebuild. Deserialize also passes through this setter and so rebuilds
                // the rows too.
                Notify("DesSecurityData");
                Notify("SelectedDesSecurityData");
                Notify("IsKeySetRtrvlChkd");
            }
        }

        public bool? IsckSecAppIdChecked
        {
            get{ return m_IsckSecAppIdChecked;}
            set { m_IsckSecAppIdChecked = value; Notify("IsKeySetRtrvlChkd"); }
        }
        
        /// <summary>
        /// Two hex characters. Its value is shifted into the high nibble of the key settings byte,
        /// and GetKeySettings writes the card's high nibble back here.
        /// </summary>
        public string SelectedKeyAccessOption
        {
            get { return m_SelectedKeyAccessOption; }
            set { m_SelectedKeyAccessOption = value; Notify("SelectedKeyAccessOption"); }
        }

        /// <summary>
        /// Expected as four hex characters and null by default. This is the only input besides
        /// SelectedKeyAccessOption that ExecuteChangeKeySettingsCommand sends.
        /// </summary>
        public string DesEV2_SelectedKeySettingsByteValue
        {
            get { return m_DesEV2_SelectedKeySettingsByteValue; }
            set { m_DesEV2_SelectedKeySettingsByteValue = value; Notify("DesEV2_SelectedKeySettingsByteValue"); }
        }

        
        /// <summary>
        /// Holds the fixed numbers 00 to 0D built in the constructor. Serialize falls back to its
        /// last entry when SelectedChangeKey is null.
        /// </summary>
        public List<String> ChangeKeyList
        {
            get { return this.m_ChangeKeyList; }
            set { this.m_ChangeKeyList = value; Notify("ChangeKeyList"); }
        }

        public string SelectedChangeKey
        {
            get { return this.m_SelectedChangeKey; }
            set { this.m_SelectedChangeKey = value; Notify("SelectedChangeKey"); }
        }

        public List<String> ChangeKeySetList
        {
            get { return this.m_ChangeKeySetList; }
            set { this.m_ChangeKeySetList = value; Notify("ChangeKeySetList"); }
        }

        public string SelectedChangeKeySet
        {
            get { return this.m_SelectedChangeKeySet; }
            set { this.m_SelectedChangeKeySet = value; Notify("SelectedChangeKeySet"); }
        }

        /// <summary>
        /// Each read passes the cached key, the remembered key and the current key store clone to
        /// KeyStoreHelpers.GetSelectedKey and stores the answer. The value can therefore change
        /// between reads when the key store clone is replaced.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyOld
        {
            get
            {
                m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyOld, 
                    m_DeserializedSelectedKeyOld, KeyStoreModel);
                return m_SelectedKeyOld;
            }
            set
            {
                // The setter keeps both fields equal, so the next read hands the helper the same
                // key twice.
                m_SelectedKeyOld = value;
                m_DeserializedSelectedKeyOld = m_SelectedKeyOld;
                Notify("SelectedKeyOld");
            }
        }
        /// <summary>
        /// Resolved on each read the same way as SelectedKeyOld, from its own pair of fields.
        /// </summary>
        public IKeyStoreSWModel SelectedKeyNew
        {
             get
            {
                m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(
                    m_SelectedKeyNew, m_DeserializedSelectedKeyNew, KeyStoreModel);
                return m_SelectedKeyNew;
            }
            set
            {
                m_SelectedKeyNew = value;
                m_DeserializedSelectedKeyNew = m_SelectedKeyNew;
                Notify("SelectedKeyNew");
            }
        }

        /// <summary>
        /// When this is false, both change-key commands send DivOption 0xFFFF and no div input, and
        /// the other diversification flags below are not read.
        /// </summary>
        public bool? DiversifyAuthenticationChangeKey
        {
            get { return this.m_DiversifyAuthenticationChangeKey; }
            set { this.m_DiversifyAuthenticationChangeKey = value; Notify("DiversifyAuthenticationChangeKey"); }
        }
        public bool? NewKeyDiversification
        {
            get { return this.m_NewKeyDiversification; }
            set { this.m_NewKeyDiversification = value; Notify("NewKeyDiversification"); }
        }
        public bool? OldKeyDiversified
        {
            get { return this.m_OldKeyDiversified; }
            set { this.m_OldKeyDiversified = value; Notify("OldKeyDiversified"); }
        }
        public bool? NewKeyDiversificationOneRound
        {
            get { return this.m_NewKeyDiversificationOneRound; }
            set { this.m_NewKeyDiversificationOneRound = value; Notify("NewKeyDiversificationOneRound"); }
        }
        public bool? OldKeyDiversifiedOneRound
        {
            get { return this.m_OldKeyDiversifiedOneRound; }
            set { this.m_OldKeyDiversifiedOneRound = value; Notify("OldKeyDiversifiedOneRound"); }
        }
        public bool? DiversificationMethodMFP
        {
            get { return this.m_DiversificationMethodMFP; }
            set { this.m_DiversificationMethodMFP = value; Notify("DiversificationMethodMFP"); }
        }
        /// <summary>
        /// Replaced as a whole by OnUIDChange and Deserialize; the setter's notification lets bound
        /// lists pick up the new instance.
        /// </summary>
        public ObservableCollection<String> DivInputListChangeKey
        {
            get { return this.m_DivInputListChangeKey; }
            set { this.m_DivInputListChangeKey = value; Notify("DivInputListChangeKey"); }
        }
        public string SelectedDivInputChangeKey
        {
            get { return this.m_SelectedDivInputChangeKey; }
            set { this.m_SelectedDivInputChangeKey = value; Notify("SelectedDivInputChangeKey"); }
        }

        /// <summary>
        /// Resolves the presenter model on every read but clones its key store only the first time
        /// and hooks the observer only once. Later presenter changes reach this class through
        /// KeyStoreItemChanged, not through this getter.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                ModuleDESFirePresenterModel container =
                    m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {                   
                    // Clone gives this panel its own copy. The as-cast yields null if Clone
                    // returns some other type.
                    m_KeyStoreModel = container.KeyStoreSwModel.Clone()
                        as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    // Watches the presenter's own container, not the clone, and calls
                    // KeyStoreItemChanged whenever that container reports its KeyStoreChanged
                    // property as changed.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>
                        (container.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged,
                            KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set
            {
                // The setter raises no property notification. KeyStoreItemChanged announces a new
                // clone through the KeyStoreChanged event instead.
                m_KeyStoreModel = value;
            }
        }

        public bool? IsMasterKeyChangeKey
        {
            get { return this.m_IsMasterKeyChangeKey; }
            set { this.m_IsMasterKeyChangeKey = value; Notify("IsMasterKeyChangeKey"); }
        }


        /// <summary>
        /// Read by both change-key commands, where a true value ORs 0x80 into the card key number
        /// after the master-key crypto bits are applied.
        /// </summary>
        public bool? IsSecApIdChkdForKeySetForChgKey
        {
            get { return this.m_IsSecApIdChkdForKeySetForChgKey; }
            // The notification names this property.
            set { this.m_IsSecApIdChkdForKeySetForChgKey = value; Notify("IsSecApIdChkdForKeySetForChgKey"); }
        }

        public bool? MasterKeyChangeDES
        {
            get { return this.m_MasterKeyChangeDES; }
            set { this.m_MasterKeyChangeDES = value; Notify("MasterKeyChangeDES"); }
        }

        public bool? MasterKeyChange3K3DES
        {
            get { return this.m_MasterKeyChange3K3DES; }
            set { this.m_MasterKeyChange3K3DES = value; Notify("MasterKeyChange3K3DES"); }
        }

        public bool? MasterKeyChangeAES
        {
            get { return this.m_MasterKeyChangeAES; }
            set { this.m_MasterKeyChangeAES = value; Notify("MasterKeyChangeAES"); }
        }

        /// <summary>
        /// AKSVersion, NoOfKeySets and MaxKeySize are filled by ExecuteGetKeySettingsCommand from
        /// reply bytes 2 to 4. They are set to empty strings when the reply has only two bytes.
        /// </summary>
        public string AKSVersion
        {
            get { return m_AKSVersion; }
            set { m_AKSVersion = value; Notify("AKSVersion"); }
        }

        public string NoOfKeySets
        {
            get { return m_NoOfKeySets; }
            set { m_NoOfKeySets = value; Notify("NoOfKeySets"); }
        }

        public string MaxKeySize
        {
            get { return m_MaxKeySize; }
            set { m_MaxKeySize = value; Notify("MaxKeySize"); }
        }
        public string MaxNoOfKeys
        {
            get { return m_MaxNoOfKeys; }
            set { m_MaxNoOfKeys = value; Notify("MaxNoOfKeys"); }
        }
        #endregion

        #region Commands

        
       /// <summary>
       /// Reads key versions for the selected row. It builds KeyNo and KeySetNo from the row number
       /// and two flags, runs EV2GetKeyVer, and writes the reply into the rows.
       /// </summary>
       private void ExecuteGetKeyVerCommand(object arg)
        {
            // BeginInvoke only queues the lambda. The command returns at once, and the card
            // exchange and row updates happen when the Dispatcher runs the lambda at Normal
            // priority.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {               
                ActionService.DesData inputData = new ActionService.DesData();

                // Both bytes come from the first selected row. The flag bits are added only to
                // block; secondBlock keeps the plain row number.
                byte block = HexStringConverter.StringToByte(SelectedDesSecurityData[0].Block);
                byte secondBlock = HexStringConverter.StringToByte(SelectedDesSecurityData[0].Block);

                // Example: row "03" with retrieval and secure application id both checked gives
                // KeyNo 0x03 | 0x40 | 0x80 = 0xC3, while KeySetNo stays 0x03.
                if(IsKeySetRtrvlChkd?? false)
                    block |= 0x40;

                if (IsSecApIdChkdForKeySet?? false)                
                    block |= 0x80;

                // Each argument is a two-element list holding the value and its type, the form the
                // provider's argument map takes throughout this class.
                inputData.ArgumentMap.Add("KeyNo",
                    new List<object> 
                    { 
                        block,
                        typeof(System.Byte)
                    });

                inputData.ArgumentMap.Add("KeySetNo",
                    new List<object> 
                {
                    secondBlock, 
                    typeof(System.Byte)
                });

                ActionService.DesData outputData =
                    m_provider.ExecuteDESFireCommand("EV2GetKeyVer", inputData);
                // A status other than PASS leaves the rows untouched and shows no message.
                if (outputData.Status == (int)ActionService.ActionData.Status.PASS)
                {
                    if (((byte[])outputData.ArgumentMap["Value"][0]) != null)
                    {
                        // Works on a copy of the reply bytes, so the rows are built from an array
                        // separate from the one in the provider's map.
                        byte[] value = ((byte[])outputData.ArgumentMap["Value"][0]).Clone() as byte[];

                        // In retrieval mode byte i goes to row i, so the reply may hold at most as
                        // many bytes as there are rows (16 in this mode). For example, a 3-byte
                        // reply fills rows 00, 01 and 02 and leaves the others as they were.
                        if (IsKeySetRtrvlChkd ?? false)
                        {
                            int count = value.Count();
                            for (int i = 0; i < count; i++)
                            {
                                DesSecurityData[i].Value =
                                    HexStringConverter.ByteToString2(value[i]);
                            }
                        }
                        else
                        {
                            byte[] arr = value;

                            // Without retrieval, the whole reply becomes one hex string in the
                            // selected row.
                            SelectedDesSecurityData[0].Value = HexStringConverter.ByteArrayToString2(arr);
                        }
                    }
                }
            }));
        }
        

        //Cmd_DESChangeKeySettingsCommand
        private void ExecuteChangeKeySettingsCommand(object arg)
        {
            // The length check runs before anything is queued. The message box shows at once, and
            // no command is queued, when the value is null or not exactly four characters long.
            if (DesEV2_SelectedKeySettingsByteValue == null || DesEV2_SelectedKeySettingsByteValue.Length != 4)
            {
                MessageBox.Show("Key Settings HEX value should be typed or selected from drop down or chosen using Check Boxes.");
                return;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData inputData = new ActionService.DesData();
                // The access option fills the high nibble: "0E" gives 0x0E << 4 = 0xE0.
                var keySettings =
                    (byte)(HexStringConverter.StringToByte(SelectedKeyAccessOption) << 4);

                byte[] keySetsByteArray = HexStringConverter.StringToByteArray(DesEV2_SelectedKeySettingsByteValue);               
                // Only a first converted byte from 0 to 15 lets the command go ahead. Any other
                // value returns from the queued lambda without a message and without sending
                // anything.
                if (keySetsByteArray[0] >= 0 && keySetsByteArray[0] <= 15)
                {
                    // The low part comes from converting the whole four-character string to one
                    // byte and OR-ing it onto the shifted access option.
                    keySettings |= HexStringConverter.StringToByte(DesEV2_SelectedKeySettingsByteValue);
                }
                else
                {
                    return;
                }


                inputData.ArgumentMap.Add("KeySettings",
                    new List<object> 
                    { 
                        keySettings,
                        typeof(System.Byte)
                    });

                // The provider's reply is not inspected, so success or failure does not show in
                // the bindings.
                m_provider.ExecuteDESFireCommand("EV2ChangeKeySettings", inputData);
            }));
        }

        //ExecuteGetKeySettingsCommand
        private void ExecuteGetKeySettingsCommand(object arg)
        {
            // Queues EV2GetKeySettings and decodes the reply into the flag check boxes, the crypto
            // choice, the key count, the access option and the EV2 capacity fields.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData inputData = new ActionService.DesData();
                ActionService.DesData outputData =
                    m_provider.ExecuteDESFireCommand("EV2GetKeySettings", inputData);

                if (outputData.Status == (int)ActionService.ActionData.Status.PASS)
                {
                    // The "GetKeySets" entry is cloned before decoding; bytes 0 and 1 are read
                    // unconditionally.
                    byte[] value =
                        (byte[])(outputData.ArgumentMap["GetKeySets"][0] as byte[]).Clone();

                    byte[] arr = value;
                    // The low nibble of byte 0 holds four flags: 0x1 master key changeable, 0x2
                    // directory access without master key, 0x4 create/delete without master key,
                    // 0x8 configuration changeable. Example: 0xEF sets all four true and gives
                    // access option "0E" further down.
                    if ((arr[0] & 0x1) == 0)
                    {
                        MKey_Changeable = false;
                    }
                    else
                    {
                        MKey_Changeable = true;
                    }

                    if (((arr[0] & 0x2)) == 0)
                    {
                        DirAccess_without_MKey = false;
                    }
                    else
                    {
                        DirAccess_without_MKey = true;
                    }

                    if (((arr[0] & 0x4)) == 0)
                    {
                        CreateDel_without_MKey = false;
                    }
                    else
                    {
                        CreateDel_without_MKey = true;
                    }

                    if (((arr[0] & 0x8)) == 0)
                    {
                        Config_Changeable = false;
                    }
                    else
                    {
                        Config_Changeable = true;
                    }

                    //Crypto config
                    short cryptoConfig = (short)((arr[1] & 0xC0) >> 6);

                    // The top two bits of byte 1 select the crypto: 0 for 2K3DES, 1 for 3K3DES, 2
                    // for AES. Value 3 reaches default and changes none of the three flags.
                    switch (cryptoConfig)
                    {
                        case 0:
                            Crypto2K3DesSelected = true;
                            Crypto3k3DesSelected = false;
                            CryptoAesSelected = false;
                            break;
                        case 1:
                            Crypto2K3DesSelected = false;
                            Crypto3k3DesSelected = true;
                            CryptoAesSelected = false;
                            break;
                        case 2:
                            Crypto2K3DesSelected = false;
                            Crypto3k3DesSelected = false;
                            CryptoAesSelected = true;
                            break;
                        default:
                            break;
                    }
                    // The low six bits of byte 1 are the key count. For example, 0x8E gives AES
                    // from the top bits and MaxNoOfKeys "0E".
                    MaxNoOfKeys = String.Format("{0:X2}", (byte)(arr[1] & 0x3F));
                    // The high nibble of byte 0 becomes the access option, so a read followed by
                    // ExecuteChangeKeySettingsCommand sends the same nibble back.
                    byte KeyAccessOption = (byte)((arr[0] & 0xF0) >> 4);
                    SelectedKeyAccessOption = String.Format("{0:X2}", KeyAccessOption);

                    if (arr.Length > 2) //ev2 value, must do otherwise will get index out of range error message(not important)
                    {
                        AKSVersion = HexStringConverter.ByteToString2(arr[2]);
                        NoOfKeySets = HexStringConverter.ByteToString2(arr[3]);
                        MaxKeySize = HexStringConverter.ByteToString2(arr[4]);
                    }
                    else
                    {
                        // A two-byte reply clears the three EV2 fields, so values from an earlier
                        // card are not left on screen.
                        AKSVersion = "";
                        NoOfKeySets = "";
                        MaxKeySize = "";
                    }
                }
            }));
        }

        //Cmd_DESChangeKeyCommand
        private void ExecuteChangeKeyCommand(object arg)
        {
            // Builds the full argument map for EV2ChangeKey from the bindings and the two selected
            // software keys, then sends it without checking the result.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData inputData = new ActionService.DesData();

                // 0xFFFF is the value sent when diversification is off. It is kept unless
                // DiversifyAuthenticationChangeKey is checked.
                ushort divOption = 0xffff;
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedChangeKey);

                byte keyNoOld = 0x00;
                byte keyVersionOld = 0x00;
                byte keyNoNew = 0x00;
                byte keyVersionNew = 0x00;
                byte[] sWKeyOld = null;
                byte[] sWKeyNew = null;


                byte[] divInput = null;
                string KeyTypeOld = "DES";
                string KeyTypeNew = "DES";

                // Only when key 00 is changed in master-key mode are the top two bits used to pick
                // the new key's crypto. DES leaves 0x00, 3K3DES gives 0x40, AES gives 0x80, and
                // with none of them selected the number stays 0x00.
                if (IsMasterKeyChangeKey == true && cardKeyNo == 0x00)
                {
                    if (MasterKeyChangeDES == true)
                        cardKeyNo &= 0x3F;
                    else if (MasterKeyChange3K3DES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x40;
                    }
                    else if (MasterKeyChangeAES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x80;
                    }
                    else
                    {
                        cardKeyNo &= 0xFF;
                        cardKeyNo &= 0xFF;

                    }
                }

                // The secure application id flag ORs in 0x80 afterwards. With AES chosen above the
                // byte is 0x80 either way; with 3K3DES it becomes 0xC0.
                cardKeyNo |= (IsSecApIdChkdForKeySetForChgKey ?? false)? (byte)0x80 : (byte)0x00;
                

                // Reading SelectedKeyOld and SelectedKeyNew runs KeyStoreHelpers.GetSelectedKey. A
                // null result throws here, inside the queued lambda, so no command is sent.
                keyNoOld = SelectedKeyOld.KeyNr;
                // The key bytes are cloned, so the map carries its own arrays, unaffected by later
                // edits to the key store.
                sWKeyOld = SelectedKeyOld.SelectedKey.Clone() as byte[];
                KeyTypeOld = SelectedKeyOld.KeyType;
                keyVersionOld = SelectedKeyOld.SelectedKeyVersion;

                keyNoNew = SelectedKeyNew.KeyNr;
                sWKeyNew = SelectedKeyNew.SelectedKey.Clone() as byte[];
                KeyTypeNew = SelectedKeyNew.KeyType;
                keyVersionNew = SelectedKeyNew.SelectedKeyVersion;


                if (DiversifyAuthenticationChangeKey ?? false)
                {
                    divInput = null;

                    // Starts from zero and ORs in one bit per checked option. Example: new key
                    // diversified, one round and the MFP method give 0x0002 | 0x0008 | 0x0020 =
                    // 0x002A.
                    divOption = 0x0000;
                    if ((NewKeyDiversification ?? false))
                        divOption |= 0x0002;  //Bit1: 1 Binary- New Key Diversified; 0 Binary - New Key not Diversified
                    if ((DiversificationMethodMFP ?? false))
                        divOption |= 0x0020; //bit 5: 1 Binary- MIFARE DESFire Plus diversification; 0 Binary - MIFARE DESFire diversification
                    if ((NewKeyDiversificationOneRound ?? false))
                        divOption |= 0x0008; //Bit 3: 1 Binary- New Key diversification with 1 Encryption round; 0 Binary - New Key diversification
                    //with 2 Encryption rounds
                    if ((OldKeyDiversified ?? false))
                        divOption |= 0x0004; //Bit 2: 1 Binary- Old Key Diversified; 0 Binary - Old Key not Diversified
                    if ((OldKeyDiversifiedOneRound ?? false))
                        divOption |= 0x0010; //Bit 4: 1 Binary- Old Key diversification with 1 Encryption round; 0 Binary - Old Key diversification
                    //with 2 Encryption rounds
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey);
                }
                else
                {
                    divOption = 0xffff;
                    divInput = null;
                }



                // The argument names must match those the provider reads for EV2ChangeKey.
                inputData.ArgumentMap.Add("DivOption",
                    new List<object> 
                    { 
                        divOption,
                        typeof(ushort)
                    });

                inputData.ArgumentMap.Add("CardKeyNo",
                    new List<object> 
                    { 
                        cardKeyNo,
                        typeof(System.Byte)
                    });

                // Both keys come from the software key store (SelectedKeyOld, SelectedKeyNew).
                inputData.ArgumentMap.Add("UseSWKeyStoreOld",
                    new List<object> 
                {
                    true, 
                    typeof(System.Boolean)
                });

                inputData.ArgumentMap.Add("UseSWKeyStoreNew",
                    new List<object> 
                {
                    true, 
                    typeof(System.Boolean)
                });

                inputData.ArgumentMap.Add("KeyNoOld",
                    new List<object> 
                {
                    keyNoOld, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("KeyVersionOld",
                    new List<object> 
                {
                    keyVersionOld, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("KeyNoNew",
                    new List<object> 
                {
                    keyNoNew, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("KeyVersionNew",
                    new List<object> 
                {
                    keyVersionNew, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("SWKeyOld",
                    new List<object> 
                {
                    sWKeyOld, 
                    typeof(byte[])
                });

                inputData.ArgumentMap.Add("SWKeyNew",
                    new List<object>
                {
                    sWKeyNew,

                    typeof(byte[])
                });

                inputData.ArgumentMap.Add("DivInput",
                    new List<object>
                {
                    divInput,
                    typeof(byte[])
                });

                inputData.ArgumentMap.Add("KeyTypeNew",
                    new List<object>
                {
                    KeyTypeNew,
                    typeof(string)
                });

                inputData.ArgumentMap.Add("KeyTypeOld",
                    new List<object>
                {
                    KeyTypeOld,

                    typeof(string)
                });

                // The result is discarded. Any outcome reporting is left to the provider.
                m_provider.ExecuteDESFireCommand("EV2ChangeKey", inputData);
            }));
        }

        //Cmd_DESChangeKeyEV2Command
        private void ExecuteChangeKeyEV2Command(object arg)
        {
            // Runs the same steps as ExecuteChangeKeyCommand, adds a KeySetNo argument, and sends
            // the map as EV2ChangeKeyEV2. Changes to the shared logic must be made in both methods
            // to keep them alike.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                ActionService.DesData inputData = new ActionService.DesData();

                ushort divOption = 0xffff;
                byte cardKeyNo = HexStringConverter.StringToByte(SelectedChangeKey);
                // Read from the backing field, the same value SelectedChangeKeySet returns, in the
                // range 00 to 0F from ChangeKeySetList.
                byte keySetNo = HexStringConverter.StringToByte(m_SelectedChangeKeySet);

                byte keyNoOld = 0x00;
                byte keyVersionOld = 0x00;
                byte keyNoNew = 0x00;
                byte keyVersionNew = 0x00;
                byte[] sWKeyOld = null;
                byte[] sWKeyNew = null;
                byte[] divInput = null;
                string KeyTypeOld = "DES";
                string KeyTypeNew = "DES";

                // Same crypto-bit rule for key 00 in master-key mode as in
                // ExecuteChangeKeyCommand: 0x00, 0x40 or 0x80.
                if (IsMasterKeyChangeKey == true && cardKeyNo == 0x00)
                {
                    if (MasterKeyChangeDES == true)
                        cardKeyNo &= 0x3F;
                    else if (MasterKeyChange3K3DES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x40;
                    }
                    else if (MasterKeyChangeAES == true)
                    {
                        cardKeyNo &= 0x3F;
                        cardKeyNo |= 0x80;
                    }
                    else
                    {
                        cardKeyNo &= 0xFF;
                        cardKeyNo &= 0xFF;
                    }
                }

                // As in the other change-key method, this OR can turn 0x40 into 0xC0 and leaves
                // 0x80 unchanged.
                cardKeyNo |= (IsSecApIdChkdForKeySetForChgKey ?? false)? (byte)0x80 : (byte)0x00;
                               

                keyNoOld = SelectedKeyOld.KeyNr;
                sWKeyOld = SelectedKeyOld.SelectedKey.Clone() as byte[];
                KeyTypeOld = SelectedKeyOld.KeyType;
                keyVersionOld =  SelectedKeyOld.SelectedKeyVersion;

                keyNoNew = SelectedKeyNew.KeyNr;
                sWKeyNew = SelectedKeyNew.SelectedKey.Clone() as byte[];
                KeyTypeNew = SelectedKeyNew.KeyType;
                keyVersionNew =  SelectedKeyNew.SelectedKeyVersion;

                // Diversification bits and div input are built exactly as in
                // ExecuteChangeKeyCommand, for example 0x002A for new key, one round and MFP.
                if (DiversifyAuthenticationChangeKey ?? false)
                {
                    divInput = null;

                    divOption = 0x0000;
                    if ((NewKeyDiversification ?? false))
                        divOption |= 0x0002;  //Bit1: 1 Binary- New Key Diversified; 0 Binary - New Key not Diversified
                    if ((DiversificationMethodMFP ?? false))
                        divOption |= 0x0020; //bit 5: 1 Binary- MIFARE DESFire Plus diversification; 0 Binary - MIFARE DESFire diversification
                    if ((NewKeyDiversificationOneRound ?? false))
                        divOption |= 0x0008; //Bit 3: 1 Binary- New Key diversification with 1 Encryption round; 0 Binary - New Key diversification
                    //with 2 Encryption rounds
                    if ((OldKeyDiversified ?? false))
                        divOption |= 0x0004; //Bit 2: 1 Binary- Old Key Diversified; 0 Binary - Old Key not Diversified
                    if ((OldKeyDiversifiedOneRound ?? false))
                        divOption |= 0x0010; //Bit 4: 1 Binary- Old Key diversification with 1 Encryption round; 0 Binary - Old Key diversification
                    //with 2 Encryption rounds

                    divInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey);
                }
                else
                {
                    divOption = 0xffff;
                    divInput = null;
                }

                inputData.ArgumentMap.Add("DivOption",
                    new List<object> 
                    { 
                        divOption,
                        typeof(ushort)
                    });

                inputData.ArgumentMap.Add("CardKeyNo",
                    new List<object> 
                    { 
                        cardKeyNo,
                        typeof(System.Byte)
                    });

                // Only this variant sends the key set number.
                inputData.ArgumentMap.Add("KeySetNo",
                    new List<object> 
                    { 
                        keySetNo,
                        typeof(System.Byte)
                    });


                // Both keys come from the software key store (SelectedKeyOld, SelectedKeyNew).
                inputData.ArgumentMap.Add("UseSWKeyStoreOld",
                    new List<object> 
                {
                    true, 
                    typeof(System.Boolean)
                });

                inputData.ArgumentMap.Add("UseSWKeyStoreNew",
                    new List<object> 
                {
                    true, 
                    typeof(System.Boolean)
                });

                inputData.ArgumentMap.Add("KeyNoOld",
                    new List<object> 
                {
                    keyNoOld, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("KeyVersionOld",
                    new List<object> 
                {
                    keyVersionOld, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("KeyNoNew",
                    new List<object> 
                {
                    keyNoNew, 
                    typeof(System.Byte)
                });

                inputData.ArgumentMap.Add("KeyVersionNew",
                    new List<object> 
                {
                    keyVersionNew, 
                    typeof(System.Byte)
                });


                inputData.ArgumentMap.Add("SWKeyOld",
                    new List<object> 
                {
                    sWKeyOld, 
                    typeof(byte[])
                });

                inputData.ArgumentMap.Add("SWKeyNew",
                    new List<object> 
                {
                    sWKeyNew, 
                    typeof(byte[])
                });

                inputData.ArgumentMap.Add("DivInput",
                    new List<object>
                {
                    divInput,
                    typeof(byte[])
                });

                inputData.ArgumentMap.Add("KeyTypeNew",
                    new List<object>
                {
                    KeyTypeNew,
                    typeof(string)
                });

                inputData.ArgumentMap.Add("KeyTypeOld",
                    new List<object>
                {
                    KeyTypeOld,

                    typeof(string)
                });

                // As with EV2ChangeKey, the provider's reply is not inspected here.
                m_provider.ExecuteDESFireCommand("EV2ChangeKeyEV2", inputData);
            }));
        }


        #endregion

        #region Methods

        /// <summary>
        /// Called by the observer when the presenter's key store changes. It replaces the clone
        /// with a fresh one and then raises KeyStoreChanged with that new clone.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var viewModelPre = m_container.Resolve<ModuleDESFirePresenterModel>();
            // Assigning through the property leaves m_observer as it is, so no second handler is
            // registered.
            KeyStoreModel = viewModelPre.KeyStoreSwModel.Clone()
                as KeyStoreSwModelContainer;
            // The null check skips raising when no handler is attached.
            if (m_KeyStoreChanged != null)
            {
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Runs on the UI thread when ActivateIdleEvent fires. With a known card UID it rebuilds
        /// the div input list as UID, all zeros and all 0xFF, and selects the UID; with no UID the
        /// previous list stays.
        /// </summary>
        private void OnUIDChange(object obj)
        {
            if (CommObjectsISO.Instance.GlobalDesUid != null)
            {

                DivInputListChangeKey = new ObservableCollection<String>() { HexStringConverter.ByteArrayToString2(CommObjectsISO.Instance.GlobalDesUid),
                                                    "00000000000000000000000000000000",
                                                    "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"};
                SelectedDivInputChangeKey = DivInputListChangeKey.First();
            }
        }
     
        /// <summary>
        /// Empty body: the panel's work runs only through the bound commands.
        /// </summary>
        public override void Execute()
        {        
        }

        #endregion

        #region Assistance Methods
        
        /// <summary>
        /// Shared by all five commands, which are enabled only when the provider reports that an
        /// EV2 command can run.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        #endregion

        #region Serialize/Deserialize

        /// <summary>
        /// Writes 25 values in a fixed order that Deserialize reads back one for one. Adding,
        /// removing or reordering a value breaks loading of existing streams unless both methods
        /// change together.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {

                formatter.Serialize(stream, DesEV2_SelectedKeySettingsByteValue);
                formatter.Serialize(stream, Config_Changeable);
                formatter.Serialize(stream, CreateDel_without_MKey);
                formatter.Serialize(stream, DirAccess_without_MKey);
                formatter.Serialize(stream, MKey_Changeable);                

                // Null selections are replaced by the last entry of the matching list, so null is
                // never written for the access option, the change key or the div input.
                formatter.Serialize(stream, this.SelectedKeyAccessOption == null ? StaticViewModel.Instance.AccessOptions.Last() : this.SelectedKeyAccessOption);
                formatter.Serialize(stream, this.SelectedChangeKey == null ? this.ChangeKeyList.Last() : this.SelectedChangeKey);
                // The keys are written through the getters, so the selection as resolved by
                // KeyStoreHelpers.GetSelectedKey is what gets stored.
                formatter.Serialize(stream, this.SelectedKeyNew);
                formatter.Serialize(stream, this.SelectedKeyOld);
                formatter.Serialize(stream, this.MasterKeyChangeDES);
                formatter.Serialize(stream, this.MasterKeyChange3K3DES);
                formatter.Serialize(stream, this.MasterKeyChangeAES);
                formatter.Serialize(stream, this.IsMasterKeyChangeKey);
                formatter.Serialize(stream, this.DiversifyAuthenticationChangeKey);
                formatter.Serialize(stream, this.NewKeyDiversification);
                formatter.Serialize(stream, this.OldKeyDiversified);
                formatter.Serialize(stream, this.NewKeyDiversificationOneRound);
                formatter.Serialize(stream, this.OldKeyDiversifiedOneRound);
                formatter.Serialize(stream, this.DiversificationMethodMFP);
                formatter.Serialize(stream, this.DivInputListChangeKey);
                formatter.Serialize(stream, this.SelectedDivInputChangeKey == null ? this.DivInputListChangeKey.Last() : this.SelectedDivInputChangeKey);
                formatter.Serialize(stream, this.IsSecApIdChkdForKeySet);
                formatter.Serialize(stream, this.IsKeySetRtrvlChkd);
                formatter.Serialize(stream, this.SelectedChangeKeySet);
                formatter.Serialize(stream, this.IsSecApIdChkdForKeySetForChgKey);
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Reads the values in the order Serialize wrote them, assigning through the setters so
        /// each one raises its notification.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // A value saved as null stays null, so ExecuteChangeKeySettingsCommand shows its
                // message until a value is entered.
                DesEV2_SelectedKeySettingsByteValue = (String)formatter.Deserialize(stream);
                Config_Changeable = (bool?)formatter.Deserialize(stream);
                CreateDel_without_MKey = (bool?)formatter.Deserialize(stream);
                DirAccess_without_MKey = (bool?)formatter.Deserialize(stream);
                MKey_Changeable = (bool?)formatter.Deserialize(stream);
                SelectedKeyAccessOption = (string)formatter.Deserialize(stream);
                SelectedChangeKey = (string)formatter.Deserialize(stream);
                // The two keys go only to the deserialized fields and raise no notification here.
                // The next read of SelectedKeyNew or SelectedKeyOld passes them to
                // KeyStoreHelpers.GetSelectedKey.
                m_DeserializedSelectedKeyNew = (IKeyStoreSWModel)formatter.Deserialize(stream);
                m_DeserializedSelectedKeyOld = (IKeyStoreSWModel)formatter.Deserialize(stream);
                MasterKeyChangeDES = (bool?)formatter.Deserialize(stream);
                MasterKeyChange3K3DES = (bool?)formatter.Deserialize(stream);
                MasterKeyChangeAES = (bool?)formatter.Deserialize(stream);
                IsMasterKeyChangeKey = (bool?)formatter.Deserialize(stream);
                DiversifyAuthenticationChangeKey = (bool?)formatter.Deserialize(stream);
                NewKeyDiversification = (bool?)formatter.Deserialize(stream);
                OldKeyDiversified = (bool?)formatter.Deserialize(stream);
                NewKeyDiversificationOneRound = (bool?)formatter.Deserialize(stream);
                OldKeyDiversifiedOneRound = (bool?)formatter.Deserialize(stream);
                DiversificationMethodMFP = (bool?)formatter.Deserialize(stream);
                // Replaces the div input list, including any UID entry added by OnUIDChange, with
                // the saved one.
                DivInputListChangeKey = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInputChangeKey = (string)formatter.Deserialize(stream);
                IsSecApIdChkdForKeySet = (bool?)formatter.Deserialize(stream);
                // Goes through the setter, which rebuilds the security rows with "???" values and
                // resets the selected row to 00.
                IsKeySetRtrvlChkd = (bool?)formatter.Deserialize(stream);
                SelectedChangeKeySet = (string)formatter.Deserialize(stream);
                IsSecApIdChkdForKeySetForChgKey = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                throw;
            }
        }

        #endregion
    }
}
