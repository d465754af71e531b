/*
 * Wraps the native phpalI18000p3m3 layer. Generic passes the address of a pinned data-parameter
 * struct to native functions and turns their outputs into managed arrays, while Sw owns and pins
 * that struct. Sw's constructor pins a one-element DataParams_t array, Init fills it with a Hal
 * object's data-parameter address, and every later Generic call works on that same struct.
 * Received data come back as a native pointer plus a length and are copied out, with Ack and
 * ActivateCard reporting lengths in bits. The command builders fill buffers sized and allocated
 * here before the call.
 */
using System;
using System.Runtime.InteropServices; 

/* System */

namespace BraviNor.palI18000p3m3
{
    public abstract class Generic
    {
        public IntPtr m_pDataParams
        {
            get
            {
                // The address of element 0 of the array pinned by Sw; the call throws if the
                // handle was never allocated.
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }



        protected GCHandle m_pDataParamsInt;



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_Exchange(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, byte bTxLastBits, ref IntPtr ppRxBuffer, ref UInt16 pRxLength, ref byte pRxLastBits);

        public Status_t Exchange(Int32 wOption, byte[] pTxBuffer, byte bTxLastBits, out byte[] pRxBuffer, out byte pRxLastBits)
        {
            Status_t status;
            UInt16 wTxLength;
            IntPtr pRxBuffer_IntPtr = IntPtr.Zero;

            pRxLastBits = 0;

            // A null transmit buffer is sent with length 0.
            if (pTxBuffer != null)
                wTxLength = (UInt16)pTxBuffer.Length;
            else
                wTxLength = 0;

            // wTxLength serves both as the transmit length and as the reference that receives the
            // reply length, so after this call it holds the number of received bytes.
            status = (Status_t)phpalI18000p3m3_Exchange(m_pDataParams, (ushort)wOption, pTxBuffer, wTxLength, bTxLastBits, ref pRxBuffer_IntPtr, ref wTxLength, ref pRxLastBits);
            // Data are copied only when both a pointer and a non-zero length come back. Otherwise
            // pRxBuffer is null regardless of status.
            if (pRxBuffer_IntPtr != IntPtr.Zero && wTxLength > 0)
            {
                pRxBuffer = new byte[wTxLength];
                Marshal.Copy(pRxBuffer_IntPtr, pRxBuffer, 0, wTxLength);
            }
            else
                pRxBuffer = null;

            return status;
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_Ack(IntPtr pDataParams, byte bOption, byte[] pHandle, ref IntPtr ppRxBuffer, ref UInt16 pRxBitLength);

        /** Ack() method */
        public Status_t Ack(AckOption bOption, byte[] pHandle, out byte[] pRxBuffer, out Int32 pRxBitLength)
        {
            Status_t status;
            UInt16 pRxBitLength_UInt16 = 0;
            Int32 bytelength_Int;
            IntPtr pRxBuffer_IntPtr = IntPtr.Zero;

            /* call the native method */
            status = (Status_t)
                phpalI18000p3m3_Ack(m_pDataParams, (byte)bOption, pHandle, ref pRxBuffer_IntPtr, ref pRxBitLength_UInt16);

            // The length is in bits and the byte count rounds up. For example, 21 bits gives 21 >>
            // 3 = 2, plus 1 for the 5 leftover bits, so 3 bytes are copied while pRxBitLength
            // stays 21.
            if (pRxBuffer_IntPtr != IntPtr.Zero && pRxBitLength_UInt16 > 0)
            {
                pRxBitLength = (Int32)pRxBitLength_UInt16;
                bytelength_Int = pRxBitLength >> 3;
                if ((pRxBitLength & 0x07) != 0)
                    ++bytelength_Int;
                pRxBuffer = new byte[bytelength_Int];
                Marshal.Copy(pRxBuffer_IntPtr, pRxBuffer, 0, bytelength_Int);
            }
            else
            {
                pRxBitLength = 0;
                pRxBuffer = null;
            }

            return status;
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_Nak(IntPtr pDataParams);

        /** Nak() method */
        public Status_t Nak()
        {
            /* call the native method */
            return (Status_t)phpalI18000p3m3_Nak(m_pDataParams);
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_ActivateCard(IntPtr pDataParams, byte[] pSelCmd, byte bSelCmdLen, byte bNumValidBitsinLastByte, byte[] pBeginRndCmd, byte bTSprocessing, ref IntPtr ppRxBuffer, ref UInt16 wRxBufferLen, byte[] pMoreCardsAvailable);

        /** ActivateCard() method */
        public Status_t ActivateCard(byte[] pSelCmd, byte bSelCmdLen, byte bNumValidBitsinLastByte, byte[] pBeginRndCmd, byte bTSprocessing, out byte[] ppRxBuffer, out Int32 pRxBufferLen, out byte[] pMoreCardsAvailable)
        {
            Status_t status;
            UInt16 wRxBufferLen_UInt16 = 0;
            Int32 bytelength_Int;
            IntPtr ppRxBuffer_IntPtr = IntPtr.Zero;

            // The native call writes into this 2-byte array, so it is allocated before the call.
            pMoreCardsAvailable = new byte[2];

            /* call the native method */
            status = (Status_t)
                phpalI18000p3m3_ActivateCard(m_pDataParams, pSelCmd, bSelCmdLen, bNumValidBitsinLastByte, pBeginRndCmd, bTSprocessing, ref ppRxBuffer_IntPtr, ref wRxBufferLen_UInt16, pMoreCardsAvailable);

            // As in Ack, a null pointer or zero bits gives a null buffer and a length of 0.
            if (ppRxBuffer_IntPtr != IntPtr.Zero && wRxBufferLen_UInt16 > 0)
            {
                pRxBufferLen = (Int32)wRxBufferLen_UInt16;
                bytelength_Int = pRxBufferLen >> 3;
                if ((pRxBufferLen & 0x07) != 0)
                    ++bytelength_Int;
                // The bit length is rounded up to whole bytes for the copy, and pRxBufferLen
                // returns the bit length.
                ppRxBuffer = new byte[bytelength_Int];
                Marshal.Copy(ppRxBuffer_IntPtr, ppRxBuffer, 0, bytelength_Int);
            }
            else
            {
                pRxBufferLen = 0;
                ppRxBuffer = null;
            }

            return status;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_CreateSelectCmd(IntPtr pDataParams, byte bTarget, byte bAction, byte bMemBank, byte[] pPointer, byte bPointerLength, byte[] pMask, byte bMaskBitLength, byte bTruncate, byte[] pSelectCmd, ref UInt16 wLen, byte[] bValidBits);

        public Status_t CreateSelectCmd(byte bTarget, byte bAction, byte bMemBank, byte[] pPointer, byte[] pMask, byte bMaskBitLength, byte bTruncate, out byte[] pSelectCmd, out UInt16 pLen, out byte[] bValidBits)
        {
            byte bPointerLength;

            Status_t status;
            // These buffers of 39 and 2 bytes are for the native call to fill, and pLen receives
            // the length it reports. They are returned even when the status is an error.
            pSelectCmd = new byte[39];
            bValidBits = new byte[2];
            pLen = 0;



            // The length passed is one less than the array length, so a 3-byte pointer gives 2,
            // while a null or empty pointer gives 0.
            if (pPointer != null && pPointer.Length > 0)
                bPointerLength = (byte)(pPointer.Length - 1);
            else
                bPointerLength = 0;
            /* call the native method */
            status = (Status_t)
                phpalI18000p3m3_CreateSelectCmd(m_pDataParams, bTarget, bAction, bMemBank, pPointer, bPointerLength, pMask, bMaskBitLength, bTruncate, pSelectCmd, ref pLen, bValidBits);

            return status;
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_CreateBeginRoundCmd(IntPtr pDataParams, byte bDr, byte bM, byte bTRext, byte bSel, byte bSession, byte bRfu, byte bQ, byte[] pBeginRnd);

        public Status_t CreateBeginRoundCmd(byte bDr, byte bM, byte bTRext, byte bSel, byte bSession, byte bRfu, byte bQ, out byte[] pBeginRnd)
        {
            // The 3-byte buffer is allocated before the call so the native function can write the
            // command into it.
            pBeginRnd = new byte[3];

            /* call the native method */
            Status_t status = (Status_t)
                phpalI18000p3m3_CreateBeginRoundCmd(m_pDataParams, bDr, bM, bTRext, bSel, bSession, bRfu, bQ, pBeginRnd);

            // Any status other than the default Status_t value discards the buffer, so the caller
            // gets null on failure.
            if (!status.Equals(new Status_t()))
                pBeginRnd = null;

            return status;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_SetConfig(IntPtr pDataParams, ushort wConfig, ushort wValue);

        /// <summary>
        /// Takes a raw ushort identifier and returns the status as is, without the enum or the
        /// exceptions that palI14443p4 offers.
        /// </summary>
        public Status_t SetConfig(ushort wConfig, ushort wValue)
        {
            /* call the native method */
            Status_t status = (Status_t)
                phpalI18000p3m3_SetConfig(m_pDataParams, wConfig, wValue);

            return status;
        }
    }
}





namespace BraviNor.palI18000p3m3
{
    public class Sw : Generic
    {
        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18000p3m3_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);

        public Status_t Init(BraviNor.Hal.Generic pHal)
        {
            /* call the native method */
            Status_t status = (Status_t)phpalI18000p3m3_Sw_Init(
                ref m_DataParamsInt[0],
                (UInt16)Marshal.SizeOf(typeof(DataParams_t)),
                pHal.m_pDataParams);

            return status;
        }

    
        
        public Sw()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pins the array so that m_pDataParams in Generic keeps pointing at this struct for
            // the object's lifetime.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~Sw()
        {
            // Releases the pin only if it is still held.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        /// <summary>
        /// Must match the native layout byte for byte under Pack = 1. bSession and the stored CRC
        /// with its validity flag live in this pinned struct between calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t
        {
            public ushort wId;
            public IntPtr pHalDataParams;
            public byte bSession;
            public fixed byte abStoredCRC[2];
            public byte bStoredCRCValid;
        }
    }
}
