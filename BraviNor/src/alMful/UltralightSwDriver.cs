/*
 * Runs the Ultralight application-layer commands through a software driver whose native data block
 * holds a PAL MIFARE pointer plus key store, symmetric crypto and random-number pointers. The
 * block lives in a pinned one-element array created by the constructor. One of two Init overloads
 * hands its first element to the native initializer, and the inherited Generic commands reuse the
 * same address. The finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMful
{
    public class Sw : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16   wId;                          /**< ID for validation purposes. */
            public IntPtr   pPalMifareDataParams;         /**< Pointer to PAL MIFARE data parameters. */
            public IntPtr   pKeyStoreDataParams;          /**< Pointer to KEYSTORE data parameters. */
            public IntPtr   pCryptoDataParams;            /**< Pointer to CRYPTO data parameters. */
            public IntPtr   pCryptoRngDataParams;         /**< Pointer to CRYPTO_RNG data parameters. */
        }


        // Globals
        #region Globals
        
        private DataParams_t[] m_DataParamsInt;

        #endregion
        // Native Functions
        #region Native

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, 
                                              IntPtr pPalMifareDataParams, IntPtr pKeyStoreDataParams, IntPtr pCryptoDataParams,
                                              IntPtr pCryptoRngDataParams);

        #endregion
        #region Methods 

        /// <summary>
        /// Short form for when only the PAL layer is supplied: oPalMifare is dereferenced without a
        /// null check, so it must be non-null, and the key store, crypto and random-number pointers
        /// are all passed as zero.
        /// </summary>
        public Status_t Init(palMifare.Generic oPalMifare)
        {
            return (Status_t)phalMful_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), 
                                              oPalMifare.m_pDataParams, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }
        public Status_t Init(palMifare.Generic oPalMifare, KeyStore.Generic oKeyStore, 
                                            CryptoSym.Generic oCrypto, CryptoRng.Generic oCryptoRng)
        {
            // Any null argument becomes a zero pointer here. With Pack = 1 the size passed is 2 +
            // 4 × 8 = 34 bytes on 64-bit and 2 + 4 × 4 = 18 on 32-bit.
            return (Status_t)phalMful_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), 
                                              oPalMifare == null ? IntPtr.Zero : oPalMifare.m_pDataParams, 
                                              oKeyStore == null ? IntPtr.Zero : oKeyStore.m_pDataParams, 
                                              oCrypto == null ? IntPtr.Zero : oCrypto.m_pDataParams, 
                                              oCryptoRng == null ? IntPtr.Zero : oCryptoRng.m_pDataParams);
        }

        #endregion
        #region Constructor + Destructor

        public Sw() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            // The handle goes into the base field because Generic's m_pDataParams reads its
            // address from there.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            // Freeing an unallocated GCHandle throws, so the guard keeps the finalizer from
            // failing.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        #endregion

        #region Properties

        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            // The getter yields a copy; change fields by assigning a whole struct back through the
            // setter.
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
