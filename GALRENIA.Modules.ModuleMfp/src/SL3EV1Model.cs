/*
 * View-model state and command handlers for a card-block console. It keeps option lists,
 * selections and flags that a view binds to. Each command turns the current selections into an
 * MfpData argument map and sends it by name to the IProvider resolved as "Mfp Provider"; every
 * handler queues its work with Dispatcher.BeginInvoke. Several handlers write results back into
 * the shared MifareData rows, TMCvalue, TMVvalue and CommObjectsISO.Instance. Key material comes
 * from a clone of the presenter model's software key store, refreshed through a property observer,
 * and Serialize and Deserialize persist the selections as one fixed-order stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Resources;
using MessageBox = System.Windows.MessageBox;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Most setters store the value and then pass the property's own name to the inherited Notify.
    /// The KeyStoreModel setter and the get-only KeyNumbers and KeyVersionContainer do not notify.
    /// </summary>
    public class SL3EV1Model : BaseModel, ISL3EV1Model
    {
    #region  Private members

        /// <summary>
        /// The provider is resolved once by name in the constructor, and every command goes through
        /// it. Its CanExecuteMfpPCSCCommand decides whether every command except the
        /// access-condition editor is enabled.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Block addresses are kept as four-digit upper-case hex strings and converted to ushort
        /// only when a command is built. The constructor fills the list with 98 entries.
        /// </summary>
        private List<string> m_MifareBlockList;
        private string m_SelectedMifareBlock;
        /// <summary>
        /// Upgrade-info choices, converted to a single byte by the PDC authentication command.
        /// </summary>
        private List<string> m_AuthPDC_UpgradeInfo;
        private string m_SelectedAuthPDC_UpgradeInfo;
        /// <summary>
        /// Maps the two-digit hex label shown in a list to the byte that is sent. The selected
        /// pair's Value is used as KeyNo only while the software key store is off.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Same label-to-byte mapping as m_KeyNumbers, covering all 256 byte values. The
        /// authentication commands read it as KeyVersion unless the software key store supplies
        /// one.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private List<string> m_AESKeysList;
        private string m_SelectedAESKeyNr;
        /// <summary>
        /// A clone of the presenter model's key store, created lazily by KeyStoreModel and replaced
        /// by KeyStoreItemChanged. This model therefore holds its own container object, separate
        /// from the one being observed.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey;
        private ObservableCollection<string> m_PCDCaps1List;
        private string m_SelectedPCDCap1;
        private ObservableCollection<string> m_PCDCaps2List;
        private string m_SelectedPCDCap2;
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;
        /// <summary>
        /// One row per block 0000 through 00FF. Read and write commands take rows from the current
        /// selection and update their Data in place.
        /// </summary>
        private ObservableCollection<MifareData> m_MifareData;
        /// <summary>
        /// Holds the grid's multi-selection as an untyped IList. Command handlers cast each entry
        /// to MifareData.
        /// </summary>
        private IList m_SelectedMifareData;
        /// <summary>
        /// 0 selects the software key store and any other value the hardware one, as shown in
        /// KeyStore_TypeSelection. The default of 0 agrees with m_SWKeyStore starting true.
        /// </summary>
        private int m_currentKeyType;
        private ObservableCollection<MifareData> m_MifareSpecialData;
        /// <summary>
        /// HWKeyStore and SWKeyStore are set as an opposite pair by KeyStore_TypeSelection. Only
        /// SWKeyStore is tested by the commands, and only its exact true value counts.
        /// </summary>
        private bool? m_HWKeyStore = false;
        private bool? m_SWKeyStore = true;
        private IList m_SelectedMifareSpecialData;
        private bool? m_PCDCaps = false;
        private bool? m_DiversifyAuthentication = false;
        private ObservableCollection<string> m_ValueList;
        private string m_SelectedValue;
        private bool? m_MAConCommand = false;
        private bool? m_MAConResponse = false;
        private bool? m_Encryption = false;
        /// <summary>
        /// These two flags start true, unlike the general MAC and encryption flags. They are read
        /// only by the special-write command, so the two write paths can use different protection
        /// settings.
        /// </summary>
        private bool?  m_MAConResponse_WriteSpecial=true;
        private bool? m_Encryption_WriteSpecial=true;
        /// <summary>
        /// Layer4Authentication is set true on a RATS/PPS event and cleared on idle, RF reset or
        /// field-off events. The clearing happens only under the module-name condition in
        /// ReSetLayer3Authentication.
        /// </summary>
        private bool? m_Layer4Authentication = false;
        private RelayCommand m_Cmd_MfpEv1AuthPDCCommand;
        private RelayCommand m_Cmd_MFPCommitReaderIdCommand;
        private RelayCommand m_FirstAuthCommand;
        private RelayCommand m_Cmd_MfpFollowingAuthenticate;
        private RelayCommand m_Cmd_ResetAuthCommand;
        private RelayCommand m_Cmd_MfpReadCommand;
        private RelayCommand m_Cmd_MfpWriteCommand;
        private RelayCommand m_Cmd_MfpIncrementCommand;
        private RelayCommand m_Cmd_MfpDecrementCommand;
        private RelayCommand m_Cmd_MfpIncTransfer;
        private RelayCommand m_Cmd_MfpDecTransfer;
        private RelayCommand m_Cmd_MfpRestoreCommand;
        private RelayCommand m_Cmd_MfpTransferCommand;
        private RelayCommand m_Cmd_MfpWriteSpecialCommand;
        private RelayCommand m_Cmd_MfEditAC;
        private RelayCommand m_Cmd_ActTMIColCommand;
        private RelayCommand m_Cmd_DeActTMIColCommand;
        /// <summary>
        /// The TMI buffer is a hex string converted to bytes by both TMI collection commands.
        /// m_TMCvalue and m_TMVvalue hold the hex text of the last TMC and TMV values returned by a
        /// successful write or transfer.
        /// </summary>
        private string m_TMIBufferVal = "";
        private string m_TMCvalue = "";
        private string m_TMVvalue = "";
        private string m_SelectedTransactionMACReaderID = "";
        /// <summary>
        /// Holds the key read from a saved profile. It is handed to KeyStoreHelpers.GetSelectedKey
        /// on every SelectedKey read, instead of being assigned to SelectedKey directly.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        private ObservableCollection<string> m_TransactionMACReaderID;
        /// <summary>
        /// The observer is created once, on the first KeyStoreModel read. It watches the
        /// presenter's own key store container, not the clone kept here.
        /// </summary>
        private PropertyObserver<GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer> m_observer;
        /// <summary>
        /// The backing delegate for KeyStoreChanged. Subscriptions are changed only under
        /// m_eventLock, and it is raised from a local snapshot in KeyStoreItemChanged.
        /// </summary>
        private event EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private readonly object m_eventLock = new object();

        #endregion

        #region IKeyStoreModel Implementation
        /// <summary>
        /// Explicit accessors make every add and remove take m_eventLock. As a result, concurrent
        /// subscribers cannot lose each other's changes to the combined delegate.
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
        #endregion IKeyStoreModel Implementation
        /// <summary>
        /// The constructor fills every option list and selects its first entry, so all Selected*
        /// values start non-null. It also builds the 256-row grid and subscribes to the four
        /// aggregator events that drive Layer4Authentication.
        /// </summary>
        public SL3EV1Model(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Security Level 3 ", container)
        {
            m_container = container;
            // Resolve looks up a named registration in the Unity container, so construction fails
            // if no IProvider is registered under this exact name.
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");
            m_eventAggregator = eventAggregator;

            m_MifareBlockList = new List<String>();

            // i runs from 0 to 0x4F, so this adds 80 addresses from 4000 to 404F. For example, i =
            // 0x1F adds 0x401F, which is formatted as "401F".
            for (int i = 0; i <= 0x4f; i++)
            {
                m_MifareBlockList.Add((String.Format("{0:X4}", (UInt16)(i + 0x4000))));
            }
            // Eighteen fixed addresses follow the generated range, giving 98 entries in all. The
            // values are listed in the order shown.
            m_MifareBlockList.Add(("9000"));
            m_MifareBlockList.Add(("9001"));
            m_MifareBlockList.Add(("9003"));
            m_MifareBlockList.Add(("9004"));
            m_MifareBlockList.Add(("9006"));
            m_MifareBlockList.Add(("9007"));
            m_MifareBlockList.Add(("C000"));
            m_MifareBlockList.Add(("C001"));
            m_MifareBlockList.Add(("C010"));
            m_MifareBlockList.Add(("C011"));
            m_MifareBlockList.Add(("C020"));
            m_MifareBlockList.Add(("C021"));
            m_MifareBlockList.Add(("C030"));
            m_MifareBlockList.Add(("C031"));
            m_MifareBlockList.Add(("8000"));
            m_MifareBlockList.Add(("8001"));
            m_MifareBlockList.Add(("8002"));
            m_MifareBlockList.Add(("8003"));
 
            // First() picks "4000", the first generated address.
            m_SelectedMifareBlock = m_MifareBlockList.First();

            m_AuthPDC_UpgradeInfo = new List<String>();
            // Five fixed choices. ExecuteAuthPDCCommand converts the selected string to one byte,
            // so "04" is sent as 0x04.
            m_AuthPDC_UpgradeInfo.Add("00");
            m_AuthPDC_UpgradeInfo.Add("01");
            m_AuthPDC_UpgradeInfo.Add("02");
            m_AuthPDC_UpgradeInfo.Add("04");
            m_AuthPDC_UpgradeInfo.Add("08");
            m_SelectedAuthPDC_UpgradeInfo = m_AuthPDC_UpgradeInfo.First();

            m_KeyNumbers = new Dictionary<String, Byte>();
            // The keys are "00" through "7F", 128 entries in total. Dictionary.Add would throw on
            // a repeated key, but each i formats to a distinct label.
            for (int i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add((String.Format("{0:X2}", (Byte)i)), (Byte)i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersionContainer = new Dictionary<String, Byte>();
            // The keys are "00" through "FF", 256 entries in total. First() therefore selects
            // version 0x00.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersionContainer.Add((String.Format("{0:X2}", (Byte)i)), (Byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();

            m_AESKeysList = new List<String>();
            // The AES key-number list holds the same 256 labels as plain strings. It is persisted
            // together with its selection.
            for (int i = 0; i <= 255; i++)
            {
                m_AESKeysList.Add((String.Format("{0:X2}", (byte)i)));
            }
            m_SelectedAESKeyNr = m_AESKeysList.First();

            // Each PCD caps entry is 12 hex characters, which is 6 bytes after conversion. Only
            // SelectedPCDCap1 is read when the PCDCaps flag is set.
            m_PCDCaps1List = new ObservableCollection<String>{"000000000000", "FFFFFFFFFFFF"};
            m_SelectedPCDCap1 = m_PCDCaps1List.First(); 

            // This copies the entries into a new collection, so later edits to one list do not
            // change the other.
            m_PCDCaps2List = new ObservableCollection<string>(m_PCDCaps1List);
            m_SelectedPCDCap2 = m_PCDCaps2List.First(); 

            // Each diversification input is 32 hex characters, which is 16 bytes. It is sent only
            // when DiversifyAuthentication is true.
            m_DivInputList = new ObservableCollection<string>{"00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"};
            m_SelectedDivInput = m_DivInputList.First();

            m_MifareData = new ObservableCollection<MifareData>();
            // The grid gets 256 rows, 0000 through 00FF, each with 32 zero characters of data.
            // Below 128, every fourth row is a Trailer: i = 3, 7, …, 127, which is 32 rows. From
            // 128 up, every sixteenth row is a Trailer: i = 143, 159, …, 255, which is 8 rows. The
            // same rule appears in CanExecuteEditACCommand.
            for (int i = 0; i <= 0xff; i++)
            {
                string blockNo = String.Format("{0:X4}", i);
                string DataType = String.Format("Data");
                string TrailerType = String.Format("Trailer");
                if (i < 128)
                {
                    if (((i + 1) % 4) == 0)
                    {
                        m_MifareData.Add(new MifareData(blockNo, "00000000000000000000000000000000", "???", blockNo, TrailerType)); 
                    }
                    else
                    {
                        m_MifareData.Add(new MifareData(blockNo, "00000000000000000000000000000000", "???", blockNo, DataType));
                    }
                }
                else
                {
                    if (((i - 128 + 1) % 16) == 0)
                    {
                        m_MifareData.Add(new MifareData(blockNo, "00000000000000000000000000000000", "???", blockNo, TrailerType));
                    }
                    else
                    {
                        m_MifareData.Add(new MifareData(blockNo, "00000000000000000000000000000000", "???", blockNo, DataType));
                    }

                }
            }
            // The selection starts as a one-row list holding row 0000, so the first read or write
            // before any grid selection targets that block.
            m_SelectedMifareData = new List<MifareData>() {m_MifareData.First()};

            // The special-write grid starts with one default-constructed row, which is also the
            // initial selection.
            m_MifareSpecialData = new ObservableCollection<MifareData>(){new MifareData()};
            m_SelectedMifareSpecialData = new List<MifareData>() { m_MifareSpecialData.First() };

            // The value list has a single entry, "1". Increment, decrement and their transfer
            // forms all parse SelectedValue as their amount.
            m_ValueList = new ObservableCollection<String>{"1"};
            m_SelectedValue = m_ValueList.First();

            // Two 32-character reader-ID choices. The commit command converts the selected one to
            // bytes.
            m_TransactionMACReaderID = new ObservableCollection<string>();
            m_TransactionMACReaderID.Add("00000000000000000000000000000000");
            m_TransactionMACReaderID.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();

            // All four subscriptions deliver on the UI thread. Passing true for
            // keepSubscriberReferenceAlive makes the aggregator hold a strong reference, so this
            // model stays alive for as long as the events exist.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(ReSetLayer3Authentication, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ReSetLayer3Authentication, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ReSetLayer3Authentication, ThreadOption.UIThread, true);
            // A RATS/PPS event unconditionally marks Layer4Authentication true. The three events
            // above may clear it again.
            m_eventAggregator.GetEvent<RATSPPSEvent>().Subscribe(SetLayer4Authentication, ThreadOption.UIThread, true);

        }


        public bool? Layer4Authentication
        {
            get { return m_Layer4Authentication; }
            set
            {
                m_Layer4Authentication = value;
                Notify("Layer4Authentication");
            }
        }
        public List<String> MifareBlockList
        {
            get { return m_MifareBlockList; }
            set
            {
                m_MifareBlockList = value;
                Notify("MifareBlockList");
            }
        }
        public string SelectedMifareBlock
        {
            get { return m_SelectedMifareBlock; }
            set
            {
                m_SelectedMifareBlock = value;
                Notify("SelectedMifareBlock");
            }
        }
        public List<String> AuthPDC_UpgradeInfo
        {
            get { return m_AuthPDC_UpgradeInfo; }
            set
            {
                m_AuthPDC_UpgradeInfo = value;
                Notify("AuthPDC_UpgradeInfo");
            }
        }
        public string SelectedAuthPDC_UpgradeInfo
        {
            get { return m_SelectedAuthPDC_UpgradeInfo; }
            set
            {
                m_SelectedAuthPDC_UpgradeInfo = value;
                Notify("SelectedAuthPDC_UpgradeInfo");
            }
        }

        #region keynumberversion 
            /// <summary>
            /// Get-only, because the 128 entries are fixed at construction. Only the selected pair
            /// is persisted.
            /// </summary>
            public Dictionary<String, Byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }
         public KeyValuePair<String, Byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set 
            { 
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }
        public Dictionary<String, Byte> KeyVersionContainer
        {
            get { return m_KeyVersionContainer; }
        }
        public KeyValuePair<String, Byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }
        #endregion

        #region AESKEY
            public List<String> AESKeysList
        {
            get { return m_AESKeysList; }
            set
            {
                m_AESKeysList = value;
                Notify("AESKeysList");
            }
        }
        public string SelectedAESKeyNr
        {
            get { return m_SelectedAESKeyNr; }
            set
            {
                m_SelectedAESKeyNr = value;
                Notify("SelectedAESKeyNr");
            }
        }
        #endregion

        #region Keystore
        /// <summary>
        /// The presenter model is resolved from the container on every read. Only the first read
        /// clones its key store, so later reads return the same clone until KeyStoreItemChanged
        /// replaces it.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                var moduleMfpModel = m_container.Resolve<ModuleMfpPresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = moduleMfpModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                // The observer is registered once, against the presenter's original container.
                // When that container's KeyStoreChanged property changes, KeyStoreItemChanged
                // rebuilds the clone here.
                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer>(moduleMfpModel.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            // Assigning directly does not notify the view, and it does not register the observer
            // if that has not happened yet.
            set { m_KeyStoreModel = value; }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // The current selection, the key restored from a profile and the key store clone
                // are all passed to the helper. Its result replaces m_SelectedKey, so reading the
                // property can change its own backing field.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey,m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }
        #endregion

        #region Command Input Param's
        public string TMIBufferVal
        {
            get { return m_TMIBufferVal; }
            set
            {
                m_TMIBufferVal = value;
                Notify("TMIBufferVal");
            }
        }

        public string TMCvalue
        {
            get { return m_TMCvalue; }
            set
            {
                m_TMCvalue = value;
                Notify("TMCvalue");
            }
        }
        public string TMVvalue
        {
            get { return m_TMVvalue; }
            set
            {
                m_TMVvalue = value;
                Notify("TMVvalue");
            }
        }
        #region PCDCaps1List
        public ObservableCollection<string> PCDCaps1List
        {
            get { return m_PCDCaps1List; }
            set
            {
                m_PCDCaps1List = value;
                Notify("PCDCaps1List");
            }
        }
        public string SelectedPCDCap1
        {
            get { return m_SelectedPCDCap1; }
            set
            {
                m_SelectedPCDCap1 = value;
                Notify("SelectedPCDCap1");
            }
        }
        #endregion

        #region PCDCaps2List
        public ObservableCollection<string> PCDCaps2List
        {
            get { return m_PCDCaps2List; }
            set
            {
                m_PCDCaps2List = value;
                Notify("PCDCaps2List");
            }
        }
        public string SelectedPCDCap2
        {
            get { return m_SelectedPCDCap2; }
            set
            {
                m_SelectedPCDCap2 = value;
                Notify("SelectedPCDCap2");
            }
        }
        #endregion

        #region DivInputList
        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }
        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }
        #endregion
        #region Data-grid
        public ObservableCollection<MifareData> MifareData
        {
            get { return m_MifareData; }
            set
            {
                m_MifareData = value;
                Notify("MifareData");
            }
        }
        public IList SelectedMifareData
        {
            get { return m_SelectedMifareData; }
            set
            {
                m_SelectedMifareData = value;
                Notify("SelectedMifareData");
            }
        }
        #endregion Data-grid

        #region Value Update Check box list
        public ObservableCollection<string> ValueList
        {
            get { return m_ValueList; }
            set
            {
                m_ValueList = value;
                Notify("ValueList");
            }
        }
        public string SelectedValue
        {
            get { return m_SelectedValue; }
            set
            {
                m_SelectedValue = value;
                Notify("SelectedValue");
            }
        }
        #endregion Value Update Check box list

        #region Keystore Radio button select
        /// <summary>
        /// When ProfileModel.SamReaderFlag is 1, the getter forces the type to 1, the hardware
        /// store. Every read then re-applies KeyStore_TypeSelection, which sets HWKeyStore and
        /// SWKeyStore and raises their notifications.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                // A user choice clears SamReaderFlag, so later reads stop forcing the hardware
                // type. The value is then applied through KeyStore_TypeSelection.
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

       public bool? HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }
        public bool? SWKeyStore
        {
            get { return m_SWKeyStore; }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }
        #endregion

        #region radio Button Activate
        public bool? PCDCaps
        {
            get { return m_PCDCaps; }
            set
            {
                m_PCDCaps = value;
                Notify("PCDCaps");
            }
        }
        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }

        public bool? MAConCommand
        {
            get { return m_MAConCommand; }
            set
            {
                m_MAConCommand = value;
                Notify("MAConCommand");
            }
        }

        public bool? MAConResponse
        {
            get { return m_MAConResponse; }
            set
            {
                m_MAConResponse = value;
                Notify("MAConResponse");
            }
        }

        public bool? Encryption
        {
            get { return m_Encryption; }
            set
            {
                m_Encryption = value;
                Notify("Encryption");
            }
        }

        public bool? MAConResponse_WriteSpecial
        {
            get { return m_MAConResponse_WriteSpecial; }
            set
            {
                m_MAConResponse_WriteSpecial = value;
                Notify("MAConResponse_WriteSpecial");
            }
        }

        public bool? Encryption_WriteSpecial
        {
            get { return m_Encryption_WriteSpecial; }
            set
            {
                m_Encryption_WriteSpecial = value;
                Notify("Encryption_WriteSpecial");
            }
        }
        #endregion

        public ObservableCollection<string> TransactionMACReaderID
        {
            get { return m_TransactionMACReaderID; }
            set
            {
                m_TransactionMACReaderID = value;
                Notify("TransactionMACReaderID");
            }
        }
 
        public string SelectedTransactionMACReaderID
        {
            get { return m_SelectedTransactionMACReaderID; }
            set 
            { 
                m_SelectedTransactionMACReaderID = value;
                Notify("SelectedTransactionMACReaderID");
            }
        }
        public ObservableCollection<MifareData> MifareSpecialData
        {
            get { return m_MifareSpecialData; }
            set
            {
                m_MifareSpecialData = value;
                Notify("MifareSpecialData");
            }
        }
        public IList SelectedMifareSpecialData
        {
            get { return m_SelectedMifareSpecialData; }
            set
            {
                m_SelectedMifareSpecialData = value;
                Notify("SelectedMifareSpecialData");
            }
        }
    #endregion Command Input Param's

    #region Commands
        /// <summary>
        /// Every command is created on first access and cached in its field, so the view always
        /// receives the same RelayCommand instance. All of them except Cmd_MfEditAC share
        /// CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_MfpEv1FirstAuthCommand
        {
            get
            {
                return m_FirstAuthCommand ?? (m_FirstAuthCommand =
                    new RelayCommand(ExecuteFirstAuthCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1FollowingAuthenticate
        {
            get
            {
                return m_Cmd_MfpFollowingAuthenticate ?? (m_Cmd_MfpFollowingAuthenticate =
                    new RelayCommand(ExecuteCmd_MfpFollowingAuthenticate, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1AuthPDC
        {
            get
            {
                return m_Cmd_MfpEv1AuthPDCCommand ?? (m_Cmd_MfpEv1AuthPDCCommand =
                    new RelayCommand(ExecuteAuthPDCCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_ResetAuthCommand
        {
            get
            {
                return m_Cmd_ResetAuthCommand ?? (m_Cmd_ResetAuthCommand =
                    new RelayCommand(ExecuteCmd_ResetAuthCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1SL3ReadCommand
        {
            get
            {
                return m_Cmd_MfpReadCommand ?? (m_Cmd_MfpReadCommand =
                    new RelayCommand(ExecuteCmd_MfpReadCommand, CanExecuteCommand));
                    
            }
        }

         public ICommand Cmd_MFPCommitReaderIdCommand
        {
            get
            {
                return m_Cmd_MFPCommitReaderIdCommand ?? (m_Cmd_MFPCommitReaderIdCommand =
                    new RelayCommand(ExecuteCommitReaderIdCommand, CanExecuteCommand));
                    
            }
        }
        
        public ICommand Cmd_MfpEv1SL3WriteCommand
        {
            get
            {
                return m_Cmd_MfpWriteCommand ?? (m_Cmd_MfpWriteCommand =
                    new RelayCommand(ExecuteCmd_MfpWriteCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfpEv1SL3IncrementCommand
        {
            get
            {
                return m_Cmd_MfpIncrementCommand ?? (m_Cmd_MfpIncrementCommand =
                    new RelayCommand(ExecuteCmd_MfpIncrementCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1SL3DecrementCommand
        {
            get
            {
                return m_Cmd_MfpDecrementCommand ?? (m_Cmd_MfpDecrementCommand =
                    new RelayCommand(ExecuteCmd_MfpDecrementCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1SL3IncTransfer
        {
            get
            {
                return m_Cmd_MfpIncTransfer ?? (m_Cmd_MfpIncTransfer =
                    new RelayCommand(ExecuteCmd_MfpIncTransferCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1SL3DecTransfer
        {
            get
            {
                return m_Cmd_MfpDecTransfer ?? (m_Cmd_MfpDecTransfer =
                    new RelayCommand(ExecuteCmd_MfpDecTransferCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1SL3RestoreCommand
        {
            get
            {
                return m_Cmd_MfpRestoreCommand ?? (m_Cmd_MfpRestoreCommand =
                    new RelayCommand(ExecuteCmd_MfpRestoreCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_MfpEv1SL3TransferCommand
        {
            get
            {
                return m_Cmd_MfpTransferCommand ?? (m_Cmd_MfpTransferCommand =
                    new RelayCommand(ExecuteCmd_MfpTransferCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// This command is enabled by the selected grid row rather than by the provider. Exactly
        /// one Trailer row must be selected; see CanExecuteEditACCommand.
        /// </summary>
        public ICommand Cmd_MfEditAC
        {
            get
            {
                return m_Cmd_MfEditAC ?? (m_Cmd_MfEditAC =
                    new RelayCommand(ExecuteCmd_MfEditACCommand, CanExecuteEditACCommand));
            }
        }                                                                
        public ICommand Cmd_MfpEv1SL3WriteSpecialCommand
        {
            get
            {
                return m_Cmd_MfpWriteSpecialCommand ?? (m_Cmd_MfpWriteSpecialCommand =
                    new RelayCommand(ExecuteCmd_MfpWriteSpecialCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_ActTMIColCommand
        {
            get
            {
                return m_Cmd_ActTMIColCommand ?? (m_Cmd_ActTMIColCommand =
                    new RelayCommand(ExecuteActTMIColCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DeActTMIColCommand
        {
            get
            {
                return m_Cmd_DeActTMIColCommand ?? (m_Cmd_DeActTMIColCommand =
                    new RelayCommand(ExecuteDeActTMIColCommand, CanExecuteCommand));
            }
        }
    #endregion Commands
    #region Main Execute Command

        public override void Execute()
        {

        }
    #endregion

    #region ProfiledataPersistency
        /// <summary>
        /// Writes 30 values in a fixed order that Deserialize reads back position by position.
        /// Adding, removing or reordering any entry here requires the same change in Deserialize,
        /// or every later value is read into the wrong property. The block list, upgrade-info
        /// selection, grid selections, key type and Layer4Authentication are not written.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedMifareBlock);
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);

                formatter.Serialize(stream, AESKeysList);
                formatter.Serialize(stream, SelectedAESKeyNr);

                formatter.Serialize(stream, PCDCaps1List);
                formatter.Serialize(stream, SelectedPCDCap1);

                formatter.Serialize(stream, PCDCaps2List);
                formatter.Serialize(stream, SelectedPCDCap2);

                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);

                formatter.Serialize(stream, MifareData);

                formatter.Serialize(stream, ValueList);
                // A null selection is replaced by the last list entry so the stream always carries
                // a string. With an empty ValueList, Last() throws InvalidOperationException.
                formatter.Serialize(stream, (SelectedValue == null)? ValueList.Last(): SelectedValue);

                formatter.Serialize(stream, HWKeyStore);
                formatter.Serialize(stream, SWKeyStore);

                formatter.Serialize(stream, PCDCaps);
                formatter.Serialize(stream, DiversifyAuthentication);

                formatter.Serialize(stream, MAConCommand);
                formatter.Serialize(stream, MAConResponse);
                formatter.Serialize(stream, Encryption);

                formatter.Serialize(stream, MAConResponse_WriteSpecial);
                formatter.Serialize(stream, Encryption_WriteSpecial);

                formatter.Serialize(stream, MifareSpecialData);

                // Reading SelectedKey here runs KeyStoreHelpers.GetSelectedKey, so the key written
                // is whatever that helper resolves at this moment.
                formatter.Serialize(stream, SelectedKey);

                formatter.Serialize(stream, TMIBufferVal);
                formatter.Serialize(stream, TMCvalue);
                formatter.Serialize(stream, TMVvalue);

                formatter.Serialize(stream, TransactionMACReaderID);
                formatter.Serialize(stream, SelectedTransactionMACReaderID);

            }
            catch (Exception)
            {
                // Rethrows unchanged, so the caller receives the original exception with its stack
                // trace.
                throw;
            }
        }

        /// <summary>
        /// Reads the same 30 values in the order Serialize wrote them. Each cast throws
        /// InvalidCastException if the stream's order or types differ, and going through the
        /// property setters makes the view refresh for every restored value.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedMifareBlock = (string)formatter.Deserialize(stream);
                // KeyValuePair is a value type, so the saved label and byte are restored as a
                // pair. Nothing checks the pair against the KeyNumbers dictionary.
                SelectedKeyNumber = (KeyValuePair<String, Byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<String, Byte>)formatter.Deserialize(stream);

                AESKeysList = (List<String>)formatter.Deserialize(stream);
                SelectedAESKeyNr = (string)formatter.Deserialize(stream);

                PCDCaps1List = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedPCDCap1 = (string)formatter.Deserialize(stream);

                PCDCaps2List = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedPCDCap2 = (string)formatter.Deserialize(stream);

                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);

                // The grid collection is replaced as a whole by the saved rows, including their
                // Data and block text.
                MifareData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);

                ValueList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedValue = (string)formatter.Deserialize(stream);

                HWKeyStore = (bool?)formatter.Deserialize(stream);
                SWKeyStore = (bool?)formatter.Deserialize(stream);

                PCDCaps = (bool?)formatter.Deserialize(stream);
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);

                MAConCommand = (bool?)formatter.Deserialize(stream);
                MAConResponse = (bool?)formatter.Deserialize(stream);
                Encryption = (bool?)formatter.Deserialize(stream);

                MAConResponse_WriteSpecial = (bool?)formatter.Deserialize(stream);
                Encryption_WriteSpecial = (bool?)formatter.Deserialize(stream);

                MifareSpecialData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
#region Keystore simplyfiction
                // The key is stored aside rather than assigned to SelectedKey. The next
                // SelectedKey read passes it to KeyStoreHelpers.GetSelectedKey along with the
                // current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);

#endregion Keystore simplyfiction
                TMIBufferVal = (string)formatter.Deserialize(stream);
                TMCvalue = (string)formatter.Deserialize(stream);
                TMVvalue = (string)formatter.Deserialize(stream);

                TransactionMACReaderID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedTransactionMACReaderID = (string)formatter.Deserialize(stream);

            }
            catch (Exception)
            {
                throw;
            }
        }

    #endregion Persistency

        #region private helper function 

        /// <summary>
        /// Gives the provider the only say over whether these commands are enabled; the argument is
        /// ignored.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        /// <summary>
        /// True only for a single selected row whose block is a Trailer, using the same rule as the
        /// constructor's grid. For example, 0x07 gives (7 + 1) % 4 = 0, so it returns true. 0x8F
        /// gives (143 − 128 + 1) % 16 = 0, so it returns true. 0x83 gives 4 % 16 = 4, so it returns
        /// false. An empty Block text returns false before any conversion.
        /// </summary>
        private bool CanExecuteEditACCommand(object arg)
        {

           if (SelectedMifareData.Count == 1)
            {
                var MifareDatalist = SelectedMifareData.OfType<MifareData>().ToList();
                  if (string.IsNullOrEmpty(MifareDatalist[0].Block))
                {
                    return false;
                }
                byte blocknumber = HexStringConverter.StringToByte(MifareDatalist[0].Block, MaskType.Mask_All_Digits);
                if (blocknumber < 128)
                {
                    if (((blocknumber + 1) % 4) == 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (((blocknumber - 128 + 1) % 16) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the access-condition dialog for the first selected row. It passes characters 12 to
        /// 17 of its Data, and on OK it splices the edited bytes back into the matching grid row.
        /// </summary>
        private void ExecuteCmd_MfEditACCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {

                    string Block  = SelectedMifareData.OfType<MifareData>().First().Block;
                    
                   string Data = SelectedMifareData.OfType<MifareData>().First().Data;
                    // This takes 6 hex characters, bytes 6 to 8 of a 16-byte block, starting at
                    // character 12. Together with Substring(18, 14) below, it requires Data to be
                    // at least 32 characters long, or ArgumentOutOfRangeException is thrown.
                    Data = Data.Substring(12, 6);

                    // The row to update is found by exact Block text in the full grid, not taken
                    // from the selection. First() throws if no row matches.
                    var results = from card in MifareData where card.Block.Equals(Block) select card;
                    MifareData _modifiedMifaredata = results.First() as MifareData;
                    AccessConditions MfAccess = new AccessConditions(Data);
                    MfAccess.Owner = Application.Current.MainWindow;
                    // The dialog is closed whatever ShowDialog returns. Whether to apply the
                    // result is decided afterwards from AccessConditions' static fields.
                    if (MfAccess.ShowDialog() == false)
                        MfAccess.Close();
                    else
                        MfAccess.Close();

                    if (AccessConditions.okbuttonclicked == true)
                    {
                        string accesstring = AccessConditions.AccessString;
                        // The round trip through bytes re-emits the dialog's string in the
                        // converter's own format. The first two characters are then dropped, so an
                        // 8-character result leaves the 6 that replace characters 12 to 17.
                        byte[] tempc = HexStringConverter.StringToByteArray(accesstring, MaskType.Mask_All_Digits);
                        accesstring = HexStringConverter.ByteArrayToString(tempc, MaskType.Mask_All_Digits);
                        accesstring = accesstring.Substring(2, accesstring.Length - 2);
                        string originalData = SelectedMifareData.OfType<MifareData>().First().Data;
                        // The row is rebuilt as the original characters 0–11, then the edited
                        // characters, then the original characters 18–31. With 6 edited
                        // characters, that is 12 + 6 + 14 = 32, so the row keeps its length.
                        accesstring = accesstring.Insert(0, originalData.Substring(0, 12));
                        accesstring = accesstring.Insert(accesstring.Length, originalData.Substring(18, 14));
                        _modifiedMifaredata.Data = accesstring;
                    }
                }));
        }
        /// <summary>
        /// Runs when the observed presenter key store signals a change. It replaces the local clone
        /// through the non-notifying setter, then tells KeyStoreChanged subscribers about the new
        /// clone.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var moduleMfpModel = m_container.Resolve<ModuleMfpPresenterModel>();
            KeyStoreModel = moduleMfpModel.KeyStoreSwModel.Clone() as GALRENIA.Modules.KeyStore.KeyStoreSwModelContainer;

            // The delegate is copied to a local first, so a concurrent unsubscribe cannot null it
            // between the check and the call.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }
        /// <summary>
        /// Sends "FirstAuthenticateSL3 EV1" built from the block selection, key number and version,
        /// and the optional PCD caps and diversification input. All eight argument keys are always
        /// present, with null for unused byte arrays.
        /// </summary>
        private void ExecuteFirstAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    MfpData data = new MfpData();

                    // The selected block string is converted to a ushort. For example, "4000"
                    // becomes BlockNo 0x4000.
                    ushort blocknumber = HexStringConverter.StringToUShort(SelectedMifareBlock,
                                                                           MaskType.Mask_All_Digits);
                    byte keyno = SelectedKeyNumber.Value;
                    byte keyversion = SelectedKeyVersion.Value;
                    byte[] pcdCaps = null;
                    byte[] divInput = null;
                    byte[] swkey = null;
                    string keyType = "MIFARE";
                    // With the software store on, the key number, a copy of the key bytes, the key
                    // type and the version all come from SelectedKey. Otherwise the list
                    // selections are used with type "MIFARE" and no key bytes.
                    if (SWKeyStore == true)
                    {
                        keyno = SelectedKey.KeyNr;
                        swkey = SelectedKey.SelectedKey.Clone() as byte[];
                        keyType = SelectedKey.KeyType;
                        keyversion = SelectedKey.SelectedKeyVersion;
                    }
                    // Only an exact true on PCDCaps attaches PCD caps, and the bytes always come
                    // from SelectedPCDCap1. For example, "FFFFFFFFFFFF" becomes 6 bytes.
                    if (PCDCaps == true)
                    {
                        pcdCaps = HexStringConverter.StringToByteArray(SelectedPCDCap1, MaskType.Mask_All_Digits);
                    }
                    if (DiversifyAuthentication == true)
                    {
                        // Only an exact true on DiversifyAuthentication attaches the 16-byte
                        // input. Otherwise DivInput is sent as null.
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput,
                                                                        MaskType.Mask_All_Digits);
                    }
                    data.ArgumentMap.Add("UseSWKeyStore", new List<Object>() {SWKeyStore, typeof (Boolean)} );
                    data.ArgumentMap.Add("BlockNo", new List<Object>() {blocknumber, typeof (UInt16)});
                    data.ArgumentMap.Add("KeyNo", new List<Object>() {keyno, typeof (Byte)});
                    data.ArgumentMap.Add("KeyVersion", new List<Object>() { keyversion, typeof(Byte) });
                    data.ArgumentMap.Add("SWKey", new List<Object>() {swkey, typeof(Byte[]) });
                    data.ArgumentMap.Add("PcdCapsIn", new List<Object>() {pcdCaps, typeof (Byte[])});
                    data.ArgumentMap.Add("DivInput", new List<Object>() {divInput, typeof (Byte[])});
                    data.ArgumentMap.Add("KeyType", new List<Object>() { keyType, typeof(String) });
                    m_provider.ExecuteMfpCommand("FirstAuthenticateSL3 EV1", data);
                }));
        }

        /// <summary>
        /// Sends "AuthenticatePDC MFPEV1" with the same key selection as the other authentications.
        /// It adds an UpgradeInfo byte and sends no PCD caps.
        /// </summary>
        private void ExecuteAuthPDCCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    MfpData data = new MfpData();

                    ushort blocknumber = HexStringConverter.StringToUShort(SelectedMifareBlock,
                                                                           MaskType.Mask_All_Digits);
                    byte keyno = SelectedKeyNumber.Value;
                    byte keyversion = SelectedKeyVersion.Value;
                    byte[] swkey = null;
                    string keyType = "MIFARE";
                    // The selected upgrade string is converted to one byte. For example, "08" is
                    // sent as 0x08.
                    byte upgradeinfo = HexStringConverter.StringToByte(SelectedAuthPDC_UpgradeInfo,
                                                                       MaskType.Mask_All_Digits);

                    if (SWKeyStore == true)
                    {
                        keyno = SelectedKey.KeyNr;
                        swkey = SelectedKey.SelectedKey.Clone() as byte[];
                        keyType = SelectedKey.KeyType;
                        keyversion = SelectedKey.SelectedKeyVersion;
                    }
                    byte[] divInput = null;

                    if (DiversifyAuthentication == true)
                    {
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Mask_All_Digits);
                    }

                    data.ArgumentMap.Add("UseSWKeyStore", new List<Object>() {SWKeyStore, typeof (Boolean)});
                    data.ArgumentMap.Add("BlockNo", new List<Object>() {blocknumber, typeof (UInt16)});
                    data.ArgumentMap.Add("KeyNo", new List<Object>() {keyno, typeof (Byte)});
                    data.ArgumentMap.Add("KeyVersion", new List<Object>() { keyversion, typeof(Byte) });
                    data.ArgumentMap.Add("KeyType", new List<Object>() { keyType, typeof(String) });
                    data.ArgumentMap.Add("DivInput", new List<Object>() {divInput, typeof (Byte[])});
                    data.ArgumentMap.Add("UpgradeInfo", new List<Object>() {upgradeinfo, typeof (Byte)});
                    // Unlike the other two authentications, SWKey is added only when a software
                    // key was taken. With the hardware store the map has no SWKey entry at all.
                    if (swkey != null)
                    {
                        data.ArgumentMap.Add("SWKey", new List<Object>() { swkey, typeof(Byte[]) });
                    }
                    m_provider.ExecuteMfpCommand("AuthenticatePDC MFPEV1", data);
                }));
        }

        /// <summary>
        /// Builds the same arguments as ExecuteFirstAuthCommand, including PCD caps and
        /// diversification, but sends them under "FollowingAuthenticateSL3 EV1".
        /// </summary>
        private void ExecuteCmd_MfpFollowingAuthenticate(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    MfpData data = new MfpData();

                    ushort blocknumber = HexStringConverter.StringToUShort(SelectedMifareBlock,
                                                                           MaskType.Mask_All_Digits);
                    byte keyno = SelectedKeyNumber.Value;
                    byte keyversion = SelectedKeyVersion.Value;
                    byte[] pcdCaps = null;
                    byte[] divInput = null;
                    // SelectedKey is read only when the software key store is chosen, so the
                    // hardware key store needs no selected key.
                    byte[] swkey = null;
                    string keyType = "MIFARE";
                    if (SWKeyStore == true)
                    {
                        keyno = SelectedKey.KeyNr;
                        swkey = SelectedKey.SelectedKey.Clone() as byte[];
                        keyType = SelectedKey.KeyType;
                        keyversion = SelectedKey.SelectedKeyVersion;
                    }

                    if (PCDCaps == true)
                    {
                        pcdCaps = HexStringConverter.StringToByteArray(SelectedPCDCap1, MaskType.Mask_All_Digits);
                    }

                    if (DiversifyAuthentication == true)
                    {
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.Mask_All_Digits);
                    }
                    
                    data.ArgumentMap.Add("UseSWKeyStore", new List<Object>() {SWKeyStore, typeof (Boolean)});
                    data.ArgumentMap.Add("BlockNo", new List<Object>() {blocknumber, typeof (UInt16)});
                    data.ArgumentMap.Add("KeyNo", new List<Object>() {keyno, typeof (Byte)});
                    data.ArgumentMap.Add("KeyVersion", new List<Object>() { keyversion, typeof(Byte) });
                    data.ArgumentMap.Add("SWKey", new List<Object>() { swkey, typeof(Byte[]) });
                    data.ArgumentMap.Add("PcdCapsIn", new List<Object>() {pcdCaps, typeof (Byte[])});
                    data.ArgumentMap.Add("DivInput", new List<Object>() {divInput, typeof (Byte[])});
                    data.ArgumentMap.Add("KeyType", new List<Object>() { keyType, typeof(String) });
                    m_provider.ExecuteMfpCommand("FollowingAuthenticateSL3 EV1", data);
                }));
        }

        /// <summary>
        /// Sends "ReseteAuthenticate MFPEV1" with an empty argument map.
        /// </summary>
        private void ExecuteCmd_ResetAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
           {
               MfpData data = new MfpData();
               m_provider.ExecuteMfpCommand("ReseteAuthenticate MFPEV1", data);
           }));
        }

 
        /// <summary>
        /// Sends the selected reader ID as bytes under the key "TMRI". On status 0 it stores the
        /// returned EncTMRI, as hex text, in CommObjectsISO.Instance.encTMRI.
        /// </summary>
        private void ExecuteCommitReaderIdCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                MfpData data = new MfpData();
                data.ArgumentMap.Add("TMRI", new List<object>() { HexStringConverter.StringToByteArray(SelectedTransactionMACReaderID, MaskType.Mask_All_Digits), typeof(byte[]) });
                MfpData result = m_provider.ExecuteMfpCommand("MfpEV1CommitReaderId", data);
                if (result.Status == 0)
                {
                    // Indexing ArgumentMap throws KeyNotFoundException if a successful reply has
                    // no "EncTMRI" key. A null value is skipped.
                    if (result.ArgumentMap["EncTMRI"][0] != null)
                    {
                        byte[] temp = (((result.ArgumentMap["EncTMRI"][0] as byte[])).Clone() as byte[]);
                        CommObjectsISO.Instance.encTMRI = HexStringConverter.ByteArrayToString2(temp, MaskType.Mask_All_Digits);
                    }
                }
            }));
            // Publishing happens right after the work is queued, on the calling thread.
            // Subscribers can therefore run before the queued command has executed and updated
            // encTMRI.
            m_eventAggregator.GetEvent<Commitreader>().Publish(new object());
        }
        /// <summary>
        /// Reads the listed blocks with one "Read EV1" when they form an unbroken ascending run,
        /// otherwise one block at a time. The Encrypted, Maced and MacOnCmd bytes are 1 only when
        /// their flag is exactly true. The list must hold at least one row.
        /// </summary>
        private void MFPBlockRead(object arg, ref List<MifareData> newList)
        {
            MfpData data = new MfpData();

            byte encrypted = (Encryption == true) ? (byte)1 : (byte)0;
            byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
            byte macOnCmd = (MAConCommand == true) ? (byte)1 : (byte)0;

            ushort blockNo = HexStringConverter.StringToUShort(newList[0].Block, MaskType.Mask_All_Digits);
            // The span must equal the count. For 0004, 0005, 0006 the span is 6 − 4 + 1 = 3, so
            // one read is sent with BlockNo 4 and NumOfBlocks 3. For 0004, 0006 the span is 3
            // against a count of 2, and for the descending 0006, 0005, 0004 it is −1, so both fall
            // back to block-by-block reads.
            if (HexStringConverter.StringToUShort(newList[newList.Count - 1].Block, MaskType.Mask_All_Digits) - blockNo + 1 != newList.Count)
            {
                readBlockByBlock(arg, ref newList);
                return;
            }
            // Convert.ToByte throws OverflowException if more than 255 rows reach this point.
            byte numberOfBlocks = Convert.ToByte(newList.Count);

            data.ArgumentMap.Add("Encrypted", new List<Object>() { encrypted, typeof(byte) });
            data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
            data.ArgumentMap.Add("MacOnCmd", new List<Object>() { macOnCmd, typeof(byte) });
            data.ArgumentMap.Add("BlockNo", new List<Object>() { blockNo, typeof(UInt16) });
            data.ArgumentMap.Add("NumOfBlocks", new List<Object>() { numberOfBlocks, typeof(byte) });

            MfpData returnvalue = m_provider.ExecuteMfpCommand("Read EV1", data);


            if (returnvalue.Status == 0)
            {
                int i = 0;
                // The reply's Data is sliced 16 bytes per row in list order. In the 0004–0006
                // example, bytes 0–15 go to 0004, bytes 16–31 to 0005 and bytes 32–47 to 0006. The
                // rows are the grid's own objects, so the view shows the new Data.
                foreach (var item in newList)
                {
                    byte[] value = (((returnvalue.ArgumentMap["Data"][0] as byte[])).Clone() as byte[]);
                    byte[] dataarray = new byte[16];
                    Array.Copy(value, (i) * 16, dataarray, 0, 16);

                    item.Data = HexStringConverter.ByteArrayToString2(dataarray, MaskType.Mask_All_Digits);
                    i++;
                }

            }
        }

        /// <summary>
        /// Sends one single-block "Read EV1" per row. A failed status for one block leaves that row
        /// unchanged and moves on to the next.
        /// </summary>
        private void readBlockByBlock(object arg, ref List<MifareData> newList)
        {
            foreach (var item in newList)
            {
                MfpData data = new MfpData();

                byte encrypted = (Encryption == true) ? (byte)1 : (byte)0;
                byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                byte macOnCmd = (MAConCommand == true) ? (byte)1 : (byte)0;

                ushort blockNo = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);
                byte numberOfBlocks = 1;

                data.ArgumentMap.Add("Encrypted", new List<Object>() { encrypted, typeof(byte) });
                data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                data.ArgumentMap.Add("MacOnCmd", new List<Object>() { macOnCmd, typeof(byte) });
                data.ArgumentMap.Add("BlockNo", new List<Object>() { blockNo, typeof(UInt16) });
                data.ArgumentMap.Add("NumOfBlocks", new List<Object>() { numberOfBlocks, typeof(byte) });

                MfpData returnvalue = m_provider.ExecuteMfpCommand("Read EV1", data);

                if (returnvalue.Status == 0)
                {
                    byte[] dataarray = (((returnvalue.ArgumentMap["Data"][0] as byte[])).Clone() as byte[]);
                    // The grid row is found by case-insensitive Block text, so "000a" and "000A"
                    // match. A row missing from the grid is skipped.
                    MifareData _modifiedMifarescan = m_MifareData.Where(item_to_update => item_to_update.Block.Equals(item.Block, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                    if (_modifiedMifarescan != null)
                    {
                        _modifiedMifarescan.Data = HexStringConverter.ByteArrayToString2(dataarray, MaskType.Mask_All_Digits);
                    }


                }
            }
        }


        /// <summary>
        /// Copies the selection into a list, then tries three orderings through
        /// MFPDataGridManipulationsEV1. The first check that returns true decides how the list is
        /// rearranged before one MFPBlockRead; if none does, every row is read separately.
        /// </summary>
        private void ExecuteCmd_MfpReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                List<MifareData> newList = new List<MifareData>(SelectedMifareData.Count);
                foreach (var item in SelectedMifareData)
                {
                    newList.Add((MifareData)item);
                }

                // These helpers take the list by ref and may replace it. MFPBlockRead repeats its
                // own span check afterwards, so a list with gaps still ends in block-by-block
                // reads.
                bool result = MFPDataGridManipulationsEV1.CheckForContinuosSelection(ref newList);
                if (result)
                {
                    MFPDataGridManipulationsEV1.removeTrailors(ref newList);
                    MFPBlockRead(arg, ref newList);
                    return;
                }


                // When this check passes, the first row is moved to the end. For example, 0006,
                // 0004, 0005 becomes 0004, 0005, 0006, which passes MFPBlockRead's span check.
                result = MFPDataGridManipulationsEV1.CheckForContinuosSelectionReverse1(ref newList);
                if (result)
                {
                    var reverseList = new List<MifareData>(1);
                    reverseList.Add(newList[0]);
                    newList.RemoveAt(0);
                    newList.Add(reverseList[0]);
                    MFPDataGridManipulationsEV1.removeTrailors(ref newList);
                    MFPBlockRead(arg, ref newList);
                    return;
                }


                // When this check passes, the list is reversed after removeTrailors. For example,
                // 0006, 0005, 0004 becomes ascending and can be read in a single command.
                result = MFPDataGridManipulationsEV1.CheckForContinuosSelectionReverse2(ref newList);
                if (result)
                {

                    MFPDataGridManipulationsEV1.removeTrailors(ref newList);
                    newList.Reverse();
                    MFPBlockRead(arg, ref newList);
                    return;
                }


                readBlockByBlock(arg, ref newList);
            }));

        }


        /// <summary>
        /// Writes an unbroken ascending run as one "Write EV1", with each row's 16 bytes
        /// concatenated in list order. Any other list goes to WriteBlockByBlock. A successful reply
        /// updates TMCvalue, CommObjectsISO.Instance.TMC_val and TMVvalue.
        /// </summary>
        private void MFPBlockWrite(object arg, ref List<MifareData> newList)
        {
            MfpData data = new MfpData();
            int index = 0;
            byte encrypted = (Encryption == true) ? (byte)1 : (byte)0;
            byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
            byte macOnCmd = (MAConCommand == true) ? (byte)1 : (byte)0;
            ushort blocknumber = HexStringConverter.StringToUShort(newList[0].Block, MaskType.Mask_All_Digits);
            // This uses the same span rule as MFPBlockRead. For example, 0010, 0011, 0013 has a
            // span of 4 and a count of 3, so each block is written separately, with trailer
            // prompts.
            if (HexStringConverter.StringToUShort(newList[newList.Count - 1].Block, MaskType.Mask_All_Digits) - blocknumber + 1 != newList.Count)
            {
                WriteBlockByBlock(arg, ref newList);
                return;
            }
            byte numberOfBlocks = Convert.ToByte(newList.Count);
            // The buffer is 16 bytes per row, for example 48 bytes for three rows. As with reads,
            // Convert.ToByte above throws if the count exceeds 255.
            byte[] dataarray = new byte[newList.Count * 16];

            foreach (var item in newList)
            {
                string temp = item.Data;
                byte[] temp1 = HexStringConverter.StringToByteArray(temp, MaskType.Mask_All_Digits);
                // Exactly 16 bytes are taken from each row. A row whose Data converts to fewer
                // bytes makes Array.Copy throw, and extra bytes are dropped.
                Array.Copy(temp1, 0, dataarray, (index) * 16, 16);
                index++;
            }


            data.ArgumentMap.Add("Encrypted", new List<Object>() { encrypted, typeof(byte) });
            data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
            data.ArgumentMap.Add("BlockNumber", new List<Object>() { blocknumber, typeof(UInt16) });
            data.ArgumentMap.Add("NumberOfBlocks", new List<Object>() { numberOfBlocks, typeof(byte) });
            data.ArgumentMap.Add("Data", new List<Object>() { dataarray, typeof(Byte[]) });

            MfpData returnvalue = m_provider.ExecuteMfpCommand("Write EV1", data);
            if (returnvalue.Status == 0)
            {
                // Indexing ArgumentMap throws KeyNotFoundException if a successful reply lacks
                // "TMC" or "TMV". Only the TMC text is also pushed to CommObjectsISO.
                byte[] temp2 = (((returnvalue.ArgumentMap["TMC"][0] as byte[])).Clone() as byte[]);
                TMCvalue = HexStringConverter.ByteArrayToString2(temp2, MaskType.Mask_All_Digits);
                CommObjectsISO.Instance.TMC_val = TMCvalue;
                byte[] temp3 = (((returnvalue.ArgumentMap["TMV"][0] as byte[])).Clone() as byte[]);
                TMVvalue = HexStringConverter.ByteArrayToString2(temp3, MaskType.Mask_All_Digits);
            }
        }

        /// <summary>
        /// Writes each row as its own single-block "Write EV1". For a block matching the trailer
        /// test it first asks for confirmation, and a No skips that block but continues with the
        /// rest.
        /// </summary>
        private void WriteBlockByBlock(object arg, ref List<MifareData> newList)
        {
            foreach (var item in newList)
            {

                MessageBoxResult boxResult = MessageBoxResult.No;

                MfpData data = new MfpData();
                byte encrypted = (Encryption == true) ? (byte)1 : (byte)0;
                byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                byte macOnCmd = (MAConCommand == true) ? (byte)1 : (byte)0;
                ushort blocknumber = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);

                byte numberOfBlocks = 1;
               
                byte[] dataarray = HexStringConverter.StringToByteArray(item.Data, MaskType.Mask_All_Digits);

                // && binds tighter than ||. Below 128, only the first clause can match, since
                // blocknumber − 128 is negative and C#'s % keeps the sign. For example, 0x0003
                // prompts because 3 % 4 = 3, 0x0004 does not because −124 % 16 = −12, 0x008F
                // prompts because 15 % 16 = 15, and 0x0083 does not because 3 % 16 = 3.
                if ((blocknumber <128) && (blocknumber % 4 == 3) || ((blocknumber - 128) % 16 == 15))
                {
                    string messageBoxText = "Do you really want to write to Sector Trailer?";
                    string caption = "Access Condtions Edit Warning";
                    MessageBoxButton button = MessageBoxButton.YesNo;
                    MessageBoxImage icon = MessageBoxImage.Warning;
                    // MessageBox.Show blocks until the user answers, once for each trailer block
                    // in the list.
                    boxResult = MessageBox.Show(messageBoxText, caption, button, icon);
                    if (boxResult == MessageBoxResult.Yes)
                    {
                        data.ArgumentMap.Add("Encrypted", new List<Object>() { encrypted, typeof(byte) });
                        data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                        data.ArgumentMap.Add("BlockNumber", new List<Object>() { blocknumber, typeof(UInt16) });
                        data.ArgumentMap.Add("NumberOfBlocks", new List<Object>() { numberOfBlocks, typeof(byte) });
                        data.ArgumentMap.Add("Data", new List<Object>() { dataarray, typeof(Byte[]) });

                        MfpData returnvalue = m_provider.ExecuteMfpCommand("Write EV1", data);
                        if (returnvalue.Status == 0)
                        {
                            byte[] temp2 = (((returnvalue.ArgumentMap["TMC"][0] as byte[])).Clone() as byte[]);
                            TMCvalue = HexStringConverter.ByteArrayToString2(temp2, MaskType.Mask_All_Digits);
                            CommObjectsISO.Instance.TMC_val = TMCvalue;

                            byte[] temp3 = (((returnvalue.ArgumentMap["TMV"][0] as byte[])).Clone() as byte[]);
                            TMVvalue = HexStringConverter.ByteArrayToString2(temp3, MaskType.Mask_All_Digits);
                        }
                    }
                }
                else
                {
                    data.ArgumentMap.Add("Encrypted", new List<Object>() { encrypted, typeof(byte) });
                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("BlockNumber", new List<Object>() { blocknumber, typeof(UInt16) });
                    data.ArgumentMap.Add("NumberOfBlocks", new List<Object>() { numberOfBlocks, typeof(byte) });
                    data.ArgumentMap.Add("Data", new List<Object>() { dataarray, typeof(Byte[]) });

                    MfpData returnvalue = m_provider.ExecuteMfpCommand("Write EV1", data);
                    if (returnvalue.Status == 0)
                    {
                        byte[] temp2 = (((returnvalue.ArgumentMap["TMC"][0] as byte[])).Clone() as byte[]);
                        TMCvalue = HexStringConverter.ByteArrayToString2(temp2, MaskType.Mask_All_Digits);
                        CommObjectsISO.Instance.TMC_val = TMCvalue;

                        byte[] temp3 = (((returnvalue.ArgumentMap["TMV"][0] as byte[])).Clone() as byte[]);
                        TMVvalue = HexStringConverter.ByteArrayToString2(temp3, MaskType.Mask_All_Digits);
                    }

                }
              
            }
        }


        /// <summary>
        /// Mirrors the read command: the same three ordering checks and list rearrangements, then
        /// one MFPBlockWrite, or WriteBlockByBlock when none applies.
        /// </summary>
        private void ExecuteCmd_MfpWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                List<MifareData> newList = new List<MifareData>(SelectedMifareData.Count);
                foreach (var item in SelectedMifareData)
                {
                    newList.Add((MifareData)item); 
                }

                bool result = MFPDataGridManipulationsEV1.CheckForContinuosSelection(ref newList);
                if (result)
                {
                    MFPDataGridManipulationsEV1.removeTrailors(ref newList);
                    MFPBlockWrite(arg, ref newList);
                    return;
                }
                result = MFPDataGridManipulationsEV1.CheckForContinuosSelectionReverse1(ref newList);
                if (result)
                {
                    var reverseList = new List<MifareData>(1);
                    reverseList.Add(newList[0]);
                    newList.RemoveAt(0);
                    newList.Add(reverseList[0]);
                    MFPDataGridManipulationsEV1.removeTrailors(ref newList);
                    MFPBlockWrite(arg, ref newList);
                    return;
                }
                result = MFPDataGridManipulationsEV1.CheckForContinuosSelectionReverse2(ref newList);
                if (result)
                {
                    MFPDataGridManipulationsEV1.removeTrailors(ref newList);
                    newList.Reverse();
                    MFPBlockWrite(arg, ref newList);
                    return;
                }

                WriteBlockByBlock(arg, ref newList);

            }));
        }
        /// <summary>
        /// Sends one "Increment EV1" per selected row, each with the same amount. The reply is not
        /// read, so TMCvalue and TMVvalue are unchanged.
        /// </summary>
        private void ExecuteCmd_MfpIncrementCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (MifareData item in SelectedMifareData)
                {
                    MfpData data = new MfpData();

                    byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                    ushort BlockNo = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);
                    // The amount is parsed from SelectedValue, the single entry "1" by default.
                    int Increment = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);
                    byte[] increvalue = new byte[4];
                    // The amount is packed least significant byte first. For example, 300 = 0x12C
                    // becomes 2C 01 00 00, and 1 becomes 01 00 00 00.
                    increvalue[0] = (byte)Increment;
                    increvalue[1] = (byte)(Increment >> 8);
                    increvalue[2] = (byte)(Increment >> 16);
                    increvalue[3] = (byte)(Increment >> 24);

                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("BlockNo", new List<Object>() { BlockNo, typeof(UInt16) });
                    data.ArgumentMap.Add("Data", new List<Object>() { increvalue, typeof(Byte[]) });

                    m_provider.ExecuteMfpCommand("Increment EV1", data);
                }
            }));

        }

        /// <summary>
        /// Identical to the increment path, with the same byte order, but sends "Decrement EV1".
        /// </summary>
        private void ExecuteCmd_MfpDecrementCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (MifareData item in SelectedMifareData)
                {
                    MfpData data = new MfpData();

                    byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                    ushort BlockNo = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);
                    int Decrement = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);
                    byte[] decvalue = new byte[4];
                    decvalue[0] = (byte)Decrement;
                    decvalue[1] = (byte)(Decrement >> 8);
                    decvalue[2] = (byte)(Decrement >> 16);
                    decvalue[3] = (byte)(Decrement >> 24);

                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("BlockNo", new List<Object>() { BlockNo, typeof(UInt16) });
                    data.ArgumentMap.Add("Data", new List<Object>() { decvalue, typeof(Byte[]) });

                    m_provider.ExecuteMfpCommand("Decrement EV1", data);
                }
            }));
        }
        /// <summary>
        /// For each selected row, sends "Increment Transfer EV1" from the row's Block to its
        /// DestBlock. Each successful reply overwrites TMCvalue and TMVvalue, so after several rows
        /// only the last reply's values remain.
        /// </summary>
        private void ExecuteCmd_MfpIncTransferCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (MifareData item in SelectedMifareData)
                {
                    MfpData data = new MfpData();

                    byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                    ushort srcBlockNo = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);
                    // The destination comes from the row's DestBlock. The constructor passes the
                    // block number twice, so by default source and destination text match.
                    ushort dstBlockNo = HexStringConverter.StringToUShort(item.DestBlock, MaskType.Mask_All_Digits);
                    int Increment = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);
                    byte[] increvalue = new byte[4];
                    increvalue[0] = (byte)Increment;
                    increvalue[1] = (byte)(Increment >> 8);
                    increvalue[2] = (byte)(Increment >> 16);
                    increvalue[3] = (byte)(Increment >> 24);

                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("SrcBlockNo", new List<Object>() { srcBlockNo, typeof(UInt16) });
                    data.ArgumentMap.Add("DstBlockNo", new List<Object>() { dstBlockNo, typeof(UInt16) });
                    data.ArgumentMap.Add("Data", new List<Object>() { increvalue, typeof(Byte[]) });

                    MfpData returnvalue = m_provider.ExecuteMfpCommand("Increment Transfer EV1", data);
                    if (returnvalue.Status == 0)
                    {
                        byte[] temp = (((returnvalue.ArgumentMap["TMC"][0] as byte[])).Clone() as byte[]);
                        TMCvalue = HexStringConverter.ByteArrayToString2(temp, MaskType.Mask_All_Digits);
                        CommObjectsISO.Instance.TMC_val = TMCvalue;

                        byte[] temp1 = (((returnvalue.ArgumentMap["TMV"][0] as byte[])).Clone() as byte[]);
                        TMVvalue = HexStringConverter.ByteArrayToString2(temp1, MaskType.Mask_All_Digits);
                    }

                }
            }));

        }

        /// <summary>
        /// Same as the increment-transfer path, but sends "Decrement Transfer EV1" with the
        /// decrement amount in the same byte order.
        /// </summary>
        private void ExecuteCmd_MfpDecTransferCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (MifareData item in SelectedMifareData)
                {
                    MfpData data = new MfpData();

                    byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                    ushort srcBlockNo = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);
                    ushort dstBlockNo = HexStringConverter.StringToUShort(item.DestBlock, MaskType.Mask_All_Digits);
                    int Decrement = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);
                    byte[] decrevalue = new byte[4];
                    decrevalue[0] = (byte)Decrement;
                    decrevalue[1] = (byte)(Decrement >> 8);
                    decrevalue[2] = (byte)(Decrement >> 16);
                    decrevalue[3] = (byte)(Decrement >> 24);

                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("SrcBlockNo", new List<Object>() { srcBlockNo, typeof(UInt16) });
                    data.ArgumentMap.Add("DstBlockNo", new List<Object>() { dstBlockNo, typeof(UInt16) });
                    data.ArgumentMap.Add("Data", new List<Object>() { decrevalue, typeof(Byte[]) });

                    MfpData returnvalue = m_provider.ExecuteMfpCommand("Decrement Transfer EV1", data);
                    if (returnvalue.Status == 0)
                    {
                        byte[] temp = (((returnvalue.ArgumentMap["TMC"][0] as byte[])).Clone() as byte[]);
                        TMCvalue = HexStringConverter.ByteArrayToString2(temp, MaskType.Mask_All_Digits);
                        CommObjectsISO.Instance.TMC_val = TMCvalue;

                        byte[] temp1 = (((returnvalue.ArgumentMap["TMV"][0] as byte[])).Clone() as byte[]);
                        TMVvalue = HexStringConverter.ByteArrayToString2(temp1, MaskType.Mask_All_Digits);
                    }
                }
            }));
        }

        /// <summary>
        /// Sends one "Restore EV1" per selected row with only the MAC flag and block number. The
        /// reply is not read.
        /// </summary>
        private void ExecuteCmd_MfpRestoreCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (MifareData item in SelectedMifareData)
                {
                    MfpData data = new MfpData();

                    byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                    ushort blocknumber = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);

                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("BlockNo", new List<Object>() { blocknumber, typeof(UInt16) });

                    m_provider.ExecuteMfpCommand("Restore EV1", data);
                }
            }));
        }
        /// <summary>
        /// Sends one "Transfer EV1" per selected row. Each successful reply updates TMCvalue,
        /// CommObjectsISO.Instance.TMC_val and TMVvalue.
        /// </summary>
        private void ExecuteCmd_MfpTransferCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                foreach (MifareData item in SelectedMifareData)
                {
                    MfpData data = new MfpData();

                    byte maced = (MAConResponse == true) ? (byte)1 : (byte)0;
                    ushort blocknumber = HexStringConverter.StringToUShort(item.Block, MaskType.Mask_All_Digits);

                    data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                    data.ArgumentMap.Add("BlockNo", new List<Object>() { blocknumber, typeof(UInt16) });

                    MfpData returnvalue = m_provider.ExecuteMfpCommand("Transfer EV1", data);
                    if (returnvalue.Status == 0)
                    {
                        byte[] temp = (((returnvalue.ArgumentMap["TMC"][0] as byte[])).Clone() as byte[]);
                        TMCvalue = HexStringConverter.ByteArrayToString2(temp, MaskType.Mask_All_Digits);
                        CommObjectsISO.Instance.TMC_val = TMCvalue;

                        byte[] temp1 = (((returnvalue.ArgumentMap["TMV"][0] as byte[])).Clone() as byte[]);
                        TMVvalue = HexStringConverter.ByteArrayToString2(temp1, MaskType.Mask_All_Digits);
                    }

                }
            }));
        }

        /// <summary>
        /// Writes all selected special rows as one "Write EV1" starting at the first row's block,
        /// with no span check or trailer prompt. The reply is not read.
        /// </summary>
        private void ExecuteCmd_MfpWriteSpecialCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                MfpData data = new MfpData();

                // Encryption and MAC-on-response come from the _WriteSpecial flags, which default
                // to true, not from the general flags used by the grid write.
                byte encrypted = (Encryption_WriteSpecial == true) ? (byte)1 : (byte)0;
                byte maced = (MAConResponse_WriteSpecial == true) ? (byte)1 : (byte)0;
                byte macOnCmd = (MAConCommand == true) ? (byte)1 : (byte)0;
                // The start block is taken from the first selected row. The rows' data follows in
                // selection order, regardless of their own Block values.
                ushort blocknumber = HexStringConverter.StringToUShort(((MifareData)SelectedMifareSpecialData[0]).Block, MaskType.Mask_All_Digits);
                byte numberOfBlocks = Convert.ToByte(SelectedMifareSpecialData.Count);

                // 16 bytes per selected row. Each row's Data must convert to at least 16 bytes, or
                // Array.Copy throws.
                byte[] dataarray = new byte[SelectedMifareSpecialData.Count * 16];
                int index = 0;
                foreach (MifareData item in SelectedMifareSpecialData)
                {
                    string temp = item.Data;
                    byte[] temp1 = HexStringConverter.StringToByteArray(temp, MaskType.Mask_All_Digits);
                    Array.Copy(temp1, 0, dataarray, (index) * 16, 16);
                    index++;
                }

                data.ArgumentMap.Add("Encrypted", new List<Object>() { encrypted, typeof(byte) });
                data.ArgumentMap.Add("Maced", new List<Object>() { maced, typeof(byte) });
                data.ArgumentMap.Add("BlockNumber", new List<Object>() { blocknumber, typeof(UInt16) });
                data.ArgumentMap.Add("NumberOfBlocks", new List<Object>() { numberOfBlocks, typeof(byte) });
                data.ArgumentMap.Add("Data", new List<Object>() { dataarray, typeof(Byte[]) });

                m_provider.ExecuteMfpCommand("Write EV1", data);
            }));
        }
    #endregion Private helper function

        #region Keystore simplyfication
        /// <summary>
        /// 0 selects the software key store and 1 the hardware one. Any other value also falls
        /// through to the hardware store, so only 0 ever turns SWKeyStore on.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
               case 1 :
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                    }
                    break;
                case 0 :
                    {
                        HWKeyStore = false;
                        SWKeyStore = true;
                    }
                    break;
                default:
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                    }
                    break;
            }
        }
        #endregion Keystore simplyfication


        /// <summary>
        /// Sends "ActivateTMICollection MFPEV1" with Option 1 and the TMI buffer converted from hex
        /// text.
        /// </summary>
        private void ExecuteActTMIColCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                MfpData data = new MfpData();

                byte option = 1;

                data.ArgumentMap.Add("Option", new List<Object>() { option, typeof(byte) });
                data.ArgumentMap.Add("TMIBuffer", new List<Object>() { HexStringConverter.StringToByteArray(TMIBufferVal, MaskType.Mask_All_Digits), typeof(byte[]) });

                m_provider.ExecuteMfpCommand("ActivateTMICollection MFPEV1", data);
            }));
        }


        /// <summary>
        /// Same arguments as the activate command, but Option 0 and the "DeActivateTMICollection
        /// MFPEV1" command name.
        /// </summary>
        private void ExecuteDeActTMIColCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                MfpData data = new MfpData();

                byte option = 0;

                data.ArgumentMap.Add("Option", new List<Object>() { option, typeof(byte) });
                data.ArgumentMap.Add("TMIBuffer", new List<Object>() { HexStringConverter.StringToByteArray(TMIBufferVal, MaskType.Mask_All_Digits), typeof(byte[]) });

                m_provider.ExecuteMfpCommand("DeActivateTMICollection MFPEV1", data);
            }));
        }

        /// <summary>
        /// Handles the idle, RF reset and field-off events on the UI thread. Layer4Authentication
        /// is cleared only when NavigatorModule.moduleName contains "PLUS" in any letter case;
        /// otherwise the flag is left as it is.
        /// </summary>
        private void ReSetLayer3Authentication(object obj)
        {
            if (NavigatorModule.moduleName != null && NavigatorModule.moduleName.ToUpper().Contains("PLUS"))
            {    
               Layer4Authentication = false;
            }
        }

        /// <summary>
        /// Handles the RATS/PPS event and always sets the flag, which notifies the view.
        /// </summary>
        private void SetLayer4Authentication(object obj)
        {
            Layer4Authentication = true;
        }


    }
}
