/*
 * Keeps a packed parameter struct in a pinned one-element array, and a native initializer fills it
 * from five raw pointers: MIFARE PAL, key store, encryption crypto, random-number crypto and HAL.
 * The struct also carries inline session key, IV, AID and last-block buffers plus mode, CRC and
 * length fields. The finalizer releases the pin. DataParams copies the whole struct, while
 * bAuthMode and bWrappedMode read and write single fields of the pinned element directly.
 */
namespace BraviNor.alMfdf
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// AutoDual makes COM generate a dual interface for this class's public members.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Sw : BraviNor.alMfdf.Generic
    {
        /// <summary>
        /// These lengths match the inline AID, IV and session key buffer sizes: 3, 0x10 and 0x18
        /// bytes.
        /// </summary>
        private const byte AID_LENGTH = 3;
        private const byte IV_LENGTH = 16;
        private const byte SESSION_KEY_LENGTH = 24;
        private BraviNor.alMfdf.Sw.DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_Sw_Init([In, Out] ref BraviNor.alMfdf.Sw.DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pPalMifareDataParams, IntPtr pKeyStoreDataParams, IntPtr pCryptoDataParamsEnc, IntPtr pCryptoRngDataParams, IntPtr pHalDataParams);
        public Status_t Init(BraviNor.palMifare.Generic pPalMifare, BraviNor.KeyStore.Generic pKeyStore, BraviNor.CryptoSym.Generic pCryptoEnc, BraviNor.CryptoRng.Generic pCryptoRng, BraviNor.Hal.Generic pHalparams)
        {
            // Each null wrapper is passed as IntPtr.Zero. Passing an IntPtr does not keep a
            // wrapper alive, so the caller must hold those objects while this one is used. Packed
            // on a 64-bit process the struct is 116 bytes: 2 + 5×8 + 24 + 1 + 16 + 1 + 3 + 1 + 1 +
            // 2 + 4 + 2 + 2 + 16 + 1. On a 32-bit process it is 96 bytes.
            return (Status_t)phalMfdf_Sw_Init(ref this.m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(BraviNor.alMfdf.Sw.DataParams_t)), (pPalMifare == null) ? IntPtr.Zero : pPalMifare.m_pDataParams, (pKeyStore == null) ? IntPtr.Zero : pKeyStore.m_pDataParams, (pCryptoEnc == null) ? IntPtr.Zero : pCryptoEnc.m_pDataParams, (pCryptoRng == null) ? IntPtr.Zero : pCryptoRng.m_pDataParams, (pHalparams == null) ? IntPtr.Zero : pHalparams.m_pDataParams);
        }

        public Sw()
        {
            this.m_DataParamsInt = new BraviNor.alMfdf.Sw.DataParams_t[1];
            this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            // Freeing the handle unpins the array. Any native pointer to element 0 is then no
            // longer valid.
            if (this.m_pDataParamsInt.IsAllocated)
            {
                this.m_pDataParamsInt.Free();
            }
        }

        public BraviNor.alMfdf.Sw.DataParams_t DataParams
        {
            get
            {
                // DataParams_t is a value type, so the caller gets a copy. Changing that copy does
                // not touch the pinned element until it is assigned back through the setter.
                return this.m_DataParamsInt[0];
            }
            set
            {
                this.m_DataParamsInt[0] = value;
            }
        }

        public byte bAuthMode
        {
            get
            {
                // Reads the field of the pinned element itself, not a copy.
                return this.m_DataParamsInt[0].bAuthMode;
            }
            set
            {
                // Writes into the pinned element in place, so native code using its address sees
                // the new value without the whole struct being replaced.
                this.m_DataParamsInt[0].bAuthMode = value;
            }
        }

        public byte bWrappedMode
        {
            get
            {
                return this.m_DataParamsInt[0].bWrappedMode;
            }
            set
            {
                this.m_DataParamsInt[0].bWrappedMode = value;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pKeyStoreDataParams;
            public IntPtr pCryptoDataParamsEnc;
            public IntPtr pCryptoRngDataParams;
            public IntPtr pHalDataParams;
            /// <summary>
            /// 24 bytes inline. Only the first byte is named, and the others lie at the following
            /// offsets.
            /// </summary>
            public BraviNor.alMfdf.Sw.DataParams_t.SessionKeyBuffer bSessionKey;
            public byte bKeyNo;
            public BraviNor.alMfdf.Sw.DataParams_t.IvBuffer bIv;
            public byte bAuthMode;
            public BraviNor.alMfdf.Sw.DataParams_t.AidBuffer pAid;
            public byte bCryptoMethod;
            public byte bWrappedMode;
            public ushort wCrc;
            public uint dwCrc;
            public ushort wAdditionalInfo;
            public ushort wPayLoadLen;
            /// <summary>
            /// 16 bytes inline, followed directly by the one-byte index, since Pack=1 leaves no
            /// padding.
            /// </summary>
            public BraviNor.alMfdf.Sw.DataParams_t.LastBlockBuffer bLastBlockBuffer;
            public byte bLastBlockIndex;
            [StructLayout(LayoutKind.Sequential, Size=0x10)]
            [UnsafeValueType]
            public struct IvBuffer
            {
                public byte FixedElementField;
            }

            [StructLayout(LayoutKind.Sequential, Size=0x10)]
            [UnsafeValueType]
            public struct LastBlockBuffer
            {
                public byte FixedElementField;
            }

            [StructLayout(LayoutKind.Sequential, Size=0x18)]
            [UnsafeValueType]
            public struct SessionKeyBuffer
            {
                public byte FixedElementField;
            }

            [StructLayout(LayoutKind.Sequential, Size=3)]
            [UnsafeValueType]
            public struct AidBuffer
            {
                public byte FixedElementField;
            }
        }
    }
}
