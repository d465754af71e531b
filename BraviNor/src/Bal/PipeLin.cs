using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{

    public class PipeLin : Generic
    {
        /// <summary>
		/// PipeLin NONE Reader
		/// </summary>

        public enum Mode : byte
        {
            RAW = 0x00,
            RS232 = 0x01,
            I2C = 0x02,
            SPI = 0x03
        }

        /// <summary>
		/// PipeLin Specific configuration <br />
		/// Used with LoopbackCmd(..) / phbalReg_PipeLin_Control(..)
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
        /// The upper nibble picks the bus: 0x0_ RS232, 0x1_ SPI, 0x2_ I2C, 0x4_ I2CL.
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

        public class RxTxConfig_t
        {
            private int Config;
            public RxTxConfig_t(RxTx Tx, RxTx Rx, bool DualCards)
            {
                // Tx fills bits 8-15 and Rx bits 0-7. For example, Tx TYPEB_106 (0x04) and Rx
                // MIFARE_424 (0x02) with dual cards give 0x0402 | 0x8000 = 0x8402.
                Config = (((int)Tx) << 8);
                Config |= (byte)Rx;
                // Bit 15 is otherwise clear, since no RxTx value exceeds 0x0B.
                if (DualCards)
                    Config |= 0x8000;
            }

            public static implicit operator int(RxTxConfig_t status) => status.Config;

        }

        private const byte TX_TWO_CARDS = 0x80;

        private byte[] m_bTxBuffer;
        private GCHandle m_pTxBuffer;
        private DataParams_t[] m_DataParamsInt;



        /// <summary>
        /// Pack = 1 and the field order must match the native struct; any change shifts every later
        /// offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public byte bMode;
            public IntPtr pPipeNameRx;
            public IntPtr pPipeNameTx;
            public IntPtr pPipeRx;
            public IntPtr pPipeTx;
            public IntPtr pTxBuffer;
            public ushort wTxBufSize;
            public byte bI2cSlaveAddr;
            public byte bConfigValue;

        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_PipeLin_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, byte bMode, UInt16 wTxBufSize, IntPtr pTxBuffer);


        /// <summary>
        /// May be called again: the previous Tx buffer is unpinned and replaced. Keep wTxBufferSize
        /// within 0..0xFFFF, because the native side receives a 16-bit size. A negative value
        /// throws before the native call.
        /// </summary>
        public Status_t Init(Mode Mode, int wTxBufferSize)
        {
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();

            m_bTxBuffer = new byte[wTxBufferSize];
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);

            return (Status_t)phbalReg_PipeLin_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)), (byte)Mode, (ushort)wTxBufferSize, m_pTxBuffer.AddrOfPinnedObject());
        }



        /// <summary>
        /// Pinning a one-element array lets the ref argument to Init and the address in
        /// m_pDataParamsInt refer to the same storage.
        /// </summary>
        public PipeLin() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~PipeLin()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
        }



        /// <summary>
        /// The getter returns a copy; the setter overwrites the pinned element that the native
        /// calls are given.
        /// </summary>
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

    }
}
