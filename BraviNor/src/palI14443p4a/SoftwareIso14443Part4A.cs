/*
 * The Sw variant pins a one-element DataParams_t array at construction. Init hands it to native
 * initialisation together with a generic HAL parameter pointer. The public DataParams accessor
 * copies the block in and out. The finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4a
{
    public class Sw : Generic
    {
        private DataParams_t[] m_DataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);
        
        /// <summary>
        /// Pack=1 with this field order must mirror the native struct, because the native code
        /// writes these fields directly.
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
        };
        public Status_t Init(Hal.Generic pHal)
        {
            // The native init receives the managed struct's byte size and the HAL block address.
            return (Status_t)phpalI14443p4a_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }
        public Sw()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning the array lets the base class pass a stable pointer on every call.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~Sw()
        {
            // Freeing only when IsAllocated avoids releasing an unallocated handle.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
        public DataParams_t DataParams
        {
            get
            {
                // This returns a struct copy. Writes reach native code only through the setter.
                return m_DataParamsInt[0];
            }
            set
            {
                m_DataParamsInt[0] = value;
            }
        }
    }
}
