using System;
using System.Runtime.InteropServices;
using Error_Gen = BraviNor.Comp.Error;

namespace BraviNor.palSli15693
{
    /**
    * \brief Protected Object Reader (PO_R) commands.
    * This is a virtual object defining all available ISO/IEC15693 PO_R commands.
    * The commands are:\n
    * phpalSli15693_Inventory()\n
    * phpalSli15693_SendEof()\n
    * phpalSli15693_StayQuiet()\n
    * phpalSli15693_StayQuietPersistent()\n
    * phpalSli15693_Select()\n
    * phpalSli15693_ResetToReady()\n
    * phpalSli15693_ActivateCard()\n
    * phpalSli15693_Exchange()\n
    * This class also defines optional commands as:\n
    * phpalSli15693_InventoryRead()\n
    * phpalSli15693_FastInventoryRead()\n
    * phpalSli15693_InventoryReadExtended()\n
    * phpalSli15693_FastInventoryReadExtended()\n
    * phpalSli15693_InventoryPageRead()\n
    * phpalSli15693_FastInventoryPageRead()\n
    * PAL_SLI15693_OP_SET_UID and PAL_SLI15693_OP_GET_UID is reserved for RC663 only.
    * 
    * \note This object construct and its commands will be available only for frontend reader.\n
    * This file will be used by the user as an Interface file.\n
    * Below files must not be used in the application:\n
    * phpalSli15693.c\n
    * phpalSli15693.h
    */
    public abstract class Generic
    {
        /// <summary>
        /// Every UID output buffer in this class is allocated at UID_LENGTH bytes before the native
        /// call writes into it. BLOCK_LENGTH and PAGE_LENGTH give the unit sizes that bound how
        /// many blocks or pages fit in the fixed read buffers.
        /// </summary>
        public const byte UID_LENGTH = 8;
        public const byte BLOCK_LENGTH = 4;
        public const byte PAGE_LENGTH = 16;

        /// <summary>
        /// This handle is owned by the derived class, which allocates and frees it. Every native
        /// call in this class reaches the parameter block through the m_pDataParams property, never
        /// through this field directly.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        #region P/Invoke Methods

        /// <summary>
        /// Every entry point returns a 16-bit status that each wrapper casts to Status_t unchanged
        /// and returns to the caller.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_Inventory(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, ref Byte pDsfid, Byte[] pUid);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_SendEof(IntPtr pDataParams, Byte bOption, ref Byte pDsfid, Byte[] pUid, ref Byte pUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_StayQuiet(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_StayQuietPersistent(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_Select(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_ResetToReady(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_Exchange(IntPtr pDataParams, UInt16 wOption, Byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_ActivateCard(IntPtr pDataParams, Byte bOptions, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, ref Byte pDsfid, Byte[] pUid, ref Byte pMoreCardsAvailable);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_GetSerialNo(IntPtr pDataParams, Byte[] pUid, ref Byte bUidLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_SetSerialNo(IntPtr pDataParams, Byte[] pUid, Byte bUidLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_InventoryRead(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bBlockNo, UInt16 wNoOfBlocks, Byte[] pUid, ref Byte bUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_FastInventoryRead(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bBlockNo, UInt16 wNoOfBlocks, Byte[] pUid, ref Byte bUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_InventoryReadExtended(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bExtendedOptions, Byte[] pCID, Byte bBlockNo, UInt16 wNumOfBlocks, Byte[] pCDIDOut, Byte[] pUid, ref Byte pUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_FastInventoryReadExtended(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bExtendedOptions, Byte[] pCID, Byte bBlockNo, UInt16 wNumOfBlocks, Byte[] pCDIDOut, Byte[] pUid, ref Byte pUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_InventoryPageRead(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bPageNo, UInt16 wNoOfPages, Byte[] pUid, ref Byte bUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_FastInventoryPageRead(IntPtr pDataParams, Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bPageNo, UInt16 wNoOfPages, Byte[] pUid, ref Byte bUidLength, Byte[] pData, ref UInt16 pDataLength);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_SetUID(IntPtr pDataParams, Byte[] pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalSli15693_GetUID(IntPtr pDataParams, Byte[] pValue);

