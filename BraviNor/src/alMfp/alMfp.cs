/*
 * Wraps three native phalMfp implementations (Sw, SamAV2 and SamAV2_X) so managed callers can use
 * them. Each class owns a one-element array of its own DataParams_t and pins it in its constructor
 * through the handle it inherits from Generic, so the struct keeps a fixed address that native
 * code can be given on every call. Init passes the native init function that struct by reference,
 * together with its marshalled size and the data-parameter addresses of the lower-layer objects,
 * using IntPtr.Zero for any that are null. The order of use is construct, then Init, then the
 * commands, and the finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

/* System */

namespace BraviNor.alMfp
{
    public class Sw : Generic
    {
        /// <summary>
        /// The getter returns a copy of the pinned element. Assigning overwrites that element in
        /// place, so the address native code already holds stays valid.
        /// </summary>
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        /// <summary>
        /// This is an array rather than a plain field so it can be pinned as a whole. Element 0 is
        /// the struct that Init fills and that every native call reaches through m_pDataParams.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfp_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pPalMifare, IntPtr pKeyStore, IntPtr pCryptoEnc, IntPtr pCryptoMac, IntPtr pCryptoRngDataParams, IntPtr pCryptoDiversifyDataParams);



        /// <summary>
        /// Passes the address of the pinned struct, which holds meaningful contents only after Init
        /// has run.
        /// </summary>
        public Status_t Cmd_PrepareProximityCheck()
        {
            return (Status_t)phalMfp_Sw_Cmd_PrepareProximityCheck(m_pDataParams);
        }
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfp_Sw_Cmd_PrepareProximityCheck(IntPtr pDataParams);

        public Status_t Cmd_ProximityCheck(byte bGenerateRndC, byte[] pRndC, byte bNumSteps, out byte[] pUsedRndRC) 
        {
            // The native call writes the random values it used into this 14-byte array, so the
            // array must exist before the call. pRndC and bNumSteps are passed through unchanged.
            pUsedRndRC = new byte[14];

            return (Status_t)phalMfp_Sw_Cmd_ProximityCheck(m_pDataParams, bGenerateRndC, pRndC, bNumSteps, pUsedRndRC);
        }
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfp_Sw_Cmd_ProximityCheck(IntPtr pDataParams, byte bGenerateRndC, byte[] pRndC, byte bNumSteps, byte[] pUsedRndRC);

        public Status_t Cmd_VerifyProximityCheck(byte[] pRndRC, byte bPps1)
        {
            return (Status_t)phalMfp_Sw_Cmd_VerifyProximityCheck(m_pDataParams, pRndRC, bPps1);
        }
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfp_Sw_Cmd_VerifyProximityCheck(IntPtr pDataParams, byte[] pRndRC, byte bPps1);
        
        /// <summary>
        /// Each null component becomes IntPtr.Zero, and any other component contributes its own
        /// pinned data-parameter address. The size from Marshal.SizeOf reflects the Pack = 1 layout
        /// of DataParams_t below.
        /// </summary>
        public Status_t Init(BraviNor.palMifare.Generic pPalMifare, BraviNor.KeyStore.Generic pKeyStore, BraviNor.CryptoSym.Generic pCryptoEnc, BraviNor.CryptoSym.Generic pCryptoMac, BraviNor.CryptoRng.Generic pCryptoRng, BraviNor.CryptoSym.Generic pCryptoDiversify)
        {
            return (Status_t)phalMfp_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pPalMifare == null) ? IntPtr.Zero : pPalMifare.m_pDataParams, (pKeyStore == null) ? IntPtr.Zero : pKeyStore.m_pDataParams, (pCryptoEnc == null) ? IntPtr.Zero : pCryptoEnc.m_pDataParams, (pCryptoMac == null) ? IntPtr.Zero : pCryptoMac.m_pDataParams, (pCryptoRng == null) ? IntPtr.Zero : pCryptoRng.m_pDataParams, (pCryptoDiversify == null) ? IntPtr.Zero : pCryptoDiversify.m_pDataParams);
        }



        
        public Sw()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pins the array so that its first element, the struct itself, cannot be moved by the
            // garbage collector while native code holds its address.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~Sw()
        {
            // Frees the pin only if it is still held. After this, m_pDataParams can no longer be
            // used.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }


        /// <summary>
        /// Field order, types and Pack = 1 must match the native structure exactly, because native
        /// code reads and writes it through the pinned address. The fixed buffers keep the byte
        /// arrays inline in the struct instead of as references.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pKeyStoreDataParams;
            public IntPtr pCryptoDataParamsEnc;
            public IntPtr pCryptoDataParamsMac;
            public IntPtr pCryptoRngDataParams;
            public IntPtr pCryptoDiversifyDataParams;
            public fixed byte bKeyModifier[6];
            public UInt16 wRCtr;
            public UInt16 wWCtr;
            public fixed byte bTi[4];
            public byte bNumUnprocessedReadMacBytes;
            public fixed byte bUnprocessedReadMacBuffer[16];
            public fixed byte bIntermediateMac[16];
            public byte bFirstRead;
        }

    
    }
}



namespace BraviNor.alMfp
{
    public class SamAV2 : Generic
    {
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        private DataParams_t[] m_DataParamsInt;



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfp_SamAV2_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalSamDataParams, IntPtr pPalMifareDataParams);

        public Status_t Init(BraviNor.Hal.SamAV2 pHalSam, BraviNor.palMifare.Generic pPalMifare)
        {
            // Same pattern as Sw.Init but with only two components: a SAM HAL object and a
            // palMifare object, each becoming IntPtr.Zero when null.
            return (Status_t)phalMfp_SamAV2_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pHalSam == null) ? IntPtr.Zero : pHalSam.m_pDataParams, (pPalMifare == null) ? IntPtr.Zero : pPalMifare.m_pDataParams);
        }



        public SamAV2()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~SamAV2()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }


        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pHalSamDataParams;
            public fixed byte bKeyModifier[6];
        }
    }
}



namespace BraviNor.alMfp
{
    public class SamAV2_X : Generic
    {
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        private DataParams_t[] m_DataParamsInt;



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfp_SamAV2_X_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams, IntPtr pPalMifareDataParams);

        public Status_t Init(BraviNor.Hal.SamAV2 pHal, BraviNor.palMifare.SamAV2_X pPalMifare)
        {
            // Accepts only a palMifare.SamAV2_X object for the second component, not any
            // palMifare.Generic. Nulls still become IntPtr.Zero.
            return (Status_t)phalMfp_SamAV2_X_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pHal == null) ? IntPtr.Zero : pHal.m_pDataParams, (pPalMifare == null) ? IntPtr.Zero : pPalMifare.m_pDataParams);
        }
        
        
        
        public SamAV2_X()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~SamAV2_X()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }


        /// <summary>
        /// This struct is not declared unsafe because it has no fixed buffers, only a 16-bit id and
        /// two pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pHalSamDataParams;
            public IntPtr pPalMifareDataParams;
        }
    }
}
