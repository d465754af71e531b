/*
 * Wraps a serial-port bus: the constructor pins a one-element parameter array, Init allocates and
 * pins a buffer of the requested size for the native side's port enumeration, and SetConfig
 * forwards this class's Config values to the base method as integers.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{
    /// <summary>
    /// BAL of a reader on a serial (COM) port.
    /// </summary>
    public class SerialWin : Generic
    {
        /// <summary>
        /// SerialWin specific configuration.
        /// </summary>
        public enum Config
        {
            RcVersionHW = 0xE000
        }

        private byte[] m_bEnumBuffer;
        private GCHandle m_pEnumBuffer;
        private DataParams_t[] m_DataParamsInt;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pEnumBuffer;
            public ushort wEnumBufSize;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_SerialWin_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, UInt16 wEnumBufSize, IntPtr pEnumBuffer);

        /// <summary>
        /// wEnumBufSize bytes are pinned for the port enumeration until the next Init or
        /// finalization.
        /// </summary>
        public Status_t Init(int wEnumBufSize)
        {
            // Dropping the earlier pin before allocating keeps repeated Init calls from leaving
            // pinned buffers behind; the old buffer becomes ordinary garbage.
            if (m_pEnumBuffer.IsAllocated) m_pEnumBuffer.Free();

            // A negative wEnumBufSize makes this allocation throw OverflowException before
            // anything new is pinned; a size above 65535 is cut by the ushort cast below, e.g.
            // 70000 is reported as 4464.
            m_bEnumBuffer = new byte[wEnumBufSize];
            m_pEnumBuffer = GCHandle.Alloc(m_bEnumBuffer, GCHandleType.Pinned);

            return (Status_t)phbalReg_SerialWin_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)),
                (ushort)wEnumBufSize, m_pEnumBuffer.AddrOfPinnedObject());
        }

        public Status_t SetConfig(Config wConfig, int wValue)
        {
            return base.SetConfig((int)wConfig, wValue);
        }

        public SerialWin() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SerialWin()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
            // Frees the enumeration buffer pin left by the last Init, if any.
            if (m_pEnumBuffer.IsAllocated) m_pEnumBuffer.Free();
        }
    }
}
