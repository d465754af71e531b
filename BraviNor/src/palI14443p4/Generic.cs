/*
 * Provides the shared managed base for palI14443p4 protocol objects. Each method forwards to a
 * native phpalI14443p4 function, passing the address of a struct that a derived class has pinned
 * into m_pDataParamsInt. Native UInt16 codes are cast to Status_t and returned unchanged, except
 * in the indexer, which turns a non-success status into an exception. Exchange and GetConfig copy
 * native results into managed values, and the two SParam methods pin boxed nullable values so
 * native code can write into them before they are read back. A derived class must allocate the
 * handle before any member is called.
 */
using System;
using System.Runtime.InteropServices; 

/* System */

namespace BraviNor.palI14443p4
{
    public abstract class Generic
    {
        public IntPtr m_pDataParams
        {
            get
            {
                // For a pinned array this is the address of its first element. GCHandle throws if
                // the derived class has not allocated the handle yet.
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }



        /// <summary>
        /// Allocated by the derived class constructor. It is protected so that the derived class
        /// can also free it.
        /// </summary>
        protected GCHandle m_pDataParamsInt;



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_SetProtocol(IntPtr pDataParams, byte bCidEnable, byte bCid, byte bNadEnable, byte bNad, byte bFwi, byte bFsdi, byte bFsci);

        /** @brief Sets the protocol parameters. */
        public Status_t SetProtocol(byte bCidEnable, byte bCid, byte bNadEnable, byte bNad, byte bFwi, byte bFsdi, byte bFsci)
        {
            /* call the native method */
            return (Status_t)phpalI14443p4_SetProtocol(m_pDataParams, bCidEnable, bCid, bNadEnable, bNad, bFwi, bFsdi, bFsci);
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_ResetProtocol(IntPtr pDataParams);

        /** @brief Resets the protocol parameters stored in the data parameter structure to default values. */
        public Status_t ResetProtocol()
        {
            return (Status_t)phpalI14443p4_ResetProtocol(m_pDataParams);
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_Deselect(IntPtr pDataParams);

        /** @brief Deselects the card. */
        public Status_t Deselect()
        {
            return (Status_t)phpalI14443p4_Deselect(m_pDataParams);
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_PresCheck(IntPtr pDataParams);

        /** @brief Checks the card presence. */
        public Status_t PresCheck()
        {
            return (Status_t)phpalI14443p4_PresCheck(m_pDataParams);
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_Exchange(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

        /** @brief Sends data to the card and receives card's answer. */
        public Status_t Exchange(Int32 wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
        {
            Status_t status;
            // pTxBuffer must not be null, because its Length is read to form the transmit length.
            UInt16 pRxBuffer_Length = 0;
            IntPtr pRxBuffer_IntPtr = IntPtr.Zero;

            /* call the native method */
            status = (Status_t)
                phpalI14443p4_Exchange(m_pDataParams, (ushort)wOption, pTxBuffer, (ushort)pTxBuffer.Length, ref pRxBuffer_IntPtr, ref pRxBuffer_Length);

            // The native call returns only a pointer and a length, so the bytes are copied into a
            // new managed array. A zero length gives null rather than an empty array, whatever the
            // status is.
            if (pRxBuffer_Length > 0)
            {
                pRxBuffer = new byte[pRxBuffer_Length];
                Marshal.Copy(pRxBuffer_IntPtr, pRxBuffer, 0, (int)pRxBuffer_Length);
            }
            else
                pRxBuffer = null;

            return status;
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        /// <summary>
        /// The enum goes through int to ushort. wValue is narrowed to 16 bits, so in the default
        /// unchecked context 70000 arrives as 4464.
        /// </summary>
        public Status_t SetConfig(Config wConfig, Int32 wValue)
        {
            /* call the native method */
            return (Status_t)phpalI14443p4_SetConfig(m_pDataParams, (ushort)(int)wConfig, (ushort)wValue);
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);

        public Status_t GetConfig(Config wConfig, out Int32 pValue)
        {
            /* call the native method */
            Status_t status;
            // The native value is 16-bit, so the Int32 result lies between 0 and 65535. If the
            // native call does not write the value, 0 is returned.
            UInt16 pValue_Local = 0;
            status = (Status_t)
                phpalI14443p4_GetConfig(m_pDataParams, (ushort)(int)wConfig, ref pValue_Local);
            pValue = pValue_Local;
            return status;
        }


        /// <summary>
        /// Unlike GetConfig and SetConfig, the indexer throws a plain Exception carrying
        /// status.ToString() whenever the error part is not PH_ERR_SUCCESS. This lets callers write
        /// p[cfg] = 5 without checking a status.
        /// </summary>
        public Int32 this[Config wConfig]
        {
            get
            {
                Int32 pValue;
                Status_t status = GetConfig(wConfig, out pValue);
                if (status.Error != Error_Gen.PH_ERR_SUCCESS)
                    throw new Exception(status.ToString());
                else
                    return pValue;
            }
            set
            {
                Status_t status = SetConfig(wConfig, value);
                if (status.Error != Error_Gen.PH_ERR_SUCCESS)
                    throw new Exception(status.ToString());
            }
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_SParamFrameFormat(IntPtr pDataParams, byte bMode, IntPtr pbFramePcd2Picc, IntPtr pbFramePicc2Pcd, IntPtr pbFramingOptionsPcd2Picc, IntPtr pbFramingOptionsPicc2Pcd);

        public Status_t phpalI14443p4_SParamFrameFormat(byte bMode, ref byte? pbFramePcd2Picc, ref byte? pbFramePicc2Pcd, ref byte? pbFramingOptionsPcd2Picc, ref byte? pbFramingOptionsPicc2Pcd)
        {
            // Each nullable argument is boxed and the box is pinned, so the native function
            // receives a pointer to a single value that it can overwrite.
            GCHandle pbFramePcd2Picc_GCHandle = GCHandle.Alloc(pbFramePcd2Picc, GCHandleType.Pinned);
            IntPtr pbFramePcd2Picc_IntPtr = pbFramePcd2Picc_GCHandle.AddrOfPinnedObject();

            GCHandle pbFramePicc2Pcd_GCHandle = GCHandle.Alloc(pbFramePicc2Pcd, GCHandleType.Pinned);
            IntPtr pbFramePicc2Pcd_IntPtr = pbFramePicc2Pcd_GCHandle.AddrOfPinnedObject();

            GCHandle pbFramingOptionsPcd2Picc_GCHandle = GCHandle.Alloc(pbFramingOptionsPcd2Picc, GCHandleType.Pinned);
            IntPtr pbFramingOptionsPcd2Picc_IntPtr = pbFramingOptionsPcd2Picc_GCHandle.AddrOfPinnedObject();

            GCHandle pbFramingOptionsPicc2Pcd_GCHandle = GCHandle.Alloc(pbFramingOptionsPicc2Pcd, GCHandleType.Pinned);
            IntPtr pbFramingOptionsPicc2Pcd_IntPtr = pbFramingOptionsPicc2Pcd_GCHandle.AddrOfPinnedObject();

            // All four handles stay pinned across the native call, so the addresses it writes
            // through cannot move.
            UInt16 wStatus = phpalI14443p4_SParamFrameFormat(
                m_pDataParams,
                bMode,
                pbFramePcd2Picc_IntPtr,
                pbFramePicc2Pcd_IntPtr,
                pbFramingOptionsPcd2Picc_IntPtr,
                pbFramingOptionsPicc2Pcd_IntPtr
                );

            if (pbFramePcd2Picc_GCHandle.IsAllocated)
            {
                // Native code wrote into the boxed copy, not into the caller's variable, so the
                // value is read back from Target before the handle is freed.
                pbFramePcd2Picc = (byte?)pbFramePcd2Picc_GCHandle.Target;
                pbFramePcd2Picc_GCHandle.Free();
            }
            if (pbFramePicc2Pcd_GCHandle.IsAllocated)
            {
                pbFramePicc2Pcd = (byte?)pbFramePicc2Pcd_GCHandle.Target;
                pbFramePicc2Pcd_GCHandle.Free();
            }
            if (pbFramingOptionsPcd2Picc_GCHandle.IsAllocated)
            {
                pbFramingOptionsPcd2Picc = (byte?)pbFramingOptionsPcd2Picc_GCHandle.Target;
                pbFramingOptionsPcd2Picc_GCHandle.Free();
            }
            if (pbFramingOptionsPicc2Pcd_GCHandle.IsAllocated)
            {
                pbFramingOptionsPicc2Pcd = (byte?)pbFramingOptionsPicc2Pcd_GCHandle.Target;
                pbFramingOptionsPicc2Pcd_GCHandle.Free();
            }

            return (Status_t)wStatus;
        }



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4_SParamBitRates(IntPtr pDataParams, byte bMode, IntPtr pwBitRatePcd2Picc, IntPtr pwBitRatePicc2Pcd, IntPtr pbFramingOptions);

        public Status_t phpalI14443p4_SParamBitRates(byte bMode, ref ushort? pwBitRatePcd2Picc, ref ushort? pwBitRatePicc2Pcd, ref byte? pbFramingOptions)
        {
            // Same pin, call and read-back pattern as the frame-format method, here with two
            // 16-bit bit rates and one framing byte.
            GCHandle pwBitRatePcd2Picc_GCHandle = GCHandle.Alloc(pwBitRatePcd2Picc, GCHandleType.Pinned);
            IntPtr pwBitRatePcd2Picc_IntPtr = pwBitRatePcd2Picc_GCHandle.AddrOfPinnedObject();

            GCHandle pwBitRatePicc2Pcd_GCHandle = GCHandle.Alloc(pwBitRatePicc2Pcd, GCHandleType.Pinned);
            IntPtr pwBitRatePicc2Pcd_IntPtr = pwBitRatePicc2Pcd_GCHandle.AddrOfPinnedObject();

            GCHandle pbFramingOptions_GCHandle = GCHandle.Alloc(pbFramingOptions, GCHandleType.Pinned);
            IntPtr pbFramingOptions_IntPtr = pbFramingOptions_GCHandle.AddrOfPinnedObject();

            UInt16 wStatus = phpalI14443p4_SParamBitRates(
                m_pDataParams,
                bMode,
                pwBitRatePcd2Picc_IntPtr,
                pwBitRatePicc2Pcd_IntPtr,
                pbFramingOptions_IntPtr
                );

            // Each result is unboxed from its handle's Target into the caller's ref argument, and
            // then the pin is released.
            if (pwBitRatePcd2Picc_GCHandle.IsAllocated)
            {
                pwBitRatePcd2Picc = (ushort?)pwBitRatePcd2Picc_GCHandle.Target;
                pwBitRatePcd2Picc_GCHandle.Free();
            }
            if (pwBitRatePicc2Pcd_GCHandle.IsAllocated)
            {
                pwBitRatePicc2Pcd = (ushort?)pwBitRatePicc2Pcd_GCHandle.Target;
                pwBitRatePicc2Pcd_GCHandle.Free();
            }
            if (pbFramingOptions_GCHandle.IsAllocated)
            {
                pbFramingOptions = (byte?)pbFramingOptions_GCHandle.Target;
                pbFramingOptions_GCHandle.Free();
            }

            return (Status_t)wStatus;
        }
    }
}
