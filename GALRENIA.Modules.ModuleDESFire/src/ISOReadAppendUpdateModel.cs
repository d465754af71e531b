/*
 * Backs a view that sends ISO record commands (read records, update record, append record) to a
 * DESFire card through an IProvider resolved from the Unity container. Bound properties hold the
 * chosen short file ID, record number, instruction byte, reference control, length and hex record
 * data. Each command reads them, turns the hex text into bytes, packs them into a DesData argument
 * map and hands it to ExecuteDESFireCommand under a command name. The work is queued on the
 * Dispatcher, and whether a command is enabled is decided by the provider. Read writes its result
 * into ISOCommandRecordData as hex text, the same property that Update and Append send, and
 * Serialize and Deserialize must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using GALRENIA.Resources;
using System.Windows.Threading;
using GALRENIA.Log;
using GALRENIA.History;
using System.Windows;
using System.Threading;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.IO;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Notify, Dispatcher and the virtual Execute, Serialize and Deserialize overridden below are
    /// inherited from BaseModel.
    /// </summary>
    public class ISOReadAppendUpdateModel : BaseModel, IISOReadAppendUpdateModel
    {
        IUnityContainer m_container;
        IProvider m_provider;
        /// <summary>
        /// Short file ID choices as two-digit uppercase hex strings, 00 through 1F, parsed back to
        /// a byte when a command runs.
        /// </summary>
        ObservableCollection<string> m_ISORecordFileSFid;
        string m_ISORecordFileLength = "";
        /// <summary>
        /// Byte width of the length field: 1 normally, 3 when extended-length APDUs are on;
        /// ExtendedLengthAPDUChkd keeps it in step with ISORecordFileLength.
        /// </summary>
        int m_Noofbytes = 1;
        string m_SelectedISORecordFileSFid = "";
        string m_SelectedISOInsRecordFileSFid = "";
        string m_SelectedISORecordNo = "";
        string m_ReferenceControl = "";
        /// <summary>
        /// Nullable so check boxes can bind to it; the command methods treat only true as set, so
        /// null acts like false.
        /// </summary>
        bool? m_ISORecordReadAllfromP1 = false;
        bool? m_IsreferenceControlChkd = false;
        bool? m_ExtendedLengthAPDUChkd = false;
        /// <summary>
        /// Instruction byte choices, read only by ExecuteISOUpdateRecordCommand.
        /// </summary>
        ObservableCollection<string> m_ISOInsRecordFileSFid;
        ObservableCollection<string> m_ISORecordNo;
        /// <summary>
        /// Hex text of record data: Read fills it, Update and Append send it.
        /// </summary>
        string m_ISOCommandRecordData = "";
        RelayCommand m_Cmd_ISOReadRecordsCommand;
        RelayCommand m_Cmd_ISOUpdateRecordCommand;
        RelayCommand m_Cmd_ISOAppendRecordCommand;

        public ISOReadAppendUpdateModel(IUnityContainer container)
            : base("Record [ISO Read Append & Update] ", container)
        {
            m_container = container;
            // Resolved by the name "Provider"; every command and CanExecuteCommand go through this
            // one instance.
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_ISORecordFileSFid = new ObservableCollection<string>();
            // Formats 0 to 31 with {0:X2}, so 26 becomes "1A".
            for (int index = 0; index < 32; ++index)
                m_ISORecordFileSFid.Add(String.Format("{0:X2}", (byte)index));

            // Default selection is the first entry, "00".
            m_SelectedISORecordFileSFid = m_ISORecordFileSFid.First<string>();

            m_ISORecordNo = new ObservableCollection<string>();
            // The loop runs once, so the list holds only "00" unless it is replaced through
            // ISORecordNo.
            for (int index = 0; index < 1; ++index)
                m_ISORecordNo.Add(String.Format("{0:X2}", (byte)index));

            m_SelectedISORecordNo = m_ISORecordNo.First<string>();

            m_ISOInsRecordFileSFid = new ObservableCollection<string>();
            // Two instruction codes for Update; the first, DC, becomes the default selection.
            m_ISOInsRecordFileSFid.Add("DC");
            m_ISOInsRecordFileSFid.Add("DD");
            m_SelectedISOInsRecordFileSFid = m_ISOInsRecordFileSFid.First<string>();
            // Two hex digits, matching Noofbytes = 1 while extended length is off.
            m_ISORecordFileLength = "00";
        }
        
        #region ICommand PROPERTIES MEMBERS

        public ICommand Cmd_DESISOReadRecordsCommand
        {
            get
            {
                // Built on the first get and reused after that, so every binding gets the same
                // RelayCommand; all three commands share CanExecuteCommand.
                if (m_Cmd_ISOReadRecordsCommand == null)
                {
                    this.m_Cmd_ISOReadRecordsCommand = new RelayCommand(this.ExecuteISOReadRecordsCommand, this.CanExecuteCommand);
                }

                return m_Cmd_ISOReadRecordsCommand;
            }
        }

        public ICommand Cmd_DESISOUpdateRecordCommand
        {
            get
            {
                if (m_Cmd_ISOUpdateRecordCommand == null)
                {
                    this.m_Cmd_ISOUpdateRecordCommand = new RelayCommand(this.ExecuteISOUpdateRecordCommand, this.CanExecuteCommand);
                }

                return m_Cmd_ISOUpdateRecordCommand;
            }
        }

        public ICommand Cmd_DESISOAppendRecordCommand
        {
            get
            {
                if (m_Cmd_ISOAppendRecordCommand == null)
                {
                    this.m_Cmd_ISOAppendRecordCommand = new RelayCommand(this.ExecuteISOAppendRecordCommand, this.CanExecuteCommand);
                }

                return m_Cmd_ISOAppendRecordCommand;
            }
        }
        #endregion

        public ObservableCollection<string> ISORecordFileSFid
        {
            get { return m_ISORecordFileSFid; }
            set
            {
                m_ISORecordFileSFid = value;
                Notify("ISORecordFileSFid");
            }
        }

        public string SelectedISOInsRecordFileSFid
        {
            get { return m_SelectedISOInsRecordFileSFid; }
            set
            {
                m_SelectedISOInsRecordFileSFid = value;
                Notify("SelectedISOInsRecordFileSFid");
            }
        }

        public ObservableCollection<string> ISOInsRecordFileSFid
        {
            get { return m_ISOInsRecordFileSFid; }
            set
            {
                m_ISOInsRecordFileSFid = value;
                Notify("ISOInsRecordFileSFid");
            }
        }

        public string SelectedISORecordFileSFid
        {
            get { return m_SelectedISORecordFileSFid; }
            set
            {
                m_SelectedISORecordFileSFid = value;
                Notify("SelectedISORecordFileSFid");
            }
        }

        public ObservableCollection<string> ISORecordNo
        {
            get { return m_ISORecordNo; }
            set
            {
                m_ISORecordNo = value;
                Notify("ISORecordNo");
            }
        }

        public string SelectedISORecordNo
        {
            get { return m_SelectedISORecordNo; }
            set
            {
                m_SelectedISORecordNo = value;
                Notify("SelectedISORecordNo");
            }
        }
        // PROPERTIES FOR PARAMETERS

        public string ISORecordFileLength
        {
            get { return m_ISORecordFileLength; }
            set
            {
                m_ISORecordFileLength = value;
                Notify("ISORecordFileLength");
            }
        }

        public bool? ISORecordReadAllfromP1
        {
            get { return m_ISORecordReadAllfromP1; }
            set
            {
                m_ISORecordReadAllfromP1 = value;
                Notify("ISORecordReadAllfromP1");
            }
        }

        public bool? IsreferenceControlChkd
        {
            get { return m_IsreferenceControlChkd; }
            set
            {
                m_IsreferenceControlChkd = value;  
                Notify("IsreferenceControlChkd");
            }
        }

        public string ReferenceControl
        {
            get { return m_ReferenceControl; }
            set
            {
                m_ReferenceControl = value;
                Notify("ReferenceControl");
            }
        }
        public string ISOCommandRecordData
        {
            get { return m_ISOCommandRecordData; }
            set
            {
                m_ISOCommandRecordData = value;
                Notify("ISOCommandRecordData");
            }
        }

        public bool? ExtendedLengthAPDUChkd
        {
            get { return m_ExtendedLengthAPDUChkd; }
            set
            {
                m_ExtendedLengthAPDUChkd = value;
                Notify("ExtendedLengthAPDUChkd");

                // Every set resets the length text to zero in the width of the new mode: six hex
                // digits (3 bytes) when true, two (1 byte) when false or null, so any typed length
                // is replaced.
                if ((ExtendedLengthAPDUChkd == true))
                {
                    Noofbytes = 3;
                    ISORecordFileLength = "000000";
                }
                else
                {
                    Noofbytes = 1;
                    ISORecordFileLength = "00";
                }
            }
        }

        public int Noofbytes
        {
            get { return m_Noofbytes; }
            set
            {
                m_Noofbytes = value;
                Notify("Noofbytes");
            }
        }
        //*************************************************************************************************
        //*** Method: ExecuteISOReadRecordsCommand
        //*** Description: ISOReadRecords  DES command action method
        //*************************************************************************************************
        void ExecuteISOReadRecordsCommand(object arg)
        {
            // BeginInvoke queues the body on the dispatcher thread and returns at once, so the
            // bound properties are read when the body runs, not when the command fires.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    DesData dataTran = new DesData();
                    // Option is 0 on the first call; once a response has been accepted, bit 0x02
                    // is set so that later calls in the loop carry it.
                    ushort Option = 0;
                    byte extLength = 0;
                    if ((ExtendedLengthAPDUChkd == true))
                    {
                        extLength = 0x01;
                    }
                    byte RecordNumber = HexStringConverter.StringToByte(SelectedISORecordNo, MaskType.NON);
                    byte ReadAllFromP1 = (byte)((ISORecordReadAllfromP1 == true) ? 1 : 0);
                    byte FileID = HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.NON);
                    // Parsed as uint so the three-byte extended length fits; the other fields are
                    // single bytes.
                    uint BytestoRead = HexStringConverter.StringToUInt(ISORecordFileLength, MaskType.NON);

                    // Each entry is a two-item list holding the value followed by its Type.
                    dataTran.ArgumentMap.Add("Option", new List<object>() { Option, typeof(ushort) });
                    dataTran.ArgumentMap.Add("RecNo", new List<object>() { RecordNumber, typeof(byte) });
                    dataTran.ArgumentMap.Add("ReadAllFromP1", new List<object>() { ReadAllFromP1, typeof(byte) });
                    dataTran.ArgumentMap.Add("sFID", new List<object> { FileID, typeof(byte) });
                    dataTran.ArgumentMap.Add("BytestoRead", new List<object> { BytestoRead, typeof(UInt32) });
                    dataTran.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { extLength, typeof(byte) });
                    // This starts as one zero byte. If no response is accepted, an empty text
                    // is shown in ISOCommandRecordData.
                    byte[] Totalrxbuffer = new byte[1];
                    // Records whether any response was accepted; this decides between copying and
                    // appending, and whether the result is shown.
                    bool isfirstsample = false;
                    DesData recDataTran;
                    do
                    {
                        // Repeats while the status is 113; dataTran is reused each time, and
                        // Option is the only argument changed between calls.
                        recDataTran = m_provider.ExecuteDESFireCommand("EV2ISOReadRecords", dataTran);
                        // A response is taken only when the status is 0 or 113, the argument map
                        // is not empty and RxBuffer is not null; any status other than 113 ends
                        // the loop.
                        if ((recDataTran.Status == 0 || recDataTran.Status == 113) &&
                            recDataTran.ArgumentMap.Count > 0 && recDataTran.ArgumentMap["RxBuffer"][0] != null)
                        {
                            // Clone gives a separate copy of the received bytes before they are
                            // added to the total.
                            byte[] buffer = (byte[])(recDataTran.ArgumentMap["RxBuffer"][0] as Byte[]).Clone();
                            if (!isfirstsample)
                            {
                                // The first chunk replaces the one-byte starting buffer outright,
                                // so the starting zero never shows up in the result.
                                Array.Resize(ref Totalrxbuffer, buffer.Length);
                                isfirstsample = true;
                                Array.Copy(buffer, 0, Totalrxbuffer, 0, buffer.Length);
                            }
                            else
                            {
                                // Later chunks go after the bytes already held: 4 bytes and then 3
                                // give a 7-byte total, with the second chunk at offset 4.
                                int Tbuffer = Totalrxbuffer.Length;
                                Array.Resize(ref Totalrxbuffer, Totalrxbuffer.Length + buffer.Length);
                                Array.Copy(buffer, 0, Totalrxbuffer, Tbuffer, buffer.Length);
                            }
                            // Removing the entry before adding it again replaces the value stored
                            // under the same key.
                            dataTran.ArgumentMap.Remove("Option");
                            Option |= 0x02;
                            dataTran.ArgumentMap.Add("Option", new List<object>() { Option, typeof(byte) });
                        }

                    } while (recDataTran.Status == 113);
                    // All gathered chunks are joined into one hex string, in the order they
                    // arrived.
                    string RxBuffer = HexStringConverter.ByteArrayToString2(Totalrxbuffer, MaskType.NON);
                    ISOCommandRecordData = isfirstsample ? RxBuffer : "";
                }));

        }
        //*************************************************************************************************
        //*** Method: ExecuteISOUpdateRecordCommand
        //*** Description: ISOUpdateRecord  DES command action method
        //*************************************************************************************************
        void ExecuteISOUpdateRecordCommand(object arg)
        {
            // Same queued pattern as Read, but with a single provider call and no repeat loop.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    DesData dataTran = new DesData();
                    // INS is the selected DC or DD choice converted to its byte value.
                    byte INS = HexStringConverter.StringToByte(SelectedISOInsRecordFileSFid, MaskType.NON);
                    byte RecordNo = HexStringConverter.StringToByte(SelectedISORecordNo, MaskType.NON);
                    byte FileID = HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.NON);

                    // Reference control byte parsed from the hex text in ReferenceControl.
                    byte RefCtrl = HexStringConverter.StringToByte(ReferenceControl, MaskType.NON);

                    byte Length = HexStringConverter.StringToByte(ISORecordFileLength, MaskType.NON);
                    string fileBytes = "";
                    if (ISOCommandRecordData != null)
                    {
                        fileBytes = fileBytes.Insert(0, ISOCommandRecordData);
                        // Byte count of the hex text at two characters per byte: "0A0B0C" gives 3.
                        Length = (byte)(ISOCommandRecordData.Length / 2);
                    }
                    // Converts the record hex text into the bytes sent as UpdateData.
                    byte[] Rawdata = HexStringConverter.StringToByteArray(fileBytes, MaskType.NON);
                    
                    dataTran.ArgumentMap.Add("INS", new List<object> { INS, typeof(byte) });
                    dataTran.ArgumentMap.Add("RecNo", new List<object> { RecordNo, typeof(byte) });
                    dataTran.ArgumentMap.Add("sFID", new List<object> { FileID, typeof(byte) });
                    dataTran.ArgumentMap.Add("RefCtrl", new List<object> { RefCtrl, typeof(byte) });
                    dataTran.ArgumentMap.Add("UpdateData", new List<object> { Rawdata, typeof(byte[]) });
                    // Sent under "EV2ISOUpdateRecord" with INS, record number, short file ID,
                    // reference control and data.
                    DesData recDataTran = m_provider.ExecuteDESFireCommand("EV2ISOUpdateRecord", dataTran);
                }));

        }

        //*************************************************************************************************
        //*** Method: ExecuteISOAppendRecordCommand
        //*** Description: ISOAppendRecord  DES command action method
        //*************************************************************************************************
        void ExecuteISOAppendRecordCommand(object arg)
        {
            // Sends no record number, INS or reference control; it passes the data length and the
            // extended-length flag instead, the flag set the same way as in Read.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    DesData dataTran = new DesData();
                    byte extLength = 0;
                    if ((ExtendedLengthAPDUChkd == true))
                    {
                        extLength = 0x01;
                    }
                    byte FileID = HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.NON);
                    byte Length = HexStringConverter.StringToByte(ISORecordFileLength, MaskType.NON);
                    string fileBytes = "";
                    // The length is reset so BytestoWrite depends only on the record data; the
                    // value parsed from ISORecordFileLength just above never reaches the map.
                    Length = 0x00;
                    if (ISOCommandRecordData != null)
                    {
                        fileBytes = fileBytes.Insert(0, ISOCommandRecordData);
                        // The byte cast keeps only the low 8 bits, so data longer than 255 bytes
                        // wraps around: 256 bytes give 0 and 300 bytes give 44.
                        Length = (byte)(ISOCommandRecordData.Length / 2);
                    }
                    byte[] Rawdata = HexStringConverter.StringToByteArray(fileBytes, MaskType.NON);
                    
                    dataTran.ArgumentMap.Add("sFID", new List<object> { FileID, typeof(byte) });
                    dataTran.ArgumentMap.Add("BytestoWrite", new List<object> { Length, typeof(byte) });
                    dataTran.ArgumentMap.Add("UpdateData", new List<object> { Rawdata, typeof(byte[]) });
                    dataTran.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { extLength, typeof(byte) });
                    // Sent under "EV2ISOAppendRecord" with the short file ID, byte count, data and
                    // extended-length flag.
                    DesData recDataTran = m_provider.ExecuteDESFireCommand("EV2ISOAppendRecord", dataTran);
                }));

        }

        /// <summary>
        /// Left empty; all work happens through the three commands.
        /// </summary>
        public override void Execute()
        {
        }

        bool CanExecuteCommand(object arg)
        {
            // The enabled state of all three commands comes from this provider check.
            return m_provider.CanExecuteDESFireEV2Command();
            
        }
        #region SERIALIZATION DESERIALIZATION
        //*************************************************************************************************
        //*** Method: Serialize
        //*** Description: Serialize parent and its derived model class properties
        //*************************************************************************************************
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ISORecordNo);
                // A null selection is saved as the last item of its list, so the stored value is
                // not null; Deserialize reads the values back in exactly this order.
                formatter.Serialize(stream, SelectedISORecordNo == null ? (ISORecordNo.Last<string>()) : (SelectedISORecordNo));
                formatter.Serialize(stream, ISORecordFileSFid);
                formatter.Serialize(stream, SelectedISORecordFileSFid == null ? (ISORecordFileSFid.Last<string>()) : (SelectedISORecordFileSFid));
                formatter.Serialize(stream, ISORecordFileLength);
                formatter.Serialize(stream, ISORecordReadAllfromP1);
                formatter.Serialize(stream, SelectedISOInsRecordFileSFid);
                formatter.Serialize(stream, ReferenceControl);
                formatter.Serialize(stream, IsreferenceControlChkd);
                // Written last, which matters because its setter has side effects when it is
                // restored.
                formatter.Serialize(stream, ExtendedLengthAPDUChkd);

            }
            catch (Exception)
            {
                // Rethrows unchanged, so the caller sees the original exception and stack.
                throw;
            }
        }

        //*************************************************************************************************
        //*** Method: Deserialize
        //*** Description: DeSerialize parent and its derived model class properties
        //*************************************************************************************************
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Reads in the same order Serialize wrote; each value goes through its property
                // setter, so Notify runs for each one.
                ISORecordNo = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedISORecordNo = (string)formatter.Deserialize(stream);
                ISORecordFileSFid = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedISORecordFileSFid = (string)formatter.Deserialize(stream);
                ISORecordFileLength = (string)formatter.Deserialize(stream);
                ISORecordReadAllfromP1 = (Nullable<bool>)formatter.Deserialize(stream);
                SelectedISOInsRecordFileSFid = (string)formatter.Deserialize(stream);
                ReferenceControl = (string)formatter.Deserialize(stream);
                IsreferenceControlChkd = (Nullable<bool>)formatter.Deserialize(stream);
                // Restored last, and its setter resets Noofbytes and ISORecordFileLength to zero
                // in the matching width, which replaces the length read a few lines above.
                ExtendedLengthAPDUChkd = (Nullable<bool>)formatter.Deserialize(stream);
              
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

    }
}