        #endregion

        /**
        * Inventory request. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[out] pDsfid Pointer to response dsfid
        * \param[out] pUid Pointer to response UID
        *
        * \retval #PH_ERR_SUCCESS Inventory response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t Inventory(Byte bFlags, Byte bAfi,[MarshalAs(UnmanagedType.LPArray)]Byte[] pMask, Byte bMaskBitLength, out Byte pDsfid, out Byte[] pUid)
        {
            // An out parameter must be assigned before it can be passed by ref to the native call.
            pDsfid = 0;
            // The native call writes the UID into this array without being told its size, so the
            // array is sized at UID_LENGTH up front.
            pUid = new Byte[Generic.UID_LENGTH];

            Status_t wStatus = (Status_t)phpalSli15693_Inventory(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            ref pDsfid,
            pUid);
            // On success pUid stays at the full UID_LENGTH bytes, because this call reports no UID
            // length. On failure it becomes an empty array, while pDsfid keeps its value from
            // after the call.
            if (!wStatus.Equals(Error_Gen.SUCCESS))
            {
                pUid = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Inventory read request. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[in] bBlockNo Start block address to read
        * \param[in] wNumOfBlocks Number of blocks to be read from bBlockNo (start block address to read)
        * \param[out] pUid Pointer to response UID
        * \param[out] pData Pointer to response buffer that contains the data
        *
        * \retval #PH_ERR_SUCCESS Inventory read response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory read response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t InventoryRead(Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bBlockNo, UInt16 wNumOfBlocks, out Byte[] pUid, out Byte[] pData)
        {
            Byte bUidLength = 0;
            UInt16 dwRecvDataLength = 0;
            pUid = new Byte[Generic.UID_LENGTH];
            // No capacity is passed to the native call, so the whole reply must fit in 1024 bytes.
            // If each block returns BLOCK_LENGTH (4) bytes, that holds 256 blocks, so wNumOfBlocks
            // should not exceed that.
            pData = new Byte[1024];

            Status_t wStatus = (Status_t)phpalSli15693_InventoryRead(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            bBlockNo,
            wNumOfBlocks,
            pUid,
            ref bUidLength,
            pData,
            ref dwRecvDataLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                // Both buffers are trimmed to the lengths the native call reported. A reported
                // length of 0 gives an empty array, not null, unlike the extended reads.
                Array.Resize(ref pUid, (Int32)(bUidLength));
                Array.Resize(ref pData, (Int32)(dwRecvDataLength));
            }
            else
            {
                // Any status other than Error_Gen.SUCCESS discards whatever the native call wrote
                // and returns empty arrays.
                pUid = new Byte[0];
                pData = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Inventory read request with CustomerCode and Information Bit Options. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[in] bExtendedOptions Extended Inventory OptionFlag: [6:5] information on which data is present (see 15693-3 ANN G.2)
        * \param[in] pCID CustomerCode given by the chip manufacturer to differentiate between multiple labels from the same manufacturer
        * \param[in] bBlockNo Start block address to read
        * \param[in] wNumOfBlocks Number of blocks to be read from bBlockNo (start block address to read)
        * \param[out] pCDIDOut Combined CID IC details
        * \param[out] pUid Pointer to response UID
        * \param[out] pData Pointer to response buffer that contains the data
        *
        * \retval #PH_ERR_SUCCESS Inventory read response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory read response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t InventoryReadExtended(Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bExtendedOptions, Byte[] pCID, Byte bBlockNo, UInt16 wNumOfBlocks, out Byte[] pCDIDOut, out Byte[] pUid, out Byte[] pData)
        {
            Byte bUidLength = 0;
            UInt16 dwRecvDataLength = 0;

            // This buffer is sized to UID_LENGTH before the native call fills it; on success it is
            // trimmed to bUidLength, or set to null when that length is zero.
            pUid = new Byte[Generic.UID_LENGTH];


            pCDIDOut = new Byte[2]; // -- CID and icDetails (8-bit combined)            
            // The same 1024-byte limit as InventoryRead applies: at 4 bytes per block the reply
            // can hold 256 blocks.
            pData = new Byte[1024];
            Status_t wStatus = (Status_t)phpalSli15693_InventoryReadExtended(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            bExtendedOptions,
            pCID,
            bBlockNo,
            wNumOfBlocks,
            pCDIDOut,
            pUid,
            ref bUidLength,
            pData,
            ref dwRecvDataLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                // Unlike InventoryRead, a reported length of zero gives null rather than an empty
                // array here. Callers must check pUid and pData for null even when the status is
                // success.
                if (!bUidLength.Equals(0))
                {
                    Array.Resize(ref pUid, (Int32)(bUidLength));
                }
                else
                {
                    pUid = null;
                }
                if (!dwRecvDataLength.Equals(0))
                {
                    Array.Resize(ref pData, (Int32)(dwRecvDataLength));
                }
                else
                {
                    pData = null;
                }
                //-- If Non of the following Option flags are set then reset the pCDIDOut
                if ((bExtendedOptions & 8).Equals(0))
                {
                    pCDIDOut = null;
                }
            }
            else
            {
                // On failure this method returns null for all three outputs, where the
                // non-extended reads return empty arrays.
                pUid = null;
                pData = null;
                pCDIDOut = null;
            }
            return wStatus;
        }

        /**
        * Fast Inventory read request. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[in] bBlockNo Start block address to read
        * \param[in] wNumOfBlocks Number of blocks to be read from bBlockNo (start block address to read)
        * \param[out] pUid Pointer to response UID
        * \param[out] pData Pointer to response buffer that contains the data
        *
        * \retval #PH_ERR_SUCCESS Inventory read response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory read response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t FastInventoryRead(Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bBlockNo, UInt16 wNumOfBlocks, out Byte[] pUid, out Byte[] pData)
        {
            pUid = new Byte[Generic.UID_LENGTH];
            // This buffer is half the size used by InventoryRead. At 4 bytes per block, 512 bytes
            // holds 128 blocks.
            pData = new Byte[512];

            Byte bUidLength = 0;
            UInt16 dwRecvDataLength = 0;
            Status_t wStatus = (Status_t)phpalSli15693_FastInventoryRead(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            bBlockNo,
            wNumOfBlocks,
            pUid,
            ref bUidLength,
            pData,
            ref dwRecvDataLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                Array.Resize(ref pUid, (Int32)(bUidLength));
                Array.Resize(ref pData, (Int32)(dwRecvDataLength));
            }
            else
            {
                pUid = new Byte[0];
                pData = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Fast Inventory read request with CustomerCode and Information Bit Options. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[in] bExtendedOptions Extended Inventory OptionFlag: [6:5] information on which data is present (see 15693-3 ANN G.2)
        * \param[in] pCID CustomerCode given by the chip manufacturer to differentiate between multiple labels from the same manufacturer
        * \param[in] bBlockNo Start block address to read
        * \param[in] wNumOfBlocks Number of blocks to be read from bBlockNo (start block address to read)
        * \param[out] pCDIDOut Combined CID IC details
        * \param[out] pUid Pointer to response UID
        * \param[out] pData Pointer to response buffer that contains the data
        *
        * \retval #PH_ERR_SUCCESS Inventory read response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory read response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t FastInventoryReadExtended(Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bExtendedOptions, Byte[] pCID, Byte bBlockNo, UInt16 wNumOfBlocks, out Byte[] pCDIDOut, out Byte[] pUid, out Byte[] pData)
        {
            pUid = new Byte[Generic.UID_LENGTH];
            pCDIDOut = new Byte[2];// -- CID and icDetails (8-bit combined)
            // At 512 bytes this buffer holds 128 blocks of 4 bytes, half of what
            // InventoryReadExtended accepts.
            pData = new Byte[512];

            Byte bUidLength = 0;
            UInt16 dwRecvDataLength = 0;

            Status_t wStatus = (Status_t)phpalSli15693_FastInventoryReadExtended(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            bExtendedOptions,
            pCID,
            bBlockNo,
            wNumOfBlocks,
            pCDIDOut,
            pUid,
            ref bUidLength,
            pData,
            ref dwRecvDataLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                // As in InventoryReadExtended, a zero UID or data length gives null here, not an
                // empty array.
                if (bUidLength != 0)
                {
                    Array.Resize(ref pUid, (Int32)(bUidLength));
                }
                else
                {
                    pUid = null;
                }
                if (dwRecvDataLength != 0)
                {
                    Array.Resize(ref pData, (Int32)(dwRecvDataLength));
                }
                else
                {
                    pData = null;
                }
                //-- If Non of the following Option flags are set then reset the pCDIDOut
                if ((bExtendedOptions & 8) == 0)
                {
                    pCDIDOut = null;
                }
            }
            else
            {
                // On failure all three outputs are null, as in InventoryReadExtended.
                pUid = null;
                pData = null;
                pCDIDOut = null;
            }
            return wStatus;
        }

        /**
        * Send End of frame. Used only in ICODE SLI-L \n
        * Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bOption ATTRIB Type B option.
        *
        * Output Parameters
        *
        * \param[out] pDsfid Type B option information.
        * \param[out] pUid Pointer to cards UID.
        * \param[out] pData Data OTA recieved.
        *
        * \retval #PH_ERR_SUCCESS Send EOF succeeded.
        * \retval #PH_ERR_IO_TIMEOUT  No error in frame received.
        */
        public Status_t SendEof(OptionsEof bOption, out Byte pDsfid, out Byte[] pUid, out Byte[] pData)
        {
            pDsfid = 0;
            pUid = new Byte[Generic.UID_LENGTH];
            // The native call fills this buffer without being told its size; it is trimmed to
            // dwDataLength on success.
            pData = new Byte[512];

            Byte bUidLength = 0;
            UInt16 dwDataLength = 0;

            Status_t wStatus = (Status_t)phpalSli15693_SendEof(m_pDataParams,
            (Byte)bOption,
            ref pDsfid,
            pUid,
            ref bUidLength,
            pData,
            ref dwDataLength);
            // On success the UID and data are trimmed to the reported lengths. On failure both
            // become empty arrays and pDsfid keeps its value from after the call.
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                Array.Resize(ref pUid, (Int32)(bUidLength));
                Array.Resize(ref pData, (Int32)(dwDataLength));
            }
            else
            {
                pUid = new Byte[0];
                pData = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Stay quiet command. Interface based controller only.
        *
        * Input Parameters
        *
        * \retval #PH_ERR_SUCCESS Stay quiet succeeded.
        * \retval #PH_ERR_IO_TIMEOUT  No error in frame received.
        */
        public Status_t StayQuiet()
        {
            return (Status_t)phpalSli15693_StayQuiet(m_pDataParams);
        }

        /**
        * Stay quiet persistent command. Interface based controller only.
        *
        * Input Parameters
        *
        * \retval #PH_ERR_SUCCESS Stay quiet succeeded.
        * \retval #PH_ERR_IO_TIMEOUT  No error in frame received.
        */
        public Status_t StayQuietPersistent()
        {
            return (Status_t)phpalSli15693_StayQuietPersistent(m_pDataParams);
        }

        /**
        * Select command. Interface based controller only.
        *
        * Input Parameters
        *
        * \retval #PH_ERR_SUCCESS Select succeeded.
        * \retval #PH_ERR_IO_TIMEOUT  No error in frame received.
        */
        public Status_t Select()
        {
            return (Status_t)phpalSli15693_Select(m_pDataParams);
        }

        /**
        * Reset to ready command. Interface based controller only.
        *
        * Input Parameters
        *
        * \retval #PH_ERR_SUCCESS Reset to ready succeeded.
        * \retval #PH_ERR_IO_TIMEOUT  No error in frame received.
        * \retval #PH_ERR_USE_CONDITION Command cannot be used due to use condition error.
        */
        public Status_t ResetToReady()
        {
            return (Status_t)phpalSli15693_ResetToReady(m_pDataParams);
        }

        /**
        * Protected Object Exchange command between ISO15693 reader and card. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] wOption Option parameters configuration for exchange function to control the communication between reader to card.
        * \param[in] pTxBuffer command packet send to the card.
        * \param[out] pRxBuffer response from the card.
        *
        * \retval #PH_ERR_SUCCESS Exchange format correct and sequence correct.
        * \retval #PH_ERR_IO_TIMEOUT No response from the card.
        */
        public Status_t Exchange(Int32 wOption, [MarshalAs(UnmanagedType.LPArray)] Byte[] pTxBuffer, out Byte[] pRxBuffer)
        {
            UInt16 wTxLength = 0;
            UInt16 wRxLength = 0;
            // The native side sets this to a receive buffer it owns; the wrapper only reads from
            // it and never frees it.
            IntPtr pRxBufferPtr = IntPtr.Zero;
            // A null pTxBuffer is sent with a length of 0 and marshals as a null pointer.
            if (pTxBuffer != null)
            {
                // The length is cast to UInt16 without a check, so a buffer longer than 65535
                // bytes goes out with only the low 16 bits of its length. For example, 65537 bytes
                // are sent as a length of 1.
                wTxLength = (UInt16)pTxBuffer.Length;
            }

            // The Int32 option is cast to UInt16, so only its low 16 bits reach the native call.
            Status_t wStatus = (Status_t)phpalSli15693_Exchange(m_pDataParams,
            (UInt16)wOption,
            pTxBuffer,
            wTxLength,
            ref pRxBufferPtr,
            ref wRxLength);
            // The receive pointer is read only on success with a non-zero length. Any other
            // outcome, including success with no reply bytes, yields an empty array, never null.
            if (wStatus.Equals(Error_Gen.SUCCESS) && wRxLength > 0)
            {
                pRxBuffer = new byte[(Int32)(wRxLength)];
                // The reply is copied into a managed array, so pRxBuffer does not depend on the
                // native buffer once this method returns.
                Marshal.Copy(pRxBufferPtr, pRxBuffer, 0, (Int32)(wRxLength));
            }
            else
            {
                pRxBuffer = new byte[0];
            }
            return wStatus;
        }

        /**
        * Activates a card (addressed or non-addressed) based on the parameters passed with state machine. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bOptions Extended Inventory Option parameter. This decides the full set/reduced set of activation steps.
        * \param[in] bFlags bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1).
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2).
        * \param[in] pMask UID mask.
        * \param[in] bMaskBitLength UID Mask length.
        *
        * Output Parameters
        *
        * \param[out] pDsfid pDsfid should be NULL when uninterested.
        * \param[out] pUid pUid should be NULL when uninterested.
        * \param[out] pMoreCardsAvailable returns the information on whether any more cards are present in the antenna field.
        *
        * returns status \a PH_ERR_SUCCESS in case of successful activation.
        * returns status \a PH_ERR_IO_TIMEOUT if there is no answer from the ISO 15693 card.
        * returns status \a PH_ERR_MULTI_CARDS if there is more than 1 card in the RF field and flow is activation. There shall be only 1 card in the RF field for succesfull activation.
        * returns status \a PH_ERR_PROTOCOL_ERROR if the response from card has some protocol error.
        */
        public Status_t ActivateCard(OptionsActivate bOptions, Byte bFlags, Byte bAfi, [MarshalAs(UnmanagedType.LPArray)] Byte[] pMask, Byte bMaskBitLength, out Byte pDsfid, out Byte[] pUid, out Byte pMoreCardsAvailable)
        {
            pDsfid = 0;
            pUid = new Byte[Generic.UID_LENGTH];
            // pMoreCardsAvailable and pDsfid start at 0 and are returned as they stand after the
            // call, whatever the status.
            pMoreCardsAvailable = 0;

            Status_t wStatus = (Status_t)phpalSli15693_ActivateCard(m_pDataParams,
            (Byte)bOptions,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            ref pDsfid,
            pUid,
            ref pMoreCardsAvailable);
            // No UID length comes back from this call, so a successful pUid is always UID_LENGTH
            // bytes. Any other status replaces it with an empty array.
            if (!wStatus.Equals(Error_Gen.SUCCESS))
            {
                pUid = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Get the serial number of the currently selected (i.e.addressed) ISO 15693 card. Interface based controller only.
        *
        * Input Parameters
        *
        * Output Parameters
        *
        * \param[out] pUid Serial no gets copied to \a pUid.
        *
        * Interger code returns \a PH_ERR_SUCCESS in case of successful getting of serial no.
        * Interger code returns \a CL_PARAMETER_INVALID  if the serial number is not in selected state.
        */
        public Status_t GetSerialNo(out Byte[] pUid)
        {
            // The native call fills this UID_LENGTH buffer; it is trimmed to bUidLength on success
            // and replaced by an empty array otherwise.
            pUid = new Byte[Generic.UID_LENGTH];

            Byte bUidLength = 0;

            Status_t wStatus = (Status_t)phpalSli15693_GetSerialNo(m_pDataParams,
            pUid,
            ref bUidLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                Array.Resize(ref pUid, (Int32)(bUidLength));
            }
            else
            {
                pUid = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Sets the serial number of the currently addressed ISO 15693 card. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] pUid Pointer to a serial number.
        *
        * \retval #PH_ERR_SUCCESS in case of successful setting of serial no.
        */
        public Status_t SetSerialNo([MarshalAs(UnmanagedType.LPArray)] Byte[] pUid)
        {
            // The length is cast to Byte, so only lengths 0 to 255 pass through unchanged. A null
            // array sends 0, a 256-byte array also sends 0, and a 257-byte array sends 1.
            return (Status_t)phpalSli15693_SetSerialNo(m_pDataParams, pUid, (Byte)((pUid != null) ? pUid.Length : 0));
        }

        /**
        * Configures the ISO15693 parameters. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] wConfig Configuration identifier (see PAL_ISO15693_CFG Enumerator).
        * \param[in] wValue Value associated with configuration.
        *
        * \retval #PH_ERR_SUCCESS in case of successful setting of configuration.
        * returns status \a PH_ERR_INVALID_PARAMETER if the passed configuration is not valid.
        */
        public Status_t SetConfig(Int32 wConfig, Int32 wValue)
        {
            // Both Int32 arguments are cast to UInt16 and keep only their low 16 bits. In the
            // default unchecked context, a wValue of -1 goes out as 0xFFFF and 0x10002 goes out as
            // 2.
            return (Status_t)phpalSli15693_SetConfig(m_pDataParams, (UInt16)wConfig, (UInt16)wValue);
        }

        /**
        * Gets the configured ISO15693 parameters. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] wConfig Configuration identifier. See PAL_ISO15693_CFG enumerator.
        *
        * Output Parameters
        *
        * \param[out] wValue Configured value.
        *
        * Interger code returns \a PH_ERR_SUCCESS in case of successful setting of configuration.
        * Interger code returns \a PH_ERR_INVALID_PARAMETER the passed configuration is not a valid identifier.
        */
        public Status_t GetConfig(Int32 wConfig, out Int32 wValue)
        {
            UInt16 dwValue = 0;

            Status_t wStatus = (Status_t)phpalSli15693_GetConfig(m_pDataParams, (UInt16)wConfig, ref dwValue);
            // wValue is assigned whatever dwValue holds after the call, starting from 0,
            // regardless of the status. Check wStatus before trusting it.
            wValue = dwValue;
            return wStatus;
        }

        /**
        * Inventory page read request. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[in] bPageNo Start page address to read
        * \param[in] wNumOfPages Number of pages to be read from bPageNo (start Page address to read)
        * \param[out] pUid Pointer to response UID
        * \param[out] pData Pointer to response buffer that contains the data
        *
        * \retval #PH_ERR_SUCCESS Inventory read response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory read response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t InventoryPageRead(Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bPageNo, UInt16 wNumOfPages, out Byte[] pUid, out Byte[] pData)
        {
            pUid = new Byte[Generic.UID_LENGTH];
            // No capacity is passed, so the reply must fit in 512 bytes. At PAGE_LENGTH (16) bytes
            // per page that is 32 pages.
            pData = new Byte[512];

            Byte bUidLength = 0;
            UInt16 dwRecvDataLength = 0;
            Status_t wStatus = (Status_t)phpalSli15693_InventoryPageRead(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            bPageNo,
            wNumOfPages,
            pUid,
            ref bUidLength,
            pData,
            ref dwRecvDataLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                Array.Resize(ref pUid, (Int32)(bUidLength));
                Array.Resize(ref pData, (Int32)(dwRecvDataLength));
            }
            else
            {
                pUid = new Byte[0];
                pData = new Byte[0];
            }
            return wStatus;
        }

        /**
        * Fast Inventory page read request. Interface based controller only.
        *
        * Input Parameters
        *
        * \param[in] bFlags Flag parameter (see ISO/IEC 15693-3 ANN.A.1)
        * \param[in] bAfi AFI Value (see ISO/IEC 15693-3 ANN.A.2)
        * \param[in] pMask Optional mask value specifies which UID bits will be taken into account in the mask procedure,
        * shall be NULL if \a bMaskBitLength is not present.
        * \param[in] bMaskBitLength Optional bits length of the mask value. 0, if present there has to be \a pMask that holds a multiple of 8 bits.
        * \param[in] bPageNo Start page address to read
        * \param[in] wNumOfPages Number of pages to be read from bPageNo (start page address to read)
        * \param[out] pUid Pointer to response UID
        * \param[out] pData Pointer to response buffer that contains the data
        *
        * \retval #PH_ERR_SUCCESS Inventory read response decoded correctly.
        * \retval #PH_ERR_SUCCESS_COLLISION  Inventory read response decoded correctly, but a collision in the frame has been detected.
        * The caller can now start the anti-collision sequence.
        */
        public Status_t FastInventoryPageRead(Byte bFlags, Byte bAfi, Byte[] pMask, Byte bMaskBitLength, Byte bPageNo, UInt16 wNumOfPages, out Byte[] pUid, out Byte[] pData)
        {
            pUid = new Byte[Generic.UID_LENGTH];
            // The 512-byte buffer holds 32 pages of 16 bytes, the same limit as InventoryPageRead.
            pData = new Byte[512];

            Byte bUidLength = 0;
            UInt16 dwRecvDataLength = 0;
            Status_t wStatus = (Status_t)phpalSli15693_FastInventoryPageRead(m_pDataParams,
            bFlags,
            bAfi,
            pMask,
            bMaskBitLength,
            bPageNo,
            wNumOfPages,
            pUid,
            ref bUidLength,
            pData,
            ref dwRecvDataLength);
            if (wStatus.Equals(Error_Gen.SUCCESS))
            {
                Array.Resize(ref pUid, (Int32)(bUidLength));
                Array.Resize(ref pData, (Int32)(dwRecvDataLength));
            }
            else
            {
                pUid = new Byte[0];
                pData = new Byte[0];
            }
            return wStatus;
        }

        /*Helper methods to get Info pointer*/
        /**
        * \brief Return the pointer pDataParamsInt
        */
        public IntPtr m_pDataParams
        {
            get
            {
                // AddrOfPinnedObject works only on a handle allocated as pinned. A derived class
                // must allocate m_pDataParamsInt with GCHandleType.Pinned before any command is
                // called, or every wrapper here throws InvalidOperationException. The address is
                // read again on each call, so it is valid only while the handle stays allocated.
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }
    }
}
