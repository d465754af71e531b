/*
 * Backs a view that issues ISO Read Binary and ISO Update Binary commands to an NTAG 424 DNA tag
 * through the provider resolved as "Ntagi2cProvider". The constructor sets a single
 * short-file-identifier choice and one-byte offset and length defaults. The view binds to the
 * notifying properties and triggers the two commands, which are enabled only while the provider
 * reports it can execute. Each command queues its work on the dispatcher, parses hex text into
 * bytes, fills a name-keyed argument map and calls the provider. The read repeats while the status
 * is 0x0071; its result goes into ISOCommandBinaryData, which the update also takes its payload
 * from.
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
    public class NTAG424DNAISOReadUpdateBinaryModel : BaseModel, INTAG424DNAISOReadUpdateBinaryModel
    {
        #region fields
        /// <summary>
        /// Resolved once in the constructor and used by both commands and by CanExecuteCommand.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;


        private string m_ISOBinaryFileOffset = "";
        private string m_ISOBinaryFileLength = "";
        private ObservableCollection<string> m_ISOBinaryFileSFid;
        private string m_SelectedISOBinaryFileSFid = "";
        private string m_ISOCommandBinaryData = "";
        private int m_Noofbytes = 1;

        #endregion


        #region Constructor

        public NTAG424DNAISOReadUpdateBinaryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Read Update Binary", container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

            m_ISOBinaryFileSFid = new ObservableCollection<string>();
            // The loop runs once, for i = 0, so the list holds the single entry "00" formatted as
            // two hex digits.
            for (int i = 0; i < 1; i++)
            {
                m_ISOBinaryFileSFid.Add(string.Format("{0:X2}", (byte)i));
            }
            m_SelectedISOBinaryFileSFid = m_ISOBinaryFileSFid.First();
            // Both defaults are single hex bytes because the commands convert them with
            // StringToByte into one byte each.
            m_ISOBinaryFileOffset = "00";
            m_ISOBinaryFileLength = "00";

        }

        #endregion Constructor

        #region properties

        #region Buttons
        RelayCommand m_Cmd_ISOReadBinaryCommand;
        public ICommand Cmd_ISOReadBinaryCommand
        {
            // Created on first access and cached, so every binding sees the same command object.
            get { return m_Cmd_ISOReadBinaryCommand ?? (m_Cmd_ISOReadBinaryCommand = new RelayCommand(ExecuteISOReadBinaryCommand, CanExecuteCommand)); }
        }

        RelayCommand m_Cmd_ISOUpdateBinaryCommand;
        public ICommand Cmd_ISOUpdateBinaryCommand
        {
            get { return m_Cmd_ISOUpdateBinaryCommand ?? (m_Cmd_ISOUpdateBinaryCommand = new RelayCommand(ExecuteISOUpdateBinaryCommand, CanExecuteCommand)); }
        }
        #endregion Buttons

        #region ISO Read Binary

        public string ISOBinaryFileOffset
        {
            get { return m_ISOBinaryFileOffset; }
            set { m_ISOBinaryFileOffset = value; Notify("ISOBinaryFileOffset"); }
        }

        public string ISOBinaryFileLength
        {
            get { return m_ISOBinaryFileLength; }
            set { m_ISOBinaryFileLength = value; Notify("ISOBinaryFileLength"); }
        }

        #region SFID
        public ObservableCollection<string> ISOBinaryFileSFid
        {
            get { return m_ISOBinaryFileSFid; }
            set { m_ISOBinaryFileSFid = value; Notify("ISOBinaryFileSFid"); }
        }

        public string SelectedISOBinaryFileSFid
        {
            get { return m_SelectedISOBinaryFileSFid; }
            set { m_SelectedISOBinaryFileSFid = value; Notify("SelectedISOBinaryFileSFid"); }
        }
        #endregion SFID

        public string ISOCommandBinaryData
        {
            get { return m_ISOCommandBinaryData; }
            set { m_ISOCommandBinaryData = value; Notify("ISOCommandBinaryData"); }
        }

        public int Noofbytes
        {
            get { return m_Noofbytes; }
            set { m_Noofbytes = value; Notify("Noofbytes"); }
        }

        #endregion ISO Read Binary

        #endregion properties

        #region Functions

        #region Command Methods

        /// <summary>
        /// Sends ISO Read Binary with the offset, identifier and length, calling again while the
        /// status is 0x0071 and appending each returned DataBuffer chunk.
        /// </summary>
        private void ExecuteISOReadBinaryCommand(object arg)
        {

            // Queued on the dispatcher, so the command returns at once and ISOCommandBinaryData is
            // set later on the dispatcher thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                #region Local Variables

                Ntagi2cData ntagi2cData = new Ntagi2cData();
                // Starts at 0 and gains bit 1 once a chunk has been received, so follow-up calls
                // carry a different option value.
                UInt16 Option = (UInt16)0x00;
                Byte Offset = (Byte)HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.File);
                Byte sFID = (Byte)HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.File);
                // A single byte limits each request's length field to 0x00 to 0xFF.
                Byte lengthToRead = (Byte)HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.File);
                #endregion Local Variables

                #region Fill Argument Buffer
                ntagi2cData.ArgumentMap.Add("Option", new List<object> { Option, typeof(UInt16) });
                ntagi2cData.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("sFID", new List<object> { sFID, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("BytestoRead", new List<object> { lengthToRead, typeof(byte) });
                #endregion Fill Argument Buffer

                Ntagi2cData ntagi2cDataresp;
                byte[] RxBuffer = new byte[1];
                bool bFirst = false;
                do
                {
                    ntagi2cDataresp = m_provider.ExecuteNtagi2cCommand("NTAG424DNA ISO Read Binary", ntagi2cData);
                    // A chunk is kept only if the status is 0 or 0x0071, the response map has
                    // entries and DataBuffer is non-null; otherwise the loop still repeats while
                    // the status is 0x0071.
                    if (((ntagi2cDataresp.Status == 0 | ntagi2cDataresp.Status == 0x0071) && ntagi2cDataresp.ArgumentMap.Count > 0
                         && ntagi2cDataresp.ArgumentMap["DataBuffer"][0] != null))
                    {
                        // Cloning gives the accumulated buffer its own copy of the chunk.
                        byte[] Data = (byte[])(ntagi2cDataresp.ArgumentMap["DataBuffer"][0] as byte[]).Clone();
                        UInt16 DataLen = (UInt16)Data.Length;
                        // The first chunk replaces the one-byte placeholder; later chunks are
                        // appended, e.g. 16 then 8 bytes give a 24-byte buffer.
                        if (bFirst == false)
                        {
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
                        // Removed before being re-added so the map keeps one Option key; the new
                        // entry is tagged as typeof(Byte) rather than UInt16.
                        ntagi2cData.ArgumentMap.Remove("Option");
                        Option = (byte)(Option | 2);
                        ntagi2cData.ArgumentMap.Add("Option", new List<object> { Option, typeof(Byte) });
                    }
                } while (ntagi2cDataresp.Status == 0x0071);

                // If no chunk arrived, RxBuffer is still its single zero byte, so nothing is
                // shown.
                string strData = bFirst ? HexStringConverter.ByteArrayToString2(RxBuffer, MaskType.File) : "";
                // Unlike the Data Access read, no final status check occurs here, so whatever
                // chunks arrived are shown.
                ISOCommandBinaryData = strData;
            }));
        }

        /// <summary>
        /// Sends one ISO Update Binary request writing the hex text from ISOCommandBinaryData at
        /// the given offset of the selected file.
        /// </summary>
        private void ExecuteISOUpdateBinaryCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                #region Local Variables

                Ntagi2cData ntagi2cData = new Ntagi2cData();
                Byte Offset = (Byte)HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.File);
                Byte sFID = (Byte)HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.File);
                // The text is placed after this prefix, e.g. "A1B2" becomes "0xA1B2" before
                // conversion; a null text leaves just "0x".
                String strISOCmdData = "0x";
                if (ISOCommandBinaryData != null)
                {
                    strISOCmdData = strISOCmdData.Insert(2, ISOCommandBinaryData);
                }
                byte[] UpdateData = (byte[])HexStringConverter.StringToByteArray(strISOCmdData, MaskType.File);


                #endregion Local Variables

                #region Fill Argument Buffer
                // The request carries only offset, identifier and data; there is no option or
                // length entry as in the read.
                ntagi2cData.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("sFID", new List<object> { sFID, typeof(byte) });
                ntagi2cData.ArgumentMap.Add("UpdateData", new List<object> { UpdateData, typeof(byte[]) });

                #endregion Fill Argument Buffer

                // The response is kept only in this local; no property is updated from it.
                Ntagi2cData ntagi2cDataresp = m_provider.ExecuteNtagi2cCommand("NTAG424DNA ISO Update Binary", ntagi2cData);

            }));
        }

        #endregion Command Methods

        /// <summary>
        /// Shared by both commands, so the provider's state enables or disables them together.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        #endregion Functions


        #region overrides

        /// <summary>
        /// Intentionally empty; the model acts only through its commands.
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
        /// Nothing is read back, so every property keeps its constructor default.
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
