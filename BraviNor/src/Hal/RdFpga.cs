/*
 * Sets up a native FPGA reader HAL. The constructor pins a one-element DataParams_t array. Init
 * allocates and pins transmit and receive buffers, then passes their addresses, their sizes and a
 * BAL handle to the library. The native side keeps these pointers, so the pinned arrays must live
 * as long as the object, and the finalizer releases all three handles. DataParams copies the
 * struct out, or writes a whole struct back into the pinned slot.
 */
using System;
using System.Runtime.InteropServices;


namespace BraviNor.Hal
{
    public class RdFpga : Generic
    {
        public enum Error : byte
        {
            ERR_DLL = 0x80
        }

        public enum Joiner : ushort
        {
            IChannel	= 0x8000,
            QChannel	= 0x8001,
            BOTH = 0x8002   
        }

        public enum Config : int
        {
            TARGET_JOINER					= 0xE000,
            LOGGING							= 0xE001,
            FIELD_OFF_TIME_CYCLES			= 0xE002,
            FIELD_OFF_TIME_US				= 0xE003
        }

        /// <summary>
        /// Sequential with Pack=1, so the managed layout has no padding and must match the native
        /// struct field by field; Init sends the struct's size along with it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public unsafe struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pBalDataParams;
            public IntPtr pTxBuffer;
            public UInt16 wTxBufSize;
            public UInt16 wTxBufLen;
            public IntPtr pRxBuffer;
            public UInt16 wRxBufSize;
            public UInt16 wRxBufLen;
            public UInt16 wRxBufStartPos;
            public UInt16 wTxBufStartPos;
            public byte bCardType;
            public UInt16 wJoiner;
            /// <summary>
            /// A fixed inline buffer of SHADOW_COUNT UInt16 values, which is why the struct is
            /// unsafe; changing SHADOW_COUNT changes the struct size that Init reports.
            /// </summary>
            public fixed UInt16 wCfgShadow[SHADOW_COUNT];
            public UInt16 wTimingMode;
            public UInt32 dwTimeoutUs;
            public UInt32 dwTimeoutETU;
            public UInt16 wAdditionalInfo;
            public UInt16 wTxRxStartBackup;
            public UInt32 dwFieldOffTimeCycles;
            public UInt16 wFieldRecoveryTime;
            public byte bSymbolStart;
            public byte bSymbolEnd;
            public byte bRfResetAfterTo;
            public byte bFieldState;
            public byte bTypeBModeActive;
        }

        public const int DEFAULT_TIMEOUT_MS		= 5;
        private const int SHADOW_COUNT = 13;
                                                                   
        private byte[] m_bTxBuffer;
        private GCHandle m_pTxBuffer;
        private byte[] m_bRxBuffer;
        private GCHandle m_pRxBuffer;

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phhalHw_RdFpgaV6_Init")]	
        static extern UInt16 phhalHw_RdFpgaV6_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, IntPtr pBalDataParams, IntPtr pTxBuffer, UInt16 wTxBufSize, IntPtr pRxBuffer, UInt16 wRxBufSize);

        public Status_t Init(BraviNor.Bal.RdFpga pBal, Int32 wTxBufferSize, Int32 wRxBufferSize)
        {
            // Sizes are clamped because the library takes them as UInt16; a request for 70000
            // bytes yields a 65535-byte buffer, and that same clamped size is what the library is
            // told.
            if (wTxBufferSize > 65535)
            {
                wTxBufferSize = 65535;
            }
            if (wRxBufferSize > 65535)
            {
                wRxBufferSize = 65535;
            }
            m_bTxBuffer = new byte[wTxBufferSize];
            m_bRxBuffer = new byte[wRxBufferSize];
            // A repeated Init unpins the previous buffers before pinning new ones, so no handle is
            // left allocated; the old arrays are then left to the garbage collector.
            if(m_pTxBuffer.IsAllocated)
            { 
            	m_pTxBuffer.Free();
            }
            if(m_pRxBuffer.IsAllocated)
            { 
            	m_pRxBuffer.Free();
            }
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            return (Status_t)phhalHw_RdFpgaV6_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pBal.m_pDataParams, 
                                                                            m_pTxBuffer.AddrOfPinnedObject(), (UInt16)wTxBufferSize,
                                                                            m_pRxBuffer.AddrOfPinnedObject(), (UInt16)wRxBufferSize);
        }

        public RdFpga()
        { 
            m_DataParamsInt = new DataParams_t[1];
        
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~RdFpga()
        {
            // Each handle is freed only if it was allocated, so an object that never ran Init
            // still finalizes without error.
            if (m_pTxBuffer.IsAllocated)
            {
            	m_pTxBuffer.Free();
            }
            if (m_pRxBuffer.IsAllocated)
            {
            	m_pRxBuffer.Free();
            }
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        /// <summary>
        /// The getter returns a copy of the struct, so changing one field takes a get, a change and
        /// a set back into the pinned slot.
        /// </summary>
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }
    }
}
