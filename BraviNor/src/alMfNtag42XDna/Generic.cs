/*
 * Maps MF NTAG 42 XDNA card commands onto native phalMfNtag42XDna functions through P/Invoke. Each
 * public method passes m_pDataParams, the address of a struct a derived class must pin in
 * m_pDataParamsInt beforehand, and turns the native UInt16 result into a Status_t. Input arrays
 * are usually copied into fresh arrays before the call. Outputs come back in one of two ways: a
 * buffer preallocated to a fixed size and trimmed to the reported length, or bytes copied from a
 * native pointer with Marshal.Copy. GetVersion and one ResetAuthentication overload read
 * configuration 161 through GetConfig, change it around the native call and write it back with
 * SetConfig.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace BraviNor.alMfNtag42XDna
{
    /**
     * Base abstract class encapsulating the MF NTAG 42 XDNA functions.
     */
    public abstract class Generic
    {
        /* P/Invoke Methods */
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_AuthenticateEv2")]
        private static extern UInt16 phalMfNtag42XDna_AuthenticateEv2(
            IntPtr pDataParams,
            byte bFirstAuth,
            UInt16 wOption,
            UInt16 wKeyNo,
            UInt16 wKeyVer,
            byte bKeyNoCard,
            byte[] pDivInput,
            byte bDivLen,
            byte bLenPcdCapsIn,
            byte[] bPcdCapsIn,
            byte[] bPcdCapsOut,
            byte[] bPdCapsOut);

        /// <summary>
        /// Takes a raw option byte and a data buffer with its length in one byte; the public
        /// SetConfiguration supplies the length.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_SetConfiguration")]
        private static extern UInt16 phalMfNtag42XDna_SetConfiguration(
            IntPtr pDataParams,
            byte bOption,
            byte[] pData,
            byte bDataLen);

        /// <summary>
        /// Fills a caller-supplied buffer with no length argument, so the managed side must
        /// allocate enough room in advance.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetVersion")]
        private static extern UInt16 phalMfNtag42XDna_GetVersion(
            IntPtr pDataParams,
            byte[] pVerInfo);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetCardUID")]
        private static extern UInt16 phalMfNtag42XDna_GetCardUID(
            IntPtr pDataParams,
            byte[] pUid);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_ChangeKey")]
        private static extern UInt16 phalMfNtag42XDna_ChangeKey(
            IntPtr pDataParams,
            UInt16 wOption,
            UInt16 wOldKeyNo,
            UInt16 wOldKeyVer,
            UInt16 wNewKeyNo,
            UInt16 wNewKeyVer,
            byte bKeyNoCard,
            byte[] pDivInput,
            byte bDivLen);

        /// <summary>
        /// The received length comes back through bRxLen, which the managed method uses to trim its
        /// 16-byte buffer.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetKeyVersion")]
        private static extern UInt16 phalMfNtag42XDna_GetKeyVersion(
            IntPtr pDataParams,
            byte bKeyNo,
            byte bKeySetNo,
            byte[] pKeyVersion,
            ref byte bRxLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetFileSettings")]
        private static extern UInt16 phalMfNtag42XDna_GetFileSettings(
            IntPtr pDataParams,
            byte bFileNo,
            byte[] pFSBuffer,
            ref byte bBufferLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetFileCounters")]
        private static extern UInt16 phalMfNtag42XDna_GetFileCounters(
            IntPtr pDataParams,
            byte bOption,
            byte bFileNo,
            byte[] pFileCounters,
            ref byte pRxLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_ChangeFileSettings")]
        private static extern UInt16 phalMfNtag42XDna_ChangeFileSettings(
            IntPtr pDataParams,
            byte bCommMode,
            byte bFileNo,
            byte bFileOption,
            byte[] pAccessRights,
            byte bAdditionalInfoLen,
            byte[] bAdditionalInfo);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_ChangeFileSettingsSDM")]
        private static extern UInt16 phalMfNtag42XDna_ChangeFileSettingsSDM(
            IntPtr pDataParams,
            byte bOption,
            byte bFileNo,
            byte bFileOption,
            byte[] pAccessRights,
            byte bSdmOptions,
            byte[] pSdmAccessRights,
            byte[] pVCUIDOffset,
            byte[] pSDMReadCtrOffset,
            byte[] pPICCDataOffset,
            byte[] pTTPermStatusOffset,
            byte[] pSDMMACInputOffset,
            byte[] pSDMENCOffset,
            byte[] pSDMENCLen,
            byte[] pSDMMACOffset,
            byte[] pSDMReadCtrLimit);

        /// <summary>
        /// Data comes back as a pointer to native memory and a 16-bit length, not in a managed
        /// buffer.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_ReadData")]
        private static extern UInt16 phalMfNtag42XDna_ReadData(
            IntPtr pDataParams,
            byte bOption,
            byte bIns,
            byte bFileNo,
            byte[] pOffset,
            byte[] pLength,
            ref IntPtr ppRxdata,
            ref UInt16 pRxdataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_WriteData")]
        private static extern UInt16 phalMfNtag42XDna_WriteData(
            IntPtr pDataParams,
            byte bOption,
            byte bIns,
            byte bFileNo,
            byte[] pOffset,
            byte[] pTxData,
            byte[] pTxDataLen);

        /// <summary>
        /// SizeConst 2 marshals pFid as a two-byte array, and the FCI comes back as a native
        /// pointer and length.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_IsoSelectFile")]
        private static extern UInt16 phalMfNtag42XDna_IsoSelectFile(
            IntPtr pDataParams,
            byte bOption, 
            byte bSelector, 
            [MarshalAs(UnmanagedType.LPArray, SizeConst=2)]byte[] pFid, 
            byte[] pDFname, 
            byte bDFnameLen,
            byte bExtendedLenApdu, 
            ref IntPtr ppFCI, 
            ref UInt16 pwFCILen);

        /// <summary>
        /// Offset and short file identifier are single bytes, while the byte count and the count
        /// read are 32-bit.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_IsoReadBinary")]
        private static extern UInt16 phalMfNtag42XDna_IsoReadBinary(
            IntPtr pDataParams,
            UInt16 wOption, 
            byte bOffset, 
            byte bSfid, 
            UInt32 dwBytesToRead,
            byte bExtendedLenApdu,
            ref IntPtr pRxBuffer, 
            ref UInt32 pBytesRead);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_IsoUpdateBinary")]
        private static extern UInt16 phalMfNtag42XDna_IsoUpdateBinary(
            IntPtr pDataParams,
            byte bOffset,
            byte bSfid,
            byte bExtendedLenApdu,
            byte[] pData,
            UInt32 dwDataLen);

        /// <summary>
        /// Returns only a pointer, with no length; the managed method takes the length from
        /// SIG_LENGTH.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_ReadSign")]
        private static extern UInt16 phalMfNtag42XDna_ReadSign(
                    IntPtr pDataParams,
                    byte bAddr,
                    ref IntPtr pSignature);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetTagTamperStatus")]
        private static extern UInt16 phalMfNtag42XDna_GetTagTamperStatus(
            IntPtr pDataParams,
            byte[] pRxBuffer,
            ref byte pRxLen);

        /// <summary>
        /// Reads one 16-bit configuration value by identifier; GetVersion, GetCardUID and
        /// ResetAuthentication use identifier 161.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_GetConfig")]
        private static extern UInt16 phalMfNtag42XDna_GetConfig(
            IntPtr pDataParams,
            UInt16 wConfig,
            ref UInt16 pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_SetConfig")]
        private static extern UInt16 phalMfNtag42XDna_SetConfig(
            IntPtr pDataParams,
            UInt16 wConfig,
            UInt16 wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_ResetAuthentication")]
        private static extern UInt16 phalMfNtag42XDna_ResetAuthentication(
            IntPtr pDataParams);


        /// <summary>
        /// Key number and version are taken twice, once for the key store key and once for a RAM
        /// key. The UID length is a byte, the input length is 16 bits and the MAC is written into
        /// pRespMac.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_CalculateMACSDM")]
        private static extern UInt16 phalMfNtag42XDna_CalculateMACSDM(
            IntPtr pDataParams,
            byte bSdmOption,
            UInt16 wSDMMacKeyNo,
            UInt16 wSDMMacKeyVer,
            UInt16 wRamKeyNo,
            UInt16 wRamKeyVer,
            byte[] pUid,
            byte bUidLen,
            byte[] pSDMReadCtr,
            byte[] pIndata,
            UInt16 wInDataLen,
            byte[] pRespMac);

        /// <summary>
        /// The encrypted input length is a UInt16 here, although the managed callers compute it as
        /// a byte.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_DecryptSDMENCFileData")]
        private static extern UInt16 phalMfNtag42XDna_DecryptSDMENCFileData(
            IntPtr pDataParams,
            UInt16 bSdmOption,
            UInt16 wEncKeyNo,
            UInt16 wEncKeyVer,
            UInt16 wRamKeyNo,
            UInt16 wRamKeyVer,
            byte[] pUid,
            byte bUidLen,
            byte[] pSDMReadCtr,
            byte[] pEncdata,
            UInt16 wInDataLen,
            byte[] pPlainData);

        /// <summary>
        /// Decrypts into a caller buffer whose size the call does not receive, so the managed side
        /// fixes it at 16 bytes.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfNtag42XDna_DecryptSDMPICCData")]
        private static extern UInt16 phalMfNtag42XDna_DecryptSDMPICCData(
            IntPtr pDataParams,
            UInt16 wEncKeyNo,
            UInt16 wEncKeyVer,
            byte[] pEncdata,
            UInt16 wEncDataLen,
            byte[] pPlainData);

        public const byte READ_BLOCK_LENGTH = 16;
        public const byte WRITE_BLOCK_LENGTH = 4;
        public const byte COMPWRITE_BLOCK_LENGTH = 16;
        /// <summary>
        /// ReadSign copies exactly this many bytes from the native signature pointer.
        /// </summary>
        public const byte SIG_LENGTH = 56;
        public const byte DES_BLOCK_SIZE = 8;
        public const byte DES_KEY_LENGTH = 16;        

        /// <summary>
        /// Both input lengths come from the arrays, and null gives 0. For example, a 4-byte
        /// pDivInput with a null bPcdCapsIn sends bDivLen 4 and bLenPcdCapsIn 0. The native
        /// argument order places the capabilities length before the capabilities buffer.
        /// </summary>
        public Status_t AuthenticateEv2(byte bFirstAuth, UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer,
                byte bKeyNoCard, byte[] pDivInput, byte[] bPcdCapsIn, out byte[] bPcdCapsOut, out byte[] bPdCapsOut)
        {
            // Output capability buffers are fixed at 6 bytes each; the native call fills them in
            // place, so they must exist before the call.
            bPcdCapsOut = new byte[6];
            bPdCapsOut = new byte[6];

            // Lengths are cast to byte, so a diversification input or capabilities buffer longer
            // than 255 bytes would pass a wrapped length.
            return (Status_t)phalMfNtag42XDna_AuthenticateEv2(m_pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer,
                bKeyNoCard,pDivInput, (byte)((pDivInput == null) ? 0 : pDivInput.Length),
                (byte)((bPcdCapsIn == null) ? 0 : bPcdCapsIn.Length), bPcdCapsIn, bPcdCapsOut, bPdCapsOut);
        }

        /// <summary>
        /// Forwards an option byte and an optional data buffer whose length is taken from the
        /// array.
        /// </summary>
        public Status_t SetConfiguration(byte bOption, byte[] pData)
        {
            Status_t eStatus;
            byte[] pDataInt = null;

            if (pData != null)
            {
                // Copies the caller's data so the native call never works on the caller's array.
                pDataInt = new byte[pData.Length];
                pData.CopyTo(pDataInt, 0);

                // The length is the copy's length cast to byte; for example, a 3-byte input sends
                // 3.
                eStatus = ((Status_t)phalMfNtag42XDna_SetConfiguration(m_pDataParams, bOption, pDataInt, (byte) pDataInt.Length));
            }
            else
            {
                // A null buffer is passed through with length zero.
                eStatus = ((Status_t)phalMfNtag42XDna_SetConfiguration(m_pDataParams, bOption, pData, 0));
            }

            return eStatus;
        }

        /// <summary>
        /// The steps run in a fixed order. It saves configuration 161, runs the native call, reads
        /// 161 again to learn how many bytes are valid, copies that many, then restores the saved
        /// value. For example, if 161 reports 28 after success, pVerInfo has 28 bytes. A reported
        /// value above 33 would make Array.Copy throw, because the source buffer holds only 33
        /// bytes.
        /// </summary>
        public Status_t GetVersion(out byte[] pVerInfo)
        {
            Status_t status;
            // 33 bytes is the largest version block this wrapper accepts; the real length is read
            // back afterwards through configuration 161.
            byte[] pVerInfoInt = new byte[33];
            UInt16 wVerinfoLenAct = 0;
            UInt16 wVerInfoLenOld = 0;
            pVerInfo = null;

            /* Get current length of version information. */
            GetConfig(161, ref wVerInfoLenOld);

            /* Get actual version information. */
            status = (Status_t)phalMfNtag42XDna_GetVersion(m_pDataParams, pVerInfoInt);
            if (status.Equals(Error_Gen.SUCCESS))
            {
                /* On success, get actual length of version information and copy actual
                    version information into output buffer. */
                GetConfig(
                    161,
                    ref wVerinfoLenAct);

                // Only the bytes the native layer reports are copied, so the output length follows
                // configuration 161 and not the 33-byte buffer.
                pVerInfo = new byte[wVerinfoLenAct];
                Array.Copy(pVerInfoInt, pVerInfo, wVerinfoLenAct);
            }

            /* Restore current length of version information. */
            SetConfig(161, wVerInfoLenOld);

            // The restore at the end runs whether or not the command succeeded, and only the
            // native command's status is returned.
            return status;
        }

        /// <summary>
        /// Reads the length from configuration 161 after a successful call. For example, a reported
        /// 7 trims the 10-byte buffer to 7. On failure the length stays 0, so pUid becomes an empty
        /// array and the native status is returned.
        /// </summary>
        public Status_t GetCardUID(out byte[] pUid)
        {
            // Up to 10 bytes are reserved for the UID; it is trimmed to the reported length
            // afterwards.
            pUid = new byte[10];
            UInt16 wUidLenAct = 0;
            Status_t  statusTmp = (Status_t)phalMfNtag42XDna_GetCardUID(
                m_pDataParams,
                pUid);

            // A default Status_t is treated as success here.
            if (statusTmp == new Status_t())
            {
                /* On success, retrieve the length of the UID. */
                statusTmp = GetConfig(
                    161,
                    ref wUidLenAct);
            }

            /* Resize the UID buffer to the actual length. */
            Array.Resize(ref pUid, wUidLenAct);

            // After success, the status returned is the GetConfig status, not the command's.
            return statusTmp;
        }

        /// <summary>
        /// Forwards all key parameters unchanged; the diversification length is the pDivInput
        /// length cast to byte, or 0 when it is null.
        /// </summary>
        public Status_t ChangeKey(
            UInt16 wOption,
            UInt16 wKeyNo,
            UInt16 wKeyVer,
            UInt16 wNewKeyNo,
            UInt16 wNewKeyVer,
            byte bKeyNoCard,
            byte[] pDivInput)
        {

            return (Status_t)phalMfNtag42XDna_ChangeKey(m_pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, (byte)((pDivInput == null) ? 0 : pDivInput.Length));
        }

        /// <summary>
        /// The 16-byte response buffer is reduced to the received length; for example, bRxLen 1
        /// leaves a one-element array.
        /// </summary>
        public Status_t GetKeyVersion(byte bKeyNo, byte bKeySetNo, out byte[] pResponse)
        {
            pResponse = new byte[16];
            byte bRxLen = 0;
            Status_t eStatus = (Status_t)phalMfNtag42XDna_GetKeyVersion(m_pDataParams, bKeyNo, bKeySetNo, pResponse, ref bRxLen);
            // Trimmed to the received length; on failure it becomes empty when the native call
            // leaves the length at 0.
            Array.Resize(ref pResponse, bRxLen);
            return eStatus;
        }

        public Status_t GetFileSettings(byte bFileNo, out byte[] pFSBuffer)
        {
            byte bBufferLen = 0;
            // 35 bytes is the largest settings block this wrapper takes before trimming to the
            // reported length.
            pFSBuffer = new byte[35];
            Status_t eStatus = (Status_t)phalMfNtag42XDna_GetFileSettings(m_pDataParams, bFileNo, pFSBuffer, ref bBufferLen);
            // Array.Resize keeps only the first bBufferLen bytes; for example, 17 reported bytes
            // leave 17 of the 35.
            Array.Resize(ref pFSBuffer, bBufferLen);
            return eStatus;
        }

        public Status_t GetFileCounters(byte bOption, byte bFileNo, out byte[] pFSBuffer)
        {
            byte bRxLen = 0;

            // Counters come back in at most 3 bytes.
            pFSBuffer = new byte[3];
            Status_t eStatus = (Status_t)phalMfNtag42XDna_GetFileCounters(m_pDataParams, bOption, bFileNo, pFSBuffer, ref bRxLen);

            // A zero received length leaves an empty array rather than null.
            Array.Resize(ref pFSBuffer, bRxLen);
            return eStatus;
        }

        /// <summary>
        /// bNumAddArs is forwarded as given and is not derived from pAddArs.Length, so the caller
        /// keeps the two consistent. Whichever array is null is sent as null, and the other is sent
        /// as a copy.
        /// </summary>
        public Status_t ChangeFileSettings(byte bCommMode, byte bFileNo, byte bFileOption, byte[] pAccessRights, byte bNumAddArs, byte[] pAddArs)
        {
            Status_t eStatus;
            byte[] pAccessRightsInt;
            byte[] pAddArsInt;

            // When access rights are null, pAddArs is copied without a null check, so both arrays
            // must not be null at the same time.
            if ((pAccessRights == null))
            {
                pAddArsInt = new byte[(pAddArs.Length)];
                pAddArs.CopyTo(pAddArsInt, 0);
                eStatus = ((Status_t)phalMfNtag42XDna_ChangeFileSettings(m_pDataParams, bCommMode, bFileNo, bFileOption, null, bNumAddArs, pAddArsInt));
            }
            else if((pAddArs == null))
            {
                pAccessRightsInt = new byte[pAccessRights.Length];
                pAccessRights.CopyTo(pAccessRightsInt, 0);
                eStatus = (Status_t)phalMfNtag42XDna_ChangeFileSettings(m_pDataParams, bCommMode, bFileNo, bFileOption, pAccessRightsInt, bNumAddArs, null);
            }
            else
            {
                pAccessRightsInt = new byte[pAccessRights.Length];
                pAddArsInt = new byte[pAddArs.Length];
                pAccessRights.CopyTo(pAccessRightsInt, 0);
                pAddArs.CopyTo(pAddArsInt, 0);
                eStatus = (Status_t)phalMfNtag42XDna_ChangeFileSettings(m_pDataParams, bCommMode, bFileNo, bFileOption, pAccessRightsInt, bNumAddArs, pAddArsInt);
            }
            return eStatus;
        }

        /// <summary>
        /// For example, bCommMode 0x02 with bMfNtag42XDna 1 becomes 0x03, while 0x03 stays 0x03
        /// because bit 0 is already set.
        /// </summary>
        public Status_t ChangeFileSettings(byte bCommMode, byte bMfNtag42XDna, byte bFileNo, byte bFileOption, byte[] pAccessRights, byte bNumAddArs, byte[] pAddArs)
        {
            // A value of 1 sets bit 0 of the communication mode before delegating; other values
            // pass the mode through unchanged.
            if (bMfNtag42XDna == 1)
            {
                bCommMode |= 1;
            }

            return ChangeFileSettings(bCommMode, bFileNo, bFileOption, pAccessRights, bNumAddArs, pAddArs);
        }

        /// <summary>
        /// No lengths are passed for any of the array arguments; bOption, bFileNo, bFileOption and
        /// bSdmOptions are forwarded unchanged.
        /// </summary>
        public Status_t ChangeFileSettingsSDM(
            byte bOption,
            byte bFileNo,
            byte bFileOption,
            byte[] pAccessRights,
            byte bSdmOptions,
            byte[] pSdmAccessRights,
            byte[] pVCUIDOffset,
            byte[] pSDMReadCtrOffset,
            byte[] pPICCDataOffset,
            byte[] pTTPermStatusOffset,
            byte[] pSDMMACInputOffset,
            byte[] pSDMENCOffset,
            byte[] pSDMENCLen,
            byte[] pSDMMACOffset,
            byte[] pSDMReadCtrLimit)
        {
            // Every copy starts as null, so an argument the caller leaves out reaches the native
            // call as null.
            byte[] pAccessRightsInt = null;
            byte[] pSdmAccessRightsInt = null;
            byte[] pVCUIDOffsetInt = null;
            byte[] pSDMReadCtrOffsetInt = null;
            byte[] pPICCDataOffsetInt = null;
            byte[] pTTPermStatusOffsetInt = null;
            byte[] pSDMMACInputOffsetInt = null;
            byte[] pSDMENCOffsetInt = null;
            byte[] pSDMENCLenInt = null;
            byte[] pSDMMACOffsetInt = null;
            byte[] pSDMReadCtrLimitInt = null;

            // Each optional offset buffer is copied only when supplied; null buffers reach the
            // native call as null.
            if (pAccessRights != null)
            {
                pAccessRightsInt = new byte[pAccessRights.Length];
                pAccessRights.CopyTo(pAccessRightsInt, 0);
            }

            if (pSdmAccessRights != null)
            {
                pSdmAccessRightsInt = new byte[pSdmAccessRights.Length];
                pSdmAccessRights.CopyTo(pSdmAccessRightsInt, 0);
            }

            if (pVCUIDOffset != null)
            {
                pVCUIDOffsetInt = new byte[pVCUIDOffset.Length];
                pVCUIDOffset.CopyTo(pVCUIDOffsetInt, 0);
            }

            if (pSDMReadCtrOffset != null)
            {
                pSDMReadCtrOffsetInt = new byte[pSDMReadCtrOffset.Length];
                pSDMReadCtrOffset.CopyTo(pSDMReadCtrOffsetInt, 0);
            }

            if (pPICCDataOffset != null)
            {
                pPICCDataOffsetInt = new byte[pPICCDataOffset.Length];
                pPICCDataOffset.CopyTo(pPICCDataOffsetInt, 0);
            }

            if (pTTPermStatusOffset != null)
            {
                pTTPermStatusOffsetInt = new byte[pTTPermStatusOffset.Length];
                pTTPermStatusOffset.CopyTo(pTTPermStatusOffsetInt, 0);
            }

            if (pSDMMACInputOffset != null)
            {
                pSDMMACInputOffsetInt = new byte[pSDMMACInputOffset.Length];
                pSDMMACInputOffset.CopyTo(pSDMMACInputOffsetInt, 0);
            }

            if (pSDMENCOffset != null)
            {
                pSDMENCOffsetInt = new byte[pSDMENCOffset.Length];
                pSDMENCOffset.CopyTo(pSDMENCOffsetInt, 0);
            }

            if (pSDMENCLen != null)
            {
                pSDMENCLenInt = new byte[pSDMENCLen.Length];
                pSDMENCLen.CopyTo(pSDMENCLenInt, 0);
            }

            if (pSDMMACOffset != null)
            {
                pSDMMACOffsetInt = new byte[pSDMMACOffset.Length];
                pSDMMACOffset.CopyTo(pSDMMACOffsetInt, 0);
            }

            if (pSDMReadCtrLimit != null)
            {
                pSDMReadCtrLimitInt = new byte[pSDMReadCtrLimit.Length];
                pSDMReadCtrLimit.CopyTo(pSDMReadCtrLimitInt, 0);
            }

            // Arguments are passed in the order the native declaration lists them.
            return (Status_t)phalMfNtag42XDna_ChangeFileSettingsSDM(
                    m_pDataParams,
                    bOption,
                    bFileNo,
                    bFileOption,
                    pAccessRightsInt,
                    bSdmOptions,
                    pSdmAccessRightsInt,
                    pVCUIDOffsetInt,
                    pSDMReadCtrOffsetInt,
                    pPICCDataOffsetInt,
                    pTTPermStatusOffsetInt,
                    pSDMMACInputOffsetInt,
                    pSDMENCOffsetInt,
                    pSDMENCLenInt,
                    pSDMMACOffset,
                    pSDMReadCtrLimitInt);
        }

        /// <summary>
        /// pOffset and pLength are forwarded without copying. Data is returned through a native
        /// pointer and a 16-bit length.
        /// </summary>
        public Status_t ReadData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pLength, out byte[] pRxdata)
        {
            IntPtr pPtratRxdata = System.IntPtr.Zero;
            UInt16 bRxdataLen = 0;

            Status_t eStatus = (Status_t)phalMfNtag42XDna_ReadData(m_pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ref pPtratRxdata, ref bRxdataLen);
            // The received data lives in native memory, so it is copied out right away; a zero
            // length gives null instead of an empty array.
            if (bRxdataLen!= 0)
            {
                pRxdata = new byte[bRxdataLen];
                // For example, a reported length of 32 copies 32 bytes from the native pointer
                // into a new managed array.
                System.Runtime.InteropServices.Marshal.Copy(pPtratRxdata, pRxdata, 0, bRxdataLen);
            }
            else
            {
                pRxdata = null;
            }
            return eStatus;
        }

        /// <summary>
        /// The offset, the data and the length are all byte arrays. Each is copied when present and
        /// sent as null otherwise, and pTxDataLen travels as the caller's bytes rather than as a
        /// number.
        /// </summary>
        public Status_t WriteData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen)
        {
            byte[] pTxDataInt = null;
            byte[] pOffsetInt = null;
            byte[] pTxDataLenInt = null;

            if (pTxData != null)
            {
                pTxDataInt = new byte[pTxData.Length];
                pTxData.CopyTo(pTxDataInt, 0);
            }

            if (pOffset != null)
            {
                pOffsetInt = new byte[pOffset.Length];
                pOffset.CopyTo(pOffsetInt, 0);
            }

            if (pTxDataLen != null)
            {
                pTxDataLenInt = new byte[pTxDataLen.Length];
                pTxDataLen.CopyTo(pTxDataLenInt, 0);
            }

            return (Status_t)phalMfNtag42XDna_WriteData(m_pDataParams, bOption, bIns, bFileNo, pOffsetInt, pTxDataInt, pTxDataLenInt);
        }

        /// <summary>
        /// Selects by identifier or DF name and returns the FCI as a managed array; pFid is not
        /// copied.
        /// </summary>
        public Status_t IsoSelectFile(
            byte bOption,
            byte bSelector,
            byte[] pFid,
            byte[] pDFname,
            out byte[] pFCI)
        {
            IntPtr pPtratFCI = System.IntPtr.Zero;
            UInt16 wFCILen = 0;
            // Stays 0 when pDFname is null, so the native call gets a null name with length 0.
            byte bDFnameLen = 0;
            // This overload always uses a short APDU.
            byte bExtendedLenApdu = 0;

            if (pDFname != null)
            {
                // Cast to byte, so a DF name longer than 255 bytes would pass a wrapped length.
                bDFnameLen = (byte)(pDFname.Length);
            }

            Status_t eStatus = (Status_t)phalMfNtag42XDna_IsoSelectFile(m_pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ref pPtratFCI, ref wFCILen);
            // The FCI is copied only when both the pointer and the length are set; otherwise the
            // output is null.
            if ((pPtratFCI != System.IntPtr.Zero) &&
                (wFCILen != 0))
            {
                pFCI = new byte[wFCILen];
                System.Runtime.InteropServices.Marshal.Copy(pPtratFCI, pFCI, 0, wFCILen);
            }
            else
            {
                pFCI = null;
            }

            return eStatus;
        }

        /// <summary>
        /// Same flow as the short overload, but the caller chooses the extended-length flag.
        /// </summary>
        public Status_t IsoSelectFile(
            byte bOption,
            byte bSelector,
            byte[] pFid,
            byte[] pDFname,
            byte bExtendedLenApdu,
            out byte[] pFCI)
        {
            IntPtr pPtratFCI = System.IntPtr.Zero;
            UInt16 wFCILen = 0;
            byte bDFnameLen = 0;

            if (pDFname != null)
            {
                bDFnameLen = (byte)(pDFname.Length);
            }

            Status_t eStatus = (Status_t)phalMfNtag42XDna_IsoSelectFile(m_pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ref pPtratFCI, ref wFCILen);
            if ((pPtratFCI != System.IntPtr.Zero) &&
                (wFCILen != 0))
            {
                pFCI = new byte[wFCILen];
                System.Runtime.InteropServices.Marshal.Copy(pPtratFCI, pFCI, 0, wFCILen);
            }
            else
            {
                pFCI = null;
            }

            return eStatus;
        }

        /// <summary>
        /// bBytesToRead is a byte, so at most 255 bytes can be requested through this overload.
        /// </summary>
        public Status_t IsoReadBinary(UInt16 wOption, byte bOffset, byte bSfid, byte bBytesToRead, out byte[] pRxBuffer)
        {
            IntPtr pPtratRxBuffer = System.IntPtr.Zero;
            UInt32 dwBytesRead = 0;
            // Short APDU only; the byte count is widened to the native 32-bit parameter.
            byte bExtendedLenApdu = 0;

            Status_t eStatus = (Status_t)phalMfNtag42XDna_IsoReadBinary(m_pDataParams, wOption,
                bOffset, bSfid, bBytesToRead,bExtendedLenApdu, ref pPtratRxBuffer, ref dwBytesRead);
            // Checking the pointer as well as the count avoids copying from a null native address.
            if ((pPtratRxBuffer != System.IntPtr.Zero) &&
                (dwBytesRead != 0))
            {
                pRxBuffer = new byte[dwBytesRead];
                // The 32-bit count is cast to int for Marshal.Copy.
                System.Runtime.InteropServices.Marshal.Copy(pPtratRxBuffer, pRxBuffer, 0, (int)dwBytesRead);
            }
            else
            {
                pRxBuffer = null;
            }

            return eStatus;
        }

        /// <summary>
        /// Takes a 32-bit byte count and the caller's extended-length flag, so requests above 255
        /// bytes go through here.
        /// </summary>
        public Status_t IsoReadBinary(UInt16 wOption, byte bOffset, byte bSfid, UInt32 bBytesToRead,byte bExtendedLenApdu, out byte[] pRxBuffer)
        {
            IntPtr pPtratRxBuffer = System.IntPtr.Zero;
            UInt32 dwBytesRead = 0;

            Status_t eStatus = (Status_t)phalMfNtag42XDna_IsoReadBinary(m_pDataParams, wOption,
                bOffset, bSfid, bBytesToRead,bExtendedLenApdu, ref pPtratRxBuffer, ref dwBytesRead);
            if ((pPtratRxBuffer != System.IntPtr.Zero) &&
                (dwBytesRead != 0))
            {
                pRxBuffer = new byte[dwBytesRead];
                System.Runtime.InteropServices.Marshal.Copy(pPtratRxBuffer, pRxBuffer, 0, (int)dwBytesRead);
            }
            else
            {
                pRxBuffer = null;
            }

            return eStatus;
        }

        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte[] pData)
        {
            byte bExtendedLenApdu = 0;
            // The length is cast to byte before widening, so data over 255 bytes passes a wrapped
            // length in this overload; the extended overload below keeps the full length.
            return (Status_t)phalMfNtag42XDna_IsoUpdateBinary(m_pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, (byte)((pData == null) ? 0 : pData.Length));
        }

        /// <summary>
        /// For example, 300 bytes of data send a length of 300 as a UInt32, and null sends 0.
        /// </summary>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid,byte bExtendedLenApdu, byte[] pData)
        {
            return (Status_t)phalMfNtag42XDna_IsoUpdateBinary(m_pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, (UInt32)((pData == null) ? 0 : pData.Length));
        }

        /// <summary>
        /// Forwards bAddr and receives only a pointer to the signature.
        /// </summary>
        public Status_t ReadSign( byte bAddr, out byte[] pSignature)
        {
            IntPtr pPtrtSignature = System.IntPtr.Zero;
            Status_t eStatus = (Status_t)phalMfNtag42XDna_ReadSign(m_pDataParams, bAddr, ref pPtrtSignature);
            // Exactly SIG_LENGTH (56) bytes are copied from the native pointer, and only on
            // success.
            if (eStatus.Equals(Error_Gen.SUCCESS))
            {
                pSignature = new byte[SIG_LENGTH];
                System.Runtime.InteropServices.Marshal.Copy(pPtrtSignature, pSignature, 0, SIG_LENGTH);
            }
            else
            {
                pSignature = null;
            }
            return eStatus;
        }

        public Status_t GetTagTamperStatus(out byte[] pOutBuffer)
        {
            byte bRxLen = 0;
            // The tamper status is read into 2 bytes and then trimmed to the received length.
            pOutBuffer = new byte[2];

            Status_t eStatus = (Status_t)phalMfNtag42XDna_GetTagTamperStatus(
                m_pDataParams,
                pOutBuffer,
                ref bRxLen);

            // For example, a received length of 2 keeps both bytes, and 0 leaves an empty array.
            Array.Resize(ref pOutBuffer, bRxLen);
            return eStatus;
        }

        /// <summary>
        /// Thin pass-through; pValue is updated in place by the native call.
        /// </summary>
        public Status_t GetConfig(UInt16 wConfig, ref UInt16 pValue)
        {
            Status_t eStatus = (Status_t)phalMfNtag42XDna_GetConfig(m_pDataParams, wConfig, ref pValue);
            return eStatus;
        }

        /// <summary>
        /// Writes one 16-bit configuration value; the native status is returned unchanged.
        /// </summary>
        public Status_t SetConfig(UInt16 wConfig, UInt16 wValue)
        {
            Status_t eStatus = (Status_t)phalMfNtag42XDna_SetConfig(m_pDataParams, wConfig, wValue);
            return eStatus;
        }

        /// <summary>
        /// Calls the native reset with no configuration changes.
        /// </summary>
        public Status_t ResetAuthentication()
        {
            return (Status_t)phalMfNtag42XDna_ResetAuthentication(m_pDataParams);
        }

        /// <summary>
        /// With bval 1, the saved value of 161 is restored after the reset. For example, a saved 5
        /// is set to 0xFFFF for the reset and then back to 5. With any other bval, 161 is set to 0
        /// after the reset.
        /// </summary>
        public Status_t ResetAuthentication(byte bval)
        {
            Status_t eStatus;
            UInt16 curVal = 0;
            // When bval is 1, configuration 161 is set to 0xFFFF for the reset; curVal stays 0
            // otherwise and is still written back after the reset.
            UInt16 newVal = 0xFFFF;

            if (bval == 1)
            {
                GetConfig(161, ref curVal);
                SetConfig(161, newVal);
            }
            // The reset sits between the set and the restore, so 161 holds 0xFFFF only for this
            // call.
            eStatus = ResetAuthentication();
            SetConfig(161, curVal);

            return eStatus;
        }

        /// <summary>
        /// Only bSdmOption, the key store key number and version, pUid, pSDMReadCtr, pIndata and
        /// wInDataLen reach the native call. wInDataLen is taken as given rather than from
        /// pIndata.Length, and the UID length is pUid.Length cast to byte.
        /// </summary>
        public Status_t CalculateMACSDM(
           UInt16 wOption,
            byte bSdmOption,
            UInt16 wSDMFileReadKeyNo,
            UInt16 wSDMFileReadKeyVer,
            byte[] pDivInput,
            byte[] pUid,
            byte[] pSDMReadCtr,
            byte[] pIndata,
            UInt16 wInDataLen,
            out byte[] pRespMac)
        {
            // The MAC output is fixed at 8 bytes and filled in place by the native call.
            pRespMac = new byte[8];
           // RAM key number and version are passed as 0, so this overload always uses the key
           // store key.
           return (Status_t)phalMfNtag42XDna_CalculateMACSDM(
              m_pDataParams,
              bSdmOption,
               wSDMFileReadKeyNo,
               wSDMFileReadKeyVer,
               0,
               0,
              pUid,
              (byte)((pUid == null) ? 0 : pUid.Length),
              pSDMReadCtr,
              pIndata,
              wInDataLen,
              pRespMac);
        }

        /// <summary>
        /// Also takes a RAM key number and version and forwards them, with the UID length from
        /// pUid, or 0 when it is null.
        /// </summary>
        public Status_t CalculateMACSDM(
            byte bSdmOption,
            UInt16 wSDMFileReadKeyNo,
            UInt16 wSDMFileReadKeyVer,
            UInt16 wRamKeyNo,
            UInt16 wRamKeyVer,
            byte[] pUid,
            byte[] pSDMReadCtr,
            byte[] pIndata,
            UInt16 wInDataLen,
            out byte[] pRespMac)
        {
            pRespMac = new byte[8];
            return (Status_t)phalMfNtag42XDna_CalculateMACSDM(
               m_pDataParams,
               bSdmOption,
                wSDMFileReadKeyNo,
                wSDMFileReadKeyVer,
                wRamKeyNo,
                wRamKeyVer,
               pUid,
               (byte)((pUid == null) ? 0 : pUid.Length),
               pSDMReadCtr,
               pIndata,
               wInDataLen,
               pRespMac);
        }

        /// <summary>
        /// Uses key store key numbers only, passing 0 for both RAM key arguments.
        /// </summary>
        public Status_t DecryptSDMENCFileData(
            UInt16 bSdmOption,
            UInt16 wEncKeyNo,
            UInt16 wEncKeyVer,
            byte[] pUid,
            byte[] pSDMReadCtr,
            byte[] pEncdata,
            out byte[] pPlainData)
        {
            // Plain text takes the same length as the ciphertext, so the output has one byte per
            // input byte.
            pPlainData = new byte[((pEncdata == null) ? 0 : pEncdata.Length)];
            // For example, 32 encrypted bytes produce a 32-byte pPlainData on success; a null
            // pEncdata gives an empty buffer and length 0.
            Status_t status = (Status_t)phalMfNtag42XDna_DecryptSDMENCFileData(
                        m_pDataParams,
                        bSdmOption,
                        wEncKeyNo,
                        wEncKeyVer,
                        0,
                        0,
                        pUid,
                        (byte)((pUid == null) ? 0 : pUid.Length),
                        pSDMReadCtr,
                        pEncdata,
                        (byte)((pEncdata == null) ? 0 : pEncdata.Length),
                        pPlainData);

            // On any non-default status the partial output is thrown away and null is returned.
            if (!status.Equals(new Status_t()))
            {
                pPlainData = null;
            }
            return status;
        }

        /// <summary>
        /// Same flow as the overload above, but the caller's RAM key number and version are
        /// forwarded instead of 0.
        /// </summary>
        public Status_t DecryptSDMENCFileData(
            UInt16 bSdmOption,
            UInt16 wEncKeyNo,
            UInt16 wEncKeyVer,
            UInt16 wRamKeyNo,
            UInt16 wRamKeyVer,
            byte[] pUid,
            byte[] pSDMReadCtr,
            byte[] pEncdata,
            out byte[] pPlainData)
        {
            pPlainData = new byte[((pEncdata == null) ? 0 : pEncdata.Length)];
            Status_t status = (Status_t)phalMfNtag42XDna_DecryptSDMENCFileData(
                        m_pDataParams,
                        bSdmOption,
                        wEncKeyNo,
                        wEncKeyVer,
                        wRamKeyNo,
                        wRamKeyVer,
                        pUid,
                        (byte)((pUid == null) ? 0 : pUid.Length),
                        pSDMReadCtr,
                        pEncdata,
                        (byte)((pEncdata == null) ? 0 : pEncdata.Length),
                        pPlainData);

            // The success check compares with a default Status_t, in the same way as the overload
            // above.
            if (!status.Equals(new Status_t()))
            {
                pPlainData = null;
            }
            return status;
        }

        /// <summary>
        /// The encrypted input goes to the native call without being copied, and its length is cast
        /// to byte.
        /// </summary>
        public Status_t DecryptSDMPICCData(
            UInt16 wEncKeyNo,
            UInt16 wEncKeyVer,
            byte[] pEncdata,
            out byte[] pPlainData)
        {
            // PICC data decrypts into a fixed 16-byte buffer.
            byte[] pPlainDataInt = new byte[16];
            pPlainData = null;
            Status_t status = (Status_t)phalMfNtag42XDna_DecryptSDMPICCData(
                        m_pDataParams,
                        wEncKeyNo,
                        wEncKeyVer,
                        pEncdata,
                        (byte)((pEncdata == null) ? 0 : pEncdata.Length),
                        pPlainDataInt);
            // The clone is returned whatever the status, so on failure the caller still gets 16
            // bytes that should not be trusted.
            pPlainData = (byte[])pPlainDataInt.Clone();

            return status;
        }
 
        /**
         * Gets the DataParams struct pointer
         */
        public IntPtr m_pDataParams
        {
            get 
            {
                // Only valid once a derived class has allocated and pinned the handle; before that
                // the call throws.
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }

        /// <summary>
        /// Derived classes set this to a pinned handle; m_pDataParams reads its address for every
        /// native call.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        /**
         * Default constructor of this class.
         */
        protected Generic()
        {
           
        }
    }
}
