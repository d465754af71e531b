/*
 * The PCSC variant keeps its native parameter block in a one-element DataParams_t array, which it
 * pins at construction. Init lets the native side fill that block and link it to a HAL parameter
 * block. The finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4a
{
    public class PCSC : Generic
    {
        /// <summary>
        /// The struct is held in an array so it can be pinned and passed by ref to Init.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_Pcsc_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);
        
        /// <summary>
        /// Pack=1 sequential layout with this exact field order and type must match the native
        /// struct byte for byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public unsafe struct DataParams_t
        {
            public UInt16 Id;
            public IntPtr pHalDataParams;
            public Byte bCidSupported;
            public Byte bNadSupported;
            public Byte Cid;
            public Byte bBitRateCaps;
            public Byte Fwi;
            public Byte Fsci;
            public Byte Fsdi;
            public Byte Dri;
            public Byte Dsi;
            public Byte bActStatus;
        };
        public Status_t Init(Hal.Generic pHal)
        {
            // Marshal.SizeOf supplies the byte size of the managed layout to the native init.
            return (Status_t)phpalI14443p4a_Pcsc_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }
        public PCSC()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~PCSC()
        {
            // The IsAllocated check avoids freeing a handle that was never allocated or was
            // already freed.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
        public DataParams_t DataParams
        {
            get
            {
                // Because DataParams_t is a struct, this returns a copy. Edits take effect only
                // through the setter, which overwrites the pinned element.
                return m_DataParamsInt[0];
            }
            set
            {
                m_DataParamsInt[0] = value;
            }
        }
    }
}
