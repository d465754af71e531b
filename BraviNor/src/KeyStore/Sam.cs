/*
 * Allocates a one-element DataParams_t array and pins it through the inherited m_pDataParamsInt
 * handle, so the array cannot move while native code may hold its address; the finalizer frees the
 * handle only if it is still allocated.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.KeyStore
{
    /// <summary>
    /// KeyStore held by a SAM. The program only creates it.
    /// </summary>
    public class Sam : Generic
    {
        /// <summary>
        /// Pack = 1 lays the two fields out with no padding between them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pHalDataParams;
        }

        private DataParams_t[] m_DataParamsInt;

        public Sam() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sam()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
