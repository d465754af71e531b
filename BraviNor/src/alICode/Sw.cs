/*
 * Binds the ICODE software component to its native counterpart. The constructor pins a one-element
 * DataParams_t array, Init passes that element plus the other components' parameter pointers to
 * native initialisation, and the finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alICode
{
    /// <summary>
    /// Software implementation of the ICODE Application Component.
    /// </summary>
    public class Sw : Generic
    {
        /// <summary>
        /// Sequential layout with Pack 1 places the fields in declared order with no padding, so
        /// the managed size passed to Init counts no padding bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalSli15693DataParams;
            public IntPtr pCryptoDataParams;
            public IntPtr pCryptoRngDataParams;
            public IntPtr pKeyStoreDataParams;
        }

        /// <summary>
        /// A one-element array, so the whole struct can be pinned through a single GCHandle and
        /// keep a fixed address.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalICode_Sw_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, IntPtr pPalSli15693DataParams,
            IntPtr pCryptoDataParams, IntPtr pCryptoRngDataParams, IntPtr pKeyStoreDataParams);

        /// <summary>
        /// Each component argument that is null is sent as IntPtr.Zero; otherwise its pinned
        /// m_pDataParams address is sent. The struct's managed size goes along with the reference.
        /// </summary>
        public Status_t Init(BraviNor.palSli15693.Generic pPalSli15693, BraviNor.CryptoSym.Generic pCrypto, BraviNor.CryptoRng.Generic pCryptoRng, BraviNor.KeyStore.Generic pKeyStore)
        {
            return (Status_t)phalICode_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)),
                (pPalSli15693 == null) ? IntPtr.Zero : pPalSli15693.m_pDataParams,
                (pCrypto == null) ? IntPtr.Zero : pCrypto.m_pDataParams,
                (pCryptoRng == null) ? IntPtr.Zero : pCryptoRng.m_pDataParams,
                (pKeyStore == null) ? IntPtr.Zero : pKeyStore.m_pDataParams);
        }

        public Sw() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning happens in the constructor, so the struct's address is fixed before Init or
            // any other native call.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            // The handle is freed only if it is still allocated, so the finalizer does not free it
            // twice.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
