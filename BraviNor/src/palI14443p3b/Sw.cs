/*
 * A software variant of the Type B protocol layer. Its constructor pins a one-element DataParams_t
 * array, so the base class can report its address. Init hands the native init that element, the
 * struct size and the hardware layer's parameter address, and the finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p3b
{
    public class Sw : Generic
    {
        /// <summary>
        /// Sequential with Pack = 1 so the layout has no padding, and its size is passed to the
        /// native init. bPupi holds 4 bytes, the same size GetSerialNumber allocates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pHalDataParams;
            public byte bExtAtqb;
            public unsafe fixed byte bPupi[4];
            public byte bPupiValid;
            public byte bCidSupported;
            public byte bNadSupported;
            public byte bCid;
            public byte bFwi;
            public byte bFsci;
            public byte bFsdi;
            public byte bDri;
            public byte bDsi;
            public byte bAttribParam1;
            public IntPtr pHigherLayerInf;
            public ushort wHigherLayerInfLen;
            public IntPtr pHigherLayerResp;
            public ushort wHigherLayerRespSize;
            public ushort wHigherLayerRespLen;
        }

        private DataParams_t[] m_DataParamsInt;

        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_Sw_Init(ref DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pHalDataParams);

        public Status_t Init(BraviNor.Hal.Generic pHal)
        {
            // The array is already pinned, so this reference points at the same memory that
            // m_pDataParams reports to the base-class calls.
            return (Status_t)phpalI14443p3b_Sw_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }

        public Sw()
        {
            // Pinning here is what makes every base-class call valid, so it must happen before
            // anything reads m_pDataParams.
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
