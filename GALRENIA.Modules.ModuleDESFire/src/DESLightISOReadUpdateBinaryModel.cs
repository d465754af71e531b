/*
 * Backs a view that reads and writes an ISO binary file on a DES Light card through the provider
 * resolved from the Unity container. The read and update commands share the bound offset, short
 * file ID and data properties: read fills ISOCommandBinaryData with the hex bytes it gets back,
 * and update sends whatever hex text that property holds. Both commands are enabled by the same
 * provider check and queue their work on the Dispatcher, so the card call happens after the
 * command handler has returned. Read may call the provider several times, appending each returned
 * chunk until the status stops asking for more.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Provide implementation for DESLightISOReadUpdateBinary Model
    /// </summary>
    /// 
    public class DESLightISOReadUpdateBinaryModel : BaseModel, IDESLightISOReadUpdateBinaryModel
    {
        #region Private Members

        private readonly IEventAggregator m_eventAggregator;
        private ObservableCollection<string> m_ISOBinaryFileSFid;
        private RelayCommand m_Cmd_DESLightISOReadBinary;
        private RelayCommand m_Cmd_DESLightISOUpdateBinary;

        private string m_ISOBinaryFileOffset = "";
        private string m_ISOBinaryFileLength = "";


        private string m_SelectedISOBinaryFileSFid = "";
        private string m_ISOCommandBinaryData = "";
        private int m_Noofbytes = 1;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor of the class that Initializes the member variable
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public DESLightISOReadUpdateBinaryModel(IUnityContainer container,
            IEventAggregator eventAggregator)
            : base(" ISO Read & Update Binary ", container)       {
            
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>( "Provider" );
            m_ISOBinaryFileSFid = new ObservableCollection<string>();

            // Runs once, for i = 0, so the list holds only "00"; the {0:X2} format gives each
            // entry two uppercase hex digits.
            for(int i=0;i<1;i++){
                m_ISOBinaryFileSFid.Add(string.Format("{0:X2}", (byte)(i)));
            }
            // The loop above guarantees one entry, so First() does not throw here and the
            // selection starts at "00".
            m_SelectedISOBinaryFileSFid = m_ISOBinaryFileSFid.First();


            // Offset and length start as the hex text "00" instead of the empty strings set by
            // their field initialisers.
            m_ISOBinaryFileOffset = "00";
            m_ISOBinaryFileLength = "00";
        }

        #endregion

        #region ICommand

        /// <summary>
        /// Gets the ISO Read Binary command
        /// </summary>
        public ICommand Cmd_DESLightISOReadBinary
        {
            get
            {
                // Created on first access and then reused, so every binding gets the same command
                // instance, gated by CanExecuteCommand.
                return m_Cmd_DESLightISOReadBinary ?? (m_Cmd_DESLightISOReadBinary = new RelayCommand(ExecuteDESLightISOReadBinaryCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Gets the ISO Update Binary command
        /// </summary>
        public ICommand Cmd_DESLightISOUpdateBinary
        {
            get
            {
                return m_Cmd_DESLightISOUpdateBinary ?? (m_Cmd_DESLightISOUpdateBinary = new RelayCommand(ExecuteDESLightISOUpdateBinaryCommand, CanExecuteCommand));
            }
        }

        #endregion

        #region Override Execute Method

        /// <summary>
        /// Override Execute Method
        /// </summary>
        public override void Execute()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Hex text that both commands parse into one byte with HexStringConverter.StringToByte;
        /// each set raises a change notification even when the value is unchanged.
        /// </summary>
        public string ISOBinaryFileOffset
        {
            get { return m_ISOBinaryFileOffset; }
            set { m_ISOBinaryFileOffset = value; Notify("ISOBinaryFileOffset"); }
        }
        /// <summary>
        /// Hex text that the read command turns into a 32-bit count of bytes to request.
        /// </summary>
        public string ISOBinaryFileLength
        {
            get { return m_ISOBinaryFileLength; }
            set { m_ISOBinaryFileLength = value; Notify("ISOBinaryFileLength"); }
        }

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

        /// <summary>
        /// Hex digits shared by both commands: read overwrites it with what the provider returned,
        /// or with an empty string, and update sends it, so a read result can be sent back by
        /// update as it stands.
        /// </summary>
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

        #endregion

        #region Private Methods

        /// <summary>
        /// Determines if this command can be executed
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Returns true in case of success</returns>
        bool CanExecuteCommand(object arg)
        {
            // Both commands use this predicate, so they are enabled or disabled together according
            // to the provider.
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Execute Command
        /// </summary>
        /// <param name="arg"></param>
        void ExecuteDESLightISOReadBinaryCommand(object arg)
        {
            // BeginInvoke queues the delegate at Normal priority and returns at once; the provider
            // calls and the property update below run later on the Dispatcher's thread.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new ThreadStart(delegate
            {
                ActionService.DesData data = new ActionService.DesData();

                // Option is 0x00 for the first call; bit 0x02 is set in it for every later call of
                // the same read.
                ushort option = 0x00;

                byte bOffset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.MASKED);
                byte bsFID = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.MASKED);
                // Unlike offset and file ID, the length is parsed as a 32-bit value, so it is not
                // limited to one byte here.
                UInt32 uiBytestoRead = HexStringConverter.StringToUInt(ISOBinaryFileLength, MaskType.MASKED);
                
                data.ArgumentMap.Add("Option", new List<object> { option, typeof(UInt16) });
                data.ArgumentMap.Add("Offset", new List<object> { bOffset, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { bsFID, typeof(byte) });
                data.ArgumentMap.Add("BytestoRead", new List<object> { uiBytestoRead, typeof(UInt32) });

                // OutputData starts as one zero byte; if no chunk ever returns data, an empty
                // string is shown instead.
                byte[] OutputData = new byte[1];
                byte[] temp;
                bool first = false;
                ActionService.DesData actionReturn;
                do
                {
                    actionReturn =
                        m_provider.ExecuteDESFireCommand("DESLightISOReadBinary", data);
                    // Status 0x00 and 0x71 both carry data to collect; any other status skips
                    // collection and, not being 0x71, ends the loop. The single | evaluates both
                    // comparisons but gives the same result as ||.
                    if (actionReturn.Status == 0x00 | actionReturn.Status == 0x71)
                    {
                        if (actionReturn.ArgumentMap.Count > 0)
                        {
                            // A reply with no entries or a null DataBuffer adds nothing, yet a
                            // 0x71 status still repeats the call.
                            if (actionReturn.ArgumentMap["DataBuffer"][0] != null)
                            {
                                // The buffer is cloned so the bytes kept here do not share the
                                // array held by the reply.
                                temp = (byte[])((actionReturn.ArgumentMap["DataBuffer"][0]) as byte[]).Clone();
                                int origLen;
                                // The first chunk replaces the placeholder byte and later chunks
                                // are appended: chunks of 3 and then 2 bytes give OutputData
                                // lengths 3 and then 5, with the second chunk copied from index 3.
                                if (first == false)
                                {
                                    Array.Resize(ref OutputData, temp.Length);
                                    first = true;
                                    Array.Copy(temp, 0, OutputData, 0, temp.Length);
                                }
                                else
                                {
                                    origLen = OutputData.Length;
                                    Array.Resize(ref OutputData, OutputData.Length + temp.Length);
                                    Array.Copy(temp, 0, OutputData, origLen, temp.Length);
                                }
                                // The Option entry is removed and added again with bit 0x02 set,
                                // so the next iteration sends 0x02 while offset, file ID and
                                // length stay as they were.
                                data.ArgumentMap.Remove("Option");
                                option = (ushort)(option | 0x02);
                                data.ArgumentMap.Add("Option", new List<object> { option, typeof(UInt16) });

                            }
                        }
                    }
                }
                while (actionReturn.Status == 0x71);

              string strCommandOutputBinaryData = first ? HexStringConverter.ByteArrayToString2(OutputData, MaskType.MASKED) : "";

                 // Set only after the whole loop ends, so the view shows all chunks at once
                 // through the property's change notification.
                 ISOCommandBinaryData = strCommandOutputBinaryData;

            }));
        }

        /// <summary>
        /// Execute Command
        /// </summary>
        /// <param name="arg"></param>
        void ExecuteDESLightISOUpdateBinaryCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
            new ThreadStart(delegate
            {
                ActionService.DesData data = new ActionService.DesData();

                byte bOffset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.MASKED);
                byte bsFID = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.MASKED);
                byte bBytestoUpdate = HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.MASKED);

                // The prefix "0x" is put before the entered hex text for conversion; with null
                // data sData stays "0x" and the byte count stays 0.
                string sData= "0x";
                bBytestoUpdate = 0;
                if (ISOCommandBinaryData != null)
                {
                    sData = sData.Insert(2, ISOCommandBinaryData);
                    // The count is half the number of characters, rounded down, then cast to a
                    // byte: "A1B2C3" gives 3, five characters give 2, and 600 characters give 300,
                    // which wraps to 44.
                    bBytestoUpdate = (byte)(ISOCommandBinaryData.Length / 2);
                }
                byte[] tempdata = HexStringConverter.StringToByteArray(sData, MaskType.MASKED);
                
                data.ArgumentMap.Add("Offset", new List<object> { bOffset, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { bsFID, typeof(byte) });
                data.ArgumentMap.Add("BytestoWrite", new List<object> { bBytestoUpdate, typeof(byte) });
                data.ArgumentMap.Add("UpdateData", new List<object> { tempdata, typeof(byte[]) });


               // Unlike read, update calls the provider once, with no loop on the returned status.
               ActionService.DesData actionReturn =
                        m_provider.ExecuteDESFireCommand("DESLightISOUpdateBinary", data);

            }));
        }
        #endregion



        #region IModel Members

        /// <summary>
        /// IModel Serialize Method
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// IModel Desrialize Method
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(System.IO.Stream stream, IFormatter formatter)
        {
        }

        #endregion

       #region Private Members

        
        /// <summary>
        /// Resolved in the constructor under the name "Provider"; every command check and card call
        /// goes through it.
        /// </summary>
        private IProvider m_provider;
        private IUnityContainer m_container;

        #endregion

    }
}
