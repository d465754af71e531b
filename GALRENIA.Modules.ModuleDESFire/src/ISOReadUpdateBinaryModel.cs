/*
 * View model for ISO Read Binary and Update Binary on a DESFire EV2 card. Bound hex strings for
 * offset, short file id, length and data are parsed into a DesData argument map and sent through
 * the resolved IProvider. Both commands are queued on the dispatcher and enabled only while the
 * provider reports that EV2 commands can run. Reading repeats while the card answers status 0x71,
 * appends each chunk and shows the joined bytes as hex. Updating sends the data text as bytes with
 * a count of half its length, and five values are persisted in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using ActionService;
using GALRENIA.Resources;
using System.Threading;
using System.Windows.Threading;
using GALRENIA.Modules.Menu.Core;
using System.IO;
using GALRENIA.History;


namespace GALRENIA.Modules.ModuleDESFire
{
    public class ISOReadUpdateBinaryModel : BaseModel, IISOReadUpdateBinaryModel
    {
        private IUnityContainer m_container;
        private IProvider m_provider;
        private ObservableCollection<string> m_ISOBinaryFileSFid;
        string m_ISOBinaryFileOffset = "";
        string m_ISOBinaryFileLength = "";
        string m_SelectedISOBinaryFileSFid = "";
        private string m_ISOCommandBinaryData = "";
        /// <summary>
        /// Nullable because it binds to a check box. Only true selects extended-length mode; false
        /// and null both select short mode.
        /// </summary>
        private bool? m_ExtendedLengthAPDUChkd = false;
        /// <summary>
        /// The number of bytes the length field holds: 1 in short mode and 3 in extended mode, kept
        /// in step by the ExtendedLengthAPDUChkd setter.
        /// </summary>
        private int m_Noofbytes = 1;

        public ISOReadUpdateBinaryModel(IUnityContainer container)
            : base("Read & Update Binary ", container)
        {
            m_container = container;
            // Resolves the registration named "Provider", and every card command in this class
            // goes through this instance.
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_ISOBinaryFileSFid = new ObservableCollection<string>();
            // With an upper bound of 1, the loop adds a single entry, "00", so the short file id
            // list starts with just that value.
            for (int itter = 0; itter < 1; itter++)
            {
                m_ISOBinaryFileSFid.Add(string.Format("{0:X2}", (byte)itter));
            }

            // Selects that single "00" entry, and the offset and length each start as one zero
            // byte.
            m_SelectedISOBinaryFileSFid = m_ISOBinaryFileSFid.First();
            m_ISOBinaryFileOffset = "00";
            m_ISOBinaryFileLength = "00";
        }

        #region ICommand Public Properties

        #region Read_Update_Binary Commands

        private RelayCommand m_Cmd_ISOReadBinaryCommand;
        public ICommand Cmd_DESISOReadBinaryCommand
        {
            get
            {
                // Created once on first access and reused afterwards, with CanExecuteCommand
                // deciding whether it is enabled.
                return m_Cmd_ISOReadBinaryCommand ?? (m_Cmd_ISOReadBinaryCommand = new RelayCommand(ExecuteISOReadBinaryCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_ISOUpdateBinaryCommand;
        public ICommand Cmd_DESISOUpdateBinaryCommand
        {
            get
            {
                // Uses the same lazy creation as the read command and shares its availability
                // check.
                return m_Cmd_ISOUpdateBinaryCommand ?? (m_Cmd_ISOUpdateBinaryCommand = new RelayCommand(ExecuteISOUpdateBinaryCommand, CanExecuteCommand));
            }
        }
        #endregion

        #endregion

        #region DESFireEV2 Properties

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

        public string ISOCommandBinaryData
        {
            get { return m_ISOCommandBinaryData; }
            set { m_ISOCommandBinaryData = value; Notify("ISOCommandBinaryData"); }
        }

        public bool? ExtendedLengthAPDUChkd
        {
            get { return m_ExtendedLengthAPDUChkd; }
            set
            {
                m_ExtendedLengthAPDUChkd = value; Notify("ExtendedLengthAPDUChkd");
                // Example: checking the box sets Noofbytes to 3 and the length to "000000", which
                // is three zero bytes. Unchecking it, or setting null, restores 1 and "00". Any
                // length typed before the toggle is overwritten.
                if (ExtendedLengthAPDUChkd == true)
                {
                    Noofbytes = 3;
                    ISOBinaryFileLength = "000000"; 
                }
                else
                {
                    Noofbytes = 1;
                    ISOBinaryFileLength = "00";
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
        #endregion

        #region ICommand Methods

        #region Read_Update_Binary Methods

        /// <summary>
        /// Reads the selected file in one or more chunks and shows the result in
        /// ISOCommandBinaryData. The work is queued through the model's Dispatcher at normal
        /// priority, so the command returns before the card is called.
        /// </summary>
        private void ExecuteISOReadBinaryCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                var data = new ActionService.DesData();
                // Option starts at 0. After each accepted chunk it gains bit 0x0002, so every
                // later call in the loop carries that bit.
                var Option = new ushort();

                var Offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.ZeroXPrefix);
                var sFID = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.ZeroXPrefix);
                // Parsed as uint rather than byte so that a three-byte extended length fits.
                var BytestoRead = HexStringConverter.StringToUInt(ISOBinaryFileLength, MaskType.ZeroXPrefix);
                var Option1 = new byte();
                // ExtendedLenAPDU is sent as 1 only when the box is checked, and as 0 otherwise.
                if (ExtendedLengthAPDUChkd == true)
                    Option1 = 1;

                // Each argument is stored under its name as a value paired with its type.
                data.ArgumentMap.Add("Option", new List<object> { Option, typeof(ushort) });
                data.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { sFID, typeof(byte) });
                data.ArgumentMap.Add("BytestoRead", new List<object> { BytestoRead, typeof(uint) });
                data.ArgumentMap.Add("ExtendedLenAPDU", new List<object> { Option1, typeof(byte) });
                // If nothing is read, an empty text is displayed instead of this one-byte zero buffer.
                byte[] readBufferData = new byte[1];
                // Records whether any chunk arrived: the first chunk replaces the one-byte
                // placeholder buffer, and later chunks are appended.
                bool readsdata = false;
                ActionService.DesData response;
                // Repeats the read while the card answers 0x71. Any other status ends the loop,
                // whether or not that last chunk was accepted.
                do
                {
                    response = m_provider.ExecuteDESFireCommand("EV2ISOReadBinary", data);
                    // A chunk is accepted when the status is 0 or 0x71, the response map is not
                    // empty and its DataBuffer entry is not null.
                    if (((response.Status == 0) || (response.Status == 0x71)) && (response.ArgumentMap.Count > 0) && (response.ArgumentMap["DataBuffer"][0] != null))
                    {
                        // Clones the buffer so that the collected bytes sit in an array owned by
                        // this method.
                        byte[] readData = (byte[])(response.ArgumentMap["DataBuffer"][0] as byte[]).Clone();
                        if (readsdata == false)
                        {
                            Array.Resize(ref readBufferData, readData.Length);
                            readsdata = true;
                            Array.Copy(readData, 0, readBufferData, 0, readData.Length);
                        }
                        else
                        {
                            // Example: an existing 4-byte buffer and a 2-byte chunk grow to 6
                            // bytes, with the chunk copied starting at index 4.
                            int ReadLen = readBufferData.Length;
                            Array.Resize(ref readBufferData, readBufferData.Length + readData.Length);
                            Array.Copy(readData, 0, readBufferData, ReadLen, readData.Length);
                        }

                        // The old Option entry is removed first so that the updated value can be
                        // added under the same key.
                        data.ArgumentMap.Remove("Option");
                        Option |= 0x0002;
                        data.ArgumentMap.Add("Option", new List<object> { Option, typeof(byte) });

                    }

                }
                while (response.Status == 0x71);
                var readString = HexStringConverter.ByteArrayToString2(readBufferData, MaskType.ZeroXPrefix);
                
                ISOCommandBinaryData = readsdata ? readString : "";
             });
        }

        /// <summary>
        /// Writes ISOCommandBinaryData to the selected file at the given offset, queued on the
        /// Dispatcher in the same way as the read.
        /// </summary>
        private void ExecuteISOUpdateBinaryCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                var data = new ActionService.DesData();
                byte Option1 = 0;
                if (ExtendedLengthAPDUChkd == true)
                    Option1 = 1;

                var Offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.ZeroXPrefix);
                var sFID = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.ZeroXPrefix);
                var BytestoWrite = HexStringConverter.StringToUInt(ISOBinaryFileLength, MaskType.ZeroXPrefix);

                string monster = "0x";
                // The length parsed just above is replaced: the count sent always comes from the
                // data text, or is 0 when the text is null.
                BytestoWrite = 0;
                if (ISOCommandBinaryData != null)
                {
                    // Example: the data "A1B2C3" gives "0xA1B2C3" and a count of 3, while null
                    // data leaves "0x" with a count of 0.
                    monster = monster.Insert(2, ISOCommandBinaryData);
                    // The count is held as uint, so extended-length data keeps its full size. An
                    // odd-length string is truncated by the integer division.
                    BytestoWrite = (uint)(ISOCommandBinaryData.Length / 2);
                }
                var UpdateData = HexStringConverter.StringToByteArray(monster,MaskType.ZeroXPrefix);
            
                data.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte) });
                data.ArgumentMap.Add("sFID", new List<object> { sFID, typeof(byte) });
                data.ArgumentMap.Add("BytestoWrite", new List<object> { BytestoWrite, typeof(uint)});
                data.ArgumentMap.Add("ExtendedLenAPDU",new List<object> {Option1, typeof(byte)});
                data.ArgumentMap.Add("UpdateData", new List<object> { UpdateData , typeof(byte[]) });
                // The response of the update is not read here.
                m_provider.ExecuteDESFireCommand("EV2ISOUpdateBinary", data);
             });
        }
        #endregion

        #region Reset Authentication Methods

        public override void Execute()
        {
            // do nothing!
        }

        /// <summary>
        /// Both commands follow the provider's EV2 readiness check to decide whether they are
        /// enabled.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }
        #endregion

        #endregion

        #region Serialize/Deserialize Methods

        /// <summary>
        /// Writes five values in a fixed order, and Deserialize must read them back in that same
        /// order.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ISOBinaryFileOffset);
                formatter.Serialize(stream, ISOBinaryFileLength);
                formatter.Serialize(stream, ISOBinaryFileSFid);
                // A null selection is replaced by the last list entry, so a string is always
                // written in this slot.
                formatter.Serialize(stream, (SelectedISOBinaryFileSFid == null) ? ISOBinaryFileSFid.Last() : SelectedISOBinaryFileSFid);
                formatter.Serialize(stream,ExtendedLengthAPDUChkd);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Reads the values in the order Serialize wrote them, and each setter raises its
                // change notification.
                ISOBinaryFileOffset = (string)formatter.Deserialize(stream);
                ISOBinaryFileLength = (string)formatter.Deserialize(stream);
                ISOBinaryFileSFid = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedISOBinaryFileSFid = (string)formatter.Deserialize(stream);
                // Set last, so its setter resets ISOBinaryFileLength to "00" or "000000",
                // replacing the length restored earlier.
                ExtendedLengthAPDUChkd = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }




}
