/*
 * Wraps the RD70x hardware layer: Init connects it to a bus layer and pins transmit and receive
 * buffers, and the Cmd methods run reader commands against the pinned parameter block, reading the
 * firmware version or reading and writing the reader's EEPROM. The Cmd methods use Generic's
 * pointer, so they depend on the constructor having pinned the parameter array.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
    /// <summary>
    /// HAL of the RD70x reader.
    /// </summary>
    public class Rd70x : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pBalDataParams;
            public IntPtr pTxBuffer;
            public ushort wTxBufSize;
            public IntPtr pRxBuffer;
            public ushort wRxBufSize;
        }

        /// <summary>
        /// Bytes of the firmware version reply.
        /// </summary>
        private const int FW_VERSION_LENGTH = 16;

        private byte[] m_bTxBuffer;
        private GCHandle m_pTxBuffer;
        private byte[] m_bRxBuffer;
        private GCHandle m_pRxBuffer;
        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phhalHw_Rd70x_Init(ref DataParams_t pDataParams, ushort wSizeOfDataParams, IntPtr pBalDataParams,
                                                        IntPtr pTxBuffer, ushort wTxBufSize, IntPtr pRxBuffer, ushort wRxBufSize);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phhalHw_Rd70x_Cmd_PcdGetFwVersion(IntPtr pDataParams, byte[] pFwVersion, ref byte pFwVersionLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phhalHw_Rd70x_Cmd_PcdReadE2(IntPtr pDataParams, ushort wStartAddress, byte bLength, byte[] pData);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phhalHw_Rd70x_Cmd_PcdWriteE2(IntPtr pDataParams, ushort wStartAddress, byte bLength, byte[] pData);

        /// <summary>
        /// Both buffers stay pinned until the next Init or finalization.
        /// </summary>
        public Status_t Init(BraviNor.Bal.Generic pBal, int wTxBufferSize, int wRxBufferSize)
        {
            // Freeing the old pins first lets Init be called again without leaving the earlier
            // buffers pinned.
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
            if (m_pRxBuffer.IsAllocated) m_pRxBuffer.Free();

            m_bTxBuffer = new byte[wTxBufferSize];
            m_bRxBuffer = new byte[wRxBufferSize];
            m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
            m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

            // A null pBal reaches the native side as IntPtr.Zero; unlike the RC523 layer, no key
            // store is passed.
            return (Status_t)phhalHw_Rd70x_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)),
                (pBal == null) ? IntPtr.Zero : pBal.m_pDataParams,
                m_pTxBuffer.AddrOfPinnedObject(), (ushort)wTxBufferSize, m_pRxBuffer.AddrOfPinnedObject(), (ushort)wRxBufferSize);
        }

        /// <summary>
        /// The reply is trimmed to the length the reader reports.
        /// </summary>
        public Status_t Cmd_PcdGetFwVersion(out byte[] pFwVersion)
        {
            // bLength starts at 0 and is set by the native call; the array is then cut to the
            // smaller of that and 16, e.g. a reported 7 leaves 7 bytes, a reported 20 leaves 16,
            // and a call that sets nothing returns an empty array. The status is returned
            // unchanged, so the caller has to check it.
            byte bLength = 0;
            pFwVersion = new byte[FW_VERSION_LENGTH];
            Status_t status = (Status_t)phhalHw_Rd70x_Cmd_PcdGetFwVersion(m_pDataParams, pFwVersion, ref bLength);
            Array.Resize(ref pFwVersion, Math.Min((int)bLength, FW_VERSION_LENGTH));
            return status;
        }

        /// <summary>
        /// Reads bLength bytes of the reader EEPROM from wStartAddress.
        /// </summary>
        public Status_t Cmd_PcdReadE2(ushort wStartAddress, byte bLength, out byte[] pData)
        {
            // The array is sized from bLength, so at most 255 bytes can be read per call and a
            // bLength of 0 yields an empty array; the caller should check the status before using
            // the bytes.
            pData = new byte[bLength];
            return (Status_t)phhalHw_Rd70x_Cmd_PcdReadE2(m_pDataParams, wStartAddress, bLength, pData);
        }

        /// <summary>
        /// Writes the first bLength bytes of pData to the reader EEPROM at wStartAddress.
        /// </summary>
        public Status_t Cmd_PcdWriteE2(ushort wStartAddress, byte bLength, byte[] pData)
        {
            return (Status_t)phhalHw_Rd70x_Cmd_PcdWriteE2(m_pDataParams, wStartAddress, bLength, pData);
        }

        public Rd70x() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// Each handle is checked, so an instance never initialized frees only its parameter
        /// handle.
        /// </summary>
        ~Rd70x()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
            if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
            if (m_pRxBuffer.IsAllocated) m_pRxBuffer.Free();
        }
    }
}
