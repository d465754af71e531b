/*
 * Wraps a native licensee hardware layer. The constructor pins a one-element parameter struct.
 * Init allocates and pins transmit and receive buffers, then hands their addresses, sizes and a
 * null-terminated library name to the native init call. Term passes the same struct to the native
 * terminate call. The struct and both buffers stay pinned until the finalizer frees them.
 */
using System;
using System.Runtime.InteropServices;
using Word = System.UInt16;

namespace BraviNor.Hal
{
    public class LicenseeWrapper : Generic
    {
        /// <summary>
        /// Sizes are cast to ushort, so values above 65535 wrap; for example, 65536 becomes 0. The
        /// buffers are pinned so the addresses given to native code stay fixed.
        /// </summary>
        public Status_t Init(int wTxBufferSize, int wRxBufferSize, string sLicenseeHalDll)
        {

            char[] cLicenseeHalDll = new char[sLicenseeHalDll.Length + 1];

            m_bTxBuffer = new byte[wTxBufferSize];
            m_bRxBuffer = new byte[wRxBufferSize];
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            // Appending "\0" gives the marshalled character array a terminating null.
            sLicenseeHalDll += "\0"; cLicenseeHalDll = sLicenseeHalDll.ToCharArray();
            // The struct goes by reference as element 0 of the pinned array, together with its
            // marshalled size.
            return (Status_t)phhalHw_LicenseeWrapper_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)),
                m_pTxBuffer.AddrOfPinnedObject(),
                (ushort)wTxBufferSize,
                m_pRxBuffer.AddrOfPinnedObject(),
                (ushort)wRxBufferSize,
                cLicenseeHalDll);
        }

        public Status_t Term()
        {
            return (Status_t)phhalHw_LicenseeWrapper_Term(ref m_DataParamsInt[0]);
        }

        /// <summary>
        /// Sequential layout with Pack = 1 fixes the field order and removes padding, so this must
        /// match the native structure field for field. Any change here also changes the size passed
        /// to Init.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DataParams_t
    { 
        private ushort  wId;                /**< \internal Layer ID */
        public IntPtr pTxBuffer;
        public ushort wTxBufSize;
        public ushort wTxBufLen;
        public IntPtr pRxBuffer;
        public ushort wRxBufSize;
        public ushort wRxBufLen;
        private IntPtr pCbInit;
        private IntPtr pCbTerm;
        private IntPtr pCbSetConfig;
        private IntPtr pCbGetConfig;
        private IntPtr pCbFieldReset;
        private IntPtr pCbWait;
        private IntPtr pCbExchange;
        private IntPtr pCbApplyProtocolSettings;
        private UInt32 LicenseeHalDll;
        private IntPtr pCbContext;
    };

    private DataParams_t[] m_DataParamsInt;
    private byte[] m_bTxBuffer;
    private GCHandle m_pTxBuffer;
    private byte[] m_bRxBuffer;
    private GCHandle m_pRxBuffer;

        [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern ushort phhalHw_LicenseeWrapper_Init(ref DataParams_t pDataParams, ushort wSizeOfDataParams, IntPtr pTxBuffer, Word wTxBufSize, IntPtr pRxBuffer, Word wRxBufSize, char[] cLicenseeHalDll);


    [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    static extern ushort phhalHw_LicenseeWrapper_Term(ref DataParams_t pDataParams);
    

    public LicenseeWrapper()
    { 
        // A one-element array lets GCHandle pin the struct, which gives it a fixed address across
        // native calls.
        m_DataParamsInt = new DataParams_t[1];
        m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
    }

    ~LicenseeWrapper()
    {
        // Each handle is checked because Init may never have run, and freeing an unallocated
        // GCHandle throws.
        if (m_pDataParamsInt.IsAllocated)
        {
            m_pDataParamsInt.Free();
        }

        if (m_pRxBuffer.IsAllocated)
        {
            m_pRxBuffer.Free();
        }

        if (m_pTxBuffer.IsAllocated)
        {
            m_pTxBuffer.Free();
        }
    }
  }
}
