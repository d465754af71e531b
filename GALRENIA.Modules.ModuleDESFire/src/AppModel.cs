/*
 * Backs a DESFire file-commands page. Properties that raise Notify on change hold three groups of
 * values: the inputs for creating files, the inputs for changing file settings, and the settings
 * read back from one file. Ten relay commands turn those inputs into argument maps and send them
 * through the resolved IProvider. Every command body is queued on the Dispatcher with BeginInvoke,
 * so the card call and the property or collection updates that follow run later on that
 * dispatcher's thread, not inside the command invocation. The create and change commands pack the
 * four access-right digits two per byte, in the same nibble layout that GetFileSettings unpacks.
 * Serialize and Deserialize persist the inputs in one fixed order that both methods must share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using System.Runtime.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Controls;
using ActionService;
using System.Security.Cryptography;
using GALRENIA.Modules.KeyStore.Core;
namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Gets its page title and container through BaseModel, and inherits from that base the Notify
    /// and Dispatcher members used throughout. All card traffic goes through m_provider.
    /// </summary>
    public class AppModel : BaseModel, IAppModel
    {
        /// <summary>
        /// Carries out every card command and, through CanExecuteDESFireCommand, decides whether
        /// the commands are enabled. It is resolved once in the constructor and never reassigned.
        /// </summary>
        readonly IProvider m_provider;
        /// <summary>
        /// Read in this class only to resolve the provider in the constructor; the same container
        /// is also handed to BaseModel.
        /// </summary>
        readonly IUnityContainer m_container;

        
        /// <summary>
        /// The container must already hold an IProvider registration named "Provider", because
        /// Resolve runs before any default is set. The defaults below are written to the backing
        /// fields rather than through the properties, so no change notifications are raised while
        /// the model is being built.
        /// </summary>
        public AppModel(IUnityContainer container)
            : base("Application Commands", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            // Set to false here and back to true at the end of the defaults block, so after
            // construction the flag is true, matching its field initializer.
            m_AppGetFileSettingsFieldDis = false;
            // The read-back fields start as "--", the same placeholder that
            // ExecuteGetFileSettingsCommand writes for fields that do not apply to the file type
            // it decodes. Both flags start false.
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
                        
            // The create-file inputs start as all-zero hex digit strings: six digits for the size
            // and record fields, four for the ISO file IDs, and eight for the value-file limits
            // and initial value. The create commands pass them to StringToByteArray when a request
            // is built, not when they are typed.
            m_CreateFileFileSize = "000000";
            m_CreateFileStdISOFileID = "0000";
            m_CreateFileRecordSize = "000000";
            m_CreateFileMaxRecords = "000000";
            m_CreateFileRecISOFileID = "0000";
            m_CreateFileLowerLimit = "00000000";
            m_CreateFileUpperLimit = "00000000";
            m_CreateFileInitialValue = "00000000";
            
            m_AppGetFileSettingsFieldDis = true;
            // The file ID list for GetFileSettings starts with the single entry "00", and that
            // entry is preselected. GetFileIDs fills DesAppData, not this list, so this list
            // changes only through its setter or Deserialize.
            m_GetFileSettingsFileIDList = new ObservableCollection<string>() { "00" };
            m_SelectedGetFileSettingsFileID = m_GetFileSettingsFileIDList.First();

            m_CreateFileReadAccess = new ObservableCollection<string>();
            // Each access-right list holds the sixteen single hex digits "0" to "F", produced by
            // {0:X1} over 0x00 to 0x0F, and each selection starts at "0". These digits are later
            // packed as four-bit nibbles, so a list entry above F would not fit the packing.
            for(byte i =0x00; i<0x10; i++)
                m_CreateFileReadAccess.Add(String.Format("{0:X1}", i));
            m_SelectedCreateFileReadAccess = "0";

            m_CreateFileWriteAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_CreateFileWriteAccess.Add(String.Format("{0:X1}", i));
            m_SelectedCreateFileWriteAccess = "0";

            m_CreateFileReadWriteAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_CreateFileReadWriteAccess.Add(String.Format("{0:X1}", i));
            m_SelectedCreateFileReadWriteAccess = "0";

            m_CreateFileChangeAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_CreateFileChangeAccess.Add(String.Format("{0:X1}", i));
            m_SelectedCreateFileChangeAccess = "0";

            m_CreateFileFileID = new ObservableCollection<string>();
            // The loop bound 0x01 lets the loop run once, so the list holds only "00" ({0:X2}
            // gives two digits). Raising the bound would add "01", "02" and so on, each as a
            // two-digit hex string that StringToByte reads as the file number.
            for (byte i = 0x00; i < 0x01; i++)
                m_CreateFileFileID.Add(String.Format("{0:X2}", i));
            m_SelectedCreateFileFileID = m_CreateFileFileID.First();

            // ExecuteCreateStdDataFileCommand and ExecuteCreateBackupDataFileCommand compare the
            // selection against these exact strings. Renaming "Standard Data File" or "Backup Data
            // File" without changing those comparisons would make both commands send nothing.
            // GetFileSettings displays the same five names for type codes 0 to 4.
            m_CreateFileFileType = new ObservableCollection<string>();
            m_CreateFileFileType.Add("Standard Data File");
            m_CreateFileFileType.Add("Backup Data File");
            m_CreateFileFileType.Add("Value File");
            m_CreateFileFileType.Add("Linear Record File");
            m_CreateFileFileType.Add("Cyclic Record File");
            m_SelectedCreateFileFileType = m_CreateFileFileType.First();

            // Every create and change command maps "Plain", "Plain + Maced" and "Fully Encipherd"
            // to the comm byte by exact string match, giving 0x00, 0x10 and 0x30. Any other string
            // leaves the comm byte at its initial 0x00.
            m_CreateFileCommType = new ObservableCollection<string>();
            m_CreateFileCommType.Add("Plain");
            m_CreateFileCommType.Add("Plain + Maced");
            m_CreateFileCommType.Add("Fully Encipherd");
            m_SelectedCreateFileCommType = m_CreateFileCommType.First();

            // The change-file-settings lists copy the create lists in content but are separate
            // instances. A selection made on one panel therefore never alters the other, and both
            // sets of selections are serialized separately.
            m_ChangeFileSettingsReadAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_ChangeFileSettingsReadAccess.Add(String.Format("{0:X1}", i));
            m_SelectedChangeFileSettingsReadAccess = "0";

            m_ChangeFileSettingsWriteAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_ChangeFileSettingsWriteAccess.Add(String.Format("{0:X1}", i));
            m_SelectedChangeFileSettingsWriteAccess = "0";

            m_ChangeFileSettingsReadWriteAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_ChangeFileSettingsReadWriteAccess.Add(String.Format("{0:X1}", i));
            m_SelectedChangeFileSettingsReadWriteAccess = "0";

            m_ChangeFileSettingsChangeAccess = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x10; i++)
                m_ChangeFileSettingsChangeAccess.Add(String.Format("{0:X1}", i));
            m_SelectedChangeFileSettingsChangeAccess = "0";

            // As with the create list, the loop runs once and leaves "00" as the only file number
            // offered for changing settings.
            m_ChangeFileSettingsFileID = new ObservableCollection<string>();
            for (byte i = 0x00; i < 0x01; i++)
                m_ChangeFileSettingsFileID.Add(String.Format("{0:X2}", i));
            m_SelectedChangeFileSettingsFileID = m_ChangeFileSettingsFileID.First();

            m_ChangeFileSettingsCommType = new ObservableCollection<string>();
            m_ChangeFileSettingsCommType.Add("Plain");
            m_ChangeFileSettingsCommType.Add("Plain + Maced");
            m_ChangeFileSettingsCommType.Add("Fully Encipherd");
            m_SelectedChangeFileSettingsCommType = m_ChangeFileSettingsCommType.First();

            // Each grid starts with eleven blank rows, because the loop runs from 0x00 to 0x0A
            // inclusive. After a refresh, GetFileIDs pads DesAppData to ten rows, so the row count
            // can differ from the initial one.
            m_DesAppData = new ObservableCollection<DESFireAppData>();
            for (byte i = 0x00; i <= 0x0A; i++)
                m_DesAppData.Add(new DESFireAppData(""));
            // The starting selection is a one-element list holding the first blank row.
            // ExecuteDeleteFileCommand needs exactly one selected row with a non-empty FileID, so
            // this starting selection causes no delete.
            m_SelectedDesAppData = new List<DESFireAppData>() { m_DesAppData.First() };

            m_DesAppData1 = new ObservableCollection<DESFireAppData>();
            for (byte i = 0x00; i <= 0x0A; i++)
                m_DesAppData1.Add(new DESFireAppData(""));
            m_SelectedDesAppData1 = new List<DESFireAppData>() { m_DesAppData1.First() };
        }
        
        #region Properties
        KeyValuePair<string, byte> m_SelectedKeyNumber;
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
        /// The read-back setters below drop this flag to false and raise it to true again around
        /// each value they store. Declared as bool?, so it can also be set to null through its
        /// property.
        /// </summary>
        bool? m_AppGetFileSettingsFieldDis = true;
        /// <summary>
        /// Empty override of the base Execute; all card work in this class runs through the command
        /// properties instead.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Each read-back string setter below writes this property twice, false then true, so every
        /// such write produces two notifications of this flag around the field's own. A successful
        /// GetFileSettings writes thirteen such fields whatever the file type, so this flag is
        /// notified twenty-six times per read.
        /// </summary>
        public bool? AppGetFileSettingsFieldDis
        {
            get { return m_AppGetFileSettingsFieldDis; }
            set
            {
                m_AppGetFileSettingsFieldDis = value;
                Notify("AppGetFileSettingsFieldDis");
            }
        }

        string m_GetFileSettingsFileType;
        /// <summary>
        /// The value arrives already formatted from ExecuteGetFileSettingsCommand. The setter
        /// stores any string without validation, including null and "Error".
        /// </summary>
        public string GetFileSettingsFileType
        {
            get { return m_GetFileSettingsFileType; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsFileType = value;
                Notify("GetFileSettingsFileType");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsCommType;
        public string GetFileSettingsCommType
        {
            get { return m_GetFileSettingsCommType; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsCommType = value;
                Notify("GetFileSettingsCommType");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsReadAccess;
        public string GetFileSettingsReadAccess
        {
            get { return m_GetFileSettingsReadAccess; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsReadAccess = value;
                Notify("GetFileSettingsReadAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsWriteAccess;
        public string GetFileSettingsWriteAccess
        {
            get { return m_GetFileSettingsWriteAccess; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsWriteAccess = value;
                Notify("GetFileSettingsWriteAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsReadWriteAccess;
        public string GetFileSettingsReadWriteAccess
        {
            get { return m_GetFileSettingsReadWriteAccess; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsReadWriteAccess = value;
                Notify("GetFileSettingsReadWriteAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsChangeAccess;
        public string GetFileSettingsChangeAccess
        {
            get { return m_GetFileSettingsChangeAccess; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsChangeAccess = value;
                Notify("GetFileSettingsChangeAccess");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsFileSize;
        public string GetFileSettingsFileSize
        {
            get { return m_GetFileSettingsFileSize; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsFileSize = value;
                Notify("GetFileSettingsFileSize");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsRecordSize;
        public string GetFileSettingsRecordSize
        {
            get { return m_GetFileSettingsRecordSize; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsRecordSize = value;
                Notify("GetFileSettingsRecordSize");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsMaxRecords;
        public string GetFileSettingsMaxRecords
        {
            get { return m_GetFileSettingsMaxRecords; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsMaxRecords = value;
                Notify("GetFileSettingsMaxRecords");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsCurrentRecords;
        public string GetFileSettingsCurrentRecords
        {
            get { return m_GetFileSettingsCurrentRecords; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsCurrentRecords = value;
                Notify("GetFileSettingsCurrentRecords");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsLowerLimit;
        public string GetFileSettingsLowerLimit
        {
            get { return m_GetFileSettingsLowerLimit; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsLowerLimit = value;
                Notify("GetFileSettingsLowerLimit");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsUpperLimit;
        public string GetFileSettingsUpperLimit
        {
            get { return m_GetFileSettingsUpperLimit; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsUpperLimit = value;
                Notify("GetFileSettingsUpperLimit");
                AppGetFileSettingsFieldDis = true;
            }
        }

        string m_GetFileSettingsLimitedCreditValue;
        public string GetFileSettingsLimitedCreditValue
        {
            get { return m_GetFileSettingsLimitedCreditValue; }
            set { 
                AppGetFileSettingsFieldDis = false;
                m_GetFileSettingsLimitedCreditValue = value;
                Notify("GetFileSettingsLimitedCreditValue");
                AppGetFileSettingsFieldDis = true;
            }
        }

        /// <summary>
        /// Decoded from bit 0 of the value-file flag byte and forced to false for every other
        /// layout. Unlike the string read-back setters, this setter and the one below leave
        /// AppGetFileSettingsFieldDis untouched.
        /// </summary>
        bool? m_GetFileLtdCredit = false;
        public bool? GetFileLtdCredit
        {
            get { return m_GetFileLtdCredit; }
            set
            {
                m_GetFileLtdCredit = value;
                Notify("GetFileLtdCredit");
            }
        }

        /// <summary>
        /// Decoded from bit 1 of the same flag byte that drives GetFileLtdCredit.
        /// </summary>
        bool? m_GetFileFreeGetVal = false;
        public bool? GetFileFreeGetVal
        {
            get { return m_GetFileFreeGetVal; }
            set
            {
                m_GetFileFreeGetVal = value;
                Notify("GetFileFreeGetVal");
            }
        }


        /// <summary>
        /// Parsed with StringToByteArray only when a standard or backup data file is created. The
        /// resulting bytes are sent as they come, with no length check in this class.
        /// </summary>
        string m_CreateFileFileSize;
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
        /// Used by both the standard and the backup data file commands, but only while
        /// CreateFileStdUseISOFileID is true. Otherwise the text is ignored and a null ISO ID is
        /// sent.
        /// </summary>
        string m_CreateFileStdISOFileID;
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
        /// Only the value true turns the ISO option on. False and null both send option byte 0x00
        /// with a null ISO file ID.
        /// </summary>
        bool? m_CreateFileStdUseISOFileID = false;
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
        /// Record size and maximum record count are shared by the linear and cyclic record
        /// commands, each parsed from hex text whose default is six zero digits.
        /// </summary>
        string m_CreateFileRecordSize;
        public string CreateFileRecordSize
        {
            get { return m_CreateFileRecordSize; }
            set
            {
                m_CreateFileRecordSize = value;
                Notify("CreateFileRecordSize");
            }
        }

        string m_CreateFileMaxRecords;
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
        /// The ISO ID for record files, kept apart from the data-file ISO ID. It is read only by
        /// the linear and cyclic commands, and only when CreateFileRecUseISOFileID is true.
        /// </summary>
        string m_CreateFileRecISOFileID;
        public string CreateFileRecISOFileID
        {
            get { return m_CreateFileRecISOFileID; }
            set
            {
                m_CreateFileRecISOFileID = value;
                Notify("CreateFileRecISOFileID");
            }
        }

        bool? m_CreateFileRecUseISOFileID = false;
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
        /// Lower limit, upper limit and initial value are read only by
        /// ExecuteCreateValueFileCommand. Their eight-digit defaults match the four-byte fields
        /// that GetFileSettings decodes from a value file's settings.
        /// </summary>
        string m_CreateFileLowerLimit;
        public string CreateFileLowerLimit
        {
            get { return m_CreateFileLowerLimit; }
            set
            {
                m_CreateFileLowerLimit = value;
                Notify("CreateFileLowerLimit");
            }
        }

        string m_CreateFileUpperLimit;
        public string CreateFileUpperLimit
        {
            get { return m_CreateFileUpperLimit; }
            set
            {
                m_CreateFileUpperLimit = value;
                Notify("CreateFileUpperLimit");
            }
        }

        string m_CreateFileInitialValue;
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
        /// Becomes bit 0 of the LtdCreditEnable byte when a value file is created. Only true sets
        /// the bit; null counts as off.
        /// </summary>
        bool? m_CreateFileLimitedCredit = false;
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
        /// Becomes bit 1 of the LtdCreditEnable byte, alongside CreateFileLimitedCredit in bit 0.
        /// </summary>
        bool? m_CreateFileFreeGetValue = false;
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
        /// Replacing this list through the setter leaves SelectedCreateFileReadAccess as it was. A
        /// selection that is absent from the new list is still what the create commands send.
        /// </summary>
        ObservableCollection<string> m_CreateFileReadAccess;
        public ObservableCollection<string> CreateFileReadAccess
        {
            get { return m_CreateFileReadAccess; }
            set {
                m_CreateFileReadAccess = value;
                Notify("CreateFileReadAccess");
            }
        }

        /// <summary>
        /// This single hex digit becomes the high nibble of AccessBytes[1] in every create command.
        /// </summary>
        string m_SelectedCreateFileReadAccess;
        public string SelectedCreateFileReadAccess
        {
            get { return m_SelectedCreateFileReadAccess; }
            set { 
                m_SelectedCreateFileReadAccess = value;
                Notify("SelectedCreateFileReadAccess");
            }
        }

        ObservableCollection<string> m_CreateFileWriteAccess;
        public ObservableCollection<string> CreateFileWriteAccess
        {
            get { return m_CreateFileWriteAccess; }
            set {
                m_CreateFileWriteAccess = value;
                Notify("CreateFileWriteAccess");
            }
        }

        /// <summary>
        /// This digit becomes the low nibble of AccessBytes[1].
        /// </summary>
        string m_SelectedCreateFileWriteAccess;
        public string SelectedCreateFileWriteAccess
        {
            get { return m_SelectedCreateFileWriteAccess; }
            set { 
                m_SelectedCreateFileWriteAccess = value;
                Notify("SelectedCreateFileWriteAccess");
            }
        }

        ObservableCollection<string> m_CreateFileReadWriteAccess;
        public ObservableCollection<string> CreateFileReadWriteAccess
        {
            get { return m_CreateFileReadWriteAccess; }
            set {
                m_CreateFileReadWriteAccess = value;
                Notify("CreateFileReadWriteAccess");
            }
        }

        /// <summary>
        /// This digit becomes the high nibble of AccessBytes[0].
        /// </summary>
        string m_SelectedCreateFileReadWriteAccess;
        public string SelectedCreateFileReadWriteAccess
        {
            get { return m_SelectedCreateFileReadWriteAccess; }
            set { 
                m_SelectedCreateFileReadWriteAccess = value;
                Notify("SelectedCreateFileReadWriteAccess");
            }
        }

        ObservableCollection<string> m_CreateFileChangeAccess;
        public ObservableCollection<string> CreateFileChangeAccess
        {
            get { return m_CreateFileChangeAccess; }
            set {
                m_CreateFileChangeAccess = value;
                Notify("CreateFileChangeAccess");
            }
        }

        /// <summary>
        /// This digit becomes the low nibble of AccessBytes[0].
        /// </summary>
        string m_SelectedCreateFileChangeAccess;
        public string SelectedCreateFileChangeAccess
        {
            get { return m_SelectedCreateFileChangeAccess; }
            set { 
                m_SelectedCreateFileChangeAccess = value;
                Notify("SelectedCreateFileChangeAccess");
            }
        }

        ObservableCollection<string> m_CreateFileFileID;
        public ObservableCollection<string> CreateFileFileID
        {
            get { return m_CreateFileFileID; }
            set {
                m_CreateFileFileID = value;
                Notify("CreateFileFileID");
            }
        }

        /// <summary>
        /// Shared by all five create commands as the one-byte file number, converted with
        /// StringToByte when each request is built.
        /// </summary>
        string m_SelectedCreateFileFileID;
        public string SelectedCreateFileFileID
        {
            get { return m_SelectedCreateFileFileID; }
            set { 
                m_SelectedCreateFileFileID = value;
                Notify("SelectedCreateFileFileID"); 
            }
        }

        ObservableCollection<string> m_CreateFileFileType;
        public ObservableCollection<string> CreateFileFileType
        {
            get { return m_CreateFileFileType; }
            set {
                m_CreateFileFileType = value;
                Notify("CreateFileFileType");
            }
        }

        /// <summary>
        /// Checked only by the standard and backup data file commands. The record and value
        /// commands run whatever this holds, and it is not serialized.
        /// </summary>
        string m_SelectedCreateFileFileType;
        public string SelectedCreateFileFileType
        {
            get { return m_SelectedCreateFileFileType; }
            set { 
                m_SelectedCreateFileFileType = value;
                Notify("SelectedCreateFileFileType");
            }
        }

        ObservableCollection<string> m_CreateFileCommType;
        public ObservableCollection<string> CreateFileCommType
        {
            get { return m_CreateFileCommType; }
            set {
                m_CreateFileCommType = value;
                Notify("CreateFileCommType"); 
            }
        }

        /// <summary>
        /// Read by all five create commands through the shared comm string mapping. A null
        /// selection at save time is written as the last list entry, "Fully Encipherd".
        /// </summary>
        string m_SelectedCreateFileCommType;
        public string SelectedCreateFileCommType
        {
            get { return m_SelectedCreateFileCommType; }
            set { 
                m_SelectedCreateFileCommType = value;
                Notify("SelectedCreateFileCommType");
            }
        }

        ObservableCollection<string> m_ChangeFileSettingsReadAccess;
        public ObservableCollection<string> ChangeFileSettingsReadAccess
        {
            get { return m_ChangeFileSettingsReadAccess; }
            set {
                m_ChangeFileSettingsReadAccess = value;
                Notify("ChangeFileSettingsReadAccess");
            }
        }

        string m_SelectedChangeFileSettingsReadAccess;
        public string SelectedChangeFileSettingsReadAccess
        {
            get { return m_SelectedChangeFileSettingsReadAccess; }
            set { 
                m_SelectedChangeFileSettingsReadAccess = value;
                Notify("SelectedChangeFileSettingsReadAccess");
            }
        }

        ObservableCollection<string> m_ChangeFileSettingsWriteAccess;
        public ObservableCollection<string> ChangeFileSettingsWriteAccess
        {
            get { return m_ChangeFileSettingsWriteAccess; }
            set {
                m_ChangeFileSettingsWriteAccess = value;
                Notify("ChangeFileSettingsWriteAccess");
            }
        }

        string m_SelectedChangeFileSettingsWriteAccess;
        public string SelectedChangeFileSettingsWriteAccess
        {
            get { return m_SelectedChangeFileSettingsWriteAccess; }
            set { 
                m_SelectedChangeFileSettingsWriteAccess = value;
                Notify("SelectedChangeFileSettingsWriteAccess");
            }
        }

        ObservableCollection<string> m_ChangeFileSettingsReadWriteAccess;
        public ObservableCollection<string> ChangeFileSettingsReadWriteAccess
        {
            get { return m_ChangeFileSettingsReadWriteAccess; }
            set {
                m_ChangeFileSettingsReadWriteAccess = value;
                Notify("ChangeFileSettingsReadWriteAccess"); 
            }
        }

        string m_SelectedChangeFileSettingsReadWriteAccess;
        public string SelectedChangeFileSettingsReadWriteAccess
        {
            get { return m_SelectedChangeFileSettingsReadWriteAccess; }
            set { 
                m_SelectedChangeFileSettingsReadWriteAccess = value;
                Notify("SelectedChangeFileSettingsReadWriteAccess");
            }
        }

        ObservableCollection<string> m_ChangeFileSettingsChangeAccess;
        public ObservableCollection<string> ChangeFileSettingsChangeAccess
        {
            get { return m_ChangeFileSettingsChangeAccess; }
            set {
                m_ChangeFileSettingsChangeAccess = value;
                Notify("ChangeFileSettingsChangeAccess");
            }
        }

        string m_SelectedChangeFileSettingsChangeAccess;
        public string SelectedChangeFileSettingsChangeAccess
        {
            get { return m_SelectedChangeFileSettingsChangeAccess; }
            set { 
                m_SelectedChangeFileSettingsChangeAccess = value;
                Notify("SelectedChangeFileSettingsChangeAccess");
            }
        }

        ObservableCollection<string> m_ChangeFileSettingsFileID;
        public ObservableCollection<string> ChangeFileSettingsFileID
        {
            get { return m_ChangeFileSettingsFileID; }
            set {
                m_ChangeFileSettingsFileID = value;
                Notify("ChangeFileSettingsFileID");
            }
        }

        string m_SelectedChangeFileSettingsFileID;
        public string SelectedChangeFileSettingsFileID
        {
            get { return m_SelectedChangeFileSettingsFileID; }
            set { 
                m_SelectedChangeFileSettingsFileID = value;
                Notify("SelectedChangeFileSettingsFileID");
            }
        }

        ObservableCollection<string> m_ChangeFileSettingsCommType;
        public ObservableCollection<string> ChangeFileSettingsCommType
        {
            get { return m_ChangeFileSettingsCommType; }
            set {
                m_ChangeFileSettingsCommType = value;
                Notify("ChangeFileSettingsCommType");
            }
        }

        string m_SelectedChangeFileSettingsCommType;
        public string SelectedChangeFileSettingsCommType
        {
            get { return m_SelectedChangeFileSettingsCommType; }
            set { 
                m_SelectedChangeFileSettingsCommType = value;
                Notify("SelectedChangeFileSettingsCommType");
            }
        }

        /// <summary>
        /// True sends option byte 0x30 with ChangeFileSettings; false and null both send 0x00.
        /// </summary>
        bool? m_ChangeFileSettingsUseEncryption = false;
        public bool? ChangeFileSettingsUseEncryption
        {
            get { return m_ChangeFileSettingsUseEncryption; }
            set
            {
                m_ChangeFileSettingsUseEncryption = value;
                Notify("ChangeFileSettingsUseEncryption");
            }
        }

        ObservableCollection<String> m_GetFileSettingsFileIDList;
        public ObservableCollection<String> GetFileSettingsFileIDList
        {
            get { return m_GetFileSettingsFileIDList; }
            set {
                m_GetFileSettingsFileIDList = value;
                Notify("GetFileSettingsFileIDList");
            }
        }

        /// <summary>
        /// Converted by StringToByte each time GetFileSettings runs. A null selection is replaced
        /// by the list's last entry only when serializing, not when a command runs.
        /// </summary>
        string m_SelectedGetFileSettingsFileID;
        public string SelectedGetFileSettingsFileID
        {
            get { return m_SelectedGetFileSettingsFileID; }
            set { 
                m_SelectedGetFileSettingsFileID = value;
                Notify("SelectedGetFileSettingsFileID");
            }
        }

        /// <summary>
        /// Cleared and refilled by GetFileIDs, and loses one row when DeleteFile succeeds. Both
        /// changes happen inside dispatcher callbacks, so they run on that dispatcher's thread.
        /// </summary>
        ObservableCollection<DESFireAppData> m_DesAppData;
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
        /// A plain List rather than an observable collection, so changing its items raises nothing.
        /// Only assigning a new list through this setter notifies.
        /// </summary>
        List<DESFireAppData> m_SelectedDesAppData;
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

        /// <summary>
        /// Filled by GetISOFileIDs with two-byte ISO IDs. No command in this class removes single
        /// rows from it.
        /// </summary>
        ObservableCollection<DESFireAppData> m_DesAppData1;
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

        List<DESFireAppData> m_SelectedDesAppData1;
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
        #endregion

        #region Serialization / Deserialization
        /// <summary>
        /// Writes twenty-nine objects in a fixed order that Deserialize reads back one for one.
        /// Adding, removing or reordering a write here without the matching change in Deserialize
        /// shifts every later read onto the wrong value, which usually fails its cast. The
        /// access-right and comm-type choice lists are not written, only their selections; the two
        /// file ID lists are written whole.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, GetFileSettingsFileIDList);
                // A null selection is written as the list's last entry, so it always comes back as
                // a concrete value. With the constructor's list this is "00". Last() throws
                // InvalidOperationException on an empty list, and the catch passes that exception
                // on.
                if(SelectedGetFileSettingsFileID == null)
                    formatter.Serialize(stream, GetFileSettingsFileIDList.Last());
                else
                    formatter.Serialize(stream, SelectedGetFileSettingsFileID);

                formatter.Serialize(stream, CreateFileFileID);
                if (SelectedCreateFileFileID == null)
                    formatter.Serialize(stream, CreateFileFileID.Last());
                else
                    formatter.Serialize(stream, SelectedCreateFileFileID);

                // With the constructor's list, a null comm selection is saved as "Fully
                // Encipherd". A null access selection below is saved as "F", the last of the
                // sixteen digits.
                if (SelectedCreateFileCommType == null)
                    formatter.Serialize(stream, CreateFileCommType.Last());
                else
                    formatter.Serialize(stream, SelectedCreateFileCommType);

                if (SelectedCreateFileReadAccess == null)
                    formatter.Serialize(stream, CreateFileReadAccess.Last());
                else
                    formatter.Serialize(stream, SelectedCreateFileReadAccess);

                if (SelectedCreateFileWriteAccess == null)
                    formatter.Serialize(stream, CreateFileWriteAccess.Last());
                else
                    formatter.Serialize(stream, SelectedCreateFileWriteAccess);

                if (SelectedCreateFileReadWriteAccess == null)
                    formatter.Serialize(stream, CreateFileReadWriteAccess.Last());
                else
                    formatter.Serialize(stream, SelectedCreateFileReadWriteAccess);

                if (SelectedCreateFileChangeAccess == null)
                    formatter.Serialize(stream, CreateFileChangeAccess.Last());
                else
                    formatter.Serialize(stream, SelectedCreateFileChangeAccess);

                // The four nullable flags are boxed as they stand. A null flag is stored as null,
                // and Deserialize's (bool?) cast restores it as null.
                formatter.Serialize(stream, CreateFileStdUseISOFileID);
                formatter.Serialize(stream, CreateFileRecUseISOFileID);
                formatter.Serialize(stream, CreateFileLimitedCredit);
                formatter.Serialize(stream, CreateFileFreeGetValue);

                // The change-settings group follows the create group. The encryption flag sits
                // between the comm type and the access rights, and Deserialize keeps that same
                // position.
                formatter.Serialize(stream, ChangeFileSettingsFileID);
                if (SelectedChangeFileSettingsFileID == null)
                    formatter.Serialize(stream, ChangeFileSettingsFileID.Last());
                else
                    formatter.Serialize(stream, SelectedChangeFileSettingsFileID);

                if (SelectedChangeFileSettingsCommType == null)
                    formatter.Serialize(stream, ChangeFileSettingsCommType.Last());
                else
                    formatter.Serialize(stream, SelectedChangeFileSettingsCommType);

                formatter.Serialize(stream, ChangeFileSettingsUseEncryption);

                if (SelectedChangeFileSettingsReadAccess == null)
                    formatter.Serialize(stream, ChangeFileSettingsReadAccess.Last());
                else
                    formatter.Serialize(stream, SelectedChangeFileSettingsReadAccess);

                if (SelectedChangeFileSettingsWriteAccess == null)
                    formatter.Serialize(stream, ChangeFileSettingsWriteAccess.Last());
                else
                    formatter.Serialize(stream, SelectedChangeFileSettingsWriteAccess);

                if (SelectedChangeFileSettingsReadWriteAccess == null)
                    formatter.Serialize(stream, ChangeFileSettingsReadWriteAccess.Last());
                else
                    formatter.Serialize(stream, SelectedChangeFileSettingsReadWriteAccess);

                if (SelectedChangeFileSettingsChangeAccess == null)
                    formatter.Serialize(stream, ChangeFileSettingsChangeAccess.Last());
                else
                    formatter.Serialize(stream, SelectedChangeFileSettingsChangeAccess);

                // The eight hex input strings come last and are written as they stand, without the
                // null substitution used for the selections.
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
                // Rethrows the original exception with its stack trace, so a failed write reaches
                // the caller as it would without the try block. By then the stream may already
                // hold the objects written before the failure.
                throw;
            }
        }

        /// <summary>
        /// Assigns through the public properties, so each restored value raises its Notify, in the
        /// same order Serialize used. Restored selections are not checked against the restored
        /// lists. The selected file type, the key number, the read-back fields and both file grids
        /// are not in the stream, and Deserialize leaves them as they are.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each cast must match the type written at the same position. A mismatch throws
                // InvalidCastException, which is rethrown below, and the properties restored
                // before it stay changed.
                GetFileSettingsFileIDList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedGetFileSettingsFileID = (string)formatter.Deserialize(stream);
                    
                CreateFileFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCreateFileFileID = (string)formatter.Deserialize(stream);
                SelectedCreateFileCommType = (string)formatter.Deserialize(stream);
                SelectedCreateFileReadAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileWriteAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileReadWriteAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileChangeAccess = (string)formatter.Deserialize(stream);
                // A bool written as a boxed bool, or as null, casts back to bool? here without
                // loss.
                CreateFileStdUseISOFileID = (bool?)formatter.Deserialize(stream);
                CreateFileRecUseISOFileID = (bool?)formatter.Deserialize(stream);
                CreateFileLimitedCredit = (bool?)formatter.Deserialize(stream);
                CreateFileFreeGetValue = (bool?)formatter.Deserialize(stream);

                ChangeFileSettingsFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedChangeFileSettingsFileID = (string)formatter.Deserialize(stream); 
                SelectedChangeFileSettingsCommType = (string)formatter.Deserialize(stream);
                ChangeFileSettingsUseEncryption = (bool?)formatter.Deserialize(stream);
                SelectedChangeFileSettingsReadAccess = (string)formatter.Deserialize(stream);
                SelectedChangeFileSettingsWriteAccess = (string)formatter.Deserialize(stream);
                SelectedChangeFileSettingsReadWriteAccess = (string)formatter.Deserialize(stream);
                SelectedChangeFileSettingsChangeAccess = (string)formatter.Deserialize(stream);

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
                // Same rethrow as in Serialize; a partly read stream leaves the model partly
                // restored.
                throw;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on the first read of its property and cached in its field, so
        /// every binding gets the same instance. All ten commands share CanExecuteCommand.
        /// </summary>
        RelayCommand m_Cmd_GetFileSettingsCommand = null;
        public ICommand Cmd_DESGetFileSettingsCommand
        {
            get
            {
                return m_Cmd_GetFileSettingsCommand ?? (m_Cmd_GetFileSettingsCommand = new RelayCommand(new Action<object>(ExecuteGetFileSettingsCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }
        RelayCommand m_Cmd_CreateStdDataFileCommand = null;
        public ICommand Cmd_DESCreateStdDataFileCommand
        {
            get
            {
                return m_Cmd_CreateStdDataFileCommand ?? (m_Cmd_CreateStdDataFileCommand = new RelayCommand(new Action<object>(ExecuteCreateStdDataFileCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }
        RelayCommand m_Cmd_CreateBackupDataFileCommand = null;
        public ICommand Cmd_DESCreateBackupDataFileCommand
        {
            get
            {
                return m_Cmd_CreateBackupDataFileCommand ?? (m_Cmd_CreateBackupDataFileCommand = new RelayCommand(new Action<object>(ExecuteCreateBackupDataFileCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }
        RelayCommand m_Cmd_CreateLinearRecordFileCommand = null;
        public ICommand Cmd_DESCreateLinearRecordFileCommand
        {
            get
            {
                return m_Cmd_CreateLinearRecordFileCommand ?? (m_Cmd_CreateLinearRecordFileCommand = new RelayCommand(new Action<object>(ExecuteCreateLinearRecordFileCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }
        RelayCommand m_Cmd_CreateCyclicRecordFileCommand = null;
        public ICommand Cmd_DESCreateCyclicRecordFileCommand
        {
            get
            {
                return m_Cmd_CreateCyclicRecordFileCommand ?? (m_Cmd_CreateCyclicRecordFileCommand = new RelayCommand(new Action<object>(ExecuteCreateCyclicRecordFileCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }
        RelayCommand m_Cmd_CreateValueFileCommand = null;
        public ICommand Cmd_DESCreateValueFileCommand
        {
            get
            {
                return m_Cmd_CreateValueFileCommand ?? (m_Cmd_CreateValueFileCommand = new RelayCommand(new Action<object>(ExecuteCreateValueFileCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }

        RelayCommand m_Cmd_ChangeFileSettingsCommand = null;
        public ICommand Cmd_DESChangeFileSettingsCommand
        {
            get
            {
                return m_Cmd_ChangeFileSettingsCommand ?? (m_Cmd_ChangeFileSettingsCommand = new RelayCommand(new Action<object>(ExecuteChangeFileSettingsCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }

        RelayCommand m_Cmd_GetFileIDsCommand = null;
        public ICommand Cmd_DESGetFileIDsCommand
        {
            get
            {
                return m_Cmd_GetFileIDsCommand ?? (m_Cmd_GetFileIDsCommand = new RelayCommand(new Action<object>(ExecuteGetFileIDsCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }

        RelayCommand m_Cmd_GetISOFileIDsCommand = null;
        public ICommand Cmd_DESGetISOFileIDsCommand
        {
            get
            {
                return m_Cmd_GetISOFileIDsCommand ?? (m_Cmd_GetISOFileIDsCommand = new RelayCommand(new Action<object>(ExecuteGetISOFileIDsCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }

        RelayCommand m_Cmd_DeleteFileCommand = null;
        public ICommand Cmd_DESDeleteFileCommand
        {
            get
            {
                return m_Cmd_DeleteFileCommand ?? (m_Cmd_DeleteFileCommand = new RelayCommand(new Action<object>(ExecuteDeleteFileCommand), new Predicate<object>(CanExecuteCommand)));
            }
        }


        /// <summary>
        /// Ignores its argument and asks the provider, so all ten commands become enabled or
        /// disabled together.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }


        /// <summary>
        /// Reads one file's settings from the card and spreads them over the read-back properties.
        /// BeginInvoke queues the work at Normal priority and returns at once, so the card call and
        /// every property write happen later on the dispatcher's thread. When the response status
        /// is non-zero, nothing is written and the previous read-back stays in place.
        /// </summary>
        void ExecuteGetFileSettingsCommand(object arg) 
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();

                          byte b_data = 0x00;
                          string hexString = null;

                          // Scratch buffers reused for every field: three bytes for the data and
                          // record fields, four for the value-file fields. Each buffer is
                          // converted to a string right after it is filled, so no old bytes carry
                          // into a later field.
                          byte[] fileSettings = new byte[3];
                          byte[] fileSettingsSize = new byte[4];

                          // The selected hex text becomes the one-byte file number. Every request
                          // in this class stores each argument as a two-item list: the value, then
                          // its type.
                          byte fileID = HexStringConverter.StringToByte(SelectedGetFileSettingsFileID, MaskType.General);
                          request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                          DesData response = m_provider.ExecuteDESFireCommand("GetFileSettings", request);
                          if (response.Status == 0)
                          {
                              // Decoding works on a clone of the returned array. Bytes 0 to 3 are
                              // read before any length check, so a successful response must carry
                              // at least four bytes or the indexing throws inside the callback.
                              byte[] FileSettings = (byte[])((byte[])response.ArgumentMap["FileSettings"][0]).Clone();
                              // Stored as a byte and used with the file type to choose a layout
                              // below: 7 bytes for data files, 13 for record files and 17 for
                              // value files.
                              byte fileSettingsLength = (byte)FileSettings.Length;

                              // Type codes 0 to 4 map to the same five names used by the create
                              // list. Any other code shows "Error", and since no layout below
                              // matches it, all size-dependent fields are reset.
                              if (FileSettings[0] == 0x00)
                                  GetFileSettingsFileType = "Standard Data File";
                              else if (FileSettings[0] == 0x01)
                                  GetFileSettingsFileType = "Backup Data File";
                              else if (FileSettings[0] == 0x02)
                                  GetFileSettingsFileType = "Value File";
                              else if (FileSettings[0] == 0x03)
                                  GetFileSettingsFileType = "Linear Record File";
                              else if (FileSettings[0] == 0x04)
                                  GetFileSettingsFileType = "Cyclic Record File";
                              else
                                  GetFileSettingsFileType = "Error";

                              // Codes 0x00, 0x01 and 0x03 map to the three comm strings; any other
                              // value shows "Error".
                              if (FileSettings[1] == 0x00)
                                  GetFileSettingsCommType = "Plain";
                              else if (FileSettings[1] == 0x01)
                                  GetFileSettingsCommType = "Plain + Maced";
                              else if (FileSettings[1] == 0x03)
                                  GetFileSettingsCommType = "Fully Encipherd";
                              else
                                  GetFileSettingsCommType = "Error";

                              // Byte 2 holds the read-write right in its high nibble and the
                              // change right in its low nibble. Shifting left by four moves the
                              // low nibble to the front; because b_data is a byte, the old high
                              // nibble is dropped. Remove(1) then keeps only the first character
                              // of ByteToString2's text. For 0x3E the shifted byte is 0xE0, which
                              // gives change "E", and the unshifted byte gives read-write "3".
                              b_data = FileSettings[2];
                              b_data <<= 4;
                              hexString = HexStringConverter.ByteToString2(b_data, MaskType.General);
                              hexString = hexString.Remove(1);
                              GetFileSettingsChangeAccess = hexString;

                              b_data = FileSettings[2];
                              hexString = HexStringConverter.ByteToString2(b_data, MaskType.General);
                              hexString = hexString.Remove(1);
                              GetFileSettingsReadWriteAccess = hexString;

                              // Byte 3 is split the same way, with write in the low nibble and
                              // read in the high nibble. This reverses the AccessBytes[1] packing
                              // done by the create and change commands.
                              b_data = FileSettings[3];
                              b_data <<= 4;
                              hexString = HexStringConverter.ByteToString2(b_data, MaskType.General);
                              hexString = hexString.Remove(1);
                              GetFileSettingsWriteAccess = hexString;

                              b_data = FileSettings[3];
                              hexString = HexStringConverter.ByteToString2(b_data, MaskType.General);
                              hexString = hexString.Remove(1);
                              GetFileSettingsReadAccess = hexString;

                              // Data files (types 0 and 1) with exactly 7 bytes carry a three-byte
                              // file size in bytes 4 to 6. The bytes are passed in the order
                              // received, with no reversal. Every field that does not apply is
                              // reset to "--" and both flags to false, so values from an earlier
                              // read of another file type do not remain.
                              if (((FileSettings[0] == 0x00 | FileSettings[0] == 0x01) & (fileSettingsLength == 7)))
                              {
                                  fileSettings[0] = FileSettings[4];
                                  fileSettings[1] = FileSettings[5];
                                  fileSettings[2] = FileSettings[6];
                                  GetFileSettingsFileSize = HexStringConverter.ByteArrayToString2(fileSettings, MaskType.General);

                                  GetFileSettingsRecordSize = "--"; 
                                  GetFileSettingsMaxRecords = "--";
                                  GetFileSettingsCurrentRecords = "--";
                                  GetFileSettingsLowerLimit = "--";
                                  GetFileSettingsUpperLimit = "--";
                                  GetFileSettingsLimitedCreditValue = "--";
                                  GetFileLtdCredit = false;
                                  GetFileFreeGetVal = false;
                              }
                              else if (((FileSettings[0] == 0x03 | FileSettings[0] == 0x04) & (fileSettingsLength == 13)))
                              {
                                  fileSettings[0] = FileSettings[4];
                                  fileSettings[1] = FileSettings[5];
                                  fileSettings[2] = FileSettings[6];
                                  GetFileSettingsRecordSize = HexStringConverter.ByteArrayToString2(fileSettings, MaskType.General);

                                  fileSettings[0] = FileSettings[7];
                                  fileSettings[1] = FileSettings[8];
                                  fileSettings[2] = FileSettings[9];
                                  GetFileSettingsMaxRecords = HexStringConverter.ByteArrayToString2(fileSettings, MaskType.General);

                                  fileSettings[0] = FileSettings[10];
                                  fileSettings[1] = FileSettings[11];
                                  fileSettings[2] = FileSettings[12];
                                  GetFileSettingsCurrentRecords = HexStringConverter.ByteArrayToString2(fileSettings, MaskType.General);

                                  GetFileSettingsFileSize = "--";
                                  GetFileSettingsLowerLimit = "--";
                                  GetFileSettingsUpperLimit = "--";
                                  GetFileSettingsLimitedCreditValue = "--";
                                  GetFileLtdCredit = false;
                                  GetFileFreeGetVal = false;
                              }
                              else if ((FileSettings[0] == 0x02 & (fileSettingsLength == 17)))
                              {
                                  fileSettingsSize[0] = FileSettings[4];
                                  fileSettingsSize[1] = FileSettings[5];
                                  fileSettingsSize[2] = FileSettings[6];
                                  fileSettingsSize[3] = FileSettings[7];
                                  GetFileSettingsLowerLimit = HexStringConverter.ByteArrayToString2(fileSettingsSize, MaskType.General);

                                  fileSettingsSize[0] = FileSettings[8];
                                  fileSettingsSize[1] = FileSettings[9];
                                  fileSettingsSize[2] = FileSettings[10];
                                  fileSettingsSize[3] = FileSettings[11];
                                  GetFileSettingsUpperLimit = HexStringConverter.ByteArrayToString2(fileSettingsSize, MaskType.General);

                                  fileSettingsSize[0] = FileSettings[12];
                                  fileSettingsSize[1] = FileSettings[13];
                                  fileSettingsSize[2] = FileSettings[14];
                                  fileSettingsSize[3] = FileSettings[15];
                                  GetFileSettingsLimitedCreditValue = HexStringConverter.ByteArrayToString2(fileSettingsSize, MaskType.General);

                                  // Bit 0 sets limited credit and bit 1 sets free get value, the
                                  // same bits ExecuteCreateValueFileCommand puts into
                                  // LtdCreditEnable. For example, 0x03 sets both flags and 0x02
                                  // sets only the second.
                                  Int16 temporary = (Int16)FileSettings[16];
                                  GetFileLtdCredit = ((temporary & 0x0001) == 0x0001) ? true : false;
                                  GetFileFreeGetVal = ((temporary & 0x0002) == 0x0002) ? true : false;
                                  
                                  GetFileSettingsFileSize = "--";
                                  GetFileSettingsRecordSize = "--";
                                  GetFileSettingsMaxRecords = "--";
                                  GetFileSettingsCurrentRecords = "--";
                              }
                              else
                              {
                                  // Reached for any type and length pair that matches none of the
                                  // layouts, including a known type with an unexpected length.
                                  // Every size-dependent field is reset, while the type, comm and
                                  // access fields written above keep their decoded values.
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
            });
        }


        /// <summary>
        /// Builds a create-standard-data-file request from the shared create inputs. Nothing is
        /// sent unless the selected file type is the standard or backup data entry. The response is
        /// stored in a local only, so this model stays unchanged whatever the card replies.
        /// </summary>
        void ExecuteCreateStdDataFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();

                          byte b_data = 0x00;
                          byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.General);

                          byte[] AccessBytes = new byte[2];
                          byte CommSetting = 0x00;
                          byte isoFileIDOption = 0x00;
                          byte[] isoFileID = null;

                          // Only a true checkbox gives option 0x01 with the ISO ID parsed from its
                          // hex text. Otherwise option 0x00 and a null ISO ID are still added to
                          // the map.
                          if (CreateFileStdUseISOFileID == true)
                          {
                              isoFileIDOption = 0x01;
                              isoFileID = HexStringConverter.StringToByteArray(CreateFileStdISOFileID, MaskType.General);
                          }
                          else
                          {
                              isoFileIDOption = 0x00;
                              isoFileID = null;
                          }

                          if ((SelectedCreateFileFileType == "Standard Data File" | SelectedCreateFileFileType == "Backup Data File"))
                          {
                              // Same comm mapping as every other command here. An unlisted
                              // selection, including null, leaves CommSetting at 0x00.
                              if (SelectedCreateFileCommType == "Plain")
                                  CommSetting = 0x00;
                              else if (SelectedCreateFileCommType == "Plain + Maced")
                                  CommSetting = 0x10;
                              else if (SelectedCreateFileCommType == "Fully Encipherd")
                                  CommSetting = 0x30;

                              // Access rights are packed as AccessBytes[0] = (read-write << 4) |
                              // change and AccessBytes[1] = (read << 4) | write. With read 1,
                              // write 2, read-write 3 and change 4, the result is {0x34, 0x12}.
                              // The array starts zeroed, so the ORs combine just these two nibbles
                              // per byte.
                              b_data = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.General);
                              AccessBytes[0] |= b_data;
                              b_data = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.General);
                              b_data <<= 4;
                              AccessBytes[0] |= b_data;

                              b_data = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.General);
                              AccessBytes[1] |= b_data;
                              b_data = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.General);
                              b_data <<= 4;
                              AccessBytes[1] |= b_data;

                              // The three-byte size comes from the hex text, "000000" by default,
                              // with no range check here.
                              byte[] FileSize = HexStringConverter.StringToByteArray(CreateFileFileSize, MaskType.General);

                              // These names are the keys the provider reads for this command.
                              // ISOFileID is added even when it is null, so the key set is the
                              // same with and without the ISO option.
                              request.ArgumentMap.Add("ISOOption", new List<object> { isoFileIDOption, typeof(byte) });
                              request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                              request.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                              request.ArgumentMap.Add("CommSetting", new List<object> { CommSetting, typeof(byte) });
                              request.ArgumentMap.Add("AccessBytes", new List<object> { AccessBytes, typeof(byte[]) });
                              request.ArgumentMap.Add("FileSize", new List<object> { FileSize, typeof(byte[]) });

                              DesData response = m_provider.ExecuteDESFireCommand("CreateStdDataFile", request);
                          }
            });
        }


        /// <summary>
        /// Builds the same request as the standard data file path, under the command name
        /// "CreateBackupDataFile". It also takes its ISO settings from the Std fields and applies
        /// the same file-type guard.
        /// </summary>
        void ExecuteCreateBackupDataFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();

                          byte b_data = 0x00;
                          byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.General);

                          byte[] AccessBytes = new byte[2];
                          byte CommSetting = 0x00;
                          byte isoFileIDOption = 0x00;
                          byte[] isoFileID = null;

                          if (CreateFileStdUseISOFileID == true)
                          {
                              isoFileIDOption = 0x01;
                              isoFileID = HexStringConverter.StringToByteArray(CreateFileStdISOFileID, MaskType.General);
                          }
                          else
                          {
                              isoFileIDOption = 0x00;
                              isoFileID = null;
                          }

                          if ((SelectedCreateFileFileType == "Standard Data File" | SelectedCreateFileFileType == "Backup Data File"))
                          {
                              if (SelectedCreateFileCommType == "Plain")
                                  CommSetting = 0x00;
                              else if (SelectedCreateFileCommType == "Plain + Maced")
                                  CommSetting = 0x10;
                              else if (SelectedCreateFileCommType == "Fully Encipherd")
                                  CommSetting = 0x30;

                              b_data = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.General);
                              AccessBytes[0] |= b_data;
                              b_data = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.General);
                              b_data <<= 4;
                              AccessBytes[0] |= b_data;

                              b_data = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.General);
                              AccessBytes[1] |= b_data;
                              b_data = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.General);
                              b_data <<= 4;
                              AccessBytes[1] |= b_data;

                              byte[] FileSize = HexStringConverter.StringToByteArray(CreateFileFileSize, MaskType.General);

                              request.ArgumentMap.Add("ISOOption", new List<object> { isoFileIDOption, typeof(byte) });
                              request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                              request.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                              request.ArgumentMap.Add("CommSetting", new List<object> { CommSetting, typeof(byte) });
                              request.ArgumentMap.Add("AccessBytes", new List<object> { AccessBytes, typeof(byte[]) });
                              request.ArgumentMap.Add("FileSize", new List<object> { FileSize, typeof(byte[]) });

                              DesData response = m_provider.ExecuteDESFireCommand("CreateBackupDataFile", request);
                          }
            });
        }

        /// <summary>
        /// Builds a linear record file request. Unlike the data-file commands, it runs whatever
        /// file type is selected and takes its ISO settings from the Rec fields. Record size and
        /// maximum record count come from their hex texts, six zero digits by default.
        /// </summary>
        void ExecuteCreateLinearRecordFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();

                          byte b_data = 0x00;
                          byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.General);

                          byte[] AccessBytes = new byte[2];
                          byte CommSetting = 0x00;
                          byte isoFileIDOption = 0x00;
                          byte[] isoFileID = null;

                          if (CreateFileRecUseISOFileID == true)
                          {
                              isoFileIDOption = 0x01;
                              isoFileID = HexStringConverter.StringToByteArray(CreateFileRecISOFileID, MaskType.General);
                          }
                          else
                          {
                              isoFileIDOption = 0x00;
                              isoFileID = null;
                          }

                          if (SelectedCreateFileCommType == "Plain")
                              CommSetting = 0x00;
                          else if (SelectedCreateFileCommType == "Plain + Maced")
                              CommSetting = 0x10;
                          else if (SelectedCreateFileCommType == "Fully Encipherd")
                              CommSetting = 0x30;

                          // Same nibble packing as the data-file commands, so one set of access
                          // selections serves every file type.
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.General);
                          AccessBytes[0] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[0] |= b_data;

                          b_data = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.General);
                          AccessBytes[1] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[1] |= b_data;

                          byte[] RecordSize = HexStringConverter.StringToByteArray(CreateFileRecordSize, MaskType.General);
                          byte[] MaxRecords = HexStringConverter.StringToByteArray(CreateFileMaxRecords, MaskType.General);

                          request.ArgumentMap.Add("ISOOption", new List<object> { isoFileIDOption, typeof(byte) });
                          request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                          request.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                          request.ArgumentMap.Add("CommSetting", new List<object> { CommSetting, typeof(byte) });
                          request.ArgumentMap.Add("AccessBytes", new List<object> { AccessBytes, typeof(byte[]) });
                          request.ArgumentMap.Add("RecordSize", new List<object> { RecordSize, typeof(byte[]) });
                          request.ArgumentMap.Add("MaxRecords", new List<object> { MaxRecords, typeof(byte[]) });

                          DesData response = m_provider.ExecuteDESFireCommand("CreateLinearRecordFile", request);
                      });
        }

        /// <summary>
        /// Identical to the linear record path except for the command name
        /// "CreateCyclicRecordFile". It uses the same Rec ISO fields, record size and record count.
        /// </summary>
        void ExecuteCreateCyclicRecordFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();

                          byte b_data = 0x00;
                          byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.General);

                          byte[] AccessBytes = new byte[2];
                          byte CommSetting = 0x00;
                          byte isoFileIDOption = 0x00;
                          byte[] isoFileID = null;

                          if (CreateFileRecUseISOFileID == true)
                          {
                              isoFileIDOption = 0x01;
                              isoFileID = HexStringConverter.StringToByteArray(CreateFileRecISOFileID, MaskType.General);
                          }
                          else
                          {
                              isoFileIDOption = 0x00;
                              isoFileID = null;
                          }

                          if (SelectedCreateFileCommType == "Plain")
                              CommSetting = 0x00;
                          else if (SelectedCreateFileCommType == "Plain + Maced")
                              CommSetting = 0x10;
                          else if (SelectedCreateFileCommType == "Fully Encipherd")
                              CommSetting = 0x30;

                          b_data = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.General);
                          AccessBytes[0] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[0] |= b_data;

                          b_data = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.General);
                          AccessBytes[1] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[1] |= b_data;

                          byte[] RecordSize = HexStringConverter.StringToByteArray(CreateFileRecordSize, MaskType.General);
                          byte[] MaxRecords = HexStringConverter.StringToByteArray(CreateFileMaxRecords, MaskType.General);

                          request.ArgumentMap.Add("ISOOption", new List<object> { isoFileIDOption, typeof(byte) });
                          request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                          request.ArgumentMap.Add("ISOFileID", new List<object> { isoFileID, typeof(byte[]) });
                          request.ArgumentMap.Add("CommSetting", new List<object> { CommSetting, typeof(byte) });
                          request.ArgumentMap.Add("AccessBytes", new List<object> { AccessBytes, typeof(byte[]) });
                          request.ArgumentMap.Add("RecordSize", new List<object> { RecordSize, typeof(byte[]) });
                          request.ArgumentMap.Add("MaxRecords", new List<object> { MaxRecords, typeof(byte[]) });

                          DesData response = m_provider.ExecuteDESFireCommand("CreateCyclicRecordFile", request);
                      });
        }

        /// <summary>
        /// Sends neither an ISO option nor an ISO ID and ignores the selected file type. Lower
        /// limit, upper limit and initial value are parsed from their hex texts, eight zero digits
        /// by default, and the two checkboxes are folded into one flag byte.
        /// </summary>
        void ExecuteCreateValueFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();
                          byte b_data = 0x00;
                          byte fileID = HexStringConverter.StringToByte(SelectedCreateFileFileID, MaskType.General);

                          byte[] AccessBytes = new byte[2];
                          byte CommSetting = 0x00;

                          if (SelectedCreateFileCommType == "Plain")
                              CommSetting = 0x00;
                          else if (SelectedCreateFileCommType == "Plain + Maced")
                              CommSetting = 0x10;
                          else if (SelectedCreateFileCommType == "Fully Encipherd")
                              CommSetting = 0x30;

                          b_data = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.General);
                          AccessBytes[0] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[0] |= b_data;

                          b_data = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.General);
                          AccessBytes[1] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[1] |= b_data;

                          byte[] LowerLimit = HexStringConverter.StringToByteArray(CreateFileLowerLimit, MaskType.General);
                          byte[] UpperLimit = HexStringConverter.StringToByteArray(CreateFileUpperLimit, MaskType.General);
                          byte[] Value = HexStringConverter.StringToByteArray(CreateFileInitialValue, MaskType.General);
                          // Bit 0 is set for limited credit and bit 1 for free get value, and a
                          // null checkbox counts as off. With both on the byte is 0x03; with only
                          // free get value it is 0x02.
                          byte LtdCredit = 0x00;
                          if (CreateFileLimitedCredit == true)
                          {
                              LtdCredit |= 0x01;
                          }
                          if (CreateFileFreeGetValue == true)
                          {
                              LtdCredit |= 0x02;
                          }

                          request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                          request.ArgumentMap.Add("CommSetting", new List<object> { CommSetting, typeof(byte) });
                          request.ArgumentMap.Add("AccessBytes", new List<object> { AccessBytes, typeof(byte[]) });
                          request.ArgumentMap.Add("LowerLimit", new List<object> { LowerLimit, typeof(byte[]) });
                          request.ArgumentMap.Add("UpperLimit", new List<object> { UpperLimit, typeof(byte[]) });
                          request.ArgumentMap.Add("InitialValue", new List<object> { Value, typeof(byte[]) });
                          request.ArgumentMap.Add("LtdCreditEnable", new List<object> { LtdCredit, typeof(byte) });

                          DesData response = m_provider.ExecuteDESFireCommand("CreateValueFile", request);
                      });
        }

        /// <summary>
        /// Reads only its own ChangeFileSettings selections, independent of the create inputs, and
        /// packs the access nibbles in the same layout.
        /// </summary>
        void ExecuteChangeFileSettingsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();

                          byte b_data = 0x00;
                          byte fileID = HexStringConverter.StringToByte(SelectedChangeFileSettingsFileID, MaskType.General);

                          byte[] AccessBytes = new byte[2];
                          byte CommSetting = 0x00;
                          byte Option = 0x00;

                          // True sends option 0x30; false and null both send 0x00.
                          if (ChangeFileSettingsUseEncryption == true)
                              Option = 0x30;
                          else
                              Option = 0x00;

                          if (SelectedChangeFileSettingsCommType == "Plain")
                              CommSetting = 0x00;
                          else if (SelectedChangeFileSettingsCommType == "Plain + Maced")
                              CommSetting = 0x10;
                          else if (SelectedChangeFileSettingsCommType == "Fully Encipherd")
                              CommSetting = 0x30;

                          b_data = HexStringConverter.StringToByte(SelectedChangeFileSettingsChangeAccess, MaskType.General);
                          AccessBytes[0] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedChangeFileSettingsReadWriteAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[0] |= b_data;

                          b_data = HexStringConverter.StringToByte(SelectedChangeFileSettingsWriteAccess, MaskType.General);
                          AccessBytes[1] |= b_data;
                          b_data = HexStringConverter.StringToByte(SelectedChangeFileSettingsReadAccess, MaskType.General);
                          b_data <<= 4;
                          AccessBytes[1] |= b_data;

                          request.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });
                          request.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                          request.ArgumentMap.Add("CommSetting", new List<object> { CommSetting, typeof(byte) });
                          request.ArgumentMap.Add("AccessBytes", new List<object> { AccessBytes, typeof(byte[]) });

                          DesData response = m_provider.ExecuteDESFireCommand("ChangeFileSettings", request);
                      });
        }



        /// <summary>
        /// Refreshes DesAppData with the file numbers the card returns, one row per byte, each
        /// formatted with ByteToString2.
        /// </summary>
        void ExecuteGetFileIDsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          // Stays 0 when the call fails, which makes the padding loop below add
                          // ten blank rows.
                          int count = 0;
                          DesData request = new DesData();
                          DesData response = m_provider.ExecuteDESFireCommand("GetFileIDs", request);

                          // The grid is cleared before the status is checked, so a failed call
                          // leaves only the ten blank padding rows. SelectedDesAppData is not
                          // touched here and can still hold a row that is no longer in the grid.
                          DesAppData.Clear();
                          if (response.Status == 0)
                          {
                              // The returned array is cloned, and each of its bytes becomes one
                              // row.
                              byte[] FileIDs = (byte[])((byte[])response.ArgumentMap["FileIDs"][0]).Clone();
                              count = FileIDs.Count();

                              for (int i = 0; i < count; i++)
                              {
                                  string result_ByteToString2 = HexStringConverter.ByteToString2(FileIDs[i], MaskType.General);
                                  DesAppData.Add(new DESFireAppData(result_ByteToString2));
                              }
                          }

                          // Pads to ten rows with blank entries. For example, 3 IDs give 3 filled
                          // rows and 7 blank ones, while 12 IDs give 12 rows and no padding.
                          if (count < 10)
                          {
                              for (int i = count; i < 10; i++)
                              {
                                  DesAppData.Add(new DESFireAppData(""));
                              }
                          }
                      });
        }

        /// <summary>
        /// Refreshes DesAppData1, reading the response as consecutive byte pairs and showing each
        /// pair as one two-byte ID formatted with ByteArrayToString2.
        /// </summary>
        void ExecuteGetISOFileIDsCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          int count = 0;
                          DesData request = new DesData();
                          DesData response = m_provider.ExecuteDESFireCommand("GetISOFileIDs", request);
                          
                          // Cleared before the status check, just as in GetFileIDs, so a failed
                          // call shows only blank rows.
                          DesAppData1.Clear();
                          if (response.Status == 0)
                          {
                              byte[] ISOFileIDs = (byte[])((byte[])response.ArgumentMap["ISOFileIDs"][0]).Clone();
                              count = ISOFileIDs.Count();

                              // Walks the bytes two at a time. The array must have an even length,
                              // otherwise ISOFileIDs[i + 1] runs past the end on the last pass and
                              // throws inside the callback.
                              for (int i = 0, j = 0; i < count; i += 2, j++)
                              {
                                  byte[] Value = new byte[2];

                                  Value[0] = ISOFileIDs[i];
                                  Value[1] = ISOFileIDs[i + 1];
                                  string result = HexStringConverter.ByteArrayToString2(Value, MaskType.General);
                                  DesAppData1.Add(new DESFireAppData(result));
                              }
                          }

                          // count holds the byte count, not the entry count, so the padding
                          // differs from GetFileIDs. For example, 4 bytes give 2 IDs and 6 blank
                          // rows, 8 rows in all. No data gives 10 blank rows, and 10 or more bytes
                          // add none.
                          if (count < 10)
                          {
                              for (int i = count; i < 10; i++)
                              {
                                  DesAppData1.Add(new DESFireAppData(""));
                              }
                          }
                      });
        }

        /// <summary>
        /// Deletes the file whose row is selected in DesAppData, then drops that row once the card
        /// accepts the deletion.
        /// </summary>
        void ExecuteDeleteFileCommand(object arg)
        {
            this.Dispatcher.BeginInvoke
                      (
                      DispatcherPriority.Normal,
                      (ThreadStart)delegate()
                      {
                          DesData request = new DesData();
                          
                          // Acts only when exactly one row is selected and it carries a file ID.
                          // Blank padding rows, empty selections and multi-row selections send
                          // nothing.
                          if (SelectedDesAppData.Count == 1 && !String.IsNullOrEmpty(SelectedDesAppData[0].FileID))
                          {
                              // The row's hex FileID text becomes the one-byte file number sent to
                              // the card.
                              byte FileID = HexStringConverter.StringToByte(SelectedDesAppData[0].FileID, MaskType.General);

                              request.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });
                              DesData response = m_provider.ExecuteDESFireCommand("DeleteFile", request);
                              // The row is removed from the grid only after the card reports
                              // status 0. On any other status the grid stays as it was.
                              if (response.Status == 0)
                              {
                                  DesAppData.Remove(SelectedDesAppData[0]);
                              }
                          }
                      });
        }
        #endregion
    }
}
