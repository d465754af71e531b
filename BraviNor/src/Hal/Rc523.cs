/*
 * Wraps the RC523 hardware layer: Init ties it to a bus layer and a key store by passing their
 * pinned parameter blocks, and allocates and pins transmit and receive buffers of the given sizes
 * for the native side to use. The constructor pins the one-element parameter array that Generic's
 * pointer refers to.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
    /// <summary>
    /// HAL of the RC523 reader IC.
    /// </summary>
    public class Rc523 : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pBalDataParams;
            public IntPtr pKeyStoreDataParams;
            public IntPtr pTxBuffer;
            public ushort wTxBufSize;
            public IntPtr pRxBuffer;
            public ushort wRxBufSize;
        }

        private byte[] m_bTxBuffer;
        private GCHandle m_pTxBuffer;
        private byte[] m_bRxBuffer;
        private GCHandle m_pRxBuffer;
        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phhalHw_Rc523_Init(ref DataParams_t pDataParams, ushort wSizeOfDataParams, IntPtr pBalDataParams, IntPtr pKeyStoreDataParams,
                                                        IntPtr pTxBuffer, ushort wTxBufSize, IntPtr pRxBuffer, ushort wRxBufSize);

        /// <summary>
        /// Both buffers stay pinned until the next Init or finalization.
        /// </summary>
        public Status_t Init(BraviNor.Bal.Generic pBal, BraviNor.KeyStore.Generic pKeyStore, int wTxBufferSize, int wRxBufferSize)
        {
            // Old pins are freed before new ones are made, so calling Init again replaces both
            // buffers instead of leaving the earlier ones pinned.
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
            if (m_pRxBuffer.IsAllocated) m_pRxBuffer.Free();

            m_bTxBuffer = new byte[wTxBufferSize];
            m_bRxBuffer = new byte[wRxBufferSize];
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            // A null pBal or pKeyStore is sent as IntPtr.Zero rather than dereferenced; the sizes
            // go as ushort, so each has to stay within 0 to 65535 for the native side to see the
            // allocated length.
            return (Status_t)phhalHw_Rc523_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)),
                (pBal == null) ? IntPtr.Zero : pBal.m_pDataParams, (pKeyStore == null) ? IntPtr.Zero : pKeyStore.m_pDataParams,
                m_pTxBuffer.AddrOfPinnedObject(), (ushort)wTxBufferSize, m_pRxBuffer.AddrOfPinnedObject(), (ushort)wRxBufferSize);
        }

        public Rc523() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// The three handles are independent, so each is checked before freeing; an instance never
        /// initialized frees only its parameter handle.
        /// </summary>
        ~Rc523()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
            if (m_pRxBuffer.IsAllocated) m_pRxBuffer.Free();
        }
    }
}
