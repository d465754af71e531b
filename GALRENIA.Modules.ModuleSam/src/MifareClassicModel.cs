/*
 * Holds the view state for sending block-level card commands through a SAM provider: the
 * selectable block, key number, key version, diversification flag, UID and access-condition
 * values, plus a 256-row table of block numbers with their hex data. The constructor fills every
 * selection list and the table, and each ICommand property lazily creates a RelayCommand whose
 * guard is the provider's CanExecuteSamAV1AV2Command. Each handler queues its work on the
 * Dispatcher, reads the current selections and the selected table rows, packs them into a SamData
 * argument map and calls ExecuteSamCommand with a command name. The read commands copy the
 * returned 16-byte blocks back into the Data of the selected rows. Serialize and Deserialize store
 * the selections and the table in one fixed order that both methods must keep in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.IO;
using System.Runtime.Serialization;
using Fasterflect;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Every property setter stores the value and then calls Notify with the property name as a
    /// literal string, so renaming a property means changing that string as well.
    /// </summary>
    public class MifareClassicModel : BaseModel, IMifareClassicModel
    {
        /// <summary>
        /// Resolved once in the constructor under the registration name "SAMProvider"; the enable
        /// guard and every command handler go through this one instance.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept from the constructor; in this class it is used only to resolve the provider.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Maps a display key such as "0x0A" to the block number 10; filled by CreateBlockList with
        /// 256 entries, 0x00 to 0xFF.
        /// </summary>
        private Dictionary<string, byte> m_MifareBlockList;
        /// <summary>
        /// Sent as AuthBlockNo by the authenticate commands and as BlockNumber by the change-key
        /// command.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedMifareBlock;
        /// <summary>
        /// Key numbers 0x00 to 0x7F (128 entries), used by the authenticate, authenticate-read and
        /// authenticate-write commands.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        /// <summary>
        /// Key versions 0x00 to 0xFF (256 entries), paired with m_KeyNumbers for the authenticate
        /// commands.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        /// <summary>
        /// Nullable so it can bind to a three-state check box; handlers test it with "== true", so
        /// null behaves exactly like false.
        /// </summary>
        private Nullable<bool> m_Diversify = false;

        /// <summary>
        /// One row per block number 0 to 255; read commands overwrite a row's Data in place, and
        /// write commands take their bytes from it.
        /// </summary>
        private ObservableCollection<MifareData> m_MifareClassicData;
        /// <summary>
        /// Typed as IList so a view can assign its own selection list; each handler casts every
        /// item to MifareData, and the item order sets both the order of block bytes sent and the
        /// order in which response slices are handed back.
        /// </summary>
        private IList m_SelectedMifareClassicData;
        /// <summary>
        /// Starts with the single entry "1"; SelectedValue is parsed on every increment, decrement
        /// and value-write as the 32-bit operand.
        /// </summary>
        private ObservableCollection<string> m_ValueList;
        private string m_SelectedValue;
        private ObservableCollection<string> m_MifareUidList;
        private string m_SelectedMifareUid;
        /// <summary>
        /// Per-key diversification flags for the change-key command only; null counts as false
        /// there too.
        /// </summary>
        private Nullable<bool> m_DiversifyKeyA = false;
        private Nullable<bool> m_DiversifyKeyB = false;
        /// <summary>
        /// Starts with one access-condition hex string; the selected one is converted to bytes and
        /// sent as AC by the change-key command.
        /// </summary>
        private ObservableCollection<string> m_AccessConditionList;
        private string m_SelectedAccessCondition;
        /// <summary>
        /// Switches MFWrite from 17 bytes per block (block number plus 16 data bytes) to 5 bytes
        /// per block (block number plus 4 data bytes).
        /// </summary>
        private Nullable<bool> m_UseUL_MFWrite = false;

        /// <summary>
        /// Key number list for the change-key command, kept separate from m_KeyNumbers so both
        /// screens can hold different selections.
        /// </summary>
        private Dictionary<string, byte> m_KeyNrList;
        private KeyValuePair<string, byte> m_SelectedKeyNr;
        /// <summary>
        /// Version lists for keys A and B of the change-key command; the B list is built as a copy
        /// of the A list.
        /// </summary>
        private Dictionary<string, byte> m_KeyVersionAList;
        private KeyValuePair<string, byte> m_SelectedKeyVersionA;
        private Dictionary<string, byte> m_KeyVersionBList;
        private KeyValuePair<string, byte> m_SelectedKeyVersionB;
        /// <summary>
        /// Copy of the block list; its selection is sent as DivBlockNo or DivBlockNumber to the
        /// authenticate and change-key commands.
        /// </summary>
        private Dictionary<string, byte> m_DivBlockList;
        private KeyValuePair<string, byte> m_SelectedDivBlock;


        /// <summary>
        /// Builds every list before taking its first element, so each Selected value starts as a
        /// real entry rather than a default KeyValuePair whose Key is null.
        /// </summary>
        public MifareClassicModel(IUnityContainer container)
            : base("X-Data Processing", container)
        {
            m_container = container;
            // Resolve throws if no IProvider is registered under this name, so the model cannot be
            // built without the provider.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            m_MifareBlockList = new Dictionary<string, byte>();
            // 255 is inclusive in CreateBlockList, giving 256 entries.
            CreateBlockList(255, m_MifareBlockList);
            m_SelectedMifareBlock = m_MifareBlockList.First();

            m_MifareClassicData = new ObservableCollection<MifareData>();
            string block;
            string data;
            string trailer;
            // Fills 256 rows, each with 16 zero bytes written as 32 hex digits and the block label
            // passed twice to MifareData.
            for (int i = 0; i <= 255; ++i)
            {
                block = string.Format("0x{0:X2}", i);
                data = string.Format("Data");
                trailer = string.Format("Trailer");
                // Blocks below 128 are grouped in fours and the last block of each group is
                // labelled Trailer: i = 3 gives (3 + 1) % 4 = 0, so blocks 3, 7, ..., 127 are
                // trailers (32 groups).
                if (i<128)
                {
                    if (((i + 1) % 4) == 0)
                    {
                        m_MifareClassicData.Add(new MifareData(block, "0x00000000000000000000000000000000", "???", block, trailer)); 
                    }
                    else
                    {
                        m_MifareClassicData.Add(new MifareData(block, "0x00000000000000000000000000000000", "???", block, data)); 
                    }
                }
                else
                {
                    // From block 128 on the groups are sixteen blocks long, counted from 128: i =
                    // 143 gives (143 - 128 + 1) % 16 = 0, so 143, 159, ..., 255 are trailers (8
                    // groups).
                    if (((i-128 + 1) % 16) == 0)
                    {
                        m_MifareClassicData.Add(new MifareData(block, "0x00000000000000000000000000000000", "???", block, trailer)); 
                    }
                    else
                    {
                        m_MifareClassicData.Add(new MifareData(block, "0x00000000000000000000000000000000", "???", block, data)); 
                    }
                }
            }

            m_KeyNumbers = new Dictionary<string, byte>();
            // A byte counter is safe here because the loop stops once it passes 127; it reaches
            // 128 without wrapping.
            for (byte i = 0; i <= 127; ++i)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            m_KeyVersions = new Dictionary<string, byte>();
            // The counter is an int because a byte counter would wrap from 255 to 0 and the loop
            // would never end; each value is cast back to byte when stored.
            for (int i = 0; i <= 255; ++i)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();

            // Starts the selection with the first table row (block 0x00) so a command issued
            // before the user picks rows still has one block to act on.
            m_SelectedMifareClassicData = new List<MifareData>();
            m_SelectedMifareClassicData.Add(m_MifareClassicData.First());

            m_ValueList = new ObservableCollection<string>();
            m_ValueList.Add("1");
            m_SelectedValue = m_ValueList.First();

            m_MifareUidList = new ObservableCollection<string>();
            m_MifareUidList.Add("0x00000000");
            m_SelectedMifareUid = m_MifareUidList.First();

            m_AccessConditionList = new ObservableCollection<string>();
            m_AccessConditionList.Add("0xFF078069");
            m_SelectedAccessCondition = m_AccessConditionList.First();

            m_KeyNrList = new Dictionary<string, byte>();
            for (byte i = 0; i <= 127; ++i)
            {
                m_KeyNrList.Add(string.Format("0x{0:X2}", i), i);
            }
            m_SelectedKeyNr = m_KeyNrList.First();

            m_KeyVersionAList = new Dictionary<string, byte>();
            for (int i = 0; i <= 255; ++i)
            {
                m_KeyVersionAList.Add(string.Format("0x{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersionA = m_KeyVersionAList.First();

            // The copy constructor gives B its own dictionary with the same entries, so replacing
            // one list leaves the other untouched.
            m_KeyVersionBList = new Dictionary<string, byte>(m_KeyVersionAList);
            m_SelectedKeyVersionB = m_KeyVersionBList.First();
            // Separate copy of the block list for the diversification block, for the same reason.
            m_DivBlockList = new Dictionary<string, byte>(m_MifareBlockList);
            m_SelectedDivBlock = m_DivBlockList.First();

        }

        /// <summary>
        /// The list setters replace the whole dictionary and notify; they do not reset the matching
        /// Selected value, which may then refer to an entry that is no longer in the list.
        /// </summary>
        public Dictionary<string, byte> MifareBlockList { get { return m_MifareBlockList; } set { m_MifareBlockList = value; Notify("MifareBlockList"); } }
        public KeyValuePair<string, byte> SelectedMifareBlock { get { return m_SelectedMifareBlock; } set { m_SelectedMifareBlock = value; Notify("SelectedMifareBlock"); } }
        /// <summary>
        /// KeyNumbers and KeyVersions have no setter, so only their contents, not the dictionary
        /// instances, can change after construction.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers { get { return m_KeyNumbers; } }
        public KeyValuePair<string, byte> SelectedKeyNumber { get { return m_SelectedKeyNumber; } set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); } }
        public Dictionary<string, byte> KeyVersions { get { return m_KeyVersions; } }
        public KeyValuePair<string, byte> SelectedKeyVersion { get { return m_SelectedKeyVersion; } set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); } }

        public ObservableCollection<MifareData> MifareClassicData { get { return m_MifareClassicData; } set { m_MifareClassicData = value; Notify("MifareClassicData"); } }
        public IList SelectedMifareClassicData { get { return m_SelectedMifareClassicData; } set { m_SelectedMifareClassicData = value; Notify("SelectedMifareClassicData"); } }
        public ObservableCollection<string> ValueList { get { return m_ValueList; } set { m_ValueList = value; Notify("ValueList"); } }
        public string SelectedValue { get { return m_SelectedValue; } set { m_SelectedValue = value; Notify("SelectedValue"); } }
        public ObservableCollection<string> MifareUidList { get { return m_MifareUidList; } set { m_MifareUidList = value; Notify("MifareUidList"); } }
        public string SelectedMifareUid { get { return m_SelectedMifareUid; } set { m_SelectedMifareUid = value; Notify("SelectedMifareUid"); } }
        public ObservableCollection<string> AccessConditionList { get { return m_AccessConditionList; } set { m_AccessConditionList = value; Notify("AccessConditionList"); } }
        public string SelectedAccessCondition { get { return m_SelectedAccessCondition; } set { m_SelectedAccessCondition = value; Notify("SelectedAccessCondition"); } }

        public Dictionary<string, byte> KeyNrList { get { return m_KeyNrList; } set { m_KeyNrList = value; Notify("KeyNrList"); } }
        public KeyValuePair<string, byte> SelectedKeyNr { get { return m_SelectedKeyNr; } set { m_SelectedKeyNr = value; Notify("SelectedKeyNr"); } }
        public Dictionary<string, byte> KeyVersionAList { get { return m_KeyVersionAList; } set { m_KeyVersionAList = value; Notify("KeyVersionAList"); } }
        public KeyValuePair<string, byte> SelectedKeyVersionA { get { return m_SelectedKeyVersionA; } set { m_SelectedKeyVersionA = value; Notify("SelectedKeyVersionA"); } }
        public Dictionary<string, byte> KeyVersionBList { get { return m_KeyVersionBList; } set { m_KeyVersionBList = value; Notify("KeyVersionBList"); } }
        public KeyValuePair<string, byte> SelectedKeyVersionB { get { return m_SelectedKeyVersionB; } set { m_SelectedKeyVersionB = value; Notify("SelectedKeyVersionB"); } }
        public Dictionary<string, byte> DivBlockList { get { return m_DivBlockList; } set { m_DivBlockList = value; Notify("DivBlockList"); } }
        public KeyValuePair<string, byte> SelectedDivBlock { get { return m_SelectedDivBlock; } set { m_SelectedDivBlock = value; Notify("SelectedDivBlock"); } }
     
        private RelayCommand m_Cmd_MfAuthenticateACommand;
        /// <summary>
        /// Each command is created on first access and cached in its backing field, so every read
        /// of the property returns the same instance; all of them share CanExecuteCommand as their
        /// guard.
        /// </summary>
        public ICommand Cmd_MfAuthenticateACommand { get { return m_Cmd_MfAuthenticateACommand ?? (m_Cmd_MfAuthenticateACommand = new RelayCommand(ExecuteCmd_MfAuthenticateACommand, CanExecuteCommand)); } }
        /// <summary>
        /// Read by the authenticate, authenticate-read and authenticate-write paths; the change-key
        /// command uses DiversifyKeyA and DiversifyKeyB instead.
        /// </summary>
        public Nullable<bool> Diversify { get { return m_Diversify; } set { m_Diversify = value; Notify("Diversify"); } }
        public Nullable<bool> DiversifyKeyA { get { return m_DiversifyKeyA; } set { m_DiversifyKeyA = value; Notify("DiversifyKeyA"); } }
        public Nullable<bool> DiversifyKeyB { get { return m_DiversifyKeyB; } set { m_DiversifyKeyB = value; Notify("DiversifyKeyB"); } }
        public Nullable<bool> UseUL_MFWrite { get { return m_UseUL_MFWrite; } set { m_UseUL_MFWrite = value; Notify("UseUL_MFWrite"); } }

        private RelayCommand m_Cmd_MfAuthenticateBCommand;
        public ICommand Cmd_MfAuthenticateBCommand { get { return m_Cmd_MfAuthenticateBCommand ?? (m_Cmd_MfAuthenticateBCommand = new RelayCommand(ExecuteCmd_MfAuthenticateBCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfReadCommand;
        public ICommand Cmd_MfReadCommand { get { return m_Cmd_MfReadCommand ?? (m_Cmd_MfReadCommand = new RelayCommand(ExecuteCmd_MfReadCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfWriteCommand;
        public ICommand Cmd_MfWriteCommand { get { return m_Cmd_MfWriteCommand ?? (m_Cmd_MfWriteCommand = new RelayCommand(ExecuteCmd_MfWriteCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfIncrementCommand;
        public ICommand Cmd_MfIncrementCommand { get { return m_Cmd_MfIncrementCommand ?? (m_Cmd_MfIncrementCommand = new RelayCommand(ExecuteCmd_MfIncrementCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfDecrementCommand;
        public ICommand Cmd_MfDecrementCommand { get { return m_Cmd_MfDecrementCommand ?? (m_Cmd_MfDecrementCommand = new RelayCommand(ExecuteCmd_MfDecrementCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfRestoreCommand;
        public ICommand Cmd_MfRestoreCommand { get { return m_Cmd_MfRestoreCommand ?? (m_Cmd_MfRestoreCommand = new RelayCommand(ExecuteCmd_MfRestoreCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfValueWriteCommand;
        public ICommand Cmd_MfValueWriteCommand { get { return m_Cmd_MfValueWriteCommand ?? (m_Cmd_MfValueWriteCommand = new RelayCommand(ExecuteCmd_MfValueWriteCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfAuthenticateAReadCommand;
        public ICommand Cmd_MfAuthenticateAReadCommand { get { return m_Cmd_MfAuthenticateAReadCommand ?? (m_Cmd_MfAuthenticateAReadCommand = new RelayCommand(ExecuteCmd_MfAuthenticateAReadCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfAuthenticateBReadCommand;
        public ICommand Cmd_MfAuthenticateBReadCommand { get { return m_Cmd_MfAuthenticateBReadCommand ?? (m_Cmd_MfAuthenticateBReadCommand = new RelayCommand(ExecuteCmd_MfAuthenticateBReadCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfAuthenticateAWriteCommand;
        public ICommand Cmd_MfAuthenticateAWriteCommand { get { return m_Cmd_MfAuthenticateAWriteCommand ?? (m_Cmd_MfAuthenticateAWriteCommand = new RelayCommand(ExecuteCmd_MfAuthenticateAWriteCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfAuthenticateBWriteCommand;
        public ICommand Cmd_MfAuthenticateBWriteCommand { get { return m_Cmd_MfAuthenticateBWriteCommand ?? (m_Cmd_MfAuthenticateBWriteCommand = new RelayCommand(ExecuteCmd_MfAuthenticateBWriteCommand, CanExecuteCommand)); } }

        private RelayCommand m_Cmd_MfChangeKeyCommand;
        public ICommand Cmd_MfChangeKeyCommand { get { return m_Cmd_MfChangeKeyCommand ?? (m_Cmd_MfChangeKeyCommand = new RelayCommand(ExecuteCmd_MfChangeKeyCommand, CanExecuteCommand)); } }
        /// <summary>
        /// Nothing to do here: all card work happens in the command handlers below.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Writes 18 values one after another; Deserialize reads them back by position, so any
        /// value added, removed or reordered here must change there in the same way.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Only selections, the value, UID and access-condition lists and the table are
                // saved; the numeric key and block dictionaries are not, since the constructor
                // always rebuilds them.
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);
                formatter.Serialize(stream, SelectedMifareBlock);
                // Saves the whole table, including the Data strings from earlier reads or edits;
                // MifareData must be serializable by the formatter passed in.
                formatter.Serialize(stream, MifareClassicData);
                formatter.Serialize(stream, ValueList);
                formatter.Serialize(stream, SelectedValue);
                formatter.Serialize(stream, MifareUidList);
                formatter.Serialize(stream, SelectedMifareUid);
                formatter.Serialize(stream, AccessConditionList);
                formatter.Serialize(stream, SelectedAccessCondition);
                formatter.Serialize(stream, SelectedKeyNr);
                formatter.Serialize(stream, SelectedKeyVersionA);
                formatter.Serialize(stream, SelectedKeyVersionB);
                formatter.Serialize(stream, SelectedDivBlock);
                formatter.Serialize(stream, Diversify);
                formatter.Serialize(stream, DiversifyKeyA);
                formatter.Serialize(stream, DiversifyKeyB);
                formatter.Serialize(stream, UseUL_MFWrite);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the 18 values in the order Serialize wrote them, casting each to the type it had;
        /// a stream written in another order fails with an InvalidCastException or assigns values
        /// to the wrong properties.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Assigning through the properties rather than the fields makes each restored
                // value raise Notify.
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedMifareBlock = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // Replaces the table collection with a new instance, so anything holding the old
                // collection keeps the old rows.
                MifareClassicData = (ObservableCollection<MifareData>)formatter.Deserialize(stream);
                ValueList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedValue = (string)formatter.Deserialize(stream);
                MifareUidList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMifareUid = (string)formatter.Deserialize(stream);
                AccessConditionList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedAccessCondition = (string)formatter.Deserialize(stream);
                SelectedKeyNr = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersionA = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersionB = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedDivBlock = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                // The saved flags may be null; the cast to Nullable<bool> keeps null as null.
                Diversify = ((Nullable<bool>)formatter.Deserialize(stream));
                DiversifyKeyA = ((Nullable<bool>)formatter.Deserialize(stream));
                DiversifyKeyB = ((Nullable<bool>)formatter.Deserialize(stream));
                UseUL_MFWrite = ((Nullable<bool>)formatter.Deserialize(stream));
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Shared enable check for every command; the argument is ignored and the answer comes only
        /// from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Queues the call on the Dispatcher at Normal priority and returns at once, so the command
        /// finishes before the SAM call runs; 0x0A is the key type passed for the A variant.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateACommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                ExecuteCmd_MfAuthenticateCommand(0x0A);
            }
            );
        }

        /// <summary>
        /// Same as the A variant, but passes key type 0x0B.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateBCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                ExecuteCmd_MfAuthenticateCommand(0x0B);
            }
            );
        }

        /// <summary>
        /// Sends MFAuthenticate with the chosen key number, key version, authentication block,
        /// diversification block and UID; the response is not examined here.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateCommand(byte bKeyType)
        {
            var option = new BraviNor.Hal.SamAV2.MfAuthenticate_Option();
            // Diversification is turned on only when the flag is exactly true.
            option.useKeyDiversification = Diversify == true;
            // The UID text is converted to bytes on every call, so a string the converter cannot
            // parse surfaces as an error only when the command runs.
            byte[] uid = HexStringConverter.StringToByteArray(SelectedMifareUid, MaskType.BYTE);
            byte keyNoM = SelectedKeyNumber.Value;
            byte keyVM = SelectedKeyVersion.Value;
            byte keyType = bKeyType;
            byte authBlockNo = SelectedMifareBlock.Value;
            byte divBlockNo = SelectedDivBlock.Value;
            var data = new ActionService.SamData();
            // Each argument is stored as a two-item list of value and declared type, keyed by the
            // name under which ExecuteSamCommand receives it.
            data.ArgumentMap.Add("Option", new List<object> { option, typeof(BraviNor.Hal.SamAV2.MfAuthenticate_Option) });
            data.ArgumentMap.Add("Uid", new List<object> { uid, typeof(byte[]) });
            data.ArgumentMap.Add("KeyNoM", new List<object> { keyNoM, typeof(byte) });
            data.ArgumentMap.Add("KeyVM", new List<object> { keyVM, typeof(byte) });
            data.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(byte) });
            data.ArgumentMap.Add("AuthBlockNo", new List<object> { authBlockNo, typeof(byte) });
            data.ArgumentMap.Add("DivBlockNo", new List<object> { divBlockNo, typeof(byte) });
            m_provider.ExecuteSamCommand("MFAuthenticate", data);
        }

        /// <summary>
        /// Sends MFChangeKey using the change-key selections (key number, separate A and B
        /// versions, per-key diversification flags) together with the shared block, access
        /// condition, UID and diversification block.
        /// </summary>
        private void ExecuteCmd_MfChangeKeyCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                var cmdSetting = new BraviNor.Hal.SamAV2.MfChangeKey_KeyCompMeth();
                cmdSetting.diversifyKeyA = DiversifyKeyA == true;
                cmdSetting.diversifyKeyB = DiversifyKeyB == true;
                byte keyNoM = SelectedKeyNr.Value;
                byte keyVMA = SelectedKeyVersionA.Value;
                byte keyVMB = SelectedKeyVersionB.Value;
                // The block number comes from the same selection the authenticate commands use as
                // their authentication block.
                byte blockNr = SelectedMifareBlock.Value;
                byte[] ac = HexStringConverter.StringToByteArray(SelectedAccessCondition, MaskType.BYTE);
                byte[] uid = HexStringConverter.StringToByteArray(SelectedMifareUid, MaskType.BYTE);
                byte divBlockNr = SelectedDivBlock.Value;
                var data = new ActionService.SamData();
                data.ArgumentMap.Add("KeyCompMeth", new List<object> { cmdSetting, typeof(BraviNor.Hal.SamAV2.MfChangeKey_KeyCompMeth) });
                data.ArgumentMap.Add("KeyNoM", new List<object> { keyNoM, typeof(byte) });
                data.ArgumentMap.Add("KeyVM_A", new List<object> { keyVMA, typeof(byte) });
                data.ArgumentMap.Add("KeyVM_B", new List<object> { keyVMB, typeof(byte) });
                data.ArgumentMap.Add("BlockNumber", new List<object> { blockNr, typeof(byte) });
                data.ArgumentMap.Add("AC", new List<object> { ac, typeof(byte[]) });
                data.ArgumentMap.Add("Uid", new List<object> { uid, typeof(byte[]) });
                data.ArgumentMap.Add("DivBlockNumber", new List<object> { divBlockNr, typeof(byte) });
                m_provider.ExecuteSamCommand("MFChangeKey", data);

            }
            );
        }

        /// <summary>
        /// Reads one or more blocks without authenticating and writes each returned 16-byte block
        /// into the matching selected row.
        /// </summary>
        private void ExecuteCmd_MfReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                var option = new BraviNor.Hal.SamAV2.MfRead_Option();
                // One block number per selected row, in selection order: rows 0x04 and 0x05 give
                // the request bytes { 0x04, 0x05 }.
                option.multiblockRead = false;
                byte[] data = new byte[SelectedMifareClassicData.Count];
                int count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    data[count++] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                }
                var samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Option", new List<object> { option, typeof(BraviNor.Hal.SamAV2.MfRead_Option) });
                samData.ArgumentMap.Add("Blocks", new List<object> { data, typeof(byte[]) });
                var resp = m_provider.ExecuteSamCommand("MFRead", samData);
                // Rows are updated only when a response exists and its Status is 0; on any other
                // outcome the table keeps its previous Data.
                if (resp != null && resp.Status == 0)
                {
                    // The returned Data is read as 16 bytes per requested block, in request order.
                    var resdata = (byte[])resp.ArgumentMap["Data"][0];
                    count = 0;
                    foreach (MifareData item in SelectedMifareClassicData)
                    {
                        var wdata = new byte[16];
                        for (int k = 0; k < 16; ++k)
                        {
                            // Row n takes bytes n * 16 to n * 16 + 15: with three rows, the slices
                            // start at offsets 0, 16 and 32.
                            wdata[k] = resdata[count * 16 + k];
                        }
                        count++;
                        item.Data = HexStringConverter.ByteArrayToString(wdata, MaskType.BYTE);
                    }
                }
            }
            );
        }

        /// <summary>
        /// Builds one buffer holding, for each selected row, its block number followed by its data,
        /// then sends MFWrite; the response is not examined.
        /// </summary>
        private void ExecuteCmd_MfWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                var option = new BraviNor.Hal.SamAV2.MfWrite_Option();
                option.mifareUlWrite = UseUL_MFWrite == true;
                option.multiblockWrite = false;
                option.setBufferCont = false;
                option.setBufferFirst = false;
                option.setBufferLast = false;
                byte[] data = null;
                
                // Sizes the buffer at 5 bytes per row (block plus 4 data bytes) in that write mode
                // and 17 bytes per row otherwise: two rows give 10 or 34 bytes.
                if (UseUL_MFWrite == true)
                {
                    data = new byte[SelectedMifareClassicData.Count * 5];
                }
                else 
                {
                    data = new byte[SelectedMifareClassicData.Count * 17];
                }
                int count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    data[count++] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    // Each row's Data must decode to at least 16 bytes (4 in that mode); any extra
                    // bytes beyond that count are left out of the buffer.
                    byte[] databytes = HexStringConverter.StringToByteArray(item.Data, MaskType.BYTE);
                    if (UseUL_MFWrite == true)
                    {
                        for (int i = 0; i < 4; ++i)
                        {
                            data[count++] = databytes[i];
                        }
                    }
                    else 
                    {
                        for (int i = 0; i < 16; ++i)
                        {
                            data[count++] = databytes[i];
                        }                    
                    }
                }
                var samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Option", new List<object> { option, typeof(BraviNor.Hal.SamAV2.MfWrite_Option) });
                samData.ArgumentMap.Add("Blocks", new List<object> { data, typeof(byte[]) });
                m_provider.ExecuteSamCommand("MFWrite", samData);
            }
            );
        }
  
        /// <summary>
        /// For each selected row sends 6 bytes: source block, destination block, then the 32-bit
        /// operand least significant byte first.
        /// </summary>
        private void ExecuteCmd_MfIncrementCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                byte[] data = new byte[SelectedMifareClassicData.Count * 6];
                int count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {                    
                    data[count] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    data[count + 1] = HexStringConverter.StringToByte(item.DestBlock, MaskType.BYTE);
                    // Parsed again for every row, and every row gets the same operand.
                    int value = HexStringConverter.StringToInt(SelectedValue, MaskType.INDICATOR0X);
                    // Little-endian split: 0x01020304 becomes 04 03 02 01, and the default "1"
                    // becomes 01 00 00 00.
                    data[count + 2] = (byte)value;
                    data[count + 3] = (byte)((value >> 8));
                    data[count + 4] = (byte)((value >> 16));
                    data[count + 5] = (byte)((value >> 24));
                    count += 6;
                }
                var samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Blocks", new List<object> { data, typeof(byte[]) });
                m_provider.ExecuteSamCommand("MFIncrement", samData);
            }
            );
        }

        /// <summary>
        /// Same layout as the increment command (6 bytes per row), sent as MFDecrement.
        /// </summary>
        private void ExecuteCmd_MfDecrementCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                byte[] data = new byte[SelectedMifareClassicData.Count * 6];
                int count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    data[count] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    data[count + 1] = HexStringConverter.StringToByte(item.DestBlock, MaskType.BYTE);
                    int value = HexStringConverter.StringToInt(SelectedValue, MaskType.INDICATOR0X);
                    data[count + 2] = (byte)value;
                    data[count + 3] = (byte)((value >> 8));
                    data[count + 4] = (byte)((value >> 16));
                    data[count + 5] = (byte)((value >> 24));
                    count += 6;
                }
                var samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Blocks", new List<object> { data, typeof(byte[]) });
                m_provider.ExecuteSamCommand("MFDecrement", samData);
            }
            );
        }

        /// <summary>
        /// Sends 2 bytes per selected row: source block, then destination block; rows 0x05 and 0x06
        /// with themselves as destinations give { 05 05 06 06 }.
        /// </summary>
        private void ExecuteCmd_MfRestoreCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                byte[] data = new byte[SelectedMifareClassicData.Count * 2];
                int count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    data[count] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    data[count+1] = HexStringConverter.StringToByte(item.DestBlock, MaskType.BYTE);
                    count += 2;
                }
                var samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Blocks", new List<object> { data, typeof(byte[]) });
                m_provider.ExecuteSamCommand("MFRestore", samData);
            }
            );
        }

        /// <summary>
        /// Sends 9 bytes per selected row: the block number, the operand least significant byte
        /// first, then the block number and its bitwise complement twice.
        /// </summary>
        private void ExecuteCmd_MfValueWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                byte[] data = new byte[SelectedMifareClassicData.Count * 9];
                int count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    byte block = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                    data[count++] = block;
                    int value = HexStringConverter.StringToInt(SelectedValue, MaskType.INDICATOR0X);
                    data[count++] = (byte)value;
                    data[count++] = (byte)(value >> 8);
                    data[count++] = (byte)(value >> 16);
                    data[count++] = (byte)(value >> 24);
                    data[count++] = block;
                    // The complement is cast back to byte: block 0x05 gives ~0x05 = 0xFA, so the
                    // row ends 05 FA 05 FA.
                    data[count++] = (byte)~block;
                    data[count++] = block;
                    data[count++] = (byte)~block;
                }
                var samData = new ActionService.SamData();
                samData.ArgumentMap.Add("Blocks", new List<object> { data, typeof(byte[]) });
                m_provider.ExecuteSamCommand("MFValueWrite", samData);
            }
            );
        }

        /// <summary>
        /// Queues the combined authenticate-and-read on the Dispatcher with key type 0x0A.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateAReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                ExecuteCmd_MfAuthenticateReadCommand(0x0A);
            }
            );
        }

        /// <summary>
        /// Queues the combined authenticate-and-read with key type 0x0B.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateBReadCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                ExecuteCmd_MfAuthenticateReadCommand(0x0B);
            }
            );
        }

        /// <summary>
        /// Does not queue itself; both callers run it inside a Dispatcher delegate, so a new caller
        /// should do the same to keep the same threading.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateReadCommand(byte bKeyType)
        {
            // All buffering and chaining flags are cleared, so the request goes out as one
            // unbuffered exchange.
            var optionBuffering = new BraviNor.Hal.SamAV2.Buffering_Option();
            optionBuffering.setBufferCont = false;
            optionBuffering.setBufferFirst = false;
            optionBuffering.setBufferLast = false;
            optionBuffering.setRXChaining = false;
            optionBuffering.setTXChaining = false;
            byte[] uid = HexStringConverter.StringToByteArray(SelectedMifareUid, MaskType.BYTE);
            var cmdSetting = new BraviNor.Hal.SamAV2.MfAuthenticateReadWrite_CmdSetting();
            // Marks the key fields as supplied; the key number, version, type and blocks below are
            // always filled in.
            cmdSetting.keyInformationProvided = true;
            cmdSetting.useKeyDiversification = Diversify == true;
            byte keyNoM = SelectedKeyNumber.Value;
            byte keyVM = SelectedKeyVersion.Value;
            byte keyType = bKeyType;
            byte authBlockNo = SelectedMifareBlock.Value;
            byte divBlockNo = SelectedDivBlock.Value;
            // One byte per selected row, in the same order later used to slice the response.
            byte[] blocklist = new byte[SelectedMifareClassicData.Count];
            int count = 0;
            foreach (MifareData item in SelectedMifareClassicData)
            {
                blocklist[count++] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
            }
            var data = new ActionService.SamData();
            data.ArgumentMap.Add("Option", new List<object> { optionBuffering, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            data.ArgumentMap.Add("Uid", new List<object> { uid, typeof(byte[]) });
            data.ArgumentMap.Add("CmdSettings", new List<object> { cmdSetting, typeof(BraviNor.Hal.SamAV2.MfAuthenticateReadWrite_CmdSetting) });
            data.ArgumentMap.Add("KeyNoM", new List<object> { keyNoM, typeof(byte) });
            data.ArgumentMap.Add("KeyVM", new List<object> { keyVM, typeof(byte) });
            data.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(byte) });
            data.ArgumentMap.Add("AuthBlockNo", new List<object> { authBlockNo, typeof(byte) });
            data.ArgumentMap.Add("DivBlockNo", new List<object> { divBlockNo, typeof(byte) });
            data.ArgumentMap.Add("Blocks", new List<object> { blocklist, typeof(byte[]) });
            var resp = m_provider.ExecuteSamCommand("MFAuthenticateRead", data);
            // Same response handling as MFRead: 16 bytes per block, copied into the selected rows
            // only when Status is 0.
            if (resp != null && resp.Status == 0)
            {
                var resdata = (byte[])resp.ArgumentMap["Data"][0];
                count = 0;
                foreach (MifareData item in SelectedMifareClassicData)
                {
                    var wdata = new byte[16];
                    for (int k = 0; k < 16; ++k)
                    {
                        wdata[k] = resdata[count * 16 + k];
                    }
                    count++;
                    item.Data = HexStringConverter.ByteArrayToString(wdata, MaskType.BYTE);
                }
            }   
        }

        /// <summary>
        /// Queues the combined authenticate-and-write on the Dispatcher with key type 0x0A.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateAWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                ExecuteCmd_MfAuthenticateWriteCommand(0x0A);
            }
            );
        }

        /// <summary>
        /// Queues the combined authenticate-and-write with key type 0x0B.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateBWriteCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate()
            {
                ExecuteCmd_MfAuthenticateWriteCommand(0x0B);
            }
            );
        }

        /// <summary>
        /// Like the authenticate-read path, but each block is followed by 16 data bytes from its
        /// row; it has no 4-byte variant, and the response is not examined.
        /// </summary>
        private void ExecuteCmd_MfAuthenticateWriteCommand(byte bKeyType)
        {
            var optionBuffering = new BraviNor.Hal.SamAV2.Buffering_Option();
            optionBuffering.setBufferCont = false;
            optionBuffering.setBufferFirst = false;
            optionBuffering.setBufferLast = false;
            optionBuffering.setRXChaining = false;
            optionBuffering.setTXChaining = false;
            byte[] uid = HexStringConverter.StringToByteArray(SelectedMifareUid, MaskType.BYTE);
            var cmdSetting = new BraviNor.Hal.SamAV2.MfAuthenticateReadWrite_CmdSetting();
            cmdSetting.keyInformationProvided = true;
            cmdSetting.useKeyDiversification = Diversify == true;
            byte keyNoM = SelectedKeyNumber.Value;
            byte keyVM = SelectedKeyVersion.Value;
            byte keyType = bKeyType;
            byte authBlockNo = SelectedMifareBlock.Value;
            byte divBlockNo = SelectedDivBlock.Value;
            // 17 bytes per row: two rows give 34 bytes, laid out as block, 16 data bytes, block,
            // 16 data bytes.
            byte[] blocklist = new byte[SelectedMifareClassicData.Count * 17];
            int count = 0;
            foreach (MifareData item in SelectedMifareClassicData)
            {
                blocklist[count++] = HexStringConverter.StringToByte(item.Block, MaskType.BYTE);
                // Each row's Data must decode to at least 16 bytes; only the first 16 are sent.
                byte[] datbytes = HexStringConverter.StringToByteArray(item.Data, MaskType.BYTE);
                for (int i = 0; i < 16; ++i)
                {
                    blocklist[count++] = datbytes[i];
                }
            }
            var data = new ActionService.SamData();
            data.ArgumentMap.Add("Option", new List<object> { optionBuffering, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            data.ArgumentMap.Add("Uid", new List<object> { uid, typeof(byte[]) });
            data.ArgumentMap.Add("CmdSettings", new List<object> { cmdSetting, typeof(BraviNor.Hal.SamAV2.MfAuthenticateReadWrite_CmdSetting) });
            data.ArgumentMap.Add("KeyNoM", new List<object> { keyNoM, typeof(byte) });
            data.ArgumentMap.Add("KeyVM", new List<object> { keyVM, typeof(byte) });
            data.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(byte) });
            data.ArgumentMap.Add("AuthBlockNo", new List<object> { authBlockNo, typeof(byte) });
            data.ArgumentMap.Add("DivBlockNo", new List<object> { divBlockNo, typeof(byte) });
            data.ArgumentMap.Add("Blocks", new List<object> { blocklist, typeof(byte[]) });
            m_provider.ExecuteSamCommand("MFAuthenticateWrite", data);
        }

        /// <summary>
        /// Adds one entry per number from 0 to numBlocks inclusive, keyed by "0x" plus two
        /// uppercase hex digits: 10 becomes "0x0A" mapped to 10.
        /// </summary>
        private void CreateBlockList(int numBlocks, Dictionary<string, byte> blockList)
        {
            // Both branches of each test add the same entry, so every number in the range is added
            // whether or not it ends a group.
            for (int i = 0; i <= numBlocks; ++i)
            {
                if (i < 127)
                {
                    if (((i + 1) % 4) == 0)
                    {
                        // Dictionary.Add throws on a repeated key, so the list passed in must not
                        // already hold any of these keys.
                        blockList.Add(string.Format("0x{0:X2}", i), (byte)i);
                    }
                    else
                    {
                        blockList.Add(string.Format("0x{0:X2}", i), (byte)i);
                    }
                }
                else
                {
                    if (((i + 1) % 16) == 0)
                    {
                        blockList.Add(string.Format("0x{0:X2}", i), (byte)i);
                    }
                    else
                    {
                        blockList.Add(string.Format("0x{0:X2}", i), (byte)i);
                    }
                }
            }
        }
    }
}
