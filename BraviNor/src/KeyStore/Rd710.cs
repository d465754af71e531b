/*
 * Binds a native key store to an RD710 HAL. Construction pins a one-element parameter block, and
 * Init must run before the inherited Generic key calls, which pass the block's pinned address.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.KeyStore
{
    /// <summary>
    /// KeyStore held by the RD710 reader, reached through its HAL.
    /// </summary>
    public class Rd710 : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pHalDataParams;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phKeyStore_Rd710_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);

        public Status_t Init(BraviNor.Hal.Rd710 pHal)
        {
            // With Pack = 1, Marshal.SizeOf gives 2 bytes for wId plus the pointer size, e.g. 10
            // on 64-bit. A null HAL becomes IntPtr.Zero.
            return (Status_t)phKeyStore_Rd710_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pHal == null) ? IntPtr.Zero : pHal.m_pDataParams);
        }

        public Rd710() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Rd710()
        {
            // Frees the pin only while the handle is still allocated.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
