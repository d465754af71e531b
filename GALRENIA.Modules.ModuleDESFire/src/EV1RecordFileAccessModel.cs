/*
 * Runs record-file commands on a card through the provider taken from the Unity container: read,
 * write, clear, commit and abort. The file ID, comm type, offset, record count and record size are
 * entered as hex text. Each command's Execute queues a delegate on the model's Dispatcher. That
 * delegate builds a DesData argument map from the current property values and calls the provider
 * by command name, and all five commands share one CanExecute check. A read is repeated while the
 * card reports more data, and the pieces are joined into RecFileAccessData, which a write then
 * sends as its data. Serialize and Deserialize persist the file ID list, both selections, the
 * offset, the length and the record count in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using ActionService;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities;


namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1RecordFileAccessModel : BaseModel, IEV1RecordFileAccessModel
    {
        #region Member
        /// <summary>
        /// Resolved once in the constructor under the name "Provider". Every card call and the
        /// shared CanExecute check go through it.
        /// </summary>
        readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private ObservableCollection<string> m_RecordFileAccessFileID;
        private string m_SelectedRecordFileAccessFileID;
        private string m_SelectedFileCmdRecordCommType;
        /// <summary>
        /// Hex text converted to a byte array and sent as the Offset argument of both read and
        /// write.
        /// </summary>
        private string m_RecordFileAccessOffset;
        private string m_RecordFileNoofRecords;
        private string m_RecordFileLength;
        private string m_DataFileAccessData;
        /// <summary>
        /// Hex text shared by read and write: a read replaces it with the bytes received, and a
        /// write sends whatever text it holds at that moment.
        /// </summary>
        private string m_RecFileAccessData;

        private RelayCommand m_Cmd_ReadRecordCommand;
        private RelayCommand m_Cmd_WriteRecordCommand;
        private RelayCommand m_Cmd_ClearRecordCommand;
        private RelayCommand m_Cmd_CommitCommand;
        private RelayCommand m_Cmd_AbortCommand;
        #endregion
        #region Constructor
        public EV1RecordFileAccessModel(IUnityContainer container)
            : base("Record File Access", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");


            // The loop body runs only for i = 0, so the list holds the single entry "00", and that
            // entry becomes the selected file ID.
            m_RecordFileAccessFileID = new ObservableCollection<string>();
            for (int i = 0; i < 1; i++)
                m_RecordFileAccessFileID.Add(String.Format("{0:X2}", (byte)i));
            m_SelectedRecordFileAccessFileID = m_RecordFileAccessFileID.First();
            // Starts at the first entry of the shared comm-type list. The read and write commands
            // map only the exact strings "Plain", "Plain + Maced" and "Fully Encipherd" to a mode
            // byte, so any other text is sent as 0x00.
            m_SelectedFileCmdRecordCommType = StaticViewModel.Instance.FileCmdDataCommType.First();
            // All three hex fields start at "000000" until the user or Deserialize sets them.
            m_RecordFileAccessOffset = "000000";
            m_RecordFileNoofRecords = "000000";
            m_RecordFileLength = "000000";
        }
        #endregion
        #region Properties
        public override void Execute()
        {
        }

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

        public string SelectedFileCmdRecordCommType
        {
            get { return m_SelectedFileCmdRecordCommType; }
            set
            {
                m_SelectedFileCmdRecordCommType = value;
                Notify("SelectedFileCmdRecordCommType");
            }
        }

        public string RecordFileAccessOffset
        {
            get { return m_RecordFileAccessOffset; }
            set
            {
                m_RecordFileAccessOffset = value;
                Notify("RecordFileAccessOffset");
            }
        }

        public string RecordFileNoofRecords
        {
            get { return m_RecordFileNoofRecords; }
            set
            {
                m_RecordFileNoofRecords = value;
                Notify("RecordFileNoofRecords");
            }
        }

        public string RecordFileLength
        {
            get { return m_RecordFileLength; }
            set
            {
                m_RecordFileLength = value;
                Notify("RecordFileLength");
            }
        }

        public string DataFileAccessData
        {
            get { return m_DataFileAccessData; }
            set
            {
                m_DataFileAccessData = value;
                Notify("DataFileAccessData");
            }
        }

        public string RecFileAccessData
        {
            get { return m_RecFileAccessData; }
            set
            {
                m_RecFileAccessData = value;
                Notify("RecFileAccessData");
            }
        }

        /// <summary>
        /// Writes six objects in a fixed order: the file ID list, the selected file ID, the comm
        /// type, the offset, the length and the record count. Deserialize reads them back in
        /// exactly this order, so changing either side alone shifts every later value. A null file
        /// ID or comm type is replaced by the last entry of its list. RecFileAccessData and
        /// DataFileAccessData are not stored.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, RecordFileAccessFileID);
                formatter.Serialize(stream, SelectedRecordFileAccessFileID == null ? RecordFileAccessFileID.Last() : SelectedRecordFileAccessFileID);
                formatter.Serialize(stream, SelectedFileCmdRecordCommType == null ? StaticViewModel.Instance.FileCmdDataCommType.Last() : SelectedFileCmdRecordCommType);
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
        /// Assigns through the properties, so each restored value raises its change notification.
        /// The casts expect the stream layout written by Serialize, with length before record
        /// count.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                RecordFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedRecordFileAccessFileID = (String)formatter.Deserialize(stream);
                SelectedFileCmdRecordCommType = (String)formatter.Deserialize(stream);
                RecordFileAccessOffset = (String)formatter.Deserialize(stream);
                RecordFileLength = (String)formatter.Deserialize(stream);
                RecordFileNoofRecords = (String)formatter.Deserialize(stream);
            }
            catch (Exception)
            {

                throw;
            }
        }
        #endregion

        #region Command Implementation
        /// <summary>
        /// Each of the five commands is built on first access and then reused from its field.
        /// </summary>
        public ICommand Cmd_DESReadRecordCommand
        {
            get
            {
                return m_Cmd_ReadRecordCommand ??
                       (m_Cmd_ReadRecordCommand = new RelayCommand(ExecuteReadRecordCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESWriteRecordCommand
        {
            get
            {
                return m_Cmd_WriteRecordCommand ??
                       (m_Cmd_WriteRecordCommand = new RelayCommand(ExecuteWriteRecordCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESClearRecordCommand
        {
            get
            {
                return m_Cmd_ClearRecordCommand ??
                       (m_Cmd_ClearRecordCommand = new RelayCommand(ExecuteClearRecordCommand, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESCommitCommand
        {
            get
            {
                return m_Cmd_CommitCommand ??
                       (m_Cmd_CommitCommand = new RelayCommand(ExecuteCommitCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESAbortCommand
        {
            get
            {
                return m_Cmd_AbortCommand ??
                       (m_Cmd_AbortCommand = new RelayCommand(ExecuteAbortCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// All five commands share this check, so the provider's DESFire answer enables or disables
        /// them together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }
        #endregion

        /// <summary>
        /// Runs later on the Dispatcher, so the file ID, comm type and hex fields are read when the
        /// delegate executes, including any edits made after the click.
        /// </summary>
        private void ExecuteReadRecordCommand(Object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new ThreadStart(delegate
                                        {
                                            var desData = new DesData();
                                            var fileId = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.HexString);
                                            byte CommMode = 0x00;
                                            int Address = 0x00;

                                            // The mode byte is 0x00 for "Plain", 0x10 for "Plain +
                                            // Maced" and 0x30 for "Fully Encipherd". Text matching
                                            // none of them keeps the starting 0x00.
                                            if (SelectedFileCmdRecordCommType == "Plain")
                                            {
                                                CommMode = 0x00;
                                            }
                                            else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                                            {
                                                CommMode = 0x10;
                                            }
                                            else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                                            {
                                                CommMode = 0x30;
                                            }
                                            // Each of these byte arrays is sent whole to the
                                            // provider. An offset shorter than three bytes
                                            // skips the Address lines below.
                                            var byteOffsetRecord = HexStringConverter.StringToByteArray(RecordFileAccessOffset, MaskType.HexString);
                                            var byteNoofrecord = HexStringConverter.StringToByteArray(RecordFileNoofRecords, MaskType.HexString);
                                            var byteLength = HexStringConverter.StringToByteArray(RecordFileLength, MaskType.HexString);
                                            // This first CommMode entry is replaced inside the
                                            // loop after each accepted reply.
                                            desData.ArgumentMap.Add("CommMode", new List<object>() { CommMode, typeof(byte) });
                                            desData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                                            desData.ArgumentMap.Add("Offset", new List<object>() { byteOffsetRecord, typeof(byte[]) });
                                            desData.ArgumentMap.Add("NoofRecords", new List<object>() { byteNoofrecord, typeof(byte[]) });
                                            desData.ArgumentMap.Add("RecordSize", new List<object>() { byteLength, typeof(byte[]) });

                                            // Byte 0 of the offset ends up as the lowest byte. For
                                            // example, {0x20, 0x00, 0x00} gives 0x000020 = 32, and
                                            // dividing by 16 gives Address = 2.
                                            if (byteOffsetRecord.Length >= 3)
                                            {
                                                Address |= byteOffsetRecord[2];
                                                Address = (Address << 8) | byteOffsetRecord[1];
                                                Address = (Address << 8) | byteOffsetRecord[0];
                                                Address = Address / 16;
                                            }

                                            DesData returnData;
                                            // One-byte placeholder that the first accepted reply
                                            // resizes to that reply's exact length. bFirst records
                                            // whether any reply was kept.
                                            byte[] RecordBytes = new byte[1];
                                            bool bFirst = false;

                                            // Reads repeat while the card answers with status
                                            // 0x71, which the loop treats as more data to follow.
                                            // Each reply with status 0x00 or 0x71 is appended in
                                            // arrival order. If the first reply has any other
                                            // status, the output is left empty.
                                            do
                                            {
                                                // A later reply with any status other than 0x00 or
                                                // 0x71 ends the loop and keeps the bytes gathered so
                                                // far.
                                                returnData = m_provider.ExecuteDESFireCommand("ReadRecord", desData);
                                                if ((returnData.Status == 0x00) || (returnData.Status == 0x71))
                                                {
                                                    // The first item under "RxData" must be a byte array
                                                    // or the cast throws. Clone puts the reply into a
                                                    // new array before it is copied into RecordBytes.
                                                    byte[] transmitData = (byte[])((byte[])(returnData.ArgumentMap["RxData"][0]) as byte[]).Clone();
                                                    if (!bFirst)
                                                    {
                                                        Array.Resize(ref RecordBytes, transmitData.Length);
                                                        bFirst = true;
                                                        Array.Copy(transmitData, 0, RecordBytes, 0, transmitData.Length);
                                                    }
                                                    else
                                                    {
                                                        // Later replies are appended after the bytes already
                                                        // held. With 4 bytes held and a 3-byte reply,
                                                        // RecordlenIdx is 4, the array grows to 7 and the
                                                        // new bytes land at indexes 4 to 6.
                                                        var RecordlenIdx = RecordBytes.Length;
                                                        Array.Resize(ref RecordBytes, RecordBytes.Length + transmitData.Length);
                                                        Array.Copy(transmitData, 0, RecordBytes, RecordlenIdx, transmitData.Length);
                                                    }
                                                    // Sets bit 0x02 in the mode for every further
                                                    // ReadRecord in this loop, so 0x30 becomes 0x32 and
                                                    // 0x00 becomes 0x02. The bit stays set because
                                                    // CommMode is only ORed from here on. The old entry
                                                    // is removed before the new one is added under the
                                                    // same key.
                                                    desData.ArgumentMap.Remove("CommMode");
                                                    CommMode |= 0x02;
                                                    desData.ArgumentMap.Add("CommMode", new List<object>() { CommMode, typeof(byte) });
                                                }

                                            } while (returnData.Status == 0x71);

                                            string convertstring1 = HexStringConverter.ByteArrayToString2(RecordBytes, MaskType.HexString);
                                            convertstring1 = convertstring1.Substring(0);
                                            // When no reply was accepted, RecFileAccessData is
                                            // cleared instead of keeping the text of an earlier
                                            // read.
                                            RecFileAccessData = bFirst ? convertstring1 : String.Empty;
                                        })

                );

        }


        /// <summary>
        /// Sends the file ID, the mode, the offset, a three-byte length and the RecFileAccessData
        /// bytes. The record count and record size fields are not part of this request, and the
        /// reply is not read.
        /// </summary>
        private void ExecuteWriteRecordCommand(Object arg)
        {

            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new ThreadStart(delegate
                                            {

                                                var desData = new DesData();
                                                var fileId = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.HexString);
                                                byte CommMode = 0x00;
                                                // Uses the same string-to-mode mapping as the read
                                                // command, without the 0x02 bit added during reads.
                                                if (SelectedFileCmdRecordCommType == "Plain")
                                                {
                                                    CommMode = 0x00;
                                                }
                                                else if (SelectedFileCmdRecordCommType == "Plain + Maced")
                                                {
                                                    CommMode = 0x10;
                                                }
                                                else if (SelectedFileCmdRecordCommType == "Fully Encipherd")
                                                {
                                                    CommMode = 0x30;
                                                }
                                                var byteOffsetRecord = HexStringConverter.StringToByteArray(RecordFileAccessOffset, MaskType.HexString);
                                                desData.ArgumentMap.Add("CommMode", new List<object>() { CommMode, typeof(byte) });
                                                desData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                                                desData.ArgumentMap.Add("Offset", new List<object>() { byteOffsetRecord, typeof(byte[]) });
                                                // The data text is placed after a "0x" prefix before
                                                // conversion. When RecFileAccessData is null, the
                                                // string stays "0x" and len stays 0.
                                                string writeSt = "0x";
                                                int len = 0;
                                                if (RecFileAccessData != null)
                                                {
                                                    writeSt = writeSt.Insert(2, RecFileAccessData);
                                                    // len is the byte count rounded up from the number
                                                    // of hex characters. For example, "ABCDE" has 5
                                                    // characters, giving (5 + 1) / 2 = 3.
                                                    if (RecFileAccessData.Length % 2 == 0)
                                                        len = RecFileAccessData.Length / 2;
                                                    else
                                                        len = (RecFileAccessData.Length + 1) / 2;
                                                }

                                                // The length is sent low byte first. For example,
                                                // len = 300 (0x12C) gives {0x2C, 0x01, 0x00}, and
                                                // any bits above the third byte are dropped.
                                                byte[] len3bytes = { 0, 0, 0 };
                                                len3bytes[0] = (byte)(len & 0xFF);
                                                len3bytes[1] = (byte)((len & 0xFF00) >> 8);
                                                len3bytes[2] = (byte)((len & 0xFF0000) >> 16);
                                                desData.ArgumentMap.Add("Length", new List<object>() { len3bytes, typeof(byte[]) });
                                                byte[] byteData = HexStringConverter.StringToByteArray(writeSt, MaskType.HexString);
                                                desData.ArgumentMap.Add("WriteDataBytes", new List<object>() { byteData, typeof(byte[]) });
                                                m_provider.ExecuteDESFireCommand("WriteRecord", desData);
                                            })

                    );

        }

        /// <summary>
        /// Sends only the selected file ID. The comm mode, offset and data fields play no part in a
        /// clear.
        /// </summary>
        private void ExecuteClearRecordCommand(Object arg)
        {

            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new ThreadStart(delegate
                                            {
                                                var desData = new DesData();
                                                var fileId = HexStringConverter.StringToByte(SelectedRecordFileAccessFileID, MaskType.HexString);
                                                desData.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                                                m_provider.ExecuteDESFireCommand("ClearRecord", desData);
                                            })

                    );

        }

        /// <summary>
        /// Commit sends an empty argument map and does not read the returned DesData, so no
        /// property changes.
        /// </summary>
        private void ExecuteCommitCommand(Object arg)
        {

            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new ThreadStart(delegate
                                            {
                                                var desData = new DesData();
                                                m_provider.ExecuteDESFireCommand("Commit", desData);
                                            })

                    );

        }

        /// <summary>
        /// Same shape as the commit command, sent under the name "Abort" with an empty argument map
        /// and no use of the reply.
        /// </summary>
        private void ExecuteAbortCommand(Object arg)
        {

            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new ThreadStart(delegate
                                            {
                                                var desData = new DesData();
                                                m_provider.ExecuteDESFireCommand("Abort", desData);
                                            })

                    );

        }


    }
}
