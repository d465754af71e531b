/*
 * The Rd710 variant pins a one-element DataParams_t array. Its Init passes that array and a
 * Hal.Rd710 parameter pointer to native initialisation. The finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4a
{
    public class Rd710 : Generic
    {
        private DataParams_t[] m_DataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_Rd710_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);
        
        /// <summary>
        /// This block holds only an Id and the HAL pointer. Its packed layout must still match the
        /// native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public unsafe struct DataParams_t
        {
            public UInt16 Id;
            public IntPtr pHalDataParams;
        };
        public Status_t Init(Hal.Rd710 pHal)
        {
            // The native side receives the managed struct's byte size along with the Hal.Rd710
            // block address.
            return (Status_t)phpalI14443p4a_Rd710_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }
        public Rd710()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning here gives the base class a fixed address for every later native call.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~Rd710()
        {
            // The handle is freed only if it is still allocated.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
        public DataParams_t DataParams
        {
            get
            {
                // This returns a copy of the struct. Assign through the setter to change the
                // pinned block.
                return m_DataParamsInt[0];
            }
            set
            {
                m_DataParamsInt[0] = value;
            }
        }
    }
}
