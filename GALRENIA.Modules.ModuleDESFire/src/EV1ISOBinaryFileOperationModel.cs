/*
 * A view model for reading and updating a binary file, selected by short file identifier, through
 * a provider resolved from the container. Its properties hold hex text fields and raise change
 * notifications. Serialize and Deserialize write and read the offset, length, identifier list and
 * selected identifier in one fixed order. Two lazily built relay commands share one enable check
 * that asks the provider. Each command queues work on the dispatcher that parses the hex fields
 * into bytes, fills an argument map and calls the provider by command name.
 */
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Threading;
using System.Threading;
using ActionService;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class EV1ISOBinaryFileOperationModel : BaseModel, IEV1ISOBinaryFileOperationModel
    {
        IProvider m_provider = null;
        IUnityContainer m_container = null;
        string m_ISOBinaryFileOffset = null;
        string m_ISOBinaryFileLength = null;
        ObservableCollection<string> m_ISOBinaryFileSFid = null;
        string m_SelectedISOBinaryFileSFid = null;
        string m_ISOCommandBinaryData = null;

        public EV1ISOBinaryFileOperationModel(IUnityContainer container)
            : base("Read & Update Binary", container)
        {
            m_container = container;
            // Every command in this class goes through this provider, looked up by the
            // registration name "Provider".
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_ISOBinaryFileOffset = "00";
            m_ISOBinaryFileLength = "00";
            m_ISOBinaryFileSFid = new ObservableCollection<string>();
            // The loop runs only for i = 0, so the list holds the single entry "00". First() below
            // needs the list to be non-empty.
            for (int i = 0; i < 1; ++i)
            {
                // X2 gives two uppercase hex digits, so byte 0 becomes "00".
                m_ISOBinaryFileSFid.Add(string.Format("{0:X2}", (byte)i));
            }
            m_SelectedISOBinaryFileSFid = m_ISOBinaryFileSFid.First();
        }

        /// <summary>
        /// Execute has no body; the work runs through the two commands further down.
        /// </summary>
        public override void Execute()
        {
        }

        public ObservableCollection<string> ISOBinaryFileSFid
        {
            get
            {
                return m_ISOBinaryFileSFid;
            }
            set
            {
                m_ISOBinaryFileSFid = value;
                Notify("ISOBinaryFileSFid");
            }
        }

        public string SelectedISOBinaryFileSFid
        {
            get
            {
                return m_SelectedISOBinaryFileSFid;
            }
            set
            {
                m_SelectedISOBinaryFileSFid = value;
                Notify("SelectedISOBinaryFileSFid");
            }
        }

        public string ISOBinaryFileOffset
        {
            get
            {
                return m_ISOBinaryFileOffset;
            }
            set
            {
                m_ISOBinaryFileOffset = value;
                Notify("ISOBinaryFileOffset");
            }
        }

        public string ISOBinaryFileLength
        {
            get
            {
                return m_ISOBinaryFileLength;
            }
            set
            {
                m_ISOBinaryFileLength = value;
                Notify("ISOBinaryFileLength");
            }
        }

        public string ISOCommandBinaryData
        {
            get
            {
                return m_ISOCommandBinaryData;
            }
            set
            {
                m_ISOCommandBinaryData = value;
                Notify("ISOCommandBinaryData");
            }
        }

        #region Serialize/Deserialize
        /// <summary>
        /// The write order here must match the read order in Deserialize, since the formatter reads
        /// values back by position, not by name.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ISOBinaryFileOffset);
                formatter.Serialize(stream, ISOBinaryFileLength);
                formatter.Serialize(stream, ISOBinaryFileSFid);
                // When nothing is selected, the last list entry is written instead, so a string is
                // always stored in the fourth slot. On an empty list Last() throws, and the
                // exception reaches the caller.
                formatter.Serialize(stream, SelectedISOBinaryFileSFid == null ? ISOBinaryFileSFid.Last() : SelectedISOBinaryFileSFid);
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged with its original stack, so callers see the
                // formatter's own error.
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each value goes through its property setter, so a notification is raised for
                // every field as it loads.
                ISOBinaryFileOffset = (string)formatter.Deserialize(stream);
                ISOBinaryFileLength = (string)formatter.Deserialize(stream);
                ISOBinaryFileSFid = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedISOBinaryFileSFid = (string)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private Methods

        ICommand m_Cmd_ISOReadBinaryCommand = null;

        public ICommand Cmd_DESISOReadBinaryCommand
        {
            get
            {
                // The command is built on first access and the same instance is returned
                // afterwards.
                if (m_Cmd_ISOReadBinaryCommand == null)
                    m_Cmd_ISOReadBinaryCommand = new RelayCommand(ExecuteISOReadBinaryCommand, CanExecuteCommand);
                return m_Cmd_ISOReadBinaryCommand;
            }
        }

        ICommand m_Cmd_ISOUpdateBinaryCommand = null;

        public ICommand Cmd_DESISOUpdateBinaryCommand
        {
            get
            {
                if (m_Cmd_ISOUpdateBinaryCommand == null)
                    m_Cmd_ISOUpdateBinaryCommand = new RelayCommand(ExecuteISOUpdateBinaryCommand, CanExecuteCommand);
                return m_Cmd_ISOUpdateBinaryCommand;
            }
        }

        /// <summary>
        /// Both commands share this check, so both are enabled or disabled together, based only on
        /// the provider's state.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireCommand();
        }

        private void ExecuteISOReadBinaryCommand(object arg)
        {
            // BeginInvoke queues the work on the dispatcher and returns at once, so the command
            // finishes before the read does. The property is set later on the dispatcher thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData argument = new DesData();
                ushort option = 0;
                // Each hex text field is reduced to a single byte for the argument map.
                byte u8offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.WordMask);
                byte sfid = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.WordMask);
                byte u8bytestoread = HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.WordMask);
                // Each map entry is a two-item list: the value, then the type it should be passed
                // as.
                argument.ArgumentMap.Add("Option", new List<object> { option, typeof(ushort) });
                argument.ArgumentMap.Add("Offset", new List<object> { u8offset, typeof(byte) });
                argument.ArgumentMap.Add("sFID", new List<object> { sfid, typeof(byte) });
                argument.ArgumentMap.Add("BytestoRead", new List<object> { u8bytestoread, typeof(byte) });

                DesData result;
                byte[] data = new byte[1];
                byte[] tmpArray = null;
                bool bdatafirstappend = false;
                // A status of 0x00 or 0x71 with a DataBuffer appends that chunk. The loop repeats
                // only while the status is 0x71, so any other status ends it after one pass.
                do
                {
                    result = m_provider.ExecuteDESFireCommand("ISOReadBinary", argument);
                    if (result.Status == 0x00 || result.Status == 0x71)
                    {
                        if (result.ArgumentMap.Count > 0)
                        {
                            if (result.ArgumentMap["DataBuffer"][0] != null)
                            {
                                tmpArray = (byte[])(result.ArgumentMap["DataBuffer"][0] as byte[]).Clone();
                                if (!bdatafirstappend)
                                {
                                    // The first chunk replaces the one-byte placeholder buffer; if
                                    // no chunk ever arrives, data stays a single zero byte and
                                    // an empty text is shown instead.
                                    Array.Resize(ref data, tmpArray.Length);
                                    bdatafirstappend = true;
                                    Array.Copy(tmpArray, 0, data, 0, tmpArray.Length);
                                }
                                else
                                {
                                    // For example, with 4 bytes already held and a 3-byte chunk,
                                    // data grows to 7 and the chunk is copied starting at index 4.
                                    int initCount = data.Length;
                                    Array.Resize(ref data, data.Length + tmpArray.Length);
                                    Array.Copy(tmpArray, 0, data, initCount, tmpArray.Length);
                                }

                                // The old Option entry is removed first, so the map keeps a single
                                // Option key. Setting bit 1 changes the value from 0 to 2 for
                                // every call after the first chunk.
                                argument.ArgumentMap.Remove("Option");
                                option |= 2;
                                argument.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                            }
                        }
                    }

                } while (result.Status == 0x71);

                // The whole accumulated buffer is turned back into hex text. That text is used
                // only if at least one chunk arrived.
                string response = HexStringConverter.ByteArrayToString2(data, MaskType.WordMask);
                ISOCommandBinaryData = bdatafirstappend ? response : "";
            }));
        }

        private void ExecuteISOUpdateBinaryCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DesData argument = new DesData();

                // The offset and identifier are parsed the same way as in the read command.
                byte u8offset = HexStringConverter.StringToByte(ISOBinaryFileOffset, MaskType.WordMask);
                byte sfid = HexStringConverter.StringToByte(SelectedISOBinaryFileSFid, MaskType.WordMask);
                byte u8bytestowrite = HexStringConverter.StringToByte(ISOBinaryFileLength, MaskType.WordMask);
                string temp = "0x";
                // The count parsed from the length field is discarded here. The byte count comes
                // only from the data text.
                u8bytestowrite = 0x00;

                if (ISOCommandBinaryData != null)
                {
                    // Inserting at index 2 places the data after the "0x" prefix. For example,
                    // "A1B2" becomes "0xA1B2" and gives a count of 4 / 2 = 2 bytes. Integer
                    // division drops a trailing odd digit from the count.
                    temp = temp.Insert(2, ISOCommandBinaryData);
                    u8bytestowrite = (byte)(ISOCommandBinaryData.Length / 2);
                }

                byte[] updateData = HexStringConverter.StringToByteArray(temp, MaskType.WordMask);

                argument.ArgumentMap.Add("Offset", new List<object> { u8offset, typeof(byte) });
                argument.ArgumentMap.Add("sFID", new List<object> { sfid, typeof(byte) });
                argument.ArgumentMap.Add("BytestoWrite", new List<object> { u8bytestowrite, typeof(byte) });
                // The write count and the data array are both taken from the same text. They agree
                // whenever the text has an even number of hex digits.
                argument.ArgumentMap.Add("UpdateData", new List<object> { updateData, typeof(byte[]) });

                m_provider.ExecuteDESFireCommand("ISOUpdateBinary", argument);
            }));
        }
        #endregion

    }
}
