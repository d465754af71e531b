/*
 * Backs a view for card operations at the second security level. The constructor fills the pick
 * lists for block address, key number, key version, diversification input and PCD capabilities,
 * plus a 256-row classic block table, and each property raises change notification through Notify.
 * Each command packs the current selections into an MfpData argument map of name to value-and-type
 * pairs, queues the work with Dispatcher.BeginInvoke, and hands it to the provider resolved as
 * "Mfp Provider" under a command name. The software key store is a clone of the presenter model's
 * store; it is cloned again, and announced through KeyStoreChanged, whenever the original changes.
 * Serialize and Deserialize must write and read the same twenty values in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    ///     Model for the Submodule SL2 of Schulungsmodul
    /// </summary>
    public class SL2Model : BaseModel, ISL2Model
    {
        #region members

        /// <summary>
        /// Every consumer in this class tests these nullable flags with == true, so a null value
        /// behaves exactly like false.
        /// </summary>
        private Nullable<bool> m_DiversifyAuthentication = false;
        private Nullable<bool> m_UseCAPS = false;
        /// <summary>
        /// The hardware and software store flags are always set as an opposite pair by
        /// KeyStore_TypeSelection and ExecuteRadioButtonCommand. The hardware store is the starting
        /// choice.
        /// </summary>
        private Nullable<bool> m_HWKeyStore = true;
        private Nullable<bool> m_SWKeyStore = false;
        private Nullable<bool> m_Layer4Comm = false;
        /// <summary>
        /// MAConCommand and MAConResponse are not written by Serialize, so every new instance
        /// starts them at false again.
        /// </summary>
        private Nullable<bool> m_MAConCommand = false;
        private Nullable<bool> m_MAConResponse = false;
        /// <summary>
        /// Both WriteSpecial flags start true. ExecuteCmd_MfpWriteSpecialCommand turns them into
        /// the Maced and Encrypted bytes, 1 or 0.
        /// </summary>
        private Nullable<bool> m_MAConResponse_WriteSpecial = true;
        private Nullable<bool> m_Encryption_WriteSpecial = true;
        /// <summary>
        /// Backing value for CurrentKeyType: 0 selects the software store, and any other value
        /// selects the hardware store.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// Resolved once in the constructor. Every command and CanExecuteCommand go through this
        /// provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Holds 342 four-digit hex addresses, built in the constructor. The selected string is
        /// parsed back into a number by each command.
        /// </summary>
        private List<String> m_MifareBlockList;
        private String m_SelectedMifareBlock;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey;
        /// <summary>
        /// Maps two-digit hex labels to key numbers 0 to 127. The commands send the Value of the
        /// selected pair, not its label.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Maps two-digit hex labels to key versions 0 to 255, read the same way as the key
        /// numbers.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<String> m_DivInputList;
        private String m_SelectedDivInput;
        private ObservableCollection<String> m_CAPSList;
        private String m_SelectedCAPS;
        private int m_SelectedIndex;
        /// <summary>
        /// Holds the key read back by Deserialize. It is not applied directly; it is passed to
        /// KeyStoreHelpers.GetSelectedKey every time SelectedKey is read.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// Created on the first read of KeyStoreModel. It watches the presenter's own store, not
        /// the local clone, and calls KeyStoreItemChanged.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private ObservableCollection<MifareData> m_MifareClassicData;
        /// <summary>
        /// Held as a plain IList. The commands cast or filter its elements to MifareData, so rows
        /// of any other type are skipped or throw, depending on the command.
        /// </summary>
        private IList m_SelectedMifareClassicData;
        private ObservableCollection<String> m_ValueList;
        private String m_SelectedValue;
        private ObservableCollection<MifareData> m_MifareSpecialData;
        private IList m_SelectedMifareSpecialData;
        /// <summary>
        /// Each RelayCommand is created on the first read of its property and reused afterwards.
        /// </summary>
        private RelayCommand m_FirstAuthCommand;
        private RelayCommand m_Cmd_MfpFollowingAuthenticate;
        private RelayCommand m_Cmd_MfAuthCommand;
        private RelayCommand m_Cmd_ResetAuthCommand;
        private RelayCommand m_Cmd_MfReadCommand;
        private RelayCommand m_Cmd_MfWriteCommand;
        private RelayCommand m_Cmd_MfIncrementCommand;
        private RelayCommand m_Cmd_MfDecrementCommand;
        private RelayCommand m_Cmd_MfRestoreCommand;
        private RelayCommand m_Cmd_MfValueWriteCommand;
        private RelayCommand m_Cmd_MfTransferCommand;
        private RelayCommand m_Cmd_MfpWriteSpecialCommand;
        private RelayCommand m_Cmd_MfEditAC;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        /// <summary>
        /// Guards the add and remove accessors of KeyStoreChanged, so subscriptions from several
        /// threads cannot overwrite each other's delegate combination.
        /// </summary>
        private readonly object m_eventLock = new object();

        /// <summary>
        /// Raised by KeyStoreItemChanged with the fresh clone of the presenter's key store, after
        /// the local copy has been replaced.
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
        /// Backing delegate for KeyStoreChanged. It is read once into a local before invoking, so a
        /// concurrent unsubscribe cannot null it between the check and the call.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        #endregion

        #region constructor

        /// <summary>
        /// Passes the display name to BaseModel and fills every list and default selection. The
        /// first entry of each list becomes its selection, so no selection is null after
        /// construction.
        /// </summary>
        public SL2Model(IUnityContainer container)
            : base("Security Level 2", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Mfp Provider");

            m_MifareBlockList = new List<string>();
            // The counter is an int, because a byte counter tested against <= Byte.MaxValue would
            // wrap from 255 to 0 and never end.
            for (int address = 0; address <= Byte.MaxValue; address++)
            {
                // The cast to byte keeps the value, and X4 pads it to four digits, giving "0000"
                // through "00FF".
                m_MifareBlockList.Add(String.Format("{0:X4}", (byte)address));
            }
            // Adds 80 more addresses by offsetting 0..79 by 16384. For example, 79 + 16384 =
            // 16463, which formats as "404F".
            for (int address = 0; address <= 79; address++)
            {
                m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)(address + 16384)));
            }
            // Six fixed addresses end the list: 8000 and 9000 to 9004.
            m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)0x8000));
            m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)0x9000));
            m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)0x9001));
            m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)0x9002));
            m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)0x9003));
            m_MifareBlockList.Add(String.Format("{0:X4}", (ushort)0x9004));
            // Defaults to "0000".
            m_SelectedMifareBlock = m_MifareBlockList.First();


            // fill keynr combobox 
            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter is safe here: after 127 it becomes 128, which fails the test and ends
            // the loop.
            for (byte i = 0; i <= 127; i++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", i), i);
            }

            m_SelectedKeyNumber = m_KeyNumbers.First();


            // fill keyversion combobox 
            m_KeyVersionContainer = new Dictionary<string, byte>();
            // This loop needs an int counter, since a byte would wrap at 255 and loop forever. The
            // cast stores each value as a byte.
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersionContainer.Add(String.Format("{0:X2}", i), (byte)i);
            }

            m_SelectedKeyVersion = m_KeyVersionContainer.First();


            // Two all-zero and all-F hex entries are offered as diversification input. They are
            // converted to bytes only when DiversifyAuthentication is true.
            m_DivInputList = new ObservableCollection<string>()
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
            };

            m_SelectedDivInput = m_DivInputList.First();

            // Same pattern for the PCD capability string, which is used only when UseCAPS is true.
            m_CAPSList = new ObservableCollection<string>()
            {
                "000000000000",
                "FFFFFFFFFFFF"
            };

            m_SelectedCAPS = m_CAPSList.First();

            m_MifareClassicData = new ObservableCollection<MifareData>();
            // Builds one row per address 0 to 255. Each row holds 32 zero hex characters, a
            // placeholder "???" column, the block as its own destination, and a Data or Trailer
            // type.
            for (int address = 0; address <= 255; address++)
            {
                string block = String.Format("{0:X4}", (byte)address);
                string Datatype = string.Format("Data");
                string Trailortype = string.Format("Trailer");

                if (address < 128)
                {
                    // Below 128, every fourth block is a trailer. For example, address 3 gives (3
                    // + 1) % 4 == 0 (Trailer), while address 5 gives 6 % 4 = 2 (Data).
                    if (((byte)(address + 1) % 4) == 0)
                    {
                        m_MifareClassicData.Add(new MifareData(block,
                                                               "00000000000000000000000000000000",
                                                               "???",
                                                               block,
                                                               Trailortype));
                    }
                    else
                    {
                        m_MifareClassicData.Add(new MifareData(block,
                                                               "00000000000000000000000000000000",
                                                               "???",
                                                               block,
                                                               Datatype));
                    }
                }
                else
                {
                    // From 128 on, every sixteenth block is a trailer. For example, 143 gives (143
                    // - 128 + 1) = 16, and 16 % 16 == 0 (Trailer); 255 gives 128 % 16 == 0
                    // (Trailer).
                    if (((byte)(address - 128 + 1) % 16) == 0)
                    {
                        m_MifareClassicData.Add(new MifareData(block,
                                                               "00000000000000000000000000000000",
                                                               "???",
                                                               block,
                                                               Trailortype));
                    }
                    else
                    {
                        m_MifareClassicData.Add(new MifareData(block,
                                                               "00000000000000000000000000000000",
                                                               "???",
                                                               block,
                                                               Datatype));
                    }
                }
            }

            // Starts with block 0000 selected, so the commands and CanExecuteEditACCommand never
            // see a null selection at startup.
            m_SelectedMifareClassicData = new List<MifareData>()
            {
                m_MifareClassicData.First()
            };


            // The special data grid starts with one default MifareData row, which is also the
            // initial selection.
            m_MifareSpecialData = new ObservableCollection<MifareData>()
            {
                new MifareData()
            };

            m_SelectedMifareSpecialData = new List<MifareData>()
            {
                m_MifareSpecialData.First()
            };

            // The value list holds only "1" at first. Serialize falls back to its last entry when
            // no value is selected.
            m_ValueList = new ObservableCollection<string>()
            {
                "1"
            };

            m_SelectedValue = m_ValueList.First();


         
        }

        #endregion

        #region property

        public Nullable<bool> HWKeyStore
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

        public Nullable<bool> SWKeyStore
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

        public List<String> MifareBlockList
        {
            get { return m_MifareBlockList; }
            set
            {
                m_MifareBlockList = value;
                Notify("MifareBlockList");
            }
        }

        public String SelectedMifareBlock
        {
            get { return m_SelectedMifareBlock; }
            set
            {
                m_SelectedMifareBlock = value;
                Notify("SelectedMifareBlock");
            }
        }

        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<string, byte> KeyVersionContainer
        {
            get { return m_KeyVersionContainer; }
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

        public Nullable<bool> DiversifyAuthentication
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

        public Nullable<bool> UseCAPS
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

        public Nullable<bool> Layer4Comm
        {
            get { return m_Layer4Comm; }
            set
            {
                m_Layer4Comm = value;
                Notify("Layer4Comm");
            }
        }

        public ObservableCollection<String> DivInputList
        {
            get { return m_DivInputList; }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }

        public String SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                m_SelectedIndex = value;
                Notify("SelectedIndex");
            }
        }

        /// <summary>
        /// Gives the local copy of the software key store. On first read, it clones the presenter's
        /// store and registers the observer once. Later reads return the same copy until
        /// KeyStoreItemChanged or the setter replaces it.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved from the container on every read, even when the
                // clone already exists.
                ModuleMfpPresenterModel presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();


                if (m_KeyStoreModel == null)
                {
                    // A clone is used, so edits the presenter makes reach this model only through
                    // KeyStoreItemChanged.
                    m_KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // Registered on the original store, so a KeyStoreChanged there re-clones the
                    // store here.
                    m_observer =
                        new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel).
                            RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // This setter raises no notification. Bindings see the new store only through the
            // KeyStoreChanged event raised by KeyStoreItemChanged.
            set { m_KeyStoreModel = value; }
        }

        public ObservableCollection<String> CAPSList
        {
            get { return m_CAPSList; }
            set
            {
                m_CAPSList = value;
                Notify("CAPSList");
            }
        }

        public String SelectedCAPS
        {
            get { return m_SelectedCAPS; }
            set
            {
                m_SelectedCAPS = value;
                Notify("SelectedCAPS");
            }
        }

        /// <summary>
        /// Every read recomputes the key from the current key, the deserialized key and
        /// KeyStoreModel. That read may also clone the store and register the observer for the
        /// first time.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey,
                                                               m_DeserializedSelectedKey,
                                                               KeyStoreModel);
                return m_SelectedKey;
            }

            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        public ObservableCollection<MifareData> MifareClassicData
        {
            get { return m_MifareClassicData; }
            set
            {
                m_MifareClassicData = value;
                Notify("MifareClassicData");
            }
        }

        public IList SelectedMifareClassicData
        {
            get { return m_SelectedMifareClassicData; }
            set
            {
                m_SelectedMifareClassicData = value;
                Notify("SelectedMifareClassicData");
            }
        }

        public ObservableCollection<String> ValueList
        {
            get { return m_ValueList; }
            set
            {
                m_ValueList = value;
                Notify("ValueList");
            }
        }

        public String SelectedValue
        {
            get { return m_SelectedValue; }
            set
            {
                m_SelectedValue = value;
                Notify("SelectedValue");
            }
        }

        public Nullable<bool> MAConCommand
        {
            get
            {
                return m_MAConCommand;
            }
            set
            {
                m_MAConCommand = value;
                Notify("MAConCommand");
            }
        }

         public Nullable<bool> MAConResponse
        {
            get { return m_MAConResponse; }
            set
            {
                m_MAConResponse = value;
                Notify("MAConResponse");
            }
         }

        public Nullable<bool> MAConResponse_WriteSpecial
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

        public Nullable<bool> Encryption_WriteSpecial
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

        /// <summary>
        /// All command properties below share the same lazy pattern. Most share CanExecuteCommand,
        /// so they are enabled exactly when the provider allows card commands.
        /// </summary>
        public ICommand Cmd_MfpFirstAuthCommand
        {
            get { return m_FirstAuthCommand ?? (m_FirstAuthCommand = new RelayCommand(ExecuteFirstAuthCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfpFollowingAuthenticate
        {
            get
            {
                return m_Cmd_MfpFollowingAuthenticate ??
                       (m_Cmd_MfpFollowingAuthenticate = new RelayCommand(ExecuteCmd_MfpFollowingAuthenticate, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfAuthCommand
        {
            get { return m_Cmd_MfAuthCommand ?? (m_Cmd_MfAuthCommand = new RelayCommand(ExecuteCmd_MfAuthCommand, CanExecuteCommand)); }
        }


        public ICommand Cmd_ResetAuthCommand
        {
            get
            {
                return m_Cmd_ResetAuthCommand ??
                       (m_Cmd_ResetAuthCommand = new RelayCommand(ExecuteCmd_ResetAuthCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfReadCommand
        {
            get { return m_Cmd_MfReadCommand ?? (m_Cmd_MfReadCommand = new RelayCommand(ExecuteCmd_MfReadCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfWriteCommand
        {
            get { return m_Cmd_MfWriteCommand ?? (m_Cmd_MfWriteCommand = new RelayCommand(ExecuteCmd_MfWriteCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfIncrementCommand
        {
            get
            {
                return m_Cmd_MfIncrementCommand ??
                       (m_Cmd_MfIncrementCommand = new RelayCommand(ExecuteCmd_MfIncrementCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfDecrementCommand
        {
            get
            {
                return m_Cmd_MfDecrementCommand ??
                       (m_Cmd_MfDecrementCommand = new RelayCommand(ExecuteCmd_MfDecrementCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfRestoreCommand
        {
            get
            {
                return m_Cmd_MfRestoreCommand ??
                       (m_Cmd_MfRestoreCommand = new RelayCommand(ExecuteCmd_MfRestoreCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfValueWriteCommand
        {
            get
            {
                return m_Cmd_MfValueWriteCommand ??
                       (m_Cmd_MfValueWriteCommand = new RelayCommand(ExecuteCmd_MfValueWriteCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfTransferCommand
        {
            get
            {
                return m_Cmd_MfTransferCommand ??
                       (m_Cmd_MfTransferCommand = new RelayCommand(ExecuteCmd_MfTransferCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_MfEditAC
        {
            get
            {
                // The only command with its own enable test, which lets it run only for a single
                // selected trailer row.
                return m_Cmd_MfEditAC ??
                       (m_Cmd_MfEditAC = new RelayCommand(ExecuteCmd_MfEditACCommand, CanExecuteEditACCommand));
            }
        }

        public ICommand Cmd_MfpWriteSpecialCommand
        {
            get
            {
                return m_Cmd_MfpWriteSpecialCommand ??
                       (m_Cmd_MfpWriteSpecialCommand = new RelayCommand(ExecuteCmd_MfpWriteSpecialCommand, CanExecuteCommand));
            }
        }

        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                // Built without a can-execute delegate, unlike the other commands.
                return m_ChangeRadioButtonSelectionCommand ??
                       (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        /// <summary>
        /// Reading this property has side effects. When the profile's SamReaderFlag is 1, the type
        /// is forced to 1 (hardware), and each read reapplies the store flags, raising two
        /// notifications.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // The flag overrides the stored type on every read, until the setter clears it.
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
                // Setting a type by hand clears SamReaderFlag, so later reads keep the chosen
                // value instead of being forced back to 1.
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        #endregion

        /// <summary>
        /// Maps a key type to the pair of store flags. 0 chooses the software store; every other
        /// value, for example 1 or 2, chooses the hardware store.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 0:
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

        #region methods

        /// <summary>
        /// Has an empty body. Card actions in this model run only through the command properties.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes twenty values in a fixed order that Deserialize reads back one for one. Adding,
        /// removing or reordering a value here without the same change in Deserialize shifts every
        /// later read and breaks the casts.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, m_SelectedMifareBlock);
                formatter.Serialize(stream, m_SelectedKeyNumber);
                formatter.Serialize(stream, m_SelectedKeyVersion);
                formatter.Serialize(stream, m_DivInputList);
                formatter.Serialize(stream, m_SelectedDivInput);
                formatter.Serialize(stream, m_CAPSList);
                formatter.Serialize(stream, m_SelectedCAPS);
                formatter.Serialize(stream, m_DiversifyAuthentication);
                formatter.Serialize(stream, m_UseCAPS);
                formatter.Serialize(stream, m_HWKeyStore);
                formatter.Serialize(stream, m_SWKeyStore);
                formatter.Serialize(stream, m_Layer4Comm);
                formatter.Serialize(stream, m_MifareClassicData);
                formatter.Serialize(stream, m_ValueList);
                // When nothing is selected, the last ValueList entry is written instead, so
                // Deserialize always gets a string. This call throws if ValueList is empty.
                formatter.Serialize(stream, m_SelectedValue == null ? m_ValueList.Last() : m_SelectedValue);
                formatter.Serialize(stream, m_MAConResponse_WriteSpecial);
                formatter.Serialize(stream, m_Encryption_WriteSpecial);
                formatter.Serialize(stream, m_MifareSpecialData);
                // Goes through the SelectedKey getter, so the key written is the one
                // GetSelectedKey resolves at this moment.
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, m_SelectedIndex);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads in the same order as Serialize and assigns through the property setters, so each
        /// value raises its notification. If a read fails, the properties assigned before it keep
        /// their new values and the exception reaches the caller.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                SelectedMifareBlock = (string)formatter.Deserialize(stream);
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                CAPSList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCAPS = (string)formatter.Deserialize(stream);
                DiversifyAuthentication = (Nullable<bool>)formatter.Deserialize(stream);
                UseCAPS = (Nullable<bool>)formatter.Deserialize(stream);
                HWKeyStore = (Nullable<bool>)formatter.Deserialize(stream);
                SWKeyStore = (Nullable<bool>)formatter.Deserialize(stream);
                Layer4Comm = (Nullable<bool>)formatter.Deserialize(stream);
                MifareClassicData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
                ValueList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedValue = (string)formatter.Deserialize(stream);
                MAConResponse_WriteSpecial = (Nullable<bool>)formatter.Deserialize(stream);
                Encryption_WriteSpecial = (Nullable<bool>)formatter.Deserialize(stream);
                MifareSpecialData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
                // The key is kept aside instead of being set as SelectedKey. The getter passes it
                // to GetSelectedKey, which can match it against the current key store.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // SelectedIndex is the last value, matching the final write in Serialize.
                SelectedIndex = (int)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region commands

        /// <summary>
        /// Every card command except Edit AC and the radio button command takes its enabled state
        /// from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpCommand();
        }

        /// <summary>
        /// Returns true only for exactly one selected row whose address is a trailer, using the
        /// same layout as the constructor.
        /// </summary>
        private bool CanExecuteEditACCommand(object arg)
        {
            if (SelectedMifareClassicData.Count == 1)
            {
                List<MifareData> newList = SelectedMifareClassicData.OfType<MifareData>().ToList();
                // A row with an empty Block cannot be parsed, so it disables the command rather
                // than throwing.
                if (String.IsNullOrEmpty(newList[0].Block))
                    return false;
                byte block = newList[0].Block.StringToByte(MaskType.HexString);
                // The else branch can pass for blocks below 128 only when block ≡ 15 mod 16. For
                // example, 15 gives (byte)(15 - 127) = 144, and 144 % 16 == 0. Any such block
                // already passes the first test, so the result matches the constructor's trailer
                // rows.
                if ((block < 128) && ((byte)(block + 1) % 4) == 0)
                    return true;
                else if (((byte)(block - 128 + 1) % 16) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the access condition dialog for the selected trailer, then splices the edited
        /// bytes back into that row's Data.
        /// </summary>
        private void ExecuteCmd_MfEditACCommand(object arg)
        {
            // BeginInvoke returns at once. The dialog and the edit run later on the Dispatcher's
            // thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                string block = (SelectedMifareClassicData.OfType<MifareData>().First()).Block;
                string data = (SelectedMifareClassicData.OfType<MifareData>().First()).Data;

                // Takes six hex characters starting at character 12, the slice the dialog is given
                // to edit. The row's Data must have at least 18 characters, or Substring throws.
                data = data.Substring(12, 6);

                // Looks up the row in MifareClassicData by exact Block text, so the edited value
                // lands on the grid's own row. First throws if no row matches.
                var mifaredata = MifareClassicData.Where(item => item.Block.Equals(block)).First();

                // call the accesscondition dialog here

                AccessConditions ac = new AccessConditions(data);

                // making accesscondition the owner window
                ac.Owner = Application.Current.MainWindow;

                // opening the accesscondition dialog window
                if (ac.ShowDialog() == false)
                    ac.Close();
                else
                    ac.Close();

                // Reads the static flag and string that the dialog leaves behind after it closes.
                if (AccessConditions.okbuttonclicked == true)
                {
                    string ACString;
                    byte[] Access;
                    string GetAC;
                    ACString = AccessConditions.AccessString;
                    // Round-trips the dialog string through bytes to normalise its hex form, then
                    // drops its first two characters.
                    Access = HexStringConverter.StringToByteArray(ACString, MaskType.HexString);
                    ACString = HexStringConverter.ByteArrayToString(Access, MaskType.HexString);
                    ACString = ACString.Substring(2, ACString.Length - 2);

                    GetAC = (SelectedMifareClassicData.OfType<MifareData>().First()).Data;
                    // Rebuilds the row: the first 12 characters of the old Data, then the edited
                    // conditions, then the 14 characters from position 18. The old Data must be at
                    // least 32 characters long.
                    ACString = ACString.Insert(0, GetAC.Substring(0, 12));
                    ACString = ACString.Insert(ACString.Length, GetAC.Substring(18, 14));
                    mifaredata.Data = ACString;
                }
			}));
        }

        /// <summary>
        /// Builds the first authentication request. Key number and version come from the pick
        /// lists, unless the software store is active, in which case they come from SelectedKey
        /// along with the key bytes and key type.
        /// </summary>
        private void ExecuteFirstAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                var data = new MfpData();
                // A nullable Layer4Comm that is null counts as off, giving 0.
                byte Layer4Auth = Layer4Comm == true ? (byte)1 : (byte)0;

                // Parses the hex block string into a 16-bit number, so addresses above 00FF, such
                // as 4000 or 9004, stay intact.
                ushort blockNo = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.HexString);

                var keyNo = SelectedKeyNumber.Value;
                var keyVers = SelectedKeyVersion.Value;
                byte[] SWKey = null;
                var KeyType = "MIFARE";

                // In software mode, SelectedKey is read several times. Each read recomputes it
                // through GetSelectedKey.
                if (SWKeyStore == true)
                {
                    keyNo = SelectedKey.KeyNr;
                    // Sends a copy of the key array, so the provider cannot change the bytes held
                    // by the key store.
                    SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                    KeyType = SelectedKey.KeyType;
                    keyVers = SelectedKey.SelectedKeyVersion;
                }

                //convert caps to byte[]
                byte[] pcdCaps = null;
                // PcdCapsIn stays null unless UseCAPS is true, and the provider still receives the
                // entry with its null value.
                if (UseCAPS == true)
                {
                    pcdCaps = HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.HexString);
                }

                //convert input to byte[]
                byte[] divInput = null;
                // DivInput follows the same rule as the caps: it stays null unless
                // DiversifyAuthentication is true.
                if (DiversifyAuthentication == true)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.HexString);
                }

                //store all values in a dictionary (~arraylist)
                data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                data.ArgumentMap.Add("Layer4Authentication", new List<object>() { Layer4Auth, typeof(byte) });
                data.ArgumentMap.Add("BlockNo", new List<object>() { blockNo, typeof(ushort) });
                data.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVers, typeof(byte) });
                data.ArgumentMap.Add("PcdCapsIn", new List<object>() { pcdCaps, typeof(byte[]) });
                data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                data.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                // Each ArgumentMap entry is a two-item list: the value followed by its declared
                // type. The command name picks the provider operation.
                m_provider.ExecuteMfpCommand("FirstAuthenticateSL2", data);
			}));
        }

        /// <summary>
        /// Builds the same nine arguments as ExecuteFirstAuthCommand and differs only in the
        /// command name sent to the provider.
        /// </summary>
        private void ExecuteCmd_MfpFollowingAuthenticate(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                var data = new MfpData();
                byte Layer4Auth = Layer4Comm == true ? (byte)1 : (byte)0;
                ushort blockNo = HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.HexString);

                var keyNo = SelectedKeyNumber.Value;
                var keyVers = SelectedKeyVersion.Value;
                byte[] SWKey = null;
                var KeyType = "MIFARE";

                if (SWKeyStore == true)
                {
                    keyNo = SelectedKey.KeyNr;
                    SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                    KeyType = SelectedKey.KeyType;
                    keyVers = SelectedKey.SelectedKeyVersion;
                }

                //convert caps to byte[]
                byte[] pcdCaps = null;
                if (UseCAPS == true)
                {
                    pcdCaps = HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.HexString);
                }

                //convert input to byte[]
                byte[] divInput = null;
                if (DiversifyAuthentication == true)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.HexString);
                }

                //store all values in a dictionary (~arraylist)
                data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                data.ArgumentMap.Add("Layer4Authentication", new List<object>() { Layer4Auth, typeof(byte) });
                data.ArgumentMap.Add("BlockNo", new List<object>() { blockNo, typeof(ushort) });
                data.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVers, typeof(byte) });
                data.ArgumentMap.Add("PcdCapsIn", new List<object>() { pcdCaps, typeof(byte[]) });
                data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                data.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                m_provider.ExecuteMfpCommand("FollowingAuthenticateSL2", data);
            }));
        }

        /// <summary>
        /// Classic-style authentication of one block. It uses the UID of the card currently known
        /// to the ISO 14443A layer 4 model.
        /// </summary>
        private void ExecuteCmd_MfAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                var data = new MfpData();
                // Parses the block as a single byte, unlike the 16-bit parse used by the
                // authentication commands above.
                byte blockNr = SelectedMifareBlock.StringToByte(MaskType.HexString);
                // arg must be a string: "Key_A", in any case, gives 10, and any other string gives
                // 11. A null or non-string arg makes this Equals call throw.
                byte keyType = (arg as string).Equals("Key_A", StringComparison.InvariantCultureIgnoreCase)
                                   ? (byte)10
                                   : (byte)11;

                // Key number and version are widened to ushort here, and are declared as ushort in
                // the map.
                ushort keyNr = SelectedKeyNumber.Value;
                ushort keyVers = SelectedKeyVersion.Value;
                byte[] SWKey = null;
                byte[] UID = null;
                var KeyType = "MIFARE";

                if (SWKeyStore == true)
                {
                    keyNr = SelectedKey.KeyNr;
                    SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                    KeyType = SelectedKey.KeyType;
                    keyVers = SelectedKey.SelectedKeyVersion;
                }

                // Resolved by name on each run, so it always uses the layer 4 model's current UID.
                var Layer4Model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                // A missing UID is passed as null. Otherwise a copy is sent.
                UID = Layer4Model.CurrentL3UID != null ? Layer4Model.CurrentL3UID.Clone() as byte[] : null;


                data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });
                data.ArgumentMap.Add("KeyTypeAorB", new List<object>() { keyType, typeof(byte) });
                data.ArgumentMap.Add("KeyNumber", new List<object>() { keyNr, typeof(ushort) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVers, typeof(ushort) });
                data.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
                data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                data.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });

                m_provider.ExecuteMfpCommand("MFC Authenticate SL2", data);
            }));
        }

        private void ExecuteCmd_ResetAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                var data = new MfpData();
                // Sends an empty argument map. The command name, spelled as shown, selects the
                // provider operation.
                m_provider.ExecuteMfpCommand("ReseteAuthenticate", data);
			}));
        }

        /// <summary>
        /// Called by the observer when the presenter's key store changes. It re-clones the store,
        /// then tells this model's own subscribers.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleMfpPresenterModel presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();
            // Goes through the setter, which raises no notification. Subscribers learn of the
            // change only from the event below.
            KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            //  notify changes to other listeners
            var handler = m_KeyStoreChanged;
            // Passes m_KeyStoreModel, the clone just assigned, not the presenter's original store.
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Reads the rows in one MultiBlockRead when their addresses form an unbroken ascending
        /// run. Otherwise it hands off to readBlockByBlock. The list must hold at least one row.
        /// </summary>
        private void MFPBlockRead(object arg, ref List<MifareData> newList)   //Multiblock_Read
        {
            var Mfpdata = new MfpData();
            byte address = newList[0].Block.StringToByte(MaskType.HexString);
            // Contiguity test. For 04, 05, 06: 6 - 4 + 1 = 3, which equals the count, so one read
            // is used. For 04, 05, 08: 8 - 4 + 1 = 5 ≠ 3, so each block is read separately.
            if (newList[newList.Count - 1].Block.StringToByte(MaskType.HexString) - address + 1 != newList.Count)
            {
                readBlockByBlock(arg, ref newList);
                return;
            }
            // Convert.ToByte throws OverflowException for more than 255 rows.
            byte blocks = Convert.ToByte(newList.Count);

            Mfpdata.ArgumentMap.Add("BlockNumber", new List<object>() { address, typeof(byte) });
            Mfpdata.ArgumentMap.Add("NumberOfBlocks", new List<object>() { blocks, typeof(byte) });
            // The returned MfpData carries a Status and, on success, a byte array under "Data".
            var tData = m_provider.ExecuteMfpCommand("MultiBlockRead", Mfpdata);

            // When Status is not 0, the rows keep their old Data and no error is raised here.
            if (tData.Status == 0)
            {
                int index = 0;
                foreach (MifareData row in newList)
                {
                    // The result is cloned again on every pass. Each row then copies its own
                    // 16-byte slice from the copy.
                    var array = ((tData.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];

                    if (array != null)
                    {
                        var rowData = new byte[16];
                        // Row n takes bytes n×16 to n×16+15. For example, the third row (index 2)
                        // takes bytes 32 to 47. The reply must hold 16 bytes per row, or
                        // Array.Copy throws.
                        Array.Copy(array, (index * 16), rowData, 0, 16);
                        row.Data = rowData.ByteArrayToString2(MaskType.HexString);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Fallback path: issues one single-block MultiBlockRead per row, in list order.
        /// </summary>
        private void readBlockByBlock(object arg, ref List<MifareData> newList)
        {
            foreach (var item in newList)
            {
                var data = new MfpData();
                byte blockNr = item.Block.StringToByte(MaskType.HexString);
                byte blockCountNr = 1;

                data.ArgumentMap.Add("BlockNumber", new List<object>() { blockNr, typeof(byte) });
                data.ArgumentMap.Add("NumberOfBlocks", new List<object>() { blockCountNr, typeof(byte) });

                var tData = m_provider.ExecuteMfpCommand("MultiBlockRead", data);

                if (tData.Status == 0)
                {
                    var array = ((tData.ArgumentMap["Data"][0]) as byte[]).Clone() as byte[];

                    var item1 = item;
                    // Updates the matching grid row by case-insensitive Block text, rather than
                    // the list element itself. Rows not found in MifareClassicData are skipped.
                    var item_to_replace = MifareClassicData.Where(item_to_update => item_to_update.Block.Equals(item1.Block, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (item_to_replace != null)
                    {
                        item_to_replace.Data = array.ByteArrayToString2(MaskType.HexString);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the grid selection into a list, then chooses the bulk or per-block read from the
        /// selection checks.
        /// </summary>
        private void ExecuteCmd_MfReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                //refactored this part in a separated method
                List<MifareData> newList = new List<MifareData>(SelectedMifareClassicData.Count);
                // Every selected element must be a MifareData, or this cast in the foreach throws.
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    newList.Add(item);
                }
                // If the first check passes, the list is used in its current order.
                bool res = MFPDataGridManipulations.CheckForContinuosSelection(ref newList);
                if (res)
                {
                    MFPDataGridManipulations.removeTrailors(ref newList);
                    MFPBlockRead(arg, ref newList);
                }
                else
                {
                    res = MFPDataGridManipulations.CheckForContinuosSelectionReverse1(ref newList);
                    if (res)
                    {
                        // If the second check passes, the first element is rotated to the end
                        // before reading. MFPBlockRead takes its start address from the first
                        // element and tests it against the last, so order decides whether one bulk
                        // read is possible.
                        List<MifareData> removedElement = new List<MifareData>(1);
                        removedElement.Add(newList[0]);
                        newList.RemoveAt(0);     //Remove First Element
                        newList.Add(removedElement[0]);
                        MFPDataGridManipulations.removeTrailors(ref newList);
                        MFPBlockRead(arg, ref newList);
                    }
                    else
                    {
                        res = MFPDataGridManipulations.CheckForContinuosSelectionReverse2(ref newList);
                        if (res)
                        {
                            MFPDataGridManipulations.removeTrailors(ref newList);
                            // If the third check passes, the list is reversed into ascending
                            // order. For example, 06, 05, 04 becomes 04, 05, 06, which passes
                            // MFPBlockRead's contiguity test.
                            newList.Reverse();
                            MFPBlockRead(arg, ref newList);
                        }
                        else
                        {
                            // If no check passes, every block is read on its own.
                            readBlockByBlock(arg, ref newList);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Writes the rows with one MultiBlockWrite when their addresses form an unbroken ascending
        /// run, using the same test as MFPBlockRead. Otherwise it hands off to WriteBlockByBlock.
        /// </summary>
        private void MFPBlockWrite(object arg, ref List<MifareData> newList)
        {
            var data = new MfpData();
            byte address = newList[0].Block.StringToByte(MaskType.HexString);
            // Unlike WriteBlockByBlock, this bulk path asks for no trailer confirmation.
            if (newList[newList.Count - 1].Block.StringToByte(MaskType.HexString) - address + 1 != newList.Count)
            {
                WriteBlockByBlock(arg, ref newList);
                return;
            }
            byte noOfBlocks = Convert.ToByte(newList.Count);

            // Buffer of 16 bytes per row. Each row's Data must convert to at least 16 bytes, or
            // the copy throws. Any bytes beyond 16 are dropped.
            byte[] dataArray = new byte[newList.Count * 16];
            int count = 0;
            string rowdata;
            byte[] temprowdata;
            foreach (MifareData row in newList)
            {
                rowdata = row.Data;
                temprowdata = HexStringConverter.StringToByteArray(rowdata, MaskType.HexString);
                // Row n fills bytes n×16 onward, so the buffer keeps the list's order.
                Array.Copy(temprowdata, 0, dataArray, (count * 16), 16);
                count++;
            }

            data.ArgumentMap.Add("BlockNumber", new List<object>() { address, typeof(byte) });
            data.ArgumentMap.Add("NumberOfBlocks", new List<object>() { noOfBlocks, typeof(byte) });
            data.ArgumentMap.Add("Data", new List<object>() { dataArray, typeof(byte[]) });

            // The reply is not checked, so a failed write is not reported here.
            m_provider.ExecuteMfpCommand("MultiBlockWrite", data);
        }

        /// <summary>
        /// Writes each row with its own single-block MultiBlockWrite. Trailer rows need a Yes from
        /// the user first.
        /// </summary>
        private void WriteBlockByBlock(object arg, ref List<MifareData> newList)
        {
            foreach (var item in newList)
            {
                MessageBoxResult result = MessageBoxResult.No;
                var data = new MfpData();
                byte blockNr = item.Block.StringToByte(MaskType.HexString);
                byte blockCountNr = 1;
                byte[] dataArray = item.Data.StringToByteArray(MaskType.HexString);
                // A warning appears when you try to write on the trailor block                                                                

                if (((blockNr < 128) && ((blockNr % 4) == 3)) || ((blockNr > 127) && ((blockNr % 16) == 15)))
                {
                    // Reached for trailer addresses. For example, 07 gives 7 % 4 = 3 (below 128),
                    // and 143 gives 143 % 16 = 15 (above 127). Such blocks prompt before writing.
                    string sMessageBoxText = "Do you really want to write to Sector Trailer?";
                    string sCaption = "Access Condtions Edit Warning";
                    MessageBoxButton btnMessageBox = MessageBoxButton.YesNo;
                    MessageBoxImage icnMessageBox = MessageBoxImage.Exclamation;

                    // Show message box
                    result = MessageBox.Show(sMessageBoxText, sCaption, btnMessageBox, icnMessageBox);
                    // Choosing No skips only this block. The loop goes on to the next row.
                    if (result == MessageBoxResult.Yes)
                    {
                        data.ArgumentMap.Add("BlockNumber", new List<object>() { blockNr, typeof(byte) });
                        data.ArgumentMap.Add("NumberOfBlocks", new List<object>() { blockCountNr, typeof(byte) });
                        data.ArgumentMap.Add("Data", new List<object>() { dataArray, typeof(byte[]) });

                        m_provider.ExecuteMfpCommand("MultiBlockWrite", data);
                    }
                }
                else
                {
                    // Non-trailer rows are written without asking.
                    data.ArgumentMap.Add("BlockNumber", new List<object>() { blockNr, typeof(byte) });
                    data.ArgumentMap.Add("NumberOfBlocks", new List<object>() { blockCountNr, typeof(byte) });
                    data.ArgumentMap.Add("Data", new List<object>() { dataArray, typeof(byte[]) });

                    m_provider.ExecuteMfpCommand("MultiBlockWrite", data);
                }
            }
        }

        /// <summary>
        /// Mirrors ExecuteCmd_MfReadCommand: the same selection checks and reordering, ending in a
        /// bulk or per-block write.
        /// </summary>
        private void ExecuteCmd_MfWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                //refactored this part in a separated method
                List<MifareData> newList = new List<MifareData>(SelectedMifareClassicData.Count);
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    newList.Add(item);
                }
                bool res = MFPDataGridManipulations.CheckForContinuosSelection(ref newList);
                if (res)
                {
                    MFPDataGridManipulations.removeTrailors(ref newList);
                    MFPBlockWrite(arg, ref newList);
                }
                else
                {
                    res = MFPDataGridManipulations.CheckForContinuosSelectionReverse1(ref newList);
                    if (res)
                    {
                        List<MifareData> removedElement = new List<MifareData>(1);
                        removedElement.Add(newList[0]);
                        newList.RemoveAt(0);     //Remove First Element
                        newList.Add(removedElement[0]);
                        MFPDataGridManipulations.removeTrailors(ref newList);
                        MFPBlockWrite(arg, ref newList);
                    }
                    else
                    {
                        res = MFPDataGridManipulations.CheckForContinuosSelectionReverse2(ref newList);
                        if (res)
                        {
                            MFPDataGridManipulations.removeTrailors(ref newList);
                            newList.Reverse();
                            MFPBlockWrite(arg, ref newList);
                        }
                        else
                        {
                            WriteBlockByBlock(arg, ref newList);
                        }
                    }
                }
			}));
        }

        /// <summary>
        /// Sends one MFC Increment per selected row, each with the same SelectedValue amount.
        /// </summary>
        private void ExecuteCmd_MfIncrementCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    var data = new MfpData();
                    byte blockNr = item.Block.StringToByte(MaskType.HexString);

                    // value to store
                    int value4Store = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);

                    // convert into 4 bytes
                    byte[] value4StoreByteArray = new byte[4];
                    // Packs the value least significant byte first. For example, 300 (0x12C)
                    // becomes 2C 01 00 00, and -1 becomes FF FF FF FF.
                    value4StoreByteArray[0] = (byte)value4Store;
                    value4StoreByteArray[1] = (byte)(value4Store >> 8);
                    value4StoreByteArray[2] = (byte)(value4Store >> 16);
                    value4StoreByteArray[3] = (byte)(value4Store >> 24);

                    data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });
                    data.ArgumentMap.Add("Data", new List<object>() { value4StoreByteArray, typeof(byte[]) });

                    // The value is parsed again for every row. An unparsable SelectedValue
                    // therefore fails on the first row.
                    m_provider.ExecuteMfpCommand("MFC Increment", data);
                }
            }));
        }

        /// <summary>
        /// Same as increment, but sends MFC Decrement with the same little-endian four-byte amount.
        /// </summary>
        private void ExecuteCmd_MfDecrementCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    var data = new MfpData();
                    byte blockNr = item.Block.StringToByte(MaskType.HexString);

                    // value to store
                    int value4Store = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);

                    // convert into 4 bytes
                    byte[] value4StoreByteArray = new byte[4];
                    value4StoreByteArray[0] = (byte)value4Store;
                    value4StoreByteArray[1] = (byte)(value4Store >> 8);
                    value4StoreByteArray[2] = (byte)(value4Store >> 16);
                    value4StoreByteArray[3] = (byte)(value4Store >> 24);

                    data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });
                    data.ArgumentMap.Add("Data", new List<object>() { value4StoreByteArray, typeof(byte[]) });

                    m_provider.ExecuteMfpCommand("MFC Decrement", data);
                }
			}));
        }

        /// <summary>
        /// Sends one MFC Restore per selected row, carrying only the block number.
        /// </summary>
        private void ExecuteCmd_MfRestoreCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    var data = new MfpData();
                    byte blockNr = item.Block.StringToByte(MaskType.HexString);

                    data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });

                    m_provider.ExecuteMfpCommand("MFC Restore", data);
                }
			}));
        }

        /// <summary>
        /// For each selected row, sends its full Data as the value block, together with the row's
        /// DestBlock as the destination address.
        /// </summary>
        private void ExecuteCmd_MfValueWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    var data = new MfpData();
                    byte blockNr = item.Block.StringToByte(MaskType.HexString);
                    byte[] valueBlockFormat = item.Data.StringToByteArray(MaskType.HexString);
                    // Parsed from DestBlock and sent under "DestAddress". The constructor sets
                    // DestBlock equal to the row's own block.
                    byte srcAddress = item.DestBlock.StringToByte(MaskType.HexString);

                    data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });
                    data.ArgumentMap.Add("Data", new List<object>() { valueBlockFormat, typeof(byte[]) });
                    data.ArgumentMap.Add("DestAddress", new List<object>() { srcAddress, typeof(byte) });

                    m_provider.ExecuteMfpCommand("MFC Value Write", data);
                }
			}));
        }

        /// <summary>
        /// Sends one MFC Transfer per selected row, carrying only the block number.
        /// </summary>
        private void ExecuteCmd_MfTransferCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    var data = new MfpData();
                    byte blockNr = item.Block.StringToByte(MaskType.HexString);

                    data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });

                    m_provider.ExecuteMfpCommand("MFC Transfer", data);
                }
			}));
        }

        /// <summary>
        /// Sets the store flags from the radio button's string parameter.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                // Any string other than "HW_KEY" or "SW_KEY" falls back to the hardware store. A
                // non-string arg makes this cast throw.
                switch ((string)arg)
				{
					case "HW_KEY":
						HWKeyStore = true;
                        SWKeyStore = false;
						break;
					case "SW_KEY":
						HWKeyStore = false;
						SWKeyStore = true;
						break;
					default:
						HWKeyStore = true;
						SWKeyStore = false;
						break;
				}
			}));
        }

        /// <summary>
        /// Writes the selected special rows in one Write command, with encryption and MAC flags
        /// taken from the WriteSpecial options.
        /// </summary>
        private void ExecuteCmd_MfpWriteSpecialCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
			{
                var data = new MfpData();
                // A null option counts as off, giving 0.
                byte encrypted = Encryption_WriteSpecial == true ? (byte)1 : (byte)0;
                byte maced = MAConResponse_WriteSpecial == true ? (byte)1 : (byte)0;

                // The start block is read as a 16-bit number from the first selected row. The rows
                // are sent in selection order, not sorted.
                ushort blockNr = (SelectedMifareSpecialData[0] as MifareData).Block.StringToUShort(MaskType.HexString);
                byte noOfBlocks = Convert.ToByte(SelectedMifareSpecialData.Count);
                // Buffer of 16 bytes per selected row. Each row's Data must convert to at least 16
                // bytes, or Array.Copy throws.
                var allData = new byte[SelectedMifareSpecialData.Count * 16];
                int rdaa = 0;
                foreach (MifareData row in SelectedMifareSpecialData)
                {
                    var rData = row.Data;
                    byte[] rdata = rData.StringToByteArray(MaskType.HexString);
                    Array.Copy(rdata, 0, allData, rdaa * 16, 16);
                    rdaa++;
                }

                data.ArgumentMap.Add("Encrypted", new List<object>() { encrypted, typeof(byte) });
                data.ArgumentMap.Add("Maced", new List<object>() { maced, typeof(byte) });
                data.ArgumentMap.Add("BlockNumber", new List<object>() { blockNr, typeof(ushort) });
                data.ArgumentMap.Add("NumberOfBlocks", new List<object>() { noOfBlocks, typeof(byte) });
                data.ArgumentMap.Add("Data", new List<object>() { allData, typeof(byte[]) });

                // The reply is not checked, and the special rows are not updated from it.
                m_provider.ExecuteMfpCommand("Write", data);
			}));
        }

        #endregion
    }
}
