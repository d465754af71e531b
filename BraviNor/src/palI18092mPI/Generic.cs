/*
 * Abstract base class that exposes the phpalI18092mPI native functions: ATR, PSL, activation,
 * deselect, presence check, data exchange, configuration and serial-number reads. Each method
 * passes the pinned parameter block that a subclass allocates into m_pDataParamsInt, then returns
 * the native code cast to Status_t. The wrappers size managed buffers before a call and trim or
 * copy them afterwards. For Exchange, this means copying from native memory into a new managed
 * array.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI18092mPI
{
    public abstract class Generic
    {
        /// <summary>
        /// Set by subclass constructors to a pinned handle on their DataParams_t array. It must be
        /// allocated before any call.
        /// </summary>
        protected GCHandle m_pDataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_Atr(IntPtr pDataParams, Byte[] pNfcid3i, Byte bDid, Byte bLri, Byte bNadEnable, Byte bNad, Byte[] pGi, Byte bGiLength, Byte[] pAtrRes, ref Byte pAtrResLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_Psl(IntPtr pDataParams, Byte bDsi, Byte bDri, Byte bFsl);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_ActivateCard(IntPtr pDataParams, Byte[] pNfcid3i, Byte bDid, Byte bNadEnable, Byte bNad, Byte bDsi, Byte bDri, Byte bFsl, Byte[] pGi, Byte bGiLength, Byte[] pAtrRes, ref Byte pAtrResLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_ResetProtocol(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_Deselect(IntPtr pDataParams, Byte bDeselectCommand);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_PresCheck(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_Exchange(IntPtr pDataParams, UInt16 wOption, Byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 wValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_GetSerialNo(IntPtr pDataParams, Byte[] pNfcId3Out);
        public Status_t Atr(Byte[] pNfcid3i, Byte bDid, Byte bLri, Byte bNadEnable, Byte bNad, Byte[] pGi, out Byte[] pAtrRes)
        {
            Status_t res;
            // bGiLength stays 0 when pGi is null. Otherwise the length is cast to Byte, keeping
            // only the low 8 bits, so a 300-byte pGi would report 44.
            Byte bGiLength = 0;
            Byte bAtrResLength = 0;
            // This is a fixed 64-byte receive buffer for the ATR response.
            pAtrRes = new Byte[64];
            if (pGi != null)
            {
                bGiLength = (Byte)pGi.Length;
            }
            res = (Status_t)phpalI18092mPI_Atr(m_pDataParams, pNfcid3i, bDid, bLri, bNadEnable, bNad, pGi, bGiLength, pAtrRes, ref bAtrResLength);
            // The buffer is trimmed to the length the native call reported, whatever the status.
            // If nothing was written, the length stays 0 and the array ends up empty.
            Array.Resize<Byte>(ref pAtrRes, bAtrResLength);
            return res;
        }
        public Status_t Psl(Byte bDsi, Byte bDri, Byte bFsl)
        {
            return (Status_t)phpalI18092mPI_Psl(m_pDataParams, bDsi, bDri, bFsl);
        }
        public Status_t ActivateCard(Byte[] pNfcid3i, Byte bDid, Byte bNadEnable, Byte bNad, Byte bDsi, Byte bDri, Byte bFsl, Byte[] pGi, out Byte[] pAtrRes)
        {
            Status_t res;
            Byte bGiLength = 0;
            Byte bAtrResLength = 0;
            // The same 64-byte buffer and Byte-truncated general-bytes length are used here as in
            // Atr.
            pAtrRes = new Byte[64];
            if (pGi != null)
            {
                bGiLength = (Byte)pGi.Length;
            }
            res = (Status_t)phpalI18092mPI_ActivateCard(m_pDataParams, pNfcid3i, bDid, bNadEnable, bNad, bDsi, bDri, bFsl, pGi, bGiLength, pAtrRes, ref bAtrResLength);
            // As in Atr, the buffer is trimmed to the reported length even when the status is not
            // success.
            Array.Resize<Byte>(ref pAtrRes, bAtrResLength);
            return res;
        }
        public Status_t ResetProtocol()
        {
            return (Status_t)phpalI18092mPI_ResetProtocol(m_pDataParams);
        }
        public Status_t Deselect(DeselectCommand bDeselectCommand)
        {
            // The enum value is narrowed to a single byte for the native call.
            return (Status_t)phpalI18092mPI_Deselect(m_pDataParams, (Byte)bDeselectCommand);
        }
        public Status_t PresCheck()
        {
            return (Status_t)phpalI18092mPI_PresCheck(m_pDataParams);
        }
        public Status_t Exchange(int wOption, Byte[] pTxBuffer, out Byte[] pRxBuffer)
        {
            Status_t res;
            UInt16 wRxLength = 0;
            // The native side returns a pointer to its own receive buffer rather than filling a
            // managed array.
            IntPtr ppRxBuffer = IntPtr.Zero;
            // A null pTxBuffer throws here on Length before any native call. Its length and
            // wOption are cast to UInt16.
            res = (Status_t)phpalI18092mPI_Exchange(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)pTxBuffer.Length, ref ppRxBuffer, ref wRxLength);
            // The received bytes are copied out of native memory only when some were returned.
            // Otherwise pRxBuffer is null, even on success.
            if (wRxLength > 0)
            {
                pRxBuffer = new Byte[wRxLength];
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }
            return res;
        }
        public Status_t SetConfig(Config wConfig, int wValue)
        {
            // Both values are cast to UInt16 and keep their low 16 bits. For example, wValue 70000
            // becomes 4464.
            return (Status_t)phpalI18092mPI_SetConfig(m_pDataParams, (UInt16)wConfig, (UInt16)wValue);
        }
        public Status_t GetConfig(Config wConfig, out int pValue)
        {
            Status_t res;
            UInt16 wTempValue = 0;
            res = (Status_t)phpalI18092mPI_GetConfig(m_pDataParams, (UInt16)wConfig, ref wTempValue);
            // The unsigned 16-bit result widens into int, so pValue is always between 0 and 65535.
            pValue = wTempValue;
            return res;
        }
        public Status_t GetSerialNumber(out Byte[] pNfcId3Out)
        {
            // The native call fills this 10-byte buffer. It is returned at that size without
            // trimming.
            pNfcId3Out = new Byte[10];
            return (Status_t)phpalI18092mPI_GetSerialNo(m_pDataParams, pNfcId3Out);
        }
        public IntPtr m_pDataParams
        {
            get
            {
                // This is the address of the pinned DataParams_t block used by every native call
                // above.
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }
    }
}
