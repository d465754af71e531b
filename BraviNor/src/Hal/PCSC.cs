/*
 * Wraps a native PC/SC hardware layer for a contactless reader. The constructor pins a one-element
 * DataParams_t array so native code has a fixed address for its state. Init then allocates pinned
 * transmit and receive buffers and passes their addresses, the bus handle and an optional key
 * store handle to phhalHw_Pcsc_Init. Init may be called more than once; each call releases the
 * previous buffers before pinning new ones. The finalizer frees all three pins.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
    /// <summary>
    /// <para>
    /// The Hal Layer enables you to run commands to the CL reader/card/etc.  It also allows you to get/set the params of the CL reader/card/etc.  The difference here is that the PCSC will call the PCSC's API instead of calling lower lever commands.  If you are trying to interface with the PCSC then this is the way to go.  Additionally, a logging interface is available to enable logging when/where needed.
    /// </para>
    /// </summary>
    public class PCSC : BraviNor.Hal.Generic
    {
        /// <summary>
        /// Sequential with Pack = 1 so the managed layout has no padding. Init passes
        /// Marshal.SizeOf of this type to native code, so adding, removing or reordering fields
        /// changes what the native side sees.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pBalDataParams;
            public IntPtr pKeyStoreDataParams;
            public byte bTxLastBits;
            public IntPtr pTxBuffer;
            public ushort wTxBufSize;
            public ushort wTxBufLen;
            public IntPtr pRxBuffer;
            public ushort wRxBufSize;
            public ushort wRxBufLen;
            public ushort wRxBufStartPos;
            public ushort wTxBufStartPos;
            public ushort dwFdtPc;
            public byte bCardType;
            public ushort wErrorCode;
            public byte bRxLastBits;
            public byte bCollPos;
            public byte bTransparentSession;
            public int dwTimeoutUs;
            public byte bSak;
            public ushort wFieldOffTime;
            public ushort wFieldRecoveryTime;
            public ushort wTxRxFlag;
            public byte bExchangeType;
            public ushort wAdditionalInfo;
            public byte bKeyLocation;
            public byte bTxDataRate;
            public byte bRxDataRate;
        }

        /// <summary>
        /// The buffers are held in fields as well as pinned, so the addresses given to native code
        /// in Init stay valid after Init returns.
        /// </summary>
        private byte[] m_bTxBuffer;
        private GCHandle m_pTxBuffer;
        private byte[] m_bRxBuffer;
        private GCHandle m_pRxBuffer;
        /// <summary>
        /// A one-element array is used because a GCHandle can pin an array. The native side then
        /// works on element 0 in place.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        /// <summary>
        /// Structs are copied by value, so changing a field of the value read here does nothing
        /// until the whole struct is assigned back through the setter.
        /// </summary>
        public PCSC.DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        /// <summary>
        /// Eight bytes are added on top of each buffer size the caller asks for.
        /// </summary>
        private const int RESERVED_BUFFER_LEN = 8 + 0;

        public enum PcscConfig
        {
            CUSTOM_BEGIN = 0xE000,
            FSDI = 0xE001,
            FSCI = 0xE002,
            FWTI = 0xE003,

            MAX_SPEED = 0xE004,
            CURRENT_SPEED = 0xE005,
            MOD_INDEX = 0xE006,
            PCB = 0xE007,
            CID = 0xE008,
            NAD = 0xE009,

            DATA_CODING = 0xE00B,
            EXCHANGE = 0xE00C,
            STATUS_BYTES = 0xE00D,
            KEY_LOCATION = 0xE00E,
        }

        public enum PcscMode
        {
            DEFAULT = 0x0000,
            DIRECT = 0x0001,
        }

        public enum PcscKeyLocation
        {
            VOLATILE = 0,
            NONVOLATILE = 1,
        }

        public enum PcscExchangeMode
        {
            TRANSPARENT = 0,
            NORMAL = 1,
            UNKNOWN = 255,
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phhalHw_Pcsc_Init(IntPtr pDataParams, ushort wSizeOfDataParams, IntPtr pBalDataParams, IntPtr pKeyStoreDataParams,
                                                       IntPtr pTxBuffer, ushort wTxBufSize,
                                                       IntPtr pRxBuffer, ushort wRxBufSize);

        /// <summary>
        /// pKeyStore may be null and is then passed as IntPtr.Zero. pBal is dereferenced without a
        /// check, so it must not be null.
        /// </summary>
        public Status_t Init(BraviNor.Bal.Generic pBal, BraviNor.KeyStore.Generic pKeyStore, int wTxBufferSize, int wRxBufferSize)
        {
            IntPtr pKeyStoreDataParams;
            if (pKeyStore != null)
                pKeyStoreDataParams = pKeyStore.m_pDataParams;
            else
                pKeyStoreDataParams = IntPtr.Zero;

            // Native sizes are ushort, so the padded size is capped at 65535. For example, 100
            // becomes 108, but 65530 becomes 65535, which leaves only 5 of the 8 reserved bytes.
            if (wTxBufferSize + RESERVED_BUFFER_LEN > 65535)
                wTxBufferSize = 65535;
            else
                wTxBufferSize += RESERVED_BUFFER_LEN;

            if (wRxBufferSize + RESERVED_BUFFER_LEN > 65535)
                wRxBufferSize = 65535;
            else
                wRxBufferSize += RESERVED_BUFFER_LEN;

            // Repeated Init calls would otherwise leave the old arrays pinned for the life of the
            // object.
            if (m_pTxBuffer.IsAllocated)
                m_pTxBuffer.Free();
            if (m_pRxBuffer.IsAllocated)
                m_pRxBuffer.Free();
            m_bTxBuffer = new byte[wTxBufferSize];
            m_bRxBuffer = new byte[wRxBufferSize];
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            // The final sizes include the reserved bytes, and the buffers passed here are the
            // newly pinned ones.
            return (Status_t)phhalHw_Pcsc_Init(m_pDataParams, (ushort)Marshal.SizeOf(typeof(PCSC.DataParams_t)),
                                               pBal.m_pDataParams, pKeyStoreDataParams,
                                               m_pTxBuffer.AddrOfPinnedObject(), (ushort)wTxBufferSize,
                                               m_pRxBuffer.AddrOfPinnedObject(), (ushort)wRxBufferSize);
        }

        /// <summary>
        /// The parameters must be pinned here, before any call reads m_pDataParams.
        /// </summary>
        public PCSC()
            : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// The finalizer runs only once the object is unreachable, so the pinned buffers stay fixed
        /// for as long as this instance exists.
        /// </summary>
        ~PCSC()
        {
            if (m_pTxBuffer.IsAllocated)
                m_pTxBuffer.Free();
            if (m_pRxBuffer.IsAllocated)
                m_pRxBuffer.Free();
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
