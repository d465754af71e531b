/*
 * Turns the user's selections into DESFire authenticate, change-key, ReadX and WriteX requests,
 * which go to a SAM provider resolved by name from the Unity container. Bindable properties hold
 * every choice and report changes through Notify, and the diversification setters also recompute
 * which dependent option groups are enabled. Each card command queues its work on the dispatcher,
 * reads the current property values there, packs them into a SamData map of named value-and-type
 * pairs, and hands that map to the provider with a command name. WriteX splits a WriteData frame
 * into several frames with rebuilt offset and length headers when the data is larger than one
 * chunk, and stops on a non-zero status. Serialize and Deserialize save and restore the selections
 * in one fixed order that both must share.
 */
using System;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Takes Notify, Dispatcher and the Execute, Serialize and Deserialize hooks from BaseModel,
    /// and the constructor hands the base a title string and the container. A view can bind to the
    /// collections, the selections and the ICommand properties. The command handlers read the
    /// properties when the queued work runs, not when the button is pressed.
    /// </summary>
    public class DESFireModel : BaseModel, IDESFireModel
    {
        #region Private members
        #region Model
        /// <summary>
        /// Resolved once in the constructor under the name "SAMProvider". It answers the CanExecute
        /// check for the four card commands and receives every SAM command built here.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Used in the constructor to resolve the provider, and also passed to the base class
        /// there.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Editable list of diversification input strings. The selected entry is converted with
        /// DivInputMask only when a command diversifies a key.
        /// </summary>
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;
        /// <summary>
        /// Maps the "0xNN" display text to the DESFire key number byte. The other option lists
        /// below follow the same pattern: a text-to-byte dictionary plus a selected KeyValuePair.
        /// </summary>
        private Dictionary<string, byte> m_DESFireKeyNoList;
        private KeyValuePair<string, byte> m_SelectedDESFireKeyNo;
        /// <summary>
        /// SAM key entry numbers for the current key. The property exposes it read-only, so the set
        /// built in the constructor is the one the view chooses from.
        /// </summary>
        private Dictionary<string, byte> m_CurrentKeyNumbers;
        private KeyValuePair<string, byte> m_SelectedCurrentKeyNumber;
        private Dictionary<string, byte> m_CurrentKeyVersions;
        private KeyValuePair<string, byte> m_SelectedCurrentKeyVersion;
        private Dictionary<string, byte> m_NewKeyVersions;
        private KeyValuePair<string, byte> m_SelectedNewKeyVersion;
        private Dictionary<string, byte> m_NewKeyNumbers;
        private KeyValuePair<string, byte> m_SelectedNewKeyNumber;
        /// <summary>
        /// Holds the three ISO mode entries. Authenticate maps the selected byte to a library enum,
        /// and change key only tests it for 64.
        /// </summary>
        private Dictionary<string, byte> m_ISOModeList;
        private KeyValuePair<string, byte> m_SelectedISOMode;
        /// <summary>
        /// Offsets 0 to 15 offered for writes. The selected value becomes the SAM crypto offset in
        /// WriteX.
        /// </summary>
        private Dictionary<string, byte> m_StartAtList;
        private KeyValuePair<string, byte> m_SelectedStartAt;
        /// <summary>
        /// Lengths 0 to 255. The selected value becomes the 3-byte length prefix that encrypted
        /// reads place in front of the command bytes.
        /// </summary>
        private Dictionary<string, byte> m_BytesToReadList;
        private KeyValuePair<string, byte> m_SelectedBytesToRead;
        /// <summary>
        /// Named command-byte templates for reads. Choosing one copies its hex text into
        /// ReadXDataList, and ReadX sends the text of SelectedReadXData, not the template bytes.
        /// </summary>
        private Dictionary<string, byte[]> m_ReadXTemplateList;
        private KeyValuePair<string, byte[]> m_SelectedReadXTemplate;
        /// <summary>
        /// Named templates for writes. Besides filling the data list, the label of the selected
        /// template decides whether WriteX splits the data into chunks.
        /// </summary>
        private Dictionary<string, byte[]> m_WriteXTemplateList;
        private KeyValuePair<string, byte[]> m_SelectedWriteXTemplate;
        /// <summary>
        /// Editable hex strings for writes. SelectedWriteXData is what WriteX parses and sends.
        /// </summary>
        private ObservableCollection<string> m_WriteXDataList;
        private string m_SelectedWriteXData;
        private ObservableCollection<string> m_ReadXDataList;
        private string m_SelectedReadXData;
        /// <summary>
        /// Sent as changeMasterKey in the change-key configuration, and when true it also forces
        /// useNewKeyOnly.
        /// </summary>
        private bool? m_ChangeMasterKey = false;
        /// <summary>
        /// When true, the one-or-two-rounds choice is disabled for both keys, and for a diversified
        /// key useNewDiversification is requested.
        /// </summary>
        private bool? m_CMACDiv = false;
        /// <summary>
        /// Enabled state of the CMAC option. The two diversify setters recompute it, and change key
        /// reads CMACDiv only while it is true.
        /// </summary>
        private bool? m_CMACDivEnabled = false;
        #endregion

        #region CommandModel

        /// <summary>
        /// Exclusive pair set by ExecuteRadioButtonCommand3. The commands read only
        /// SelectionByDESFireKeyNumber.
        /// </summary>
        private bool? m_SelectionByKeyEntryNumber = false;
        private bool? m_SelectionByDESFireKeyNumber = true;
        /// <summary>
        /// Fields without a suffix belong to the current key, and their copies ending in 1 belong
        /// to the new key. Both rounds pairs start with one round selected.
        /// </summary>
        private bool? m_DiversifyCurrentKey = false;
        private bool? m_DiversifyUsingEncryptionRoundsEnabled = false;
        private bool? m_DiversifyUsingTWOEncryptionRounds = false;
        private bool? m_DiversifyUsingONEEncryptionRounds = true;
        private bool? m_DiversifyNewKey = false;
        private bool? m_DiversifyUsingEncryptionRounds1Enabled = false;
        private bool? m_DiversifyUsingTWOEncryptionRounds1 = false;
        private bool? m_DiversifyUsingONEEncryptionRounds1 = true;
        #region Commands
        /// <summary>
        /// Each command is created on first access and cached in its field, so the view gets the
        /// same instance every time.
        /// </summary>
        private RelayCommand m_Cmd_DESFireWriteXCommand;
        private RelayCommand m_Cmd_DESFireChangeKeyPICCCommand;
        private RelayCommand m_Cmd_DESFireAuthenticatePICCCommand;
        private RelayCommand m_Cmd_DESFireReadXCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand3;
        private RelayCommand m_ChangeRadioButtonSelectionCommand4;
        private RelayCommand m_ChangeRadioButtonSelectionCommand5;
        private RelayCommand m_ChangeRadioButtonSelectionCommand6;
        private RelayCommand m_ChangeRadioButtonSelectionCommand7;
        #endregion
        /// <summary>
        /// The write-mode flags start with both Plain and Encrypted true. Until a radio button is
        /// pressed, WriteX therefore runs encrypted and uses 32-byte chunks.
        /// </summary>
        private bool? m_Plain = true;
        private bool? m_Encrypted = true;
        private bool? m_MACed = false;
        /// <summary>
        /// Read-mode flags with suffix 2. The start state selects encrypted reads, which add the
        /// 3-byte length prefix.
        /// </summary>
        private bool? m_Plain2 = false;
        private bool? m_MACed2 = false;
        private bool? m_Encrypted2 = true;
        #endregion
        #endregion

        #region Public properties
        #region Model
        /// <summary>
        /// Also decides whether change key builds its cryptogram from the new key only.
        /// </summary>
        public bool? ChangeMasterKey
        {
            get { return m_ChangeMasterKey; }
            set
            {
                m_ChangeMasterKey = value;
                Notify("ChangeMasterKey");
            }
        }
        #region Radio Button Selection
        /// <summary>
        /// Diversification flag for the new key in change key. Example: with DiversifyCurrentKey
        /// false and CMACDiv false, setting this true makes CMACDivEnabled and the new-key rounds
        /// group true, and setting it back to false turns both off again.
        /// </summary>
        public bool? DiversifyNewKey
        {
            get { return m_DiversifyNewKey; }
            set
            {
                // The field is stored first, so the checks below already see the new value.
                m_DiversifyNewKey = value;
                // The CMAC diversification choice is enabled whenever either key is diversified.
                // The rounds choice for the new key is enabled only when CMAC diversification is
                // off.
                if (m_DiversifyNewKey == true || DiversifyCurrentKey == true)
                    CMACDivEnabled = true;
                else
                    CMACDivEnabled = false;
                // CMACDiv is read through its property. Its own setter recomputes this same flag,
                // so whichever of the two setters runs last decides it.
                if (m_DiversifyNewKey == true && CMACDiv == false)
                    DiversifyUsingEncryptionRounds1Enabled = true;
                else
                    DiversifyUsingEncryptionRounds1Enabled = false;
                // Raised after the dependent flags, each of which notified on its own, so the
                // enabled states are already updated when this name is notified.
                Notify("DiversifyNewKey");
            }
        }
        /// <summary>
        /// Used by both authenticate and change key. It also decides whether the diversification
        /// input is parsed for authenticate.
        /// </summary>
        public bool? DiversifyCurrentKey
        {
            get { return m_DiversifyCurrentKey; }
            set
            {
                m_DiversifyCurrentKey = value;
                // This mirrors DiversifyNewKey for the current key. Both setters must recompute
                // CMACDivEnabled from both flags.
                if (m_DiversifyCurrentKey == true || DiversifyNewKey == true)
                    CMACDivEnabled = true;
                else
                    CMACDivEnabled = false;
                // Example: DiversifyCurrentKey true with CMACDiv true leaves the current-key
                // rounds group disabled.
                if (m_DiversifyCurrentKey == true && CMACDiv == false)
                    DiversifyUsingEncryptionRoundsEnabled = true;
                else
                    DiversifyUsingEncryptionRoundsEnabled = false;

                Notify("DiversifyCurrentKey");
            }
        }
        /// <summary>
        /// ExecuteRadioButtonCommand3 also writes this field directly, without going through this
        /// setter.
        /// </summary>
        public bool? SelectionByKeyEntryNumber
        {
            get { return m_SelectionByKeyEntryNumber; }
            set
            {
                m_SelectionByKeyEntryNumber = value;
                Notify("SelectionByKeyEntryNumber");
            }
        }
        /// <summary>
        /// Sent as selectionByDesfireKeyNo in authenticate. It is true at start.
        /// </summary>
        public bool? SelectionByDESFireKeyNumber
        {
            get { return m_SelectionByDESFireKeyNumber; }
            set
            {
                m_SelectionByDESFireKeyNumber = value;
                Notify("SelectionByDESFireKeyNumber");
            }
        }
        /// <summary>
        /// The CMAC flag is shared by both keys. Authenticate passes it when the current key is
        /// diversified. Change key passes it when either key is diversified and CMACDivEnabled is
        /// true.
        /// </summary>
        public bool? CMACDiv
        {
            get { return m_CMACDiv; }
            set
            {
                // Stored before the enabled flags are recomputed. Only the two rounds groups
                // depend on it here, not CMACDivEnabled.
                m_CMACDiv = value;
                // CMAC diversification excludes the one/two-round choice for both keys. Turning it
                // off re-enables each group only for a key that is diversified.
                if (m_CMACDiv == true)
                {
                    // Turning CMAC on disables the rounds groups but keeps their selected values.
                    // Change key then ignores those values, because it checks the enabled flags
                    // first.
                    DiversifyUsingEncryptionRounds1Enabled = false;
                    DiversifyUsingEncryptionRoundsEnabled = false;
                }
                else
                {
                    // Example: with CMAC off, DiversifyNewKey true and DiversifyCurrentKey false,
                    // only the new-key rounds group becomes enabled.
                    if (DiversifyNewKey == true)
                        DiversifyUsingEncryptionRounds1Enabled = true;
                    else
                        DiversifyUsingEncryptionRounds1Enabled = false;
                    if (DiversifyCurrentKey == true)
                        DiversifyUsingEncryptionRoundsEnabled = true;
                    else
                        DiversifyUsingEncryptionRoundsEnabled = false;
                }
                Notify("CMACDiv");
            }
        }
        /// <summary>
        /// Change key reads CMACDiv only while this is true. Authenticate does not check it.
        /// </summary>
        public bool? CMACDivEnabled
        {
            get { return m_CMACDivEnabled; }
            set
            {
                m_CMACDivEnabled = value;
                Notify("CMACDivEnabled");
            }
        }
        /// <summary>
        /// Gates the current-key one-round choice in change key. Authenticate reads
        /// DiversifyUsingONEEncryptionRounds without checking this flag.
        /// </summary>
        public bool? DiversifyUsingEncryptionRoundsEnabled
        {
            get { return m_DiversifyUsingEncryptionRoundsEnabled; }
            set
            {
                m_DiversifyUsingEncryptionRoundsEnabled = value;
                Notify("DiversifyUsingEncryptionRoundsEnabled");
            }
        }
        /// <summary>
        /// Radio partner of DiversifyUsingONEEncryptionRounds. The commands read only the ONE flag,
        /// so choosing two rounds reaches the SAM as that flag being false.
        /// </summary>
        public bool? DiversifyUsingTWOEncryptionRounds
        {
            get { return m_DiversifyUsingTWOEncryptionRounds; }
            set
            {
                m_DiversifyUsingTWOEncryptionRounds = value;
                Notify("DiversifyUsingTWOEncryptionRounds");
            }
        }
        /// <summary>
        /// Becomes useOneDiversificationEncRound in authenticate and oneDivEncRoundCurrentKey in
        /// change key.
        /// </summary>
        public bool? DiversifyUsingONEEncryptionRounds
        {
            get { return m_DiversifyUsingONEEncryptionRounds; }
            set
            {
                m_DiversifyUsingONEEncryptionRounds = value;
                Notify("DiversifyUsingONEEncryptionRounds");
            }
        }
        /// <summary>
        /// Gates the new-key one-round choice in change key. It is set by the DiversifyNewKey and
        /// CMACDiv setters.
        /// </summary>
        public bool? DiversifyUsingEncryptionRounds1Enabled
        {
            get { return m_DiversifyUsingEncryptionRounds1Enabled; }
            set
            {
                m_DiversifyUsingEncryptionRounds1Enabled = value;
                Notify("DiversifyUsingEncryptionRounds1Enabled");
            }
        }
        /// <summary>
        /// Radio partner for the new key, written by ExecuteRadioButtonCommand5. Only the ONE flag
        /// below reaches the SAM.
        /// </summary>
        public bool? DiversifyUsingTWOEncryptionRounds1
        {
            get { return m_DiversifyUsingTWOEncryptionRounds1; }
            set
            {
                m_DiversifyUsingTWOEncryptionRounds1 = value;
                Notify("DiversifyUsingTWOEncryptionRounds1");
            }
        }
        /// <summary>
        /// Becomes oneDivEncRoundNewKey in change key when the new key is diversified and its
        /// rounds group is enabled.
        /// </summary>
        public bool? DiversifyUsingONEEncryptionRounds1
        {
            get { return m_DiversifyUsingONEEncryptionRounds1; }
            set
            {
                m_DiversifyUsingONEEncryptionRounds1 = value;
                Notify("DiversifyUsingONEEncryptionRounds1");
            }
        }
        #endregion
        /// <summary>
        /// WriteX never reads Plain. The plain write mode is the enum default, which is left in
        /// place when neither MACed nor Encrypted is true.
        /// </summary>
        public bool? Plain
        {
            get { return m_Plain; }
            set
            {
                m_Plain = value;
                Notify("Plain");
            }
        }
        /// <summary>
        /// Selects encrypted writes and the 32-byte chunk size. It is checked after MACed, so it
        /// wins when both are true.
        /// </summary>
        public bool? Encrypted
        {
            get { return m_Encrypted; }
            set
            {
                m_Encrypted = value;
                Notify("Encrypted");
            }
        }
        /// <summary>
        /// Selects MAC writes and the 32-byte chunk size, unless Encrypted is also true.
        /// </summary>
        public bool? MACed
        {
            get { return m_MACed; }
            set
            {
                m_MACed = value;
                Notify("MACed");
            }
        }
        /// <summary>
        /// Read-side MAC flag. It is checked before Encrypted2, so Encrypted2 wins when both are
        /// true.
        /// </summary>
        public bool? MACed2
        {
            get { return m_MACed2; }
            set
            {
                m_MACed2 = value;
                Notify("MACed2");
            }
        }
        /// <summary>
        /// Read-side encryption flag. It also decides whether ReadX adds the 3-byte length prefix.
        /// </summary>
        public bool? Encrypted2
        {
            get { return m_Encrypted2; }
            set
            {
                m_Encrypted2 = value;
                Notify("Encrypted2");
            }
        }
        /// <summary>
        /// Not read by ReadX. Plain reads use the enum default mode and send the command bytes
        /// alone.
        /// </summary>
        public bool? Plain2
        {
            get { return m_Plain2; }
            set
            {
                m_Plain2 = value;
                Notify("Plain2");
            }
        }

        /// <summary>
        /// The setter replaces the whole collection, as Deserialize does.
        /// </summary>
        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }
        /// <summary>
        /// Converted with DivInputMask each time a command diversifies a key, so the text is turned
        /// into bytes only then.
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
        public Dictionary<string, byte> DESFireKeyNoList
        {
            get { return m_DESFireKeyNoList; }
            set
            {
                m_DESFireKeyNoList = value;
                Notify("DESFireKeyNoList");
            }
        }
        /// <summary>
        /// Becomes DESFireKeyNo in authenticate and desfireKeyNo in change key. In change key, the
        /// value 14 also forces useNewKeyOnly.
        /// </summary>
        public KeyValuePair<string, byte> SelectedDESFireKeyNo
        {
            get { return m_SelectedDESFireKeyNo; }
            set
            {
                m_SelectedDESFireKeyNo = value;
                Notify("SelectedDESFireKeyNo");
            }
        }
        /// <summary>
        /// Read-only: the view can choose from this list but cannot replace it.
        /// </summary>
        public Dictionary<string, byte> CurrentKeyNumbers { get { return m_CurrentKeyNumbers; } }
        /// <summary>
        /// Passed as SamKeyRefNum in authenticate and as KeyNoCurrent in change key.
        /// </summary>
        public KeyValuePair<string, byte> SelectedCurrentKeyNumber
        {
            get { return m_SelectedCurrentKeyNumber; }
            set
            {
                m_SelectedCurrentKeyNumber = value;
                Notify("SelectedCurrentKeyNumber");
            }
        }
        public Dictionary<string, byte> CurrentKeyVersions { get { return m_CurrentKeyVersions; } }
        /// <summary>
        /// Passed as SamKeyRefVer in authenticate and as KeyVCurrent in change key.
        /// </summary>
        public KeyValuePair<string, byte> SelectedCurrentKeyVersion
        {
            get { return m_SelectedCurrentKeyVersion; }
            set
            {
                m_SelectedCurrentKeyVersion = value;
                Notify("SelectedCurrentKeyVersion");
            }
        }
        public Dictionary<string, byte> NewKeyNumbers { get { return m_NewKeyNumbers; } }
        /// <summary>
        /// Passed only to change key, as KeyNoNew.
        /// </summary>
        public KeyValuePair<string, byte> SelectedNewKeyNumber
        {
            get { return m_SelectedNewKeyNumber; }
            set
            {
                m_SelectedNewKeyNumber = value;
                Notify("SelectedNewKeyNumber");
            }
        }
        public Dictionary<string, byte> NewKeyVersions { get { return m_NewKeyVersions; } }
        /// <summary>
        /// Passed only to change key, as KeyVNew.
        /// </summary>
        public KeyValuePair<string, byte> SelectedNewKeyVersion
        {
            get { return m_SelectedNewKeyVersion; }
            set
            {
                m_SelectedNewKeyVersion = value;
                Notify("SelectedNewKeyVersion");
            }
        }
        public Dictionary<string, byte> ISOModeList
        {
            get { return m_ISOModeList; }
            set
            {
                m_ISOModeList = value;
                Notify("ISOModeList");
            }
        }
        /// <summary>
        /// Only the byte value matters. Authenticate switches on it, and change key only compares
        /// it with 64, so the display text has no effect.
        /// </summary>
        public KeyValuePair<string, byte> SelectedISOMode
        {
            get { return m_SelectedISOMode; }
            set
            {
                m_SelectedISOMode = value;
                Notify("SelectedISOMode");
            }
        }
        public Dictionary<string, byte> StartAtList
        {
            get { return m_StartAtList; }
            set
            {
                m_StartAtList = value;
                Notify("StartAtList");
            }
        }
        /// <summary>
        /// Read only by WriteX, as the SAM crypto offset.
        /// </summary>
        public KeyValuePair<string, byte> SelectedStartAt
        {
            get { return m_SelectedStartAt; }
            set
            {
                m_SelectedStartAt = value;
                Notify("SelectedStartAt");
            }
        }
        public Dictionary<string, byte> BytesToReadList
        {
            get { return m_BytesToReadList; }
            set
            {
                m_BytesToReadList = value;
                Notify("BytesToReadList");
            }
        }
        /// <summary>
        /// Read only by ReadX, and only in encrypted mode.
        /// </summary>
        public KeyValuePair<string, byte> SelectedBytesToRead
        {
            get { return m_SelectedBytesToRead; }
            set
            {
                m_SelectedBytesToRead = value;
                Notify("SelectedBytesToRead");
            }
        }

        public Dictionary<string, byte[]> ReadXTemplateList
        {
            get { return m_ReadXTemplateList; }
            set
            {
                m_ReadXTemplateList = value;
                Notify("ReadXTemplateList");
            }
        }
        /// <summary>
        /// The setter needs ReadXDataList to be non-null. The constructor assigns the backing field
        /// directly, so this logic first runs on a choice from the view.
        /// </summary>
        public KeyValuePair<string, byte[]> SelectedReadXTemplate
        {
            get { return m_SelectedReadXTemplate; }
            set
            {
                // The backing field is set first because the next line reads the property.
                m_SelectedReadXTemplate = value;
                // Choosing a template puts its hex text at the front of the editable list once,
                // without duplicates, and selects it.
                string selectedReadXTemplate = HexStringConverter.ByteArrayToString(SelectedReadXTemplate.Value, ReadXDataMask);
                // Contains compares whole strings, so a template text that was already added, or
                // was typed identically, is not inserted again.
                if (!ReadXDataList.Contains(selectedReadXTemplate))
                    ReadXDataList.Insert(0, selectedReadXTemplate);
                // Goes through the setter, so the new current data is notified.
                SelectedReadXData = selectedReadXTemplate;
                Notify("SelectedReadXTemplate");
            }
        }
        public Dictionary<string, byte[]> WriteXTemplateList
        {
            get { return m_WriteXTemplateList; }
            set
            {
                m_WriteXTemplateList = value;
                Notify("WriteXTemplateList");
            }
        }
        /// <summary>
        /// Besides filling the data list, the label of the selected template decides chunking in
        /// WriteX.
        /// </summary>
        public KeyValuePair<string, byte[]> SelectedWriteXTemplate
        {
            get { return m_SelectedWriteXTemplate; }
            set
            {
                m_SelectedWriteXTemplate = value;
                // The same rule applies to write templates: the hex text is added at most once and
                // then made the current data.
                string selectedWriteXTemplate = HexStringConverter.ByteArrayToString(SelectedWriteXTemplate.Value, WriteXDataMask);
                if (!WriteXDataList.Contains(selectedWriteXTemplate))
                    WriteXDataList.Insert(0, selectedWriteXTemplate);
                SelectedWriteXData = selectedWriteXTemplate;
                Notify("SelectedWriteXTemplate");
            }
        }
        /// <summary>
        /// Deserialize replaces this collection, and the template setter inserts into whichever
        /// instance is current at that moment.
        /// </summary>
        public ObservableCollection<string> WriteXDataList
        {
            get { return m_WriteXDataList; }
            set
            {
                m_WriteXDataList = value;
                Notify("WriteXDataList");
            }
        }
        /// <summary>
        /// Parsed with WriteXDataMask when WriteX runs. The parsed bytes are sent, not the template
        /// bytes.
        /// </summary>
        public string SelectedWriteXData
        {
            get { return m_SelectedWriteXData; }
            set
            {
                m_SelectedWriteXData = value;
                Notify("SelectedWriteXData");
            }
        }
        public ObservableCollection<string> ReadXDataList
        {
            get { return m_ReadXDataList; }
            set
            {
                m_ReadXDataList = value;
                Notify("ReadXDataList");
            }
        }
        /// <summary>
        /// Parsed with ReadXDataMask when ReadX runs.
        /// </summary>
        public string SelectedReadXData
        {
            get { return m_SelectedReadXData; }
            set
            {
                m_SelectedReadXData = value;
                Notify("SelectedReadXData");
            }
        }        
        /// <summary>
        /// Each mask is set to hexadecimal in the constructor and restored by Deserialize.
        /// HexStringConverter uses them both to format template bytes and to parse the typed text.
        /// </summary>
        public MaskType WriteXDataMask { get; set; }
        public MaskType ReadXDataMask { get; set; }
        public MaskType DivInputMask { get; set; }
        #endregion
        #region Command Model
        #region DESFire X Commands
        /// <summary>
        /// The execute handler queues the write on the dispatcher and returns at once.
        /// </summary>
        public ICommand Cmd_DESFireWriteXCommand
        {
            get { return m_Cmd_DESFireWriteXCommand ?? (m_Cmd_DESFireWriteXCommand = new RelayCommand(ExecuteCmd_DESFireWriteXCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESFireChangeKeyPICCCommand
        {
            get { return m_Cmd_DESFireChangeKeyPICCCommand ?? (m_Cmd_DESFireChangeKeyPICCCommand = new RelayCommand(ExecuteCmd_DESFireChangeKeyPICCCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESFireAuthenticatePICCCommand
        {
            get { return m_Cmd_DESFireAuthenticatePICCCommand ?? (m_Cmd_DESFireAuthenticatePICCCommand = new RelayCommand(ExecuteCmd_DESFireAuthenticatePICCCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_DESFireReadXCommand
        {
            get { return m_Cmd_DESFireReadXCommand ?? (m_Cmd_DESFireReadXCommand = new RelayCommand(ExecuteCmd_DESFireReadXCommand, CanExecuteCommand)); }
        }
        /// <summary>
        /// The five radio-button commands are built without a CanExecute delegate. Each receives
        /// the name of the chosen option as its argument.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand3
        {
            get { return m_ChangeRadioButtonSelectionCommand3 ?? (m_ChangeRadioButtonSelectionCommand3 = new RelayCommand(ExecuteRadioButtonCommand3)); }
        }
        public ICommand ChangeRadioButtonSelectionCommand4
        {
            get { return m_ChangeRadioButtonSelectionCommand4 ?? (m_ChangeRadioButtonSelectionCommand4 = new RelayCommand(ExecuteRadioButtonCommand4)); }
        }
        public ICommand ChangeRadioButtonSelectionCommand5
        {
            get { return m_ChangeRadioButtonSelectionCommand5 ?? (m_ChangeRadioButtonSelectionCommand5 = new RelayCommand(ExecuteRadioButtonCommand5)); }
        }
        public ICommand ChangeRadioButtonSelectionCommand6
        {
            get { return m_ChangeRadioButtonSelectionCommand6 ?? (m_ChangeRadioButtonSelectionCommand6 = new RelayCommand(ExecuteRadioButtonCommand6)); }
        }
        public ICommand ChangeRadioButtonSelectionCommand7
        {
            get { return m_ChangeRadioButtonSelectionCommand7 ?? (m_ChangeRadioButtonSelectionCommand7 = new RelayCommand(ExecuteRadioButtonCommand7)); }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Builds every list with its first entry selected and writes backing fields directly, so
        /// no setter logic or notification runs during construction.
        /// </summary>
        public DESFireModel(IUnityContainer container)
            : base("X-DESFire Data Processing", container)
        {
            m_container = container;
            // A named registration: an IProvider must be registered in the container under
            // "SAMProvider" before this model is created.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            // The default diversification input is a hex string of zero bytes.
            m_DivInputList = new ObservableCollection<string> { "0x00000000000000000000000000000000000000000000000000000000000000" };
            m_SelectedDivInput = m_DivInputList.First();

            m_DESFireKeyNoList = new Dictionary<string, byte>();
            // DESFire key numbers offered run from 0x00 to 0x0D.
            for (byte i = 0; i < 14; i++) { m_DESFireKeyNoList.Add(string.Format("0x{0:X2}", i), i); }

            m_SelectedDESFireKeyNo = m_DESFireKeyNoList.First();

            // The byte values 0, 64 and 128 are the ones the authenticate switch recognises.
            m_ISOModeList = new Dictionary<string, byte>();
            m_ISOModeList.Add("Native", 0);
            m_ISOModeList.Add("ISO7816 APDU", 64);
            m_ISOModeList.Add("ISO compliant", 128);

            m_SelectedISOMode = m_ISOModeList.First();

            m_StartAtList = new Dictionary<string, byte>();
            // Offsets 0x00 to 0x0F. The byte counter stops at 16, so it does not wrap.
            for (byte i = 0; i <= 15; i++) { m_StartAtList.Add(string.Format("0x{0:X2}", i), i); }

            m_SelectedStartAt = m_StartAtList.First();

            m_BytesToReadList = new Dictionary<string, byte>();
            // The int loop counter lets 255 be included without the byte counter wrapping.
            for (int i = 0; i < 255 + 1; i++) { m_BytesToReadList.Add(string.Format("0x{0:X2}", i), (byte)i); }

            m_SelectedBytesToRead = m_BytesToReadList.First();

            // The default read and write data is "0x" followed by 256 zero bytes in hex.
            string rb = "0x";
            // The loop runs 256 times and adds two hex digits each time, giving 512 digits after
            // the prefix.
            for (int i = 0; i <= 255; i++) rb += "00";

            // Each template label lists its parameters and its command length, and each byte array
            // has that length: 8, 2 and 8 bytes.
            m_ReadXTemplateList = new Dictionary<string, byte[]>();
            m_ReadXTemplateList.Add("ReadData(FileNo[1],Offset[3],Length[3]) [CmdLen: 8 bytes]", new byte[] { 0xBD, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00 });
            m_ReadXTemplateList.Add("GetValue(FileNo[1]) [CmdLen: 2 bytes]", new byte[] { 0x6C, 0x00 });
            m_ReadXTemplateList.Add("ReadRecords(FileNo[1],Offset[3],Length[3]) [CmdLen: 8 bytes]", new byte[] { 0xBB, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00 });
            m_SelectedReadXTemplate = m_ReadXTemplateList.First();


            // The WriteData and WriteRecord templates use the 8-byte header with length bytes 01
            // 00 00 and one data byte, 9 bytes in all. Only the label starting with "WriteData"
            // triggers chunking.
            m_WriteXTemplateList = new Dictionary<string, byte[]>();
            m_WriteXTemplateList.Add("ChangeKeySettings(CipheredKeySettings[8/16]) [CmdLen: 9/17 bytes]", new byte[] { 0x54, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 });
            m_WriteXTemplateList.Add("WriteData(FileNo[1],Offset[3],Length[3],Data[1..52]) [CmdLen: 9..60 bytes]", new byte[] { 0x3D, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0xDD });
            m_WriteXTemplateList.Add("Credit(FileNo[1],Data[4..12]) [CmdLen: 6/10 bytes]", new byte[] { 0x0C, 0x00, 0x01, 0x00, 0x00, 0x00 });
            m_WriteXTemplateList.Add("Debit(FileNo[1],Data[4..12]) [CmdLen: 6/10 bytes]", new byte[] { 0xDC, 0x00, 0x01, 0x00, 0x00, 0x00 });
            m_WriteXTemplateList.Add("LimitedCredit(FileNo[1],Data[4..12]) [CmdLen: 6/10 bytes]", new byte[] { 0x1C, 0x00, 0x01, 0x00, 0x00, 0x00 });
            m_WriteXTemplateList.Add("WriteRecord(FileNo[1],Offset[3],Length[3],Data[1..52]) [CmdLen: 9..60 bytes]", new byte[] { 0x3B, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0xDD });
            m_SelectedWriteXTemplate = m_WriteXTemplateList.First();

            // The read and write lists start with the same zero-filled string but are separate
            // collections.
            m_WriteXDataList = new ObservableCollection<string> { rb };
            m_SelectedWriteXData = m_WriteXDataList.First();

            m_ReadXDataList = new ObservableCollection<string> { rb };
            m_SelectedReadXData = m_ReadXDataList.First();

            // The masks must be set before any text is converted, because the template setters and
            // the commands use them.
            WriteXDataMask = MaskType.Hexadecimal;
            ReadXDataMask = MaskType.Hexadecimal;
            DivInputMask = MaskType.Hexadecimal;


            m_CurrentKeyNumbers = new Dictionary<string, byte>();
            // SAM key entry numbers run from 0 to 127 and versions from 0 to 255. The new-key
            // lists are copies, so they share the same values.
            for (byte i = 0; i <= 127; i++)
                m_CurrentKeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            m_SelectedCurrentKeyNumber = m_CurrentKeyNumbers.First();

            m_CurrentKeyVersions = new Dictionary<string, byte>();
            // Uses an int counter so that 255 is included without the counter wrapping.
            for (int i = 0; i <= 255; i++)
                m_CurrentKeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            m_SelectedCurrentKeyVersion = m_CurrentKeyVersions.First();

            // The copy constructor makes an independent dictionary with the same entries, so the
            // current and new keys start with the same selections.
            m_NewKeyNumbers =  new Dictionary<string, byte>(m_CurrentKeyNumbers);
            m_SelectedNewKeyNumber = m_NewKeyNumbers.First();

            m_NewKeyVersions = new Dictionary<string, byte>(m_CurrentKeyVersions);
            m_SelectedNewKeyVersion = m_NewKeyVersions.First();

        }
        #region Not yet Implemented Methods
        /// <summary>
        /// Empty: the commands do this model's work.
        /// </summary>
        public override void Execute()
        {
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Values are written in a fixed order that Deserialize must read back identically. Adding,
        /// removing or reordering a field breaks settings that were already saved.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Any exception from the formatter reaches the caller unchanged, and whatever was
            // already written stays in the stream.
            try
            {
                // Only the selections and the three editable string lists are saved. The fixed
                // option lists are rebuilt by the constructor.
                formatter.Serialize(stream, SelectedCurrentKeyNumber);
                formatter.Serialize(stream, SelectedCurrentKeyVersion);
                formatter.Serialize(stream, SelectedNewKeyNumber);
                formatter.Serialize(stream, SelectedNewKeyVersion);
                formatter.Serialize(stream, ChangeMasterKey);
                formatter.Serialize(stream, SelectionByKeyEntryNumber);
                formatter.Serialize(stream, SelectionByDESFireKeyNumber);
                // CMACDiv is written before CMACDivEnabled to match the read order in Deserialize,
                // where the setter side effects depend on that order.
                formatter.Serialize(stream, CMACDiv);
                formatter.Serialize(stream, CMACDivEnabled);
                formatter.Serialize(stream, DiversifyCurrentKey);
                formatter.Serialize(stream, DiversifyUsingTWOEncryptionRounds);
                formatter.Serialize(stream, DiversifyUsingONEEncryptionRounds);
                formatter.Serialize(stream, DiversifyUsingEncryptionRoundsEnabled);
                formatter.Serialize(stream, DiversifyNewKey);
                formatter.Serialize(stream, DiversifyUsingTWOEncryptionRounds1);
                formatter.Serialize(stream, DiversifyUsingONEEncryptionRounds1);
                formatter.Serialize(stream, DiversifyUsingEncryptionRounds1Enabled);
                formatter.Serialize(stream, Plain);
                formatter.Serialize(stream, Encrypted);
                formatter.Serialize(stream, MACed);
                formatter.Serialize(stream, MACed2);
                formatter.Serialize(stream, Encrypted2);
                formatter.Serialize(stream, Plain2);
                // The whole list is saved, so entries added through the view come back on load.
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, DivInputMask);
                formatter.Serialize(stream, SelectedDESFireKeyNo);
                formatter.Serialize(stream, SelectedISOMode);
                formatter.Serialize(stream, SelectedStartAt);
                formatter.Serialize(stream, SelectedBytesToRead);
                formatter.Serialize(stream, WriteXDataList);
                formatter.Serialize(stream, SelectedWriteXData);
                formatter.Serialize(stream, WriteXDataMask);
                formatter.Serialize(stream, ReadXDataList);
                formatter.Serialize(stream, SelectedReadXData);
                formatter.Serialize(stream, ReadXDataMask);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Values are restored through the property setters, so their side effects run. The
        /// DiversifyCurrentKey and DiversifyNewKey setters recompute CMACDivEnabled and the
        /// rounds-enabled flags after those were read, so the final values come from the diversify
        /// flags.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each cast must match the type written at the same position. A mismatch throws
                // InvalidCastException and leaves the values read so far in place.
                SelectedCurrentKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedCurrentKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedNewKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedNewKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                ChangeMasterKey = (bool?)formatter.Deserialize(stream);
                SelectionByKeyEntryNumber = (bool?)formatter.Deserialize(stream);
                SelectionByDESFireKeyNumber = (bool?)formatter.Deserialize(stream);
                // CMACDiv's setter runs while DiversifyCurrentKey and DiversifyNewKey still hold
                // their values from before the load, so the rounds-enabled flags it sets here are
                // overwritten later.
                CMACDiv = (bool?)formatter.Deserialize(stream);
                // Overwritten again by the DiversifyCurrentKey and DiversifyNewKey setters below.
                // The final value is true if either loaded diversify flag is true.
                CMACDivEnabled = (bool?)formatter.Deserialize(stream);
                // Its setter computes CMACDivEnabled from this flag and the DiversifyNewKey value
                // that has not been loaded yet. The DiversifyNewKey setter below recomputes it.
                DiversifyCurrentKey = (bool?)formatter.Deserialize(stream);
                DiversifyUsingTWOEncryptionRounds = (bool?)formatter.Deserialize(stream);
                DiversifyUsingONEEncryptionRounds = (bool?)formatter.Deserialize(stream);
                // Loaded after DiversifyCurrentKey, so this saved value replaces what that setter
                // computed and is the value that stays.
                DiversifyUsingEncryptionRoundsEnabled = (bool?)formatter.Deserialize(stream);
                // The last writer of CMACDivEnabled, now computed from both loaded diversify
                // flags. It also recomputes the new-key rounds-enabled flag.
                DiversifyNewKey = (bool?)formatter.Deserialize(stream);
                DiversifyUsingTWOEncryptionRounds1 = (bool?)formatter.Deserialize(stream);
                DiversifyUsingONEEncryptionRounds1 = (bool?)formatter.Deserialize(stream);
                // Loaded after DiversifyNewKey, so the saved value replaces the one that setter
                // computed.
                DiversifyUsingEncryptionRounds1Enabled = (bool?)formatter.Deserialize(stream);
                Plain = (bool?)formatter.Deserialize(stream);
                Encrypted = (bool?)formatter.Deserialize(stream);
                MACed = (bool?)formatter.Deserialize(stream);
                MACed2 = (bool?)formatter.Deserialize(stream);
                Encrypted2 = (bool?)formatter.Deserialize(stream);
                Plain2 = (bool?)formatter.Deserialize(stream);
                // Replaces the list instance. The selected entry is restored separately, and
                // nothing here checks that it is in the list.
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                DivInputMask = (MaskType)formatter.Deserialize(stream);
                SelectedDESFireKeyNo = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedISOMode = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedStartAt = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedBytesToRead = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // A new collection instance, so later template choices insert into it.
                WriteXDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedWriteXData = (string)formatter.Deserialize(stream);
                WriteXDataMask = (MaskType)formatter.Deserialize(stream);
                ReadXDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedReadXData = (string)formatter.Deserialize(stream);
                ReadXDataMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #region Command Model
        #region DESFire TX execution section
        #region Execute Method
        /// <summary>
        /// All four card commands are enabled only while the SAM provider reports that it can run
        /// SAM AV1/AV2 commands.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            // Ignores its argument: the answer comes only from the provider.
            return m_provider.CanExecuteSamAV1AV2Command();
        }
        
        /// <summary>
        /// Builds the authenticate request from the current-key settings, the diversification
        /// options and the ISO mode. The result from the provider is not kept.
        /// </summary>
        private void ExecuteCmd_DESFireAuthenticatePICCCommand(object arg)
        {

            // The work is queued on the dispatcher, so the command returns before the SAM call
            // runs, and the call then runs on the dispatcher's thread.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    // A new AuthMode starts from its default field values, and each flag that is
                    // used is then set explicitly.
                    AuthenticatePICC_AuthMode SamAV2AuthMode = new AuthenticatePICC_AuthMode();

                    // SelectionByKeyEntryNumber is not read. Only the DESFire-key-number flag
                    // reaches the SAM.
                    SamAV2AuthMode.selectionByDesfireKeyNo = (SelectionByDESFireKeyNumber == true);
                    SamAV2AuthMode.useDiversification = (DiversifyCurrentKey == true);
                    // Both diversification sub-options default to false and take the user's choice
                    // only when the current key is diversified.
                    SamAV2AuthMode.useOneDiversificationEncRound = false;
                    SamAV2AuthMode.useNewDiversification = false;

                    if (DiversifyCurrentKey == true)
                    {
                        // The round choice is taken here without checking
                        // DiversifyUsingEncryptionRoundsEnabled, so it is passed even when CMACDiv
                        // is on.
                        SamAV2AuthMode.useOneDiversificationEncRound = (DiversifyUsingONEEncryptionRounds == true);
                        SamAV2AuthMode.useNewDiversification = (CMACDiv == true);
                    }
                    AuthenticatePICC_ISOMode SamAV2ISOMode = AuthenticatePICC_ISOMode.PICC_MF3_MODE_NATIVE;

                    // The list values 0, 64 and 128 map to the library's ISO modes. Any other
                    // value falls back to native.
                    switch (SelectedISOMode.Value)
                    {
                        // The library enum is chosen from the byte value, so the display text of
                        // the selected entry plays no part.
                        case 0:
                            SamAV2ISOMode = AuthenticatePICC_ISOMode.PICC_MF3_MODE_NATIVE;
                            break;
                        case 64:
                            SamAV2ISOMode = AuthenticatePICC_ISOMode.PICC_MF3_MODE_ISO7816_APDU;
                            break;
                        case 128:
                            SamAV2ISOMode = AuthenticatePICC_ISOMode.PICC_MF3_MODE_ISO_COMPLIANT;
                            break;
                        default:
                            SamAV2ISOMode = AuthenticatePICC_ISOMode.PICC_MF3_MODE_NATIVE;
                            break;
                    }

                    // The DESFire key number and the current SAM key number and version are sent
                    // as single bytes.
                    byte DESFireKeyNoKey = SelectedDESFireKeyNo.Value;
                    byte SamKeyRefNumKey = SelectedCurrentKeyNumber.Value;
                    byte SamKeyRefVerKey = SelectedCurrentKeyVersion.Value;
                    byte[] DivInpKey =null;
                    // The diversification input is parsed only when it will be used. Otherwise
                    // null is passed.
                    if (DiversifyCurrentKey == true)
                    {
                        DivInpKey = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);
                    }
                    // Each argument is stored under a name as a two-item list: the value, then its
                    // Type.
                    SamData DESFireAuthenticatePICC = new SamData();
                    DESFireAuthenticatePICC.ArgumentMap.Add("AuthMode", new System.Collections.Generic.List<object>() { SamAV2AuthMode, typeof(AuthenticatePICC_AuthMode) });
                    DESFireAuthenticatePICC.ArgumentMap.Add("ISOMode", new System.Collections.Generic.List<object>() { SamAV2ISOMode, typeof(AuthenticatePICC_ISOMode) });
                    DESFireAuthenticatePICC.ArgumentMap.Add("DESFireKeyNo", new System.Collections.Generic.List<object>() { DESFireKeyNoKey, typeof(byte) });
                    DESFireAuthenticatePICC.ArgumentMap.Add("SamKeyRefNum", new System.Collections.Generic.List<object>() { SamKeyRefNumKey, typeof(byte) });
                    DESFireAuthenticatePICC.ArgumentMap.Add("SamKeyRefVer", new System.Collections.Generic.List<object>() { SamKeyRefVerKey, typeof(byte) });
                    // The entry is added even when DivInpKey is null, with typeof(byte[]) as its
                    // type.
                    DESFireAuthenticatePICC.ArgumentMap.Add("DivInp", new System.Collections.Generic.List<object>() { DivInpKey, typeof(byte[]) });

                    // The SamData returned by the provider is not used.
                    m_provider.ExecuteSamCommand("DESFireAuthenticatePICC", DESFireAuthenticatePICC);

                }));
        }

        /// <summary>
        /// Builds the change-key request. It holds how the cryptogram is composed, the
        /// configuration, the SAM key numbers and versions for the current and new keys, and the
        /// shared diversification input.
        /// </summary>
        private void ExecuteCmd_DESFireChangeKeyPICCCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    ChangeKeyPICC_KeyCompMeth SamAV2KeyCompMeth = new ChangeKeyPICC_KeyCompMeth();

                    // The flags for the current key and the new key are set independently. The
                    // one-round choice is applied only when its radio group is enabled, meaning
                    // diversification is on and CMAC diversification is off.
                    SamAV2KeyCompMeth.diversifyCurrentKey = (DiversifyCurrentKey == true);
                    // Both current-key sub-flags start false and change only inside the branch
                    // below.
                    SamAV2KeyCompMeth.oneDivEncRoundCurrentKey = false;
                    SamAV2KeyCompMeth.useNewDiversification = false;
                    if (DiversifyCurrentKey == true)
                    {
                        if (DiversifyUsingEncryptionRoundsEnabled == true)
                            SamAV2KeyCompMeth.oneDivEncRoundCurrentKey = (DiversifyUsingONEEncryptionRounds == true);
                        // Example: CMACDiv true and DiversifyCurrentKey true leave CMACDivEnabled
                        // true, so useNewDiversification becomes true while
                        // oneDivEncRoundCurrentKey stays false.
                        if (CMACDivEnabled == true)
                            SamAV2KeyCompMeth.useNewDiversification = (CMACDiv == true);
                    }
                    
                    SamAV2KeyCompMeth.diversifyNewKey = (DiversifyNewKey == true);
                    SamAV2KeyCompMeth.oneDivEncRoundNewKey = false;

                    if (DiversifyNewKey == true)
                    {
                        // With CMACDiv on, this group is disabled and oneDivEncRoundNewKey stays
                        // false.
                        if (DiversifyUsingEncryptionRounds1Enabled == true)
                            SamAV2KeyCompMeth.oneDivEncRoundNewKey = (DiversifyUsingONEEncryptionRounds1 == true);
                        // useNewDiversification is shared by both keys, so the new-key branch can
                        // overwrite what the current-key branch set. Both read the same CMACDiv
                        // value.
                        if (CMACDivEnabled == true)
                        SamAV2KeyCompMeth.useNewDiversification = (CMACDiv == true);
                    }
                    SamAV2KeyCompMeth.useNewKeyOnly = false;
                    // When the master key is changed, or key number 14 is targeted, only the new
                    // key is used to compose the cryptogram.
                    if (ChangeMasterKey == true || SelectedDESFireKeyNo.Value == 14)
                    {
                        SamAV2KeyCompMeth.useNewKeyOnly = true;
                    }
                    
                    // The configuration carries the master-key flag, the target DESFire key number
                    // and the APDU choice.
                    DESFireChangeKeyPICC_Cfg SamAV2Cfg = new DESFireChangeKeyPICC_Cfg();

                    // ChangeMasterKey is passed as its own configuration flag, separate from the
                    // useNewKeyOnly it may also have set above.
                    SamAV2Cfg.changeMasterKey = (ChangeMasterKey == true);
                    // The DESFire key number is used twice: here as the target key, and above in
                    // the key-number-14 test.
                    SamAV2Cfg.desfireKeyNo = SelectedDESFireKeyNo.Value;
                    // Only the ISO7816 APDU mode (64) turns on APDU wrapping here. The ISO
                    // compliant mode (128) is treated like native.
                    SamAV2Cfg.useISO7816_4_APDU = (SelectedISOMode.Value == 64) ? true : false;

                    // The current and new key references come from separate lists. The lists limit
                    // both key numbers to 0..127 and both versions to 0..255.
                    byte KeyNoCurrentKey = SelectedCurrentKeyNumber.Value;
                    byte KeyVCurrentKey = SelectedCurrentKeyVersion.Value;
                    byte KeyNoNewKey = SelectedNewKeyNumber.Value;
                    byte KeyVNewKey = SelectedNewKeyVersion.Value;
                    byte[] DivInpKey = null;

                    // The same diversification input is used for both keys. When neither key is
                    // diversified it stays null.
                    if (DiversifyCurrentKey==true || DiversifyNewKey==true)
                    {
                        // One input serves both keys. When only the new key is diversified, the
                        // input is still sent, with diversifyCurrentKey false.
                        DivInpKey = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);
                    }

                    SamData DESFireChangeKeyPICC = new SamData();
                    DESFireChangeKeyPICC.ArgumentMap.Add("KeyCompMeth", new System.Collections.Generic.List<object>() { SamAV2KeyCompMeth, typeof(ChangeKeyPICC_KeyCompMeth) });
                    DESFireChangeKeyPICC.ArgumentMap.Add("Cfg", new System.Collections.Generic.List<object>() { SamAV2Cfg, typeof(DESFireChangeKeyPICC_Cfg) });
                    DESFireChangeKeyPICC.ArgumentMap.Add("KeyNoCurrent", new System.Collections.Generic.List<object>() { KeyNoCurrentKey, typeof(byte) });
                    DESFireChangeKeyPICC.ArgumentMap.Add("KeyVCurrent", new System.Collections.Generic.List<object>() { KeyVCurrentKey, typeof(byte) });
                    DESFireChangeKeyPICC.ArgumentMap.Add("KeyNoNew", new System.Collections.Generic.List<object>() { KeyNoNewKey, typeof(byte) });
                    DESFireChangeKeyPICC.ArgumentMap.Add("KeyVNew", new System.Collections.Generic.List<object>() { KeyVNewKey, typeof(byte) });
                    DESFireChangeKeyPICC.ArgumentMap.Add("DivInp", new System.Collections.Generic.List<object>() { DivInpKey, typeof(byte[]) });

                    // As in authenticate, the returned SamData is not used.
                    m_provider.ExecuteSamCommand("DESFireChangeKeyPICC", DESFireChangeKeyPICC);
                }));
        }

        /// <summary>
        /// Builds a ReadX request from the selected command bytes. The secure-messaging mode comes
        /// from the read-side radio flags.
        /// </summary>
        private void ExecuteCmd_DESFireReadXCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                   
                        // All buffering and chaining flags are false, here and in WriteX alike.
                        Buffering_Option SamAV2Option = new Buffering_Option();
                        SamAV2Option.setBufferCont = false;
                        SamAV2Option.setBufferFirst = false;
                        SamAV2Option.setBufferLast = false;
                        SamAV2Option.setRXChaining = false;
                        SamAV2Option.setTXChaining = false;


                        DESFireReadWriteX_Crypto SamAV2Crypto = new DESFireReadWriteX_Crypto();
                        // The SAM-side offset for reads is always zero, unlike writes, which take
                        // Start At.
                        SamAV2Crypto.offset = 0;
                        // Stays at the enum default when neither MACed2 nor Encrypted2 is true,
                        // which is the plain read case.
                        SamAV2Crypto.writeMode = default(DESFireReadWriteX_Crypto.WriteMode);
                        // Encrypted2 is checked last, so it wins over MACed2 when both are set.
                        if (MACed2 == true)
                        {
                            SamAV2Crypto.writeMode = DESFireReadWriteX_Crypto.WriteMode.DESFIRE_READWRITEX_WRITE_MAC;
                        }
                        if (Encrypted2 == true)
                        {
                            SamAV2Crypto.writeMode = DESFireReadWriteX_Crypto.WriteMode.DESFIRE_READWRITEX_WRITE_ENC;
                        }

                        // The read length goes out as 3 little-endian bytes. Example: 0x20 becomes
                        // 20 00 00. Values above 255 cannot occur because the list holds bytes.
                        int bytesToReadPayload = SelectedBytesToRead.Value;
                        byte[] bytesToReadPayloadByteArray = new byte[3] { 
                          (byte)bytesToReadPayload, 
                          (byte) (bytesToReadPayload>>8),
                          (byte) (bytesToReadPayload>>16)
                        };
                        // The command bytes come from SelectedReadXData, not from the selected
                        // template.
                        byte[] readXnflag = HexStringConverter.StringToByteArray(SelectedReadXData, ReadXDataMask);
                        // Example: the 8-byte ReadData template with 0x20 selected gives 11 bytes:
                        // 20 00 00 followed by the 8 command bytes.
                        byte[] readXDataPayload = new byte[readXnflag.Length + 3];
                        bytesToReadPayloadByteArray.CopyTo(readXDataPayload, 0);
                        readXnflag.CopyTo(readXDataPayload, 3);
                       
                        SamData DESFireReadXPayload = new SamData();
                        DESFireReadXPayload.ArgumentMap.Add("Option", new System.Collections.Generic.List<object>() { SamAV2Option, typeof(Buffering_Option) });
                        DESFireReadXPayload.ArgumentMap.Add("Crypto", new System.Collections.Generic.List<object>() { SamAV2Crypto, typeof(DESFireReadWriteX_Crypto) });

                        // Only encrypted reads get the 3-byte length prefix in front of the
                        // command bytes. Plain and MAC reads send the command bytes alone.
                        if (Encrypted2 == true)
                            DESFireReadXPayload.ArgumentMap.Add("Data", new System.Collections.Generic.List<object>() { readXDataPayload, typeof(byte[]) });
                        else
                            DESFireReadXPayload.ArgumentMap.Add("Data", new System.Collections.Generic.List<object>() { readXnflag, typeof(byte[]) });

                        // The returned SamData is not used here.
                        m_provider.ExecuteSamCommand("DESFireReadX", DESFireReadXPayload);


                }));
        }

        /// <summary>
        /// Sends the typed WriteX data in one frame. For a WriteData template whose declared length
        /// is larger than one chunk, it sends a series of frames with rebuilt headers instead.
        /// </summary>
        private void ExecuteCmd_DESFireWriteXCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    Buffering_Option SamAV2Option = new Buffering_Option();
                    SamAV2Option.setBufferCont = false;
                    SamAV2Option.setBufferFirst = false;
                    SamAV2Option.setBufferLast = false;
                    SamAV2Option.setRXChaining = false;
                    SamAV2Option.setTXChaining = false;

                    // Used only by the single-frame WriteData path. The chunk path and the other
                    // templates go through DESFireWriteXCommand.
                    SamData DESFireWriteXPayload = new SamData();
                    KeyValuePair<string, byte[]> template;

                    // The same Option and Crypto objects are shared by every frame of one write,
                    // so every chunk uses the same SAM offset and mode.
                    DESFireReadWriteX_Crypto SamAV2Crypto = new DESFireReadWriteX_Crypto();
                    // The Start At choice (0..15) becomes the offset handed to the SAM with the
                    // crypto settings, separate from the offset bytes inside the card frame.
                    SamAV2Crypto.offset = SelectedStartAt.Value;
                    SamAV2Crypto.writeMode = default(DESFireReadWriteX_Crypto.WriteMode);
                    // Encrypted is checked after MACed, so if both flags are true, encryption
                    // wins. If neither is set, the enum default is used.
                    if (MACed == true)
                    {
                        SamAV2Crypto.writeMode = DESFireReadWriteX_Crypto.WriteMode.DESFIRE_READWRITEX_WRITE_MAC;
                    }
                    if (Encrypted == true)
                    {
                        SamAV2Crypto.writeMode = DESFireReadWriteX_Crypto.WriteMode.DESFIRE_READWRITEX_WRITE_ENC;
                    }
                    // On the WriteData path, the parsed bytes must hold at least the 8-byte
                    // header, since the header copy below reads indices 0 to 7.
                    byte[] writeXPayload = HexStringConverter.StringToByteArray(SelectedWriteXData, WriteXDataMask);
                    // Chunking is decided by the selected template's label, not by the data text,
                    // which the user may have edited.
                    template = SelectedWriteXTemplate;
                    // Only WriteData templates are split into chunks. Any other selected template
                    // goes out as typed, in one frame.
                    if (template.Key.StartsWith("WriteData"))
                    {
                        // The WriteData frame starts with an 8-byte header: command byte, file
                        // number, a 3-byte offset (bytes 2..4) and a 3-byte length (bytes 5..7),
                        // both little-endian. The data follows the header.
                        int DESFireWriteXheaderSize = 8;
                        // Each chunk may carry at most 48 data bytes in plain mode and 32 in MAC
                        // or encrypted mode.
                        int DESFireWriteXBufferSize = 48;

                        if (Encrypted == true)
                            DESFireWriteXBufferSize = 32;
                        else if (MACed == true)
                            DESFireWriteXBufferSize = 32;

                        // slice first holds the declared length and later the length of each
                        // frame. offset keeps the card offset of the last full chunk for the tail
                        // frame.
                        int slice = 0;
                        int offset = 0;
                        // The header buffer is rewritten in place for each frame: bytes 0 and 1
                        // stay as typed, while bytes 2 to 7 change.
                        byte[] DESFireWriteXheader = new byte[DESFireWriteXheaderSize];
                        // Scratch buffers for converting the offset and the length between an int
                        // and the 3 header bytes.
                        byte[] DESFireWriteXTempOffsetByte = new byte[4];
                        byte[] DESFireWriteXLenghtHeader = new byte[4];
                        // Holds one chunk of data. Its size is fixed once the mode is known.
                        byte[] DESFireWriteXData = new byte[DESFireWriteXBufferSize];

                        for (int k = 0; k < DESFireWriteXheaderSize; k++)
                            DESFireWriteXheader[k] = writeXPayload[k];
                        // The 3-byte length is copied into a 4-byte buffer whose top byte stays
                        // zero, so ToInt32 reads it as an unsigned value. For example, 64 00 00
                        // gives a length of 100.
                        DESFireWriteXLenghtHeader[0] = DESFireWriteXheader[5];
                        DESFireWriteXLenghtHeader[1] = DESFireWriteXheader[6];
                        DESFireWriteXLenghtHeader[2] = DESFireWriteXheader[7];
                        slice = (int)BitConverter.ToInt32(DESFireWriteXLenghtHeader, 0);
                        // If the declared length fits in one chunk, the user's payload goes out
                        // unchanged in a single call.
                        if (slice <= DESFireWriteXBufferSize)
                        {
                            // These are the same three arguments that DESFireWriteXCommand builds.
                            // The data goes out exactly as parsed, including any bytes past the
                            // declared length.
                            DESFireWriteXPayload.ArgumentMap.Add("Option", new System.Collections.Generic.List<object>() { SamAV2Option, typeof(Buffering_Option) });
                            DESFireWriteXPayload.ArgumentMap.Add("Crypto", new System.Collections.Generic.List<object>() { SamAV2Crypto, typeof(DESFireReadWriteX_Crypto) });
                            DESFireWriteXPayload.ArgumentMap.Add("Data", new System.Collections.Generic.List<object>() { writeXPayload, typeof(byte[]) });

                            // The result of the single frame is not checked.
                            m_provider.ExecuteSamCommand("DESFireWriteX", DESFireWriteXPayload);
                        }
                        else
                        {
                            // lowerSlice is the index of the last payload byte that the current
                            // chunk would cover. maxTempSlice keeps the last index actually sent,
                            // so the tail chunk knows where to resume.
                            int lowerSlice = (DESFireWriteXBufferSize - 1);
                            int maxTempSlice = lowerSlice;
                            // counter is the number of full chunks already sent. It selects both
                            // the payload window and the offset step.
                            int counter = 0;

                            SamData samData = new SamData();

                            // Reused for every full chunk: 8 header bytes plus one chunk of data.
                            byte[] packet = new byte[DESFireWriteXheader.Length + DESFireWriteXData.Length];

                            // The payload buffer is sized from the declared header length, not
                            // from the number of bytes typed after the header: missing bytes stay
                            // zero, and bytes typed past the declared length are not sent.
                            byte[] payload = new byte[slice];

                            // Reading starts right after the 8-byte header.
                            int index = DESFireWriteXheaderSize;
                            int stop = 0;
                            // Copies at most slice bytes that follow the header. Example: a
                            // declared length of 100 with only 60 typed data bytes leaves payload
                            // bytes 60 to 99 at zero.
                            while (index < writeXPayload.Length && stop < payload.Length)
                            {
                                payload[stop] = writeXPayload[index];
                                index++;
                                stop++;
                            }


                            bool flag = true;


                            // The loop ends after the tail frame, or after a full chunk that
                            // returns a non-zero status.
                            while (flag == true)
                            {
                                // A full chunk is sent only while payload bytes remain past this
                                // chunk's end. Example, plain mode with 100 bytes at offset 0: chunks
                                // go out at offsets 0 and 48 with 48 bytes each. Then 143 < 99 fails,
                                // and the tail of 4 bytes goes out at offset 96.
                                if (lowerSlice < (payload.Length - 1))
                                {

                                    for (int i = 0; i < DESFireWriteXBufferSize; i++)
                                    {
                                        // The window for the current counter starts at counter
                                        // times the chunk size. Example: counter 1 in plain mode
                                        // copies payload bytes 48 to 95.
                                        DESFireWriteXData[i] = payload[DESFireWriteXBufferSize * counter + i];
                                    }
                                    // Each chunk's header offset is the offset typed in the
                                    // template's header (bytes 2..4) plus a multiple of the chunk size.
                                    offset = (writeXPayload[2] | writeXPayload[3] << 8 | writeXPayload[4] << 16) + DESFireWriteXBufferSize * counter;
                                    // Only the low three bytes of the little-endian int go into
                                    // the header, and the fourth is dropped.
                                    DESFireWriteXTempOffsetByte = BitConverter.GetBytes(offset);
                                    DESFireWriteXheader[2] = DESFireWriteXTempOffsetByte[0];
                                    DESFireWriteXheader[3] = DESFireWriteXTempOffsetByte[1];
                                    DESFireWriteXheader[4] = DESFireWriteXTempOffsetByte[2];
                                    slice = DESFireWriteXBufferSize;
                                    // Every full chunk declares exactly the chunk size as its
                                    // length, and only the low three bytes of the little-endian
                                    // int go into the header.
                                    DESFireWriteXLenghtHeader = BitConverter.GetBytes(slice);
                                    DESFireWriteXheader[5] = DESFireWriteXLenghtHeader[0];
                                    DESFireWriteXheader[6] = DESFireWriteXLenghtHeader[1];
                                    DESFireWriteXheader[7] = DESFireWriteXLenghtHeader[2];

                                    for (int k = 0; k < DESFireWriteXheader.Length; k++)
                                        packet[k] = DESFireWriteXheader[k];

                                    int index2 = DESFireWriteXheader.Length;
                                    int stop2 = 0;
                                    // Fills the data part of the reused packet from the chunk
                                    // buffer.
                                    while (index2 < DESFireWriteXheader.Length + DESFireWriteXData.Length)
                                    {
                                        packet[index2] = DESFireWriteXData[stop2];
                                        index2++;
                                        stop2++;
                                    }

                                    // Each full chunk is sent through the helper so that its
                                    // status can be checked.
                                    samData = DESFireWriteXCommand(SamAV2Option, SamAV2Crypto, packet);
                                    // A non-zero status from the card ends the loop after this
                                    // chunk, and no further chunks are sent.
                                    if (!samData.Status.Equals(0))
                                    {
                                        flag = false;
                                    }
                                    // maxTempSlice advances only after a chunk is sent, so after n
                                    // full chunks it equals n times the chunk size minus 1.
                                    maxTempSlice = lowerSlice;
                                    // lowerSlice now marks the end of the next chunk. Example,
                                    // encrypted mode with 70 bytes: 31 < 69 and 63 < 69 send two
                                    // chunks, then 95 < 69 fails and a 6-byte tail follows at the
                                    // typed offset plus 64.
                                    lowerSlice = lowerSlice + DESFireWriteXBufferSize;
                                    counter++;
                                }
                                else
                                {
                                    // The tail starts just after the last byte sent. Example: with
                                    // 100 bytes and maxTempSlice at 95, the tail has 100 - 96 = 4
                                    // bytes.
                                    int newSlice = (payload.Length - ((maxTempSlice + 1)));
                                    // Example with exactly 96 bytes in plain mode: one full chunk
                                    // goes out, then 95 < 95 fails, and the tail carries the
                                    // remaining 48 bytes at offset 48.
                                    int sliceOffset = maxTempSlice + 1;
                                    byte[] lastPacketFrag = new byte[newSlice];
                                    byte[] lastPacket = new byte[DESFireWriteXheader.Length + lastPacketFrag.Length];
                                    int stop3 = 0;
                                    while (stop3 < newSlice)
                                    {
                                        // Copies the payload from maxTempSlice + 1 to the end into
                                        // the tail buffer.
                                        lastPacketFrag[stop3] = payload[sliceOffset];
                                        stop3++;
                                        sliceOffset++;
                                    }

                                    // The tail offset is one chunk size past the offset of the
                                    // last full chunk. It is 96 in the 100-byte example.
                                    offset = offset + DESFireWriteXBufferSize;
                                    DESFireWriteXTempOffsetByte = BitConverter.GetBytes(offset);
                                    DESFireWriteXheader[2] = DESFireWriteXTempOffsetByte[0];
                                    DESFireWriteXheader[3] = DESFireWriteXTempOffsetByte[1];
                                    DESFireWriteXheader[4] = DESFireWriteXTempOffsetByte[2];
                                    // The tail declares its real size, which lies between 1 and
                                    // one chunk size, because at least one full chunk always
                                    // precedes it.
                                    slice = lastPacketFrag.Length;
                                    DESFireWriteXLenghtHeader = BitConverter.GetBytes(slice);
                                    DESFireWriteXheader[5] = DESFireWriteXLenghtHeader[0];
                                    DESFireWriteXheader[6] = DESFireWriteXLenghtHeader[1];
                                    DESFireWriteXheader[7] = DESFireWriteXLenghtHeader[2];

                                    for (int i = 0; i < DESFireWriteXheader.Length; i++)
                                        lastPacket[i] = DESFireWriteXheader[i];

                                    int index3 = DESFireWriteXheader.Length;
                                    int stop4 = 0;
                                    while (index3 < DESFireWriteXheader.Length + lastPacketFrag.Length)
                                    {
                                        lastPacket[index3] = lastPacketFrag[stop4];
                                        index3++;
                                        stop4++;
                                    }
                                    // The tail's status is stored in samData but not checked.
                                    samData = DESFireWriteXCommand(SamAV2Option, SamAV2Crypto, lastPacket);

                                    // The tail is always the final frame, so the loop stops
                                    // whatever status it returns.
                                    flag = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Templates other than WriteData go out as one frame with the typed bytes,
                        // whatever their length, and the result is not checked.
                        DESFireWriteXCommand(SamAV2Option, SamAV2Crypto, writeXPayload);
                    }
                }));
        }
        #endregion

        #region Radio Button Selection
        /// <summary>
        /// Radio-button handlers write the backing fields directly, so no change notification is
        /// raised for these properties. An unknown argument selects the first option of the pair.
        /// </summary>
        private void ExecuteRadioButtonCommand3(object arg)
        {
            // Runs on the dispatcher, so the fields change after the command returns. A null
            // argument reaches the default branch, and an argument that is not a string makes the
            // cast throw.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               (System.Threading.ThreadStart)(() =>
               {
                   switch ((string)arg)
                   {
                       case "SelectionByKeyEntryNumber":
                           m_SelectionByKeyEntryNumber = true;
                           m_SelectionByDESFireKeyNumber = false;
                           break;
                       case "SelectionByDESFireKeyNumber":
                           m_SelectionByKeyEntryNumber = false;
                           m_SelectionByDESFireKeyNumber = true;
                           break;
                       default:
                           m_SelectionByKeyEntryNumber = true;
                           m_SelectionByDESFireKeyNumber = false;
                           break;
                   }
               }));
        }

        /// <summary>
        /// Radio pair for the current key's rounds. The argument names the chosen option, and an
        /// unknown name selects two rounds.
        /// </summary>
        private void ExecuteRadioButtonCommand4(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               (System.Threading.ThreadStart)(() =>
               {
                   switch ((string)arg)
                   {
                       case "DiversifyUsingTWOEncryptionRounds":
                           m_DiversifyUsingTWOEncryptionRounds = true;
                           m_DiversifyUsingONEEncryptionRounds = false;
                           break;
                       case "DiversifyUsingONEEncryptionRounds":
                           m_DiversifyUsingTWOEncryptionRounds = false;
                           m_DiversifyUsingONEEncryptionRounds = true;
                           break;
                       default:
                           m_DiversifyUsingTWOEncryptionRounds = true;
                           m_DiversifyUsingONEEncryptionRounds = false;
                           break;
                   }
               }));
        }

        /// <summary>
        /// Takes the same argument strings as ExecuteRadioButtonCommand4 but writes the new-key
        /// fields ending in 1.
        /// </summary>
        private void ExecuteRadioButtonCommand5(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
               (System.Threading.ThreadStart)(() =>
               {
                   switch ((string)arg)
                   {
                       case "DiversifyUsingTWOEncryptionRounds":
                           m_DiversifyUsingTWOEncryptionRounds1 = true;
                           m_DiversifyUsingONEEncryptionRounds1 = false;
                           break;
                       case "DiversifyUsingONEEncryptionRounds":
                           m_DiversifyUsingTWOEncryptionRounds1 = false;
                           m_DiversifyUsingONEEncryptionRounds1 = true;
                           break;
                       default:
                           m_DiversifyUsingTWOEncryptionRounds1 = true;
                           m_DiversifyUsingONEEncryptionRounds1 = false;
                           break;
                   }
               }));
        }
        /// <summary>
        /// Plain, Encrypted and MACed form one exclusive group for writes. An unrecognised argument
        /// falls back to Plain.
        /// </summary>
        private void ExecuteRadioButtonCommand6(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    switch ((string)arg)
                    {
                        case "Plain":
                            m_Plain = true;
                            m_Encrypted = false;
                            m_MACed = false;
                            break;
                        // Choosing Encrypted also sets the chunk size for WriteData writes to 32.
                        case "Encrypted":
                            m_Plain = false;
                            m_Encrypted = true;
                            m_MACed = false;
                            break;
                        case "MACed":
                            m_Plain = false;
                            m_Encrypted = false;
                            m_MACed = true;
                            break;
                        default:
                            m_Plain = true;
                            m_Encrypted = false;
                            m_MACed = false;
                            break;
                    }
                }));
        }

        /// <summary>
        /// Plain2, Encrypted2 and MACed2 form the exclusive group for reads. An unrecognised
        /// argument falls back to Plain2.
        /// </summary>
        private void ExecuteRadioButtonCommand7(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)(() =>
                {
                    switch ((string)arg)
                    {
                        case "Plain2":
                            m_Plain2 = true;
                            m_Encrypted2 = false;
                            m_MACed2 = false;
                            break;
                        // Choosing Encrypted2 makes ReadX put the 3-byte length in front of the
                        // command bytes.
                        case "Encrypted2":
                            m_Plain2 = false;
                            m_Encrypted2 = true;
                            m_MACed2 = false;
                            break;
                        case "MACed2":
                            m_Plain2 = false;
                            m_Encrypted2 = false;
                            m_MACed2 = true;
                            break;
                        default:
                            m_Plain2 = true;
                            m_Encrypted2 = false;
                            m_MACed2 = false;
                            break;
                    }
                }));
        }

        #endregion
        /// <summary>
        /// Sends one WriteX frame to the SAM and returns its result, so the chunk loop can check
        /// the status of each frame.
        /// </summary>
        private SamData DESFireWriteXCommand(Buffering_Option Option, DESFireReadWriteX_Crypto Crypto, byte[] packet)
        {
            // A new SamData is built for each call, so no arguments from earlier frames are
            // carried over.
            SamData samData = new SamData();
            samData.ArgumentMap.Add("Option", new System.Collections.Generic.List<object>() { Option, typeof(Buffering_Option) });
            samData.ArgumentMap.Add("Crypto", new System.Collections.Generic.List<object>() { Crypto, typeof(DESFireReadWriteX_Crypto) });
            samData.ArgumentMap.Add("Data", new System.Collections.Generic.List<object>() { packet, typeof(byte[]) });

            // Returns whatever the provider returns. The chunk loop compares its Status with 0.
            SamData returnVal = m_provider.ExecuteSamCommand("DESFireWriteX", samData);

            return returnVal;
        }
        #endregion

        #endregion
        #endregion
    }
}
