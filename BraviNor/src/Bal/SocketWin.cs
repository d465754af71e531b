/*
 * Configures a native socket-based bus component. Init pins a transmit buffer and a fixed-size
 * WSADATA buffer, then passes their addresses, the chosen Mode and the struct size to
 * phbalReg_SocketWin_Init, which fills element 0 of a pinned one-element DataParams_t array. The
 * enums supply the mode, configuration, bit-rate and protocol codes used with it. RxTxConfig_t
 * packs a transmit protocol, a receive protocol and a twin-card flag into one int. Pinned handles
 * stay held until the next Init or the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{

    public class SocketWin : Generic
    {
        /// <summary>
        /// Socket MultiCom-Reader
        /// </summary>

        public enum Mode : byte
        {
            RAW = 0x00,
            RS232 = 0x01,
            I2C = 0x02,
            SPI = 0x03,
            HEX = 0x04,
            TELNET = 0x05,
            SmtpSimulator = 0x06

        }

        /// <summary>
        /// SocketWin Specific configuration <br />
        /// Used with LoopbackCmd(..) / phbalReg_SocketWin_Control(..)
        /// </summary>
        public enum Config
        {
            MODE = 0xE000,							// for RAW Mode only (Mode)
            BITRATE = 0xE001,						// for RS232, SPI, I2C mode, for BitRate specific values @see BitRate
            I2C_SLAVE_ADDR = 0xE002,				// for I2C mode only
            SETCARD = 0xE003,						// for Dual Card/Twin Card setup 
            RESET = 0xE004,						// for sending reset command

        }

        /// <summary>
        /// Values are grouped by interface in the high nibble: 0x0_ for RS232, 0x1_ for SPI, 0x2_
        /// for I2C and 0x4_ for I2CL.
        /// </summary>
        public enum BitRate
        {
            /// <summary>
            /// Configurations for Rs232-Mode
            /// </summary>
            RS232_9600 = 0x00,
            RS232_19200 = 0x01,
            RS232_38400 = 0x02,
            RS232_57600 = 0x03,
            RS232_115200 = 0x04,
            RS232_128000 = 0x05,
            RS232_230400 = 0x06,
            RS232_460800 = 0x07,
            RS232_921600 = 0x08,
            RS232_1228800 = 0x09,

            /// <summary>
            /// Configurations for SPI mode
            /// </summary>
            SPI_10K = 0x10,
            SPI_100K = 0x11,
            SPI_1M = 0x12,
            SPI_3M = 0x13,
            SPI_5M = 0x14,
            SPI_8M = 0x15,

            /// <summary>
            /// Configurations for I²C mode
            /// </summary>
            I2C_10K = 0x20,
            I2C_100K = 0x21,
            I2C_200K = 0x22,
            I2C_400K = 0x23,

            /// <summary>
            /// Configurations for I²CL mode
            /// </summary>
            I2CL_1M = 0x44,
            I2CL_3M = 0x45,
            I2CL_5M = 0x46

        }

        /// <summary>
        /// Reader ConfigBit for Tx(8Bit) and Rx(8Bit).
        /// In combiantion with "TWIN"-Setup:
        /// Bit 15 will be used for switching between 
        /// "single"-Setup:	Bit 15 = '0'
        /// "TWIN"-Setup	Bit 15 = '1'.
        /// </summary>
        public enum RxTx : byte
        {
            RXTX_MIFARE_106 = 0x00,		// same as 14443_Type_A_106
            RXTX_MIFARE_212 = 0x01,
            RXTX_MIFARE_424 = 0x02,
            RXTX_MIFARE_848 = 0x03,

            RXTX_TYPEB_106 = 0x04,		// same as 144443_B_106
            RXTX_TYPEB_212 = 0x05,
            RXTX_TYPEB_424 = 0x06,
            RXTX_TYPEB_848 = 0x07,

            RXTX_FELICA_212 = 0x08,
            RXTX_FELICA_424 = 0x09,

            RXTX_I15693_1OO4 = 0x0A,
            RXTX_I15693_1OO256 = 0x0B,

        }

        /// <summary>
        /// Tx goes into bits 8 to 15, Rx into bits 0 to 7, and bit 15 is set for dual cards. For
        /// example, Tx RXTX_TYPEB_106 (0x04), Rx RXTX_MIFARE_424 (0x02) and DualCards true give
        /// 0x0402 | 0x8000 = 0x8402. The largest RxTx value is 0x0B, so Tx alone never reaches bit
        /// 15.
        /// </summary>
        public class RxTxConfig_t
        {
            private int Config;
            public RxTxConfig_t(RxTx Tx, RxTx Rx, bool DualCards)
            {
                Config = (((int)Tx) << 8);
                Config |= (byte)Rx;
                if (DualCards)
                    Config |= 0x8000;
            }

            /// <summary>
            /// Lets an instance be used wherever an int configuration value is expected.
            /// </summary>
            public static implicit operator int(RxTxConfig_t status) => status.Config;

        }



        private const byte TX_TWO_CARDS = 0x80;

        private byte[] m_bTxBuffer;
        private GCHandle m_pTxBuffer;
        private byte[] m_bWSADATA;
        private GCHandle m_pWSADATA;
        /// <summary>
        /// Single-element array pinned in the constructor and passed by ref as element 0.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;


        /// <summary>
        /// The Pack = 1 layout must match the native struct exactly; the size passed to init comes
        /// from Marshal.SizeOf of this type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr wsaData;
            public IntPtr pSocketHostName;
            public IntPtr pSocketPortName;
            public IntPtr pUserName;
            public int dwServerSocket;
            public IntPtr pTxBuffer;
            public ushort wTxBufSize;
            public byte bMode;
            public byte bConfigValue;
            public byte bI2cSlaveAddr;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_SocketWin_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, byte bMode, UInt16 wTxBufSize, IntPtr pTxBuffer, UInt16 wWsaBufferSize, IntPtr pWsaBuffer);

        /// <summary>
        /// wTxBufferSize must fit in 16 bits, because it reaches the native init as a ushort.
        /// </summary>
        public Status_t Init(Mode Mode, int wTxBufferSize)
        {
            // Old pins are released before new arrays replace them, so calling Init again does not
            // leave earlier buffers pinned.
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
            if (m_pWSADATA.IsAllocated) m_pWSADATA.Free();

            m_bTxBuffer = new byte[wTxBufferSize];
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);

            // The WSADATA buffer is always 0x0190 bytes, and the same variable is passed as its
            // length so the two cannot disagree.
            UInt16 wWSADATA_LEN = 0x0190;
            m_bWSADATA = new byte[wWSADATA_LEN];
            m_pWSADATA = GCHandle.Alloc(m_bWSADATA, GCHandleType.Pinned);

            return (Status_t)phbalReg_SocketWin_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)), (byte)Mode, (ushort)wTxBufferSize,
                m_pTxBuffer.AddrOfPinnedObject(), wWSADATA_LEN, m_pWSADATA.AddrOfPinnedObject());
        }



        public SocketWin() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// Each handle is freed only if allocated, since Init may never have run.
        /// </summary>
        ~SocketWin()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
            if (m_pWSADATA.IsAllocated) m_pWSADATA.Free();
        }



        /// <summary>
        /// The getter returns a copy of the struct; assign the value back through the setter to
        /// change the pinned element.
        /// </summary>
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

    }
}
