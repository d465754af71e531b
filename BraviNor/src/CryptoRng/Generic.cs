using System;
using System.Runtime.InteropServices;

/// \cond DEV
namespace BraviNor.CryptoRng
{
    /// \brief Generic Random Number Generator Component of Reader Library Framework.
    public abstract class Generic
    {
        /// \brief Dynamically Allocated Data Structure (Cannot be moved by the GC)
        protected GCHandle m_pDataParamsInt;

        /// \brief Feeds the specified seed value to the random number generator.
        ///
        /// \param       bSeed               : Seed Buffer
        /// \param       bSeedLength         : Seed Buffer Length
        ///
        /// \retval         #PH_ERR_SUCCESS             Operation successful.
        /// \retval         Other                       Depending on implementation and underlying component.
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phCryptoRng_Seed(IntPtr pDataParams, Byte[] bSeed, Byte bSeedLength);

        /// \brief Generates (Pseudo) Random Numbers.
        ///
        /// \param       wNoOfRndBytes       : Total Bytes of Random Numbers to be Generated.
        ///
        /// \param       pRnd                : Buffer where the Generated Random Numbers are stored.
        ///
        /// \retval         #PH_ERR_SUCCESS             Operation successful.
        /// \retval         Other                       Depending on implementation and underlying component.
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phCryptoRng_Rnd(IntPtr pDataParams, UInt16 wNoOfRndBytes, Byte[] pRnd);

        /// \brief Feeds the specified seed value to the random number generator.
        ///
        /// \param       bSeed               : Seed Buffer
        /// \param       bSeedLength         : Seed Buffer Length
        ///
        /// \retval         #PH_ERR_SUCCESS             Operation successful.
        /// \retval         Other                       Depending on implementation and underlying component.
        public Status_t Seed(Byte[] bSeed)
        {
            // The length is cast to Byte, so a seed longer than 255 bytes passes only the low
            // eight bits of its length to the native call; a 300-byte seed is reported as 44
            // bytes. A null seed throws before the native call is reached.
            return (Status_t)phCryptoRng_Seed(
                /* IntPtr pDataParams    */ m_pDataParams,
                /* Byte[] bSeed          */ bSeed,
                /* Byte bSeedLength      */ (Byte) bSeed.Length
                );
        }

        /// \brief Generates (Pseudo) Random Numbers.
        ///
        /// \param       wNoOfRndBytes       : Total Bytes of Random Numbers to be Generated.
        ///
        /// \param       pRnd                : Buffer where the Generated Random Numbers are stored.
        ///
        /// \retval         #PH_ERR_SUCCESS             Operation successful.
        /// \retval         Other                       Depending on implementation and underlying component.
        public Status_t Rnd(UInt16 wNoOfRndBytes, out Byte[] pRnd)
        {
            // The managed buffer is sized to exactly wNoOfRndBytes so the native side can fill it
            // in place; a count of zero yields an empty array.
            pRnd = new Byte[wNoOfRndBytes];

            // pRnd is always assigned before this call, so callers get an array even when the
            // returned status is not success and its contents are left as allocated.
            return (Status_t)phCryptoRng_Rnd(
                /* IntPtr pDataParams    */ m_pDataParams,
                /* UInt16 wNoOfRndBytes  */ wNoOfRndBytes,
                /* Byte[] pRnd           */ pRnd
                );
        }

        /// \brief Component data parameters.
        public IntPtr m_pDataParams { get { return m_pDataParamsInt.AddrOfPinnedObject(); } }
    }
}
/// \endcond
