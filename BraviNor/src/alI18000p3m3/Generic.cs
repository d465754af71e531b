using System;
using System.Runtime.InteropServices;

namespace BraviNor.alI18000p3m3
{
    /// <summary>
    /// Generic ISO18000-3 Mode 3 Application Component of Reader Library Framework. Must be
    /// inherited by an implementation specific class.
    /// </summary>
    public abstract class Generic
    {
        /// <summary>
        /// Handle for data parameters (Cannot be moved by the GC).
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        /// <summary>
        /// Component data parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
