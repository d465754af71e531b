/*
 * A bindable record for one row of card data: a block number, a 32-character hex data string, a
 * decoded value, a destination block, a description, a lock-bytes visibility flag and four DFName
 * strings. Every property setter raises PropertyChanged, so a bound view sees each edit. Assigning
 * a full-length Data string also decodes the value field through ShowValue and raises Value1.
 * PrepareValue builds the same 16-byte layout in reverse, from a block number and an integer.
 */
using System;
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Only the fields marked NonSerialized below are left out when an instance is serialized.
    /// </summary>
    [Serializable]
    public class DESFirePICCData : INotifyPropertyChanged
    {
        private const string DEFAULT_BLOCK = "0000";
        /// <summary>
        /// 32 hex characters make 16 bytes, and this length is what the Data setter tests for
        /// before it decodes a value.
        /// </summary>
        private const string DEFAULT_DATA = "00000000000000000000000000000000";
        private const string DEFAULT_VALUE = "????";
        private const string DEFAULT_DESTBLOCK = "0";
        private const string DEFAULT_DESCRIPTION = "";

        #region local vari

        string m_block;
        string m_data;
        string m_value;
        string m_destBlock;
        string m_description;

        //member variables for standard read command
        string m_DFNameNo;
        string m_DFNameAppID;
        string m_DFNameISOFID;
        string m_DFNameDFName;

        /// <summary>
        /// The command is created lazily by LockBytesCommand, so it is not part of the serialized
        /// state.
        /// </summary>
        [NonSerialized]
        RelayCommand m_LockBytesCommand;

        /// <summary>
        /// Starts collapsed unless a constructor passes lockBytes as true.
        /// </summary>
        [NonSerialized]
        Visibility m_LockBytes = Visibility.Collapsed;

        #endregion

        #region constructors

        /// <summary>
        /// Chains through the five-argument constructor into the six-argument one, so LockBytes
        /// ends up Collapsed.
        /// </summary>
        public DESFirePICCData()
            : this(DEFAULT_BLOCK, DEFAULT_DATA, DEFAULT_VALUE, DEFAULT_DESTBLOCK, DEFAULT_DESCRIPTION)
        {
        }

        public DESFirePICCData(string block, string data, string value, string destBlock, string description)
            : this (block, data, value, destBlock, description, false)
        {

        }

        public DESFirePICCData(string block, string data, string value, string destBlock, string description, Boolean lockBytes)
        {
            // Fields are written directly here, so no PropertyChanged is raised during
            // construction, and the Data string is not decoded into Value1.
            m_block = block;
            m_data = data;
            m_value = value;
            m_destBlock = destBlock;
            m_description = description;
            m_LockBytes = (lockBytes == true ? Visibility.Visible : Visibility.Collapsed);
        }


        //Constructorn used for Commands tha needs Block=n & value=child
        public DESFirePICCData(string block, string value)
        {
            // Only block and value are set, so Data, DestBlock, Description and the DFName fields
            // stay null.
            m_block = block;
            m_value = value;
        }

        public DESFirePICCData(string dfnameno, string dfnameappid, string dfnameisofid, string dfnamedfname)
        {
            // Only the four DFName fields are set here, and the block, data and value fields stay
            // null.
            m_DFNameNo = dfnameno;
            m_DFNameAppID = dfnameappid;
            m_DFNameISOFID = dfnameisofid;
            m_DFNameDFName = dfnamedfname;
        }

        #endregion

        #region properties
        public String Block1
        {
            get
            {
                return m_block;
            }
            set
            {
                m_block = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Block1"));
            }
        }

        public String DFNameNo
        {
            get
            {
                return m_DFNameNo;
            }
            set
            {
                m_DFNameNo = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DFNameNo"));
            }
        }

        public String DFNameAppID
        {
            get
            {
                return m_DFNameAppID;
            }
            set
            {
                m_DFNameAppID = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DFNameAppID"));
            }
        }

        public String DFNameISOFID
        {
            get
            {
                return m_DFNameISOFID;
            }
            set
            {
                m_DFNameISOFID = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DFNameISOFID"));
            }
        }

        public String DFNameDFName
        {
            get
            {
                return m_DFNameDFName;
            }
            set
            {
                m_DFNameDFName = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DFNameDFName"));
            }
        }

        public String Data
        {
            get
            {
                return m_data;
            }
            set
            {
                // The notifications and the decode run only on an actual change, so assigning the
                // same string twice does nothing.
                if (m_data != value)
                {
                    m_data = value;

                    /// if not empty than is a complete value i.e. 32 chars
                    if (m_data.Length == DEFAULT_DATA.Length)
                    {
                        // This writes the field directly, so the Value1 setter is
                        // bypassed and its notification is raised here.
                        m_value = ShowValue(m_data);

                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Value1"));
                    }

                    // Data is announced after Value1 when both change.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Data"));
                }
            }
        }

        public String Value1
        {
            get
            {
                return m_value;
            }
            set
            {
                // Equal strings are ignored, so no event is raised for a repeated value.
                if (m_value != value)
                {
                    m_value = value;

                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Value1"));
                }
            }
        }

        public String DestBlock
        {
            get
            {
                return m_destBlock;
            }
            set
            {
                m_destBlock = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DestBlock"));
            }
        }

        public String Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Description"));
            }
        }

        public Visibility LockBytes
        {
            get
            {
                return m_LockBytes;
            }
            set
            {
                m_LockBytes = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("LockBytes"));
            }
        }

        public ICommand LockBytesCommand
        {
            get
            {
                // Built on the first read and reused afterwards, so every binding gets the same
                // command instance.
                return this.m_LockBytesCommand 
                    ?? (m_LockBytesCommand = new RelayCommand(Execute_LockBytesCommand));
            }
        }
        #endregion

        public void SetDefaultValues()
        {
            // Goes through the setters so that each property raises its own notification.
            Block1 = DEFAULT_BLOCK;
            // If Data actually changes here, the Data setter decodes the all-zero string: byte 13
            // is 0x00 and the inverse of byte 12 is 0xFF, so the check fails and Value1 becomes
            // "???".
            Data = DEFAULT_DATA;
            // This must come after Data, because it overwrites whatever the Data setter decoded,
            // so the final value is "????".
            Value1 = DEFAULT_VALUE;
            DestBlock = DEFAULT_DESTBLOCK;
            Description = DEFAULT_DESCRIPTION;
            LockBytes = Visibility.Collapsed;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string ShowValue(string str_data)
        {
            // Expects 32 hex characters, giving 16 bytes that are read at indexes 0 to 15.
            byte[] data_bytes = HexStringConverter.StringToByteArray(str_data, MaskType.None);
            int iValue = 0;

            /// before get a value i.e. int
            /// data is checked for correctness 
            if (data_bytes[0] == data_bytes[8] &&
                data_bytes[0] == (byte)~data_bytes[4] &&
                data_bytes[1] == data_bytes[9] &&
                data_bytes[1] == (byte)~data_bytes[5] &&
                data_bytes[2] == data_bytes[10] &&
                data_bytes[2] == (byte)~data_bytes[6] &&
                data_bytes[3] == data_bytes[11] &&
                data_bytes[3] == (byte)~data_bytes[7] &&
                data_bytes[12] == data_bytes[14] &&
                data_bytes[13] == data_bytes[15] &&
                data_bytes[13] == (byte)~data_bytes[12])
            {
                byte[] vle_bytes = new byte[10];
                Array.Copy(data_bytes, 0, vle_bytes, 0, 4);

                // Reads the first four copied bytes in the platform's byte order; on a
                // little-endian machine the example above yields 5.
                iValue = BitConverter.ToInt32(vle_bytes, 0);
                return iValue.ToString();
            }
            else
                return "???";
        }

        private string PrepareValue(string str_block, string str_data, string str_value)
        {
            byte[] data_bytes = HexStringConverter.StringToByteArray(str_data, MaskType.None);
            int iValue = 0;
            // The block string is parsed to a single byte, which is then stored in bytes 12 and
            // 14.
            Byte cblkNo = HexStringConverter.StringToByte(str_block, MaskType.None);


            if (cblkNo < 0x00 || cblkNo > 0xFF)
                return string.Empty;

            else if (!Int32.TryParse(str_value, out iValue))
                return str_data;

            /// structure of [data-block] is:
            /// [block vle] '~' xor with [block not vle] and follush 
            /// with [crc] '~' xor with [not crc] -> for block is 8 bytes in total
            data_bytes[0] = data_bytes[8] = (byte)iValue;
            data_bytes[1] = data_bytes[9] = (byte)(iValue >> 8);
            data_bytes[2] = data_bytes[10] = (byte)(iValue >> 16);
            data_bytes[3] = data_bytes[11] = (byte)(iValue >> 24);
            // Inverting all 32 bits fills bytes 4-7 with the complement; for 5 that is FA FF FF
            // FF.
            iValue = ~iValue;
            data_bytes[4] = (byte)iValue;
            data_bytes[5] = (byte)(iValue >> 8);
            data_bytes[6] = (byte)(iValue >> 16);
            data_bytes[7] = (byte)(iValue >> 24);

            // With block 0x04 this gives 04 FB 04 FB, which is the pattern ShowValue checks for.
            data_bytes[12] = data_bytes[14] = cblkNo;
            data_bytes[13] = data_bytes[15] = (byte)~cblkNo;

            return HexStringConverter.ByteArrayToString2(data_bytes, MaskType.None);
        }

        private void Execute_LockBytesCommand(Object arg)
        {
        }
    }
}
