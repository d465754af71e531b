/*
 * Backs a view that reads and writes a data file on an NTAG 424 DNA tag through the provider
 * resolved as "Ntagi2cProvider". The constructor fills the file and communication-mode choice
 * lists and sets default offset and length text. The view binds to the notifying properties and
 * triggers the two commands, which are enabled only while the provider reports it can execute.
 * Each command queues its work on the dispatcher, maps the selected labels to byte codes, packs
 * them into a name-keyed argument map and calls the provider. The read repeats while the status is
 * 0x0071, appending each returned chunk before showing the whole result as hex text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using System.Windows;
using ActionService;
using Fasterflect;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class NTAG424DNADataAccessModel : BaseModel, INTAG424DNADataAccessModel
    {
        #region fields
        /// <summary>
        /// Resolved once in the constructor; both command methods send their requests through it,
        /// and CanExecuteCommand asks it whether the buttons are enabled.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Each label here is turned into a one-byte file number by an if/else chain in both
        /// command methods, so a new entry also needs a matching branch in each of them.
        /// </summary>
        private ObservableCollection<string> m_DataFileAccessFileID;
        /// <summary>
        /// These labels must equal the strings compared in both command methods exactly; any other
        /// text falls through to CommMode 0x00.
        /// </summary>
        private ObservableCollection<string> m_CommTypeList;

        private string m_SelectedDataFileAccessFileID = "";
        private string m_SelectedCommType = "";
        private string m_DataFileAccessOffset = "";
        private string m_DataFileAccessLength = "";
        private string m_DataFileAccessData = "";

        #endregion




        #region Constructor

        public NTAG424DNADataAccessModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Data Access", container)
        {
            m_container = container;
            // The provider is looked up by its registration name, so the container must have an
            // IProvider registered under "Ntagi2cProvider" before this model is built.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            m_DataFileAccessFileID = new ObservableCollection<string>();
            m_DataFileAccessFileID.Add("E104");
            m_DataFileAccessFileID.Add("E103");
            m_DataFileAccessFileID.Add("E105");
            // Starting on the first entry means the selection always matches one of the mapping
            // branches until the view changes it.
            m_SelectedDataFileAccessFileID = m_DataFileAccessFileID.First();
            
            m_CommTypeList = new ObservableCollection<string>();
            m_CommTypeList.Add("Plain");
            m_CommTypeList.Add("Plain + Maced");
            m_CommTypeList.Add("Fully Enciphered");
            m_SelectedCommType = m_CommTypeList.First();

            // The read path indexes Offset[0] to Offset[2], so the offset text must convert to at
            // least three bytes; this six-digit default satisfies that.
            m_DataFileAccessOffset = "000000";
            m_DataFileAccessLength = "000000";

        }

        #endregion Constructor

        #region properties        

        RelayCommand m_Cmd_ReadDataCommand;
        public ICommand Cmd_ReadDataCommand
        {
            // The command is created on the first get and cached, so the view always binds to the
            // same instance.
            get { return m_Cmd_ReadDataCommand ?? (m_Cmd_ReadDataCommand = new RelayCommand(ExecuteReadDataCommand, CanExecuteCommand)); }
        }

        RelayCommand m_Cmd_WriteDataCommand;
        public ICommand Cmd_WriteDataCommand
        {
            get { return m_Cmd_WriteDataCommand ?? (m_Cmd_WriteDataCommand = new RelayCommand(ExecuteWriteDataCommand, CanExecuteCommand)); }
        }

        public ObservableCollection<string> DataFileAccessFileID
        {
            get { return m_DataFileAccessFileID; }
            set { m_DataFileAccessFileID = value; Notify("DataFileAccessFileID"); }
        }

        public string SelectedDataFileAccessFileID
        {
            get { return m_SelectedDataFileAccessFileID; }
            set { m_SelectedDataFileAccessFileID = value; Notify("SelectedDataFileAccessFileID"); }
        }

        public ObservableCollection<string> CommTypeList
        {
            get { return m_CommTypeList; }
            set { m_CommTypeList = value; Notify("CommTypeList"); }
        }

        public string SelectedCommType
        {
            get { return m_SelectedCommType; }
            set { m_SelectedCommType = value; Notify("SelectedCommType"); }
        }
        public string DataFileAccessOffset
        {
            get { return m_DataFileAccessOffset; }
            set { m_DataFileAccessOffset = value; Notify("DataFileAccessOffset"); }
        }

        public string DataFileAccessLength
        {
            get { return m_DataFileAccessLength; }
            set { m_DataFileAccessLength = value; Notify("DataFileAccessLength"); }
        }

        public string DataFileAccessData
        {
            get { return m_DataFileAccessData; }
            set { m_DataFileAccessData = value; Notify("DataFileAccessData"); }
        }

        #endregion properties

        #region Functions

        #region Command Methods

        /// <summary>
        /// Builds the Read Data request from the current selections, then calls the provider
        /// repeatedly, concatenating the data from each response until the status is no longer
        /// 0x0071.
        /// </summary>
        private void ExecuteReadDataCommand(object arg)
        {
            // The work is queued rather than run inline, so the command returns at once and the
            // property setters later raise their notifications on the dispatcher thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                #region Local Variables

                Ntagi2cData ntagi2cData = new Ntagi2cData();
                Byte FileID = (Byte)HexStringConverter.StringToByte(SelectedDataFileAccessFileID, MaskType.File);
                Byte CommMode = 0x00;
                Byte ISOOpt = 0x01;
                Byte[] Offset = (byte[])HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.File);
                Byte[] Length = (byte[])HexStringConverter.StringToByteArray(DataFileAccessLength, MaskType.File);
                int dataoffset = 0;
                int dataLength = 0;
                string strFileID = "";
                // Example: selecting "E103" sends file number "01"; this chain is duplicated in
                // ExecuteWriteDataCommand and both must stay in step.
                if (SelectedDataFileAccessFileID == "E104")
                {
                    strFileID = "02";
                }
                else if (SelectedDataFileAccessFileID == "E103")
                {
                    strFileID = "01";
                }
                else if (SelectedDataFileAccessFileID == "E105")
                {
                    strFileID = "03";
                }
                // The final else sends 0x00, so an unrecognised label is treated like "Plain".
                if (SelectedCommType == "Plain")
                {
                    CommMode = 0x00;
                }
                else if (SelectedCommType == "Plain + Maced")
                {
                    CommMode = 0x10;
                }
                else if (SelectedCommType == "Fully Enciphered")
                {
                    CommMode = 0x30;
                }
                else
                {
                    CommMode = 0x00;
                }
                #endregion Local Variables

                #region Fill Argument Buffer
                // Each map entry is a two-item list holding the value and its type, under the key
                // name the provider command reads.
                ntagi2cData.ArgumentMap.Add("CommMode", new List<object> { CommMode, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("FileID", new List<object> { (Byte)HexStringConverter.StringToByte(strFileID, MaskType.File), typeof(byte) });
                ntagi2cData.ArgumentMap.Add("ISOOpt", new List<object> { ISOOpt, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("Length", new List<object> { Length, typeof(byte[]) });
                dataoffset |= Offset[2];
                dataoffset = (dataoffset << 8) | Offset[1];
                dataoffset = (dataoffset << 8) | Offset[0];
                dataLength = dataoffset / 16;
                dataLength = 0;
                #endregion Fill Argument Buffer

                Ntagi2cData ntagi2cDataresp;
                // A one-byte placeholder that the first received chunk replaces entirely; bFirst
                // tracks whether that has happened.
                byte[] RxBuffer = new byte[1];
                bool bFirst = false;
                do
                {
                    ntagi2cDataresp = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Read Data", ntagi2cData);
                    // Status 0 ends the exchange and 0x0071 asks for another round; both carry
                    // data worth keeping.
                    if ((ntagi2cDataresp.Status == 0 | ntagi2cDataresp.Status == 0x0071))
                    {
                        if (ntagi2cDataresp.ArgumentMap["RxData"][0] != null)
                        {
                            int dataLen = 0;
                            // The chunk is cloned so the accumulated buffer holds its own copy
                            // rather than the response's array.
                            byte[] Data = (byte[])(ntagi2cDataresp.ArgumentMap["RxData"][0] as byte[]).Clone();
                            dataLen = Data.Length;
                            if (bFirst == false)
                            {
                                // Example: chunks of 32 and then 16 bytes give RxBuffer lengths of
                                // 32 and then 48, with the second chunk copied starting at index
                                // 32.
                                Array.Resize(ref RxBuffer, Data.Length);
                                bFirst = true;
                                Array.Copy(Data, 0, RxBuffer, 0, Data.Length);
                            }
                            else
                            {
                                int dwOldLen = RxBuffer.Length;
                                Array.Resize(ref RxBuffer, RxBuffer.Length + Data.Length);
                                Array.Copy(Data, 0, RxBuffer, dwOldLen, Data.Length);
                            }
                            // The entry is removed before being re-added so the map holds one
                            // CommMode key; from the second call on, the mode has bit 1 set, e.g.
                            // 0x10 becomes 0x12.
                            ntagi2cData.ArgumentMap.Remove("CommMode");
                            CommMode = (byte)(CommMode | 2);
                            ntagi2cData.ArgumentMap.Add("CommMode", new List<object> { CommMode, typeof(byte) });
                        }
                    }
                } while (ntagi2cDataresp.Status == 0x0071);
                // Any final status other than 0 clears the shown data and throws away the chunks
                // collected so far.
                if (ntagi2cDataresp.Status != 0)
                {
                    DataFileAccessData = "";
                    return;
                }

                // If the final status was 0 but no RxData ever arrived, only the single
                // placeholder zero byte is formatted here.
                string strData = HexStringConverter.ByteArrayToString2(RxBuffer, MaskType.File);
                strData = strData.Substring(0);
                DataFileAccessData = strData;
            }));
        }

        /// <summary>
        /// Builds one Write Data request from the selections and the hex text in DataFileAccessData
        /// and sends it to the provider in a single call.
        /// </summary>
        private void ExecuteWriteDataCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                Ntagi2cData ntagi2cData = new Ntagi2cData();
                byte CommMode = 0x00;
                byte ISOOpt = 0x01;
                byte[] Offset = { 0x00, 0x00, 0x00 };
                // The parsed offset replaces the three-zero default, so that initial value only
                // matters for its declared type.
                Offset = (byte[])HexStringConverter.StringToByteArray(DataFileAccessOffset, MaskType.File);
                String strData = "";
                Int32 ulDataLength = 0;
                string strFileID = "";
                if (SelectedDataFileAccessFileID == "E104")
                {
                    strFileID = "02";
                }
                else if (SelectedDataFileAccessFileID == "E103")
                {
                    strFileID = "01";
                }
                else if (SelectedDataFileAccessFileID == "E105")
                {
                    strFileID = "03";
                }
                if (SelectedCommType == "Plain")
                {
                    CommMode = 0x00;
                }
                else if (SelectedCommType == "Plain + Maced")
                {
                    CommMode = 0x10;
                }
                else if (SelectedCommType == "Fully Enciphered")
                {
                    CommMode = 0x30;
                }
                else
                {
                    CommMode = 0x00;
                }
                // The byte count rounds odd digit counts up. Example: "ABCDE" has 5 characters, so
                // the length is (5+1)/2 = 3; "0102" gives 2.
                if (DataFileAccessData!= null)
                {
                    strData = strData.Insert(0, DataFileAccessData);
                    if (DataFileAccessData.Length % 2 == 0)
                    {
                        ulDataLength = DataFileAccessData.Length / 2;
                    }
                    else
                    {
                        ulDataLength = (DataFileAccessData.Length + 1) / 2;
                    }
                }

               // The length is packed little-endian into three bytes, e.g. 3 becomes {0x03, 0x00,
               // 0x00}; bits above 0xFFFFFF are dropped by the masks.
               byte[] Data = { 0x00, 0x00, 0x00 };
               Data[0] = (byte)(ulDataLength & 0xff);
               Data[1] = (byte)((ulDataLength & 0xff00) >> 8);
               Data[2] = (byte)((ulDataLength & 0xff0000) >> 16);
               byte[] strArray;
               strArray = HexStringConverter.StringToByteArray(strData, MaskType.File);

                ntagi2cData.ArgumentMap.Add("CommMode", new List<object> { CommMode, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("FileID", new List<object> { (Byte)HexStringConverter.StringToByte(strFileID, MaskType.File), typeof(byte) });
                ntagi2cData.ArgumentMap.Add("ISOOpt", new List<object> { ISOOpt, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("Length", new List<object> { Data, typeof(byte[]) });
                ntagi2cData.ArgumentMap.Add("WriteDataBytes", new List<object> { strArray, typeof(byte[]) });
                // The response stays in a local; no property is updated from it, so the view shows
                // no result from the write.
                Ntagi2cData ntagi2cDataresp = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Write Data", ntagi2cData);

            }));
        }

        #endregion Command Methods



        /// <summary>
        /// Shared by both commands, so they are enabled or disabled together according to the
        /// provider.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        #endregion Functions


        #region overrides

        /// <summary>
        /// Intentionally does nothing here; this model acts only through its two commands.
        /// </summary>
        public override void Execute()
        {

        }

        #endregion overrides

        #region savable interface
        /// <summary>
        /// Nothing is written to the stream; the empty try only rethrows.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
            }
            catch (Exception)
            {

                throw;
            }


        }

        /// <summary>
        /// Nothing is read from the stream, so every property keeps its constructor default.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
            }
            catch (Exception)
            {

                throw;
            }
        }

        #endregion savable interface
    }
}
