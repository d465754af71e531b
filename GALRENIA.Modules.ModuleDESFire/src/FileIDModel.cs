/*
 * Lists the file IDs and ISO file IDs of a card application, deletes a selected file and shows the
 * settings of one file, sending each request through a provider resolved from the container. Four
 * cached commands queue their work on the dispatcher. Each command builds a DesData input, calls
 * the provider under the optional command prefix and, on a zero status, rewrites the bound
 * collections or text properties, which raise change notifications. The delete and settings
 * commands both act on the single row held in SelectedDesAppData. Only the file-settings ID list
 * and its selected entry are saved and restored, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using System.Collections.ObjectModel;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using System.IO;
using System.Runtime.Serialization;
using GALRENIA.Resources;
using ActionService;
using System.Windows.Threading;
using System.Threading;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// View state lives in backing fields behind properties that call Notify with the property's
    /// name as a string, so renaming a property also means changing its Notify string.
    /// </summary>
    public class FileIDModel : BaseModel, IFileIDModel
    {
        /// <summary>
        /// Resolved once in the constructor under the name "Provider". It both decides whether
        /// commands can run and runs every card command.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        
        /// <summary>
        /// Rows filled by the file ID command and shrunk by the delete command. Blank rows carry an
        /// empty FileID and act as padding.
        /// </summary>
        private ObservableCollection<DESFireAppData> m_DesAppData;
        /// <summary>
        /// The delete and settings commands act only when this list holds exactly one entry, and
        /// they read that entry's FileID.
        /// </summary>
        private List<DESFireAppData> m_SelectedDesAppData;

        /// <summary>
        /// Rows filled by the ISO file ID command, one row per two-byte ISO ID.
        /// </summary>
        private ObservableCollection<DESFireAppData> m_DesAppData1;
        private List<DESFireAppData> m_SelectedDesAppData1;
        
        /// <summary>
        /// Hex texts "00" through "1F", built in the constructor.
        /// </summary>
        private ObservableCollection<string> m_GetFileSettingsFileIDList;
        private string m_SelectedGetFileSettingsFileID;
        /// <summary>
        /// Each settings text setter writes false to this and then true, so it reads true once a
        /// setter returns.
        /// </summary>
        private bool? m_AppGetFileSettingsFieldDis = true;

        /// <summary>
        /// Display texts for the file settings. Each holds "--" when the current file type has no
        /// such field.
        /// </summary>
        private string m_GetFileSettingsFileType;
        private string m_GetFileSettingsCommType;
        private string m_GetFileSettingsReadAccess;
        private string m_GetFileSettingsWriteAccess;
        private string m_GetFileSettingsReadWriteAccess;
        private string m_GetFileSettingsChangeAccess;
        private string m_GetFileSettingsFileSize;
        private string m_GetFileSettingsRecordSize;
        private string m_GetFileSettingsMaxRecords;
        private string m_GetFileSettingsCurrentRecords;
        private string m_GetFileSettingsLowerLimit;
        private string m_GetFileSettingsUpperLimit;
        private string m_GetFileSettingsLimitedCreditValue;
        /// <summary>
        /// Flags taken from the last byte of a value file's settings. They stay false for every
        /// other file type.
        /// </summary>
        private bool? m_GetFileLtdCredit = false;
        private bool? m_GetFileFreeGetVal = false;
        // "EV2" when the EV2 page's model sends the commands, empty for EV1.
        private readonly string m_commandPrefix = "";

        /// <summary>
        /// Writes the backing fields directly, so no change notifications fire during construction.
        /// </summary>
        public FileIDModel(IUnityContainer container) : base("Get File [IDs, Settings], Delete File", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_DesAppData = new ObservableCollection<DESFireAppData>();
            // The bounds 0 to 10 inclusive give 11 blank rows, one more than the command handlers
            // pad to.
            for (int i = 0; i <= 10; i++)
            {
                m_DesAppData.Add(new DESFireAppData(""));
            }
            // Starts with the first blank row selected, so SelectedDesAppData holds one entry from
            // the outset.
            m_SelectedDesAppData = new List<DESFireAppData> { m_DesAppData.First() };

            m_DesAppData1 = new ObservableCollection<DESFireAppData>();
            for (int i = 0; i <= 10; i++)
            {
                m_DesAppData1.Add(new DESFireAppData(""));
            }
            m_SelectedDesAppData1 = new List<DESFireAppData> { m_DesAppData1.First() };

            m_GetFileSettingsFileIDList = new ObservableCollection<string>();
            // Uses a byte counter that stops at 0x20. For example, i = 0x1F is added as "1F".
            for (byte i = 0x00; i < 0x20; i++)  // At present only 32 file IDs are supported.
            {
                m_GetFileSettingsFileIDList.Add(string.Format("{0:X2}", i));
            }
            m_SelectedGetFileSettingsFileID = m_GetFileSettingsFileIDList.First();
            // This field is written false here and true at the end of the constructor, and no
            // notification fires in between, so only the final true value is ever seen.
            m_AppGetFileSettingsFieldDis = false;
            // "--" marks a settings field that has not been read yet.
            m_GetFileSettingsFileType = "--";
            m_GetFileSettingsCommType = "--";
            m_GetFileSettingsReadAccess = "--";
            m_GetFileSettingsWriteAccess = "--";
            m_GetFileSettingsReadWriteAccess = "--";
            m_GetFileSettingsChangeAccess = "--";
            m_GetFileSettingsFileSize = "--";
            m_GetFileSettingsRecordSize = "--";
            m_GetFileSettingsMaxRecords = "--";
            m_GetFileSettingsCurrentRecords = "--";
            m_GetFileSettingsLowerLimit = "--";
            m_GetFileSettingsUpperLimit = "--";
            m_GetFileSettingsLimitedCreditValue = "--";
            m_GetFileLtdCredit = false;
            m_GetFileFreeGetVal = false;
            m_AppGetFileSettingsFieldDis = true;
        }

        /// <summary>
        /// The same page for another card generation: its commands are sent under the prefixed
        /// names (the EV2 page sends "EV2GetFileIDs" and so on).
        /// </summary>
        protected FileIDModel(IUnityContainer container, string commandPrefix) : this(container)
        {
            m_commandPrefix = commandPrefix;
        }

        /// <summary>
        /// Does nothing. The page's work runs through the four commands below.
        /// </summary>
        public override void Execute()
        {
            
        }

        /// <summary>
        /// The setter swaps the whole collection and notifies. The command handlers instead call
        /// Clear, Add and Remove on whichever instance is current.
        /// </summary>
        public ObservableCollection<DESFireAppData> DesAppData
        {
            get
            {
                return m_DesAppData;
            }
            set
            {
                m_DesAppData = value;
                Notify("DesAppData");
            }
        }

        /// <summary>
        /// The commands read Count and the first element of whatever list is current, so a new
        /// selection must be assigned as a new list for Notify to fire.
        /// </summary>
        public List<DESFireAppData> SelectedDesAppData
        {
            get
            {
                return m_SelectedDesAppData;
            }
            set
            {
                m_SelectedDesAppData = value;
                Notify("SelectedDesAppData");
            }
        }

        public ObservableCollection<DESFireAppData> DesAppData1
        {
            get
            {
                return m_DesAppData1;
            }
            set
            {
                m_DesAppData1 = value;
                Notify("DesAppData1");
            }
        }

        public List<DESFireAppData> SelectedDesAppData1
        {
            get
            {
                return m_SelectedDesAppData1;
            }
            set
            {
                m_SelectedDesAppData1 = value;
                Notify("SelectedDesAppData1");
            }
        }


        public ObservableCollection<string> GetFileSettingsFileIDList
        {
            get
            {
                return m_GetFileSettingsFileIDList;
            }
            set
            {
                m_GetFileSettingsFileIDList = value;
                Notify("GetFileSettingsFileIDList");
            }
        }
        public string SelectedGetFileSettingsFileID
        {
            get
            {
                return m_SelectedGetFileSettingsFileID;
            }
            set
            {
                m_SelectedGetFileSettingsFileID = value;
                Notify("SelectedGetFileSettingsFileID");
            }
        }

        /// <summary>
        /// Set to false and then true around every settings text write, so listeners see the value
        /// switch off and back on once per field.
        /// </summary>
        public bool? AppGetFileSettingsFieldDis
        {
            get
            {
                return m_AppGetFileSettingsFieldDis;
            }
            set
            {
                m_AppGetFileSettingsFieldDis = value;
                Notify("AppGetFileSettingsFieldDis");
            }
        }

        /// <summary>
        /// Raises three notifications per write: the flag goes false, the text changes, then the
        /// flag goes true. This pattern repeats in every settings text setter down to
        /// LimitedCreditValue.
        /// </summary>
        public string GetFileSettingsFileType
        {
            get
            {
                return m_GetFileSettingsFileType;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsFileType = value;
                Notify("GetFileSettingsFileType");
                AppGetFileSettingsFieldDis = true;
            }
        }
        public string GetFileSettingsCommType
        {
            get
            {
                return m_GetFileSettingsCommType;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsCommType = value;
                Notify("GetFileSettingsCommType");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsReadAccess
        {
            get
            {
                return m_GetFileSettingsReadAccess;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsReadAccess = value;
                Notify("GetFileSettingsReadAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }
        public string GetFileSettingsWriteAccess
        {
            get
            {
                return m_GetFileSettingsWriteAccess;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsWriteAccess = value;
                Notify("GetFileSettingsWriteAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }
        public string GetFileSettingsReadWriteAccess
        {
            get
            {
                return m_GetFileSettingsReadWriteAccess;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsReadWriteAccess = value;
                Notify("GetFileSettingsReadWriteAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }
        public string GetFileSettingsChangeAccess
        {
            get
            {
                return m_GetFileSettingsChangeAccess;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsChangeAccess = value;
                Notify("GetFileSettingsChangeAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsFileSize
        {
            get
            {
                return m_GetFileSettingsFileSize;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsFileSize = value;
                Notify("GetFileSettingsFileSize");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsRecordSize
        {
            get
            {
                return m_GetFileSettingsRecordSize;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsRecordSize = value;
                Notify("GetFileSettingsRecordSize");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsMaxRecords
        {
            get
            {
                return m_GetFileSettingsMaxRecords;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsMaxRecords = value;
                Notify("GetFileSettingsMaxRecords");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsCurrentRecords
        {
            get
            {
                return m_GetFileSettingsCurrentRecords;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsCurrentRecords = value;
                Notify("GetFileSettingsCurrentRecords");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsLowerLimit
        {
            get
            {
                return m_GetFileSettingsLowerLimit;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsLowerLimit = value;
                Notify("GetFileSettingsLowerLimit");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsUpperLimit
        {
            get
            {
                return m_GetFileSettingsUpperLimit;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsUpperLimit = value;
                Notify("GetFileSettingsUpperLimit");
                AppGetFileSettingsFieldDis = true;
            }
        }

        public string GetFileSettingsLimitedCreditValue
        {
            get
            {
                return m_GetFileSettingsLimitedCreditValue;
            }
            set
            {
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsLimitedCreditValue = value;
                Notify("GetFileSettingsLimitedCreditValue");
                AppGetFileSettingsFieldDis = true;
            }
        }
 
        /// <summary>
        /// Unlike the text fields, this setter does not toggle AppGetFileSettingsFieldDis.
        /// </summary>
        public bool? GetFileLtdCredit
        {
            get
            {
                return m_GetFileLtdCredit;
            }
            set
            {
                m_GetFileLtdCredit = value;
                Notify("GetFileLtdCredit");
            }
        }

        public bool? GetFileFreeGetVal
        {
            get
            {
                return m_GetFileFreeGetVal;
            }
            set
            {
                m_GetFileFreeGetVal = value;
                Notify("GetFileFreeGetVal");
            }
        }

        /// <summary>
        /// Writes the file-settings ID list first and its selected entry second. Deserialize must
        /// read them back in the same order.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, GetFileSettingsFileIDList);
                formatter.Serialize(stream, SelectedGetFileSettingsFileID);
            }
            catch (Exception)
            {
                // A bare throw passes the exception on with its original stack trace, so a
                // formatter failure reaches the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Reads the objects back in the order Serialize wrote them and assigns them through the
        /// setters, so both raise change notifications. If the stream holds other types, the casts
        /// throw.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                GetFileSettingsFileIDList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedGetFileSettingsFileID = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each command is created on first read and then cached, so every binding shares one
        /// RelayCommand instance.
        /// </summary>
        ICommand m_Cmd_GetFileIDsCommand;
        public ICommand Cmd_DESGetFileIDsCommand
        {
            get
            {
                return m_Cmd_GetFileIDsCommand ??
                    (m_Cmd_GetFileIDsCommand = new RelayCommand(param => this.ExecuteGetFileIDsCommand(param), param => this.CanExecuteCommand(param)));
            }
        }
        ICommand m_Cmd_GetISOFileIDsCommand;
        public ICommand Cmd_DESGetISOFileIDsCommand
        {
            get
            {
                return m_Cmd_GetISOFileIDsCommand ??
                    (m_Cmd_GetISOFileIDsCommand = new RelayCommand(param => this.ExecuteGetISOFileIDsCommand(param), param => this.CanExecuteCommand(param)));
            }
        }
        ICommand m_Cmd_DeleteFileCommand;
        public ICommand Cmd_DESDeleteFileCommand
        {
            get
            {
                return m_Cmd_DeleteFileCommand ??
                    (m_Cmd_DeleteFileCommand = new RelayCommand(param => this.ExecuteDeleteFileCommand(param), param => this.CanExecuteCommand(param)));
            }
        }
        ICommand m_Cmd_GetFileSettingsCommand;
        public ICommand Cmd_DESGetFileSettingsCommand
        {
            get
            {
                return m_Cmd_GetFileSettingsCommand ??
                    (m_Cmd_GetFileSettingsCommand = new RelayCommand(param => this.ExecuteGetFileSettingsCommand(param), param => this.CanExecuteCommand(param)));
            }
        }

        /// <summary>
        /// Ignores its argument. Whether any of the four commands can run depends only on the
        /// provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// This command allows a user to retrieve File ID's of the selected application.
        /// </summary>
        private void ExecuteGetFileIDsCommand(object arg)
        {
            // BeginInvoke queues the work and returns at once. The provider call and the list
            // changes therefore run later on the dispatcher's thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                // Sends an empty argument map under the prefixed name, for example "GetFileIDs",
                // or "EV2GetFileIDs" on the EV2 page.
                DesData output = m_provider.ExecuteDESFireCommand(m_commandPrefix + "GetFileIDs", input);
                int reportCount = 0;

                // Clears the list before checking the status, so a failed call leaves only the ten
                // blank padding rows.
                DesAppData.Clear();
                if (output.Status == 0)
                {
                    // Clones the first element of the "FileIDs" entry, so the rows are built from
                    // a copy of the provider's byte array.
                    byte[] fileIdList = (byte[])((output.ArgumentMap["FileIDs"][0] as byte[])).Clone();
                    reportCount = fileIdList.Count();
                    for (int j = 0; j < reportCount; j++)
                    {
                        // Each byte becomes one row, using the converter's hex text for that byte.
                        string fileID = HexStringConverter.ByteToString2(fileIdList[j], MaskType.HexString);
                        DesAppData.Add(new DESFireAppData(fileID));
                    }
                }
                // Pads the list to ten rows. For example, three IDs get seven blank rows, giving
                // ten in total. With ten or more IDs, no padding is added.
                if (reportCount < 10)
                {
                    for (int i = reportCount; i < 10; i++)
                    {
                        DesAppData.Add(new DESFireAppData(""));
                    }
                }
                return;
            }));
        }

        /// <summary>
        /// This command allows a user to retrieve ISO File ID's of the selected application.
        /// </summary>
        private void ExecuteGetISOFileIDsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                // Same flow as the file ID command, but it reads "ISOFileIDs" and fills
                // DesAppData1.
                DesData output = m_provider.ExecuteDESFireCommand(m_commandPrefix + "GetISOFileIDs", input);
                int reportCount = 0;

                DesAppData1.Clear();
                if (output.Status == 0)
                {
                    byte[] fileIdList = (byte[])((output.ArgumentMap["ISOFileIDs"][0] as byte[]).Clone());
                    reportCount = fileIdList.Count();
                    int i = 0, j = 0;
                    // Reads the bytes in pairs, and each pair becomes one row. For example, 6
                    // bytes give 3 rows: bytes 0–1, 2–3 and 4–5.
                    for (i = 0; i < reportCount; i += 2, j++)
                    {
                        byte[] temp = new byte[2];
                        temp[0] = fileIdList[i];
                        temp[1] = fileIdList[i + 1];
                        string fileID = HexStringConverter.ByteArrayToString2(temp, MaskType.HexString);
                        DesAppData1.Add(new DESFireAppData(fileID));
                    }
                }
                // This check compares the byte count, not the row count. With 10 or more bytes
                // (five or more IDs), no blank rows are added.
                if (reportCount < 10)
                {
                    // Padding starts after the last ISO row. For example, 6 bytes give 3 rows and
                    // then 7 blanks, for ten rows in total.
                    for (int i = reportCount / 2; i < 10; i++)
                    {
                        DesAppData1.Add(new DESFireAppData(""));
                    }
                }
                return;

            }));
        }

        /// <summary>
        /// This command allows a user to delete the selected file.
        /// </summary>
        private void ExecuteDeleteFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // The input starts empty. It only receives a FileID when the selection test below
                // passes.
                DesData input = new DesData();
                // The delete runs only when exactly one row is selected. A blank padding row has
                // an empty FileID and is not deleted.
                if (SelectedDesAppData.Count == 1 && !String.IsNullOrEmpty(SelectedDesAppData[0].FileID))
                {
                    // Parses the row's hex text back into a single byte, the form the card command
                    // takes.
                    byte file_id = HexStringConverter.StringToByte(SelectedDesAppData[0].FileID, MaskType.HexString);
                    // Each argument-map entry holds the value followed by its type, here the file
                    // ID byte and typeof(byte).
                    input.ArgumentMap.Add("FileID", new List<object>() { file_id, typeof(byte) });
                    DesData output = m_provider.ExecuteDESFireCommand(m_commandPrefix + "DeleteFile", input);
                    // On success, removes the selected row object itself. The list shrinks by one
                    // and is not padded again until the next file ID read.
                    if (output.Status == 0)
                        DesAppData.Remove(SelectedDesAppData[0]);
                }
                return;

            }));
        }

        /// <summary>
        /// This command allows a user to retrieve the settings of the selected file.
        /// </summary>
        private void ExecuteGetFileSettingsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData input = new DesData();
                // printResult and resultString are reused by the four access-nibble steps below.
                byte printResult = 0x00;
                string resultString = null;

                // setting3 holds each 3-byte size or count field and setting4 holds each 4-byte
                // value field. The buffers are overwritten for each field in turn.
                byte[] setting3 = new byte[3];  //temporary variable used to send cmd component
                byte[] setting4 = new byte[4];  //temporary variable used to send cmd component
                byte file_id = 0;

                // Runs only with exactly one selected row. Unlike delete, it does not check for a
                // blank FileID before parsing it.
                if (SelectedDesAppData.Count == 1)
                {
                    file_id = HexStringConverter.StringToByte(SelectedDesAppData[0].FileID, MaskType.HexString);
                }
                else
                {
                    return;
                }

                // The FileID is passed the same way as in delete: the value followed by
                // typeof(byte).
                input.ArgumentMap.Add("FileID", new List<object>() { file_id, typeof(byte) });
                DesData output = m_provider.ExecuteDESFireCommand(m_commandPrefix + "GetFileSettings", input);
                if (output.Status == 0)
                {
                    // Clones the "FileSettings" bytes. The first four bytes are read by every file
                    // type, and the length decides how many more are read.
                    byte[] fileSettingsDataList = (byte[])((output.ArgumentMap["FileSettings"][0] as byte[]).Clone());
                    // Stores the length as a byte, which is enough for the lengths 7, 13 and 17
                    // that are tested below.
                    byte fileSettingsLength = (byte)fileSettingsDataList.Length;   //variable to check length 

                    // The first byte selects the file type text. Codes 0x00–0x04 have names, and
                    // any other code shows "Error".
                    if (fileSettingsDataList[0] == 0x00)
                    {
                        GetFileSettingsFileType = "Standard Data File";
                    }
                    else if (fileSettingsDataList[0] == 0x01)
                    {
                        GetFileSettingsFileType = "Backup Data File";
                    }
                    else if (fileSettingsDataList[0] == 0x02)
                    {
                        GetFileSettingsFileType = "Value File";
                    }
                    else if (fileSettingsDataList[0] == 0x03)
                    {
                        GetFileSettingsFileType = "Linear Record File";
                    }
                    else if (fileSettingsDataList[0] == 0x04)
                    {
                        GetFileSettingsFileType = "Cyclic Record File";
                    }
                    else
                    {
                        GetFileSettingsFileType = "Error";
                    }

                    // The second byte selects the communication type. Only 0x00, 0x01 and 0x03
                    // have names, and any other value shows "Error".
                    if (fileSettingsDataList[1] == 0x00)
                    {
                        GetFileSettingsCommType = "Plain";
                    }
                    else if (fileSettingsDataList[1] == 0x01)
                    {
                        GetFileSettingsCommType = "Plain + Maced";
                    }
                    else if (fileSettingsDataList[1] == 0x03)
                    {
                        GetFileSettingsCommType = "Fully Encipherd";
                    }
                    else
                    {
                        GetFileSettingsCommType = "Error";
                    }

                    // Shifting left by four moves the low nibble of byte 2 up, and the first hex
                    // character then gives the change access. For example, 0x3E shifts to 0xE0,
                    // giving "E".
                    printResult = fileSettingsDataList[2];
                    printResult = (byte)(printResult << 4);
                    resultString = HexStringConverter.ByteToString2(printResult, MaskType.HexString);
                    resultString = resultString.Remove(1);
                    GetFileSettingsChangeAccess = resultString;

                    // Without the shift, the first hex character of byte 2 gives the read-write
                    // access. For 0x3E this is "3".
                    printResult = fileSettingsDataList[2];
                    resultString = HexStringConverter.ByteToString2(printResult, MaskType.HexString);
                    resultString = resultString.Remove(1);
                    GetFileSettingsReadWriteAccess = resultString;

                    // Byte 3 is split the same way: its low nibble, shifted up, gives the write
                    // access.
                    printResult = fileSettingsDataList[3];
                    printResult = (byte)(printResult << 4);
                    resultString = HexStringConverter.ByteToString2(printResult, MaskType.HexString);
                    resultString = resultString.Remove(1);
                    GetFileSettingsWriteAccess = resultString;

                    // The first hex character of byte 3 gives the read access.
                    printResult = fileSettingsDataList[3];
                    resultString = HexStringConverter.ByteToString2(printResult, MaskType.HexString);
                    resultString = resultString.Remove(1);
                    GetFileSettingsReadAccess = resultString;

                    // A standard or backup file with 7 bytes has a 3-byte file size in bytes 4–6.
                    // Every other field is reset so that values from a previously shown file do
                    // not remain.
                    if (((fileSettingsDataList[0] == 0x00) | (fileSettingsDataList[0] == 0x01)) & (fileSettingsLength == 7))
                    {
                        setting3[0] = fileSettingsDataList[4];
                        setting3[1] = fileSettingsDataList[5];
                        setting3[2] = fileSettingsDataList[6];
                        GetFileSettingsFileSize = HexStringConverter.ByteArrayToString2(setting3, MaskType.HexString);
                        GetFileSettingsRecordSize = "--";
                        GetFileSettingsMaxRecords = "--";
                        GetFileSettingsCurrentRecords = "--";
                        GetFileSettingsLowerLimit = "--";
                        GetFileSettingsUpperLimit = "--";
                        GetFileSettingsLimitedCreditValue = "--";
                        GetFileLtdCredit = false;
                        GetFileFreeGetVal = false;
                    }
                    else if (((fileSettingsDataList[0] == 0x03) | (fileSettingsDataList[0] == 0x04)) & (fileSettingsLength == 13))
                    {
                        setting3[0] = fileSettingsDataList[4];
                        setting3[1] = fileSettingsDataList[5];
                        setting3[2] = fileSettingsDataList[6];
                        GetFileSettingsRecordSize = HexStringConverter.ByteArrayToString2(setting3, MaskType.HexString);

                        setting3[0] = fileSettingsDataList[7];
                        setting3[1] = fileSettingsDataList[8];
                        setting3[2] = fileSettingsDataList[9];
                        GetFileSettingsMaxRecords = HexStringConverter.ByteArrayToString2(setting3, MaskType.HexString);

                        setting3[0] = fileSettingsDataList[10];
                        setting3[1] = fileSettingsDataList[11];
                        setting3[2] = fileSettingsDataList[12];
                        GetFileSettingsCurrentRecords = HexStringConverter.ByteArrayToString2(setting3, MaskType.HexString);

                        GetFileSettingsFileSize = "--";
                        GetFileSettingsLowerLimit = "--";
                        GetFileSettingsUpperLimit = "--";
                        GetFileSettingsLimitedCreditValue = "--";
                        GetFileLtdCredit = false;
                        GetFileFreeGetVal = false;
                    }
                    else if ((fileSettingsDataList[0] == 0x02) & (fileSettingsLength == 17))
                    {
                        setting4[0] = fileSettingsDataList[4];
                        setting4[1] = fileSettingsDataList[5];
                        setting4[2] = fileSettingsDataList[6];
                        setting4[3] = fileSettingsDataList[7];
                        GetFileSettingsLowerLimit = HexStringConverter.ByteArrayToString2(setting4, MaskType.HexString);

                        setting4[0] = fileSettingsDataList[8];
                        setting4[1] = fileSettingsDataList[9];
                        setting4[2] = fileSettingsDataList[10];
                        setting4[3] = fileSettingsDataList[11];
                        GetFileSettingsUpperLimit = HexStringConverter.ByteArrayToString2(setting4, MaskType.HexString);

                        setting4[0] = fileSettingsDataList[12];
                        setting4[1] = fileSettingsDataList[13];
                        setting4[2] = fileSettingsDataList[14];
                        setting4[3] = fileSettingsDataList[15];
                        GetFileSettingsLimitedCreditValue = HexStringConverter.ByteArrayToString2(setting4, MaskType.HexString);

                        // Bit 0 sets the limited-credit flag and bit 1 sets the free-get-value
                        // flag. For example, a flag byte of 0x03 turns both on, and 0x02 turns on
                        // only the second.
                        byte flag = fileSettingsDataList[16];
                        GetFileLtdCredit = (flag & 0x01) == 0x01;
                        GetFileFreeGetVal = (flag & 0x02) == 0x02;

                        GetFileSettingsFileSize = "--";
                        GetFileSettingsRecordSize = "--";
                        GetFileSettingsMaxRecords = "--";
                        GetFileSettingsCurrentRecords = "--";
                    }
                    else
                    {
                        // Any type and length pair that matches none of the layouts above resets
                        // every size and value field, while the type, communication and access
                        // texts keep the values set above.
                        GetFileSettingsFileSize = "--";
                        GetFileSettingsRecordSize = "--";
                        GetFileSettingsMaxRecords = "--";
                        GetFileSettingsCurrentRecords = "--";
                        GetFileSettingsLowerLimit = "--";
                        GetFileSettingsUpperLimit = "--";
                        GetFileSettingsLimitedCreditValue = "--";
                        GetFileLtdCredit = false;
                        GetFileFreeGetVal = false;
                    }
                }
                return;

            }));
        }
    }
}
