/*
 * Wraps a PC/SC bus for the native reader library: the constructor pins a one-element parameter
 * array, Init pins a fresh ATR buffer and registers it with that block, and SetConfig passes this
 * class's Config values through the base method as plain integers.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{
    /// <summary>
    /// BAL of a PC/SC reader.
    /// </summary>
    public class PcscWin : Generic
    {
        /// <summary>
        /// PcscWin specific configuration.
        /// </summary>
        public enum Config
        {
            DEBUG_LEVEL = 0xE000,
            FSM_STATE_RESET = 0xE001,
            EMVCoSupport = 0xE002,
            EMVCoStartField = 0xE003
        }

        private const int ATR_BUFFER_SIZE = 0xFE;

        private byte[] m_bAtrBuffer;
        private GCHandle m_pAtrBuffer;
        private DataParams_t[] m_DataParamsInt;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pAtrBuffer;
            public ushort wMaxAtrBufSize;
            public ushort wAtrBufSize;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_PcscWin_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pAtrBuffer, UInt16 wAtrBufSize);

        /// <summary>
        /// The ATR buffer handed back stays pinned until the next Init or finalization; the
        /// library writes the card's ATR into it.
        /// </summary>
        public Status_t Init(out byte[] AtrBuffer)
        {
            // Freeing the old pin first keeps repeated Init calls from piling up pinned arrays; an
            // array returned by an earlier Init is then no longer written by the library.
            if (m_pAtrBuffer.IsAllocated) m_pAtrBuffer.Free();

            m_bAtrBuffer = new byte[ATR_BUFFER_SIZE];
            m_pAtrBuffer = GCHandle.Alloc(m_bAtrBuffer, GCHandleType.Pinned);
            // The caller receives the same array the library writes into, not a copy.
            AtrBuffer = m_bAtrBuffer;

            return (Status_t)phbalReg_PcscWin_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)),
                m_pAtrBuffer.AddrOfPinnedObject(), (ushort)m_bAtrBuffer.Length);
        }

        public Status_t SetConfig(Config wConfig, int wValue)
        {
            return base.SetConfig((int)wConfig, wValue);
        }

        public PcscWin() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning keeps element 0 at a fixed address, so the pointer Generic passes to every
            // bus call and the ref given to Init name the same block.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~PcscWin()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
            if (m_pAtrBuffer.IsAllocated) m_pAtrBuffer.Free();
        }
    }
}
