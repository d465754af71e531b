/*
 * Lets managed code set up a native MIFARE Plus EV1 software-layer context held in a byte-packed
 * DataParams_t struct. The constructor pins a one-element array holding that struct so its address
 * stays fixed while the object lives. Init passes that element by reference along with its size
 * and the m_pDataParams handle of each supplied component, and the finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMfpEv1
{
    public class Sw : BraviNor.alMfpEv1.Generic
    {
        /// <summary>
        /// Sequential layout with Pack=1 leaves no padding between fields, so Marshal.SizeOf gives
        /// the exact packed size that Init passes alongside the struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential,Pack=1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pKeyStoreDataParams;
            public IntPtr pCryptoDataParamsEnc;
            public IntPtr pCryptoDataParamsMac;
            public IntPtr pCryptoRngDataParams;
            public IntPtr pCryptoDiversifyDataParams;
            public IntPtr pTMIDataParams;
            public IntPtr pVCADataParams;
            public UInt16 wRCtr;
            public UInt16 wWCtr;
            public Byte bWrappedMode;
            public Byte bExtendedLenApdu;
            public unsafe fixed Byte bTi[4];
            public Byte bNumUnprocessedReadMacBytes;
            public unsafe fixed Byte bUnprocessedReadMacBuffer[16];
            public unsafe fixed Byte bIntermediateMac[16];
            public Byte bFirstRead;
            public unsafe fixed Byte bIv[16];
            public unsafe fixed Byte bSesAuthENCKey[16];
            public unsafe fixed Byte bSesAuthMACKey[16];
            public Byte bAuthMode;
            public Byte bSMMode;
        }
        public Sw()
        {
            // A one-element array is used because a GCHandle can pin an array, keeping element 0
            // at one fixed address for the life of the handle.
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt,GCHandleType.Pinned);
        }
        ~Sw()
        {
            // The handle is freed only if it is still allocated.
            if(m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        public DataParams_t DataParams
        {
            // A struct is returned by value, so changing the returned copy leaves the pinned
            // element untouched; assign the whole struct through the setter instead.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfpEv1_Sw_Init")]
private static extern  UInt16 phalMfpEv1_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams,
                IntPtr pPalMifare, IntPtr pKeyStore, IntPtr pCryptoEnc, IntPtr pCryptoMac, IntPtr pCryptoRngDataParams,
                IntPtr pCryptoDiversifyDataParams, IntPtr pTMIDataParams,IntPtr pVCADataParams);

        public Status_t Init(BraviNor.palMifare.Generic pPalMifare,BraviNor.KeyStore.Generic pKeyStore,
                BraviNor.CryptoSym.Generic pCryptoEnc,BraviNor.CryptoSym.Generic pCryptoMac,
                BraviNor.CryptoRng.Generic pCryptoRng,BraviNor.CryptoSym.Generic pCryptoDiversify,
                BraviNor.TMIUtils pTMIUtils, BraviNor.alVca.Generic pAlVcaParams)
        {
            // The ref local points at the pinned element itself, so the native call fills that
            // element and not a temporary copy.
            ref DataParams_t DataParams = ref m_DataParamsInt[0];
            // Each null component is sent as IntPtr.Zero, and the native UInt16 result is cast to
            // Status_t.
            return (Status_t)phalMfpEv1_Sw_Init(ref DataParams, (ushort)Marshal.SizeOf(typeof(DataParams_t)),
                            pPalMifare != null ? pPalMifare.m_pDataParams : System.IntPtr.Zero,
                            pKeyStore != null ? pKeyStore.m_pDataParams : System.IntPtr.Zero,
                            pCryptoEnc != null ? pCryptoEnc.m_pDataParams : System.IntPtr.Zero,
                            pCryptoMac != null ? pCryptoMac.m_pDataParams : System.IntPtr.Zero,
                            pCryptoRng != null ? pCryptoRng.m_pDataParams : System.IntPtr.Zero,
                            pCryptoDiversify != null ? pCryptoDiversify.m_pDataParams : System.IntPtr.Zero,
                            pTMIUtils != null ? pTMIUtils.m_pDataParams :System.IntPtr.Zero,
                            pAlVcaParams!=null? pAlVcaParams.m_pDataParams : System.IntPtr.Zero);
        }
    }
}
