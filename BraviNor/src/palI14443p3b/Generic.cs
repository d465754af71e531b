/*
 * Managed wrappers over the native ISO/IEC 14443-3 Type B protocol functions: REQB/WUPB, slot
 * markers, ATTRIB, HLTB, full card activation and data exchange. Each method passes m_pDataParams,
 * whose handle a derived class must pin, and narrows int arguments to the native widths. ATQB
 * results go into 13-byte arrays that are trimmed to the length the native code reports. Exchange
 * and GetHigherLayerResp instead copy from a pointer the native code returns. SetHigherLayerInf
 * pins a caller array and a response buffer, which stay pinned until the next call to it or until
 * the finalizer runs.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p3b
{
    public abstract class Generic
    {
        public const int TIMEOUT_DEFAULT_MS = 10;
        public const int EXT_TIME_US = 60;

        ///////////////////////////////////////////////////////////////////////////
        // Variables and defines used for wrapping over c
        protected GCHandle m_pDataParamsInt;
        /// <summary>
        /// AddrOfPinnedObject fails if the handle was never allocated, so a derived constructor
        /// must pin its parameter array before any method here is used.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }

        /// <summary>
        /// ATTRIB_PARAM1 is the only configuration id exposed, and its value is 0.
        /// </summary>
        public enum Config
        {
            ATTRIB_PARAM1 = 0x0000,
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_SetConfig(IntPtr pDataParams, ushort wConfig, ushort wValue);

        /// <summary>
        /// The value is cast to ushort and silently wraps; for example, 70000 becomes 4464.
        /// </summary>
        public Status_t SetConfig(Generic.Config wConfig, int wValue)
        {
            return (Status_t)phpalI14443p3b_SetConfig(m_pDataParams, (ushort)wConfig, (ushort)wValue);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_GetConfig(IntPtr pDataParams, ushort wConfig, ref ushort pValue);

        /// <summary>
        /// The native call writes a ushort, which is then widened to int, so the result is always
        /// between 0 and 65535.
        /// </summary>
        public Status_t GetConfig(Generic.Config wConfig, out int pValue)
        {
            Status_t wStatus;
            ushort wValue = 0;
            wStatus = (Status_t)phpalI14443p3b_GetConfig(m_pDataParams, (ushort)wConfig, ref wValue);
            pValue = wValue;
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_RequestB(IntPtr pDataParams, byte bNumSlots, byte bAfi, byte bExtAtqb, byte[] pAtqB, ref byte pAtqbLen);

        /// <summary>
        /// The 13-byte array is trimmed to the length the native code reports. The trim also runs
        /// on failure, so if the native code leaves the length at 0, the caller gets an empty array
        /// rather than null.
        /// </summary>
        public Status_t RequestB(byte bNumSlots, byte bAfi, byte bExtAtqb, out byte[] pAtqB)
        {
            Status_t wStatus;
            byte bAtqbLen = 0;
            pAtqB = new byte[13];

            wStatus = (Status_t)phpalI14443p3b_RequestB(m_pDataParams, bNumSlots, bAfi, bExtAtqb, pAtqB, ref bAtqbLen);
            Array.Resize(ref pAtqB, bAtqbLen);
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_WakeUpB(IntPtr pDataParams, byte bNumSlots, byte bAfi, byte bExtAtqb, byte[] pAtqB, ref byte pAtqbLen);

        /// <summary>
        /// Uses the same buffer-and-trim pattern as RequestB, but issues a wake-up instead of a
        /// request.
        /// </summary>
        public Status_t WakeUpB(byte bNumSlots, byte bAfi, byte bExtAtqb, out byte[] pAtqB)
        {
            Status_t wStatus;
            byte bAtqbLen = 0;
            pAtqB = new byte[13];

            wStatus = (Status_t)phpalI14443p3b_WakeUpB(m_pDataParams, bNumSlots, bAfi, bExtAtqb, pAtqB, ref bAtqbLen);
            Array.Resize(ref pAtqB, bAtqbLen);
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_HaltB(IntPtr pDataParams);

        public Status_t HaltB()
        {
            return (Status_t)phpalI14443p3b_HaltB(m_pDataParams);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_SlotMarker(IntPtr pDataParams, byte bSlotNumber, byte[] pAtqb, ref byte pAtqbLen);

        /// <summary>
        /// Uses the same 13-byte buffer and trim as RequestB, so a slot that gets no answer can
        /// produce an empty array.
        /// </summary>
        public Status_t SlotMarker(byte bSlotNumber, out byte[] pAtqb)
        {
            Status_t wStatus;
            byte bAtqbLen = 0;
            pAtqb = new byte[13];

            wStatus = (Status_t)phpalI14443p3b_SlotMarker(m_pDataParams, bSlotNumber, pAtqb, ref bAtqbLen);
            Array.Resize(ref pAtqb, bAtqbLen);
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_Attrib(IntPtr pDataParams, byte[] pAtqb, byte bAtqbLen, byte bFsdi, byte bCid, byte bDri, byte bDsi, ref byte pMbli);

        /// <summary>
        /// pMbli must be assigned before it can be passed by ref. The full length of pAtqb is sent,
        /// so pass the array as trimmed by RequestB, WakeUpB or SlotMarker, not a padded one.
        /// </summary>
        public Status_t Attrib(byte[] pAtqb, byte bFsdi, byte bCid, byte bDri, byte bDsi, out byte pMbli)
        {
            pMbli = 0;
            return (Status_t)phpalI14443p3b_Attrib(m_pDataParams, pAtqb, (byte)pAtqb.Length, bFsdi, bCid, bDri, bDsi, ref pMbli);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_ActivateCard(
            IntPtr pDataParams,
            byte[] pPupi,
            byte bPupiLength,
            byte bNumSlots,
            byte bAfi,
            byte bExtAtqb,
            byte bFsdi,
            byte bCid,
            byte bDri,
            byte bDsi,
            byte[] pAtqb,
            ref byte pAtqbLen,
            ref byte pMbli,
            ref byte pMoreCardsAvailable
        );

        public Status_t ActivateCard(
            byte[] pPupi,
            byte bNumSlots,
            byte bAfi,
            byte bExtAtqb,
            byte bFsdi,
            byte bCid,
            byte bDri,
            byte bDsi,
            out byte[] pAtqb,
            out byte pMbli,
            out byte pMoreCardsAvailable
        )
        {
            Status_t wStatus;
            byte bAtqbLen = 0;
            pAtqb = new byte[13];

            pMbli = 0;
            pMoreCardsAvailable = 0;
            byte bPupiLength;

            // A null PUPI is passed through with length 0. A non-null array longer than 255 bytes
            // would wrap its length when cast to byte.
            if (pPupi != null)
                bPupiLength = (byte)pPupi.Length;
            else
                bPupiLength = 0;

            wStatus = (Status_t)phpalI14443p3b_ActivateCard(
                m_pDataParams,
                pPupi,
                bPupiLength,
                bNumSlots,
                bAfi,
                bExtAtqb,
                bFsdi,
                bCid,
                bDri,
                bDsi,
                pAtqb,
                ref bAtqbLen,
                ref pMbli,
                ref pMoreCardsAvailable
            );
            // As in RequestB, the trim runs whatever the status is.
            Array.Resize(ref pAtqb, bAtqbLen);
            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_Exchange(IntPtr pDataParams, ushort wOption, byte[] pTxBuffer, ushort wTxLength, ref IntPtr ppRxBuffer, ref ushort pRxLength);

        /// <summary>
        /// pTxBuffer must not be null, because its Length is read. The reply is copied out of
        /// native memory into a new managed array.
        /// </summary>
        public Status_t Exchange(int wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
        {
            Status_t wStatus;
            ushort wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;

            wStatus = (Status_t)phpalI14443p3b_Exchange(m_pDataParams, (ushort)wOption, pTxBuffer, (ushort)pTxBuffer.Length, ref ppRxBuffer, ref wRxLength);

            // A zero-length reply gives null, not an empty array. This differs from the ATQB
            // methods above.
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return wStatus;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_GetSerialNo(IntPtr pDataParams, byte[] pPupi);

        public Status_t GetSerialNumber(out byte[] pPupi)
        {
            // The 4-byte buffer matches the size of the bPupi field in Sw.DataParams_t. It is
            // returned even when the status is an error.
            pPupi = new byte[4];
            return (Status_t)phpalI14443p3b_GetSerialNo(m_pDataParams, pPupi);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_GetProtocolParams(IntPtr pDataParams, ref byte pCidEnabled, ref byte pCid, ref byte pNadSupported, ref byte pFwi, ref byte pFsdi, ref byte pFsci);

        /// <summary>
        /// Each out parameter is zeroed first because it must be assigned before it can be passed
        /// by ref to the native call.
        /// </summary>
        public Status_t GetProtocolParams(out byte pCidEnabled, out byte pCid, out byte pNadSupported, out byte pFwi, out byte pFsdi, out byte pFsci)
        {
            pCidEnabled = 0;
            pCid = 0;
            pNadSupported = 0;
            pFwi = 0;
            pFsdi = 0;
            pFsci = 0;
            return (Status_t)phpalI14443p3b_GetProtocolParams(m_pDataParams, ref pCidEnabled, ref pCid, ref pNadSupported, ref pFwi, ref pFsdi, ref pFsci);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_SetHigherLayerInf(IntPtr pDataParams, byte[] pTxBuffer, ushort wTxLength, byte[] pRxBuffer, ushort pRxLength);

        /// <summary>
        /// These arrays stay referenced and pinned after SetHigherLayerInf returns, so their
        /// addresses remain valid. Sw.DataParams_t has pointer fields for both.
        /// </summary>
        private byte[] m_HigherLayerInf;
        private GCHandle m_pHigherLayerInf;
        private byte[] m_HigherLayerResp;
        private GCHandle m_pHigherLayerResp;

        public Status_t SetHigherLayerInf(byte[] pTxBuffer, int wRxBufferSize)
        {
            // Freeing the previous pins first means repeated calls do not leave earlier arrays
            // pinned.
            if (m_pHigherLayerInf.IsAllocated)
                m_pHigherLayerInf.Free();
            if (m_pHigherLayerResp.IsAllocated)
                m_pHigherLayerResp.Free();

            // The caller's array itself is pinned, not a copy, so anything the caller later writes
            // to it shows at the address given to native code.
            m_HigherLayerInf = pTxBuffer;
            m_pHigherLayerInf = GCHandle.Alloc(m_HigherLayerInf, GCHandleType.Pinned);
            // The response buffer size is cast to ushort when passed, so sizes above 65535 wrap.
            m_HigherLayerResp = new byte[wRxBufferSize];
            m_pHigherLayerResp = GCHandle.Alloc(m_HigherLayerResp, GCHandleType.Pinned);

            return (Status_t)phpalI14443p3b_SetHigherLayerInf(m_pDataParams, m_HigherLayerInf, (ushort)pTxBuffer.Length, m_HigherLayerResp, (ushort)m_HigherLayerResp.Length);
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalI14443p3b_GetHigherLayerResp(IntPtr pDataParams, ref IntPtr ppRxBuffer, ref ushort pRxLength);

        /// <summary>
        /// Like Exchange, this copies from the native pointer and returns null when the length is
        /// 0.
        /// </summary>
        public Status_t GetHigherLayerResp(out byte[] pRxBuffer)
        {
            Status_t wStatus;
            ushort wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;

            wStatus = (Status_t)phpalI14443p3b_GetHigherLayerResp(m_pDataParams, ref ppRxBuffer, ref wRxLength);
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }

            return wStatus;
        }

        /// <summary>
        /// Frees only the higher-layer pins; each derived class's own finalizer frees the pinned
        /// parameter array.
        /// </summary>
        ~Generic()
        {
            if (m_pHigherLayerInf.IsAllocated)
                m_pHigherLayerInf.Free();
            if (m_pHigherLayerResp.IsAllocated)
                m_pHigherLayerResp.Free();
        }
    }
}
