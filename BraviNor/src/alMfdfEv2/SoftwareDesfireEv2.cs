/*
 * Holds a native context record for interop: a packed, sequential struct kept as the only element
 * of an array that the constructor pins for the object's lifetime, so its address stays fixed.
 * Init passes that element by reference, with its marshalled size, to the native init routine,
 * together with the context pointers of the component layers it was given. The properties read and
 * write the pinned element in place, and the finalizer releases the pin.
 */
using System.Runtime.InteropServices;
using System;
namespace BraviNor.alMfdfEv2 {
    #region Typedef
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Sw : Generic {

        #region Structs
        /// <summary>
        /// Field order, types and Pack = 1 must match the native layout byte for byte. Reordering,
        /// resizing or inserting a field shifts every later offset the native side reads or writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t {
            public ushort wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pKeyStoreDataParams;
            public IntPtr pCryptoDataParamsEnc;
            public IntPtr pCryptoRngDataParams;
            public IntPtr pCryptoMACDataParams;
            public IntPtr pHalDataParams;

            /// <summary>
            /// Fixed buffers are stored inline, so their lengths are part of the layout. Here 24
            /// bytes equals SESSION_KEY_LENGTH, as the IV and AID buffers equal their constants.
            /// </summary>
            public fixed byte bSessionKey[24];

            public byte bKeyNo;

            public fixed byte bIv[16];

            public byte bAuthMode;

            public fixed byte pAid[3];

            public byte bCryptoMethod;

            public byte bWrappedMode;

            public ushort wCrc;

            public uint dwCrc;

            public ushort wAdditionalInfo;

            public uint dwPayLoadLen;

            public ushort wCmdCtr;

            public fixed byte bTI[4];

            public fixed byte bSesAuthMACKey[16];

            public fixed byte pUnprocByteBuff[16];

            public byte bNoUnprocBytes;

            public fixed byte bLastBlockBuffer[16];

            public byte bLastBlockIndex;

            public IntPtr pTMIDataParams;

            public byte bShortLenApdu;

            public IntPtr pVCADataParams;
        }
        #endregion
        #region Constants
        private const byte 
            AID_LENGTH = 3,
            IV_LENGTH = 16,
            SESSION_KEY_LENGTH = 24;
        #endregion

        /// <summary>
        /// A one-element array can be pinned as a whole, and its element can be changed in place
        /// through a ref or an index.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        #region Imports Basic
        [DllImport(Common.IMPORT_LIBRARY_NAME, CallingConvention = System.Runtime.InteropServices.CallingConvention.Winapi)]
        private static extern UInt16 phalMfdfEv2_Sw_Init(ref DataParams_t m_pDataParams,
            UInt16 wSizeOfDataParams,
            IntPtr pPalMifareDataParams,
            IntPtr pKeyStoreDataParams,
            IntPtr pCryptoDataParamsEnc,
            IntPtr pCryptoRngDataParams,
            IntPtr pCryptoMACDataParams,
            IntPtr pTMIDataParams,
            IntPtr pVCADataParams,
            IntPtr pHalDataParams);
        #endregion

        #region Methods

        public Status_t Init(BraviNor.palMifare.Generic pPalMifare,
            BraviNor.KeyStore.Generic pKeyStore,
            BraviNor.CryptoSym.Generic pCryptoEnc,
            BraviNor.CryptoSym.Generic pCryptoMAC,
            BraviNor.CryptoRng.Generic pCryptoRng,
            TMIUtils pTMIUtils,
            BraviNor.alVca.Generic pAlVcaParams,
            BraviNor.Hal.Generic pHalparams)
        {
            // A ref local makes native writes land in the pinned element rather than in a copy.
            ref DataParams_t m_DataParams = ref m_DataParamsInt[0];
            // Component contexts arrive as Enc, MAC, Rng but are passed as Enc, Rng, MAC to follow
            // the native parameter order. A null component becomes IntPtr.Zero.
            return (Status_t)phalMfdfEv2_Sw_Init(ref m_DataParams,
                ((UInt16)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(DataParams_t)))),
                pPalMifare != null? pPalMifare.m_pDataParams : IntPtr.Zero,
                pKeyStore != null? pKeyStore.m_pDataParams : IntPtr.Zero,
                pCryptoEnc != null? pCryptoEnc.m_pDataParams : IntPtr.Zero,
                pCryptoRng != null? pCryptoRng.m_pDataParams : IntPtr.Zero,
                pCryptoMAC != null? pCryptoMAC.m_pDataParams : IntPtr.Zero,
                pTMIUtils != null ? pTMIUtils.m_pDataParams : IntPtr.Zero,
                pAlVcaParams != null? pAlVcaParams.m_pDataParams : IntPtr.Zero,
                pHalparams != null? pHalparams.m_pDataParams : IntPtr.Zero);
        }
        #endregion

        #region Constructors

        public Sw() {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning stops the garbage collector from moving the array, so the address used by
            // native code stays valid.
            m_pDataParamsInt = System.Runtime.InteropServices.GCHandle.Alloc(m_DataParamsInt, System.Runtime.InteropServices.GCHandleType.Pinned);
        }
        ~Sw() {
            // The IsAllocated check keeps Free from running on a handle that is not allocated.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
        #endregion

        #region Properties
        public Sw.DataParams_t DataParams
        {
            // The getter returns a copy of the struct. Changes to that copy reach the pinned
            // element only when assigned back through the setter.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        public ushort wCmdCtr {
            // Reads and writes the field directly in the pinned element, without copying the whole
            // struct.
            get { return m_DataParamsInt[0].wCmdCtr; }
            set { m_DataParamsInt[0].wCmdCtr = value; }
        }
        #endregion
    }
    #endregion
}
