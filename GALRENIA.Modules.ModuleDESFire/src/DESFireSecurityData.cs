/*
 * A bindable row holding a 16-byte block as a 32-character hex string (Data), the signed 32-bit
 * number it encodes (Value), and a block number, destination and description for the row. Setting
 * Data decodes Value through ShowValue, and setting Value re-encodes Data through PrepareValue, so
 * each setter raises change notices for both properties. The encoded layout is the value in bytes
 * 0–3 and again in 8–11, its bitwise complement in 4–7, the block byte in 12 and 14, and the
 * block's complement in 13 and 15.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    [Serializable]
    public class DESFireSecurityData: System.ComponentModel.INotifyPropertyChanged
    {
        const string DEFAULT_BLOCK = "0000";
        /// <summary>
        /// Sixteen zero bytes fail ShowValue's complement checks, so decoding this gives "??"
        /// rather than 0.
        /// </summary>
        const string DEFAULT_DATA = "00000000000000000000000000000000";
        /// <summary>
        /// Value setter treats this text as "nothing entered yet" and then leaves Data alone.
        /// </summary>
        const string DEFAULT_VALUE = "????";
        const string DEFAULT_DESTBLOCK = "0";
        const string DEFAULT_DESCRIPTION = "";

        String m_block;
        String m_data;
        String m_value;
        String m_destBlock;
        String m_description;
        /// <summary>
        /// The visibility, the command and the event are kept out of serialization, and the command
        /// getter rebuilds a null command on first use.
        /// </summary>
        [NonSerialized()]
        Visibility m_LockBytes = Visibility.Collapsed;
        [NonSerialized()]
        private RelayCommand m_LockBytesCommand;

        public DESFireSecurityData():
            this (DEFAULT_BLOCK, DEFAULT_DATA, DEFAULT_VALUE, DEFAULT_DESTBLOCK, DEFAULT_DESCRIPTION)
        {
        }


        public DESFireSecurityData(string block, string data, string value, 
            string destBlock, string description)
            : this(block, data, value, destBlock, description, false)
        {
        }

        public DESFireSecurityData(string block, string data, string value,
            string destBlock, string description, bool lockBytes)
        {
            m_block = block;
            m_data = data;
            m_value = value;
            m_destBlock = destBlock;
            m_description = description;
            m_LockBytes = lockBytes ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only block and value are set here, so data, destination and description stay null.
        /// </summary>
        public DESFireSecurityData(string block, string value)
        {
            m_block = block;
            m_value = value;
        }

        public String Block
        {
            get { return m_block; }
            set 
            { 
                m_block = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Block"));
                }
            }
        }

        public String Data
        {
            get { return m_data; }
            set 
            {
                if (m_data == value) return;

                m_data = value;
                // Decoding runs only once the text has the full 32 characters, so a partly typed
                // hex string leaves Value as it was.
                if (m_data.Length == DEFAULT_DATA.Length)
                {
                    m_value = ShowValue(m_data);
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
                    }
                }

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Data"));
                }
            }
        }

        public String Value
        {
            get { return m_value; }
            set 
            { 
                if (m_value == value) return;

                m_value = value;
                // Dopisane po tym jak klikam, a jeszcze nie wpisałem wartości
                if (!m_value.Equals(DEFAULT_VALUE, StringComparison.InvariantCultureIgnoreCase))
                {
                    // An empty or non-numeric value fails int.TryParse in PrepareValue, which then
                    // hands back the current data unchanged.
                    m_data = PrepareValue(this.Block, this.Data, m_value);
                    if (String.IsNullOrEmpty(m_value))
                    {
                        // An empty entry is replaced by the number decoded from the unchanged
                        // data, or "??" if that data is not in the encoded layout.
                        m_value = ShowValue(m_data);
                    }

                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Data"));
                    }
                }

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
                }
            }
        }


        public String DestBlock
        {
            get { return m_destBlock; }
            set 
            { 
                m_destBlock = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DestBlock"));
                }
            }
        }

        public String Description
        {
            get { return m_description; }
            set 
            { 
                m_description = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Description"));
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
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LockBytes"));
                }
            }
        }

        public ICommand LockBytesCommand
        {
            get
            {
                return m_LockBytesCommand ?? (
                    m_LockBytesCommand = new RelayCommand(
                    Execute_LockBytesCommand));
            }
        }

        /// <summary>
        /// Order matters. Data is set before Value, so the "??" that decoding zero data produces is
        /// then overwritten with "????", and because that matches the placeholder, Data is not
        /// re-encoded.
        /// </summary>
        public void SetDefaultValues()
        {
            this.Block = DEFAULT_BLOCK;
            this.Data = DEFAULT_DATA;
            this.Value = DEFAULT_VALUE;
            this.DestBlock = DEFAULT_DESTBLOCK;
            this.Description = DEFAULT_DESCRIPTION;
            this.LockBytes = Visibility.Collapsed;
        }


        #region INotifyPropertyChanged Members

        [field: NonSerialized()]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Byte 0 is compared with byte 8 and with the complement of byte 4, and likewise for bytes
        /// 1–3. Bytes 12 and 14 must match, bytes 13 and 15 must match, and byte 13 must be the
        /// complement of byte 12. For example, 05 00 00 00 FA FF FF FF 05 00 00 00 04 FB 04 FB
        /// passes and yields "5".
        /// </summary>
        private string ShowValue(string str_data)
        {
            byte[] data_arr = HexStringConverter.StringToByteArray(str_data, MaskType.e_Without0x);
            int value32 = 0;
                    
            // 0 == 32, 4 == 32, 8 == 32,  12 == 32, 13 == 32
            if (data_arr[0] == data_arr[8] && data_arr[0] == ((byte)(~data_arr[4])) &&
                data_arr[1] == data_arr[9] && data_arr[1] == ((byte)(~data_arr[5])) &&
                data_arr[2] == data_arr[10] && data_arr[2] == ((byte)(~data_arr[6])) &&
                data_arr[3] == data_arr[11] && data_arr[3] == ((byte)(~data_arr[7])) &&
                data_arr[12] == data_arr[14] && data_arr[13] == data_arr[15] && 
                data_arr[13] == ((byte)(~data_arr[12])))
            {
                // Only the first four bytes of this buffer are filled and read. BitConverter uses
                // the machine's byte order, which matches PrepareValue's low-byte-first layout on
                // little-endian hardware.
                byte[] arr32 = new byte[10];
                Array.Copy(data_arr, 0, arr32, 0, 4);
                value32 = BitConverter.ToInt32(arr32, 0);
                return value32.ToString();
            }
            return "??";
        }

        /// <summary>
        /// The block text is parsed before the value, so an unparsable value returns the old data
        /// with no change.
        /// </summary>
        private string PrepareValue(string str_block, string str_data, string str_value)
        {
            byte[] data_arr = HexStringConverter.StringToByteArray(str_data, MaskType.e_Without0x);
            int value32 = 0;

            byte block = HexStringConverter.StringToByte(str_block, MaskType.e_Without0x);
            if ((block < 0) || (block > 0xff))
            {
                return String.Empty;
            }

            if (!int.TryParse(str_value, out value32))
            {
                return str_data;
            }

            // Each byte is taken low byte first. For 5 this gives 05 00 00 00 in bytes 0–3 and
            // 8–11.
            data_arr[0] = data_arr[8] = (byte)value32;
            data_arr[1] = data_arr[9] = (byte)(value32 >> 8);
            data_arr[2] = data_arr[10] = (byte)(value32 >> 16);
            data_arr[3] = data_arr[11] = (byte)(value32 >> 24);
            // The complement of 5 is -6, i.e. 0xFFFFFFFA, stored as FA FF FF FF in bytes 4–7.
            value32 = ~value32;
            data_arr[4] = (byte)value32;
            data_arr[5] = (byte)(value32 >> 8);
            data_arr[6] = (byte)(value32 >> 16);
            data_arr[7] = (byte)(value32 >> 24);
            // Block 4 gives 04 in bytes 12 and 14, and FB in bytes 13 and 15.
            data_arr[12] = data_arr[14] = block;
            data_arr[13] = data_arr[15] = (byte)(~block);

            return HexStringConverter.ByteArrayToString2(data_arr, MaskType.e_Without0x);
        }


        private void Execute_LockBytesCommand(object arg)
        {
        }
    }
}
