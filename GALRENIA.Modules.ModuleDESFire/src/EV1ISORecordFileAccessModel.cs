/*
 * Sends ISO 7816-4 record commands to a DESFire record file chosen by short file ID, converting
 * each hex text field to bytes before the call. Read fills ISOCommandRecordData with the reply,
 * and Update and Append send that same field, so a record that was read can be edited and written
 * back. Each command is queued on the model's Dispatcher and goes through the provider resolved as
 * "Provider"; only Read looks at the result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The EV1 "Record [ISO Read &amp; Append]" page: ISO 7816-4 READ RECORD(S), UPDATE RECORD
    /// and APPEND RECORD on the record file of a short file ID.
    /// </summary>
    public class EV1ISORecordFileAccessModel : BaseModel, IEV1ISORecordFileAccessModel
    {
        private readonly IUnityContainer m_container;
        private readonly IProvider m_provider;
        /// <summary>
        /// The short file IDs offered in the list, as two-digit hex text.
        /// </summary>
        private ObservableCollection<string> m_ISORecordFileSFid;
        private string m_SelectedISORecordFileSFid;
        private string m_SelectedISORecordNo = "01";
        private bool? m_ISORecordReadAllfromP1 = false;
        private string m_ISORecordFileLength = "00";
        private string m_ISOCommandRecordData = "";
        private RelayCommand m_Cmd_DESISOReadRecordsCommand;
        private RelayCommand m_Cmd_DESISOUpdateRecordCommand;
        private RelayCommand m_Cmd_DESISOAppendRecordCommand;

        public EV1ISORecordFileAccessModel(IUnityContainer container)
            : base("Record [ISO Read & Append]", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Provider");
            // Short file IDs 01 to 1E.
            m_ISORecordFileSFid = new ObservableCollection<string>();
            // Thirty entries; {0:X2} pads to two upper-case digits, so 10 gives "0A".
            for (byte i = 0x01; i < 0x1F; i++)
            {
                m_ISORecordFileSFid.Add(string.Format("{0:X2}", i));
            }
            // The first ID, 01, starts selected, so every command has an sFID from the start.
            m_SelectedISORecordFileSFid = m_ISORecordFileSFid[0];
        }

        public ObservableCollection<string> ISORecordFileSFid
        {
            get { return m_ISORecordFileSFid; }
            set { m_ISORecordFileSFid = value; Notify("ISORecordFileSFid"); }
        }

        public string SelectedISORecordFileSFid
        {
            get { return m_SelectedISORecordFileSFid; }
            set { m_SelectedISORecordFileSFid = value; Notify("SelectedISORecordFileSFid"); }
        }

        /// <summary>
        /// Record number in hex; 01 is the newest record.
        /// </summary>
        public string SelectedISORecordNo
        {
            get { return m_SelectedISORecordNo; }
            set { m_SelectedISORecordNo = value; Notify("SelectedISORecordNo"); }
        }

        public bool? ISORecordReadAllfromP1
        {
            get { return m_ISORecordReadAllfromP1; }
            set { m_ISORecordReadAllfromP1 = value; Notify("ISORecordReadAllfromP1"); }
        }

        /// <summary>
        /// Bytes to read in hex; 00 reads the whole records.
        /// </summary>
        public string ISORecordFileLength
        {
            get { return m_ISORecordFileLength; }
            set { m_ISORecordFileLength = value; Notify("ISORecordFileLength"); }
        }

        /// <summary>
        /// The records read, or the record data to write, in hex.
        /// </summary>
        public string ISOCommandRecordData
        {
            get { return m_ISOCommandRecordData; }
            set { m_ISOCommandRecordData = value; Notify("ISOCommandRecordData"); }
        }

        public ICommand Cmd_DESISOReadRecordsCommand
        {
            get { return m_Cmd_DESISOReadRecordsCommand ?? (m_Cmd_DESISOReadRecordsCommand = new RelayCommand(ExecuteISOReadRecordsCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESISOUpdateRecordCommand
        {
            get { return m_Cmd_DESISOUpdateRecordCommand ?? (m_Cmd_DESISOUpdateRecordCommand = new RelayCommand(ExecuteISOUpdateRecordCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESISOAppendRecordCommand
        {
            get { return m_Cmd_DESISOAppendRecordCommand ?? (m_Cmd_DESISOAppendRecordCommand = new RelayCommand(ExecuteISOAppendRecordCommand, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            // Uses the provider's general DESFire check, which gates all three commands.
            return m_provider.CanExecuteDESFireCommand();
        }

        private void ExecuteISOReadRecordsCommand(object arg)
        {
            // Queued at Normal priority; the command returns before the card answers.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData dataTran = new DesData();
                // Option is passed as a ushort of 0, unlike the byte fields that follow.
                dataTran.ArgumentMap.Add("Option", new List<object> { (ushort)0, typeof(ushort) });
                // Each hex field becomes a single byte, so record number, sFID and length each
                // range from 00 to FF.
                dataTran.ArgumentMap.Add("RecNo", new List<object> { HexStringConverter.StringToByte(SelectedISORecordNo, MaskType.Hex), typeof(byte) });
                // Sends 1 when the box is checked and 0 when it is clear or null.
                dataTran.ArgumentMap.Add("ReadAllFromP1", new List<object> { (byte)(ISORecordReadAllfromP1 == true ? 1 : 0), typeof(byte) });
                dataTran.ArgumentMap.Add("sFID", new List<object> { HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.Hex), typeof(byte) });
                dataTran.ArgumentMap.Add("BytestoRead", new List<object> { HexStringConverter.StringToByte(ISORecordFileLength, MaskType.Hex), typeof(byte) });
                DesData result = m_provider.ExecuteDESFireCommand("ISOReadRecords", dataTran);
                // A null result, a failure, or a reply without RxBuffer leaves the text unchanged.
                if (result != null && result.Status == StatusCode.Success && result.ArgumentMap.ContainsKey("RxBuffer"))
                {
                    // Replaces any data typed for a write with the bytes just read.
                    ISOCommandRecordData = HexStringConverter.ByteArrayToString2((byte[])result.ArgumentMap["RxBuffer"][0], MaskType.Hex);
                }
            }));
        }

        private void ExecuteISOUpdateRecordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData dataTran = new DesData();
                dataTran.ArgumentMap.Add("RecNo", new List<object> { HexStringConverter.StringToByte(SelectedISORecordNo, MaskType.Hex), typeof(byte) });
                dataTran.ArgumentMap.Add("sFID", new List<object> { HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.Hex), typeof(byte) });
                // The record data comes from the same text field that Read fills, converted from
                // hex.
                dataTran.ArgumentMap.Add("UpdateData", new List<object> { HexStringConverter.StringToByteArray(ISOCommandRecordData, MaskType.Hex), typeof(byte[]) });
                // The result is not read, so the text field stays as it was whether or not the
                // write succeeds.
                m_provider.ExecuteDESFireCommand("ISOUpdateRecord", dataTran);
            }));
        }

        private void ExecuteISOAppendRecordCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData dataTran = new DesData();
                // Append sends no record number, only the file and the data.
                dataTran.ArgumentMap.Add("sFID", new List<object> { HexStringConverter.StringToByte(SelectedISORecordFileSFid, MaskType.Hex), typeof(byte) });
                dataTran.ArgumentMap.Add("UpdateData", new List<object> { HexStringConverter.StringToByteArray(ISOCommandRecordData, MaskType.Hex), typeof(byte[]) });
                m_provider.ExecuteDESFireCommand("ISOAppendRecord", dataTran);
            }));
        }

        /// <summary>
        /// Execute, Serialize and Deserialize are empty, so nothing of this page is written to or
        /// read from the stream.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
