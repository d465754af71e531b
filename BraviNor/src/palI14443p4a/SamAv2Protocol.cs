/*
 * The SamAV2_X variant pins a one-element DataParams_t array and initialises it natively against a
 * Hal.SamAV2 parameter block. Its struct and DataParams accessor are private, so outside code can
 * only use the block through the inherited native calls.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4a
{
    public class SamAV2_X : Generic
    {
        /// <summary>
        /// This is the one-element array whose pinned address the base class hands to native code.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_SamAV2_X_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);
        
        /// <summary>
        /// The struct uses a packed sequential layout with private fields. The native side alone
        /// reads and writes them, so their order and types must match its struct exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        private unsafe struct DataParams_t
        {
            private UInt16 wId;
            private IntPtr pHalDataParams;
            private Byte bCidSupported;
            private Byte bNadSupported;
            private Byte bCid;
            private Byte bBitRateCaps;
            private Byte bFwi;
            private Byte bFsci;
            private Byte bDri;
            private Byte bDsi;
        };
        /// <summary>
        /// The property is private, so only code inside this class can copy the block in or out.
        /// </summary>
        private DataParams_t DataParams
        {
            get
            {
                return m_DataParamsInt[0];
            }
            set
            {
                m_DataParamsInt[0] = value;
            }
        }
        public Status_t Init(Hal.SamAV2 pHal)
        {
            // Marshal.SizeOf passes the managed struct size so the native init gets the layout's
            // byte count.
            return (Status_t)phpalI14443p4a_SamAV2_X_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }
        public SamAV2_X()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~SamAV2_X()
        {
            // The pin is freed at finalization only if the handle is still allocated.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
    }
}
