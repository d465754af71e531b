/*
 * Backs a form for creating files and for switching a transaction MAC feature on and off: it holds
 * the user's inputs as hex strings, check states and list selections, and raises a change
 * notification on every property set. Eight commands share one can-execute test, which asks the
 * resolved provider whether its EV2 commands may run. Each execute method queues work on the
 * dispatcher. That work parses the current inputs into bytes, packs the file number, communication
 * mode and four access-right nibbles, fills a fresh argument map of value-and-type pairs, and
 * passes it with a command name to the provider. Serialize and Deserialize persist twenty-eight
 * values in one fixed order.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using ActionService;
using System.Windows;
using System.Windows.Threading;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Notify and Dispatcher, used throughout, are not declared here and come from BaseModel. Every
    /// property setter calls Notify unconditionally, even when the new value equals the old one.
    /// </summary>
    public class CreateFileModel : BaseModel, ICreateFileModel
    {
        #region Constructor(s)

        /// <summary>
        /// The container is passed to the base and also kept, so that the provider can be resolved
        /// once and reused by every command.
        /// </summary>
        public CreateFileModel(IUnityContainer container)
            : base("Create File ", container)
        {
            m_container = container;
            // The provider is looked up by the registration name "Provider", so a registration
            // under any other name is not found. Every execute method and CanExecuteCommand go
            // through this one instance.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // The numeric inputs start as zero strings of 4, 6 and 8 characters. The execute
            // methods hand these strings to StringToByteArray without padding or length checks, so
            // the command receives exactly as many bytes as that conversion yields from whatever
            // the user left in the field.
            m_CreateFileStdISOFileID = "0000";

            m_CreateFileSize = "000000";

            m_CreateFileRecordSize = "000000";
            m_CreateFileMaxRecords = "000000";
            m_CreateFileRecISOFileID = "0000";

            m_CreateFileLowerLimit = "00000000";
            m_CreateFileUpperLimit = "00000000";
            m_CreateFileInitialValue = "00000000";
            m_CreateFileValueISOFileID = "0000";

            // These three transaction MAC inputs are parsed only when the create-TranMac command
            // runs, so a malformed edit is not caught until then.
            m_TMKey = "00000000000000000000000000000000";
            m_TMKeyOpt = "02";
            m_TMKeyVer = "00";

            m_CreateFileID = new ObservableCollection<string>();
            // String.Format with {0:X2} gives two uppercase hex digits. With the bound of 1 the
            // loop adds only "00", so the list holds a single entry.
            for (int i = 0; i < 1; i++)
            {
                m_CreateFileID.Add(String.Format("{0:X2}", (byte)i));
            }

            // First() would throw on an empty list. Here it selects "00", the only entry the loop
            // added.
            m_SelectedCreateFileID = m_CreateFileID.First();

            // All four access selections start at the same value. Each one is later parsed into a
            // byte and only one nibble of it is used when the two access bytes are packed.
            m_SelectedCreateFileReadAccess = "0E";
            m_SelectedCreateFileWriteAccess = "0E";
            m_SelectedCreateFileReadWriteAccess = "0E";
            m_SelectedCreateFileChangeAccess = "0E";

            // These display strings are the keys of the communication-mode mapping. The execute
            // methods compare against the exact same text, including the spelling "Fully
            // Encipherd", so editing any entry here without editing the comparisons makes that
            // choice fall through to mode 0x00.
            m_CreateFileCommType = new ObservableCollection<string>();
            m_CreateFileCommType.Add("Plain");
            m_CreateFileCommType.Add("Plain + Maced");
            m_CreateFileCommType.Add("Fully Encipherd");
            m_SelectedCreateFileCommType = m_CreateFileCommType.First();
        }



        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance. All eight commands use CanExecuteCommand, so they are enabled or
        /// disabled together.
        /// </summary>
        public ICommand Cmd_DESCreateStdDataFileCommand
        {
            get { return m_Cmd_CreateStdDataFileCommand ?? (m_Cmd_CreateStdDataFileCommand = new RelayCommand(ExecuteCreateStdDataFileCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESCreateBackupDataFileCommand
        {
            get { return m_Cmd_CreateBackupDataFileCommand ?? (m_Cmd_CreateBackupDataFileCommand = new RelayCommand(ExecuteCreateBackupDataFileCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESCreateLinearRecordFileCommand
        {
            get { return m_Cmd_CreateLinearRecordFileCommand ?? (m_Cmd_CreateLinearRecordFileCommand = new RelayCommand(ExecuteCreateLinearRecordFileCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESCreateCyclicRecordFileCommand
        {
            get { return m_Cmd_CreateCyclicRecordFileCommand ?? (m_Cmd_CreateCyclicRecordFileCommand = new RelayCommand(ExecuteCreateCyclicRecordFileCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESCreateValueFileCommand
        {
            get { return m_Cmd_CreateValueFileCommand ?? (m_Cmd_CreateValueFileCommand = new RelayCommand(ExecuteCreateValueFileCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// The activate and deactivate commands differ only in the option byte and the provider
        /// command name. Both send the same TMIBufferVal.
        /// </summary>
        public ICommand Cmd_ActTMIColCommand
        {
            get { return m_Cmd_ActTMIColCommand ?? (m_Cmd_ActTMIColCommand = new RelayCommand(ExecuteActTMIColCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DeActTMIColCommand
        {
            get { return m_Cmd_DeActTMIColCommand ?? (m_Cmd_DeActTMIColCommand = new RelayCommand(ExecuteDeActTMIColCommand, CanExecuteCommand)); }
        }

        /// <summary>
        /// Builds the transaction MAC file command. Unlike the other file commands, it sends no ISO
        /// file ID and no additional-access-rights bit.
        /// </summary>
        public ICommand Cmd_CreateTranMacCommand
        {
            get { return m_Cmd_CreateTranMacCommand ?? (m_Cmd_CreateTranMacCommand = new RelayCommand(ExecuteCreateTranMacCommand, CanExecuteCommand)); }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// When true, the five standard, backup, linear, cyclic and value create commands OR 0x80
        /// into the communication-mode byte. The TranMac command ignores this flag.
        /// </summary>
        public bool? IsAddAccRgtChecked
        {
            get { return m_IsAddAccRgtChecked; }
            set
            {
                m_IsAddAccRgtChecked = value;
                Notify("IsAddAccRgtChecked");
            }
        }

        /// <summary>
        /// Hex text converted with StringToByteArray at execute time and sent as the TMIBuffer
        /// argument by both the activate and the deactivate command.
        /// </summary>
        public string TMIBufferVal
        {
            get { return m_TMIBufferVal; }
            set
            {
                m_TMIBufferVal = value;
                Notify("TMIBufferVal");
            }
        }

        /// <summary>
        /// Converted with StringToByteArray and sent as the TMKey argument. No length check is made
        /// here.
        /// </summary>
        public string TMKey
        {
            get { return m_TMKey; }
            set
            {
                m_TMKey = value;
                Notify("TMKey");
            }
        }

        /// <summary>
        /// Parsed with StringToByte, so it is sent as a single byte, unlike TMKey.
        /// </summary>
        public string TMKeyOpt
        {
            get { return m_TMKeyOpt; }
            set
            {
                m_TMKeyOpt = value;
                Notify("TMKeyOpt");
            }
        }

        public string TMKeyVer
        {
            get { return m_TMKeyVer; }
            set
            {
                m_TMKeyVer = value;
                Notify("TMKeyVer");
            }
        }

        /// <summary>
        /// The lower limit, upper limit and initial value are each sent to the value-file command
        /// as separate byte arrays. No relation between them, such as lower not exceeding upper, is
        /// checked here.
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

        public string CreateFileUpperLimit
        {
            get { return m_CreateFileUpperLimit; }
            set
            {
                m_CreateFileUpperLimit = value;
                Notify("CreateFileUpperLimit");
            }
        }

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
        /// A true value sets bit 0x01 of the LtdCreditEnable byte; null counts as false.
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
        /// A true value sets bit 0x02 of the same LtdCreditEnable byte. For example, both flags
        /// true give 0x03 and both false give 0x00.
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

        public bool? IsCreateValueFileUseISOFileIDChkd
        {
            get { return m_IsCreateValueFileUseISOFileIDChkd; }
            set
            {
                m_IsCreateValueFileUseISOFileIDChkd = value;
                Notify("IsCreateValueFileUseISOFileIDChkd");
            }
        }

        public string CreateFileValueISOFileID
        {
            get { return m_CreateFileValueISOFileID; }
            set
            {
                m_CreateFileValueISOFileID = value;
                Notify("CreateFileValueISOFileID"); 
            }
        }

        /// <summary>
        /// Shared by the linear and cyclic record commands, each of which converts it with
        /// StringToByteArray and sends it as RecordSize.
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
        /// Shared by the linear and cyclic record commands. True selects ISO option 0x01 and
        /// includes CreateFileRecISOFileID; false or null sends option 0x00 with a null ISOFileID.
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
        /// Shared by the standard and backup data file commands, which both send it as FileSize.
        /// </summary>
        public string CreateFileSize
        {
            get { return m_CreateFileSize; }
            set
            {
                m_CreateFileSize = value;
                Notify("CreateFileSize");
            }
        }

        /// <summary>
        /// Also read by the backup data file command, so the standard and backup commands use the
        /// same ISO option and ISO file ID inputs.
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
        /// Replacing the whole collection does not change SelectedCreateFileID. Deserialize
        /// therefore restores both separately, the list first and then the selection.
        /// </summary>
        public ObservableCollection<string> CreateFileID
        {
            get { return m_CreateFileID; }
            set
            {
                m_CreateFileID = value;
                Notify("CreateFileID");
            }
        }

        /// <summary>
        /// Parsed by StringToByte into the file number byte. The secondary-application bit 0x80 may
        /// then be ORed into it.
        /// </summary>
        public string SelectedCreateFileID
        {
            get { return m_SelectedCreateFileID; }
            set
            {
                m_SelectedCreateFileID = value;
                Notify("SelectedCreateFileID");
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
        /// Mapped to the communication-mode byte by string comparison. A null or unlisted value
        /// maps to 0x00.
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
        /// A true value ORs 0x80 into the file number in all six file-creating commands; null
        /// counts as false. For example, file "05" with this checked is sent as 0x85.
        /// </summary>
        public bool? IsSecAppIdChecked
        {
            get { return m_IsSecAppIdChecked; }
            set
            {
                m_IsSecAppIdChecked = value;
                Notify("IsSecAppIdChecked");
            }
        }

        /// <summary>
        /// Packed into the second access byte as its high nibble. Write access fills the low nibble
        /// of that byte.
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
        /// Packed into the first access byte as its high nibble. Change access fills the low nibble
        /// of that byte.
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

        public string SelectedCreateFileChangeAccess
        {
            get { return m_SelectedCreateFileChangeAccess; }
            set
            {
                m_SelectedCreateFileChangeAccess = value;
                Notify("SelectedCreateFileChangeAccess");
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Builds and sends the value-file command. It reads the shared file number, communication
        /// mode and access inputs, plus the three limit or value arrays and the two credit flags.
        /// It sends no ISO option.
        /// </summary>
        private void ExecuteCreateValueFileCommand(object arg)
        {
            // BeginInvoke only queues the delegate and returns, so the command handler finishes
            // before any parsing happens. Properties are read when the delegate runs, and an
            // exception thrown inside surfaces on the dispatcher thread, not to the command
            // caller.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                byte accessByte =0;
                   

                DesData creDesData = new DesData();
                byte fileId;
                byte[] bFileID = new byte[2];
                byte commMode;
                byte[] lowerLimit;
                byte[] upperLimit;
                byte[] initialValue;
                byte lAndvEnable = 0x00;
                // The file number is parsed first and then gets the 0x80 bit when the
                // secondary-application box is checked. An ID that already has its high bit set is
                // unchanged by the OR.
                fileId = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ALPHA_NUMERIC_);
                byte bSecAppId = (byte)((IsSecAppIdChecked??false)==true?0x80:0x00);
                fileId = (byte)(fileId| bSecAppId);
                // The three list entries map to 0x00, 0x10 and 0x30. Any other text, including
                // null, also gives 0x00.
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
                else
                {
                    commMode = 0x00;
                }
                // The additional-access-rights flag occupies bit 0x80, above the mode values, so
                // ORing it cannot disturb them. For example, "Plain + Maced" with the flag set
                // becomes 0x90.
                commMode = (byte)(commMode | (byte)((IsAddAccRgtChecked??false)==true?0x80:0x00));
                // The two access bytes start at zero from the array allocation, so each OR acts as
                // a placement. Byte 0 gets change access in the low nibble and read-write access
                // in the high nibble. Byte 1 gets write access low and read access high. For
                // example, change 0x01, read-write 0x02, write 0x03 and read 0x04 give bytes 0x21
                // and 0x43.
                accessByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ALPHA_NUMERIC_);
                // The shift produces an int and the byte cast drops everything above bit 7, so
                // only the low nibble of the parsed value survives in the high nibble. An
                // unshifted value with its high nibble set would instead mix into the neighbouring
                // field.
                accessByte = (byte)(accessByte << 4);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                // Each limit is converted independently with StringToByteArray. Their lengths are
                // passed through as converted, without comparison or padding.
                lowerLimit = HexStringConverter.StringToByteArray(CreateFileLowerLimit, MaskType.ALPHA_NUMERIC_);
                upperLimit = HexStringConverter.StringToByteArray(CreateFileUpperLimit, MaskType.ALPHA_NUMERIC_);
                initialValue = HexStringConverter.StringToByteArray(CreateFileInitialValue, MaskType.ALPHA_NUMERIC_);

                if ((CreateFileLimitedCredit ?? false) == true)
                {
                    lAndvEnable = (byte)(lAndvEnable | 0x01);
                }
                if ((CreateFileFreeGetValue ?? false) == true)
                {
                    lAndvEnable = (byte)(lAndvEnable | 0x02);
                }



                // Every entry pairs the value with its Type in a two-item list, so the receiver
                // knows how to read it. The keys must match the names the provider expects for
                // this command, and a fresh DesData per call keeps keys from repeating.
                creDesData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                creDesData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                creDesData.ArgumentMap.Add("AccessBytes", new List<object>() { bFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("LowerLimit", new List<object>() { lowerLimit, typeof(byte[]) });
                creDesData.ArgumentMap.Add("UpperLimit", new List<object>() { upperLimit, typeof(byte[]) });
                creDesData.ArgumentMap.Add("InitialValue", new List<object>() { initialValue, typeof(byte[]) });
                creDesData.ArgumentMap.Add("LtdCreditEnable", new List<object>() { lAndvEnable, typeof(byte) });

                // The command name selects the operation on the provider side, and the argument
                // map is its only input. Nothing is returned or checked here.
                m_provider.ExecuteDESFireCommand("EV2CreateValueFile", creDesData);
            });
        }

        /// <summary>
        /// Builds and sends the standard data file command from the shared file number,
        /// communication and access inputs, the standard ISO option and the file size.
        /// </summary>
        private void ExecuteCreateStdDataFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                byte accessByte = 0;
                
                DesData creDesData = new DesData();
                byte fileId;
                byte[] bFileID = new byte[2];
                byte commMode;
                byte creUseISOFileId = 0x00;
                byte[] creISOFileID = null;
                byte[] creFileSize;
                fileId = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ALPHA_NUMERIC_);
                byte bSecAppId = (byte)((IsSecAppIdChecked??false)==true?0x80:0x00);
                fileId = (byte)(fileId | bSecAppId);
                // When the ISO box is checked, option 0x01 is sent with the parsed ISO file ID.
                // Otherwise option 0x00 is sent together with an explicit null, which is still
                // added to the map under ISOFileID.
                if ((CreateFileStdUseISOFileID ?? false) == true)
                {
                    creUseISOFileId = 0x01;
                    creISOFileID = HexStringConverter.StringToByteArray(CreateFileStdISOFileID, MaskType.ALPHA_NUMERIC_);
                }
                else
                {
                    creUseISOFileId = 0x00;
                    creISOFileID = null;
                }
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
                else
                {
                    commMode = 0x00;
                }
                commMode = (byte)(commMode | (byte)((IsAddAccRgtChecked ?? false) == true ? 0x80 : 0x00));
                accessByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[1] = (byte)(bFileID[1] | accessByte);
                // The file size is read only after the access bytes are packed. Its value is
                // converted as-is, so the default "000000" is sent unchanged unless it was edited.
                creFileSize = HexStringConverter.StringToByteArray(CreateFileSize, MaskType.ALPHA_NUMERIC_);



                // Six arguments are sent, including ISOFileID even when it is null, so the
                // receiver always finds the same set of keys.
                creDesData.ArgumentMap.Add("ISOOption", new List<object>() { creUseISOFileId, typeof(byte) });
                creDesData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                creDesData.ArgumentMap.Add("ISOFileID", new List<object>() { creISOFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                creDesData.ArgumentMap.Add("AccessBytes", new List<object>() { bFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("FileSize", new List<object>() { creFileSize, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("EV2CreateStdDataFile", creDesData);
            });
        }

        /// <summary>
        /// Builds the same argument set as the standard data file command from the same properties.
        /// Only the provider command name differs.
        /// </summary>
        private void ExecuteCreateBackupDataFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                byte accessByte = 0;
                
                DesData creDesData = new DesData();
                byte fileId;
                byte[] bFileID = new byte[2];
                byte commMode;
                byte creUseISOFileId = 0x00;
                byte[] creISOFileID = null;
                byte[] creFileSize;
                fileId = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ALPHA_NUMERIC_);
                byte bSecAppId = (byte)((IsSecAppIdChecked ?? false) == true ? 0x80 : 0x00);
                fileId = (byte)(fileId | bSecAppId);
                // Reads the standard-file ISO check and ID, since no separate backup ISO inputs
                // exist. Changing those fields therefore affects both commands.
                if ((CreateFileStdUseISOFileID ?? false) == true)
                {
                    creUseISOFileId = 0x01;
                    creISOFileID = HexStringConverter.StringToByteArray(CreateFileStdISOFileID, MaskType.ALPHA_NUMERIC_);
                }
                else
                {
                    creUseISOFileId = 0x00;
                    creISOFileID = null;
                }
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
                else
                {
                    commMode = 0x00;
                }
                commMode = (byte)(commMode | (byte)((IsAddAccRgtChecked ?? false) == true ? 0x80 : 0x00));
                accessByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[1] = (byte)(bFileID[1] | accessByte);
                creFileSize = HexStringConverter.StringToByteArray(CreateFileSize, MaskType.ALPHA_NUMERIC_);



                creDesData.ArgumentMap.Add("ISOOption", new List<object>() { creUseISOFileId, typeof(byte) });
                creDesData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                creDesData.ArgumentMap.Add("ISOFileID", new List<object>() { creISOFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                creDesData.ArgumentMap.Add("AccessBytes", new List<object>() { bFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("FileSize", new List<object>() { creFileSize, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("EV2CreateBackupDataFile", creDesData);
            });
        }

        /// <summary>
        /// Builds the linear record file command from the shared inputs, the record ISO option, the
        /// record size and the maximum record count.
        /// </summary>
        private void ExecuteCreateLinearRecordFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                byte accessByte = 0;
               
                DesData creDesData = new DesData();
                byte fileId;
                byte[] bFileID = new byte[2];
                byte commMode;
                byte creUseISOFileId = 0x00;
                byte[] creISOFileID = null;
                byte[] creRecordSize;
                byte[] creMaxRecords;
                fileId = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ALPHA_NUMERIC_);
                byte bSecAppId = (byte)((IsSecAppIdChecked ?? false) == true ? 0x80 : 0x00);
                fileId = (byte)(fileId | bSecAppId);
                // Uses the record-file ISO inputs, not the standard-file ones, with the same
                // 0x01/null or 0x00/null pairing.
                if ((CreateFileRecUseISOFileID ?? false) == true)
                {
                    creUseISOFileId = 0x01;
                    creISOFileID = HexStringConverter.StringToByteArray(CreateFileRecISOFileID, MaskType.ALPHA_NUMERIC_);
                }
                else
                {
                    creUseISOFileId = 0x00;
                    creISOFileID = null;
                }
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
                else
                {
                    commMode = 0x00;
                }
                commMode = (byte)(commMode | (byte)((IsAddAccRgtChecked ?? false) == true ? 0x80 : 0x00));
                accessByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[1] = (byte)(bFileID[1] | accessByte);
                // Record size and maximum record count are converted separately. No product or
                // bound between them is computed here.
                creRecordSize = HexStringConverter.StringToByteArray(CreateFileRecordSize, MaskType.ALPHA_NUMERIC_);
                creMaxRecords = HexStringConverter.StringToByteArray(CreateFileMaxRecords, MaskType.ALPHA_NUMERIC_);
                


                creDesData.ArgumentMap.Add("ISOOption", new List<object>() { creUseISOFileId, typeof(byte) });
                creDesData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                creDesData.ArgumentMap.Add("ISOFileID", new List<object>() { creISOFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                creDesData.ArgumentMap.Add("AccessBytes", new List<object>() { bFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("RecordSize", new List<object>() { creRecordSize, typeof(byte[]) });
                creDesData.ArgumentMap.Add("MaxRecords", new List<object>() { creMaxRecords, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("EV2CreateLinearRecordFile", creDesData);
            });
        }

        /// <summary>
        /// Identical to the linear record method except for the provider command name. Both read
        /// the same record size, maximum records and ISO inputs.
        /// </summary>
        private void ExecuteCreateCyclicRecordFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {

                byte accessByte = 0;
               
                DesData creDesData = new DesData();
                byte fileId;
                byte[] bFileID = new byte[2];
                byte commMode;
                byte creUseISOFileId = 0x00;
                byte[] creISOFileID = null;
                byte[] creRecordSize;
                byte[] creMaxRecords;
                fileId = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ALPHA_NUMERIC_);
                byte bSecAppId = (byte)((IsSecAppIdChecked ?? false) == true ? 0x80 : 0x00);
                fileId = (byte)(fileId | bSecAppId);
                if ((CreateFileRecUseISOFileID ?? false) == true)
                {
                    creUseISOFileId = 0x01;
                    creISOFileID = HexStringConverter.StringToByteArray(CreateFileRecISOFileID, MaskType.ALPHA_NUMERIC_);
                }
                else
                {
                    creUseISOFileId = 0x00;
                    creISOFileID = null;
                }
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
                else
                {
                    commMode = 0x00;
                }
                commMode = (byte)(commMode | (byte)((IsAddAccRgtChecked ?? false) == true ? 0x80 : 0x00));
                accessByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[1] = (byte)(bFileID[1] | accessByte);
                creRecordSize = HexStringConverter.StringToByteArray(CreateFileRecordSize, MaskType.ALPHA_NUMERIC_);
                creMaxRecords = HexStringConverter.StringToByteArray(CreateFileMaxRecords, MaskType.ALPHA_NUMERIC_);
               



                creDesData.ArgumentMap.Add("ISOOption", new List<object>() { creUseISOFileId, typeof(byte) });
                creDesData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                creDesData.ArgumentMap.Add("ISOFileID", new List<object>() { creISOFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                creDesData.ArgumentMap.Add("AccessBytes", new List<object>() { bFileID, typeof(byte[]) });
                creDesData.ArgumentMap.Add("RecordSize", new List<object>() { creRecordSize, typeof(byte[]) });
                creDesData.ArgumentMap.Add("MaxRecords", new List<object>() { creMaxRecords, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("EV2CreateCyclicRecordFile", creDesData);
            });
        }

        /// <summary>
        /// Sends option 0x01 with the TMI buffer under the activate command name.
        /// </summary>
        private void ExecuteActTMIColCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                byte option = 0x01;

                DesData creDesData = new DesData();
                creDesData.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                // The buffer text is converted inside the queued delegate, so the value current
                // when the delegate runs is sent.
                creDesData.ArgumentMap.Add("TMIBuffer", new List<object>() { HexStringConverter.StringToByteArray(TMIBufferVal, MaskType.ALPHA_NUMERIC_), typeof(byte[]) });
                m_provider.ExecuteDESFireCommand("EV2ActivateTMICol", creDesData);
            });
        }

        /// <summary>
        /// Mirrors the activate method with option 0x00 and the deactivate command name. It sends
        /// the same TMIBuffer key and value.
        /// </summary>
        private void ExecuteDeActTMIColCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                byte option = 0x00;

                DesData creDesData = new DesData();
                creDesData.ArgumentMap.Add("Option", new List<object>() { option, typeof(byte) });
                creDesData.ArgumentMap.Add("TMIBuffer", new List<object>() { HexStringConverter.StringToByteArray(TMIBufferVal, MaskType.ALPHA_NUMERIC_), typeof(byte[]) });
                m_provider.ExecuteDESFireCommand("EV2DeActivateTMICol", creDesData);
            });
        }

        /// <summary>
        /// Builds the transaction MAC file command. It uses the shared file number, communication
        /// mode and access nibbles, then adds the key bytes, key option and key version.
        /// </summary>
        private void ExecuteCreateTranMacCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                // commMode here comes only from the three-way mapping. This method never ORs in
                // the 0x80 additional-access-rights bit.
                byte commMode =0;
                byte accessByte = 0;
                byte[] bFileID = new byte[2];

                DesData creDesData = new DesData();
                byte fileId;
                fileId = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ALPHA_NUMERIC_);
                byte bSecAppId = (byte)((IsSecAppIdChecked ?? false) == true ? 0x80 : 0x00);
                fileId = (byte)(fileId | bSecAppId);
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
                else
                {
                    commMode = 0x00;
                }
                // Access packing is the same as in the other create methods: change and read-write
                // share byte 0, write and read share byte 1.
                accessByte = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[0] = (byte)(bFileID[0] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ALPHA_NUMERIC_);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                accessByte = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ALPHA_NUMERIC_);
                accessByte = (byte)(accessByte << 4);
                bFileID[1] = (byte)(bFileID[1] | accessByte);

                creDesData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                creDesData.ArgumentMap.Add("CommMode", new List<object>() { commMode, typeof(byte) });
                creDesData.ArgumentMap.Add("AccessBytes", new List<object>() { bFileID, typeof(byte[]) });
                // The key is converted to an array, while the option and version are each parsed
                // into one byte. All three are converted at execute time, so bad text fails inside
                // the queued delegate.
                creDesData.ArgumentMap.Add("TMKey", new List<object>() { HexStringConverter.StringToByteArray(TMKey, MaskType.ALPHA_NUMERIC_), typeof(byte[]) });
                creDesData.ArgumentMap.Add("TMKeyOpt", new List<object>() { HexStringConverter.StringToByte(TMKeyOpt, MaskType.ALPHA_NUMERIC_), typeof(byte) });
                creDesData.ArgumentMap.Add("TMKeyVer", new List<object>() { HexStringConverter.StringToByte(TMKeyVer, MaskType.ALPHA_NUMERIC_), typeof(byte) });

                // Hands the map to the provider under the TranMac command name. Nothing is
                // returned or checked here.
                m_provider.ExecuteDESFireCommand("EV2CreateTranMacFile", creDesData);
            });
        }

        #endregion

        #region Overridden Methods

        public override void Execute()
        {

        }

        /// <summary>
        /// Asked by every command in this class, so the provider alone decides whether all eight
        /// controls are enabled. The argument is ignored.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// Writes twenty-eight values in a fixed order straight from the fields, without going
        /// through the properties. Deserialize must read them back in exactly this order and with
        /// matching types, so a field added or moved here must change in both methods and makes
        /// earlier streams unreadable.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // The list objects themselves are written, not just the selections, so a restored
                // model shows the saved list entries.
                formatter.Serialize(stream, m_CreateFileID);
                formatter.Serialize(stream, m_SelectedCreateFileID);
                formatter.Serialize(stream, m_CreateFileCommType);
                formatter.Serialize(stream, m_SelectedCreateFileCommType);
                formatter.Serialize(stream, m_IsSecAppIdChecked);
                formatter.Serialize(stream, m_SelectedCreateFileReadAccess);
                formatter.Serialize(stream, m_SelectedCreateFileWriteAccess);
                formatter.Serialize(stream, m_SelectedCreateFileReadWriteAccess);
                formatter.Serialize(stream, m_SelectedCreateFileChangeAccess);
                formatter.Serialize(stream, m_CreateFileSize);
                formatter.Serialize(stream, m_CreateFileStdUseISOFileID);
                formatter.Serialize(stream, m_CreateFileStdISOFileID);
                formatter.Serialize(stream, m_CreateFileRecordSize);
                formatter.Serialize(stream, m_CreateFileMaxRecords);
                formatter.Serialize(stream, m_CreateFileRecUseISOFileID);
                formatter.Serialize(stream, m_CreateFileRecISOFileID);
                formatter.Serialize(stream, m_CreateFileValueISOFileID);
                formatter.Serialize(stream, m_CreateFileLowerLimit);
                formatter.Serialize(stream, m_CreateFileUpperLimit);
                formatter.Serialize(stream, m_CreateFileInitialValue);
                formatter.Serialize(stream, m_CreateFileLimitedCredit);
                formatter.Serialize(stream, m_CreateFileFreeGetValue);
                formatter.Serialize(stream, m_IsCreateValueFileUseISOFileIDChkd);
                formatter.Serialize(stream, m_IsAddAccRgtChecked);
                formatter.Serialize(stream, m_TMIBufferVal);
                formatter.Serialize(stream, m_TMKey);
                formatter.Serialize(stream, m_TMKeyOpt);
                formatter.Serialize(stream, m_TMKeyVer);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the twenty-eight values in the order Serialize wrote them and assigns each through
        /// its property. Every property therefore raises its change notification during the
        /// restore.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {

            try
            {
                // The list is replaced before its selection is set, so the restored selection
                // refers to the restored list.
                CreateFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCreateFileID = (string)formatter.Deserialize(stream);
                CreateFileCommType = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedCreateFileCommType = (string)formatter.Deserialize(stream);
                // The check states are cast to Nullable<bool>, so a saved null restores as null;
                // the execute methods then treat it as false.
                IsSecAppIdChecked = (Nullable<bool>)formatter.Deserialize(stream);
                SelectedCreateFileReadAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileWriteAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileReadWriteAccess = (string)formatter.Deserialize(stream);
                SelectedCreateFileChangeAccess = (string)formatter.Deserialize(stream);
                CreateFileSize = (string)formatter.Deserialize(stream);
                CreateFileStdUseISOFileID = (Nullable<bool>)formatter.Deserialize(stream);
                CreateFileStdISOFileID = (string)formatter.Deserialize(stream);
                CreateFileRecordSize = (string)formatter.Deserialize(stream);
                CreateFileMaxRecords = (string)formatter.Deserialize(stream);
                CreateFileRecUseISOFileID = (Nullable<bool>)formatter.Deserialize(stream);
                CreateFileRecISOFileID = (string)formatter.Deserialize(stream);
                CreateFileValueISOFileID = (string)formatter.Deserialize(stream);
                CreateFileLowerLimit = (string)formatter.Deserialize(stream);
                CreateFileUpperLimit = (string)formatter.Deserialize(stream);
                CreateFileInitialValue = (string)formatter.Deserialize(stream);
                CreateFileLimitedCredit = (Nullable<bool>)formatter.Deserialize(stream);
                CreateFileFreeGetValue = (Nullable<bool>)formatter.Deserialize(stream);
                IsCreateValueFileUseISOFileIDChkd = (Nullable<bool>)formatter.Deserialize(stream);
                IsAddAccRgtChecked = (Nullable<bool>)formatter.Deserialize(stream);
                TMIBufferVal = (string)formatter.Deserialize(stream);
                TMKey = (string)formatter.Deserialize(stream);
                TMKeyOpt = (string)formatter.Deserialize(stream);
                TMKeyVer = (string)formatter.Deserialize(stream);
            }
            catch(Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private Instance Variables
        /// <summary>
        /// Kept after construction but not read again once the provider is resolved.
        /// </summary>
        private IUnityContainer m_container = null;

        /// <summary>
        /// Resolved once in the constructor. It both executes the commands and answers
        /// CanExecuteCommand.
        /// </summary>
        private IProvider m_provider;

        //Create File Variables
        private ObservableCollection<string> m_CreateFileID;
        /// <summary>
        /// The communication-mode list. Its entries double as keys for the mode mapping in the
        /// execute methods.
        /// </summary>
        private ObservableCollection<string> m_CreateFileCommType;
        
        /// <summary>
        /// The selection and access fields start empty but are overwritten in the constructor
        /// before any command can run.
        /// </summary>
        private string m_SelectedCreateFileID = "";
        private string m_SelectedCreateFileCommType = "";
        private bool? m_IsSecAppIdChecked = false;
        private string m_SelectedCreateFileReadAccess = "";
        private string m_SelectedCreateFileWriteAccess = "";
        private string m_SelectedCreateFileReadWriteAccess = "";
        private string m_SelectedCreateFileChangeAccess = "";

        //Create Standard File
        private RelayCommand m_Cmd_CreateStdDataFileCommand;
        /// <summary>
        /// Shared by the standard and backup data file commands.
        /// </summary>
        private string m_CreateFileSize = "";
        private bool? m_CreateFileStdUseISOFileID = false;
        private string m_CreateFileStdISOFileID = "";

        //Create Backup File
        private RelayCommand m_Cmd_CreateBackupDataFileCommand;

        //Create Record File
        private RelayCommand m_Cmd_CreateLinearRecordFileCommand;
        private RelayCommand m_Cmd_CreateCyclicRecordFileCommand;
        /// <summary>
        /// Shared by the linear and cyclic record commands.
        /// </summary>
        private string m_CreateFileRecordSize = "";
        private string m_CreateFileMaxRecords = "";
        private bool? m_CreateFileRecUseISOFileID = false;
        private string m_CreateFileRecISOFileID = "";

        //Create Value File
        private RelayCommand m_Cmd_CreateValueFileCommand;
        /// <summary>
        /// The value-file inputs. The limits, the initial value and the two credit flags are sent
        /// by the value-file command.
        /// </summary>
        private string m_CreateFileValueISOFileID = "";
        private string m_CreateFileLowerLimit = "";
        private string m_CreateFileUpperLimit = "";
        private string m_CreateFileInitialValue = "";
        private bool? m_CreateFileLimitedCredit = false;
        private bool? m_CreateFileFreeGetValue = false;
        private bool? m_IsCreateValueFileUseISOFileIDChkd = false;

        //Transaction MAC
        private RelayCommand m_Cmd_ActTMIColCommand;
        private RelayCommand m_Cmd_DeActTMIColCommand;
        private RelayCommand m_Cmd_CreateTranMacCommand;
        /// <summary>
        /// Read by the five create commands other than TranMac.
        /// </summary>
        private bool? m_IsAddAccRgtChecked = false;
        /// <summary>
        /// Empty until the user enters a buffer value. It is converted as-is by both TMI commands.
        /// </summary>
        private string m_TMIBufferVal = "";
        private string m_TMKey = "";
        private string m_TMKeyOpt = "";
        private string m_TMKeyVer = "";
        #endregion
    }
}
