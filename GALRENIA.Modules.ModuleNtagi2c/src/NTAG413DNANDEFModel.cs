/*
 * Backs the NDEF write screen: the user picks a URI identifier code and types a URL, and the write
 * command sends them to file 0x02 of the tag as a length-prefixed NDEF URI message. The provider
 * resolved as "Ntagi2cProvider" carries out the write. Choosing an identifier looks up its
 * protocol prefix into Protocol and clears URL. On execution, URL2NDEF fills HEXData with the hex
 * form of the message, and the write step parses HEXData straight back to bytes, so that field is
 * the hand-off between encoding and sending. The request carries the chosen communication mode, a
 * zero offset, a three-byte length and the data.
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
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleNtagi2c.General;
using GALRENIA.Resources;
using ActionService;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    using NdefLibrary.Ndef;
    /// <summary>
    /// Binding contract implemented by the model below.
    /// </summary>
    public interface INTAG413DNANDEFModel
    {
        ICommand Cmd_NDEFWriteCommand { get; }
        string HEXData { get; set; }
        ObservableCollection<NdefMessageTemplate> MsgPayload { get; set; }
        string URL { get; set; }
        string Protocol { get; set; }
        List<string> URIIdentifierList { get; set; }
        string SelectedURIIdentifier { get; set; }
        ObservableCollection<string> CommTypeList { get; set; }
        string SelectedCommType { get; set; }

    }

    /// <summary>
    /// NTAG413 DNA NDEF Model
    /// </summary>
    class NTAG413DNANDEFModel : BaseModel, INTAG413DNANDEFModel
    {
        /// <summary>
        /// Resolved once in the constructor; both the command's enable check and the write itself
        /// go through it.
        /// </summary>
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        readonly IEventAggregator m_eventAggregator;

        public NTAG413DNANDEFModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NDEF Write", container)
        {
            m_container = container;

            m_eventAggregator = eventAggregator;

            // Named resolution: a registration under "Ntagi2cProvider" must exist in the container
            // before this model is built, or Unity's Resolve throws.
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
            #region List binding
            m_URIIdentifierList = new List<string>();

            // 0x24 is 36 entries, so the list runs "00" through "23"; X2 pads each code to two
            // uppercase hex digits.
            for (int i = 0; i < 0x24; i++)
            {

                m_URIIdentifierList.Add(String.Format("{0:X2}", (byte)i));
            }

            // Assigns the field rather than the property, so the setter's Protocol lookup does not
            // run here; Protocol stays empty until the user picks a code.
            m_SelectedURIIdentifier = m_URIIdentifierList.First();


            m_CommTypeList = new ObservableCollection<string>();
            m_CommTypeList.Add("Plain");
            m_CommTypeList.Add("Plain + Maced");
            m_CommTypeList.Add("Fully Enciphered");
            // These three strings must match the comparisons in the write command exactly; any
            // other value falls back to plain mode there.
            m_SelectedCommType = m_CommTypeList.First();
            #endregion

            m_MsgPayload = new ObservableCollection<NdefMessageTemplate>();
        }

        RelayCommand m_Cmd_NDEFWriteCommand;
        public ICommand Cmd_NDEFWriteCommand
        {
            get
            {
                // Created on first access and reused afterwards; whether it is enabled comes from
                // CanExecuteCommand.
                return m_Cmd_NDEFWriteCommand ?? (m_Cmd_NDEFWriteCommand = new RelayCommand(
                    ExecuteCmd_NTAG413DNANDEFWriteCommand, CanExecuteCommand));
            }
        }
        #region Properties

        /// <summary>
        /// Hex text of the encoded message: URL2NDEF writes it and the write command parses it back
        /// into bytes.
        /// </summary>
        string m_HEXData = "";
        public string HEXData
        {
            get { return m_HEXData; }
            set
            {
                m_HEXData = value;
                this.Notify("HEXData");
            }
        }

        ObservableCollection<NdefMessageTemplate> m_MsgPayload;
        public ObservableCollection<NdefMessageTemplate> MsgPayload
        {
            get { return m_MsgPayload; }
            set
            {
                m_MsgPayload = value;
                this.Notify("MsgPayload");
            }
        }

        string m_URL = "";
        public string URL
        {
            get { return m_URL; }
            set
            {
                m_URL = value;
                this.Notify("URL");
            }
        }

        string m_Protocol = "";
        public string Protocol
        {
            get { return m_Protocol; }
            set
            {
                m_Protocol = value;
                this.Notify("Protocol");
            }
        }




        List<string> m_URIIdentifierList;
        public List<string> URIIdentifierList
        {
            get { return m_URIIdentifierList; }
            set
            {
                m_URIIdentifierList = value;
                this.Notify("URIIdentifierList");
            }
        }

        string m_SelectedURIIdentifier = "";
        public string SelectedURIIdentifier
        {
            get { return m_SelectedURIIdentifier; }
            set
            {
                // Each new identifier recomputes Protocol from the code's byte value and then
                // clears URL, so a URL typed earlier is lost when the code changes.
                this.m_SelectedURIIdentifier = value;
                this.Notify("SelectedURIIdentifier");

                //Update URI
                this.Protocol = NdefURIMessage.GetUriProtocolString(
                   HexStringConverter.StringToByte(SelectedURIIdentifier));

                this.URL = "";


            }
        }

        ObservableCollection<string> m_CommTypeList;

        public ObservableCollection<string> CommTypeList
        {
            get { return m_CommTypeList; }
            set
            {
                m_CommTypeList = value;
                this.Notify("CommTypeList");

            }
        }
        string m_SelectedCommType = "";
        public string SelectedCommType
        {
            get { return m_SelectedCommType; }
            set
            {
                this.m_SelectedCommType = value;
                this.Notify("SelectedCommType");


            }
        }

        #endregion

        /// <summary>
        /// No work here; writing happens only through Cmd_NDEFWriteCommand.
        /// </summary>
        public override void Execute()
        {

        }

        /// <summary>
        /// Can execute a command if NTAG is connected 
        /// and code is not paused.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteCommand(object arg)
        {
            // The provider alone decides whether the write button is enabled.
            return m_provider.CanExecuteNtagi2cCommand();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // Nothing is written to the stream, so this screen's values are not carried through
            // serialization.
            try
            {

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="formatter"></param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // Nothing is read from the stream, so the properties keep their current values.
            try
            {

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the URL as NDEF message into the NDEF file
        /// </summary>
        /// <param name="arg"></param>
        void ExecuteCmd_NTAG413DNANDEFWriteCommand(Object arg)
        {
            // Queued on the UI dispatcher at normal priority, so the command returns before the
            // write runs and the message boxes below appear on the UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate() {
                try
                {
                    // A null or empty URL skips the write and shows an alert instead.
                    if (URL != "" && !String.IsNullOrEmpty(URL))
                    {
                        // Must run first: it sets HEXData, which the next lines parse into the
                        // bytes to send.
                        URL2NDEF(URL, SelectedURIIdentifier);

                        byte[] ndefMessageBytes = null;
                        ndefMessageBytes = HexStringConverter.StringToByteArray(HEXData);

                        //Filling HexData in to Datafield of CMD
                        byte CommMode = 0;
                        byte ISOOption = 0x01;
                        // The write starts at offset zero of the file; like Length, the offset is
                        // three bytes.
                        byte[] Offset = { 0x00, 0x00, 0x00 };

                        int DataLength = ndefMessageBytes.Count();
                        // Three bytes, least significant first. For example, an 18-byte message
                        // gives {0x12, 0x00, 0x00}, and 300 bytes (0x12C) gives {0x2C, 0x01,
                        // 0x00}.
                        byte[] Length =
                        {
                            (byte)(DataLength & 0xFF),
                            (byte)((DataLength & 0xFF00) >> 8),
                            (byte)((DataLength & 0xFF0000) >> 16)
                        };
                        //Comm type
                        if (SelectedCommType == "Plain")
                        {
                            // Mode bytes: plain is 0x00, MACed is 0x10 and enciphered is 0x30.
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
                            // An unrecognised selection is written in plain mode rather than
                            // rejected.
                            CommMode = 0x00;
                        }

                        // Each argument is stored under its name as a two-item list holding the
                        // value and its type.
                        var requestMessage = new ActionService.Ntagi2cData();
                        requestMessage.ArgumentMap.Add("CommMode", new List<object> { CommMode, typeof(byte) });
                        // File ID 0x02, parsed from the hex text "02".
                        requestMessage.ArgumentMap.Add("FileID", new List<object> { HexStringConverter.StringToByte("02"), typeof(byte) });
                        requestMessage.ArgumentMap.Add("ISOOpt", new List<object> { ISOOption, typeof(byte) });

                        requestMessage.ArgumentMap.Add("Offset", new List<object> { Offset, typeof(byte[]) });
                        requestMessage.ArgumentMap.Add("Length", new List<object> { Length, typeof(byte[]) });
                        requestMessage.ArgumentMap.Add("WriteDataBytes", new List<object> { ndefMessageBytes, typeof(byte[]) });

                        // The provider performs the write; an exception it throws lands in the
                        // catch below.
                        var responseMessage = m_provider.ExecuteNtagi2cCommand("Write Data", requestMessage);
                    }
                    else
                    {
                        MessageBox.Show("Please enter an URI!!", "Alert", MessageBoxButton.OK);
                    }

                }
                catch (Exception ex)
                {
                    // Any exception from encoding, parsing or the provider call is shown in a
                    // message box rather than rethrown, because the queued dispatcher work has no
                    // caller to receive it.
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
                }
            }));
        }
        /// <summary>
        /// Converts a byte[] array into a string based on the least significant byte
        /// </summary>
        /// <param name="ndefMessageBytes"></param>
        /// <returns></returns>
        static string ConvertToHexByteString(byte[] ndefMessageBytes)
        {
            // BitConverter gives dash-separated hex, which becomes space-separated; {0xD1, 0x01}
            // becomes "D1 01".
            return BitConverter.ToString(ndefMessageBytes).Replace("-", " ");
        }

        /// <summary>
        /// Converts a URL string in to a NDEF URI message that is hex byte string
        /// </summary>
        /// <param name="tempRawURI"></param>
        /// <param name="Identifier"></param>
        private void URL2NDEF(string tempRawURI, string Identifier)
        {
            // The URL text is turned into bytes as ASCII, not parsed as hex.
            byte[] temp = HexStringConverter.StringToByteArray(tempRawURI, MaskType.Ascii);
            NdefUriRecord UriReord = new NdefUriRecord
            {
                RawUri = temp
            };
            NdefMessage ndefMessageUri = new NdefMessage { UriReord };
            byte[] ndefMessageBytes = ndefMessageUri.ToByteArray();
            // In a short record with a one-byte type, byte 0 is the header, 1 the type length, 2
            // the payload length and 3 the type 'U'. Byte 4 is the first payload byte, which for a
            // URI record is the identifier code, so it is overwritten with the chosen code. These
            // offsets hold only when the message serialises in that short form.
            ndefMessageBytes[4] = HexStringConverter.StringToByte(Identifier);
            // Example: "example.com" is 11 ASCII bytes, so the payload is 12 (identifier plus
            // URL), byte 2 is 0x0C and NDEFLen is 16. That equals the whole message: header, type
            // length, payload length, type and payload. The byte cast wraps once the payload
            // passes 251.
            byte NDEFLen = (byte)(ndefMessageBytes[2] + 4);                // Len = Payload len + Identifier byte + type field + Record Header + long Payload Indicator length

            byte[] DataLen = new byte[2];
            // Big-endian two-byte prefix with the high byte left at zero, so only the low byte
            // carries the length; for the example above the prefix is 00 10.
            DataLen[1] = NDEFLen;

            // Merge byte array
            byte[] outarray = new byte[DataLen.Length + ndefMessageBytes.Length];
            // The prefix goes first, then the message, so the buffer is two bytes longer than the
            // message: 18 bytes in the example.
            Buffer.BlockCopy(DataLen, 0, outarray, 0, DataLen.Length);

            Buffer.BlockCopy(ndefMessageBytes, 0, outarray, DataLen.Length, ndefMessageBytes.Length);

            // Set through the property, which raises the change notification; the write command
            // reads it back right after this call returns.
            HEXData= HexStringConverter.ByteArrayToString2(outarray);
        }


       
    }
}
