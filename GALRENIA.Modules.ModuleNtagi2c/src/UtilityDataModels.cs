/*
 * Supplies binding models and converters for an NTAG I2C card view, and parses the NDEF content of
 * NFC Forum Type 2 tag memory. Small provider classes expose preset byte arrays for configuration,
 * lock and counter bytes, and two MarkupExtension converters turn hex text into characters and
 * integers into visibility. ParseType2Ndef walks the capability container and TLV blocks of a
 * memory dump, handing each NDEF message TLV value to NdefURIMessage.ParseMessage, which splits
 * the record header and separates the URI identifier code; GetUriProtocolString and GetUriID map
 * between that code and its prefix. CardData is a serializable, notifying row of block number, hex
 * data and highlight brush.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{   
    // Data providers for config properties of the UserConfig Page E8h of NTAG_I2C
    public class UserConfigDataProvider
    {        
        /// <summary>
        /// Four bytes each for the two configuration pages, all zero until something writes into
        /// them. The arrays are public fields, so whoever holds the provider reads and writes the
        /// same arrays.
        /// </summary>
        public byte[] pageE8;
        public byte[] pageE9;
        public UserConfigDataProvider()
        {
            pageE8 = new byte[4];
            pageE9 = new byte[4];

            pageE8[0] = 0x00;
            pageE8[1] = 0x00;
            pageE8[2] = 0x00;
            pageE8[3] = 0x00;

            pageE9[0] = 0x00;
            pageE9[1] = 0x00;
            pageE9[2] = 0x00;
            pageE9[3] = 0x00;
        }
    }

    // Data binding LockBytes to text box
    public class LockByteStaticDataProvider
    {        
        /// <summary>
        /// Two zeroed bytes for the static lock bytes; the dynamic variant below holds three.
        /// </summary>
        public byte[] val;
        public LockByteStaticDataProvider()
        {
            val = new byte[2];

            val[0] = 0x00;
            val[1] = 0x00;
        }
    }

    // Data binding LockBytes to text box
    public class LockByteDynamicDataProvider
    {        
        public byte[] val;
        public LockByteDynamicDataProvider()
        {
            val = new byte[3];

            val[0] = 0x00;
            val[1] = 0x00;
            val[2] = 0x00;            
        }
    }

    // Data binding LockBytes to text box for page 2 of card
    public class LockByte02DataProvider
    {
        public byte[] val;
        public LockByte02DataProvider()
        {
            val = new byte[2];

            // Preset to 0x2A and 0x20 rather than zero; LockByte40DataProvider starts with the
            // same pair.
            val[0] = 0x2A;
            val[1] = 0x20;
        }
    }

    // Data binding LockBytes to text box for page 40 of card
    public class LockByte40DataProvider
    {
        public byte[] val;
        public LockByte40DataProvider()
        {
            val = new byte[2];

            val[0] = 0x2A;
            val[1] = 0x20;
        }
    }


    // Data binding LockBytes to text box for page 41 of card
    public class CounterBytePage41DataProvider
    {
        /// <summary>
        /// Two bytes left at zero by array allocation, with no explicit initialization.
        /// </summary>
        public byte[] val;
        public CounterBytePage41DataProvider()
        {
            val = new byte[2];
        }
    }

    /// <summary>
    /// The EV1 providers differ only in length. MS1, MS3 and MS4 hold 0x10, 0x20 and 0x40, while
    /// MS2 and MS5 hold just 0x10 and 0x20.
    /// </summary>
    public class EV1LockBytesDataProviderMS1
    {
        public byte[] val;

        public EV1LockBytesDataProviderMS1()
        {
            val = new byte[3];

            val[0] = 0x10;
            val[1] = 0x20;
            val[2] = 0x40;
        }
    }

    public class EV1LockBytesDataProviderMS2
    {
        public byte[] val;
        public EV1LockBytesDataProviderMS2()
        {
            val = new byte[2];

            val[0] = 0x10;
            val[1] = 0x20;
        }
    }

    public class EV1LockBytesDataProviderMS3
    {
        public byte[] val;
        public EV1LockBytesDataProviderMS3()
        {
            val = new byte[3];

            val[0] = 0x10;
            val[1] = 0x20;
            val[2] = 0x40;
        }
    }

    public class EV1LockBytesDataProviderMS4
    {
        public byte[] val;
        public EV1LockBytesDataProviderMS4()
        {
            val = new byte[3];

            val[0] = 0x10;
            val[1] = 0x20;
            val[2] = 0x40;
        }
    }

    public class EV1LockBytesDataProviderMS5
    {
        public byte[] val;
        public EV1LockBytesDataProviderMS5()
        {
            val = new byte[2];

            val[0] = 0x10;
            val[1] = 0x20;
        }
    }

    // This value converter accepts a string of hex codes an return an ASCII string
    // Strings that are not hex are returned unchanged
    public class HexASCiiConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// One converter instance shared by every XAML use. ProvideValue creates it on the first
        /// call without locking and returns the same object afterwards.
        /// </summary>
        private static HexASCiiConverter m_converter = null;
        
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new HexASCiiConverter();
            }

            return m_converter;
        }

        /// <summary>
        /// Null or empty input gives an empty string, and text that HexStringConverter.IsHexString
        /// rejects passes through unchanged. Otherwise a lowercase 0x prefix is removed first, so
        /// "4142" and "0x4142" both become "AB".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = value as string;

            if (String.IsNullOrEmpty(val))
                return string.Empty;
            else if (HexStringConverter.IsHexString(val) == false)
                return val;
            else
                return HexToASCII((val.StartsWith("0x") == true) ? val.Remove(0, 2) : val);
        }

        /// <summary>
        /// Reverses the conversion for two-way bindings: each character becomes its code in
        /// lowercase hex, so "AB" gives "4142" with no 0x prefix.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ASCIIToHex((string)value);
        }

        //converts hex to ASCII only in the context of reader UI
        private string HexToASCII(string hexString)
        {
            System.Text.StringBuilder outputString = new System.Text.StringBuilder();
            // Steps through the string two digits at a time; with an odd length the last single
            // digit is never read, so "414" yields "A".
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                //the convert(char) <- convert.tochar(converts int32 to char), convert.string(converts obj to its string representation)
                outputString.Append(System.Convert.ToString(System.Convert.ToChar(System.Int32.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber))));
            }
            return outputString.ToString();
        }

        private string ASCIIToHex(string asciiString)
        {
            string hexOutput = "";
            char temp;
            int val;
            foreach (char letter in asciiString)
            {
                temp = letter;
                val = (int)temp;
                // The x2 format pads to at least two digits, so codes below 0x10 get a leading
                // zero (a tab gives "09"), and characters above 0xFF produce three or four digits.
                hexOutput += String.Format("{0:x2}", System.Convert.ToUInt32(val.ToString()));
            }
            return hexOutput;
        }
    }

    // This value converter accepts an object as an Integer and converts it into a know visibility object
    // if the Int value is 0, then Collapsed is returned, else Visible is returned
    public class IntToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static IntToVisibilityConverter m_converter = null;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (m_converter == null)
            {
                m_converter = new IntToVisibilityConverter();
            }

            return m_converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed Int32 counts: 0 gives Collapsed and any other value, negatives
            // included, gives Visible. Null, long, string or any other type gives Collapsed.
            if (value is Int32)
            {
                int val = (Int32)value;

                if (val == 0)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only; a binding that pushes a value back gets
            // NotSupportedException.
            throw new NotSupportedException();
        }


    }

    // Defining NDEF Message from Tag Type 2
    public class NdefMessageTemplate
    {
        /// <summary>
        /// Mirrors the record fields of NdefURIMessage, but every member can be set freely and the
        /// payload is kept as a string; the class only stores values and derives nothing from them.
        /// </summary>
        private bool m_IL;
        private Int16 m_TNF;
        private bool m_SR;
        private bool m_CF;
        private bool m_ME;
        private bool m_MB;
        private byte m_typeLength;
        private UInt32 m_payloadLength;
        private byte m_idLength;
        private byte[] m_Type;
        private string m_typeString;
        private byte m_uriId;
        //if uriId is 00, then complete URI starts here
        private byte[] m_Id;
        private string m_idString;
        private string m_Payload;

        public Int16 TNF { get { return m_TNF; } set { m_TNF = value; } }
        public bool IL { get { return m_IL; } set { m_IL = value; } }
        public bool SR { get { return m_SR; } set { m_SR = value; } }
        public bool CF { get { return m_CF; } set { m_CF = value; } }
        public bool ME { get { return m_ME; } set { m_ME = value; } }
        public bool MB { get { return m_MB; } set { m_MB = value; } }
        public byte TypeLength { get { return m_typeLength; } set { m_typeLength = value; } }
        public UInt32 PayloadLength { get { return m_payloadLength; } set { m_payloadLength = value; } }
        public byte IdLength { get { return m_idLength; } set { m_idLength = value; } }
        public byte[] Type { get { return m_Type; } set { m_Type = value; } }
        public string TypeString { get { return m_typeString; } set { m_typeString = value; } }
        public byte UriId { get { return m_uriId; } set { m_uriId = value; } }
        public byte[] Id { get { return m_Id; } set { m_Id = value; } }
        public string IdString { get { return m_idString; } set { m_idString = value; } }
        public string PayloadString { get { return m_Payload; } set { m_Payload = value; } }
    }

    /// <summary>
    /// NFC Forum Type 2 Tags(Mifare Ultralight)
    /// Tag Length Field with a 1-byte or 3-byte Value Length.
    /// If the TLV Block terminates with a Terminator TLV, all data 
    /// in subsequent blocks SHALL be ignored Reference: NFC Forum Type 2 Tag 
    /// Operation Specification 1.1 s2.1 TLV Structure
    /// </summary>

    /// <summary>
    /// Parse unformatted bytes to NDEF;
    /// Removes lock control TLVs from card data
    /// </summary>
    public class ParseType2Ndef
    {
        #region public attributes
        /// <summary>
        /// Null when the constructor received a null array. Otherwise it holds the records parsed
        /// before the walk stopped, possibly none. The private setter discards assignments.
        /// </summary>
        public List<NdefURIMessage> Msg
        {
            get { return m_msg; }
            private set { }
        }
        #endregion

        #region private attributes
        private byte[] _message;
        private List<NdefURIMessage> m_msg;
        private byte cc0;
        private byte cc1;
        private byte cc2;
        private byte cc3;
        #endregion

        #region constructor
        /// <summary>
        /// Parses a byte array into a NDEF Message structure
        /// </summary>
        /// <param name="message">The byte array to be parsed</param>
        public ParseType2Ndef(byte[] message)
        {
            _message = message;
            long i = 0;
            TLV_BLOCK_NAME tlv = TLV_BLOCK_NAME.Null_TLV;
            bool isTerminator = false;

            short valueLength;
            byte[] temp;

            // Each single-byte read below checks i against size first and ends the walk rather
            // than indexing past the end.
            long size = (message != null) ? message.LongLength : 0;

            try
            {
                if (message != null)
                {
                    // The list is created only for non-null input. The first four bytes, the
                    // capability container, are kept in cc0 to cc3, and TLV parsing starts at the
                    // fifth byte.
                    m_msg = new List<NdefURIMessage>();

                    // Page 03 for tag type 2 with CC
                    if (i < size) cc0 = message[i++];
                    if (i < size) cc1 = message[i++];
                    if (i < size) cc2 = message[i++];
                    if (i < size) cc3 = message[i++];

                    // Page 04 for tag type 2
                    while (true)
                    {
                        // select the type of TLV
                        if (i < size) tlv = (TLV_BLOCK_NAME)message[i++];
                        else break;

                        // A Null TLV is a single byte with no length and is skipped, and a
                        // Terminator TLV ends the walk. Every other tag, known or not, is read as
                        // followed by a length and a value.
                        switch (tlv)
                        {
                            case TLV_BLOCK_NAME.Null_TLV: continue; // with next iteration

                            // If the TLV Block terminates with a Terminator TLV, all data in subsequent blocks 
                            // SHALL be ignored
                            case TLV_BLOCK_NAME.Terminator_TLV:
                                isTerminator = true;
                                break;
                        }
                        if (isTerminator) break;

                        // read length of TLV payload
                        if (i < size) valueLength = message[i++];
                        else break;

                        // A zero length stops the whole walk here, so no TLV after a zero-length
                        // one is read.
                        if (valueLength == 0x00)
                        {
                            // TLV with an empty value
                            break;
                        }
                        else if (valueLength == 0xFF)
                        {
                            // TLV with extended value size
                            if (i < size) valueLength = message[i++];
                            else break;
                            // Length 0xFF means the next two bytes hold the length high byte
                            // first, e.g. FF 01 02 gives 0x0102 = 258.
                            valueLength <<= 8;
                            if (i < size) valueLength |= (Int16)message[i++];
                            else break;
                        }

                        // The value is copied only when its length is below the whole array's
                        // length; otherwise the walk stops. An Array.Copy that would run past the
                        // end throws ArgumentException, which the catch absorbs, leaving Msg with
                        // the records already added.
                        temp = new byte[valueLength];
                        if (valueLength < message.Length)
                            Array.Copy(message, i, temp, 0, valueLength); // Copy comlete source to destination                   
                        else break; // invalid message length** 

                        // Moves i past the value so that the next iteration reads the following
                        // tag; values of tags other than the NDEF message tag are skipped this
                        // way.
                        i += valueLength; // skip the length value                    

                        // message payload
                        if (tlv == TLV_BLOCK_NAME.Ndef_Message_TLV)
                        {
                            // Each NDEF message TLV yields one NdefURIMessage built from its value
                            // bytes, and ParseMessage reads only the first record in that value.
                            NdefURIMessage theMsg = new NdefURIMessage();
                            theMsg.ParseMessage(temp);
                            m_msg.Add(theMsg);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Swallow exception            
            }
        }
        #endregion

        // Remove lock control TLV, adjust length, keep rest        
        public static byte[] RemoveLockControlTLV(byte[] message)
        {
            // Builds a copy of the tag memory with every Lock Control TLV taken out. The four
            // capability container bytes, Null TLV bytes, the terminator byte and each other TLV's
            // tag, length and value bytes are copied in order, while a lock control tag, its
            // length and its value are dropped. Example: the CC bytes followed by 01 03 A0 0C 34
            // 03 02 D1 00 give the CC bytes followed by 03 02 D1 00. Length bytes of the kept TLVs
            // are copied as stored.
            long i = 0;
            TLV_BLOCK_NAME tlv = TLV_BLOCK_NAME.Null_TLV;

            // Output grows only as bytes are kept, so the returned array is shorter than the input
            // by the size of each removed TLV.
            List<byte> msgWithoutLockTlv = new List<byte>();            

            short valueLength = 0;
            // Set when a length or value byte is missing. The loop checks it after each TLV and
            // stops, returning what was copied so far.
            bool noBytesLeft = false;

            long size = (message != null) ? message.LongLength : 0;

            if (message != null)
            {
                // Page 03 for tag type 2 with CC
                if (i < size) msgWithoutLockTlv.Add(message[i++]);
                if (i < size) msgWithoutLockTlv.Add(message[i++]);
                if (i < size) msgWithoutLockTlv.Add(message[i++]);
                if (i < size) msgWithoutLockTlv.Add(message[i++]);

                // Page 04 for tag type 2
                while (true)
                {
                    // select the type of TLV
                    if (i < size) tlv = (TLV_BLOCK_NAME)message[i++];
                    else break;

                    switch (tlv)
                    {
                        // Nothing from this TLV reaches the output; the index just moves past its
                        // length bytes and its value.
                        case TLV_BLOCK_NAME.Lock_Control_TLV:
                                                        
                            // read length of TLV payload
                            if (i < size) valueLength = message[i++];
                            else noBytesLeft = true;

                            // A zero-length lock TLV is two bytes, both dropped, and the walk
                            // continues with the next tag.
                            if (valueLength == 0x00)
                            {
                                // TLV with an empty value
                                continue;

                            }
                            else if (valueLength == 0xFF)
                            {
                                // TLV with extended value size
                                if (i < size) valueLength = message[i++];
                                else noBytesLeft = true;

                                // Extended form as in the constructor: FF hi lo gives hi * 256 +
                                // lo.
                                valueLength <<= 8;
                                if (i < size) valueLength |= (Int16)message[i++];
                                else noBytesLeft = true;
                            }
                            // skip the length value
                            i += valueLength;  
                        break;

                        case TLV_BLOCK_NAME.Null_TLV:
                            msgWithoutLockTlv.Add((byte)tlv);
                            continue; // with next iteration

                        // If the TLV Block terminates with a Terminator TLV, all data in subsequent blocks 
                        // SHALL be ignored
                        case TLV_BLOCK_NAME.Terminator_TLV:
                            msgWithoutLockTlv.Add((byte)tlv);
                            break;

                        default:
                            // Any other tag is copied verbatim, followed by its length byte or
                            // bytes exactly as stored.
                            msgWithoutLockTlv.Add((byte)tlv);

                            // read length of TLV payload
                            if (i < size)
                            {
                                valueLength = message[i];
                                msgWithoutLockTlv.Add(message[i++]);
                            }
                            else noBytesLeft = true;

                            if (valueLength == 0x00)
                            {
                                // TLV with an empty value
                                continue;

                            }
                            else if (valueLength == 0xFF)
                            {
                                // TLV with extended value size
                                if (i < size)
                                {
                                    valueLength = message[i];
                                    msgWithoutLockTlv.Add(message[i++]);
                                }
                                else noBytesLeft = true;

                                valueLength <<= 8;

                                if (i < size)
                                {
                                    valueLength |= (Int16)message[i];
                                    msgWithoutLockTlv.Add(message[i++]);
                                }
                                else noBytesLeft = true;
                            }

                            // Copies the value byte by byte, so a value cut short by the array end
                            // still contributes the bytes that exist before the walk stops.
                            for (int j = 0; j < valueLength; j++)
                            {
                                if (i < size)
                                    msgWithoutLockTlv.Add(message[i++]);
                                else
                                {
                                    noBytesLeft = true;
                                    break;
                                }
                            }
                        break;
                    }

                    if (noBytesLeft)
                        break;
                }
            }
            
            // Null input gives an empty array.
            return msgWithoutLockTlv.ToArray();
        }
    } // ParseType2Ndef

    // Defining NDEF Message from universal resource identifier
    public class NdefURIMessage
    {
        #region Private attributes
        /// <summary>
        /// Filled only by ParseMessage. Until then the fields keep their defaults, and Type, Id and
        /// Payload are null.
        /// </summary>
        private bool m_IL;
        private Int16 m_TNF;
        private bool m_SR;
        private bool m_CF;
        private bool m_ME;
        private bool m_MB;
        private byte m_typeLength;
        private UInt32 m_payloadLength;
        private byte m_idLength;
        private byte[] m_Type;
        private string m_typeString;
        private byte m_uriId;
        //if uriId is 00, then complete URI starts here
        private byte[] m_Id;
        private string m_idString;
        private byte[] m_Payload;
        private byte[] m_message;
        #endregion

        #region Public attributes; gets/sets for ndef fields
        public Int16 TNF { get { return m_TNF; } set { m_TNF = value; } }
        public bool IL { get { return m_IL; } set { m_IL = value; } }
        public bool SR { get { return m_SR; } set { m_SR = value; } }
        public bool CF { get { return m_CF; } set { m_CF = value; } }
        public bool ME { get { return m_ME; } set { m_ME = value; } }
        public bool MB { get { return m_MB; } set { m_MB = value; } }
        /// <summary>
        /// The private setters are empty, so only ParseMessage changes these values, while the flag
        /// and TNF properties above stay publicly settable.
        /// </summary>
        public byte TypeLength { get { return m_typeLength; } private set { } }
        public UInt32 PayloadLength { get { return m_payloadLength; } private set { } }
        public byte IdLength { get { return m_idLength; } private set { } }
        public byte[] Type { get { return m_Type; } private set { } }
        public string TypeString { get { return m_typeString; } private set { } }
        public byte UriId { get { return m_uriId; } private set { } }
        public byte[] Id { get { return m_Id; } private set { } }
        public string IdString { get { return m_idString; } private set { } }
        public byte[] Payload { get { return m_Payload; } private set { } }
        #endregion

        #region Methods
        // To be used for parsing
        //Constructor
        public NdefURIMessage() { }

        /// <summary>
        /// Reads the record at the start of an NDEF message (NFC Forum NDEF 1.0): the header
        /// flags, the type, id and payload lengths and fields.
        /// </summary>
        public void ParseMessage(byte[] message)
        {
            int i = 0;
            m_message = message;
            // Header bits, high to low, are MB, ME, CF, SR and IL, then a three-bit TNF. Example:
            // 0xD1 sets MB, ME and SR and gives TNF 1.
            byte header = message[i++];
            m_MB = (header & 0x80) != 0;
            m_ME = (header & 0x40) != 0;
            m_CF = (header & 0x20) != 0;
            m_SR = (header & 0x10) != 0;
            m_IL = (header & 0x08) != 0;
            m_TNF = (Int16)(header & 0x07);
            m_typeLength = message[i++];
            // A short record has a one-byte payload length. Otherwise four bytes follow, most
            // significant first, e.g. 00 00 01 00 gives 256.
            if (m_SR)
            {
                m_payloadLength = message[i++];
            }
            else
            {
                m_payloadLength = (UInt32)((message[i] << 24) | (message[i + 1] << 16) | (message[i + 2] << 8) | message[i + 3]);
                i += 4;
            }
            // The id length byte is present only when IL is set; without it the id is empty.
            m_idLength = m_IL ? message[i++] : (byte)0;
            m_Type = new byte[m_typeLength];
            Array.Copy(message, i, m_Type, 0, m_typeLength);
            i += m_typeLength;
            // Type and id bytes are decoded as ASCII, so a one-byte type 0x55 reads as "U" and
            // triggers the URI handling below.
            m_typeString = System.Text.Encoding.ASCII.GetString(m_Type);
            m_Id = new byte[m_idLength];
            Array.Copy(message, i, m_Id, 0, m_idLength);
            i += m_idLength;
            m_idString = System.Text.Encoding.ASCII.GetString(m_Id);
            // A URI record's payload starts with the identifier code; Payload is the rest of the
            // address.
            int uriIdLength = (m_typeString == "U" && m_payloadLength > 0) ? 1 : 0;
            // Example: type "U" with payload length 5 and first payload byte 04 gives UriId 4 and
            // a four-byte Payload. For other types, or an empty payload, UriId is 0 and Payload is
            // the whole payload.
            m_uriId = (uriIdLength == 1) ? message[i] : (byte)0;
            m_Payload = new byte[m_payloadLength - uriIdLength];
            // Indexing or copying past the end of a truncated message throws, and ParseMessage
            // does not catch it; ParseType2Ndef's catch ends its walk in that case.
            Array.Copy(message, i + uriIdLength, m_Payload, 0, m_Payload.Length);
        }

        public static string GetUriProtocolString(byte uriId)
        {
            string protocol = "";
            switch (uriId)
            {
                case 0: protocol = ""; break;
                case 1: protocol = "http://www."; break;
                case 2: protocol = "https://www."; break;
                case 3: protocol = "http://"; break;
                case 4: protocol = "https://"; break;
                case 5: protocol = "tel:"; break;
                case 6: protocol = "mailto:"; break;
                case 7: protocol = "ftp://anonymous:anonymous@"; break;
                case 8: protocol = "ftp://ftp."; break;
                case 9: protocol = "ftps://"; break;
                case 10: protocol = "sftp://"; break;
                case 11: protocol = "smb://"; break;
                case 12: protocol = "nfs://"; break;
                case 13: protocol = "ftp://"; break;
                case 14: protocol = "dav://"; break;
                case 15: protocol = "news:"; break;
                case 16: protocol = "telnet://"; break;
                case 17: protocol = "imap:"; break;
                case 18: protocol = "rtsp://"; break;
                case 19: protocol = "urn:"; break;
                case 20: protocol = "pop:"; break;
                case 21: protocol = "sip:"; break;
                case 22: protocol = "sips:"; break;
                case 23: protocol = "tftp:"; break;
                case 24: protocol = "btspp://"; break;
                case 25: protocol = "btl2cap://"; break;
                case 26: protocol = "btgoep://"; break;
                case 27: protocol = "tcpobex://"; break;
                case 28: protocol = "irdaobex://"; break;
                case 29: protocol = "file://"; break;
                case 30: protocol = "urn:epc:id:"; break;
                case 31: protocol = "urn:epc:tag:"; break;
                case 32: protocol = "urn:epc:pat:"; break;
                case 33: protocol = "urn:epc:raw:"; break;
                case 34: protocol = "urn:epc:"; break;
                case 35: protocol = "urn:nfc:"; break;
                default: protocol = ""; break;
            }
            return protocol;
        }

        public static byte GetUriID(string uriString)
        {
            byte id = 0;

            // 1 for http://www.
            if (uriString.StartsWith("http://www.")) { id = 1; }
            // 2 for https://www.
            else if (uriString.StartsWith("https://www.")) { id = 2; }
            // 3 for http://
            else if (uriString.StartsWith("http://")) { id = 3; }
            // 4 for https://
            else if (uriString.StartsWith("https://")) { id = 4; }
            // 5 for tel:
            else if (uriString.StartsWith("tel:")) { id = 5; }
            // 6 for mailto:
            else if (uriString.StartsWith("mailto:")) { id = 6; }
            // 7 for ftp://anonymous:anonymous@
            else if (uriString.StartsWith("ftp://anonymous:anonymous@")) { id = 7; }
            // 8 for ftp://ftp.
            else if (uriString.StartsWith("ftp://ftp.")) { id = 8; }
            // 9 for ftps://
            else if (uriString.StartsWith("ftps://")) { id = 9; }
            // 10 for sftp://
            else if (uriString.StartsWith("sftp://")) { id = 10; }
            // 11 for smb://
            else if (uriString.StartsWith("smb://")) { id = 11; }
            // 12 for nfs://
            else if (uriString.StartsWith("nfs://")) { id = 12; }
            // 13 for ftp://
            else if (uriString.StartsWith("ftp://")) { id = 13; }
            // 14 for dav://
            else if (uriString.StartsWith("dav://")) { id = 14; }
            // 15 for news:
            else if (uriString.StartsWith("news:")) { id = 15; }
            // 16 for telnet://
            else if (uriString.StartsWith("telnet://")) { id = 16; }
            // 17 for imap:
            else if (uriString.StartsWith("imap:")) { id = 17; }
            // 18 for rtsp://
            else if (uriString.StartsWith("rtsp://")) { id = 18; }
            // 19 for urn:
            else if (uriString.StartsWith("urn:")) { id = 19; }
            // 20 for pop:
            else if (uriString.StartsWith("pop:")) { id = 20; }
            // 21 for sip:
            else if (uriString.StartsWith("sip:")) { id = 21; }
            // 22 for sips:
            else if (uriString.StartsWith("sips:")) { id = 22; }
            // 23 for tftp:
            else if (uriString.StartsWith("tftp:")) { id = 23; }
            // 24 for btspp://
            else if (uriString.StartsWith("btspp://")) { id = 24; }
            // 25 for btl2cap://
            else if (uriString.StartsWith("btl2cap://")) { id = 25; }
            // 26 for btgoep://
            else if (uriString.StartsWith("btgoep://")) { id = 26; }
            // 27 for tcpobex://
            else if (uriString.StartsWith("tcpobex://")) { id = 27; }
            // 28 for irdaobex://
            else if (uriString.StartsWith("irdaobex://")) { id = 28; }
            // 29 for file://
            else if (uriString.StartsWith("file://")) { id = 29; }
            // 30 for urn:epc:id:
            else if (uriString.StartsWith("urn:epc:id:")) { id = 30; }
            // 31 for urn:epc:tag:
            else if (uriString.StartsWith("urn:epc:tag:")) { id = 31; }
            // 32 for urn:epc:pat:
            else if (uriString.StartsWith("urn:epc:pat:")) { id = 32; }
            // 33 for urn:epc:raw:
            else if (uriString.StartsWith("urn:epc:raw:")) { id = 33; }
            // 34 for urn:epc:
            else if (uriString.StartsWith("urn:epc:")) { id = 34; }
            // 35 for urn:nfc:
            else if (uriString.StartsWith("urn:nfc:")) { id = 35; }
            // 0 for none of the above
            else { id = 0; }

            return id;
        }
        #endregion
    } // NdefURIMessage

    /// <summary>
    /// One memory row for display. The hex block number and data strings are serialized, while the
    /// highlight brush, the lock-bytes visibility and the command are excluded and so are not
    /// restored from a stream.
    /// </summary>
    [Serializable]
    public class CardData : INotifyPropertyChanged
    {
        #region Private Consts
        private const string DEFAULT_BLOCK = "0000";
        private const string DEFAULT_DATA = "00000000";
        #endregion

        #region private fields
        private string m_block;
        private string m_data;
        [NonSerialized]
        private System.Windows.Media.Brush m_color;
        #endregion

        [NonSerialized]
        private System.Windows.Media.Brush DEFAULT_BCK_COLOR
            = System.Windows.Media.Brushes.Transparent;

        [NonSerialized]
        private Visibility m_LockBytes = Visibility.Collapsed;

        [NonSerialized]
        private RelayCommand m_LockBytesCommand;

        #region constructor
        /// <summary>
        /// The default row uses block 0000, data 00000000, a transparent brush and hidden lock
        /// bytes.
        /// </summary>
        public CardData() : this(DEFAULT_BLOCK, DEFAULT_DATA, System.Windows.Media.Brushes.Transparent) { }

        public CardData(string block, string data, System.Windows.Media.Brush color)
            : this(block, data, color, false) { }

        public CardData(string block, string data, System.Windows.Media.Brush color, bool lockBytes)
        {
            m_block = block;
            m_data = data;
            m_color = color;
            // The flag maps true to Visible and false to Collapsed.
            m_LockBytes = lockBytes ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region public properties
        public string Block
        {
            get { return m_block; }
            set
            {
                m_block = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Block"));
                }
            }
        }
        public string Data
        {
            get { return m_data; }
            set
            {
                // Reassigning the same text returns early, so the highlight survives. A new value
                // clears Color to Transparent, raising Color's change before Data's.
                if (m_data == value)
                    return;
                m_data = value;
                Color = System.Windows.Media.Brushes.Transparent;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Data"));
            }
        }
        public System.Windows.Media.Brush Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Color"));
                }
            }
        }

        public Visibility LockBytes
        {
            get { return m_LockBytes; }
            set
            {
                m_LockBytes = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("LockBytes"));
                }
            }
        }

        public System.Windows.Input.ICommand LockBytesCommand
        {
            get
            {
                // Created on the first read and reused afterwards, so bindings get the same
                // command object each time.
                if (m_LockBytesCommand == null)
                    m_LockBytesCommand =
                        new RelayCommand(param => this.Execute_LockBytesCommand(param));

                return m_LockBytesCommand;
            }
        }
        #endregion

        /// <summary>
        /// Data goes through its setter, so a changed value also clears the highlight; a value
        /// equal to the default leaves Color as it is.
        /// </summary>
        public void SetDefaultValues()
        {
            Block = DEFAULT_BLOCK;
            Data = DEFAULT_DATA;
            LockBytes = Visibility.Collapsed;
        }
        #region INotifyPropertyChanged members
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region private methods
        /// <summary>
        /// Decodes a 16-byte value block: bytes 0-3 hold the value, 4-7 its bitwise inverse and
        /// 8-11 a repeat, while bytes 12 and 14 hold the block number and 13 and 15 its inverse. If
        /// every check passes the value is returned in decimal, otherwise "???". Data shorter than
        /// 16 bytes throws IndexOutOfRangeException.
        /// </summary>
        private string ShowValue(string str_data)
        {
            byte[] blcVal = HexStringConverter.StringToByteArray(str_data);
            Int32 blkValue = 0;
            // Compare 
            if (
            (blcVal[0] == blcVal[8]) &&
            (blcVal[0] == (byte)~blcVal[4]) &&
            (blcVal[1] == blcVal[9]) &&
            (blcVal[1] == (byte)~blcVal[5]) &&
            (blcVal[2] == blcVal[10]) &&
            (blcVal[2] == (byte)~blcVal[6]) &&
            (blcVal[3] == blcVal[11]) &&
            (blcVal[3] == (byte)~blcVal[7]) &&
            (blcVal[12] == blcVal[14]) &&
            (blcVal[13] == blcVal[15]) &&
            (blcVal[13] == (byte)~blcVal[12])
            )
            {
                // All checks are passed
                byte[] theVal = new byte[10];
                // ToInt32 reads only the first four bytes of the ten-byte buffer, in the machine's
                // byte order; on little-endian machines this matches the order PrepareValue
                // writes.
                Array.Copy(blcVal, 0, theVal, 0, 4);
                blkValue = BitConverter.ToInt32(theVal, 0);
                return blkValue.ToString();
            }
            else
                return "???";
        }

        /// <summary>
        /// Builds the value block that ShowValue accepts, writing the value least significant byte
        /// first. Example: block "04" and value "1" give 01 00 00 00 FE FF FF FF 01 00 00 00 04 FB
        /// 04 FB. A value that is not an integer returns str_data unchanged.
        /// </summary>
        private string PrepareValue(string str_block, string str_data, string str_value)
        {
            byte[] blcVal = HexStringConverter.StringToByteArray(str_data);
            Int32 blkValue = 0;

            byte blockNo = HexStringConverter.StringToByte(str_block);

            if (blockNo < 0 || blockNo > 255)
                return String.Empty;

            // Parsing value
            if (!Int32.TryParse(str_value, out blkValue))
            {
                return str_data;
            }

            blcVal[8] = blcVal[0] = (byte)blkValue;
            blcVal[9] = blcVal[1] = (byte)(blkValue >> 8);
            blcVal[10] = blcVal[2] = (byte)(blkValue >> 16);
            blcVal[11] = blcVal[3] = (byte)(blkValue >> 24);

            // The inverted copy comes from inverting the whole int, so a value of -1 fills bytes
            // 4-7 with zeros.
            blkValue = ~blkValue;
            blcVal[4] = (byte)blkValue;
            blcVal[5] = (byte)(blkValue >> 8);
            blcVal[6] = (byte)(blkValue >> 16);
            blcVal[7] = (byte)(blkValue >> 24);

            blcVal[14] = blcVal[12] = blockNo;
            blcVal[15] = blcVal[13] = (byte)~blockNo;

            return HexStringConverter.ByteArrayToString2(blcVal);
        }

        private void Execute_LockBytesCommand(object arg)
        {
            // Only writes a debug trace; the argument is ignored.
            System.Diagnostics.Debug.WriteLine("LockBytes");
        }
        #endregion
    }
}
