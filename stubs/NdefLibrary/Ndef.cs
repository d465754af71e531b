// Stand-in for the NDEF Library for Proximity APIs (namespace NdefLibrary.Ndef): NDEF messages,
// records and URI records, encoded and decoded in the NFC Forum NDEF byte layout.
using System;
using System.Collections.Generic;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// One NDEF record: type name format, type, optional ID and payload.
    /// </summary>
    public class NdefRecord
    {
        /// <summary>
        /// The 3-bit TNF field of the record header.
        /// </summary>
        public enum TypeNameFormatType : byte
        {
            Empty = 0x00,
            NfcRtd = 0x01,
            Mime = 0x02,
            Uri = 0x03,
            ExternalRtd = 0x04,
            Unknown = 0x05,
            Unchanged = 0x06,
            Reserved = 0x07
        }

        public TypeNameFormatType TypeNameFormat { get; set; }

        public byte[] Type { get; set; }

        public byte[] Id { get; set; }

        public byte[] Payload { get; set; }
    }

    /// <summary>
    /// A URI record (NFC Forum well-known type "U"): the payload is a prefix code followed by the
    /// rest of the URI in UTF-8.
    /// </summary>
    public class NdefUriRecord : NdefRecord
    {
        /// <summary>
        /// The URI prefixes, indexed by their code (NFC Forum URI record type definition).
        /// </summary>
        private static readonly string[] s_prefixes =
        {
            "", "http://www.", "https://www.", "http://", "https://", "tel:", "mailto:",
            "ftp://anonymous:anonymous@", "ftp://ftp.", "ftps://", "sftp://", "smb://", "nfs://",
            "ftp://", "dav://", "news:", "telnet://", "imap:", "rtsp://", "urn:", "pop:", "sip:",
            "sips:", "tftp:", "btspp://", "btl2cap://", "btgoep://", "tcpobex://", "irdaobex://",
            "file://", "urn:epc:id:", "urn:epc:tag:", "urn:epc:pat:", "urn:epc:raw:", "urn:epc:",
            "urn:nfc:"
        };

        public NdefUriRecord()
        {
            TypeNameFormat = TypeNameFormatType.NfcRtd;
            Type = new byte[] { (byte)'U' };
            Payload = new byte[] { 0x00 };
        }

        /// <summary>
        /// The full URI; setting it stores the longest matching prefix as its code.
        /// </summary>
        public string Uri
        {
            get
            {
                byte code = Payload[0];
                string prefix = code < s_prefixes.Length ? s_prefixes[code] : "";
                return prefix + Encoding.UTF8.GetString(Payload, 1, Payload.Length - 1);
            }
            set
            {
                int code = 0;
                for (int i = 1; i < s_prefixes.Length; i++)
                {
                    if (value.StartsWith(s_prefixes[i], StringComparison.Ordinal) && s_prefixes[i].Length > s_prefixes[code].Length)
                    {
                        code = i;
                    }
                }
                byte[] rest = Encoding.UTF8.GetBytes(value.Substring(s_prefixes[code].Length));
                SetPayload((byte)code, rest);
            }
        }

        /// <summary>
        /// The URI bytes after the prefix code; setting them stores prefix code 0 (none).
        /// </summary>
        public byte[] RawUri
        {
            get
            {
                byte[] raw = new byte[Payload.Length - 1];
                Array.Copy(Payload, 1, raw, 0, raw.Length);
                return raw;
            }
            set
            {
                SetPayload(0x00, value);
            }
        }

        private void SetPayload(byte code, byte[] rest)
        {
            byte[] payload = new byte[rest.Length + 1];
            payload[0] = code;
            Array.Copy(rest, 0, payload, 1, rest.Length);
            Payload = payload;
        }
    }

    /// <summary>
    /// An NDEF message: its records in order.
    /// </summary>
    public class NdefMessage : List<NdefRecord>
    {
        private const byte MessageBegin = 0x80;
        private const byte MessageEnd = 0x40;
        private const byte Chunked = 0x20;
        private const byte ShortRecord = 0x10;
        private const byte IdLengthPresent = 0x08;

        /// <summary>
        /// Encodes the message. A record whose payload fits in one length byte is written as a
        /// short record; an empty message is written as one empty record.
        /// </summary>
        public byte[] ToByteArray()
        {
            if (Count == 0)
            {
                return new byte[] { MessageBegin | MessageEnd | ShortRecord, 0x00, 0x00 };
            }

            List<byte> bytes = new List<byte>();
            for (int i = 0; i < Count; i++)
            {
                NdefRecord record = this[i];
                byte[] type = record.Type ?? new byte[0];
                byte[] id = record.Id ?? new byte[0];
                byte[] payload = record.Payload ?? new byte[0];
                bool shortRecord = payload.Length <= 0xFF;

                byte header = (byte)record.TypeNameFormat;
                if (i == 0)
                {
                    header |= MessageBegin;
                }
                if (i == Count - 1)
                {
                    header |= MessageEnd;
                }
                if (shortRecord)
                {
                    header |= ShortRecord;
                }
                if (id.Length > 0)
                {
                    header |= IdLengthPresent;
                }

                bytes.Add(header);
                bytes.Add((byte)type.Length);
                if (shortRecord)
                {
                    bytes.Add((byte)payload.Length);
                }
                else
                {
                    bytes.Add((byte)(payload.Length >> 24));
                    bytes.Add((byte)(payload.Length >> 16));
                    bytes.Add((byte)(payload.Length >> 8));
                    bytes.Add((byte)payload.Length);
                }
                if (id.Length > 0)
                {
                    bytes.Add((byte)id.Length);
                }
                bytes.AddRange(type);
                bytes.AddRange(id);
                bytes.AddRange(payload);
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Decodes a message up to the record marked as its end. URI records come back as
        /// NdefUriRecord. Chunked records are not supported.
        /// </summary>
        public static NdefMessage FromByteArray(byte[] rawMessage)
        {
            NdefMessage message = new NdefMessage();
            int offset = 0;
            byte header;
            do
            {
                header = Take(rawMessage, ref offset, 1)[0];
                if ((header & Chunked) != 0)
                {
                    throw new NotSupportedException("Chunked NDEF records are not supported.");
                }
                int typeLength = Take(rawMessage, ref offset, 1)[0];
                int payloadLength;
                if ((header & ShortRecord) != 0)
                {
                    payloadLength = Take(rawMessage, ref offset, 1)[0];
                }
                else
                {
                    byte[] length = Take(rawMessage, ref offset, 4);
                    payloadLength = (length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3];
                }
                int idLength = (header & IdLengthPresent) != 0 ? Take(rawMessage, ref offset, 1)[0] : 0;

                NdefRecord.TypeNameFormatType format = (NdefRecord.TypeNameFormatType)(header & 0x07);
                byte[] type = Take(rawMessage, ref offset, typeLength);
                bool isUri = format == NdefRecord.TypeNameFormatType.NfcRtd && type.Length == 1 && type[0] == (byte)'U';
                NdefRecord record = isUri ? new NdefUriRecord() : new NdefRecord();
                record.TypeNameFormat = format;
                record.Type = type;
                record.Id = idLength > 0 ? Take(rawMessage, ref offset, idLength) : null;
                record.Payload = Take(rawMessage, ref offset, payloadLength);
                message.Add(record);
            }
            while ((header & MessageEnd) == 0);
            return message;
        }

        private static byte[] Take(byte[] rawMessage, ref int offset, int count)
        {
            if (count < 0 || offset + count > rawMessage.Length)
            {
                throw new ArgumentException("The NDEF message is truncated.", "rawMessage");
            }
            byte[] part = new byte[count];
            Array.Copy(rawMessage, offset, part, 0, count);
            offset += count;
            return part;
        }
    }
}
