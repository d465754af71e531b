using System;
using System.Runtime.InteropServices;

/// \cond DEV
namespace BraviNor.CryptoRng
{
    /// \brief Software implementation of Random Number Generator, built on a symmetric crypto component.
    public class Sw : Generic
    {
        /// \brief Component specific data parameters.
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            /// \brief ID (Reserved for future usage).
            public UInt16 wId;
            /// \brief Data parameters of the symmetric crypto component.
            public IntPtr pCryptoDataParams;
        }

        /// \brief Dynamically Allocated Data Structure (For Internal Class Usage)
        DataParams_t[] m_DataParamsInt = null;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phCryptoRng_Sw_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, IntPtr pCryptoDataParams);

        /// \brief Initializes a Software Random Number Generator Component.
        ///
        /// \param       pCrypto             : Symmetric crypto component the generator uses.
        ///
        /// \retval         #PH_ERR_SUCCESS             Operation successful.
        public Status_t Init(BraviNor.CryptoSym.Generic pCrypto)
        {
            return (Status_t)phCryptoRng_Sw_Init(
                /* DataParams_t* pDataParams */ ref m_DataParamsInt[0],
                /* UInt16 wSizeOfDataParams  */ (UInt16)Marshal.SizeOf(typeof(DataParams_t)),
                /* void* pCryptoDataParams   */ (pCrypto == null) ? IntPtr.Zero : pCrypto.m_pDataParams
                );
        }

        /// \brief Constructor - Allocates Dynamic Memory for Data Parameters.
        public Sw()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// \brief Destructor - Releases the Dynamic Memory used for Data Parameters.
        ~Sw()
        {
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
    }
}
/// \endcond
