/*
 * Holds the inputs for reading and writing a DESFire data file (file ID, communication mode,
 * offset, length and hex data) and sends them to the card through the IProvider resolved from the
 * container. Each of the four commands (ReadData, WriteData, Commit, Abort) queues a delegate on
 * the model's Dispatcher. That delegate fills a fresh DesData ArgumentMap from the current
 * property values and calls ExecuteDESFireCommand with the command name. ReadData repeats its call
 * while the card answers status 113 and joins the returned chunks into one hex string. Serialize
 * and Deserialize save and restore five of the input values, and both must use the same order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1DataFileAccessModel : BaseModel, IEV1DataFileAccessModel
    {
        #region private

        /// <summary>
        /// Resolved once in the constructor under the name "Provider"; every command uses it, and
        /// so does the shared CanExecute check.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private ObservableCollection<string> m_DataFileAccessFileID;
        private string m_SelectedDataFileAccessFileID;
        private string m_SelectedFileCmdDataCommType;
        private string m_DataFileAccessOffset;
        private string m_DataFileAccessLength;
        private string m_DataFileAccessData;

        private RelayCommand m_Cmd_ReadDataCommand;
        private RelayCommand m_Cmd_WriteDataCommand;
        private RelayCommand m_Cmd_CommitCommand;
        private RelayCommand m_Cmd_AbortCommand;    
      
        #endregion  

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">UnityContainer</param>
        public EV1DataFileAccessModel(IUnityContainer container)
            : base("Data File Access", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_DataFileAccessFileID = new ObservableCollection<string>();
            // The loop runs once, so the list holds a single entry, "00" (byte 0 formatted as two
            // upper-case hex digits).
            for (int i = 0; i < 1; i++)
            {
                m_DataFileAccessFileID.Add(string.Format("{0:X2}", (Byte)i));
            }
            // Starts the selection on "00", the only entry, so the file ID is never null on a new
            // model.
            m_SelectedDataFileAccessFileID = m_DataFileAccessFileID.First();
            // First() throws if the shared communication-type list is empty, so that list must be
            // filled before this model is built.
            m_SelectedFileCmdDataCommType = StaticViewModel.Instance.FileCmdDataCommType.First();
            // The offset and length are six-character zero strings that HexStringConverter parses
            // when a command runs.
            m_DataFileAccessOffset = "000000";
            m_DataFileAccessLength = "000000"; 
        }

        /// <summary>
        /// Left empty; card operations run only through the four commands below.
        /// </summary>
        public override void Execute() { }       

        /// <summary>
        /// File ID Combo Box list
        /// </summary>
        public ObservableCollection<string> DataFileAccessFileID
        {
            get { return m_DataFileAccessFileID; }
            set
            {
                m_DataFileAccessFileID = value;
                // Notify is raised with the exact property name after each store so that bound
                // controls refresh. A renamed property needs the matching string here.
                Notify(@"DataFileAccessFileID");
            }
        }

        /// <summary>
        /// Selected File ID
        /// </summary>
        public string SelectedDataFileAccessFileID
        {
            get { return m_SelectedDataFileAccessFileID; }
            set
            {
                m_SelectedDataFileAccessFileID = value;
                Notify(@"SelectedDataFileAccessFileID");
            }
        }       

        /// <summary>
        /// Selected Data Communication Type
        /// </summary>
        public string SelectedFileCmdDataCommType
        {
            get { return m_SelectedFileCmdDataCommType; }
            set
            {
                m_SelectedFileCmdDataCommType = value;
                Notify(@"SelectedFileCmdDataCommType");
            }
        }

        /// <summary>    
        /// DataFileAccessOffset
        /// </summary>
        public string DataFileAccessOffset
        {
            get { return m_DataFileAccessOffset; }
            set
            {
                m_DataFileAccessOffset = value;
                Notify(@"DataFileAccessOffset");
            }

        }

        /// <summary>
        /// DataFileAccessLength
        /// </summary>
        public string DataFileAccessLength
        {
            get { return m_DataFileAccessLength; }
            set
            {
                m_DataFileAccessLength = value;
                Notify(@"DataFileAccessLength");
            }

        }

        /// <summary>
        ///DataFileAccessData
        /// </summary>
        public string DataFileAccessData
        {
            get { return m_DataFileAccessData; }
            set
            {
                m_DataFileAccessData = value;
                Notify(@"DataFileAccessData");
            }

        }

        /// <summary>
        /// WSerialize
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, DataFileAccessFileID);
                // When nothing is selected, the last list entry is written instead, so the stream
                // never holds a null file ID. Last() throws if the list is empty.
                formatter.Serialize(stream, SelectedDataFileAccessFileID == null ? DataFileAccessFileID.Last() : SelectedDataFileAccessFileID);
                // Falls back in the same way to the last entry of the shared communication-type
                // list.
                formatter.Serialize(stream, SelectedFileCmdDataCommType == null ? StaticViewModel.Instance.FileCmdDataCommType.Last() : SelectedFileCmdDataCommType);               
                // The data text is not written, so a restored model keeps whatever
                // DataFileAccessData it already held.
                formatter.Serialize(stream, DataFileAccessOffset);
                formatter.Serialize(stream, DataFileAccessLength);               
            }
            catch (Exception)
            {               
                // Rethrows the original exception unchanged, with its stack trace kept.
                throw;
            }
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Values are read back in the order Serialize wrote them and are assigned through
                // the properties, so change notifications fire. A stream written in a different
                // order fails at these casts with InvalidCastException.
                DataFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDataFileAccessFileID = (string)formatter.Deserialize(stream);
                SelectedFileCmdDataCommType = (string)formatter.Deserialize(stream);
                DataFileAccessOffset = (string)formatter.Deserialize(stream);
                DataFileAccessLength = (string)formatter.Deserialize(stream);                
            }
            catch (Exception)
            {            
                throw;
            }
        }
              
        /// <summary>
        /// Command for DESFire ReadData
        /// </summary>
        public ICommand Cmd_DESReadDataCommand
        {
            get
            {
                // Created on first access and then cached, so a binding always gets the same
                // command instance.
                return m_Cmd_ReadDataCommand ?? (m_Cmd_ReadDataCommand = new RelayCommand(ExecuteReadDataCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Command for  EV1 writedata
        /// </summary>
        public ICommand Cmd_DESWriteDataCommand
        {
            get
            {
                return m_Cmd_WriteDataCommand ?? (m_Cmd_WriteDataCommand = new RelayCommand(ExecuteWriteDataCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Command for DESfire Commit
        /// </summary>
        public ICommand Cmd_DESCommitCommand
        {
            get
            {
                return m_Cmd_CommitCommand ?? (m_Cmd_CommitCommand = new RelayCommand(ExecuteCommitCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Command for DESFire Abort
        /// </summary>
        public ICommand Cmd_DESAbortCommand
        {
            get
            {
                return m_Cmd_AbortCommand ?? (m_Cmd_AbortCommand = new RelayCommand(ExecuteAbortCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// CanExecute Command.
        /// </summary>
        /// <param name="arg">Can be used if Command.Execute(object) has parameters.</param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // All four commands share this check, so they are enabled or disabled together, based
            // only on the provider's state.
            return m_provider.CanExecuteDESFireCommand();
        }

        /// <summary>
        ///  Execute the ReadData Command
        /// </summary>
        /// <param name="args"></param>
        private void ExecuteReadDataCommand(object arg)
        {
            // BeginInvoke queues the work and returns at once. The card exchange then runs later
            // on the thread that owns this Dispatcher and reads the property values as they are at
            // that moment.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            (ThreadStart)delegate()
            {
                //Declare 
                DesData desData;

                //Initialize
                desData = new DesData();

                //Convert to byteArray
                byte fileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.Mask8);
                // Maps the communication text to the mode byte: "Plain" to 0, "Plain + Maced" to
                // 0x10 and "Fully Encipherd" to 0x30. Any other text leaves 0.
                byte tempCommMode = 0;

                // CommMode
                if (SelectedFileCmdDataCommType == "Plain")
                { tempCommMode = 0; }
                else if (SelectedFileCmdDataCommType == "Plain + Maced")
                { tempCommMode = 0x10; }
                else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                { tempCommMode = 0x30; }

                // Offset
                byte[] offset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.Mask8);

                // Despite its name, this holds the number of bytes to read, parsed from the Length
                // text.
                byte[] writelen = HexStringConverter.StringToByteArray(DataFileAccessLength, MaskType.Mask8);

                // Add parameters to Dict list
                desData.ArgumentMap.Add(@"CommMode", new List<object> { tempCommMode, typeof(Byte) });
                // Each entry is a two-element list holding the value and its Type. The key names
                // are what ExecuteDESFireCommand receives.
                desData.ArgumentMap.Add(@"FileID", new List<object> { fileId, typeof(Byte) });
                desData.ArgumentMap.Add(@"Offset", new List<object> { offset, typeof(Byte[]) });
                desData.ArgumentMap.Add(@"Length", new List<object> { writelen, typeof(Byte[]) });
                    
                //Calling Executecommand
                byte[] dataBuffer = { 0 };
                // Marks whether the first chunk has arrived, so that it replaces the one-byte
                // placeholder instead of being appended to it.
                bool blockFound = false;
                DesData response;
                do
                {
                    response = (DesData)m_provider.ExecuteDESFireCommand(@"ReadData", desData);
                    // Both status 0 and status 113 are treated as carrying data. With any other
                    // status the loop stops after this call, and the text box shows the one-byte
                    // placeholder.
                    if (response.Status == 0 || response.Status == 113)
                    {
                        // A response without RxData adds nothing. If its status is 113, the loop
                        // still calls again with unchanged arguments.
                        if (response.ArgumentMap[@"RxData"][0] != null)
                        {
                            // Clone gives a separate array, so the chunk stays intact if the
                            // response's buffer is reused.
                            byte[] dataBuffer2 = (byte[])(response.ArgumentMap[@"RxData"][0] as byte[]).Clone();

                            if (blockFound == false)
                            {
                                // The first chunk sets the buffer size. For example, a 40-byte
                                // chunk turns the {0} placeholder into a 40-byte buffer.
                                Array.Resize(ref dataBuffer, dataBuffer2.Length);
                                blockFound = true;
                                // Then Only copy the Data Buffer
                                Array.Copy(dataBuffer2, 0, dataBuffer, 0, dataBuffer2.Length);
                            }
                            else
                            {
                                // Later chunks are appended at the old end. For example, a 40-byte
                                // buffer plus a 20-byte chunk is resized to 60, and the chunk is
                                // copied starting at index 40.
                                int uistartbuffer = dataBuffer.Length;
                                Array.Resize(ref dataBuffer, dataBuffer.Length + dataBuffer2.Length);
                                Array.Copy(dataBuffer2, 0, dataBuffer, uistartbuffer, dataBuffer2.Length);
                            }

                            // Each follow-up call carries CommMode with bit 0x02 set, for example
                            // 0x10 becomes 0x12 and 0 becomes 0x02. The old entry is removed first
                            // so the key appears only once.
                            desData.ArgumentMap.Remove(@"CommMode");
                            tempCommMode |= 0x02;
                            desData.ArgumentMap.Add(@"CommMode", new List<object> { tempCommMode, typeof(Byte) });
                        }
                    }
                } while (response.Status == 113);

                // Display the result in TextBox
                string stTemp = HexStringConverter.ByteArrayToString2(dataBuffer, MaskType.Mask8);
                stTemp = stTemp.Substring(0);
                // Assigning through the property notifies the bound text box of the joined hex
                // string.
                DataFileAccessData = stTemp;
                      
            });
        }

        /// <summary>
        ///  Execute the WriteData Command
        /// </summary>
        /// <param name="args"></param> 
        private void ExecuteWriteDataCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            (ThreadStart)delegate()
            {
                //Declare 
                DesData desData;

                //Initialize
                desData = new DesData();

                //Convert to byteArray
                byte fileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.Mask8);
                // Uses the same text-to-byte mapping as ReadData, again defaulting to 0.
                byte tempCommMode = 0;               

                // CommMode
                if (SelectedFileCmdDataCommType == "Plain")
                { tempCommMode = 0; }
                else if (SelectedFileCmdDataCommType == "Plain + Maced")
                { tempCommMode = 0x10; }
                else if (SelectedFileCmdDataCommType == "Fully Encipherd")
                { tempCommMode = 0x30; }

                // Offset
                byte[] offset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.Mask8);
               
                // Length
                string wildString = "";
                byte[] writelen;
                int uiWrLength = 0;

                // With no data entered, the length stays 0 and an empty string is converted for
                // WriteDataBytes.
                if (DataFileAccessData != null)
                {
                    wildString = wildString.Insert(0, DataFileAccessData);
                    // The byte count rounds up for an odd number of hex characters. For example,
                    // "ABCD" gives 2 and "ABCDE" gives (5+1)/2 = 3.
                    if (DataFileAccessData.Length % 2 == 0)
                    {
                        uiWrLength = (DataFileAccessData.Length) / 2;
                    }
                    else
                    {
                        uiWrLength = (DataFileAccessData.Length + 1) / 2;
                    }
                }

                // Packs the count into three bytes, lowest first. For example, 300 = 0x012C
                // becomes {0x2C, 0x01, 0x00}, and bits above 0xFFFFFF are dropped.
                writelen = new byte[] { (byte)(uiWrLength & 0x0000FF), (byte)((uiWrLength & 0x00FF00) >> 8), (byte)((uiWrLength & 0xFF0000) >> 16), };

                // Add parameters to Dict list
                desData.ArgumentMap.Add(@"CommMode", new List<object> { tempCommMode, typeof(Byte) });
                desData.ArgumentMap.Add(@"FileID", new List<object> { fileId, typeof(Byte) });
                desData.ArgumentMap.Add(@"Offset", new List<object> { offset, typeof(Byte[]) });
                desData.ArgumentMap.Add(@"Length", new List<object> { writelen, typeof(Byte[]) });

                // Convert Write Data Bytes
                byte[] writeDataBytes = HexStringConverter.StringToByteArray(wildString, MaskType.Mask8);   
                // Unlike ReadData, the length here comes from the data text and not from the
                // Length field.
                desData.ArgumentMap.Add(@"WriteDataBytes", new List<object> { writeDataBytes, typeof(byte[]) });
                
                //Calling Executecommand
                m_provider.ExecuteDESFireCommand(@"WriteData", desData);

            });
        }

        /// <summary>
        /// Commit Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCommitCommand(object arg)
        {
            // Commit and Abort send an empty DesData with no arguments; only the command name
            // differs.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                       (ThreadStart)delegate()
                       {
                           //Declare 
                           DesData desData;

                           //Initialize
                           desData = new DesData();

                           //Calling Executecommand
                           m_provider.ExecuteDESFireCommand(@"Commit", desData);

                       });
        }

        /// <summary>
        /// Abort Command
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAbortCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
             (ThreadStart)delegate()
             {
                 //Declare 
                 DesData desData;

                 //Initialize
                 desData = new DesData();

                 //Calling Executecommand
                 m_provider.ExecuteDESFireCommand(@"Abort", desData);

             });
        }   
    }
}
