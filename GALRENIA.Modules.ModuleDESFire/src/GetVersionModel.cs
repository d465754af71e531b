/*
 * A view model for the version query, built around a fixed table of 22 label rows. When the
 * command runs, it sends "EV2GetVersion" through the provider and slices the returned VersionInfo
 * bytes. Each slice is converted to hex text and written into a row's Value1 by fixed row index,
 * so the constructor's row order and the parser's indices must stay in step. Whether the command
 * can run is left to the provider. Execute, Serialize and Deserialize are empty overrides, so the
 * rows are neither persisted nor filled by any other path.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using ActionService;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class GetVersionModel : BaseModel, IGetVersionModel
    {

        #region Constructor

        private IUnityContainer m_container = null;
        /// <summary>
        /// Resolved by the name "Provider" in the constructor. It is used both to run the query and
        /// to decide whether the command is enabled.
        /// </summary>
        private IProvider m_provider;

        private ObservableCollection<DESFirePICCData> m_GetVerData;

        public GetVersionModel(IUnityContainer container) : base("GetVersion  ",  container)
        {
            this.m_container = container;
            this.m_provider = this.m_container.Resolve<IProvider>("Provider");

        
            // Row layout: 0 is a header, 1-7 are hardware fields, 8 is a blank spacer, 9 is a
            // header, 10-16 are software fields and 17 is a spacer. Rows 18-21 are serial number,
            // batch, week and year. Every row starts with an empty value.
            m_GetVerData = new ObservableCollection<DESFirePICCData>();
            m_GetVerData.Add(new DESFirePICCData("Hardware Information", "")); //0

            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));  //1
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", "")); //7
            m_GetVerData.Add(new DESFirePICCData("", "")); //8
            m_GetVerData.Add(new DESFirePICCData("Software Information", ""));  //9

            m_GetVerData.Add(new DESFirePICCData("Vendor ID", ""));   //10
            m_GetVerData.Add(new DESFirePICCData("Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Sub-Type", ""));
            m_GetVerData.Add(new DESFirePICCData("Major Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Minor Version", ""));
            m_GetVerData.Add(new DESFirePICCData("Storage Size", ""));
            m_GetVerData.Add(new DESFirePICCData("Communication Protocol Type", "")); //16
            m_GetVerData.Add(new DESFirePICCData("", ""));  //17

            m_GetVerData.Add(new DESFirePICCData("Unique Serial Number", "")); //18
            m_GetVerData.Add(new DESFirePICCData("Production Batch Number", "")); //19
            m_GetVerData.Add(new DESFirePICCData("Calendar Week of Production", "")); //20
            m_GetVerData.Add(new DESFirePICCData("Year of Production", "")); //21
       
           
        }
        #endregion

        #region Public Properties
        private RelayCommand m_Cmd_GetVersionCommand;
        public System.Windows.Input.ICommand Cmd_DESGetVersionCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterward.
                return m_Cmd_GetVersionCommand ?? (m_Cmd_GetVersionCommand = new RelayCommand(ExecuteGetVersionCommand, CanExecuteCommand));
            }
        }

        public ObservableCollection<DESFirePICCData> GetVerData
        {
            get
            {
                return m_GetVerData;
            }
            // A replacement collection must hold at least 22 rows in this same order, because the
            // parser writes to fixed indices up to 21.
            set
            {
                m_GetVerData = value;
                this.Notify("GetVerData");
            }
        }
        #endregion

        private void ExecuteGetVersionCommand(object arg)
        {

            // Queues the query and the parsing on Dispatcher at Normal priority and returns at
            // once. The provider call and the row updates therefore run later, on that
            // dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
               
                ActionService.DesData m_ActionData = new ActionService.DesData();
                // The request is an empty DesData. The reply is cast back to DesData, which gives
                // null if the provider returns another type.
                ActionService.DesData tmpActionData = m_provider.ExecuteDESFireCommand("EV2GetVersion", m_ActionData) as ActionService.DesData;
                // Any exception from here on is discarded by the empty catch. This includes an
                // index past the end of a short reply. Rows already written keep their new values
                // and the rest keep their old ones.
                try
                {
                    // Only a Status of 0 with a non-null first VersionInfo entry is parsed. Any
                    // other reply leaves every row unchanged.
                    if ((tmpActionData.Status == 0) && (tmpActionData.ArgumentMap["VersionInfo"][0] != null))
                    {
                        // Parsing works on a copy of the reply bytes.
                        byte[] dataRead = (tmpActionData.ArgumentMap["VersionInfo"][0] as byte[]).Clone() as byte[];
                        if ((dataRead != null))
                        {
                            int recvlen = dataRead.Length;
                            if (recvlen > 0)
                            {
                                // This block reads bytes 0-7 one at a time. Bytes 0-6 go to rows
                                // 1-7, and byte 7 goes to row 10.
                                byte[] VendorId = { dataRead[0] };
                                this.GetVerData[1].Value1 = HexStringConverter.ByteArrayToString2(VendorId, GALRENIA.Resources.MaskType.None);
                                byte[] Type = { dataRead[1] };
                                this.GetVerData[2].Value1 = HexStringConverter.ByteArrayToString2(Type, GALRENIA.Resources.MaskType.None);
                                byte[] Subtype = { dataRead[2] };
                                this.GetVerData[3].Value1 = HexStringConverter.ByteArrayToString2(Subtype, GALRENIA.Resources.MaskType.None);
                                byte[] VerMajor = { dataRead[3] };
                                this.GetVerData[4].Value1 = HexStringConverter.ByteArrayToString2(VerMajor, GALRENIA.Resources.MaskType.None);
                                byte[] VerMinor = { dataRead[4] };
                                this.GetVerData[5].Value1 = HexStringConverter.ByteArrayToString2(VerMinor, GALRENIA.Resources.MaskType.None);
                                byte[] StorageSize = { dataRead[5] };
                                this.GetVerData[6].Value1 = HexStringConverter.ByteArrayToString2(StorageSize, GALRENIA.Resources.MaskType.None);
                                byte[] Protocol = { dataRead[6] };
                                this.GetVerData[7].Value1 = HexStringConverter.ByteArrayToString2(Protocol, GALRENIA.Resources.MaskType.None);
                                byte[] Versionhw = { dataRead[7] };
                                this.GetVerData[10].Value1 = HexStringConverter.ByteArrayToString2(Versionhw, GALRENIA.Resources.MaskType.None);
                            }
                            // Entered when more than 8 bytes arrived. Bytes 8-13 go to rows 11-16,
                            // one byte per row.
                            if (recvlen > 8)
                            {
                                byte[] VendorId_fi = { dataRead[8] };
                                this.GetVerData[11].Value1 = HexStringConverter.ByteArrayToString2(VendorId_fi, GALRENIA.Resources.MaskType.None);
                                byte[] Type_fi = { dataRead[9] };
                                this.GetVerData[12].Value1 = HexStringConverter.ByteArrayToString2(Type_fi, GALRENIA.Resources.MaskType.None);
                                byte[] Subtype_fi = { dataRead[10] };
                                this.GetVerData[13].Value1 = HexStringConverter.ByteArrayToString2(Subtype_fi, GALRENIA.Resources.MaskType.None);
                                byte[] Majorv_fi = { dataRead[11] };
                                this.GetVerData[14].Value1 = HexStringConverter.ByteArrayToString2(Majorv_fi, GALRENIA.Resources.MaskType.None);
                                byte[] MinorV_fi = { dataRead[12] };
                                this.GetVerData[15].Value1 = HexStringConverter.ByteArrayToString2(MinorV_fi, GALRENIA.Resources.MaskType.None);
                                byte[] Storagesize_fi = { dataRead[13] };
                                this.GetVerData[16].Value1 = HexStringConverter.ByteArrayToString2(Storagesize_fi, GALRENIA.Resources.MaskType.None);
                            }
                            if (recvlen > 14)
                            {
                                // Bytes 14-20, seven in all, are joined into a single hex string
                                // for row 18.
                                byte[] dataSerialnumber = { dataRead[14], dataRead[15], dataRead[16], dataRead[17], dataRead[18], dataRead[19], dataRead[20] };
                                string tmpserialnum = HexStringConverter.ByteArrayToString2(dataSerialnumber, GALRENIA.Resources.MaskType.None);
                                this.GetVerData[18].Value1 = tmpserialnum;
                            }

                            // Bytes 21-25 form row 19, byte 26 is row 20 and byte 27 is row 21. A
                            // reply of 28 bytes or more fills every row.
                            if (recvlen > 21)
                            {
                                byte[] dataBatchnumber = { dataRead[21], dataRead[22], dataRead[23], dataRead[24], dataRead[25] };
                                string tmpbatchnum = HexStringConverter.ByteArrayToString2(dataBatchnumber, GALRENIA.Resources.MaskType.None);
                                this.GetVerData[19].Value1 = tmpbatchnum;

                                byte[] dataWeek = { dataRead[26] };
                                string tmpWeek = HexStringConverter.ByteArrayToString2(dataWeek, GALRENIA.Resources.MaskType.None);
                                // A one-character result is left-padded to two, so "5" becomes
                                // "05". Row 21 gets the same padding below.
                                if(tmpWeek.Length ==1)
                                    tmpWeek = "0"+tmpWeek;
                                this.GetVerData[20].Value1 = tmpWeek;

                                byte[] dataYear = { dataRead[27] };
                                string tmpyear = HexStringConverter.ByteArrayToString2(dataYear, GALRENIA.Resources.MaskType.None);  
                                if(tmpyear.Length ==1)
                                    tmpyear = "0"+ tmpyear;
                                this.GetVerData[21].Value1 = tmpyear;
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }));
            
        }

        /// <summary>
        /// Does nothing. The query runs only through Cmd_DESGetVersionCommand.
        /// </summary>
        public override void Execute()
        {
        }

        #region predicate Command

        /// <summary>
        /// The command is enabled only while the provider reports it can run the command, as
        /// decided by CanExecuteDESFireEV2Command.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion
        #region Serialization

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
        #endregion

    }
}
