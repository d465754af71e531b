/*
 * Provides the view model for a DESFire Light screen. It lists file numbers and ISO file IDs,
 * deletes a file, and reads one file's settings, decoding them into display strings. Each command
 * is a cached RelayCommand gated by the provider's CanExecuteDESFireLightCommand. Its handler
 * queues work on the UI dispatcher, calls m_provider.ExecuteDESFireCommand with a DesData argument
 * map, and updates bound properties only when Status is 0. DESLightAppData and FileIdsSelIndex are
 * shared state: Get File IDs fills the list, Delete File removes the selected row, and Get File
 * Settings reads the row at FileIdsSelIndex. The file numbers must therefore be listed before the
 * other two commands act on a real file.
 */
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Decoded settings are shown as strings, with "--" meaning no value for the current file. The
    /// two bool? flags are false when they don't apply. Every property setter passes its own
    /// property name to Notify.
    /// </summary>
    public class DESLightGetFileModel : BaseModel, IDESLightGetFileModel
    {
        private IUnityContainer m_container;
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Rows of file numbers as hex text. The constructor and the list handler give it 8 rows,
        /// using empty rows as padding, and delete keeps its length unchanged.
        /// </summary>
        private ObservableCollection<MFMatchAppData> m_DESLightAppData;
        /// <summary>
        /// Delete acts on element 0 of this list. It starts out holding the first row of
        /// m_DESLightAppData.
        /// </summary>
        private List<MFMatchAppData> m_SelectedDESLightAppData;
        private List<MFMatchAppData> m_SelectedDESLightAppData1;
        /// <summary>
        /// Rows of two-byte ISO file IDs. They are padded the same way as m_DESLightAppData but
        /// filled only by the ISO file ID command.
        /// </summary>
        private ObservableCollection<MFMatchAppData> m_DESLightAppData1;

        /// <summary>
        /// Starts true. This class only stores it and raises notification when it changes.
        /// </summary>
        private bool? m_AppGetFileSettingsFieldDis = true;
        /// <summary>
        /// Holds the 32 hex strings 00 to 1F built in the constructor.
        /// </summary>
        private List<string> m_GetFileSettingsFileIDList;
        private string m_SelectedGetFileSettingsFileID = "";
        private string m_GetFileSettingsFileType = "";
        private string m_GetFileSettingsCommType = "";
        private string m_GetFileSettingsReadAccess = "";
        private string m_GetFileSettingsWriteAccess = "";
        private string m_GetFileSettingsReadWriteAccess = "";
        private string m_GetFileSettingsChangeAccess = "";
        private string m_GetFileSettingsTMKeyOpt = "";
        private string m_GetFileSettingsTMKeyVer = "";
        private string m_GetFileSettingsTMCLimit = "";
        private string m_GetFileSettingsFileSize = "";
        private string m_GetFileSettingsRecordSize = "";
        private string m_GetFileSettingsMaxRecords = "";
        private string m_GetFileSettingsCurrentRecords = "";
        private string m_GetFileSettingsLowerLimit = "";
        private string m_GetFileSettingsUpperLimit = "";
        private string m_GetFileSettingsLimitedCreditValue = "";
        private bool? m_GetFileLtdCredit = false;
        private bool? m_GetFileFreeGetVal = false;

        /// <summary>
        /// Index into DESLightAppData of the row that Get File Settings reads. Get File IDs resets
        /// it to 0, and delete may move it.
        /// </summary>
        private int m_FileIdsSelIndex = 0;
        /// <summary>
        /// Selection index for DESLightAppData1. Only the ISO file ID handler writes it, resetting
        /// it to 0.
        /// </summary>
        private int m_SelectedISOFileIndex = 0;

        /// <summary>
        /// Created on first access by the matching command property and reused after that.
        /// </summary>
        private RelayCommand m_Cmd_DESLightGetFileSettings;
        private RelayCommand m_Cmd_DESLightGetFileIDs;
        private RelayCommand m_Cmd_DESLightGetISOFileIDs;
        private RelayCommand m_Cmd_DESLightDeleteFile;

        /// <summary>
        /// Fills every display field with its "no value" state and builds both row lists and the
        /// file number choices before any card call is made.
        /// </summary>
        public DESLightGetFileModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Get File [IDs, Settings] ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider is resolved by the registration name "Provider". Every card call and
            // the shared can-execute check go through this one instance.
            m_provider = m_container.Resolve<IProvider>("Provider");
            // TMKeyOpt, TMKeyVer and TMCLimit are not set here, so they keep their empty-string
            // initial values until a settings read or FileSettingsClearAll changes them.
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

            m_DESLightAppData = new ObservableCollection<MFMatchAppData>();
            // Adds eight empty rows (j runs from 0 to 7), so the list shows its full height before
            // anything is read.
            for (int j = 0; j <= 7; j++)
            {
                m_DESLightAppData.Add(new MFMatchAppData(""));
            }

            // Starts with the first empty row selected, so the delete handler's Count check passes
            // but the row holds no file number.
            m_SelectedDESLightAppData = new List<MFMatchAppData> { m_DESLightAppData.First() };

            m_DESLightAppData1 = new ObservableCollection<MFMatchAppData>();
            for (int j = 0; j <= 7; j++)
            {
                m_DESLightAppData1.Add(new MFMatchAppData(""));
            }

            m_SelectedDESLightAppData1 = new List<MFMatchAppData> { m_DESLightAppData1.First() };

            m_GetFileSettingsFileIDList = new List<string>();
            // The format {0:X2} gives two uppercase hex digits. For example, j = 10 gives "0A" and
            // j = 31 gives "1F".
            for (int j = 0; j < 32; j++)
            {
                m_GetFileSettingsFileIDList.Add(string.Format("{0:X2}", (byte)j));
            }

            // Selects "00" by default.
            m_SelectedGetFileSettingsFileID = m_GetFileSettingsFileIDList.First();
        }

        public ICommand Cmd_DESLightGetFileIDs
        {
            get
            {
                // The ?? operator creates the command once and returns the cached one afterwards,
                // so every binding sees the same instance. The other three command properties work
                // the same way.
                return m_Cmd_DESLightGetFileIDs ?? (m_Cmd_DESLightGetFileIDs = new RelayCommand(
                   ExecuteDESLightGetFileIDsCommand,
                   CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightGetISOFileIDs
        {
            get
            {
                return m_Cmd_DESLightGetISOFileIDs ?? (m_Cmd_DESLightGetISOFileIDs = new RelayCommand(
                   ExecuteDESLightGetISOFileIDsCommand,
                   CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightDeleteFile
        {
            get
            {
                return m_Cmd_DESLightDeleteFile ?? (m_Cmd_DESLightDeleteFile = new RelayCommand(
                   ExecuteDESLightDeleteFileCommand,
                   CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightGetFileSettings
        {
            get
            {
                return m_Cmd_DESLightGetFileSettings ?? (m_Cmd_DESLightGetFileSettings = new RelayCommand(
                   ExecuteDESLightGetFileSettingsCommand,
                   CanExecuteCommand));
            }
        }
        /// <summary>
        /// The body is empty: all work on this screen runs through the four commands.
        /// </summary>
        public override void Execute()
        {
        }
        /// <summary>
        /// The setter replaces the whole collection and notifies. The handlers instead change the
        /// existing collection in place with Clear, Add and Remove, which the ObservableCollection
        /// itself reports.
        /// </summary>
        public ObservableCollection<MFMatchAppData> DESLightAppData
        {
            get
            {
                return m_DESLightAppData;
            }
            set
            {
                m_DESLightAppData = value;
                this.Notify("DESLightAppData");
            }
        }

        public List<MFMatchAppData> SelectedDESLightAppData
        {
            get
            {
                return m_SelectedDESLightAppData;
            }
            set
            {
                m_SelectedDESLightAppData = value;
                this.Notify("SelectedDESLightAppData");
            }
        }

        public List<MFMatchAppData> SelectedDESLightAppData1
        {
            get
            {
                return m_SelectedDESLightAppData1;
            }
            set
            {
                m_SelectedDESLightAppData1 = value;
                this.Notify("SelectedDESLightAppData1");
            }
        }
        public bool? AppGetFileSettingsFieldDis
        {
            get
            {
                return m_AppGetFileSettingsFieldDis;
            }
            set
            {
                m_AppGetFileSettingsFieldDis = value;
                this.Notify("AppGetFileSettingsFieldDis");
            }
        }

        public ObservableCollection<MFMatchAppData> DESLightAppData1
        {
            get
            {
                return m_DESLightAppData1;
            }
            set
            {
                m_DESLightAppData1 = value;
                this.Notify("DESLightAppData1");
            }
        }

        /// <summary>
        /// Replacing the list raises notification, but changing it in place does not, since a
        /// List&lt;string&gt; raises no change events.
        /// </summary>
        public List<string> GetFileSettingsFileIDList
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

        public string GetFileSettingsTMKeyOpt
        {
            get { return m_GetFileSettingsTMKeyOpt; }
            set { m_GetFileSettingsTMKeyOpt = value; Notify("GetFileSettingsTMKeyOpt"); }
        }

        public string GetFileSettingsTMKeyVer
        {
            get { return m_GetFileSettingsTMKeyVer; }
            set { m_GetFileSettingsTMKeyVer = value; Notify("GetFileSettingsTMKeyVer"); }
        }

        public string GetFileSettingsTMCLimit
        {
            get { return m_GetFileSettingsTMCLimit; }
            set { m_GetFileSettingsTMCLimit = value; Notify("GetFileSettingsTMCLimit"); }
        }

        /// <summary>
        /// Bound to a choice from GetFileSettingsFileIDList. The settings handler takes its file
        /// number from DESLightAppData[FileIdsSelIndex], not from this value.
        /// </summary>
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

        public string GetFileSettingsFileType
        {
            get
            {
                return m_GetFileSettingsFileType;
            }
            set
            {
                m_GetFileSettingsFileType = value;
                Notify("GetFileSettingsFileType");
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
                m_GetFileSettingsCommType = value;
                Notify("GetFileSettingsCommType");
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
                m_GetFileSettingsReadAccess = value;
                Notify("GetFileSettingsReadAccess");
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
                m_GetFileSettingsWriteAccess = value;
                Notify("GetFileSettingsWriteAccess");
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
                m_GetFileSettingsReadWriteAccess = value;
                Notify("GetFileSettingsReadWriteAccess");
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
                m_GetFileSettingsChangeAccess = value;
                Notify("GetFileSettingsChangeAccess");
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
                m_GetFileSettingsFileSize = value;
                Notify("GetFileSettingsFileSize");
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
                m_GetFileSettingsRecordSize = value;
                Notify("GetFileSettingsRecordSize");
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
                m_GetFileSettingsMaxRecords = value;
                Notify("GetFileSettingsMaxRecords");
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
                m_GetFileSettingsCurrentRecords = value;
                Notify("GetFileSettingsCurrentRecords");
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
                m_GetFileSettingsLowerLimit = value;
                Notify("GetFileSettingsLowerLimit");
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
                m_GetFileSettingsUpperLimit = value;
                Notify("GetFileSettingsUpperLimit");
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
                m_GetFileSettingsLimitedCreditValue = value;
                Notify("GetFileSettingsLimitedCreditValue");
            }
        }

        public bool? GetFileLtdCredit
        {
            get { return m_GetFileLtdCredit; }
            set { m_GetFileLtdCredit = value; Notify("GetFileLtdCredit"); }
        }

        public bool? GetFileFreeGetVal
        {
            get { return m_GetFileFreeGetVal; }
            set { m_GetFileFreeGetVal = value; Notify("GetFileFreeGetVal"); }
        }

        /// <summary>
        /// When a handler sets this, bindings are notified, which moves the visible selection in
        /// the file number list.
        /// </summary>
        public int FileIdsSelIndex
        {
            get
            {
                return m_FileIdsSelIndex;
            }
            set
            {
                m_FileIdsSelIndex = value;
                Notify("FileIdsSelIndex");
            }

        }

        /// <summary>
        /// The ISO file ID handler sets this to 0 after each refresh.
        /// </summary>
        public int SelectedISOFileIndex
        {
            get
            {
                return m_SelectedISOFileIndex;
            }
            set
            {
                m_SelectedISOFileIndex = value;
                Notify("SelectedISOFileIndex");
            }

        }

        /// <summary>
        /// Shared by all four commands. The provider alone decides whether DESFire Light commands
        /// may run at the moment.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Replaces the rows of DESLightAppData with the file numbers the provider returns, one
        /// byte per row.
        /// </summary>
        private void ExecuteDESLightGetFileIDsCommand(object arg)
        {

            // BeginInvoke queues the work on the dispatcher at Normal priority and returns at
            // once, so the command finishes before the card call runs. The collection is then
            // changed on the dispatcher's thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData _inputData = new DesData();
                DesData _outputData = m_provider.ExecuteDESFireCommand("DESLightGetFileIDs", _inputData);

                int _numberOfFileIds = 0;
                // The list is cleared before the status check, so a failed call ends with 8 empty
                // rows after padding.
                DESLightAppData.Clear();
                if (_outputData.Status == 0
                        && _outputData.ArgumentMap["FileIDs"][0] != null)
                {
                    // Clone gives this method its own copy of the returned bytes.
                    byte[] _FileIDs = (byte[])(_outputData.ArgumentMap["FileIDs"][0] as byte[]).Clone();
                    _numberOfFileIds = _FileIDs.Count();
                    int FileCount = 0;
                    for (FileCount = 0; FileCount < _numberOfFileIds; FileCount++)
                    {
                        // Each byte becomes the row's FileID text. Delete and Get File Settings
                        // later parse this text back with StringToByte.
                        string fileId = HexStringConverter.ByteToString2(_FileIDs[FileCount], MaskType.Hex);
                        DESLightAppData.Add(new MFMatchAppData(fileId));
                    }
                }
                // Pads up to index 7. With 3 file numbers, rows 3 to 7 are added empty, giving 8
                // rows. With 8 or more, the loop does not run and no padding is added.
                for (int FileCount = _numberOfFileIds; FileCount <= 7; FileCount++)
                {
                    DESLightAppData.Add(new MFMatchAppData(""));
                }
                // Resets the selection to the first row after every refresh, whether the call
                // succeeded or not.
                FileIdsSelIndex = 0;
            }));
        }

        /// <summary>
        /// Follows the same flow as the file number list, but uses DESLightAppData1 and the
        /// ISOFileIDs reply entry, where each ID takes two bytes.
        /// </summary>
        private void ExecuteDESLightGetISOFileIDsCommand(object arg)
        {

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData _inputData = new DesData();
                DesData _outputData = m_provider.ExecuteDESFireCommand("DESLightGetISOFileIDs", _inputData);

                int _numberOfFileIds = 0;
                DESLightAppData1.Clear();
                if (_outputData.Status == 0
                        && _outputData.ArgumentMap["ISOFileIDs"][0] != null)
                {
                    byte[] _FileIDs = (byte[])(_outputData.ArgumentMap["ISOFileIDs"][0] as byte[]).Clone();

                    _numberOfFileIds = _FileIDs.Count();
                    int i = 0;
                    // Steps through the bytes two at a time. Each pair, in its returned order,
                    // becomes one hex ID row.
                    for (i = 0; i < _numberOfFileIds; i += 2)
                    {
                        byte[] objectArray = new byte[2];
                        objectArray[0] = _FileIDs[i];
                        objectArray[1] = _FileIDs[i + 1];

                        string fileId = HexStringConverter.ByteArrayToString2(objectArray, MaskType.Hex);
                        DESLightAppData1.Add(new MFMatchAppData(fileId));
                    }
                }


                // Padding counts IDs, not bytes. For example, 6 returned bytes are 3 IDs, so rows
                // 3 to 7 are added to reach 8.
                for (int FileCount = (_numberOfFileIds / 2); FileCount <= 7; FileCount++)
                {
                    DESLightAppData1.Add(new MFMatchAppData(""));
                }
                SelectedISOFileIndex = 0;

            }));
        }

        /// <summary>
        /// Deletes the file in the first selected row. On success it removes that row and appends
        /// an empty one, so the list keeps its length.
        /// </summary>
        private void ExecuteDESLightDeleteFileCommand(object arg)
        {

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {

                DesData _inputData = new DesData();
                // If nothing is selected, no request is sent.
                if (SelectedDESLightAppData.Count >= 1)
                {
                    // The row's hex text is parsed back to the file number byte. The argument
                    // entry pairs that value with its type, which is the same shape the settings
                    // command uses.
                    byte _FileNumber = HexStringConverter.StringToByte(SelectedDESLightAppData[0].FileID, MaskType.Hex);
                    _inputData.ArgumentMap.Add("FileID", new List<object> { _FileNumber, typeof(byte) });

                    DesData _outputData = m_provider.ExecuteDESFireCommand("DESLightDeleteFile", _inputData);

                    if (_outputData.Status == 0)
                    {
                        // The index is read before the collection changes, so the old position is
                        // still known afterwards.
                        int _selIndex = FileIdsSelIndex;
                        // Remove shifts later rows up by one, and the appended empty row replaces
                        // the one that left.
                        DESLightAppData.Remove(SelectedDESLightAppData[0]);
                        DESLightAppData.Add(new MFMatchAppData(""));
                        // Keeps the old index if a file number moved into it, otherwise falls back
                        // to 0. Example: with rows 01, 02, 03 and row 1 deleted, row 1 now holds
                        // 03, so the index stays 1. Deleting row 2 instead leaves row 2 empty, so
                        // the index becomes 0.
                        if (DESLightAppData[_selIndex].FileID != "")
                        {
                            FileIdsSelIndex = _selIndex;
                        }
                        else
                        {
                            FileIdsSelIndex = 0;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Reads the settings of the file in the selected row and decodes them into the display
        /// fields according to the file type found in byte 0.
        /// </summary>
        private void ExecuteDESLightGetFileSettingsCommand(object arg)
        {
            // Runs synchronously before the queued work, so the fields show "--" while the read is
            // pending.
            this.FileSettingsClearAll();

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // These are scratch buffers. _FileSize holds 3-byte sizes and counts,
                // CreditValueArray the 2-byte limit and dummy the 4-byte values. Each buffer is
                // fully refilled before each use.
                DesData _inputData = new DesData();
                byte _fileSize = 0;
                byte TMKeyOption = 0x00;
                byte TMKeyVersion = 0x00;
                string _temp = null;
                byte[] _FileSize = new byte[3];
                byte[] CreditValueArray = new byte[2];
                byte[] dummy = new byte[4];
                byte _fileID = 0x00;

                // The file number comes from the row at FileIdsSelIndex in DESLightAppData.
                _fileID = HexStringConverter.StringToByte(DESLightAppData[FileIdsSelIndex].FileID, MaskType.Hex);
                _inputData.ArgumentMap.Add("FileID", new List<object> { _fileID, typeof(byte) });

                // The request is the command name plus the FileID entry. A successful reply
                // carries the raw settings bytes under the FileSettings key.
                DesData _outputData = m_provider.ExecuteDESFireCommand("DESLightGetFileSettings", _inputData);

                // Only Status 0 is decoded. Any other status sets the listed fields back to "--".
                if (_outputData.Status == 0)
                {
                    // Byte 0 is the file type, byte 1 holds the comm mode and a flag bit, and
                    // bytes 2 and 3 hold four access-rights nibbles. Bytes from index 4 onward
                    // depend on the file type.
                    byte[] _FileSettings = (byte[])(_outputData.ArgumentMap["FileSettings"][0] as byte[]).Clone();

                    // Bit 0x20 of byte 1 is kept for the limit check further down. Only the type
                    // 0x05 branch uses it.
                    int _additionalAccessRights = _FileSettings[1] & 0x20;

                    // Type codes 00 to 05 map to names, and any other code shows Error.
                    if (_FileSettings[0] == 0x00)
                    {
                        GetFileSettingsFileType = "Standard Data File";
                    }
                    else if (_FileSettings[0] == 0x01)
                    {
                        GetFileSettingsFileType = "Backup Data File";
                    }
                    else if (_FileSettings[0] == 0x02)
                    {
                        GetFileSettingsFileType = "Value File";
                    }
                    else if (_FileSettings[0] == 0x03)
                    {
                        GetFileSettingsFileType = "Linear Record File";
                    }
                    else if (_FileSettings[0] == 0x04)
                    {
                        GetFileSettingsFileType = "Cyclic Record File";
                    }
                    else if (_FileSettings[0] == 0x05)
                    {
                        GetFileSettingsFileType = "Transaction MAC File";

                        // For type 0x05, bytes 4 and 5 are shown as key option and key version,
                        // one hex value each.
                        TMKeyOption = _FileSettings[4];
                        TMKeyVersion = _FileSettings[5];

                        GetFileSettingsTMKeyOpt = HexStringConverter.ByteToString2(TMKeyOption, MaskType.Hex);
                        GetFileSettingsTMKeyVer = HexStringConverter.ByteToString2(TMKeyVersion, MaskType.Hex);
                    }
                    else
                    {
                        GetFileSettingsFileType = "Error";
                    }


                    // The low two bits of byte 1 give the comm mode: 0 is Plain, 1 is Plain +
                    // Maced, 3 is Fully Encipherd, and 2 falls through to Error. For example, 0x21
                    // & 0x03 is 1.
                    int _commMode = _FileSettings[1] & 0x03;

                    if (_commMode == 0x00)
                    {
                        GetFileSettingsCommType = "Plain";
                    }
                    else if (_commMode == 0x01)
                    {
                        GetFileSettingsCommType = "Plain + Maced";
                    }
                    else if (_commMode == 0x03)
                    {
                        GetFileSettingsCommType = "Fully Encipherd";
                    }
                    else
                    {
                        GetFileSettingsCommType = "Error";
                    }


                    // Shifting left by 4 and casting to byte moves the low nibble into the high
                    // digit and drops the old high nibble. The first hex character kept by
                    // Remove(1) is therefore the low nibble. For example, 0x3E becomes 0xE0, which
                    // gives E for change access.
                    _fileSize = _FileSettings[2];
                    _fileSize = (byte)(_fileSize << 4);

                    _temp = HexStringConverter.ByteToString2(_fileSize, MaskType.Hex);
                    _temp = _temp.Remove(1);
                    GetFileSettingsChangeAccess = _temp;



                    // Without the shift, the first hex character is the high nibble, so 0x3E gives
                    // 3 for read-write access.
                    _fileSize = _FileSettings[2];

                    _temp = HexStringConverter.ByteToString2(_fileSize, MaskType.Hex);
                    _temp = _temp.Remove(1);
                    GetFileSettingsReadWriteAccess = _temp;


                    // Byte 3 is split the same way: its low nibble, moved up by the shift, becomes
                    // write access.
                    _fileSize = _FileSettings[3];
                    _fileSize = (byte)(_fileSize << 4);

                    _temp = HexStringConverter.ByteToString2(_fileSize, MaskType.Hex);
                    _temp = _temp.Remove(1);
                    GetFileSettingsWriteAccess = _temp;



                    // The high nibble of byte 3 becomes read access. Example: 0x12 gives read 1
                    // and write 2.
                    _fileSize = _FileSettings[3];

                    _temp = HexStringConverter.ByteToString2(_fileSize, MaskType.Hex);
                    _temp = _temp.Remove(1);
                    GetFileSettingsReadAccess = _temp;
                    // Fills the fields for each file type. The branches for types 00 to 04 also
                    // set the fields that don't apply to their type back to "--".
                    if (_FileSettings[0] == 0x05)
                    {
                        // The limit is shown only when bit 0x20 was set and the settings are 8 or
                        // 10 bytes long. An 8-byte reply gives 2 limit bytes at indices 6 and 7,
                        // and a 10-byte reply gives 4 at indices 6 to 9. Other lengths leave the
                        // field unchanged.
                        if (_additionalAccessRights == 0x20)
                        {
                            if (_FileSettings.Count() == 8)
                            {
                                CreditValueArray[0] = _FileSettings[6];
                                CreditValueArray[1] = _FileSettings[7];
                                GetFileSettingsTMCLimit = HexStringConverter.ByteArrayToString2(CreditValueArray, MaskType.Hex);
                            }

                            if (_FileSettings.Count() == 10)
                            {
                                dummy[0] = _FileSettings[6];
                                dummy[1] = _FileSettings[7];
                                dummy[2] = _FileSettings[8];
                                dummy[3] = _FileSettings[9];
                                GetFileSettingsTMCLimit = HexStringConverter.ByteArrayToString2(dummy, MaskType.Hex);
                            }
                        }
                    }
                    else if (_FileSettings[0] == 0x00 || _FileSettings[0] == 0x01)
                    {
                        // For standard and backup data files, bytes 4 to 6 are shown together as
                        // the file size in hex.
                        _FileSize[0] = _FileSettings[4];
                        _FileSize[1] = _FileSettings[5];
                        _FileSize[2] = _FileSettings[6];

                        GetFileSettingsFileSize = HexStringConverter.ByteArrayToString2(_FileSize, MaskType.Hex);
                        GetFileSettingsRecordSize = "--";
                        GetFileSettingsMaxRecords = "--";
                        GetFileSettingsCurrentRecords = "--";
                        GetFileSettingsLowerLimit = "--";
                        GetFileSettingsUpperLimit = "--";
                        GetFileSettingsLimitedCreditValue = "--";
                        GetFileSettingsTMKeyOpt = "--";
                        GetFileSettingsTMKeyVer = "--";
                        GetFileSettingsTMCLimit = "--";
                        GetFileLtdCredit = false;
                        GetFileFreeGetVal = false;
                    }
                    else if (_FileSettings[0] == 0x03 || _FileSettings[0] == 0x04)
                    {
                        // For linear and cyclic record files, there are three 3-byte fields in
                        // order: record size at 4 to 6, max records at 7 to 9, and current records
                        // at 10 to 12.
                        _FileSize[0] = _FileSettings[4];
                        _FileSize[1] = _FileSettings[5];
                        _FileSize[2] = _FileSettings[6];

                        GetFileSettingsRecordSize = HexStringConverter.ByteArrayToString2(_FileSize, MaskType.Hex);

                        // The same 3-byte buffer is reused for each field, so every field is
                        // formatted before the buffer is refilled.
                        _FileSize[0] = _FileSettings[7];
                        _FileSize[1] = _FileSettings[8];
                        _FileSize[2] = _FileSettings[9];

                        GetFileSettingsMaxRecords = HexStringConverter.ByteArrayToString2(_FileSize, MaskType.Hex);

                        _FileSize[0] = _FileSettings[10];
                        _FileSize[1] = _FileSettings[11];
                        _FileSize[2] = _FileSettings[12];

                        GetFileSettingsCurrentRecords = HexStringConverter.ByteArrayToString2(_FileSize, MaskType.Hex);

                        GetFileSettingsFileSize = "--";
                        GetFileSettingsLowerLimit = "--";
                        GetFileSettingsUpperLimit = "--";
                        GetFileSettingsLimitedCreditValue = "--";
                        GetFileLtdCredit = false;
                        GetFileFreeGetVal = false;
                        GetFileSettingsTMKeyOpt = "--";
                        GetFileSettingsTMKeyVer = "--";
                        GetFileSettingsTMCLimit = "--";
                    }
                    else if (_FileSettings[0] == 0x02)
                    {
                        // For value files, there are three 4-byte fields: lower limit at 4 to 7,
                        // upper limit at 8 to 11 and limited credit value at 12 to 15. A flag byte
                        // follows at index 16.
                        dummy[0] = _FileSettings[4];
                        dummy[1] = _FileSettings[5];
                        dummy[2] = _FileSettings[6];
                        dummy[3] = _FileSettings[7];

                        GetFileSettingsLowerLimit = HexStringConverter.ByteArrayToString2(dummy, MaskType.Hex);

                        dummy[0] = _FileSettings[8];
                        dummy[1] = _FileSettings[9];
                        dummy[2] = _FileSettings[10];
                        dummy[3] = _FileSettings[11];

                        GetFileSettingsUpperLimit = HexStringConverter.ByteArrayToString2(dummy, MaskType.Hex);

                        dummy[0] = _FileSettings[12];
                        dummy[1] = _FileSettings[13];
                        dummy[2] = _FileSettings[14];
                        dummy[3] = _FileSettings[15];

                        GetFileSettingsLimitedCreditValue = HexStringConverter.ByteArrayToString2(dummy, MaskType.Hex);

                        byte _fileSettings = _FileSettings[16];

                        // Bit 0 of byte 16 sets LtdCredit and bit 1 sets FreeGetVal. For example,
                        // 0x03 sets both, and 0x02 sets only FreeGetVal.
                        GetFileLtdCredit = ((_fileSettings & 0x01) == 0x01);
                        GetFileFreeGetVal = ((_fileSettings & 0x02) == 0x02);

                        GetFileSettingsFileSize = "--";
                        GetFileSettingsRecordSize = "--";
                        GetFileSettingsMaxRecords = "--";
                        GetFileSettingsCurrentRecords = "--";
                        GetFileSettingsTMKeyOpt = "--";
                        GetFileSettingsTMKeyVer = "--";
                        GetFileSettingsTMCLimit = "--";
                    }
                    else
                    {
                        // For an unknown type code, only type, comm mode and access rights carry
                        // decoded values, and the type-specific fields show "--".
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
                else
                {
                    // On a failed read, this branch sets the listed fields to "--". The TM key
                    // fields were already reset by FileSettingsClearAll before the work was
                    // queued.
                    GetFileSettingsFileType = "--";
                    GetFileSettingsCommType = "--";
                    GetFileSettingsReadAccess = "--";
                    GetFileSettingsWriteAccess = "--";
                    GetFileSettingsReadWriteAccess = "--";
                    GetFileSettingsChangeAccess = "--";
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
            }));
        }

        /// <summary>
        /// Sets the settings strings it lists back to "--" and both flags to false. It runs on the
        /// caller's thread, before the settings handler queues its card call.
        /// </summary>
        private void FileSettingsClearAll()
        {
            GetFileSettingsFileType = "--";
            GetFileSettingsCommType = "--";
            GetFileSettingsReadAccess = "--";
            GetFileSettingsWriteAccess = "--";
            GetFileSettingsReadWriteAccess = "--";
            GetFileSettingsChangeAccess = "--";
            GetFileSettingsFileSize = "--";
            GetFileSettingsRecordSize = "--";
            GetFileSettingsMaxRecords = "--";
            GetFileSettingsCurrentRecords = "--";
            GetFileSettingsLowerLimit = "--";
            GetFileSettingsUpperLimit = "--";
            GetFileSettingsLimitedCreditValue = "--";
            GetFileLtdCredit = false;
            GetFileFreeGetVal = false;
            GetFileSettingsTMKeyOpt = "--";
            GetFileSettingsTMKeyVer = "--";
        }

        /// <summary>
        /// Both bodies are empty, so this model writes and reads nothing through the formatter.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
