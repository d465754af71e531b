/*
 * Backs a WPF screen for Security Level 3 card operations. It holds the lists, selections and
 * check-box flags the view binds to, turns them into MfpData argument maps, and passes each map by
 * command name to the provider resolved from the Unity container. Every command body is queued on
 * the Dispatcher, so a command's Execute returns before the provider runs. Read and write first
 * try one multi-block command when the selected grid rows form a run of consecutive block numbers,
 * and otherwise send one command per row. The software key store is a clone of the presenter
 * model's container, refreshed through a property observer that also raises KeyStoreChanged.
 * Serialize and Deserialize persist the screen as a fixed sequence of values that must stay in the
 * same order in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using GALRENIA.History;
using GALRENIA.Modules.PageManager;
using GALRENIA.Log;
using System.Threading;

namespace GALRENIA.Modules.ModuleMfp
{
    #region SL3Model

    /// <summary>
    /// View model for the "Security Level 3" page. Most public setters call Notify so bound
    /// controls refresh, and each ICommand property routes to one of the private Execute methods
    /// further down.
    /// </summary>
    public class SL3Model : BaseModel, ISL3Model
    {
        #region Private Fields

        /// <summary>
        /// Raw key store choice: 0 selects the software store and any other value selects the
        /// hardware store, as applied by KeyStore_TypeSelection. The CurrentKeyType getter can
        /// overwrite it with 1.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// Provider resolved under the name "Mfp Provider". Every card command built here is passed
        /// to it, and CanExecuteCommand asks it whether commands may run.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so ModuleMfpPresenterModel can be resolved on demand, both for the key store clone
        /// and when that store changes.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Block numbers offered for authentication, as four hex digits: 4000 to 404F, then 8000
        /// and 9000 to 9004. Filled once in the constructor.
        /// </summary>
        private List<string> m_MifareBlockList;
        private string m_SelectedMifareBlock;

        /// <summary>
        /// Key number choices keyed by two-digit hex text, "00" to "7F", mapping to byte values 0
        /// to 127.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        /// <summary>
        /// Key version choices keyed "00" to "FF", mapping to byte values 0 to 255.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;

        /// <summary>
        /// Plain text list "00" to "FF". Unlike the dictionaries it holds no byte values, and
        /// Serialize and Deserialize write and read it whole.
        /// </summary>
        private List<string> m_AESKeysList;
        private string m_SelectedAESKeyNr;

        /// <summary>
        /// Private clone of the presenter model's software key store. The KeyStoreModel getter
        /// creates it lazily, and KeyStoreItemChanged replaces it.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Software key used by the authenticate commands when SWKeyStore is true. It is recomputed
        /// by KeyStoreHelpers.GetSelectedKey each time SelectedKey is read.
        /// </summary>
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Two fixed choices of 12 hex characters each. PCDCaps2List starts as a separate copy of
        /// this list.
        /// </summary>
        private ObservableCollection<string> m_PCDCaps1List;

        private string m_SelectedPCDCap1;

        private ObservableCollection<string> m_PCDCaps2List;
        private string m_SelectedPCDCap2;

        /// <summary>
        /// Diversification inputs of 32 hex characters. The selected one is converted to bytes only
        /// when DiversifyAuthentication is true.
        /// </summary>
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;

        /// <summary>
        /// Grid rows for blocks 0000 to 00FF. Read results are written into these rows.
        /// </summary>
        private ObservableCollection<MifareData> m_MifareData;
        /// <summary>
        /// Current grid selection as a non-generic IList, so it can hold several rows. Commands
        /// cast its items to MifareData.
        /// </summary>
        private IList m_SelectedMifareData;

        /// <summary>
        /// Rows for the write-special command, starting with one default MifareData. They are sent
        /// in one Write command, starting at the first row's block.
        /// </summary>
        private ObservableCollection<MifareData> m_MifareSpecialData;
        private IList m_SelectedMifareSpecialData;

        /// <summary>
        /// Values for the increment, decrement and transfer commands, parsed as integers at command
        /// time. Starts with "1".
        /// </summary>
        private ObservableCollection<string> m_ValueList;
        private string m_SelectedValue;

        /// <summary>
        /// Radio-button pair for the key store. KeyStore_TypeSelection sets one true and the other
        /// false, and the authenticate commands test only SWKeyStore.
        /// </summary>
        private bool? m_HWKeyStore = true;
        private bool? m_SWKeyStore = false;
        /// <summary>
        /// Nullable check-box states. Commands treat only true as set, so null behaves like false.
        /// </summary>
        private bool? m_PCDCaps = false;
        private bool? m_DiversifyAuthentication = false;

        /// <summary>
        /// Options for the read, write and value commands. Where a command uses them, each becomes
        /// byte 1 when true and 0 otherwise.
        /// </summary>
        private bool? m_MAConCommand = false;
        private bool? m_MAConResponse = false;
        private bool? m_Encryption = false;

        /// <summary>
        /// Separate flags used only by the write-special command; both default to true.
        /// </summary>
        private bool? m_MAConResponse_WriteSpecial = true;
        private bool? m_Encryption_WriteSpecial = true;

        /// <summary>
        /// Bound index stored as the last value of the serialized state. Nothing else in this class
        /// reads it.
        /// </summary>
        private int m_SelectedIndex;

        /// <summary>
        /// Command instances are created on first access to their properties and then cached in
        /// these fields.
        /// </summary>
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

        /// <summary>
        /// Key restored by Deserialize. It is not exposed directly; it is passed to
        /// KeyStoreHelpers.GetSelectedKey so a loaded selection can be resolved against the current
        /// key store.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        /// <summary>
        /// Edit-access-conditions command. Unlike the others, it is enabled by
        /// CanExecuteEditACCommand rather than by the provider.
        /// </summary>
        private RelayCommand m_Cmd_MfEditAC;

        /// <summary>
        /// Observer on the presenter model's live key store, created once. It holds the
        /// subscription that calls KeyStoreItemChanged.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        /// <summary>
        /// The custom accessors take m_eventLock, so subscribing and unsubscribing from different
        /// threads cannot lose an update to the delegate field.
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
        /// <summary>
        /// Backing delegate. KeyStoreItemChanged copies it into a local before invoking it.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        /// <summary>
        /// Lock object private to this instance, used only by the event accessors.
        /// </summary>
        private readonly object m_eventLock = new object();
        #endregion

        /// <summary>
        /// Constructor of the SL3Model class.
        /// </summary>
        public SL3Model(IUnityContainer container)
            : base("Security Level 3", container)
        {

            // The container is stored before the provider is resolved. A resolution failure here
            // aborts construction before any list is built.
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");


            m_MifareBlockList = new List<string>();
            // Adds 80 entries: index 0 gives 0x4000, shown as "4000", and index 79 gives 0x404F,
            // shown as "404F".
            for (var index = 0; index <= 79;index++ )
            {
                m_MifareBlockList.Add(string.Format("{0:X4}", (ushort)(index + 0x4000)));
            }
            // Addresses outside that run are appended one by one after it.
            m_MifareBlockList.Add("8000");

            m_MifareBlockList.Add("9000");
            m_MifareBlockList.Add("9001");
            m_MifareBlockList.Add("9002");
            m_MifareBlockList.Add("9003");
            m_MifareBlockList.Add("9004");

            // Each list starts on its first entry, so bound combo boxes show a value before the
            // user picks one.
            m_SelectedMifareBlock = m_MifareBlockList.First();

            m_KeyNumbers = new Dictionary<string, byte>();
            for (var i2 = 0; i2 <= 127; i2++)
            {
                // X2 keeps two digits, so 10 is keyed "0A" and 127 is keyed "7F".
                m_KeyNumbers.Add(string.Format("{0:X2}", i2), (byte)i2);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersionContainer = new Dictionary<string, byte>();
            for (var j = 0; j <= 255; j++)
            {
                // The loop variable is an int, so it reaches 255 ("FF") and stops without wrapping
                // the byte.
                m_KeyVersionContainer.Add(string.Format("{0:X2}", j), (byte)j);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();

            m_AESKeysList = new List<string>();
            for (var k = 0; k <= 255; k++)
            {
                // Same "00" to "FF" text as the key versions, but without byte values.
                m_AESKeysList.Add(string.Format("{0:X2}", (byte)k));
            }

            m_SelectedAESKeyNr = m_AESKeysList.First();

            // Two presets of 12 hex characters, which the authenticate commands convert to six
            // bytes.
            m_PCDCaps1List = new ObservableCollection<string>()
                             {
                                "000000000000",
                                "FFFFFFFFFFFF"
                             };
            m_SelectedPCDCap1 = m_PCDCaps1List.First();

            // Built from the first list's items, so the two collections start equal but can be
            // changed separately.
            m_PCDCaps2List = new ObservableCollection<string>(m_PCDCaps1List);
            m_SelectedPCDCap2 = m_PCDCaps2List.First();

            // Two presets of 32 hex characters, which become 16 bytes after conversion.
            m_DivInputList = new ObservableCollection<string>()
                             {
                                 "00000000000000000000000000000000",
                                 "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
                             };
            m_SelectedDivInput = m_DivInputList.First();

            m_MifareData = new ObservableCollection<MifareData>();

            // Builds one row per block 0 to 255. Every row gets 32 zero characters of data and
            // "???" as its third argument, and the row's block text is passed twice.
            for (var k = 0; k <= 255; k++)
            {
                var block = string.Format("{0:X4}", k);

                var data = string.Format("Data");
                var trailer = string.Format("Trailer");

                // Below block 128, every fourth block is labelled a trailer: 3, 7, 11 and so on up
                // to 127.
                if (k < 128)
                {
                    if ((k + 1) % 4 == 0)
                    {
                        m_MifareData.Add(new MifareData(block, "00000000000000000000000000000000", "???", block, trailer));
                    }
                    else
                    {
                        m_MifareData.Add(new MifareData(block, "00000000000000000000000000000000", "???", block, data));
                    }
                }
                else
                {
                    // From block 128 on, every sixteenth block is a trailer: k = 143 gives (15 +
                    // 1) % 16 = 0, then 159, and so on up to 255.
                    if ((((k - 128) + 1) % 16) == 0)
                    {
                        m_MifareData.Add(new MifareData(block, "00000000000000000000000000000000", "???", block, trailer));
                    }
                    else
                    {
                        m_MifareData.Add(new MifareData(block, "00000000000000000000000000000000", "???", block, data));
                    }

                }


            }
            // The initial selection is the first row, so commands that read SelectedMifareData see
            // one item before the user clicks the grid.
            m_SelectedMifareData = new List<MifareData>
                                   {
                                       m_MifareData.First()
                                   };

            // One default row, so the write-special grid and its selection are not empty at start.
            m_MifareSpecialData = new ObservableCollection<MifareData>
                                  {
                                      new MifareData()
                                  };
            m_SelectedMifareSpecialData = new List<MifareData>
                                          {
                                              m_MifareSpecialData.First()
                                          };

            // The single default value, decimal 1.
            m_ValueList = new ObservableCollection<string>()
                          {
                              "1"
                          };
            m_SelectedValue = m_ValueList.First();
        }

        #region ISL3Model

        #region Awesome new Properties for data bindings

        #region Mifare Operations

        /// <summary>
        /// Gets and sets the MifareBlockList.
        /// </summary>
        public List<string> MifareBlockList
        {
            get
            {
                return m_MifareBlockList;
            }
            set
            {
                m_MifareBlockList = value;
                // Replacing the list leaves SelectedMifareBlock unchanged, so the selection keeps
                // its old text.
                Notify("MifareBlockList");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedMifareBlock.
        /// </summary>
        public string SelectedMifareBlock
        {
            get
            {
                return m_SelectedMifareBlock;
            }
            set
            {
                m_SelectedMifareBlock = value;
                // Read by both authenticate commands as the block number; the text must parse to a
                // ushort when they run.
                Notify("SelectedMifareBlock");
            }
        }

        #region New Properties for the Authentication

        /// <summary>
        /// Get the KeyNumber Dictionary.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers
        {
            get
            {
                // There is no setter: the 128 entries are fixed after construction, and only the
                // selected pair is serialized.
                return m_KeyNumbers;
            }
        }

        /// <summary>
        /// Gets and sets the SelectedKeyNumber.
        /// </summary>
        public KeyValuePair<string ,byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set 
            {
                // The pair is stored as given. Its Value byte is what the authenticate commands
                // send unless the software store is selected.
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        /// <summary>
        /// Get the container for the accesskey signle enum values.
        /// </summary>
        public Dictionary<string, byte> KeyVersionContainer
        {
            get
            {
                return m_KeyVersionContainer;
            }
        }

        /// <summary>
        /// Get and sets the SelectedKeyVersion.
        /// </summary>
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                // Serialized and restored as the whole pair, key text and byte together.
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        /// <summary>
        /// Gets and sets the AESKeysList.
        /// </summary>
        public List<string> AESKeysList
        {
            get
            {
                return m_AESKeysList;
            }
            set
            {
                m_AESKeysList = value;
                // Notify lets the bound control pick up a list that Deserialize has restored.
                Notify("AESKeysList");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedAESKeyNr.
        /// </summary>
        public string SelectedAESKeyNr
        {
            get
            {
                return m_SelectedAESKeyNr;
            }
            set
            {
                m_SelectedAESKeyNr = value;
                Notify("SelectedAESKeyNr");
            }
        }

        /// <summary>
        /// Gets and sets the KeyStoreModel.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolved on every get, because the presenter model also supplies the live store
                // that the observer watches.
                var mfpModel = m_container.Resolve<ModuleMfpPresenterModel>();
                // The first get stores a clone. Later gets return that same clone until
                // KeyStoreItemChanged or the setter replaces it.
                if (m_KeyStoreModel == null)
                    m_KeyStoreModel = mfpModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

                // Registered once on the live container, not on the clone. A change notification
                // for its KeyStoreChanged property calls KeyStoreItemChanged.
                if (m_observer == null)
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(mfpModel.KeyStoreSwModel).
                    RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);

                return m_KeyStoreModel;
            }
            set
            {
                // Assigns without Notify. KeyStoreItemChanged passes the new store to
                // KeyStoreChanged subscribers instead.
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// Gets and sets the SelectedKey.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Each read rebuilds the choice from the stored value, the key restored by
                // Deserialize and the key store. Reading KeyStoreModel here also sets up the clone
                // and observer on first use.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
                return m_SelectedKey;
            }

            set
            {
                m_SelectedKey = value;
                // The value set here is only the first input to the next get, which may return a
                // different entry.
                Notify("SelectedKey");
            }
        }

        /// <summary>
        /// Gets and sets the PCDCaps1List.
        /// </summary>
        public ObservableCollection<string> PCDCaps1List
        {
            get
            {
                return m_PCDCaps1List;
            }
            set
            {
                m_PCDCaps1List = value;
                Notify("PCDCaps1List");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedPCDCap1.
        /// </summary>
        public string SelectedPCDCap1
        {
            get
            {
                return m_SelectedPCDCap1;
            }
            set
            {
                m_SelectedPCDCap1 = value;
                Notify("SelectedPCDCap1");
            }
        }

        /// <summary>
        /// Gets and sets the PCDCaps2List.
        /// </summary>
        public ObservableCollection<string> PCDCaps2List
        {
            get
            {
                return m_PCDCaps2List;
            }
            set
            {
                m_PCDCaps2List = value;
                Notify("PCDCaps2List");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedPCDCap2.
        /// </summary>
        public string SelectedPCDCap2
        {
            get
            {
                return m_SelectedPCDCap2;
            }
            set
            {
                m_SelectedPCDCap2 = value;
                Notify("SelectedPCDCap2");
            }
        }

        /// <summary>
        /// Gets and sets the DivInputList.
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
        /// Gets and sets the SelectedDivInput.
        /// </summary>
        public string SelectedDivInput
        {
            get
            {
                return m_SelectedDivInput;
            }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        /// <summary>
        /// Gets and sets the MifareData.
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
        /// Gets and sets the SelectedMifareData.
        /// </summary>
        public IList SelectedMifareData
        {
            get
            {
                return m_SelectedMifareData;
            }
            set
            {
                m_SelectedMifareData = value;
                // The view sets this from a multi-select grid. The edit-access-conditions
                // predicate counts its items, and the value commands loop over them.
                Notify("SelectedMifareData");
            }
        }

        /// <summary>
        /// Gets and sets the ValueList.
        /// </summary>
        public ObservableCollection<string> ValueList
        {
            get
            {
                return m_ValueList;
            }
            set
            {
                m_ValueList = value;
                Notify("ValueList");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedValue.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                return m_SelectedValue;
            }
            set
            {
                m_SelectedValue = value;
                // Parsed with StringToInt by the value commands. If it is null, Serialize writes
                // the last ValueList entry in its place.
                Notify("SelectedValue");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedIndex.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return m_SelectedIndex;
            }
            set
            {
                m_SelectedIndex = value;
                Notify("SelectedIndex");
            }
        }

        /// <summary>
        /// Gets and sets the HWKeyStore.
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
                // KeyStore_TypeSelection sets this together with SWKeyStore.
                Notify("HWKeyStore");
            }
        }

        /// <summary>
        /// Gets and sets the SWKeyStore.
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
        /// Gets and sets the PCDCaps.
        /// </summary>
        public bool? PCDCaps
        {
            get
            {
                return m_PCDCaps;
            }
            set
            {
                m_PCDCaps = value;
                // When true, the authenticate commands send SelectedPCDCap1 as PcdCapsIn.
                Notify("PCDCaps");
            }
        }

        /// <summary>
        /// Gets and sets the DiversifyAuthentication.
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
                // When true, the authenticate commands send SelectedDivInput as DivInput.
                Notify("DiversifyAuthentication");
            }
        }

        /// <summary>
        /// Gets and sets the MAConCommand.
        /// </summary>
        public bool? MAConCommand
        {
            get
            {
                return m_MAConCommand;
            }
            set
            {
                m_MAConCommand = value;
                // Converted to the MacOnCmd byte for block reads.
                Notify("MAConCommand");
            }
        }

        /// <summary>
        /// Gets and sets the MAConResponse.
        /// </summary>
        public bool? MAConResponse
        {
            get
            {
                return m_MAConResponse;
            }
            set
            {
                m_MAConResponse = value;
                // Sent as the Maced byte by read, write and every value command.
                Notify("MAConResponse");
            }
        }

        /// <summary>
        /// Gets and sets the Encryption.
        /// </summary>
        public bool? Encryption
        {
            get
            {
                return m_Encryption;
            }
            set
            {
                m_Encryption = value;
                // Sent as the Encrypted byte by block reads and writes.
                Notify("Encryption");
            }
        }

        /// <summary>
        /// Gets and sets the MAConResponse_WriteSpecial.
        /// </summary>
        public bool? MAConResponse_WriteSpecial
        {
            get
            {
                return m_MAConResponse_WriteSpecial;
            }
            set
            {
                m_MAConResponse_WriteSpecial = value;
                Notify("MAConResponse_WriteSpecial");
            }
        }

        /// <summary>
        /// Gets and sets the Encryption_WriteSPecial.
        /// </summary>
        public bool? Encryption_WriteSpecial
        {
            get
            {
                return m_Encryption_WriteSpecial;
            }
            set
            {
                m_Encryption_WriteSpecial = value;
                Notify("Encryption_WriteSpecial");
            }
        }

        #region Mifare Special Operations

        /// <summary>
        /// Gets and sets the MifareSpecialData.
        /// </summary>
        public ObservableCollection<MifareData> MifareSpecialData
        {
            get
            {
                return m_MifareSpecialData;
            }
            set
            {
                m_MifareSpecialData = value;
                // Its selected rows supply both the start block and the data for the write-special
                // command.
                Notify("MifareSpecialData");
            }
        }

        /// <summary>
        /// Gets and sets the SelectedMifareSpecialData.
        /// </summary>
        public IList SelectedMifareSpecialData
        {
            get
            {
                return m_SelectedMifareSpecialData;
            }
            set
            {
                m_SelectedMifareSpecialData = value;
                Notify("SelectedMifareSpecialData");
            }
        }

        #endregion

        #endregion

        #region Awesome new Commands

        /// <summary>
        /// Gets the FirstAuthCommand.
        /// </summary>
        public ICommand Cmd_MfpFirstAuthCommand
        {
            get
            {
                // Created on first access and cached. Every command here except Cmd_MfEditAC uses
                // CanExecuteCommand, so whether it is enabled depends on the provider.
                return m_FirstAuthCommand ??
                       (m_FirstAuthCommand =
                        new RelayCommand(ExecuteFirstAuthCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the FollowingAuthCommand.
        /// </summary>
        public ICommand Cmd_MfpFollowingAuthenticate
        {
            get
            {
                return m_Cmd_MfpFollowingAuthenticate ??
                       (m_Cmd_MfpFollowingAuthenticate =
                        new RelayCommand(ExecuteCmd_MfpFollowingAuthenticate, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ResetAuthCommand.
        /// </summary>
        public ICommand Cmd_ResetAuthCommand
        {
            get
            {
                return m_Cmd_ResetAuthCommand ??
                       (m_Cmd_ResetAuthCommand =
                        new RelayCommand(ExecuteCmd_ResetAuthCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpReadCommand.
        /// </summary>
        public ICommand Cmd_MfpReadCommand
        {
            get
            {
                return m_Cmd_MfpReadCommand ??
                       (m_Cmd_MfpReadCommand =
                        new RelayCommand(ExecuteCmd_MfpReadCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpWriteCommand.
        /// </summary>
        public ICommand Cmd_MfpWriteCommand
        {
            get
            {
                return m_Cmd_MfpWriteCommand ??
                       (m_Cmd_MfpWriteCommand =
                        new RelayCommand(ExecuteCmd_MfpWriteCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpIncrementCommand.
        /// </summary>
        public ICommand Cmd_MfpIncrementCommand
        {
            get
            {
                return m_Cmd_MfpIncrementCommand ??
                       (m_Cmd_MfpIncrementCommand =
                        new RelayCommand(ExecuteCmd_MfpIncrementCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpDecrementCommand.
        /// </summary>
        public ICommand Cmd_MfpDecrementCommand
        {
            get
            {
                return m_Cmd_MfpDecrementCommand ??
                       (m_Cmd_MfpDecrementCommand =
                        new RelayCommand(ExecuteCmd_MfpDecrementCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpIncTransferCommand.
        /// </summary>
        public ICommand Cmd_MfpIncTransfer
        {
            get
            {
                return m_Cmd_MfpIncTransfer ??
                       (m_Cmd_MfpIncTransfer =
                        new RelayCommand(ExecuteCmd_MfpIncTransferCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpDecTransferCommand.
        /// </summary>
        public ICommand Cmd_MfpDecTransfer
        {
            get
            {
                return m_Cmd_MfpDecTransfer ??
                       (m_Cmd_MfpDecTransfer =
                        new RelayCommand(ExecuteCmd_MfpDecTransferCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpRestoreCommand.
        /// </summary>
        public ICommand Cmd_MfpRestoreCommand
        {
            get
            {
                return m_Cmd_MfpRestoreCommand ??
                       (m_Cmd_MfpRestoreCommand =
                        new RelayCommand(ExecuteCmd_MfpRestoreCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the MfpTransferCommand.
        /// </summary>
        public ICommand Cmd_MfpTransferCommand
        {
            get
            {
                return m_Cmd_MfpTransferCommand ??
                       (m_Cmd_MfpTransferCommand =
                        new RelayCommand(ExecuteCmd_MfpTransferCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the Cmd_MfEditAC.
        /// </summary>
        public ICommand Cmd_MfEditAC
        {
            get
            {
                // Enabled only when a single trailer row is selected, as decided by
                // CanExecuteEditACCommand.
                return m_Cmd_MfEditAC ??
                       (m_Cmd_MfEditAC =
                        new RelayCommand(ExecuteCmd_MfEditACCommand, CanExecuteEditACCommand));
            }
        }


        #region Mifare Special Commands

        /// <summary>
        /// Gets the MfpWriteSpecialCommand.
        /// </summary>
        public ICommand Cmd_MfpWriteSpecialCommand
        {
            get
            {
                // Works on SelectedMifareSpecialData, not on the main grid selection.
                return m_Cmd_MfpWriteSpecialCommand ??
                       (m_Cmd_MfpWriteSpecialCommand =
                        new RelayCommand(ExecuteCmd_MfpWriteSpecialCommand, CanExecuteCommand));
            }
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Gets and sets the CurrentKeyType.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // When the profile's SamReaderFlag is 1, the hardware choice is forced, even if 0
                // was set earlier.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 1;
                }
                // Getting the value also reapplies the HW/SW flags, so a binding that reads this
                // property can change them.
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                // Setting clears SamReaderFlag, so the user's choice holds on later reads: setting
                // 0 makes the getter return 0 and select the software store.
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        public void KeyStore_TypeSelection(int KeyType)
        {
            // 0 means the software store; any other number, including 1 and negative values,
            // selects the hardware store.
            switch (KeyType)
            {
                case 0:
                    {

                        HWKeyStore = false;
                        SWKeyStore = true;
                        break;
                    }
                default:
                    {

                        HWKeyStore = true;
                        SWKeyStore = false;
                        break;
                    }
            }
        }

       
       

        /// <summary>
        /// Executes the test case.
        /// </summary>
        public override void Execute()
        {
            
        }

        /// <summary>
        /// Serializes the test case.
        /// </summary>
        /// <param name="stream">
        /// The stream to serialize to.
        /// </param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Writes the state as a fixed sequence. Deserialize reads the same values in the same
            // order with matching casts, so adding, removing or moving an entry here must be
            // mirrored there, or existing streams will be read into the wrong fields. A null
            // SelectedValue is written as the last ValueList entry, and Last throws if ValueList
            // is empty. The number and version dictionaries are not written, only the selected
            // pairs.
            try
            {
                // MifareBlock 7
                formatter.Serialize(stream, SelectedMifareBlock);

                // KeyNumber 8
                formatter.Serialize(stream, SelectedKeyNumber);

                // KeyVersion 9
                formatter.Serialize(stream, SelectedKeyVersion);

                // AESKeysList 10
                formatter.Serialize(stream, AESKeysList);

                // SelectedAESKeyNr 11
                formatter.Serialize(stream, SelectedAESKeyNr);


                // PCDCaps 19
                formatter.Serialize(stream, PCDCaps1List);

                // SelectedPCDCaps 20
                formatter.Serialize(stream, SelectedPCDCap1);

                // PCDCaps 21
                formatter.Serialize(stream, PCDCaps2List);

                // SelectedPCDCaps 22
                formatter.Serialize(stream, SelectedPCDCap2);

                // DivInput 23
                formatter.Serialize(stream, DivInputList);

                // SelectedDivInput 24
                formatter.Serialize(stream, SelectedDivInput);

                // MifareData 25
                formatter.Serialize(stream, MifareData);

                // ValueList 26
                formatter.Serialize(stream, ValueList);

                // Selected Value 27
                formatter.Serialize(stream, SelectedValue == null ? ValueList.Last() : SelectedValue);

                // HwStore 28
                formatter.Serialize(stream, HWKeyStore);

                // SWStore 29
                formatter.Serialize(stream, SWKeyStore);

                // CheckPCDCaps 30
                formatter.Serialize(stream, PCDCaps);

                // Diversify 31
                formatter.Serialize(stream, DiversifyAuthentication);

                // CheckMacOnCmd 32
                formatter.Serialize(stream, MAConCommand);

                // CheckMaced 33
                formatter.Serialize(stream, MAConResponse);

                // CheckEncrypted 34
                formatter.Serialize(stream, Encryption);

                // CheckMaced_WriteMacSpecial 35
                formatter.Serialize(stream, MAConResponse_WriteSpecial);

                // CheckEncryption_WriteMacSpecial 36
                formatter.Serialize(stream, Encryption_WriteSpecial);

                // MifareSpecialData
                formatter.Serialize(stream, MifareSpecialData);

                // SelectedKey 38
                formatter.Serialize(stream, SelectedKey);

                // SelectedIndex 39
                formatter.Serialize(stream, SelectedIndex);
            }
            catch (Exception)
            {
                // The exception is rethrown with its original stack, so callers see the
                // formatter's failure.
                throw;
            }
        }

        /// <summary>
        /// Deserializes the test case.
        /// If exception is thrown while deserialization error is there.
        /// </summary>
        /// <param name="stream">
        /// The stream to be deserialized.
        /// </param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Reads values in the order Serialize wrote them, and a type mismatch throws
            // InvalidCastException. Each value goes through its public setter and raises Notify,
            // except the selected key, which is kept in m_DeserializedSelectedKey and resolved on
            // the next SelectedKey read. The grid selections are not restored.
            try
            {
                // MifareBlock 7
                SelectedMifareBlock = (string)formatter.Deserialize(stream);

                // KeyNr 8
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                // KeyVersion 9
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                // AESKeysList 10
                AESKeysList = (List<string>)formatter.Deserialize(stream);

                // SelectedAESKeyNr 11
                SelectedAESKeyNr = (string)formatter.Deserialize(stream);


                // PCDCaps 19
                PCDCaps1List = (ObservableCollection<string>)formatter.Deserialize(stream);

                // SelectedPCDCaps 20
                SelectedPCDCap1 = (string)formatter.Deserialize(stream);

                // PCDCaps 21
                PCDCaps2List = (ObservableCollection<string>)formatter.Deserialize(stream);

                // SelectedPCDCaps 22
                SelectedPCDCap2 = (string)formatter.Deserialize(stream);

                // DivInput 23
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);

                // SelectedDivInput 24
                SelectedDivInput = (string)formatter.Deserialize(stream);

                // MifareData 25
                MifareData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);

                // ValueList 26
                ValueList = (ObservableCollection<string>)formatter.Deserialize(stream);

                // Selected Value 27
                SelectedValue = (string)formatter.Deserialize(stream);

                // HwStore 28
                HWKeyStore = (bool?)formatter.Deserialize(stream);

                // SWStore 29
                SWKeyStore = (bool?)formatter.Deserialize(stream);

                // CheckPCDCaps 30
                PCDCaps = (bool?)formatter.Deserialize(stream);

                // Diversify 31
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);

                // CheckMacOnCmd 32
                MAConCommand = (bool?)formatter.Deserialize(stream);

                // CheckMaced 33
                MAConResponse = (bool?)formatter.Deserialize(stream);

                // CheckEncrypted 34
                Encryption = (bool?)formatter.Deserialize(stream);

                // CheckMaced_WriteMacSpecial 35
                MAConResponse_WriteSpecial = (bool?)formatter.Deserialize(stream);

                // CheckEncryption_WriteMacSpecial 36
                Encryption_WriteSpecial = (bool?)formatter.Deserialize(stream);

                // MifareSpecialData
                MifareSpecialData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);

                // SelectedKey 38
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);

                // SelectedIndex 39
                SelectedIndex = (int)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // As in Serialize, failures reach the caller unchanged, and values assigned before
                // the failure stay set.
                throw;
            }
        }

        #endregion

        #endregion

        #region Predicates

        private bool CanExecuteCommand(object arg)
        {
            // Defers to the provider for every command that uses this predicate; the argument is
            // ignored.
            return m_provider.CanExecuteMfpCommand();
        }

        private bool CanExecuteEditACCommand(object arg)
        {

            // Enabled only when exactly one row is selected; no selection or several rows gives
            // false.
            if (SelectedMifareData.Count == 1)
            {

                // OfType keeps only MifareData items before the first one is inspected.
                List<MifareData> list = SelectedMifareData.OfType<MifareData>().ToList();

                if (String.IsNullOrEmpty(list[0].Block))
                    return false;

                // Parsed to a byte, so only blocks up to 255 can be tested. The value is promoted
                // to int in the arithmetic below.
                byte block = list[0].Block.StringToByte(MaskType.GuessFormat | MaskType.Numbers);

                // Same trailer rule as the constructor: below 128, every fourth block, e.g. 7
                // because (7 + 1) % 4 = 0.
                if ((block < 128) && ((block + 1) % 4 == 0))
                {
                    return true;
                }
                // For blocks from 128 on, every sixteenth, e.g. 143 or 255. Below 128 this test
                // matches only values such as 127, 111 or 95, which the first test already
                // accepts, so it adds no low blocks.
                if ((((block - 128 + 1) % 16) == 0))
                {
                    return true;
                }
            }

            return false;
        }

        private void ExecuteCmd_MfEditACCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Uses the first selected row. The predicate enables this command only when
                // exactly one trailer row is selected.
                string block = SelectedMifareData.OfType<MifareData>().First().Block;
                string tmpData = SelectedMifareData.OfType<MifareData>().First().Data;

                // Takes characters 12 to 17 of the row's hex data, i.e. the seventh to ninth bytes
                // of a 32-character block. Substring throws if Data is shorter than 18 characters.
                tmpData = tmpData.Substring(12, 6);

                // Looks the row up again in MifareData by exact block text; First throws
                // InvalidOperationException if no row has that text.
                MifareData mifareData = (from item in MifareData
                                         where item.Block.Equals(block)
                                         select item).First();

                // The dialog opens on those six characters.
                var dlg = new AccessConditions(tmpData);

                // Owned by the main window, so it stays above that window while modal.
                dlg.Owner = Application.Current.MainWindow;

                // ShowDialog blocks this dispatcher callback until the dialog closes. The outcome
                // is then read from AccessConditions' static fields, not from result.
                var result = dlg.ShowDialog();
                if (result == false)
                {
                    dlg.Close();
                }
                else
                {
                    dlg.Close();
                }


                // Static flag set by the dialog; the row is changed only when it is true.
                if (AccessConditions.okbuttonclicked)
                {
                    var str = AccessConditions.AccessString;

                    // The round trip through bytes puts the dialog's text into the format that
                    // ByteArrayToString produces.
                    var bytes = str.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);

                    str = bytes.ByteArrayToString(MaskType.GuessFormat | MaskType.Numbers);

                    // Drops the first two characters of that text before splicing it in.
                    str = str.Substring(2, str.Length - 2);


                    var tmp = SelectedMifareData.OfType<MifareData>().First().Data;

                    // Rebuilds the row from the first 12 characters of the old data, then the new
                    // text, then the 14 characters from position 18. A 6-character new part gives
                    // 12 + 6 + 14 = 32 characters again.
                    str = str.Insert(0, tmp.Substring(0, 12));
                    str = str.Insert(str.Length, tmp.Substring(18, 14));

                    // This changes only the in-memory row. No command is sent to the card here, so
                    // a later write must store it.
                    mifareData.Data = str;

                }
            }));
        }

        /// <summary>
        /// Called by the observer when the presenter model's store reports a change.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var mfpModel = m_container.Resolve<ModuleMfpPresenterModel>();
            // Replaces the clone through the setter, so the next KeyStoreModel and SelectedKey
            // reads use the fresh copy.
            KeyStoreModel = mfpModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Copied to a local first, so a handler removed on another thread between the null
            // check and the call cannot leave a null delegate to invoke.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                // Subscribers receive the new clone, not the live store.
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }


        #endregion

        #region Commands

        private void ExecuteFirstAuthCommand(object arg)
        {
            // Queued at normal priority. The provider call runs later on the dispatcher's thread,
            // so this method returns at once.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                {
                    // A fresh argument map for each call. The provider receives each argument as a
                    // two-item list holding the value and its type.
                    var mfpData = new MfpData();

                    // The selected block text, e.g. "4000", is parsed to a ushort.
                    var blockNo = SelectedMifareBlock.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Defaults taken from the hardware store combo boxes; they are replaced below
                    // when the software store is selected.
                    var keyNo = SelectedKeyNumber.Value;
                    var keyVersion = SelectedKeyVersion.Value;


                    // Null means the option is off. These stay null unless their check box is
                    // true.
                    byte[] pcdCapsIn = null;
                    byte[] divInput = null;
                    byte[] swKey = null;

                    // Key type sent on the hardware store path.
                    var keyType = "MIFARE";

                    // software key store

                    if (SWKeyStore == true)
                    {
                        // Software store: the key number, key bytes, key type and version all come
                        // from the selected key entry instead.
                        keyNo = SelectedKey.KeyNr;

                        // The cloned value is cast with as, which gives null if it is not a byte
                        // array; SWKey is then sent as null.
                        swKey = SelectedKey.SelectedKey.Clone() as byte[];

                        keyType = SelectedKey.KeyType;

                        keyVersion = SelectedKey.SelectedKeyVersion;
                    }

                    // check for Pcd Caps
                    if (PCDCaps == true)
                    {
                        // Only the first PCD caps selection is sent; SelectedPCDCap2 is not read
                        // by this command.
                        pcdCapsIn = SelectedPCDCap1.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);
                    }

                    // diversifiy authentication

                    if (DiversifyAuthentication == true)
                    {
                        // Either preset converts to 16 bytes.
                        divInput = SelectedDivInput.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);
                    }

                    // The provider looks arguments up by these names, so the spelling must match
                    // it. Reads use BlockNo, while writes use BlockNumber.
                    mfpData.ArgumentMap.Add("UseSWKeyStore", new List<object>
                                                               {
                                                                   SWKeyStore,
                                                                 typeof(bool)
                                                               });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                       {
                                                           blockNo,
                                                           typeof(ushort)
                                                       });
                    mfpData.ArgumentMap.Add("KeyNo", new List<object>
                                                     {
                                                         keyNo,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("KeyVersion", new List<object>
                                                           {
                                                               keyVersion,
                                                               typeof(byte)
                                                           });
                    mfpData.ArgumentMap.Add("SWKey", new List<object>
                                                     {
                                                         swKey,
                                                         typeof(byte[])
                                                     });
                    mfpData.ArgumentMap.Add("PcdCapsIn", new List<object>
                                                         {
                                                             pcdCapsIn,
                                                             typeof(byte[])
                                                         });
                    mfpData.ArgumentMap.Add("DivInput", new List<object>
                                                         {
                                                             divInput,
                                                             typeof(byte[])
                                                         });
                    mfpData.ArgumentMap.Add("KeyType", new List<object>
                                                         {
                                                             keyType,
                                                             typeof(string)
                                                         });

                    // Selects the first-authentication operation in the provider; its response is
                    // not examined here.
                    m_provider.ExecuteMfpCommand("FirstAuthenticateSL3", mfpData);
                }
            }));
        }

        private void ExecuteCmd_MfpFollowingAuthenticate(object arg)
        {
            // Builds the same arguments as ExecuteFirstAuthCommand and differs only in the command
            // name sent, so a change to one usually applies to both.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    var blockNo = SelectedMifareBlock.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    var keyNo = SelectedKeyNumber.Value;
                    var keyVersion = SelectedKeyVersion.Value;


                    byte[] pcdCapsIn = null;
                    byte[] divInput = null;
                    // As in the first authentication, the software key bytes are read only when
                    // the software store is selected.
                    byte[] swKey = null;

                    var keyType = "MIFARE";
                    // software key store

                    if (SWKeyStore == true)
                    {
                        // Same software store override as in the first authentication.
                        keyNo = SelectedKey.KeyNr;

                        swKey = SelectedKey.SelectedKey.Clone() as byte[];

                        keyType = SelectedKey.KeyType;

                        keyVersion = SelectedKey.SelectedKeyVersion;
                    }

                    // check for Pcd Caps
                    if (PCDCaps == true)
                    {
                        pcdCapsIn = SelectedPCDCap1.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);
                    }

                    // diversifiy authentication

                    if (DiversifyAuthentication == true)
                    {
                        divInput = SelectedDivInput.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);
                    }

                    mfpData.ArgumentMap.Add("UseSWKeyStore", new List<object>
                                                               {
                                                                   SWKeyStore,
                                                                 typeof(bool)
                                                               });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                       {
                                                           blockNo,
                                                           typeof(ushort)
                                                       });
                    mfpData.ArgumentMap.Add("KeyNo", new List<object>
                                                     {
                                                         keyNo,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("KeyVersion", new List<object>
                                                           {
                                                               keyVersion,
                                                               typeof(byte)
                                                           });
                    mfpData.ArgumentMap.Add("SWKey", new List<object>
                                                     {
                                                         swKey,
                                                         typeof(byte[])
                                                     });
                    mfpData.ArgumentMap.Add("PcdCapsIn", new List<object>
                                                         {
                                                             pcdCapsIn,
                                                             typeof(byte[])
                                                         });
                    mfpData.ArgumentMap.Add("DivInput", new List<object>
                                                         {
                                                             divInput,
                                                             typeof(byte[])
                                                         });
                    mfpData.ArgumentMap.Add("KeyType", new List<object>
                                                         {
                                                             keyType,
                                                             typeof(string)
                                                         });

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("FollowingAuthenticateSL3", mfpData);
            }));
        }

        private void ExecuteCmd_ResetAuthCommand(object arg)
        {
            // Sends an empty argument map under the command name the provider expects.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("ReseteAuthenticate", mfpData);
            }));
        }

        /// <summary>
        /// Reads a run of consecutive blocks with one Read command and copies each 16-byte slice
        /// into the matching row of newList. The list's last block minus its first block, plus one,
        /// must equal its length; otherwise every row is read on its own.
        /// </summary>
        private void MFPBlockRead(Object arg, ref List<MifareData> newList)
        {
            var mfpData = new MfpData();

            // A null check-box state counts as off.
            var encrypted = Encryption == true ? (byte)1 : (byte)0;
            var maced = MAConResponse == true ? (byte)1 : (byte)0;
            var macOnCmd = MAConCommand == true ? (byte)1 : (byte)0;

            // Indexing the first row throws ArgumentOutOfRangeException on an empty list.
            var blockNo = newList[0].Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);
            // Run check: rows 0004, 0005 and 0006 give 6 - 4 + 1 = 3, equal to the count, so one
            // command is sent. Rows 0004 and 0006 give 3 against a count of 2, and descending
            // order gives a negative span, so both go block by block.
            if (newList[newList.Count - 1].Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers) - blockNo + 1 != newList.Count)
            {
                readBlockByBlock(arg, ref newList);
                return;
            }
            // Convert.ToByte throws OverflowException for more than 255 blocks.
            var count = Convert.ToByte(newList.Count);

            mfpData.ArgumentMap.Add("Encrypted", new List<object>
                                                   {
                                                       encrypted,
                                                       typeof(byte)
                                                   });
            mfpData.ArgumentMap.Add("Maced", new List<object>
                                             {
                                                 maced,
                                                 typeof(byte)
                                             });
            mfpData.ArgumentMap.Add("MacOnCmd", new List<object>
                                                {
                                                    macOnCmd,
                                                    typeof(byte)
                                                });
            // Read names its arguments BlockNo and NumOfBlocks; the write commands use BlockNumber
            // and NumberOfBlocks.
            mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                               {
                                                   blockNo,
                                                   typeof(ushort)
                                               });

            mfpData.ArgumentMap.Add("NumOfBlocks", new List<object>
                                               {
                                                   count,
                                                   typeof(byte)
                                               });

            // Synchronous call; the returned status decides whether the rows are updated.
            var response = m_provider.ExecuteMfpCommand("Read", mfpData);

            // On a non-zero status the rows keep their previous data, and nothing is reported
            // here.
            if (response.Status == 0)
            {
                var i = 0; //calculate offset length

                foreach (MifareData item in newList)
                {
                    // The whole response buffer is copied for every row before one slice is taken.
                    byte[] data = (byte[])(((byte[])response.ArgumentMap["Data"][0]).Clone());

                    byte[] required_data = new byte[16];

                    // Row i takes bytes i*16 to i*16+15. With three rows the buffer holds 48 bytes
                    // and the third row gets bytes 32 to 47; a shorter buffer makes Array.Copy
                    // throw.
                    Array.Copy(data, i*16, required_data, 0, 16);

                    // Writes hex text into the row object itself, which was taken from the grid
                    // selection.
                    item.Data = required_data.ByteArrayToString2(MaskType.GuessFormat | MaskType.Numbers);

                    i++;
                }
            }
        }

        /// <summary>
        /// Handles selections that are scattered or out of order. It sends one single-block Read
        /// per row, and each result updates the row in m_MifareData whose block text matches.
        /// </summary>
        private void readBlockByBlock(Object arg, ref List<MifareData> newList)
        {
            foreach (var item in newList)
            {

                var mfpData = new MfpData();
                var encrypted = Encryption == true ? (byte)1 : (byte)0;
                var maced = MAConResponse == true ? (byte)1 : (byte)0;
                var macOnCmd = MAConCommand == true ? (byte)1 : (byte)0;



                var blockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                // Always one block per command on this path.
                var count = (byte)1;

                mfpData.ArgumentMap.Add("Encrypted", new List<object>
                                                   {
                                                       encrypted,
                                                       typeof(byte)
                                                   });
                mfpData.ArgumentMap.Add("Maced", new List<object>
                                                 {
                                                     maced,
                                                     typeof(byte)
                                                 });
                mfpData.ArgumentMap.Add("MacOnCmd", new List<object>
                                                    {
                                                        macOnCmd,
                                                        typeof(byte)
                                                    });
                mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                   {
                                                       blockNo,
                                                       typeof(ushort)
                                                   });

                mfpData.ArgumentMap.Add("NumOfBlocks", new List<object>
                                                   {
                                                       count,
                                                       typeof(byte)
                                                   });

                // A failed status skips only this row; the loop continues with the next.
                var response = m_provider.ExecuteMfpCommand("Read", mfpData);

                if (response.Status == 0)
                {
                    byte[] data = (byte[])(((byte[])response.ArgumentMap["Data"][0]).Clone());

                    // Compared ignoring case, so "00AF" and "00af" select the same row. A row with
                    // no match in m_MifareData is skipped.
                    var dest = m_MifareData.Where(item_to_update => item_to_update.Block.Equals(item.Block, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                    if(dest != null)
                    dest.Data = data.ByteArrayToString2(MaskType.GuessFormat | MaskType.Numbers);
                }
            }
        }

        private void ExecuteCmd_MfpReadCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Copies the selection into a typed list; the cast throws if an item is not a
                // MifareData.
                var list = new List<MifareData>(SelectedMifareData.Count);
                foreach (var item in SelectedMifareData)
                {
                    list.Add((MifareData)item);
                }

                // First case: the helper accepts the list as it stands, and trailer rows are
                // removed before the multi-block read.
                var flag = MFPDataGridManipulations.CheckForContinuosSelection(ref list);
                if (flag == true)
                {
                    MFPDataGridManipulations.removeTrailors(ref list);
                    MFPBlockRead(arg, ref list);
                    return;
                }
                // Second case: the first row is moved to the end, so [A, B, C] becomes [B, C, A],
                // and the same removal and read follow.
                flag = MFPDataGridManipulations.CheckForContinuosSelectionReverse1(ref list);

                if (flag == true)
                {
                    var tmp = new List<MifareData>(1);
                    tmp.Add(list[0]);
                    list.RemoveAt(0);
                    list.Add(tmp[0]);
                    MFPDataGridManipulations.removeTrailors(ref list);
                    MFPBlockRead(arg, ref list);
                    return;
                }

                // Third case: the list is reversed after trailer removal, so [0006, 0005, 0004] is
                // sent starting at 0004.
                flag = MFPDataGridManipulations.CheckForContinuosSelectionReverse2(ref list);
                if (flag == true)
                {
                    MFPDataGridManipulations.removeTrailors(ref list);
                    list.Reverse();
                    MFPBlockRead(arg, ref list);
                    return;
                }

                // No case matched: rows are read one at a time, trailers included.
                readBlockByBlock(arg, ref list);
            }));
        }

        /// <summary>
        /// Writes a run of consecutive blocks in one Write command, packing 16 bytes per row. It
        /// uses the same run check as MFPBlockRead and falls back to WriteBlockByBlock, which asks
        /// for confirmation before writing trailers.
        /// </summary>
        private void MFPBlockWrite(Object arg, ref List<MifareData> newList)
        {
            var mfpData = new MfpData();

            var dataCount = 0;

            var encrypted = Encryption == true ? (byte)1 : (byte)0;

            var maced = MAConResponse == true ? (byte)1 : (byte)0;
            var macOnCmd = MAConCommand == true ? (byte)1 : (byte)0;

            var blockNo = newList[0].Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);
            if (newList[newList.Count - 1].Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers) - blockNo + 1 != newList.Count)
            {
                WriteBlockByBlock(arg, ref newList);
                return;
            }
            var count = Convert.ToByte(newList.Count);

            // Buffer of 16 bytes per row: two rows give 32 bytes, with the second row copied at
            // offset 16.
            var dataToSend = new byte[newList.Count * 16];

            foreach (var item in newList)
            {
                var str = item.Data;
                var arr = str.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);
                // Only the first 16 bytes of each row are used. A row that converts to fewer bytes
                // makes Array.Copy throw ArgumentException.
                Array.Copy(arr, 0, dataToSend, dataCount * 16, 16);
                dataCount++;
            }

            mfpData.ArgumentMap.Add("Encrypted", new List<object>
                                                   {
                                                       encrypted,
                                                       typeof(byte)
                                                   });
            mfpData.ArgumentMap.Add("Maced", new List<object>
                                             {
                                                 maced,
                                                 typeof(byte)
                                             });
            mfpData.ArgumentMap.Add("BlockNumber", new List<object>
                                             {
                                                 blockNo,
                                                 typeof(ushort)
                                             });
            mfpData.ArgumentMap.Add("NumberOfBlocks", new List<object>
                                                      {
                                                          count,
                                                          typeof(byte)
                                                      });


            mfpData.ArgumentMap.Add("Data", new List<object>
                                                   {
                                                       dataToSend,
                                                       typeof(byte[])
                                                   });
            // The response is not examined, so a failed write is not reported here and the grid
            // keeps the data that was sent.
            m_provider.ExecuteMfpCommand("Write", mfpData);
        }





        /// <summary>
        /// Writes each row with its own single-block command and asks for confirmation before
        /// writing any sector trailer.
        /// </summary>
        private void WriteBlockByBlock(Object arg, ref List<MifareData> newList)
        {
            foreach (var item in newList)
            {
                // Reset to No for every row, so one Yes does not carry over to the next trailer.
                var flashMessageBoxResult = MessageBoxResult.No;
                var mfpData = new MfpData();

                var encrypted = Encryption == true ? (byte)1 : (byte)0;

                var maced = MAConResponse == true ? (byte)1 : (byte)0;
                var macOnCmd = MAConCommand == true ? (byte)1 : (byte)0;
                var blockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);
                var count = (byte)1;

                // The whole converted array is sent as Data for this one block, without trimming
                // it to 16 bytes.
                var dataToSend = item.Data.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);


                // Trailer test; && binds before ||. Block 7 (7 % 4 = 3) and block 143 (143 % 16 =
                // 15) prompt, and block 132 does not.
                if ((blockNo < 128) && ((blockNo % 4) == 3) || (blockNo > 127) && ((blockNo % 16) == 15))
                {
                    const string text = "Do you really want to write to Sector Trailer?";
                    const string caption = "Access Condtions Edit Warning";
                    const MessageBoxButton btn = MessageBoxButton.YesNo;
                    const MessageBoxImage icon = MessageBoxImage.Warning;
                    // A modal box appears for each trailer. No skips only that block, and the loop
                    // goes on.
                    flashMessageBoxResult = MessageBox.Show(text, caption, btn, icon);
                    if (flashMessageBoxResult == MessageBoxResult.Yes)
                    {
                        mfpData.ArgumentMap.Add("Encrypted", new List<object>
                                                           {
                                                               encrypted,
                                                               typeof(byte)
                                                           });
                        mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                        mfpData.ArgumentMap.Add("BlockNumber", new List<object>
                                                           {
                                                               blockNo,
                                                               typeof(ushort)
                                                           });
                        mfpData.ArgumentMap.Add("NumberOfBlocks", new List<object>
                                                              {
                                                                  count,
                                                                  typeof(byte)
                                                              });


                        mfpData.ArgumentMap.Add("Data", new List<object>
                                                   {
                                                       dataToSend,
                                                       typeof(byte[])
                                                   });
                        m_provider.ExecuteMfpCommand("Write", mfpData);
                    }
                }
                else
                {
                    mfpData.ArgumentMap.Add("Encrypted", new List<object>
                                                           {
                                                               encrypted,
                                                               typeof(byte)
                                                           });
                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("BlockNumber", new List<object>
                                                           {
                                                               blockNo,
                                                               typeof(ushort)
                                                           });
                    mfpData.ArgumentMap.Add("NumberOfBlocks", new List<object>
                                                              {
                                                                  count,
                                                                  typeof(byte)
                                                              });


                    mfpData.ArgumentMap.Add("Data", new List<object>
                                                   {
                                                       dataToSend,
                                                       typeof(byte[])
                                                   });
                    // Rows that are not trailers are written without asking.
                    m_provider.ExecuteMfpCommand("Write", mfpData);

                }
            }
        }

        private void ExecuteCmd_MfpWriteCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Chooses among the same three ordering cases as the read command, in the same
                // sequence. Any exception from building or sending the command is caught below and
                // not passed on.
                try
                {
                    var list = new List<MifareData>(SelectedMifareData.Count);
                    foreach (var item in SelectedMifareData)
                    {
                        list.Add((MifareData)item);
                    }

                    var flag = MFPDataGridManipulations.CheckForContinuosSelection(ref list);
                    if (flag == true)
                    {
                        MFPDataGridManipulations.removeTrailors(ref list);
                        MFPBlockWrite(arg, ref list);
                    }
                    else
                    {
                        flag = MFPDataGridManipulations.CheckForContinuosSelectionReverse1(ref list);

                        if (flag == true)
                        {
                            var tmp = new List<MifareData>(1);
                            tmp.Add(list[0]);
                            list.RemoveAt(0);
                            list.Add(tmp[0]);
                            MFPDataGridManipulations.removeTrailors(ref list);
                            MFPBlockWrite(arg, ref list);
                        }
                        else
                        {
                            flag = MFPDataGridManipulations.CheckForContinuosSelectionReverse2(ref list);
                            if (flag == true)
                            {
                                MFPDataGridManipulations.removeTrailors(ref list);
                                list.Reverse();
                                MFPBlockWrite(arg, ref list);
                            }
                            else
                            {
                                // Scattered selections go block by block, where each trailer row
                                // is confirmed on its own.
                                WriteBlockByBlock(arg, ref list);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }));
        }

        private void ExecuteCmd_MfpIncrementCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Sends one Increment per selected row, in selection order, all with the same
                // value.
                foreach (MifareData item in SelectedMifareData)
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    // The value commands send only the MAC-on-response flag.
                    var maced = MAConResponse == true ? (byte)1 : (byte)0;
                    var blockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Add arguments
                    var value = SelectedValue.StringToInt(MaskType.Number);

                    // SelectedValue is parsed again for every row before these four bytes are
                    // filled.
                    var data = new byte[4];

                    // The decimal value as four bytes, least significant first. Example: 300 gives
                    // 2C 01 00 00, and -1 gives FF FF FF FF.
                    data[0] = (byte)value;
                    data[1] = (byte)(value >> 8);
                    data[2] = (byte)(value >> 16);
                    data[3] = (byte)(value >> 24);


                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                       {
                                                           blockNo,
                                                           typeof(ushort)
                                                       });
                    mfpData.ArgumentMap.Add("Data", new List<object>
                                                    {
                                                        data,
                                                        typeof(byte[])
                                                    });

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Increment", mfpData);
                }
            }));
        }

        private void ExecuteCmd_MfpDecrementCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Mirrors the increment command; only the command name differs.
                foreach (MifareData item in SelectedMifareData)
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    var maced = MAConResponse == true ? (byte)1 : (byte)0;
                    var blockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Add arguments
                    var value = SelectedValue.StringToInt(MaskType.Number);

                    var data = new byte[4];

                    // Least significant byte first, as in the increment command: 5 gives 05 00 00
                    // 00.
                    data[0] = (byte)value;
                    data[1] = (byte)(value >> 8);
                    data[2] = (byte)(value >> 16);
                    data[3] = (byte)(value >> 24);

                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                       {
                                                           blockNo,
                                                           typeof(ushort)
                                                       });
                    mfpData.ArgumentMap.Add("Data", new List<object>
                                                    {
                                                        data,
                                                        typeof(byte[])
                                                    });

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Decrement", mfpData);
                }
            }));
        }

        private void ExecuteCmd_MfpIncTransferCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // One command per row: the source comes from the row's Block and the destination
                // from its DestBlock.
                foreach (MifareData item in SelectedMifareData)
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    var maced = MAConResponse == true ? (byte)1 : (byte)0;
                    var srcBlockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);
                    // DestBlock must also parse as a block number.
                    var destBlockNo = item.DestBlock.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Add arguments
                    var value =SelectedValue.StringToInt(MaskType.Number);

                    var data = new byte[4];

                    data[0] = (byte)value;
                    data[1] = (byte)(value >> 8);
                    data[2] = (byte)(value >> 16);
                    data[3] = (byte)(value >> 24);

                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    // The value-transfer commands name their blocks SrcBlockNo and DstBlockNo
                    // instead of BlockNo.
                    mfpData.ArgumentMap.Add("SrcBlockNo", new List<object>
                                                       {
                                                           srcBlockNo,
                                                           typeof(ushort)
                                                       });
                    mfpData.ArgumentMap.Add("DstBlockNo", new List<object>
                                                       {
                                                           destBlockNo,
                                                           typeof(ushort)
                                                       });

                    mfpData.ArgumentMap.Add("Data", new List<object>
                                                    {
                                                        data,
                                                        typeof(byte[])
                                                    });

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Increment Transfer", mfpData);
                }
            }));
        }

        private void ExecuteCmd_MfpDecTransferCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Same arguments as the increment transfer, sent as "Decrement Transfer".
                foreach (MifareData item in SelectedMifareData)
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    var maced = MAConResponse == true ? (byte)1 : (byte)0;
                    var srcBlockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);
                    var destBlockNo = item.DestBlock.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Add arguments
                    var value = SelectedValue.StringToInt(MaskType.Number);

                    var data = new byte[4];

                    data[0] = (byte)value;
                    data[1] = (byte)(value >> 8);
                    data[2] = (byte)(value >> 16);
                    data[3] = (byte)(value >> 24);

                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("SrcBlockNo", new List<object>
                                                       {
                                                           srcBlockNo,
                                                           typeof(ushort)
                                                       });
                    mfpData.ArgumentMap.Add("DstBlockNo", new List<object>
                                                       {
                                                           destBlockNo,
                                                           typeof(ushort)
                                                       });

                    mfpData.ArgumentMap.Add("Data", new List<object>
                                                    {
                                                        data,
                                                        typeof(byte[])
                                                    });

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Decrement Transfer", mfpData);
                }
            }));
        }

        private void ExecuteCmd_MfpRestoreCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Per row, only the MAC flag and the block number are sent; there are no value
                // bytes.
                foreach (MifareData item in SelectedMifareData)
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    var maced = MAConResponse == true ? (byte)1 : (byte)0;
                    var blockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Add arguments
                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                       {
                                                           blockNo,
                                                           typeof(ushort)
                                                       });


                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Restore", mfpData);
                }
            }));
        }

        private void ExecuteCmd_MfpTransferCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Same two arguments as restore, under the command name "Transfer".
                foreach (MifareData item in SelectedMifareData)
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    var maced = MAConResponse == true ? (byte)1 : (byte)0;
                    var blockNo = item.Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);

                    // Add arguments
                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("BlockNo", new List<object>
                                                       {
                                                           blockNo,
                                                           typeof(ushort)
                                                       });


                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Transfer", mfpData);
                }
            }));
        }

        #region Mifare Special Commands

        private void ExecuteCmd_MfpWriteSpecialCommand(object arg)
        {
            // we need to enter the main UI thread first
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                {
                    // Create a new instance of the MfpData class.
                    var mfpData = new MfpData();

                    // Uses the write-special check boxes for encryption and response MAC rather
                    // than the ones used by the normal write.
                    var encrypted = Encryption_WriteSpecial == true ? (byte)1 : (byte)0;

                    var maced = MAConResponse_WriteSpecial == true ? (byte)1 : (byte)0;

                    var macOnCmd = MAConCommand == true ? (byte)1 : (byte)0;

                    // The start block is the first selected special row. The other rows are packed
                    // after it, with no run check and no trailer prompt.
                    var blockNo = (SelectedMifareSpecialData[0] as MifareData).Block.StringToUShort(MaskType.GuessFormat | MaskType.Numbers);
                    // Convert.ToByte throws above 255 rows, and an empty selection has already
                    // failed at the index above.
                    var count = Convert.ToByte(SelectedMifareSpecialData.Count);

                    // 16 bytes per row: the one default row gives a 16-byte buffer and a count of
                    // 1.
                    var dataToSend = new byte[SelectedMifareSpecialData.Count * 16];

                    var dataCount = 0;

                    foreach (MifareData item in SelectedMifareSpecialData)
                    {
                        var str = item.Data;

                        var arr = str.StringToByteArray(MaskType.GuessFormat | MaskType.Numbers);
                        // A row that converts to fewer than 16 bytes makes Array.Copy throw.
                        Array.Copy(arr, 0, dataToSend, dataCount * 16, 16);
                        dataCount++;
                    }

                    // Add arguments
                    mfpData.ArgumentMap.Add("Encrypted", new List<object>
                                                         {
                                                             encrypted,
                                                             typeof(byte)
                                                         });
                    mfpData.ArgumentMap.Add("Maced", new List<object>
                                                     {
                                                         maced,
                                                         typeof(byte)
                                                     });
                    mfpData.ArgumentMap.Add("BlockNumber", new List<object>
                                                           {
                                                               blockNo,
                                                               typeof(ushort)
                                                           });
                    mfpData.ArgumentMap.Add("NumberOfBlocks", new List<object>
                                                              {
                                                                  count,
                                                                  typeof(byte)
                                                              });

                    mfpData.ArgumentMap.Add("Data", new List<object>
                                                    {
                                                        dataToSend,
                                                        typeof(byte[])
                                                    });

                    // execute the command in MFP Provider.
                    m_provider.ExecuteMfpCommand("Write", mfpData);
                }
            }));
        }

        #endregion

        #endregion
    }

    #endregion
}
