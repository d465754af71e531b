/*
 * Holds one MIFARE block entry as hex strings and keeps the raw 16-byte Data and its decoded
 * integer Value in step for data binding. Setting Data to a full-length hex string decodes it as a
 * MIFARE value block into Value. Setting Value to anything but the placeholder re-encodes it into
 * Data, together with the Block address byte. Each setter raises PropertyChanged, and a
 * cross-update also raises it for the other property.
 */
using System;
using System.ComponentModel;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    [Serializable]
    public class MifareData : INotifyPropertyChanged
    {
        private const string DEFAULT_BLOCK = "0x0000";
        /// <summary>
        /// The prefix plus 32 hex digits; its length of 34 characters is the length Data must have
        /// before the Data setter decodes it.
        /// </summary>
        private const string DEFAULT_DATA = "0x00000000000000000000000000000000";
        /// <summary>
        /// Placeholder meaning "no value"; the Value setter stores it without rewriting Data.
        /// </summary>
        private const string DEFAULT_VALUE = "????";
        private const string DEFAULT_DESTBLOCK = "0x0";
        private const string DEFAULT_DESCRIPTION = "";

        #region Private Fields

        private string m_block;
        private string m_data;
        private string m_value;
        private string m_destBlock;
        private string m_description;

        #endregion

        #region Constructors

        public MifareData() : this(DEFAULT_BLOCK, DEFAULT_DATA, DEFAULT_VALUE, DEFAULT_DESTBLOCK, DEFAULT_DESCRIPTION)
        {
        }

        /// <summary>
        /// Fields are stored exactly as given, with no decoding and no events, so Data and Value
        /// may disagree until a setter runs.
        /// </summary>
        public MifareData(string block, string data, string value, string destBlock, string description)
        {
            this.m_block = block;
            this.m_data = data;
            this.m_value = value;
            this.m_destBlock = destBlock;
            this.m_description = description;
        }
        #endregion



        #region Public Properties

        public string Block
        {
            get { return m_block; }
            set
            {
                m_block = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Block"));
            }

        }

        public string Data
        {
            get { return m_data; }
            set
            {
                if (m_data != value)
                {
                    m_data = value;
                    // A string of any other length is stored, but Value keeps its previous text.
                    if (m_data.Length == DEFAULT_DATA.Length)
                    {
                        m_value = ShowValue(m_data);

                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    }

                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Data"));
                }
            }

        }

        public string Value
        {
            get { return m_value; }
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    if (!m_value.Equals(DEFAULT_VALUE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Writes the field directly, so the Data setter's decode does not run
                        // again. The current Block is used, so Block should be set before Value.
                        m_data = PrepareValue(Block, Data, m_value);
                        // Text that does not parse as an int makes PrepareValue return the data
                        // unchanged. An empty value is then replaced by the value decoded from
                        // that data.
                        if (string.IsNullOrEmpty(m_value))
                            m_value = ShowValue(m_data);
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Data"));
                    }
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }

        }

        public string DestBlock
        {
            get { return m_destBlock; }
            set
            {
                m_destBlock = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DestBlock"));
            }

        }

        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Description"));
            }

        }

        #endregion

        #region PropertyChanged

        /// <summary>
        /// Keeps event subscribers out of the serialized state of the object.
        /// </summary>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region methods

        /// <summary>
        /// Resets through the setters so bound listeners see each change. The all-zero default data
        /// fails the value-block check (byte 0 is 0x00, which is not the inverse of byte 4), so the
        /// Data setter, when it fires, shows "???". Value then becomes the placeholder.
        /// </summary>
        public void SetDefaultValues()
        {
            this.Block = DEFAULT_BLOCK;
            this.Data = DEFAULT_DATA;
            this.Value = DEFAULT_VALUE;
            this.DestBlock = DEFAULT_DESTBLOCK;
            this.Description = DEFAULT_DESCRIPTION;
        }

        private string ShowValue(string str_data)
        {
            byte[] b_data = HexStringConverter.StringToByteArray(str_data, MaskType.FormatX0);
            Int32 i_val = 0;

            // Checks the MIFARE value-block layout: bytes 0-3 hold the value, 4-7 its bitwise
            // inverse and 8-11 a copy; bytes 12 and 14 hold the address, and 13 and 15 its
            // inverse.
            if ((b_data[0] == b_data[8]) && (b_data[0] == (byte)~b_data[4]) &&
                (b_data[1] == b_data[9]) && (b_data[1] == (byte)~b_data[5]) &&
                (b_data[2] == b_data[10]) && (b_data[2] == (byte)~b_data[6]) &&
                (b_data[3] == b_data[11]) && (b_data[3] == (byte)~b_data[7]) &&
                (b_data[12] == b_data[14]) && (b_data[13] == b_data[15]) && (b_data[13] == (byte)~b_data[12]))
            {

                byte[] block = new byte[10];
                Array.Copy(b_data, 0, block, 0, 4);
                // Reads the first four bytes in machine byte order. This matches PrepareValue,
                // which writes the low byte first.
                i_val = BitConverter.ToInt32(block, 0);

                return i_val.ToString();
            }
            // Any mismatch in the layout yields this marker instead of a number.
            return "???";
        }

        /// <summary>
        /// Example: value 5 with block byte 0x04 gives 05 00 00 00 FA FF FF FF 05 00 00 00 04 FB 04
        /// FB.
        /// </summary>
        private string PrepareValue(string str_block, string str_data, string str_value)
        {
            byte[] b_data = HexStringConverter.StringToByteArray(str_data, MaskType.FormatX0);
            Int32 i_val = 0;
            byte b_block = HexStringConverter.StringToByte(str_block, MaskType.FormatX0);

            if (b_block < 0 || b_block > 255)
                return string.Empty;

            // Non-numeric text returns the incoming data unchanged.
            if (!int.TryParse(str_value, out i_val))
                return str_data;

            b_data[0] = b_data[8] = (byte)i_val;
            b_data[1] = b_data[9] = (byte)(i_val >> 8);
            b_data[2] = b_data[10] = (byte)(i_val >> 16);
            b_data[3] = b_data[11] = (byte)(i_val >> 24);
            // For 5 the inverse is -6, which is written as FA FF FF FF.
            i_val = ~i_val;
            b_data[4] = (byte)i_val;
            b_data[5] = (byte)(i_val >> 8);
            b_data[6] = (byte)(i_val >> 16);
            b_data[7] = (byte)(i_val >> 24);

            b_data[12] = b_data[14] = b_block;
            b_data[13] = b_data[15] = (byte)~b_block;

            return HexStringConverter.ByteArrayToString(b_data, MaskType.FormatX0);
        }

        #endregion
    }
}
