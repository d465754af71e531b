/*
 * Holds the fields of one NDEF record header, along with its type, ID and payload, as a plain
 * mutable object. Each property reads and writes its backing field directly with no checks.
 * Nothing keeps TypeLength, IdLength or PayloadLength in step with the Type, Id and PayloadString
 * values, so whoever fills the object owns that consistency.
 */
using System;

namespace GALRENIA.Modules.ModuleICode
{
    public class NdefMessageTemplate
    {
        /// <summary>
        /// IL has no bit comment here; in the NDEF header flag byte it is bit 3, between TNF and
        /// SR.
        /// </summary>
        private bool m_IL;
        /// <summary>
        /// TNF fills only three bits, so meaningful values are 0 through 7, although the short
        /// setter accepts any value.
        /// </summary>
        private short m_TNF;     // bit 0-bit2
        private bool m_SR;       // bit 4
        private bool m_CF;       // bit 5
        private bool m_ME;       // bit 6
        private bool m_MB;       // bit 7
        private byte m_typeLength;
        /// <summary>
        /// This is a uint so that a four-byte length fits; when SR is set, the record header
        /// carries only a one-byte length.
        /// </summary>
        private uint m_payloadLength;
        private byte m_idLength;
        private byte[] m_Type;
        /// <summary>
        /// These text forms are kept beside the raw Type and Id arrays, and neither is derived from
        /// the other here.
        /// </summary>
        private string m_typeString;
        private byte m_uriId;
        private byte[] m_Id;
        private string m_idString;
        private string m_Payload;
        #region Properties
        public short TNF
        {
            get { return m_TNF; }
            set { m_TNF = value; }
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
            set { m_typeLength = value; }
        }

        public uint PayloadLength
        {
            get { return m_payloadLength; }
            set { m_payloadLength = value; }
        }

        public byte IdLength
        {
            get { return m_idLength; }
            set { m_idLength = value; }
        }

        public byte[] Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string TypeString
        {
            get { return m_typeString; }
            set { m_typeString = value; }
        }

        public byte UriId
        {
            get { return m_uriId; }
            set { m_uriId = value; }
        }

        public byte[] Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string IdString
        {
            get { return m_idString; }
            set { m_idString = value; }
        }

        public string PayloadString
        {
            get { return m_Payload; }
            set { m_Payload = value; }
        }
        #endregion
    }
}
