/*
 * Presents a set of file commands as bindable properties and commands, sends each one to the
 * provider resolved from the Unity container, and shows the bytes that come back. Every command
 * runs through a RelayCommand whose handler queues work on the model's Dispatcher. That work turns
 * the hex text fields and the selected communication type into a DesData argument map, then calls
 * m_provider.ExecuteDESFireCommand with a command name. ReadData and ReadRecord call the provider
 * repeatedly while it returns status 113 and join the received frames into one hex string.
 * Serialize and Deserialize store and restore the selections and text fields in one fixed order,
 * so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using ActionService;
using Microsoft.Practices.Unity;
using System.Linq;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Holds three groups of state: data file, value file and record file. Each group has a file ID
    /// list and selection, a communication type and hex text fields. The Execute handlers read
    /// these properties when they run, not when the command is created. So a value the user changes
    /// before a queued delegate runs is the value that gets sent.
    /// </summary>
    public class FileCmdModel : BaseModel, IFileCmdModel
    {
        // Members
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept after construction. Used only to resolve the provider, which is registered under
        /// the name "Provider".
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Set and read only through SelectedKeyNumber. No command handler in this class reads it.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        /// <summary>
        /// The ID lists hold two-digit uppercase hex strings. The selected string is turned into a
        /// byte by HexStringConverter.StringToByte each time a command runs.
        /// </summary>
        private ObservableCollection<string> m_DataFileAccessFileID;
        private string m_SelectedDataFileAccessFileID;
        /// <summary>
        /// The three entries must match, character for character, the string literals compared in
        /// the Execute handlers. If a selection matches none of them, Option stays 0.
        /// </summary>
        private ObservableCollection<string> m_FileCmdDataCommType;
        private string m_SelectedFileCmdDataCommType;
        /// <summary>
        /// Offset and length are hex text. Six digits yield the three bytes that the read handlers
        /// index as Off[0] to Off[2].
        /// </summary>
        private string m_DataFileAccessOffset;
        private string m_DataFileAccessLength;

        /// <summary>
        /// Grid source with a single empty row. SelectedDesFileCmdData starts as a list holding
        /// that row.
        /// </summary>
        private ObservableCollection<DESFireFileCmdData> m_DesFileCmdData;
        private List<DESFireFileCmdData> m_SelectedDesFileCmdData;
        
        /// <summary>
        /// Grid source with 512 rows, each labelled with a six-digit hex address that steps by 16.
        /// </summary>
        private ObservableCollection<DESFireFileCmdData> m_DesFileCmdData1;
        private List<DESFireFileCmdData> m_SelectedDesFileCmdData1;

        private ObservableCollection<string> m_ValueFileAccessFileID;
        private string m_SelectedValueFileAccessFileID;       
        private string m_ValueFileValue;
        private ObservableCollection<string> m_FileCmdValueCommType;
        private string m_SelectedFileCmdValueCommType;

        private ObservableCollection<string> m_RecordFileAccessFileID;
        private string m_SelectedRecordFileAccessFileID;
        
        private ObservableCollection<string> m_FileCmdRecordCommType;
        private string m_SelectedFileCmdRecordCommType;

        /// <summary>
        /// A one-entry list holding "000000", with that entry selected by default. No command
        /// handler reads it.
        /// </summary>
        private ObservableCollection<string> m_FileCmdStdData;
        private string m_SelectedFileCmdStdData;
        private string m_RecordFileAccessOffset;
        private string m_RecordFileNoofRecords;
        private string m_RecordFileLength;

        /// <summary>
        /// Serves both directions. ExecuteReadDataCommand writes the received hex text here, and
        /// ExecuteWriteDataCommand sends whatever hex text it holds. RecFileAccessData plays the
        /// same part for records.
        /// </summary>
        private string m_DataFileAccessData;
        private string m_RecFileAccessData;

        /// <summary>
        /// Each command field is created on first access by its property getter and then reused.
        /// All of them share CanExecuteCommand.
        /// </summary>
        private RelayCommand m_Cmd_ReadDataCommand;
        private RelayCommand m_Cmd_WriteDataCommand;

        private RelayCommand m_Cmd_GetValueCommand;
        private RelayCommand m_Cmd_CreditCommand;
        private RelayCommand m_Cmd_DebitCommand;
        private RelayCommand m_Cmd_LimitedCreditCommand;

        private RelayCommand m_Cmd_ReadRecordCommand;
        private RelayCommand m_Cmd_WriteRecordCommand;
        private RelayCommand m_Cmd_ClearRecordCommand;

        private RelayCommand m_Cmd_CommitCommand;
        private RelayCommand m_Cmd_AbortCommand;

        /// <summary>
        /// Fills every list and default before any property is bound. Each Selected field therefore
        /// starts non-null, taken from the first entry of its list.
        /// </summary>
        public FileCmdModel(IUnityContainer container)
          : base("File Commands", container)
       {
            m_container = container;
            // Resolves the IProvider registered under the name "Provider". Every command handler
            // sends its work through this instance.
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_DataFileAccessFileID = new ObservableCollection<string>();
            // The bound is 1, so the loop runs once and adds only "00" (0 formatted with {0:X2}).
            for (int i = 0; i < 1; i++)
            {
                m_DataFileAccessFileID.Add(string.Format("{0:X2}", (byte)(i)));
            }

            // First() throws on an empty sequence. This line depends on the loop above adding at
            // least one entry.
            m_SelectedDataFileAccessFileID = m_DataFileAccessFileID.First();

            m_FileCmdDataCommType = new ObservableCollection<string>();
            m_FileCmdDataCommType.Add("Plain");
            m_FileCmdDataCommType.Add("Plain + Maced");
            m_FileCmdDataCommType.Add("Fully Encipherd");
            // Defaults the data communication type to "Plain", which the handlers map to Option 0.
            m_SelectedFileCmdDataCommType = m_FileCmdDataCommType.First();

            // Six zero digits give three zero bytes once converted. An offset of 0 and a length of
            // 0 are the defaults.
            m_DataFileAccessOffset = "000000";
            m_DataFileAccessLength = "000000";


            // Row count for DesFileCmdData1. At 16 bytes per row this labels addresses 0 through
            // 8176.
            UInt32 TxLen = 512;
            m_DesFileCmdData = new ObservableCollection<DESFireFileCmdData>();
            for (int i = 0; i < 1; i++)
            {
                // Builds the one empty row through the single-argument DESFireFileCmdData
                // constructor.
                m_DesFileCmdData.Add(new DESFireFileCmdData(""));
            }           
            m_SelectedDesFileCmdData = new List<DESFireFileCmdData> { m_DesFileCmdData.First() };

            m_DesFileCmdData1 = new ObservableCollection<DESFireFileCmdData>();
            for (int i = 0; i < TxLen; i++)
            {
                // The address is the row index times 16, as six hex digits. Row 3 gives 48, shown
                // as "000030", and row 511 gives 8176, shown as "001FF0".
                string Adr = string.Format("{0:X6}", (i * 16));
                m_DesFileCmdData1.Add(new DESFireFileCmdData(Adr,""));
            }           
            m_SelectedDesFileCmdData1 = new List<DESFireFileCmdData> { m_DesFileCmdData1.First() };
            
            // Get Value / Credit / Debit / LimitedCredit 
            m_ValueFileAccessFileID = new ObservableCollection<string>();
            for (int i = 0; i < 1; i++)
            {
                m_ValueFileAccessFileID.Add(string.Format("{0:X2}", (byte)(i)));
            }

            // Like the data file list, this holds only "00", and it is selected by default.
            m_SelectedValueFileAccessFileID = m_ValueFileAccessFileID.First();

            // Eight hex digits. Credit, Debit and LimitedCredit send the bytes parsed from this
            // text, and GetValue overwrites it with the value read back.
            m_ValueFileValue = "00000000";
            m_FileCmdValueCommType = new ObservableCollection<string>();
            m_FileCmdValueCommType.Add("Plain");
            m_FileCmdValueCommType.Add("Plain + Maced");
            m_FileCmdValueCommType.Add("Fully Encipherd");
            m_SelectedFileCmdValueCommType = m_FileCmdValueCommType.First();

            // Built the same way as the other ID lists, so it starts with only "00".
            m_RecordFileAccessFileID = new ObservableCollection<string>();
            for (int i = 0; i < 1; i++)
            {
                m_RecordFileAccessFileID.Add(string.Format("{0:X2}", (byte)(i)));
            }

            m_SelectedRecordFileAccessFileID = m_RecordFileAccessFileID.First();

            m_FileCmdRecordCommType = new ObservableCollection<string>();
            m_FileCmdRecordCommType.Add("Plain");
            m_FileCmdRecordCommType.Add("Plain + Maced");
            m_FileCmdRecordCommType.Add("Fully Encipherd");
            m_SelectedFileCmdRecordCommType = m_FileCmdRecordCommType.First();

            // Offset, record count and record length start as three zero bytes each in hex text.
            m_RecordFileAccessOffset = "000000";
            m_RecordFileNoofRecords = "000000";
            m_RecordFileLength = "000000";

            m_FileCmdStdData = new ObservableCollection<string>();
            m_FileCmdStdData.Add("000000");
            m_SelectedFileCmdStdData = m_FileCmdStdData.First();         

        }

        /// <summary>
        /// The setter stores the pair and passes the property name to Notify. No command handler in
        /// this class reads it.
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

        /// <summary>
        /// Does nothing here. The work runs through the Cmd_DES command properties instead.
        /// </summary>
        public override void Execute()
        {
        }

        #region FileCommand

        #region DataFile

        /// <summary>
        /// Replacing the whole list goes through this setter. Deserialize uses it, so the setter
        /// also passes the name to Notify.
        /// </summary>
        public ObservableCollection<string> DataFileAccessFileID
        {
            get { return m_DataFileAccessFileID; }
            set
            {
                m_DataFileAccessFileID = value;
                Notify("DataFileAccessFileID");
            }
        }

        /// <summary>
        /// Holds the hex text that every data file command parses into the FileID byte.
        /// </summary>
        public string SelectedDataFileAccessFileID
        {
            get { return m_SelectedDataFileAccessFileID; }
            set
            {
                m_SelectedDataFileAccessFileID = value;
                Notify("SelectedDataFileAccessFileID");
            }
        }

        public ObservableCollection<string> ValueFileAccessFileID
        {
            get { return m_ValueFileAccessFileID; }
            set
            {
                m_ValueFileAccessFileID = value;
                Notify("ValueFileAccessFileID");
            }
        }

        /// <summary>
        /// Used by GetValue, Credit, Debit and LimitedCredit. It sits in the DataFile region but
        /// serves the value file commands.
        /// </summary>
        public string SelectedValueFileAccessFileID
        {
            get { return m_SelectedValueFileAccessFileID; }
            set
            {
                m_SelectedValueFileAccessFileID = value;
                Notify("SelectedValueFileAccessFileID");
            }
        }



        public ObservableCollection<string> FileCmdDataCommType
        {
            get { return m_FileCmdDataCommType; }
            set
            {
                m_FileCmdDataCommType = value;
                Notify("FileCmdDataCommType");
            }
        }

        /// <summary>
        /// Compared with the three literals in ExecuteReadDataCommand and ExecuteWriteDataCommand
        /// to choose Option 0, 0x10 or 0x30.
        /// </summary>
        public string SelectedFileCmdDataCommType
        {
            get { return m_SelectedFileCmdDataCommType; }
            set
            {
                m_SelectedFileCmdDataCommType = value;
                Notify("SelectedFileCmdDataCommType");
            }
        }

        /// <summary>
        /// Parsed as hex into bytes. ExecuteReadDataCommand treats the first byte as the
        /// lowest-order byte when it builds TxCnt.
        /// </summary>
        public string DataFileAccessOffset
        {
            get { return m_DataFileAccessOffset; }
            set
            {
                m_DataFileAccessOffset = value;
                Notify("DataFileAccessOffset");
            }
        }

        /// <summary>
        /// Sent only by ExecuteReadDataCommand. ExecuteWriteDataCommand works out its own length
        /// from DataFileAccessData.
        /// </summary>
        public string DataFileAccessLength
        {
            get { return m_DataFileAccessLength; }
            set
            {
                m_DataFileAccessLength = value;
                Notify("DataFileAccessLength");
            }
        }

        /// <summary>
        /// Bound grid data. Serialize and Deserialize do not save it, so it is rebuilt by the
        /// constructor each time.
        /// </summary>
        public ObservableCollection<DESFireFileCmdData> DesFileCmdData
        {
            get { return m_DesFileCmdData; }
            set
            {
                m_DesFileCmdData = value;
                Notify("DesFileCmdData");
            }
        }

        public List<DESFireFileCmdData> SelectedDesFileCmdData
        {
            get { return m_SelectedDesFileCmdData; }
            set
            {
                m_SelectedDesFileCmdData = value;
                Notify("SelectedDesFileCmdData");
            }
        }

        /// <summary>
        /// The 512-row address grid built in the constructor. It is not serialized.
        /// </summary>
        public ObservableCollection<DESFireFileCmdData> DesFileCmdData1
        {
            get { return m_DesFileCmdData1; }
            set
            {
                m_DesFileCmdData1 = value;
                Notify("DesFileCmdData1");
            }
        }

        public List<DESFireFileCmdData> SelectedDesFileCmdData1
        {
            get { return m_SelectedDesFileCmdData1; }
            set
            {
                m_SelectedDesFileCmdData1 = value;
                Notify("SelectedDesFileCmdData1");
            }
        }

        #endregion

        #region ValueFile

        /// <summary>
        /// Hex text. GetValue replaces it only when the provider returns status 0, so on any other
        /// status the old text stays.
        /// </summary>
        public string ValueFileValue
        {
            get { return m_ValueFileValue; }
            set
            {
                m_ValueFileValue = value;
                Notify("ValueFileValue");
            }
        }

        public ObservableCollection<string> FileCmdValueCommType
        {
            get { return m_FileCmdValueCommType; }
            set
            {
                m_FileCmdValueCommType = value;
                Notify("FileCmdValueCommType");
            }
        }

        /// <summary>
        /// Chooses Option for GetValue, Credit, Debit and LimitedCredit through the same three
        /// literal comparisons.
        /// </summary>
        public string SelectedFileCmdValueCommType
        {
            get { return m_SelectedFileCmdValueCommType; }
            set
            {
                m_SelectedFileCmdValueCommType = value;
                Notify("SelectedFileCmdValueCommType");
            }
        }
        #endregion

        #region RecordFile

        public ObservableCollection<string> RecordFileAccessFileID
        {
            get { return m_RecordFileAccessFileID; }
            set
            {
                m_RecordFileAccessFileID = value;
                Notify("RecordFileAccessFileID");
            }
        }

        public string SelectedRecordFileAccessFileID
        {
            get { return m_SelectedRecordFileAccessFileID; }
            set
            {
                m_SelectedRecordFileAccessFileID = value;
                Notify("SelectedRecordFileAccessFileID");
            }
        }

        public ObservableCollection<string> FileCmdRecordCommType
        {
            get { return m_FileCmdRecordCommType; }
            set
            {
                m_FileCmdRecordCommType = value;
                Notify("FileCmdRecordCommType");
            }
        }

        /// <summary>
        /// Chooses Option for ReadRecord and WriteRecord. ClearRecord sends no Option.
        /// </summary>
        public string SelectedFileCmdRecordCommType
        {
            get { return m_SelectedFileCmdRecordCommType; }
            set
            {
                m_SelectedFileCmdRecordCommType = value;
                Notify("SelectedFileCmdRecordCommType");
            }
        }

        public ObservableCollection<string> FileCmdStdData
        {
            get { return m_FileCmdStdData; }
            set
            {
                m_FileCmdStdData = value;
                Notify("FileCmdStdData");
            }
        }

        public string SelectedFileCmdStdData
        {
            get { return m_SelectedFileCmdStdData; }
            set
            {
                m_SelectedFileCmdStdData = value;
                Notify("SelectedFileCmdStdData");
            }
        }

        /// <summary>
        /// Sent as the Offset argument of ReadRecord and WriteRecord, after hex parsing.
        /// </summary>
        public string RecordFileAccessOffset
        {
            get { return m_RecordFileAccessOffset; }
            set
            {
                m_RecordFileAccessOffset = value;
                Notify("RecordFileAccessOffset");
            }
        }

        /// <summary>
        /// Sent to ReadRecord as the NoofRecords argument.
        /// </summary>
        public string RecordFileNoofRecords
        {
            get { return m_RecordFileNoofRecords; }
            set
            {
                m_RecordFileNoofRecords = value;
                Notify("RecordFileNoofRecords");
            }
        }

        /// <summary>
        /// Sent to ReadRecord as the RecordSize argument. WriteRecord works out its Length from
        /// RecFileAccessData instead.
        /// </summary>
        public string RecordFileLength
        {
            get { return m_RecordFileLength; }
            set
            {
                m_RecordFileLength = value;
                Notify("RecordFileLength");
            }
        }

        /// <summary>
        /// Filled as uppercase or other hex text by ByteArrayToString2 after a read. It is empty
        /// when no frame was accepted. Its length halved is the byte count sent by WriteData.
        /// </summary>
        public string DataFileAccessData
        {
            get { return m_DataFileAccessData; }
            set
            {
                m_DataFileAccessData = value;
                Notify("DataFileAccessData");
            }
        }

        /// <summary>
        /// Output of ReadRecord and input of WriteRecord. It is hex text without any prefix,
        /// because WriteRecord adds "0x" itself.
        /// </summary>
        public string RecFileAccessData
        {
            get { return m_RecFileAccessData; }
            set
            {
                m_RecFileAccessData = value;
                Notify("RecFileAccessData");
            }
        }
        #endregion

        /// <summary>
        /// Writes fifteen objects in a fixed order: three ID lists, each followed by its selection,
        /// then the data, value and record settings. Deserialize reads them back in exactly this
        /// order, so adding, removing or moving one line here needs the same change there. The
        /// catch rethrows the exception unchanged.
        /// </summary>
        public override void Serialize(System.IO.Stream stream,System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, DataFileAccessFileID);
                // A null selection is saved as the last list entry. Last() throws if the list is
                // empty. With the constructor's single-entry list, the fallback is "00".
                formatter.Serialize(stream, SelectedDataFileAccessFileID ?? DataFileAccessFileID.Last<string>());
                
                formatter.Serialize(stream, ValueFileAccessFileID);
                formatter.Serialize(stream, SelectedValueFileAccessFileID ?? ValueFileAccessFileID.Last<string>());

                formatter.Serialize(stream, RecordFileAccessFileID);
                formatter.Serialize(stream, SelectedRecordFileAccessFileID ?? RecordFileAccessFileID.Last<string>());

                // Only the selected communication type is saved. The list itself is rebuilt by the
                // constructor.
                formatter.Serialize(stream, SelectedFileCmdDataCommType ?? FileCmdDataCommType.Last<string>());
                formatter.Serialize(stream, DataFileAccessOffset);
                formatter.Serialize(stream, DataFileAccessLength);

                formatter.Serialize(stream, SelectedFileCmdValueCommType ?? FileCmdValueCommType.Last<string>());
                formatter.Serialize(stream, ValueFileValue);

                // The record settings are written as comm type, offset, length, then count.
                // Deserialize reads them in that same order.
                formatter.Serialize(stream, SelectedFileCmdRecordCommType ?? FileCmdRecordCommType.Last<string>());
                formatter.Serialize(stream, RecordFileAccessOffset);
                formatter.Serialize(stream, RecordFileLength);
                formatter.Serialize(stream, RecordFileNoofRecords);
            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// Reads the objects in the order Serialize wrote them and assigns them through the
        /// property setters, so each one passes its name to Notify. A stream written in another
        /// order fails at the first cast that does not match.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Replaces the list built by the constructor. The selection read next is not
                // checked against the restored list.
                DataFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDataFileAccessFileID = (string)formatter.Deserialize(stream);
                
                ValueFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedValueFileAccessFileID = (string)formatter.Deserialize(stream);

                RecordFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedRecordFileAccessFileID = (string)formatter.Deserialize(stream);

                // The restored comm type string is used as stored. If it matches none of the
                // handlers' literals, Option falls back to 0.
                SelectedFileCmdDataCommType = (string)formatter.Deserialize(stream);
                DataFileAccessOffset = (string)formatter.Deserialize(stream);
                DataFileAccessLength = (string)formatter.Deserialize(stream);

                SelectedFileCmdValueCommType = (string)formatter.Deserialize(stream);
                ValueFileValue = (string)formatter.Deserialize(stream);

                SelectedFileCmdRecordCommType = (string)formatter.Deserialize(stream);
                RecordFileAccessOffset = (string)formatter.Deserialize(stream);
                RecordFileLength = (string)formatter.Deserialize(stream);
                RecordFileNoofRecords = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// Each command property creates its RelayCommand once, with ??, and returns the cached
        /// instance after that. Every one uses CanExecuteCommand.
        /// </summary>
        public System.Windows.Input.ICommand Cmd_DESReadDataCommand
        {
            get
            {
                return m_Cmd_ReadDataCommand ?? (m_Cmd_ReadDataCommand = new RelayCommand(ExecuteReadDataCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESWriteDataCommand
        {
            get
            {
                return m_Cmd_WriteDataCommand ?? (m_Cmd_WriteDataCommand = new RelayCommand(ExecuteWriteDataCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESGetValueCommand
        {
            get
            {
                return m_Cmd_GetValueCommand ?? (m_Cmd_GetValueCommand = new RelayCommand(ExecuteGetValueCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESCreditCommand
        {
            get
            {
                return m_Cmd_CreditCommand ?? (m_Cmd_CreditCommand = new RelayCommand(ExecuteCreditCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESDebitCommand
        {
            get
            {
                return m_Cmd_DebitCommand ?? (m_Cmd_DebitCommand = new RelayCommand(ExecuteDebitCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESLimitedCreditCommand
        {
            get
            {
                return m_Cmd_LimitedCreditCommand ?? (m_Cmd_LimitedCreditCommand = new RelayCommand(ExecuteLimitedCreditCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESReadRecordCommand
        {
            get
            {
                return m_Cmd_ReadRecordCommand ?? (m_Cmd_ReadRecordCommand = new RelayCommand(ExecuteReadRecordCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESWriteRecordCommand
        {
            get
            {
                return m_Cmd_WriteRecordCommand ?? (m_Cmd_WriteRecordCommand = new RelayCommand(ExecuteWriteRecordCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESClearRecordCommand
        {
            get
            {
                return m_Cmd_ClearRecordCommand ?? (m_Cmd_ClearRecordCommand = new 
                    RelayCommand(ExecuteClearRecordCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESCommitCommand
        {
            get
            {
                return m_Cmd_CommitCommand ?? (m_Cmd_CommitCommand = new 
                    RelayCommand(ExecuteCommitCommand, CanExecuteCommand));
            }
        }

        public System.Windows.Input.ICommand Cmd_DESAbortCommand
        {
            get
            {
                return m_Cmd_AbortCommand ?? (m_Cmd_AbortCommand = new 
                    RelayCommand(ExecuteAbortCommand, CanExecuteCommand));
            }
        }

       /// <summary>
       /// Asks the provider each time the command is queried, so all eleven commands are enabled or
       /// disabled together.
       /// </summary>
       private bool CanExecuteCommand(Object arg)
       {
           return (m_provider.CanExecuteDESFireCommand());
       }

       /// <summary>
       /// Queues the whole read on the Dispatcher and returns at once. The result reaches
       /// DataFileAccessData only when the delegate runs.
       /// </summary>
       private void ExecuteReadDataCommand(Object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
               {
                   DesData DesD = new DesData();

                   // The selected ID text, such as "00", becomes the FileID byte.
                   byte FileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID);
                   byte Option = 0;
                   int TxCnt = 0;

                   // "Plain" gives 0, "Plain + Maced" gives 0x10 and "Fully Encipherd" gives 0x30.
                   // Any other text keeps the initial 0.
                   if (SelectedFileCmdDataCommType == "Plain")
                   {
                       Option = 0;
                   }
                   else if (SelectedFileCmdDataCommType == "Plain + Maced")
                   {
                       Option = 0x10;
                   }
                   else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                   {
                       Option = 0x30;
                   }

                   // The offset and length strings are turned into byte arrays. The indexing below
                   // reads Off[0] to Off[2], and a byte the offset does not yield counts as zero.
                   byte[] Off = HexStringConverter.StringToByteArray(DataFileAccessOffset);
                   byte[] Len = HexStringConverter.StringToByteArray(DataFileAccessLength);

                   // Each argument entry is a two-item list: the value, then its Type.
                   DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                   DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                   DesD.ArgumentMap.Add("Offset", new List<object> { Off, typeof(byte[]) });
                   DesD.ArgumentMap.Add("Length", new List<object> { Len, typeof(byte[]) });

                   // TxCnt puts Off[0] in the lowest byte. For Off = {0x10, 0x02, 0x00} it becomes
                   // 0x000210, which is 528. A shorter array fills the missing high bytes with
                   // zero.
                   TxCnt |= (Off.Length > 2 ? Off[2] : 0);
                   TxCnt = (TxCnt << 8) | (Off.Length > 1 ? Off[1] : 0);
                   TxCnt = (TxCnt << 8) | (Off.Length > 0 ? Off[0] : 0);

                   DesData RetDesD;
                   // The buffer starts as a single byte. It is resized to the first accepted
                   // frame. If no frame is accepted, an empty text is shown.
                   byte[] RxDataBytes = new byte[1];
                   bool FirstCmd = false;
                   // The body runs at least once. A status of 113 makes it call the provider again
                   // with the same DesD.
                   do
                   {
                       RetDesD = m_provider.ExecuteDESFireCommand("ReadData", DesD);
                       // `|` binds more tightly than `&&`, so a frame is taken when the status is
                       // 0 or 113 and RxData is not null.
                       if (RetDesD.Status == 0 | RetDesD.Status == 113 && RetDesD.ArgumentMap["RxData"][0] != null)
                       {
                           // Cloning the array keeps the collected bytes apart from the array held
                           // in the returned map.
                           byte[] temp = (byte[])(RetDesD.ArgumentMap["RxData"][0] as byte[]).Clone();
                           if (FirstCmd != true)
                           {
                               // The first accepted frame replaces the one-byte starting buffer
                               // entirely, so that placeholder byte is never part of the output.
                               Array.Resize<byte>(ref RxDataBytes, temp.Length);
                               FirstCmd = true;
                               Array.Copy(temp, 0, RxDataBytes, 0, temp.Length);
                           }
                           else
                           {
                               // Later frames are appended at the old length. A first frame of 59
                               // bytes followed by one of 12 bytes gives 71 bytes, with the second
                               // frame copied from index 59.
                               int BufIndex = RxDataBytes.Length;
                               Array.Resize<byte>(ref RxDataBytes, RxDataBytes.Length + temp.Length);
                               Array.Copy(temp, 0, RxDataBytes, BufIndex, temp.Length);
                           }
                           // Replaces the Option entry so the next call sees the 0x02 bit set.
                           // With "Plain + Maced", 0x10 becomes 0x12 and stays 0x12 on later
                           // rounds.
                           DesD.ArgumentMap.Remove("Option");
                           Option = (byte)(Option | (byte)0x02);
                           DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                       }
                   }
                   while (RetDesD.Status == 113);
                   
                   // Turns the gathered bytes into hex text for DataFileAccessData.
                   string RxData = HexStringConverter.ByteArrayToString2(RxDataBytes);
                   RxData = RxData.Substring(0);
                   DataFileAccessData = FirstCmd ? RxData : "";                
               }));
        }

        /// <summary>
        /// Queues a single WriteData call built from the current offset and the DataFileAccessData
        /// text.
        /// </summary>
        private void ExecuteWriteDataCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID);
                byte Option = 0;
                if (SelectedFileCmdDataCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdDataCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }

                // Only the offset is parsed here. The length comes from the data text further
                // down.
                byte[] Off = HexStringConverter.StringToByteArray(DataFileAccessOffset);     

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                DesD.ArgumentMap.Add("Offset", new List<object> { Off, typeof(byte[]) });

                string DataStr = "";
                int Len = 0;
                // A null data text leaves DataStr empty and Len at 0.
                if (DataFileAccessData != null)
                {
                    DataStr = DataStr.Insert(0, DataFileAccessData);
                    // Two hex digits make one byte. "A1B2C3" gives 3, and an odd length such as
                    // "ABC" rounds down to 1.
                    Len = DataFileAccessData.Length / 2;
                }
                // Len is packed low byte first into three bytes, so 3 becomes {0x03, 0x00, 0x00}.
                // Bits above 0xFFFFFF are masked off.
                byte[] Tlen = { (byte)(Len & 0xFF), (byte)((Len & 0xFF00) >> 8), (byte)((Len & 0xFF0000) >> 16) };
                DesD.ArgumentMap.Add("Length", new List<object> { Tlen, typeof(byte[]) });
                byte[] DataBuff = HexStringConverter.StringToByteArray(DataStr);
                DesD.ArgumentMap.Add("WriteDataBytes", new List<object> { DataBuff, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("WriteData", DesD);
            }));
        }

        /// <summary>
        /// Queues a GetValue call for the selected value file and shows the returned bytes as hex.
        /// </summary>
        private void ExecuteGetValueCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedValueFileAccessFileID);
                byte Option = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });

                DesData RetDesD = m_provider.ExecuteDESFireCommand("GetValue", DesD);

                // Only status 0 reads the "Value" entry. Any other status leaves ValueFileValue as
                // it was.
                if (RetDesD.Status == 0)
                {
                    byte[] Value = (byte[])(RetDesD.ArgumentMap["Value"][0] as byte[]).Clone();
                     
                    ValueFileValue = HexStringConverter.ByteArrayToString2(Value);
                }

            }));
        }


        /// <summary>
        /// Sends the bytes parsed from ValueFileValue as the credit amount, with the same Option
        /// mapping as GetValue.
        /// </summary>
        private void ExecuteCreditCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedValueFileAccessFileID);
                byte[] Value = HexStringConverter.StringToByteArray(ValueFileValue);
                byte Option = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                DesD.ArgumentMap.Add("Value", new List<object> { Value, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("Credit", DesD);
            }));
        }

        /// <summary>
        /// Built the same way as Credit, but sent under the command name "Debit".
        /// </summary>
        private void ExecuteDebitCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedValueFileAccessFileID);
                byte[] Value = HexStringConverter.StringToByteArray(ValueFileValue);
                byte Option = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                DesD.ArgumentMap.Add("Value", new List<object> { Value, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("Debit", DesD);
            }));
        }

        /// <summary>
        /// Built the same way as Credit, but sent under the command name "LimitedCredit".
        /// </summary>
        private void ExecuteLimitedCreditCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedValueFileAccessFileID);
                byte[] Value = HexStringConverter.StringToByteArray(ValueFileValue);
                byte Option = 0;
                if (SelectedFileCmdValueCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdValueCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdValueCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                DesD.ArgumentMap.Add("Value", new List<object> { Value, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("LimitedCredit", DesD);
            }));
        }

        /// <summary>
        /// Follows the same pattern as ExecuteReadDataCommand. It loops while status 113, appends
        /// each accepted frame and sets the 0x02 Option bit after each one. The result goes to
        /// RecFileAccessData.
        /// </summary>
        private void ExecuteReadRecordCommand(Object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID);
                byte Option = 0;
                int TxCnt = 0;

                if (SelectedFileCmdRecordCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }

                // Off[0] to Off[2] are indexed below; a byte the offset does not yield counts as
                // zero.
                byte[] Off = HexStringConverter.StringToByteArray(RecordFileAccessOffset);
                // Record count and record size are parsed from hex text and passed on as byte
                // arrays without further checks.
                byte[] Rec = HexStringConverter.StringToByteArray(RecordFileNoofRecords);
                byte[] Len = HexStringConverter.StringToByteArray(RecordFileLength);

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                DesD.ArgumentMap.Add("Offset", new List<object> { Off, typeof(byte[]) });
                DesD.ArgumentMap.Add("NoofRecords", new List<object> { Rec, typeof(byte[]) });
                DesD.ArgumentMap.Add("RecordSize", new List<object> { Len, typeof(byte[]) });

                TxCnt |= (Off.Length > 2 ? Off[2] : 0);
                TxCnt = (TxCnt << 8) | (Off.Length > 1 ? Off[1] : 0);
                TxCnt = (TxCnt << 8) | (Off.Length > 0 ? Off[0] : 0);

                DesData RetDesD;
                byte[] RxDataBytes = new byte[1];
                bool FirstCmd = false;
                do
                {
                    RetDesD = m_provider.ExecuteDESFireCommand("ReadRecord", DesD);
                    // A frame is taken on status 0 or 113. Unlike ReadData, this condition does
                    // not test whether RxData is null.
                    if (RetDesD.Status == 0 | RetDesD.Status == 113)
                    {
                        byte[] temp = (byte[])(RetDesD.ArgumentMap["RxData"][0] as byte[]).Clone();
                        if (FirstCmd != true)
                        {
                            Array.Resize<byte>(ref RxDataBytes, temp.Length);
                            FirstCmd = true;
                            Array.Copy(temp, 0, RxDataBytes, 0, temp.Length);
                        }
                        else
                        {
                            int BufIndex = RxDataBytes.Length;
                            Array.Resize<byte>(ref RxDataBytes, RxDataBytes.Length + temp.Length);
                            Array.Copy(temp, 0, RxDataBytes, BufIndex, temp.Length);
                        }
                        // As in ReadData, the Option entry is replaced so that later calls carry
                        // the 0x02 bit.
                        DesD.ArgumentMap.Remove("Option");
                        Option = (byte)(Option | (byte)0x02);
                        DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                    }
                }
                while (RetDesD.Status == 113);

                string RxData = HexStringConverter.ByteArrayToString2(RxDataBytes);
                RxData = RxData.Substring(0);
                // The accumulated record bytes are shown as hex. If no frame was accepted, an
                // empty text is shown.
                RecFileAccessData = FirstCmd ? RxData : "";
                                          
            }));
        }

        /// <summary>
        /// Queues one WriteRecord call. The data and its length both come from RecFileAccessData.
        /// </summary>
        private void ExecuteWriteRecordCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID);
                byte Option = 0;
                if (SelectedFileCmdRecordCommType == "Plain")
                {
                    Option = 0;
                }
                else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                {
                    Option = 0x10;
                }
                else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                {
                    Option = 0x30;
                }
                
                byte[] Off = HexStringConverter.StringToByteArray(RecordFileAccessOffset);

                DesD.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });
                DesD.ArgumentMap.Add("Offset", new List<object> { Off, typeof(byte[]) });

                // The record text is inserted after a "0x" prefix before parsing. A null text
                // leaves only "0x" and Len at 0.
                string DataStr = "0x";
                int Len = 0;
                if (RecFileAccessData != null)
                {
                    DataStr = DataStr.Insert(2, RecFileAccessData);
                    Len = RecFileAccessData.Length / 2;
                }
                // Packed low byte first like WriteData, so "00112233" gives Len 4 and {0x04, 0x00,
                // 0x00}.
                byte[] Tlen = { (byte)(Len & 0xFF), (byte)((Len & 0xFF00) >> 8), (byte)((Len & 0xFF0000) >> 16) };
                DesD.ArgumentMap.Add("Length", new List<object> { Tlen, typeof(byte[]) });
                byte[] DataBuff = HexStringConverter.StringToByteArray(DataStr);
                DesD.ArgumentMap.Add("WriteDataBytes", new List<object> { DataBuff, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("WriteRecord", DesD);
            }));
        }

        /// <summary>
        /// Sends only the FileID byte of the selected record file, with no Option or offset.
        /// </summary>
        private void ExecuteClearRecordCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();

                byte FileId = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID);

                DesD.ArgumentMap.Add("FileID", new List<object> { FileId, typeof(byte) });

                m_provider.ExecuteDESFireCommand("ClearRecord", DesD);
            }));
        }

        /// <summary>
        /// Sends Commit with an empty argument map. Abort below does the same under its own command
        /// name.
        /// </summary>
        private void ExecuteCommitCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();
                m_provider.ExecuteDESFireCommand("Commit", DesD);
            }));
        }

        private void ExecuteAbortCommand(Object arg)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
            {
                DesData DesD = new DesData();
                m_provider.ExecuteDESFireCommand("Abort", DesD);
            }));
        }
        #endregion
    }
}
