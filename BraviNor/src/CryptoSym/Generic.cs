using System;
using System.Runtime.InteropServices;

namespace BraviNor.CryptoSym
{
    /// <summary>
    /// Generic Symmetric Crypto Component of Reader Library Framework. Must be inherited by an
    /// implementation specific class.
    /// </summary>
    public abstract class Generic
    {
        /// <summary>
        /// Handle for data parameters (Cannot be moved by the GC).
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phCryptoSym_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        /// <summary>
        /// Sets a configuration value of the crypto component.
        /// </summary>
        public Status_t SetConfig(int wConfig, int wValue)
        {
            return (Status_t)phCryptoSym_SetConfig(m_pDataParams, (UInt16)wConfig, (UInt16)wValue);
        }

        /// <summary>
        /// Component data parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
