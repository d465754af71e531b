/*
 * Backs a data read/write screen for a tag's files. The user picks a file ID and a communication
 * mode and types hex offset, length and data, and two relay commands turn those strings into an
 * argument packet for the provider's "Read Data" or "Write Data" command; the provider is resolved
 * from the Unity container. Both commands queue their work on the dispatcher, map the picked file
 * ID and mode to bytes in the same way, and are enabled only when the provider's
 * CanExecuteNtagi2cCommand allows it. Reading repeats the call while the provider answers with
 * status 0x71, joins every received chunk, and shows the joined bytes as hex in
 * DataFileAccessData. Writing takes its bytes and its length from that same property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// NtagModel
    /// </summary>
    internal class NTAG413DNADataAccessModel : BaseModel, INTAG413DNADataAccessModel
    {
        #region Construction/Destruction

        /// <summary>
        /// NtagModel
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public NTAG413DNADataAccessModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Data Access ", container)
        {
            // The provider is looked up by its registered name "Ntagi2cProvider", and every
            // command in this class goes through this one instance. If Unity cannot resolve that
            // name, the constructor throws.
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            m_DataFileAccessFileID = new ObservableCollection<string>();
            // Insertion order matters: First() below makes "E104" the default pick. The command
            // handlers recognise only "E104" and "E103", matched by these exact strings.
            m_DataFileAccessFileID.Add("E104");   // NDEF File ID 
            m_DataFileAccessFileID.Add("E103");   // CC File ID
            m_SelectedDataFileAccessFileID = m_DataFileAccessFileID.First();

            m_CommTypeList = new ObservableCollection<string>();
            m_CommTypeList.Add("Plain");
            m_CommTypeList.Add("Plain + Maced");
            m_CommTypeList.Add("Fully Enciphered");
            // "Plain" becomes the default mode. Both command handlers match these three literals,
            // so renaming an entry here without changing them makes that entry fall back to mode
            // byte 0x00.
            m_SelectedCommType = m_CommTypeList.First();

            // Six hex digits start the offset and length at three zero bytes. The read handler
            // indexes the parsed offset up to element 2, so the offset text must yield at least
            // three bytes.
            m_DataFileAccessOffset = "000000";
            m_DataFileAccessLength = "000000";
        }

        #endregion //Construction/Destruction

        #region Public Properties

        /// <summary>
        /// Created on first access and then cached, so bindings always get the same RelayCommand.
        /// Its enabled state comes from CanExecuteCommand, which both commands share.
        /// </summary>
        public ICommand Cmd_ReadDataCommand
        {
            get
            {
                return m_Cmd_ReadDataCommand ?? (m_Cmd_ReadDataCommand = new RelayCommand(ExecuteReadDataCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_WriteDataCommand
        {
            get
            {
                return m_Cmd_WriteDataCommand ?? (m_Cmd_WriteDataCommand = new RelayCommand(ExecuteWriteDataCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// DataFileAccessFileID
        /// </summary>
        public ObservableCollection<string> DataFileAccessFileID
        {
            get
            {
                return m_DataFileAccessFileID;
            }
            set
            {
                // Replacing the list does not change SelectedDataFileAccessFileID, so a selection
                // that is not in the new list stays in effect. Every setter passes its own
                // property name to Notify, and that string must match the property name for bound
                // controls to refresh.
                m_DataFileAccessFileID = value;
                Notify("DataFileAccessFileID");
            }
        }

        /// <summary>
        /// SelectedDataFileAccessFileID
        /// </summary>
        public string SelectedDataFileAccessFileID
        {
            get
            {
                return m_SelectedDataFileAccessFileID;
            }
            set
            {
                // Both commands compare this value with the literals "E104" and "E103"; any other
                // value leaves the file number string empty.
                m_SelectedDataFileAccessFileID = value;
                Notify("SelectedDataFileAccessFileID");
            }
        }

        /// <summary>
        /// Communication Type List
        /// </summary>
        public ObservableCollection<string> CommTypeList
        {
            get
            {
                return m_CommTypeList;
            }
            set
            {
                m_CommTypeList = value;
                Notify("CommTypeList");
            }
        }

        /// <summary>
        /// Selected Communication Mode
        /// </summary>
        public string SelectedCommType
        {
            get
            {
                return m_SelectedCommType;
            }
            set
            {
                // Unrecognised text is treated like "Plain" and sent as mode byte 0x00.
                m_SelectedCommType = value;
                Notify("SelectedCommType");
            }
        }

        /// <summary>
        /// DataFileAccessOffset
        /// </summary>
        public String DataFileAccessOffset
        {
            get
            {
                return m_DataFileAccessOffset;
            }
            set
            {
                // Both the read and the write parse this as hex straight into the Offset byte
                // array, with no range check in this class.
                m_DataFileAccessOffset = value;
                Notify("DataFileAccessOffset");
            }
        }

        /// <summary>
        /// DataFileAccessLength
        /// </summary>
        public String DataFileAccessLength
        {
            get
            {
                return m_DataFileAccessLength;
            }
            set
            {
                // Only the read command uses this; the write command derives its own length from
                // the data text instead.
                m_DataFileAccessLength = value;
                Notify("DataFileAccessLength");
            }
        }

        /// <summary>
        /// DataFileAccessData
        /// </summary>
        public String DataFileAccessData
        {
            get
            {
                return m_DataFileAccessData;
            }
            set
            {
                // The read command sets this to the hex of the received bytes, or clears it to an
                // empty string when the read ends with a status other than 0x00. The write command
                // takes its payload from here.
                m_DataFileAccessData = value;
                Notify("DataFileAccessData");
            }
        }

        #endregion //Public Properties

        #region Private Methods

        private void ExecuteReadDataCommand(object arg)
        {
            // Queues the whole read on the model's Dispatcher at Normal priority. The command
            // returns at once, and the provider calls and property updates run later on the
            // dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    Ntagi2cData providerDataPkt = new Ntagi2cData();
                    providerDataPkt.ArgumentMap.Clear();

                    byte tempFileId = HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.HEX);
                    byte tempCommMode = 0x00;
                    byte tempISOoption = 0x01;
                    byte[] tempOffset = new byte[3] { 0x00, 0x00, 0x00 };
                    byte[] tempLength = new byte[3] { 0x00, 0x00, 0x00 };

                    // The offset and length go to the provider exactly as parsed from the text
                    // boxes.
                    tempOffset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.HEX);
                    tempLength = HexStringConverter.StringToByteArray(DataFileAccessLength, MaskType.HEX);
                    int tempOffsetDecimal = 0;
                    int tempLengthDecimal = 0;
                    string tempFileIdCopy = "";

                    // The combo-box value is mapped to the one-byte file number the provider
                    // receives: "E104" becomes 02 and "E103" becomes 01.
                    if (SelectedDataFileAccessFileID == "E104")
                    {
                        tempFileIdCopy = "02";
                    }
                    else if (SelectedDataFileAccessFileID == "E103")
                    {
                        tempFileIdCopy = "01";
                    }
                    
                    // The chosen mode is only the starting CommMode byte; the loop below ORs an
                    // extra bit into it after the first chunk arrives.
                    if (SelectedCommType == "Plain")
                    {
                        tempCommMode = 0x00;
                    }
                    else if (SelectedCommType == "Plain + Maced")
                    {
                        tempCommMode = 0x10;
                    }
                    else if (SelectedCommType == "Fully Enciphered")
                    {
                        tempCommMode = 0x30;
                    }
                    else
                    {
                        tempCommMode = 0x00;
                    }

                    // Each argument is a two-element list holding the value and its Type, stored
                    // in ArgumentMap under its name.
                    providerDataPkt.ArgumentMap.Add("CommMode", new List<object>() { tempCommMode, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("FileID", new List<object>() { HexStringConverter.StringToByte(tempFileIdCopy, MaskType.HEX), typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("ISOOpt", new List<object>() { tempISOoption, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("Offset", new List<object>() { tempOffset, typeof(byte[]) });
                    providerDataPkt.ArgumentMap.Add("Length", new List<object>() { tempLength, typeof(byte[]) });

                    // Indexing up to element 2 requires the offset text to parse to at least three
                    // bytes. With fewer, this line throws IndexOutOfRangeException inside the
                    // dispatched work.
                    tempOffsetDecimal |= tempOffset[2];
                    tempOffsetDecimal = (tempOffsetDecimal << 8) | tempOffset[1];
                    tempOffsetDecimal = (tempOffsetDecimal << 8) | tempOffset[0];

                    // One-byte placeholder. The first chunk resizes the buffer to the chunk's
                    // exact length and overwrites it, so the placeholder survives as the shown
                    // result only when a successful read carries no RxData.
                    byte[] tempAppendReceiveData = new byte[1] { 0x00 }; 
                    bool firstReceiveLogged = false;
                    tempLengthDecimal = (tempOffsetDecimal) / 0x10; 

                    tempLengthDecimal = 0x00;

                    Ntagi2cData providerResponsePkt;
                    // Sends "Read Data" at least once, then repeats with the same packet while the
                    // status is 0x71. Statuses 0x00 and 0x71 both count as carrying data.
                    do
                    {
                        providerResponsePkt = m_provider.ExecuteNtagi2cCommand("Read Data", providerDataPkt);

                        if ((providerResponsePkt.Status == 0x00) || (providerResponsePkt.Status == 0x71))
                        {
                            if (providerResponsePkt.ArgumentMap["RxData"][0] != null)
                            {
                                int index = 0;
                                // The clone copies the chunk out of the response packet's array
                                // before it is appended.
                                byte[] tempArray = (byte[])(((byte[])providerResponsePkt.ArgumentMap["RxData"][0]).Clone());
                                index = tempArray.Length;

                                if (false == firstReceiveLogged)
                                {
                                    Array.Resize(ref tempAppendReceiveData, tempArray.Length);
                                    firstReceiveLogged = true;
                                    Array.Copy(tempArray, 0, tempAppendReceiveData, 0, tempArray.Length);
                                }
                                else
                                {
                                    // Later chunks go after the bytes already held. For example,
                                    // with 16 bytes held and a 16-byte chunk, the buffer grows to
                                    // 32 and the chunk is copied in from index 16.
                                    int dst = tempAppendReceiveData.Length;
                                    Array.Resize(ref tempAppendReceiveData, tempAppendReceiveData.Length + tempArray.Length);
                                    Array.Copy(tempArray, 0, tempAppendReceiveData, dst, tempArray.Length);
                                }

                                // Let verify
                                providerDataPkt.ArgumentMap.Remove("CommMode");
                                // After any chunk, bit 0x02 is ORed into CommMode for the requests
                                // that follow, so "Plain + Maced" goes from 0x10 to 0x12. The old
                                // entry is removed first so that the map holds a single CommMode
                                // entry.
                                tempCommMode |= 0x02;
                                providerDataPkt.ArgumentMap.Add("CommMode", new List<object>() { tempCommMode, typeof(byte) });
                            }
                        }
                    } while (providerResponsePkt.Status == 0x71);

                    // A final status other than 0x00 discards every chunk gathered so far and
                    // clears the display, so a partial read is never shown.
                    if (providerResponsePkt.Status != 0x00)
                    {
                        this.DataFileAccessData = "";
                        return;
                    }

                    // The whole joined buffer is converted to hex once, after the loop ends.
                    string hexString = HexStringConverter.ByteArrayToString2(tempAppendReceiveData, MaskType.HEX);

                    hexString = hexString.Substring(0);
                    this.DataFileAccessData = hexString;
                }
                ));
        }

        private void ExecuteWriteDataCommand(object arg)
        {
            // Like the read, the write is queued on the Dispatcher and the command returns
            // immediately.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new ThreadStart(() =>
                {
                    Ntagi2cData providerDataPkt = new Ntagi2cData();

                    byte tempCommMode = 0x00;
                    byte tempISOoption = 0x01;

                    byte[] tempLength = new byte[3] { 0x00, 0x00, 0x00 };
                    // Only the offset comes from its text box; the Length argument is recomputed
                    // below from the data.
                    byte[] tempOffset = HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.HEX);

                    String newstring = "";
                    int tempLengthDecimal = 0;
                    string tempFileIdCopy = "";
                    // Uses the same file-number mapping as the read handler; keep the two in step.
                    if (SelectedDataFileAccessFileID == "E104")
                    {
                        tempFileIdCopy = "02";
                    }
                    else if (SelectedDataFileAccessFileID == "E103")
                    {
                        tempFileIdCopy = "01";
                    }

                    // Uses the same mode mapping as the read, but without the 0x02 bit the read
                    // adds after its first chunk.
                    if (SelectedCommType == "Plain")
                    {
                        tempCommMode = 0x00;
                    }
                    else if (SelectedCommType == "Plain + Maced")
                    {
                        tempCommMode = 0x10;
                    }
                    else if (SelectedCommType == "Fully Enciphered")
                    {
                        tempCommMode = 0x30;
                    }
                    else
                    {
                        tempCommMode = 0x00;
                    }

                    // If the data field is null, the length stays 0 and the payload text stays
                    // empty.
                    if (DataFileAccessData != null)
                    {
                        newstring = newstring.Insert(0, DataFileAccessData);

                        // The length is half the hex digit count, rounded up: "A1B2" gives 2 and
                        // "A1B2C" gives 3.
                        if (DataFileAccessData.Length % 2 == 0)
                            tempLengthDecimal = (DataFileAccessData.Length) / 2;
                        else
                            tempLengthDecimal = (DataFileAccessData.Length + 1) / 2;
                    }

                    // The length is sent as three bytes, least significant first: 258 (0x102)
                    // becomes {0x02, 0x01, 0x00}. Any bits above 0xFFFFFF are masked off.
                    tempLength[0] = (byte)(tempLengthDecimal & 0xFF);
                    tempLength[1] = (byte)((tempLengthDecimal & 0xFF00) >> 8);
                    tempLength[2] = (byte)((tempLengthDecimal & 0xFF0000) >> 16);                    

                    // The payload is parsed from the same text the length was counted from.
                    byte [] tempDataToWrite= HexStringConverter.StringToByteArray(newstring, MaskType.HEX);

                    providerDataPkt.ArgumentMap.Add("CommMode", new List<object>() { tempCommMode, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("FileID", new List<object>() { HexStringConverter.StringToByte(tempFileIdCopy, MaskType.HEX), typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("ISOOpt", new List<object>() { tempISOoption, typeof(byte) });
                    providerDataPkt.ArgumentMap.Add("Offset", new List<object>() { tempOffset, typeof(byte[]) });
                    providerDataPkt.ArgumentMap.Add("Length", new List<object>() { tempLength, typeof(byte[]) });
                    providerDataPkt.ArgumentMap.Add("WriteDataBytes", new List<object>() { tempDataToWrite, typeof(byte[]) });
                    
                    // Makes a single "Write Data" call; this handler updates none of the model's
                    // properties afterwards.
                    Ntagi2cData providerResponsePkt = m_provider.ExecuteNtagi2cCommand("Write Data", providerDataPkt);
                    
                }
                ));
            
        }

        /// <summary>
        /// Executes the specified object
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Both commands in this model are enabled or disabled together, following the provider's
        /// CanExecuteNtagi2cCommand.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Called to serialize the model data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // No model state is written, so the selections, offset, length and data are not part
            // of the stream.
            try
            {
                // Nothing to serialize
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Called to deserialize the model data.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="formatter">The formatter.</param>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            // Nothing is read from the stream, so the model's fields are left unchanged.
            try
            {
                // Nothing to deserialize
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion //Private Methods

        #region Private Properties

        private IUnityContainer m_container;
        private IProvider m_provider;

        /// <summary>
        /// These are the choices offered for the file ID and the mode; the handlers match the
        /// selected strings against these same literals.
        /// </summary>
        private ObservableCollection<string> m_DataFileAccessFileID;   // Iso Select File id
        private ObservableCollection<string> m_CommTypeList;           // Communication Type

        #region Relay Commands

        private RelayCommand m_Cmd_ReadDataCommand;
        private RelayCommand m_Cmd_WriteDataCommand;
        
        #endregion //Relay Commands

        #region DataModel Member Variables

        /// <summary>
        /// The constructor replaces these empty initial values for both selections and for the
        /// offset and length; only the data text starts empty.
        /// </summary>
        private String m_SelectedDataFileAccessFileID = "";  // Selected Iso Select File id
        private String m_SelectedCommType = "";
        private String m_DataFileAccessOffset = "";
        private String m_DataFileAccessLength = "";
        private String m_DataFileAccessData = "";

        #endregion //DataModel Member Variables

        #endregion //Private Properties
    }
}
