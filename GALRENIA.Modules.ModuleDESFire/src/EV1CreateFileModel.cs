/*
 * Backs a "Create File" form: the constructor fills in defaults and option lists, bound properties
 * hold the user's entries and call Notify on every change, and five lazily built commands read
 * those entries when they run. Each command queues work on the Dispatcher. That work converts the
 * selected file ID, communication type and four access selections into bytes, adds values specific
 * to the file type to a DesData argument map, and hands the map with a command name to the
 * IProvider resolved from the Unity container. The provider also decides, through
 * CanExecuteCommand, whether the five commands are enabled. Serialize and Deserialize write and
 * read the same nineteen values in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The private fields below are the state shared by the properties, the commands and the save
    /// and load methods. Every command reads the property values at the moment its queued work
    /// runs, not at the moment the command fires.
    /// </summary>
    public class EV1CreateFileModel : BaseModel, IEV1CreateFileModel
    {
        /// <summary>
        /// Resolved once in the constructor; CanExecuteCommand and all five command bodies go
        /// through this one instance.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Used here only to resolve the provider; the base class receives the same container
        /// through the base constructor call.
        /// </summary>
        private readonly IUnityContainer m_container;
        
        /// <summary>
        /// Text fields are stored exactly as entered and converted with HexStringConverter only
        /// inside the command bodies, so a setter performs no check or conversion.
        /// </summary>
        private string m_CreateFileFileSize;
        private string m_CreateFileStdISOFileID;
        /// <summary>
        /// Nullable flags start false; the commands test them with == true, so both null and false
        /// mean the option is off.
        /// </summary>
        private bool? m_CreateFileStdUseISOFileID = false;
        private string m_CreateFileRecordSize;
        private string m_CreateFileMaxRecords;
        private string m_CreateFileRecISOFileID;
        private bool? m_CreateFileRecUseISOFileID = false;

        /// <summary>
        /// Value-file fields, read only by the value-file command.
        /// </summary>
        private string m_CreateFileLowerLimit;
        private string m_CreateFileUpperLimit;
        private string m_CreateFileInitialValue;
        
        /// <summary>
        /// Become bit 0x01 and bit 0x02 of the LtdCreditEnable byte in the value-file command.
        /// </summary>
        private bool? m_CreateFileLimitedCredit = false;
        private bool? m_CreateFileFreeGetValue = false;

        /// <summary>
        /// Each selection fills one 4-bit half of the two access bytes that every command builds;
        /// all four start at the first AccessOptions entry.
        /// </summary>
        private string m_SelectedCreateFileReadAccess;
        private string m_SelectedCreateFileWriteAccess;
        private string m_SelectedCreateFileReadWriteAccess;
        private string m_SelectedCreateFileChangeAccess;

        /// <summary>
        /// Each option list is paired with a selected string; every selection starts at the first
        /// entry of its list.
        /// </summary>
        private ObservableCollection<string> m_CreateFileFileID;
        private string m_SelectedCreateFileFileID;

        private ObservableCollection<string> m_CreateFileFileType;
        private string m_SelectedCreateFileFileType;

        private ObservableCollection<string> m_CreateFileCommType;
        private string m_SelectedCreateFileCommType;

        /// <summary>
        /// Names the base model "Create File", resolves the provider, then fills every field with
        /// defaults so that no bound property is null before the user edits it.
        /// </summary>
        public EV1CreateFileModel(IUnityContainer container)
            : base("Create File", container)
        {
            m_container = container;
            // Unity's Resolve throws if nothing can be built under the name "Provider", and then
            // the model is never constructed.
            m_provider = m_container.Resolve<IProvider>("Provider");
            // Zero-filled defaults of fixed width: six characters for sizes and record counts,
            // four for ISO file IDs, eight for limits and the initial value.
            m_CreateFileFileSize = "000000";
            m_CreateFileStdISOFileID = "0000";
            m_CreateFileRecordSize = "000000";
            m_CreateFileMaxRecords = "000000";
            m_CreateFileRecISOFileID = "0000";
            m_CreateFileLowerLimit = "00000000";
            m_CreateFileUpperLimit = "00000000";
            m_CreateFileInitialValue = "00000000";
            // LINQ First throws InvalidOperationException if AccessOptions is empty, so that
            // shared list must be filled before this constructor runs.
            m_SelectedCreateFileReadAccess = StaticViewModel.Instance.AccessOptions.First();
            m_SelectedCreateFileWriteAccess = StaticViewModel.Instance.AccessOptions.First();
            m_SelectedCreateFileReadWriteAccess = StaticViewModel.Instance.AccessOptions.First();
            m_SelectedCreateFileChangeAccess = StaticViewModel.Instance.AccessOptions.First();

            m_CreateFileFileID = new ObservableCollection<string>();
            // The bound 0x01 makes the loop run once with i = 0, so the list holds only "00"
            // ((byte)0 formatted X2). A bound of 0x20 would add "00" through "1F".
            for (var i = 0; i < 0x01; i++)
            {
                m_CreateFileFileID.Add($"{(byte)i:X2}");
            }

            m_SelectedCreateFileFileID = m_CreateFileFileID.First();

            m_CreateFileFileType = new ObservableCollection<string>();
            // The Std and Backup command bodies compare SelectedCreateFileFileType with the first
            // two texts exactly, so a change here must be matched there.
            m_CreateFileFileType.Add("Standard Data File");
            m_CreateFileFileType.Add("Backup Data File");
            m_CreateFileFileType.Add("Value File");
            m_CreateFileFileType.Add("Linear Record File");
            m_CreateFileFileType.Add("Cyclic Record File");
            m_SelectedCreateFileFileType = m_CreateFileFileType.First();

            m_CreateFileCommType = new ObservableCollection<string>();
            // Every command body compares against these exact texts, including the spelling "Fully
            // Encipherd"; a text that matches no comparison leaves commMode at 0x00.
            m_CreateFileCommType.Add("Plain");
            m_CreateFileCommType.Add("Plain + Maced");
            m_CreateFileCommType.Add("Fully Encipherd");
            m_SelectedCreateFileCommType = m_CreateFileCommType.First();
        }

        /// <summary>
        /// Does nothing; all card work happens in the five command bodies below.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Read by the Std and Backup commands and passed on as the FileSize argument.
        /// </summary>
        public string CreateFileFileSize
        {
            get { return m_CreateFileFileSize; }
            set
            {
                m_CreateFileFileSize = value;
                Notify("CreateFileFileSize");
            }
        }

        /// <summary>
        /// Used by the Std and Backup commands only while CreateFileStdUseISOFileID is exactly
        /// true.
        /// </summary>
        public string CreateFileStdISOFileID
        {
            get { return m_CreateFileStdISOFileID; }
            set
            {
                m_CreateFileStdISOFileID = value;
                Notify("CreateFileStdISOFileID");
            }
        }

        /// <summary>
        /// Shared by the Std and Backup commands; when true they send ISOOption 0x01 together with
        /// the converted CreateFileStdISOFileID.
        /// </summary>
        public bool? CreateFileStdUseISOFileID
        {
            get { return m_CreateFileStdUseISOFileID; }
            set
            {
                m_CreateFileStdUseISOFileID = value;
                Notify("CreateFileStdUseISOFileID");
            }
        }

        /// <summary>
        /// Read by the Linear and Cyclic record commands as the RecordSize argument.
        /// </summary>
        public string CreateFileRecordSize
        {
            get { return m_CreateFileRecordSize; }
            set
            {
                m_CreateFileRecordSize = value;
                Notify("CreateFileRecordSize");
            }
        }

        /// <summary>
        /// Read by the Linear and Cyclic record commands as the MaxRecords argument.
        /// </summary>
        public string CreateFileMaxRecords
        {
            get { return m_CreateFileMaxRecords; }
            set
            {
                m_CreateFileMaxRecords = value;
                Notify("CreateFileMaxRecords");
            }
        }

        /// <summary>
        /// Used by the record commands only while CreateFileRecUseISOFileID is exactly true.
        /// </summary>
        public string CreateFileRecISOFileID
        {
            get { return m_CreateFileRecISOFileID; }
            set
            {
                m_CreateFileRecISOFileID = value;
                Notify("CreateFileRecISOFileID");
            }
        }

        /// <summary>
        /// Shared by the Linear and Cyclic commands; it is the record-file counterpart of
        /// CreateFileStdUseISOFileID.
        /// </summary>
        public bool? CreateFileRecUseISOFileID
        {
            get { return m_CreateFileRecUseISOFileID; }
            set
            {
                m_CreateFileRecUseISOFileID = value;
                Notify("CreateFileRecUseISOFileID");
            }
        }

        /// <summary>
        /// Passed unchanged, after conversion, as LowerLimit by the value-file command.
        /// </summary>
        public string CreateFileLowerLimit
        {
            get { return m_CreateFileLowerLimit; }
            set
            {
                m_CreateFileLowerLimit = value;
                Notify("CreateFileLowerLimit");
            }
        }

        /// <summary>
        /// Passed as UpperLimit by the value-file command.
        /// </summary>
        public string CreateFileUpperLimit
        {
            get { return m_CreateFileUpperLimit; }
            set
            {
                m_CreateFileUpperLimit = value;
                Notify("CreateFileUpperLimit");
            }
        }

        /// <summary>
        /// Passed as InitialValue by the value-file command.
        /// </summary>
        public string CreateFileInitialValue
        {
            get { return m_CreateFileInitialValue; }
            set
            {
                m_CreateFileInitialValue = value;
                Notify("CreateFileInitialValue");
            }
        }

        /// <summary>
        /// Exactly true sets bit 0x01 of LtdCreditEnable.
        /// </summary>
        public bool? CreateFileLimitedCredit
        {
            get { return m_CreateFileLimitedCredit; }
            set
            {
                m_CreateFileLimitedCredit = value;
                Notify("CreateFileLimitedCredit");
            }
        }

        /// <summary>
        /// Exactly true sets bit 0x02 of LtdCreditEnable.
        /// </summary>
        public bool? CreateFileFreeGetValue
        {
            get { return m_CreateFileFreeGetValue; }
            set
            {
                m_CreateFileFreeGetValue = value;
                Notify("CreateFileFreeGetValue");
            }
        }

        /// <summary>
        /// Converted, then shifted into the high 4 bits of the second access byte.
        /// </summary>
        public string SelectedCreateFileReadAccess
        {
            get { return m_SelectedCreateFileReadAccess; }
            set
            {
                m_SelectedCreateFileReadAccess = value;
                Notify("SelectedCreateFileReadAccess");
            }
        }

        /// <summary>
        /// Converted, then placed in the low 4 bits of the second access byte.
        /// </summary>
        public string SelectedCreateFileWriteAccess
        {
            get { return m_SelectedCreateFileWriteAccess; }
            set
            {
                m_SelectedCreateFileWriteAccess = value;
                Notify("SelectedCreateFileWriteAccess");
            }
        }

        /// <summary>
        /// Converted, then shifted into the high 4 bits of the first access byte.
        /// </summary>
        public string SelectedCreateFileReadWriteAccess
        {
            get { return m_SelectedCreateFileReadWriteAccess; }
            set
            {
                m_SelectedCreateFileReadWriteAccess = value;
                Notify("SelectedCreateFileReadWriteAccess");
            }
        }

        /// <summary>
        /// Converted, then placed in the low 4 bits of the first access byte.
        /// </summary>
        public string SelectedCreateFileChangeAccess
        {
            get { return m_SelectedCreateFileChangeAccess; }
            set
            {
                m_SelectedCreateFileChangeAccess = value;
                Notify("SelectedCreateFileChangeAccess");
            }
        }

        /// <summary>
        /// Replacing the whole collection raises Notify for it; Deserialize uses this setter to
        /// load a saved list.
        /// </summary>
        public ObservableCollection<string> CreateFileFileID
        {
            get { return m_CreateFileFileID; }
            set
            {
                m_CreateFileFileID = value;
                Notify("CreateFileFileID");
            }
        }

        /// <summary>
        /// Converted to a single byte and sent as FileID by all five commands.
        /// </summary>
        public string SelectedCreateFileFileID
        {
            get { return m_SelectedCreateFileFileID; }
            set
            {
                m_SelectedCreateFileFileID = value;
                Notify("SelectedCreateFileFileID");
            }
        }

        public ObservableCollection<string> CreateFileFileType
        {
            get { return m_CreateFileFileType; }
            set
            {
                m_CreateFileFileType = value;
                Notify("CreateFileFileType");
            }
        }

        /// <summary>
        /// Only the Std and Backup commands check this value; the record and value commands ignore
        /// it.
        /// </summary>
        public string SelectedCreateFileFileType
        {
            get { return m_SelectedCreateFileFileType; }
            set
            {
                m_SelectedCreateFileFileType = value;
                Notify("SelectedCreateFileFileType");
            }
        }

        public ObservableCollection<string> CreateFileCommType
        {
            get { return m_CreateFileCommType; }
            set
            {
                m_CreateFileCommType = value;
                Notify("CreateFileCommType");
            }
        }

        /// <summary>
        /// Mapped to the CommMode byte (0x00, 0x10 or 0x30) by every command body.
        /// </summary>
        public string SelectedCreateFileCommType
        {
            get { return m_SelectedCreateFileCommType; }
            set
            {
                m_SelectedCreateFileCommType = value;
                Notify("SelectedCreateFileCommType");
            }
        }

        /// <summary>
        /// Writes nineteen values in a fixed order: the file ID list, six selections, four flags,
        /// then eight text fields. Deserialize reads them back in the same order, so both lists
        /// must be changed together.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, CreateFileFileID);

                // A null selection is saved as the last entry of its list, so none of these six
                // values is written as null. Last throws if that list is empty.
                var value1 = SelectedCreateFileFileID ?? CreateFileFileID.Last();
                formatter.Serialize(stream, value1);
                var value2 = SelectedCreateFileCommType ?? CreateFileCommType.Last();
                formatter.Serialize(stream, value2);
                var value3 = SelectedCreateFileReadAccess ?? StaticViewModel.Instance.AccessOptions.Last();
                formatter.Serialize(stream, value3);
                var value4 = SelectedCreateFileWriteAccess ?? StaticViewModel.Instance.AccessOptions.Last();
                formatter.Serialize(stream, value4);
                var value5 = SelectedCreateFileReadWriteAccess ?? StaticViewModel.Instance.AccessOptions.Last();
                formatter.Serialize(stream, value5);
                var value6 = SelectedCreateFileChangeAccess ?? StaticViewModel.Instance.AccessOptions.Last();
                formatter.Serialize(stream, value6);

                // The four flags are written as nullable booleans and read back with (bool?)
                // casts.
                formatter.Serialize(stream, CreateFileStdUseISOFileID);
                formatter.Serialize(stream, CreateFileRecUseISOFileID);
                formatter.Serialize(stream, CreateFileLimitedCredit);
                formatter.Serialize(stream, CreateFileFreeGetValue);

                formatter.Serialize(stream, CreateFileFileSize);
                formatter.Serialize(stream, CreateFileStdISOFileID);
                formatter.Serialize(stream, CreateFileRecordSize);
                formatter.Serialize(stream, CreateFileMaxRecords);
                formatter.Serialize(stream, CreateFileRecISOFileID);
                formatter.Serialize(stream, CreateFileLowerLimit);
                formatter.Serialize(stream, CreateFileUpperLimit);
                formatter.Serialize(stream, CreateFileInitialValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Assigns through the public setters, so every loaded value raises Notify. A stream
        /// written in a different order fails at the first cast that does not match.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Replaces the list instance itself, so a saved list whose entries differ from the
                // constructor's list is restored exactly.
                CreateFileFileID = (ObservableCollection<String>)formatter.Deserialize(stream);
                SelectedCreateFileFileID = (string)formatter.Deserialize(stream);
                SelectedCreateFileCommType = (string)formatter.Deserialize(stream);
                SelectedCreateFileReadAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileWriteAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileReadWriteAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileChangeAccess = (string)formatter.Deserialize(stream);

                CreateFileStdUseISOFileID = (bool?)formatter.Deserialize(stream);
                CreateFileRecUseISOFileID = (bool?)formatter.Deserialize(stream);
                CreateFileLimitedCredit = (bool?)formatter.Deserialize(stream);
                CreateFileFreeGetValue = (bool?)formatter.Deserialize(stream);

                CreateFileFileSize = (string)formatter.Deserialize(stream);
                CreateFileStdISOFileID = (string)formatter.Deserialize(stream);
                CreateFileRecordSize = (string)formatter.Deserialize(stream);
                CreateFileMaxRecords = (string)formatter.Deserialize(stream);
                CreateFileRecISOFileID = (string)formatter.Deserialize(stream);
                CreateFileLowerLimit = (string)formatter.Deserialize(stream);
                CreateFileUpperLimit = (string)formatter.Deserialize(stream);
                CreateFileInitialValue = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each command is created on its first get and then cached, so bindings always receive the
        /// same RelayCommand instance.
        /// </summary>
        private RelayCommand m_Cmd_CreateStdDataFileCommand;
        public ICommand Cmd_DESCreateStdDataFileCommand
        {
            get { return m_Cmd_CreateStdDataFileCommand ?? (m_Cmd_CreateStdDataFileCommand = new RelayCommand(ExecuteCreateStdDataFileCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_CreateBackupDataFileCommand;
        public ICommand Cmd_DESCreateBackupDataFileCommand
        {
            get { return m_Cmd_CreateBackupDataFileCommand ?? (m_Cmd_CreateBackupDataFileCommand = new RelayCommand(ExecuteCreateBackupDataFileCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_CreateLinearRecordFileCommand;
        public ICommand Cmd_DESCreateLinearRecordFileCommand
        {
            get { return m_Cmd_CreateLinearRecordFileCommand ?? (m_Cmd_CreateLinearRecordFileCommand = new RelayCommand(ExecuteCreateLinearRecordFileCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_CreateCyclicRecordFileCommand;
        public ICommand Cmd_DESCreateCyclicRecordFileCommand
        {
            get { return m_Cmd_CreateCyclicRecordFileCommand ?? (m_Cmd_CreateCyclicRecordFileCommand = new RelayCommand(ExecuteCreateCyclicRecordFileCommand, CanExecuteCommand)); }
        }

        private RelayCommand m_Cmd_CreateValueFileCommand;
        public ICommand Cmd_DESCreateValueFileCommand
        {
            get { return m_Cmd_CreateValueFileCommand ?? (m_Cmd_CreateValueFileCommand = new RelayCommand(ExecuteCreateValueFileCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// All five commands use this same test, so they are enabled or disabled together according
        /// to the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        /// Builds and sends CreateStdDataFile, but only while the selected file type is one of the
        /// two data-file types.
        /// </summary>
        private void ExecuteCreateStdDataFileCommand(object arg)
        {
            // BeginInvoke queues the lambda at Normal priority and returns at once. The
            // conversions and the provider call happen later on the dispatcher's thread, and an
            // exception thrown there does not reach the command caller.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData argslot = new DesData();

                byte commMode = 0x00;
                // The selected text such as "00" becomes the one-byte FileID.
                byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.NotMasked);
                byte[] fileAccess = new byte[2] { 0, 0 };
                byte isoOption = 0x00;
                byte[] isoFileID = null;
                byte tmpByte = 0x00;

                // Only exactly true turns the ISO ID on; otherwise ISOOption is 0x00 and the
                // ISOFileID entry is still added, with a null value.
                if (CreateFileStdUseISOFileID == true)
                {
                    isoOption = 0x01;
                    isoFileID = HexStringConverter.StringToByteArray(CreateFileStdISOFileID, MaskType.NotMasked);
                }
                else
                {
                    isoOption = 0x00;
                    isoFileID = null;
                }

                // For any other selected type the lambda ends without adding arguments or calling
                // the provider.
                if (SelectedCreateFileFileType == "Standard Data File" | SelectedCreateFileFileType == "Backup Data File")
                {
                    //CommMode
                    if (SelectedCreateFileCommType == "Plain")
                    {
                        // Plain maps to 0x00, MAC to 0x10 and enciphered to 0x30; a comm type that
                        // matches none of the three keeps the initial 0x00.
                        commMode = 0x00;    //PlainComm
                    }
                    else if (SelectedCreateFileCommType == "Plain + Maced")
                    {
                        commMode = 0x10;    //MACComm
                    }
                    else if (SelectedCreateFileCommType == "Fully Encipherd")
                    {
                        commMode = 0x30;    //EncipheredComm 0x30
                    }

                    //fileAccess first step
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.NotMasked);
                    // The first byte gets Change in its low 4 bits and ReadWrite in its high 4
                    // bits, and the second byte gets Write low and Read high. For example,
                    // converted values Read 0x1, Write 0x2, ReadWrite 0x3 and Change 0x4 give
                    // {0x34, 0x12}. A converted value above 0x0F loses its upper bits when shifted
                    // and cast, or overlaps the other half when ORed unshifted.
                    fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.NotMasked);
                    tmpByte = (byte)(tmpByte << 4);
                    fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                    //fileAccess second step
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.NotMasked);
                    fileAccess[1] = (byte)(fileAccess[1] | tmpByte);
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.NotMasked);
                    tmpByte = (byte)(tmpByte << 4);
                    fileAccess[1] = (byte)(fileAccess[1] | tmpByte);

                    // The data-file size is the only argument that is specific to the file type.
                    var fileSize = HexStringConverter.StringToByteArray(CreateFileFileSize, MaskType.NotMasked);
                    // Each map entry is a two-element list of the value and its Type, keyed by an
                    // argument name that the provider looks up.
                    argslot.ArgumentMap.Add("ISOOption", new List<object> { isoOption, typeof(byte) });
                    argslot.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                    argslot.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                    argslot.ArgumentMap.Add("CommMode", new List<object> { commMode, typeof(byte) });
                    argslot.ArgumentMap.Add("AccessBytes", new List<object> { fileAccess, typeof(byte[]) });
                    argslot.ArgumentMap.Add("FileSize", new List<object> { fileSize, typeof(byte[]) });

                    // The command name string tells the provider which operation to run with this
                    // argument map.
                    m_provider.ExecuteDESFireCommand("CreateStdDataFile", argslot);
                }
            }));
        }

        /// <summary>
        /// Same steps as the Std command, except for the command name sent to the provider.
        /// </summary>
        private void ExecuteCreateBackupDataFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData argslot = new DesData();

                byte commMode = 0x00;
                byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.NotMasked);
                byte[] fileAccess = new byte[2] { 0, 0 };
                byte isoOption = 0x00;
                byte[] isoFileID = null;
                byte tmpByte = 0x00;

                // Reads the same Std ISO flag and ID as the Std command, so the two data-file
                // commands always share these settings.
                if (CreateFileStdUseISOFileID == true)
                {
                    isoOption = 0x01;
                    isoFileID = HexStringConverter.StringToByteArray(CreateFileStdISOFileID, MaskType.NotMasked);
                }
                else
                {
                    isoOption = 0x00;
                    isoFileID = null;
                }

                // Also proceeds when "Standard Data File" is selected, because the check accepts
                // either data-file type.
                if (SelectedCreateFileFileType == "Standard Data File" | SelectedCreateFileFileType == "Backup Data File")
                {
                    //CommMode
                    if (SelectedCreateFileCommType == "Plain")
                    {
                        commMode = 0x00;
                    }
                    else if (SelectedCreateFileCommType == "Plain + Maced")
                    {
                        commMode = 0x10;
                    }
                    else if (SelectedCreateFileCommType == "Fully Encipherd")
                    {
                        commMode = 0x30;
                    }

                    //fileAccess first step
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.NotMasked);
                    fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.NotMasked);
                    tmpByte = (byte)(tmpByte << 4);
                    fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                    //fileAccess second step
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.NotMasked);
                    fileAccess[1] = (byte)(fileAccess[1] | tmpByte);
                    tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.NotMasked);
                    tmpByte = (byte)(tmpByte << 4);
                    fileAccess[1] = (byte)(fileAccess[1] | tmpByte);

                    var fileSize = HexStringConverter.StringToByteArray(CreateFileFileSize, MaskType.NotMasked);
                    argslot.ArgumentMap.Add("ISOOption", new List<object> { isoOption, typeof(byte) });
                    argslot.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                    argslot.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                    argslot.ArgumentMap.Add("CommMode", new List<object> { commMode, typeof(byte) });
                    argslot.ArgumentMap.Add("AccessBytes", new List<object> { fileAccess, typeof(byte[]) });
                    argslot.ArgumentMap.Add("FileSize", new List<object> { fileSize, typeof(byte[]) });

                    // The arguments are identical to those of CreateStdDataFile; only this name
                    // differs.
                    m_provider.ExecuteDESFireCommand("CreateBackupDataFile", argslot);
                }
            }));
        }

        /// <summary>
        /// Builds and sends CreateLinearRecordFile. It does not check the selected file type and
        /// always calls the provider.
        /// </summary>
        private void ExecuteCreateLinearRecordFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData argslot = new DesData();

                byte commMode = 0x00;
                byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.NotMasked);
                byte[] fileAccess = new byte[2] { 0, 0 };

                byte isoOption = 0x00;
                byte[] isoFileID = null;

                byte tmpByte = 0x00;

                // Uses the record-file ISO flag and ID, not the Std ones.
                if (CreateFileRecUseISOFileID == true)
                {
                    isoOption = 0x01;
                    isoFileID = HexStringConverter.StringToByteArray(CreateFileRecISOFileID, MaskType.NotMasked);
                }
                else
                {
                    isoOption = 0x00;
                    isoFileID = null;
                }

                //CommMode
                if (SelectedCreateFileCommType == "Plain")
                {
                    // Same mapping as in the data-file commands; an unmatched text stays 0x00.
                    commMode = 0x00;
                }
                else if (SelectedCreateFileCommType == "Plain + Maced")
                {
                    commMode = 0x10;
                }
                else if (SelectedCreateFileCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }

                //fileAccess first step
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.NotMasked);
                // Same 4-bit layout as the data-file commands: Change low and ReadWrite high in
                // the first byte, Write low and Read high in the second.
                fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.NotMasked);
                tmpByte = (byte)(tmpByte << 4);
                fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                //fileAccess second step
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.NotMasked);
                fileAccess[1] = (byte)(fileAccess[1] | tmpByte);
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.NotMasked);
                tmpByte = (byte)(tmpByte << 4);
                fileAccess[1] = (byte)(fileAccess[1] | tmpByte);

                // Record size and maximum record count replace FileSize in the argument map.
                var recordSize = HexStringConverter.StringToByteArray(CreateFileRecordSize, MaskType.NotMasked);
                var maxRecords = HexStringConverter.StringToByteArray(CreateFileMaxRecords, MaskType.NotMasked);
                argslot.ArgumentMap.Add("ISOOption", new List<object> { isoOption, typeof(byte) });
                argslot.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                argslot.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                argslot.ArgumentMap.Add("CommMode", new List<object> { commMode, typeof(byte) });
                argslot.ArgumentMap.Add("AccessBytes", new List<object> { fileAccess, typeof(byte[]) });
                argslot.ArgumentMap.Add("RecordSize", new List<object> { recordSize, typeof(byte[]) });
                argslot.ArgumentMap.Add("MaxRecords", new List<object> { maxRecords, typeof(byte[]) });

                // Sends the arguments under the linear record command name.
                m_provider.ExecuteDESFireCommand("CreateLinearRecordFile", argslot);
            }));
        }

        /// <summary>
        /// Differs from the Linear command only in the command name sent to the provider.
        /// </summary>
        private void ExecuteCreateCyclicRecordFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData argslot = new DesData();

                byte commMode = 0x00;
                byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.NotMasked);
                byte[] fileAccess = new byte[2] { 0, 0 };

                byte isoOption = 0x00;
                byte[] isoFileID = null;

                byte tmpByte = 0x00;

                // Shares the record ISO fields with the Linear command.
                if (CreateFileRecUseISOFileID == true)
                {
                    isoOption = 0x01;
                    isoFileID = HexStringConverter.StringToByteArray(CreateFileRecISOFileID, MaskType.NotMasked);
                }
                else
                {
                    isoOption = 0x00;
                    isoFileID = null;
                }

                //CommMode
                if (SelectedCreateFileCommType == "Plain")
                {
                    // Unmatched comm texts leave commMode at 0x00, as in the other commands.
                    commMode = 0x00;
                }
                else if (SelectedCreateFileCommType == "Plain + Maced")
                {
                    commMode = 0x10;
                }
                else if (SelectedCreateFileCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }

                //fileAccess first step
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.NotMasked);
                // Access bytes are built in the same 4-bit layout as in the other commands.
                fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.NotMasked);
                tmpByte = (byte)(tmpByte << 4);
                fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                //fileAccess second step
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.NotMasked);
                fileAccess[1] = (byte)(fileAccess[1] | tmpByte);
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.NotMasked);
                tmpByte = (byte)(tmpByte << 4);
                fileAccess[1] = (byte)(fileAccess[1] | tmpByte);

                // Same record arguments as the Linear command.
                var recordSize = HexStringConverter.StringToByteArray(CreateFileRecordSize, MaskType.NotMasked);
                var maxRecords = HexStringConverter.StringToByteArray(CreateFileMaxRecords, MaskType.NotMasked);
                argslot.ArgumentMap.Add("ISOOption", new List<object> { isoOption, typeof(byte) });
                argslot.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                argslot.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                argslot.ArgumentMap.Add("CommMode", new List<object> { commMode, typeof(byte) });
                argslot.ArgumentMap.Add("AccessBytes", new List<object> { fileAccess, typeof(byte[]) });
                argslot.ArgumentMap.Add("RecordSize", new List<object> { recordSize, typeof(byte[]) });
                argslot.ArgumentMap.Add("MaxRecords", new List<object> { maxRecords, typeof(byte[]) });

                // Sends the arguments under the cyclic record command name.
                m_provider.ExecuteDESFireCommand("CreateCyclicRecordFile", argslot);
            }));
        }

        /// <summary>
        /// Builds and sends CreateValueFile. It has no ISO option, does not check the file type,
        /// and adds the limits, initial value and option bits instead of a size.
        /// </summary>
        private void ExecuteCreateValueFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {

                DesData argslot = new DesData();

                byte commMode = 0x00;
                byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.NotMasked);
                byte[] fileAccess = new byte[2] { 0, 0 };
                byte tmpByte = 0x00;

                //CommMode
                if (SelectedCreateFileCommType == "Plain")
                {
                    // Same comm mapping; unmatched text gives 0x00.
                    commMode = 0x00;
                }
                else if (SelectedCreateFileCommType == "Plain + Maced")
                {
                    commMode = 0x10;
                }
                else if (SelectedCreateFileCommType == "Fully Encipherd")
                {
                    commMode = 0x30;
                }

                //fileAccess first step
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.NotMasked);
                // Same access byte layout as the other commands.
                fileAccess[0] = (byte)(fileAccess[0] | tmpByte);
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.NotMasked);
                tmpByte = (byte)(tmpByte << 4);
                fileAccess[0] = (byte)(fileAccess[0] | tmpByte);

                //fileAccess second step
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.NotMasked);
                fileAccess[1] = (byte)(fileAccess[1] | tmpByte);
                tmpByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.NotMasked);
                tmpByte = (byte)(tmpByte << 4);
                fileAccess[1] = (byte)(fileAccess[1] | tmpByte);


                // The three value fields are converted separately and passed on as byte arrays
                // without any check on their order.
                var lowerLimit = HexStringConverter.StringToByteArray(CreateFileLowerLimit, MaskType.NotMasked);
                var upperLimit = HexStringConverter.StringToByteArray(CreateFileUpperLimit, MaskType.NotMasked);
                var initialValue = HexStringConverter.StringToByteArray(CreateFileInitialValue, MaskType.NotMasked);
                byte ltdOption = 0x00;
                // Bit 0x01 comes from LimitedCredit and bit 0x02 from FreeGetValue; both true
                // gives 0x03, and null or false leaves a bit clear.
                if (CreateFileLimitedCredit == true)
                    ltdOption |= 0x01;
                if (CreateFileFreeGetValue == true)
                    ltdOption |= 0x02;

                // This map has no ISOOption or ISOFileID entries, unlike the data and record maps.
                argslot.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                argslot.ArgumentMap.Add("CommMode", new List<object> { commMode, typeof(byte) });
                argslot.ArgumentMap.Add("AccessBytes", new List<object> { fileAccess, typeof(byte[]) });
                argslot.ArgumentMap.Add("LowerLimit", new List<object> { lowerLimit, typeof(byte[]) });
                argslot.ArgumentMap.Add("UpperLimit", new List<object> { upperLimit, typeof(byte[]) });
                argslot.ArgumentMap.Add("InitialValue", new List<object> { initialValue, typeof(byte[]) });
                argslot.ArgumentMap.Add("LtdCreditEnable", new List<object> { ltdOption, typeof(byte) });

                // Sends the value-file arguments under this command name.
                m_provider.ExecuteDESFireCommand("CreateValueFile", argslot);
            }));
        }
    }
}
