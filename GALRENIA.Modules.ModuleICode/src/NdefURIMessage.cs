/*
 * Decodes one NDEF record from raw bytes into its header flags, lengths, type, id and payload, and
 * maps a URI record's identifier code to its protocol prefix. ParseMessage fills every field in a
 * single pass, moving one index through the array, so the properties hold nothing useful until it
 * has run. The six header flag properties have public setters that store their values. The length,
 * type, id, payload and string properties discard any assignment. GetUriProtocolString is static
 * and takes the code that ParseMessage stores in UriId; this class does not join the prefix to the
 * rest of the payload.
 */
using System;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Holds one NDEF record's header fields and payload; every property setter discards its value,
    /// so only code inside the class can fill them.
    /// </summary>
    public class NdefURIMessage
    {
        /// <summary>
        /// Comes from header bit 3 (0x08) and decides whether an id length byte follows the payload
        /// length.
        /// </summary>
        private bool m_IL;
        /// <summary>
        /// Holds the three low header bits, so parsing always gives a value from 0 to 7.
        /// </summary>
        private short m_TNF;     // bit 0-bit2
        private bool m_SR;       // bit 4
        private bool m_CF;       // bit 5
        private bool m_ME;       // bit 6
        /// <summary>
        /// Header flag positions as in the template: MB bit 7, ME bit 6, CF bit 5, SR bit 4, TNF
        /// bits 0-2.
        /// </summary>
        private bool m_MB;       // bit 7
        private byte m_typeLength;
        /// <summary>
        /// Read as one byte when SR is set, otherwise as four big-endian bytes.
        /// </summary>
        private uint m_payloadLength;
        private byte m_idLength;
        private byte[] m_Type;
        private string m_typeString;
        /// <summary>
        /// Keeps its earlier value, zero on a new object, when the record is not of type "U" or its
        /// payload is empty.
        /// </summary>
        private byte m_uriId;
        private byte[] m_Id;
        private string m_idString;
        private byte[] m_Payload;
        private byte[] m_message;

        #region Properties
        /// <summary>
        /// The setter stores any short, so values outside 0-7 can be assigned even though parsing
        /// only produces 0-7.
        /// </summary>
        public short TNF 
        {
            get { return m_TNF; }
            set { m_TNF = value;}
        }

        public bool IL 
        {
            get { return m_IL; }
            set { m_IL = value; }
        }

        public bool SR 
        {
            get { return m_SR; }
            set { m_SR = value; }
        }

        public bool CF
        {
            get { return m_CF; }
            set { m_CF = value; }
        }

        public bool ME
        {
            get { return m_ME; }
            set { m_ME = value; }
        }

        public bool MB
        {
            get { return m_MB; }
            set { m_MB = value; }
        }

        public byte TypeLength
        {
            get { return m_typeLength; }
            // Assignments from inside the class are discarded as well, so these values change only
            // when ParseMessage writes the fields directly.
            private set { }
        }

        public uint PayloadLength
        {
            get { return m_payloadLength; }
            private set { }
        }

        public byte IdLength
        {
            get { return m_idLength; }
            private set { }
        }

        public byte[] Type
        {
            get { return m_Type; }
            private set { }
        }

        public string TypeString
        {
            get { return m_typeString; }
            private set { }
        }

        public byte UriId
        {
            get { return m_uriId; }
            private set { }
        }

        public byte[] Id
        {
            get { return m_Id; }
            private set { }
        }

        public string IdString
        {
            get { return m_idString; }
            private set { }
        }

        public byte[] Payload
        {
            get { return m_Payload; }
            private set { }
        }
        #endregion

        /// <summary>
        /// Reads one NDEF record (the value of an NDEF message TLV): the header flags, the type,
        /// id and payload lengths, then the type, id and payload; a URI record ("U") also gives
        /// its identifier code, the payload's first byte.
        /// </summary>
        public void ParseMessage(byte[] message)
        {
            m_message = message;
            int idx = 0;
            // For example, header 0xD1 (1101 0001) sets MB, ME and SR, leaves CF and IL clear, and
            // gives TNF 1.
            byte header = message[idx++];
            m_MB = (header & 0x80) != 0;
            m_ME = (header & 0x40) != 0;
            m_CF = (header & 0x20) != 0;
            m_SR = (header & 0x10) != 0;
            m_IL = (header & 0x08) != 0;
            m_TNF = (short)(header & 0x07);
            // Nothing here checks the array's length. Input shorter than the lengths it declares
            // makes indexing or Array.Copy throw, and ParseType2Ndef catches that and drops the
            // record.
            m_typeLength = message[idx++];
            if (m_SR)
            {
                m_payloadLength = message[idx++];
            }
            else
            {
                // For example, bytes 00 00 01 2C give 0x12C = 300. The uint cast keeps the
                // unsigned value even when the top byte is 0x80 or more.
                m_payloadLength = (uint)((message[idx] << 24) | (message[idx + 1] << 16) | (message[idx + 2] << 8) | message[idx + 3]);
                idx += 4;
            }
            // Without IL there is no id length byte, so the id is empty and the type bytes follow
            // directly.
            m_idLength = m_IL ? message[idx++] : (byte)0;
            m_Type = new byte[m_typeLength];
            Array.Copy(message, idx, m_Type, 0, m_typeLength);
            idx += m_typeLength;
            m_Id = new byte[m_idLength];
            Array.Copy(message, idx, m_Id, 0, m_idLength);
            idx += m_idLength;
            // The type and id come first in the record, so idx now points at the payload. Bytes
            // after the payload are never read, so only the first record in the array is decoded.
            m_Payload = new byte[m_payloadLength];
            Array.Copy(message, idx, m_Payload, 0, m_payloadLength);
            // ASCII decoding replaces bytes above 0x7F with '?', so TypeString and IdString can
            // differ from the raw Type and Id bytes.
            m_typeString = System.Text.Encoding.ASCII.GetString(m_Type);
            m_idString = System.Text.Encoding.ASCII.GetString(m_Id);
            // The comparison is ordinal and case-sensitive, so only a type of exactly "U" sets the
            // code. Payload still includes that code byte, so the URI text starts at Payload[1].
            if (m_typeString == "U" && m_Payload.Length > 0)
            {
                m_uriId = m_Payload[0];
            }
        }

        /// <summary>
        /// Get URI protocol string
        /// </summary>
        /// <param name="uriId">
        /// URI Identifier Code
        /// </param>
        /// <returns>
        /// Rerturn URI protocol sring
        /// </returns>
        public static string GetUriProtocolString(byte uriId)
        {
            // Maps a URI record's identifier code to the prefix placed before the rest of the URI;
            // 0x00 and every code above 0x23 give an empty prefix, so the URI is used as stored.
            string puri = "";
            switch (uriId)
            {
                case 0x00:
                    puri = "";
                    break;
                case 0x01:
                    puri = "http://www.";
                    break;

                case 0x02:
                    puri = "https://www.";
                    break;

                case 0x03:
                    puri = "http://";
                    break;

                case 0x04:
                    puri = "https://";
                    break;

                case 0x05:
                    puri = "tel:";
                    break;

                case 0x06:
                    puri = "mailto:";
                    break;

                case 0x07:
                    puri = "ftp://anonymous:anonymous@";
                    break;

                case 0x08:
                    puri = "ftp://ftp.";
                    break;

                case 0x09:
                    puri = "ftps://";
                    break;

                case 0x0a:
                    puri = "sftp://";
                    break;

                case 0x0b:
                    puri = "smb://";
                    break;

                case 0x0c:
                    puri = "nfs://";
                    break;

                case 0x0d:
                    puri = "ftp://";
                    break;

                case 0x0e:
                    puri = "dav://";
                    break;

                case 0x0f:
                    puri = "news:";
                    break;

                case 0x10:
                    puri = "telnet://";
                    break;

                case 0x11:
                    puri = "imap:";
                    break;

                case 0x12:
                    puri = "rtsp://";
                    break;

                case 0x13:
                    puri = "urn:";
                    break;

                case 0x14:
                    puri = "pop:";
                    break;

                case 0x15:
                    puri = "sip:";
                    break;

                case 0x16:
                    puri = "sips:";
                    break;

                case 0x17:
                    puri = "tftp:";
                    break;

                case 0x18:
                    puri = "btspp://";
                    break;

                case 0x19:
                    puri = "btl2cap://";
                    break;

                case 0x1a:
                    puri = "btgoep://";
                    break;

                case 0x1b:
                    puri = "tcpobex://";
                    break;

                case 0x1c:
                    puri = "irdaobex://";
                    break;

                case 0x1d:
                    puri = "file://";
                    break;

                case 0x1e:
                    puri = "urn:epc:id:";
                    break;

                case 0x1f:
                    puri = "urn:epc:tag:";
                    break;

                case 0x20:
                    puri = "urn:epc:pat:";
                    break;

                case 0x21:
                    puri = "urn:epc:raw:";
                    break;

                case 0x22:
                    puri = "urn:epc:";
                    break;

                case 0x23:
                    puri = "urn:nfc:";
                    break;

                default:
                    puri = "";
                    // RFU
                    break;
            }

            return puri;
        }
    }
}
