/*
 * Holds the state of the Security Level 1 page and turns its buttons into provider commands. The
 * constructor resolves the named MFP provider and fills each selection list with fixed ranges,
 * including a 256-row grid of Classic blocks marked as data or sector trailer. Each command is a
 * RelayCommand created on first use; its action is queued on the dispatcher, reads the current
 * selections when it runs and sends one ArgumentMap per provider call. Key material comes from the
 * chosen key number and version or, with the software store selected, from a private copy of the
 * presenter's key store, refreshed whenever that store changes. Serialize and Deserialize persist
 * the selections in one fixed order.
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
    /// Model of the SL1 page: the MIFARE Classic commands on the sectors of a card in SL1 (a
    /// MIFARE Plus in SL1, or a Classic card: the Classic page's "Data Processing" shows this
    /// model too), UID personalization and the SL1 AES authentication. The EV1 page's model
    /// derives from it and sends the EV1 commands.
    /// </summary>
    public class SL1Model : BaseModel, ISL1Model
    {
        #region members

        /// <summary>
        /// These nullable flags are tested with "== true", so null counts as unchecked. The page
        /// starts with the hardware key store selected.
        /// </summary>
        private Nullable<bool> m_DiversifyAuthentication = false;
        private Nullable<bool> m_UseCAPS = false;
        private Nullable<bool> m_HWKeyStore = true;
        private Nullable<bool> m_SWKeyStore = false;
        private Nullable<bool> m_Layer4Comm = false;
        /// <summary>
        /// 0 selects the software key store, and any other value selects the hardware one.
        /// </summary>
        private int m_currentKeyType;
        /// <summary>
        /// The provider is set once in the constructor and used by every command, including the EV1
        /// model's TMI commands.
        /// </summary>
        protected readonly IProvider m_provider;
        protected readonly IUnityContainer m_container;
        private List<String> m_PersonalizeList;
        private String m_SelectedPersonalize;
        private List<String> m_MifareBlockList;
        private String m_SelectedMifareBlock;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey;
        private IKeyStoreSWModel m_DeserializedSelectedKey;
        /// <summary>
        /// The observer watches the presenter's key store, not the local copy, so
        /// KeyStoreItemChanged runs when the shared store changes.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<String> m_DivInputList;
        private String m_SelectedDivInput;
        private ObservableCollection<String> m_CAPSList;
        private String m_SelectedCAPS;
        private ObservableCollection<MifareData> m_MifareClassicData;
        private IList m_SelectedMifareClassicData;
        private ObservableCollection<String> m_ValueList;
        private String m_SelectedValue;
        private RelayCommand m_FirstAuthCommand;
        private RelayCommand m_Cmd_MfpFollowingAuthenticate;
        private RelayCommand m_Cmd_ResetAuthCommand;
        private RelayCommand m_Cmd_MfPersonalizeCommand;
        private RelayCommand m_Cmd_MfAuthCommand;
        private RelayCommand m_Cmd_MfReadCommand;
        private RelayCommand m_Cmd_MfWriteCommand;
        private RelayCommand m_Cmd_MfIncrementCommand;
        private RelayCommand m_Cmd_MfDecrementCommand;
        private RelayCommand m_Cmd_MfRestoreCommand;
        private RelayCommand m_Cmd_MfValueWriteCommand;
        private RelayCommand m_Cmd_MfTransferCommand;
        private RelayCommand m_Cmd_MfEditAC;
        /// <summary>
        /// This lock guards adding and removing KeyStoreChanged handlers; raising the event does
        /// not take it.
        /// </summary>
        private readonly object m_eventLock = new object();
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        /// <summary>
        /// The provider commands this page sends for the SL1 AES authentication, the Classic
        /// authentication and the UID personalization; the EV1 page sends its own.
        /// </summary>
        protected string m_firstAuthCommand = "FirstAuthenticateSL1";
        protected string m_followingAuthCommand = "FollowingAuthenticateSL1";
        protected string m_mfcAuthCommand = "MFC Authenticate";
        protected string m_personalizeCommand = "PersonalizeUID";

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

        #region constructor

        public SL1Model(IUnityContainer container)
            : this("Security Level 1", container)
        {
        }

        /// <summary>
        /// Both public constructors end here, so every list below exists before any property or
        /// command is used.
        /// </summary>
        protected SL1Model(string commandName, IUnityContainer container)
            : base(commandName, container)
        {
            m_container = container;
            // The provider is resolved once by name from the Unity container.
            m_provider = container.Resolve<IProvider>("Mfp Provider");

            // UID personalization options of the Classic commands: UIDF0 (7-byte UID) to UIDF3.
            m_PersonalizeList = new List<string> { "UIDF0", "UIDF1", "UIDF2", "UIDF3" };
            m_SelectedPersonalize = m_PersonalizeList.First();

            // The data blocks 0x0000 to 0x00FF, then the keys of the SL1 AES authentication
            // (0x9000 to 0x9004); the Classic page keeps only the data blocks.
            m_MifareBlockList = new List<string>();
            // Byte.MaxValue is 255, so this adds 256 data-block entries, "0000" to "00FF"; with
            // the five key addresses below, the list holds 261 entries.
            for (int address = 0; address <= Byte.MaxValue; address++)
            {
                m_MifareBlockList.Add(String.Format("{0:X4}", address));
            }
            for (int address = 0x9000; address <= 0x9004; address++)
            {
                m_MifareBlockList.Add(String.Format("{0:X4}", address));
            }
            m_SelectedMifareBlock = m_MifareBlockList.First();

            m_KeyNumbers = new Dictionary<string, byte>();
            // This adds 128 key numbers, "00" to "7F", each mapped to its byte value.
            for (int i = 0; i <= 0x7F; i++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersionContainer = new Dictionary<string, byte>();
            // This adds 256 key versions, "00" to "FF", each mapped to its byte value.
            for (int i = 0; i <= 0xFF; i++)
            {
                m_KeyVersionContainer.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();

            // These are two preset 16-byte diversification inputs written as 32 hex characters.
            // The selection is converted only when DiversifyAuthentication is checked.
            m_DivInputList = new ObservableCollection<string>() { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };
            m_SelectedDivInput = m_DivInputList.First();

            // These are two preset 6-byte PCD capabilities, 12 hex characters each, sent only when
            // UseCAPS is checked.
            m_CAPSList = new ObservableCollection<string>() { "000000000000", "FFFFFFFFFFFF" };
            m_SelectedCAPS = m_CAPSList.First();

            // 256 blocks: below 128 every fourth block is a sector trailer, above every sixteenth.
            m_MifareClassicData = new ObservableCollection<MifareData>();
            for (int address = 0; address <= 255; address++)
            {
                string block = String.Format("{0:X4}", address);
                // Each row starts as 16 zero bytes in 32 hex characters, with its type from
                // IsTrailer. 40 of the 256 rows are trailers: 32 below block 128 and 8 from 128
                // up.
                m_MifareClassicData.Add(new MifareData(block, "00000000000000000000000000000000", "???", block,
                                                       IsTrailer((byte)address) ? "Trailer" : "Data"));
            }
            // The first row is selected at start, so the block commands act on block 0000 until
            // the selection changes.
            m_SelectedMifareClassicData = new List<MifareData>() { m_MifareClassicData.First() };

            // The value list starts with "1", a decimal amount for increment and decrement.
            m_ValueList = new ObservableCollection<string>() { "1" };
            m_SelectedValue = m_ValueList.First();
        }

        #endregion

        #region property

        public Nullable<bool> HWKeyStore
        {
            get { return m_HWKeyStore; }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        public Nullable<bool> SWKeyStore
        {
            get { return m_SWKeyStore; }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        public List<String> PersonalizeList
        {
            get { return m_PersonalizeList; }
            set
            {
                m_PersonalizeList = value;
                Notify("PersonalizeList");
            }
        }

        public String SelectedPersonalize
        {
            get { return m_SelectedPersonalize; }
            set
            {
                m_SelectedPersonalize = value;
                Notify("SelectedPersonalize");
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
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }

        public Nullable<bool> UseCAPS
        {
            get { return m_UseCAPS; }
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
        /// A copy of the presenter's shared key store; later changes come through
        /// KeyStoreItemChanged.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter is resolved on every read. The clone below is made only on the
                // first read, and the observer is registered only once.
                ModuleMfpPresenterModel presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    // A clone, so choices on this page leave the presenter's store as it is. The
                    // whole copy is replaced, not updated, when the shared store changes.
                    m_KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    m_observer =
                        new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel).
                            RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            // The setter raises no change notification; KeyStoreItemChanged raises KeyStoreChanged
            // itself after setting it.
            set { m_KeyStoreModel = value; }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // On each read, KeyStoreHelpers.GetSelectedKey chooses from the current key, the
                // deserialized key and the local store, and the result is kept. Reading
                // KeyStoreModel here also creates the copy and the observer on first use.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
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

        /// <summary>
        /// 0 is the software key store, anything else the hardware one; a SAM reader forces the
        /// hardware store.
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // This getter has side effects. While the profile's SAM flag is 1 it forces the
                // hardware store, and every read reapplies the HW/SW flags, which raises their
                // notifications.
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
                // A choice made in the view clears the SAM flag, so later reads no longer force
                // the hardware store.
                ProfileModel.SamReaderFlag = 0;
                KeyStore_TypeSelection(value);
            }
        }

        public void KeyStore_TypeSelection(int KeyType)
        {
            // Exactly one flag ends up true. Type 0 gives SWKeyStore true and HWKeyStore false;
            // type 1 or 2 gives the reverse.
            HWKeyStore = KeyType != 0;
            SWKeyStore = KeyType == 0;
        }

        public ICommand Cmd_MfpFirstAuthCommand
        {
            // Each command is created on first access and cached. Every command except Edit AC
            // uses CanExecuteCommand.
            get { return m_FirstAuthCommand ?? (m_FirstAuthCommand = new RelayCommand(ExecuteFirstAuthCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfpFollowingAuthenticate
        {
            get { return m_Cmd_MfpFollowingAuthenticate ?? (m_Cmd_MfpFollowingAuthenticate = new RelayCommand(ExecuteCmd_MfpFollowingAuthenticate, CanExecuteCommand)); }
        }

        public ICommand Cmd_ResetAuthCommand
        {
            get { return m_Cmd_ResetAuthCommand ?? (m_Cmd_ResetAuthCommand = new RelayCommand(ExecuteCmd_ResetAuthCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfPersonalizeCommand
        {
            get { return m_Cmd_MfPersonalizeCommand ?? (m_Cmd_MfPersonalizeCommand = new RelayCommand(ExecuteCmd_MfPersonalizeCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// The button passes "Key_A" or "Key_B".
        /// </summary>
        public ICommand Cmd_MfAuthCommand
        {
            get { return m_Cmd_MfAuthCommand ?? (m_Cmd_MfAuthCommand = new RelayCommand(ExecuteCmd_MfAuthCommand, CanExecuteCommand)); }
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
            // These lambdas ignore the command parameter. Each fixes the provider command name and
            // whether a value is sent with it.
            get { return m_Cmd_MfIncrementCommand ?? (m_Cmd_MfIncrementCommand = new RelayCommand(arg => ExecuteValueCommand("MFC Increment", true), CanExecuteCommand)); }
        }

        public ICommand Cmd_MfDecrementCommand
        {
            get { return m_Cmd_MfDecrementCommand ?? (m_Cmd_MfDecrementCommand = new RelayCommand(arg => ExecuteValueCommand("MFC Decrement", true), CanExecuteCommand)); }
        }

        public ICommand Cmd_MfRestoreCommand
        {
            get { return m_Cmd_MfRestoreCommand ?? (m_Cmd_MfRestoreCommand = new RelayCommand(arg => ExecuteValueCommand("MFC Restore", false), CanExecuteCommand)); }
        }

        public ICommand Cmd_MfTransferCommand
        {
            get { return m_Cmd_MfTransferCommand ?? (m_Cmd_MfTransferCommand = new RelayCommand(arg => ExecuteValueCommand("MFC Transfer", false), CanExecuteCommand)); }
        }

        public ICommand Cmd_MfValueWriteCommand
        {
            get { return m_Cmd_MfValueWriteCommand ?? (m_Cmd_MfValueWriteCommand = new RelayCommand(ExecuteCmd_MfValueWriteCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfEditAC
        {
            get { return m_Cmd_MfEditAC ?? (m_Cmd_MfEditAC = new RelayCommand(ExecuteCmd_MfEditACCommand, CanExecuteEditACCommand)); }
        }

        #endregion

        #region methods

        /// <summary>
        /// Does nothing; the page's work is done in the command handlers.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Deserialize reads the same values in the same order.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The order is the stored format: 17 values, read back by Deserialize in the same
            // sequence. Data saved in one order and read in another lands in the wrong fields.
            formatter.Serialize(stream, m_SelectedPersonalize);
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
            // The whole grid is saved, with the data of all 256 rows. The lists built in the
            // constructor are not saved, because each construction rebuilds them.
            formatter.Serialize(stream, m_MifareClassicData);
            formatter.Serialize(stream, m_ValueList);
            // A null selection is saved as the value list's last entry, so Deserialize gets a
            // string here.
            formatter.Serialize(stream, m_SelectedValue == null ? m_ValueList.Last() : m_SelectedValue);
            // The key is saved through the SelectedKey getter, so it is the key the helper
            // resolves at save time.
            formatter.Serialize(stream, SelectedKey);
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Property setters are used so the view is notified of each restored value.
            // DivInputList, CAPSList, the grid and ValueList are replaced as whole objects.
            SelectedPersonalize = (string)formatter.Deserialize(stream);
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
            // SelectedMifareClassicData is not updated here, so it can still hold rows of the
            // earlier collection. The read and Edit AC commands therefore look grid rows up by
            // Block.
            MifareClassicData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
            ValueList = (ObservableCollection<string>)formatter.Deserialize(stream);
            SelectedValue = (string)formatter.Deserialize(stream);
            // This is not assigned to SelectedKey. The SelectedKey getter passes it to
            // KeyStoreHelpers.GetSelectedKey on its next read.
            m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
        }

        #endregion

        #region commands

        protected bool CanExecuteCommand(object arg)
        {
            // Every command except Edit AC is enabled exactly when the provider says it can
            // execute an MFP command, so they switch on and off together.
            return m_provider.CanExecuteMfpCommand();
        }

        private static bool IsTrailer(byte block)
        {
            // Below 128, sectors have four blocks with the trailer at offset 3; from 128 up,
            // sectors have sixteen blocks. For example, blocks 7 and 127 are trailers, 128 is
            // data, and 143 (0x8F) and 255 are trailers.
            return (block < 128) ? (block % 4) == 3 : (block % 16) == 15;
        }

        /// <summary>
        /// The access-condition editor opens for one selected sector trailer.
        /// </summary>
        private bool CanExecuteEditACCommand(object arg)
        {
            // With no row or several rows selected, the button stays disabled.
            if (SelectedMifareClassicData.Count != 1)
                return false;
            var row = SelectedMifareClassicData.OfType<MifareData>().First();
            // For example, a row with block "0007" enables the button and "0008" does not.
            return !String.IsNullOrEmpty(row.Block) && IsTrailer(row.Block.StringToByte(MaskType.HexString));
        }

        /// <summary>
        /// Bytes 6 to 8 of the trailer go to the access-condition dialog, and come back from it
        /// into the row.
        /// </summary>
        private void ExecuteCmd_MfEditACCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // The access bits come from the selected row, but the result is written to the
                // grid row with the same Block, found by value.
                var row = SelectedMifareClassicData.OfType<MifareData>().First();
                var mifaredata = MifareClassicData.Where(item => item.Block.Equals(row.Block)).First();

                // Data holds 32 hex characters. Characters 12 to 17 are bytes 6 to 8, the access
                // bits that follow the 6-byte key A in a Classic sector trailer.
                AccessConditions ac = new AccessConditions(row.Data.Substring(12, 6));
                ac.Owner = Application.Current.MainWindow;
                // ShowDialog blocks until the dialog closes. The outcome is then read from static
                // members of AccessConditions.
                ac.ShowDialog();
                ac.Close();

                if (AccessConditions.okbuttonclicked == true)
                {
                    // The round trip through bytes rewrites AccessString in the converter's hex
                    // form. The first byte (two characters) is then dropped, and the rest replaces
                    // characters 12 to 17.
                    byte[] access = HexStringConverter.StringToByteArray(AccessConditions.AccessString, MaskType.HexString);
                    string acString = HexStringConverter.ByteArrayToString(access, MaskType.HexString);
                    acString = acString.Substring(2, acString.Length - 2);
                    // This keeps characters 0 to 11 (key A) and 18 to 31 (byte 9 and key B). Only
                    // the grid row changes; nothing reaches the card until Write runs.
                    mifaredata.Data = row.Data.Substring(0, 12) + acString + row.Data.Substring(18, 14);
                }
            }));
        }

        /// <summary>
        /// The key block the SL1 AES authentication names.
        /// </summary>
        protected virtual string AuthenticationBlock
        {
            // The EV1 model overrides this to read its own key-block list instead of
            // SelectedMifareBlock.
            get { return SelectedMifareBlock; }
        }

        /// <summary>
        /// The argument map of the SL1 AES authentication; the key comes from the selected software
        /// key when the software key store is in use.
        /// </summary>
        private MfpData AuthenticationData()
        {
            var data = new MfpData();
            // An unset Layer4Comm compares false with "== true", so 0 is sent.
            byte layer4Auth = Layer4Comm == true ? (byte)1 : (byte)0;
            // The string is parsed as hex: "9000" becomes 0x9000 and "00FF" becomes 0x00FF.
            ushort blockNo = HexStringConverter.StringToUShort(AuthenticationBlock, MaskType.HexString);
            var keyNo = SelectedKeyNumber.Value;
            var keyVers = SelectedKeyVersion.Value;
            byte[] swKey = null;
            var keyType = "MIFARE";

            // With the software store, the key number, version and type come from the selected
            // software key instead of the lists. Its key bytes are cloned, so the provider gets
            // its own array. With the hardware store, SWKey stays null and KeyType stays "MIFARE".
            if (SWKeyStore == true)
            {
                keyNo = SelectedKey.KeyNr;
                swKey = SelectedKey.SelectedKey.Clone() as byte[];
                keyType = SelectedKey.KeyType;
                keyVers = SelectedKey.SelectedKeyVersion;
            }

            // Options that are off are sent as null entries, not left out, so the map always has
            // the same nine keys.
            byte[] pcdCaps = UseCAPS == true ? HexStringConverter.StringToByteArray(SelectedCAPS, MaskType.HexString) : null;
            byte[] divInput = DiversifyAuthentication == true ? HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.HexString) : null;

            data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
            data.ArgumentMap.Add("Layer4Authentication", new List<object>() { layer4Auth, typeof(byte) });
            data.ArgumentMap.Add("BlockNo", new List<object>() { blockNo, typeof(ushort) });
            data.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(byte) });
            data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVers, typeof(byte) });
            data.ArgumentMap.Add("PcdCapsIn", new List<object>() { pcdCaps, typeof(byte[]) });
            data.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
            data.ArgumentMap.Add("SWKey", new List<object>() { swKey, typeof(byte[]) });
            data.ArgumentMap.Add("KeyType", new List<object>() { keyType, typeof(string) });
            return data;
        }

        private void ExecuteFirstAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // The map is built when the queued call runs, so it reflects the selections at
                // that moment, not at the click. First and following authentication send the same
                // map under different command names.
                m_provider.ExecuteMfpCommand(m_firstAuthCommand, AuthenticationData());
            }));
        }

        private void ExecuteCmd_MfpFollowingAuthenticate(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                m_provider.ExecuteMfpCommand(m_followingAuthCommand, AuthenticationData());
            }));
        }

        private void ExecuteCmd_ResetAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Sends an empty argument map.
                m_provider.ExecuteMfpCommand("ReseteAuthenticate", new MfpData());
            }));
        }

        /// <summary>
        /// UIDF0 to UIDF3 are the personalization types 0x00, 0x40, 0x20 and 0x60.
        /// </summary>
        private void ExecuteCmd_MfPersonalizeCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                byte[] types = { 0x00, 0x40, 0x20, 0x60 };
                var data = new MfpData();
                // The type follows the selected entry's position in PersonalizeList: UIDF2 is
                // index 2, so 0x20. A selection not in the list gives IndexOf -1, which is clamped
                // to 0 and gives type 0x00.
                data.ArgumentMap.Add("Type", new List<object>() { types[Math.Max(0, PersonalizeList.IndexOf(SelectedPersonalize))], typeof(byte) });
                m_provider.ExecuteMfpCommand(m_personalizeCommand, data);
            }));
        }

        /// <summary>
        /// Classic authentication of the selected block with key A ("Key_A") or key B; the UID is
        /// the one the ISO14443-3 page last activated.
        /// </summary>
        private void ExecuteCmd_MfAuthCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                var data = new MfpData();
                // Classic commands take a one-byte block number, unlike the ushort of the AES
                // authentication.
                byte blockNr = SelectedMifareBlock.StringToByte(MaskType.HexString);
                // 10 is sent for key A, and 11 for anything else, including a null or non-string
                // parameter.
                byte keyType = "Key_A".Equals(arg as string, StringComparison.InvariantCultureIgnoreCase) ? (byte)10 : (byte)11;
                // The key number and version are widened and sent as ushort, where
                // AuthenticationData sends bytes.
                ushort keyNr = SelectedKeyNumber.Value;
                ushort keyVers = SelectedKeyVersion.Value;
                byte[] swKey = null;
                var keyStoreType = "MIFARE";

                if (SWKeyStore == true)
                {
                    keyNr = SelectedKey.KeyNr;
                    swKey = SelectedKey.SelectedKey.Clone() as byte[];
                    keyStoreType = SelectedKey.KeyType;
                    keyVers = SelectedKey.SelectedKeyVersion;
                }

                var layer4Model = m_container.Resolve<ISO14443AL4Model>("ISO14443A Layer 4");
                // The UID is copied when the layer 4 model holds one and is sent as null
                // otherwise.
                byte[] uid = layer4Model.CurrentL3UID != null ? layer4Model.CurrentL3UID.Clone() as byte[] : null;

                data.ArgumentMap.Add("UseSWKeyStore", new List<object>() { SWKeyStore, typeof(bool) });
                data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });
                data.ArgumentMap.Add("KeyTypeAorB", new List<object>() { keyType, typeof(byte) });
                data.ArgumentMap.Add("KeyNumber", new List<object>() { keyNr, typeof(ushort) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { keyVers, typeof(ushort) });
                data.ArgumentMap.Add("UID", new List<object>() { uid, typeof(byte[]) });
                data.ArgumentMap.Add("SWKey", new List<object>() { swKey, typeof(byte[]) });
                data.ArgumentMap.Add("KeyType", new List<object>() { keyStoreType, typeof(string) });
                m_provider.ExecuteMfpCommand(m_mfcAuthCommand, data);
            }));
        }

        /// <summary>
        /// One read a selected block; a block read fills its row in the grid.
        /// </summary>
        private void ExecuteCmd_MfReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // ToList takes a snapshot of the selection, so a change to the selection during
                // the loop does not affect it. Each block is one provider call.
                foreach (MifareData item in SelectedMifareClassicData.OfType<MifareData>().ToList())
                {
                    var data = new MfpData();
                    data.ArgumentMap.Add("BlockNo", new List<object>() { item.Block.StringToByte(MaskType.HexString), typeof(byte) });
                    var result = m_provider.ExecuteMfpCommand("MFC Read", data);
                    // Only a result with status 0 updates the grid. A failed or null result leaves
                    // the row as it was, and the loop goes on.
                    if (result != null && result.Status == 0)
                    {
                        // The match is by Block ignoring case, so the grid row is found even when
                        // the selected item is another object with the same address.
                        var row = MifareClassicData.FirstOrDefault(r => r.Block.Equals(item.Block, StringComparison.InvariantCultureIgnoreCase));
                        if (row != null)
                            row.Data = ((byte[])result.ArgumentMap["Data"][0]).ByteArrayToString2(MaskType.HexString);
                    }
                }
            }));
        }

        /// <summary>
        /// One write a selected block; a sector trailer is written only after a Yes.
        /// </summary>
        private void ExecuteCmd_MfWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                foreach (MifareData item in SelectedMifareClassicData.OfType<MifareData>().ToList())
                {
                    byte blockNr = item.Block.StringToByte(MaskType.HexString);
                    // The question is asked once for each selected trailer. No skips that block
                    // only, and the other selected blocks are still written.
                    if (IsTrailer(blockNr) &&
                        MessageBox.Show("Do you really want to write to Sector Trailer?", "Access Condtions Edit Warning",
                                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                    {
                        continue;
                    }
                    var data = new MfpData();
                    data.ArgumentMap.Add("BlockNo", new List<object>() { blockNr, typeof(byte) });
                    // The bytes sent are the row's current Data in the grid, including any change
                    // made by Edit AC.
                    data.ArgumentMap.Add("Data", new List<object>() { item.Data.StringToByteArray(MaskType.HexString), typeof(byte[]) });
                    m_provider.ExecuteMfpCommand("MFC Write", data);
                }
            }));
        }

        /// <summary>
        /// Increment and decrement send the selected value (decimal) as 4 bytes, least significant
        /// first; restore and transfer send only the block.
        /// </summary>
        private void ExecuteValueCommand(string commandName, bool withValue)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                foreach (MifareData item in SelectedMifareClassicData.OfType<MifareData>().ToList())
                {
                    var data = new MfpData();
                    data.ArgumentMap.Add("BlockNo", new List<object>() { item.Block.StringToByte(MaskType.HexString), typeof(byte) });
                    if (withValue)
                    {
                        // SelectedValue is parsed as a decimal number. With BitConverter on a
                        // little-endian machine, "1" gives 01 00 00 00 and "300" gives 2C 01 00
                        // 00.
                        int value = HexStringConverter.StringToInt(SelectedValue, MaskType.Number);
                        data.ArgumentMap.Add("Data", new List<object>() { BitConverter.GetBytes(value), typeof(byte[]) });
                    }
                    // There is one provider call per selected block, each with the same value.
                    m_provider.ExecuteMfpCommand(commandName, data);
                }
            }));
        }

        /// <summary>
        /// Writes the row's 16 bytes as they stand, with its DestBlock as the address byte.
        /// </summary>
        private void ExecuteCmd_MfValueWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                foreach (MifareData item in SelectedMifareClassicData.OfType<MifareData>().ToList())
                {
                    var data = new MfpData();
                    data.ArgumentMap.Add("BlockNo", new List<object>() { item.Block.StringToByte(MaskType.HexString), typeof(byte) });
                    data.ArgumentMap.Add("Data", new List<object>() { item.Data.StringToByteArray(MaskType.HexString), typeof(byte[]) });
                    // For example, a row with Block "0004" and DestBlock "0005" sends block 4, its
                    // 16 data bytes and address 5.
                    data.ArgumentMap.Add("DestAddress", new List<object>() { item.DestBlock.StringToByte(MaskType.HexString), typeof(byte) });
                    m_provider.ExecuteMfpCommand("MFC Value Write", data);
                }
            }));
        }

        /// <summary>
        /// The presenter's key store changed: take a fresh copy and tell the view.
        /// </summary>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            ModuleMfpPresenterModel presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();
            // The presenter's current store is cloned again and replaces the whole local copy
            // through the setter.
            KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // A local copy of the delegate keeps the null check and the call on the same handler
            // list, even if a subscriber leaves between them.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                // Subscribers receive the new copy, since the KeyStoreModel setter raises no
                // notification of its own.
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        #endregion
    }
}
