using System;
using System.Runtime.InteropServices;

/// \cond DEV
namespace BraviNor.CryptoRng
{
    /// \brief Stub implementation of Random Number Generator.
    public class Stub : Generic
    {
        /// \brief Component specific data parameters.
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            /// \brief ID (Reserved for future usage).
            UInt16 wId;
        }

        /// \brief Dynamically Allocated Data Structure (For Internal Class Usage)
        DataParams_t[] m_DataParamsInt = null;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phCryptoRng_Stub_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams);

        /// \brief Initializes a Stub Random Number Generator Component.
        ///
        /// \retval         #PH_ERR_SUCCESS             Operation successful.
        /// \retval         #PH_ERR_INVALID_PARAMETER   Input parameter(s) invalid.
        /// \retval         #PH_ERR_INTERNAL_ERROR      Internal error.
        public Status_t Init()
        {
            // The native init receives the first element of the pinned array together with the
            // marshalled size of DataParams_t, which is 2 bytes because of Pack = 1 and the single
            // UInt16 field.
            return (Status_t)phCryptoRng_Stub_Init(
                /* DataParams_t* pDataParams */ ref m_DataParamsInt[0],
                /* UInt16 wSizeOfDataParams  */
                (UInt16)Marshal.SizeOf(typeof(DataParams_t))
                );
        }

        /// \brief Gets and Sets the Component Data Parameters.
        DataParams_t DataParams
        {
            // Reads and writes go through element zero of the pinned array, so the native code and
            // this property share the same storage.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        /// \brief Constructor - Allocates Dynamic Memory for Data Parameters.
        public Stub()
        {
            // A one-element array is used because GCHandle pinning applies to the array, giving
            // m_pDataParams a fixed address that stays valid until the handle is freed.
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// \brief Destructor - Releases the Dynamic Memory used for Data Parameters.
        ~Stub()
        {
            // The finalizer checks IsAllocated so the pinned handle is freed at most once.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
    }
}
/// \endcond
