using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
    /// <summary>
    /// HAL of the SAM AV3. The wrappers here only hand its data parameters to the components
    /// built on it.
    /// </summary>
    public class SamAV3 : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
        }

        private DataParams_t[] m_DataParamsInt;

        public SamAV3() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV3()
        {
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
        }
    }
}
