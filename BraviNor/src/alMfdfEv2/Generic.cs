/*
 * Wraps native card-command functions from the library named by Common.IMPORT_LIBRARY_NAME in
 * managed methods, each returning the native UInt16 result cast to Status_t. Every wrapper passes
 * m_pDataParams as the first native argument. That value is the address of a pinned object that a
 * derived class keeps in m_pDataParamsInt, so that object carries whatever state the native calls
 * share. Outputs come back in one of two ways: a managed buffer of fixed size that is trimmed to a
 * length the native side reports, or a native pointer whose bytes are copied into a new array.
 * GetVersion and GetCardUID also read configuration 0x00A1 through GetConfig to learn how long
 * their result is.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMfdfEv2
{
    /// <summary>
    /// Abstract base that holds the native parameter block handle and every wrapper. A derived
    /// class must allocate m_pDataParamsInt as a pinned handle before any method here is called,
    /// because each one dereferences it through m_pDataParams.
    /// </summary>
    public abstract class Generic
    {
        /// <summary>
        /// Each extern returns a raw UInt16 status that the public wrappers cast to Status_t. Byte
        /// arrays are passed as blittable buffers, so the native side reads from, and writes into,
        /// the same memory the managed array occupies during the call.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_Authenticate(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer,
            Byte bKeyNoCard, byte[] pDivInput, Byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_AuthenticateISO(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer, 
            Byte bKeyNoCard, byte[] pDivInput, Byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_AuthenticateAES(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer,
            Byte bKeyNoCard, byte[] pDivInput, Byte bDivLen);
        /// <summary>
        /// Takes the PCD capability input length separately from its array, and expects two
        /// caller-supplied output arrays for the returned capabilities. AuthenticateEv2 sizes each
        /// of these to 6 bytes.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_AuthenticateEv2(IntPtr pDataParams, Byte bFirstAuth, UInt16 wOption, UInt16 wKeyNo,
            UInt16 wKeyVer, Byte bKeyNoCard, byte[] pDivInput, Byte bDivLen, Byte bLenPcdCapsIn, byte[] bPcdCapsIn,
            byte[] bPcdCapsOut, byte[] bPdCapsOut);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ChangeKeySettings(IntPtr pDataParams, Byte bKeySettings);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetKeySettings(IntPtr pDataParams, byte[] pResponse, ref byte pRespLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ChangeKey(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer,
            UInt16 wNewKeyNo, UInt16 wNewKeyVer, Byte bKeyNoCard, byte[] pDivInput, Byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ChangeKeyEv2(IntPtr pDataParams, UInt16 wOption, UInt16 wOldKeyNo, UInt16 wOldKeyVer,
            UInt16 wNewKeyNo, UInt16 wNewKeyVer, Byte bKeySetNo, Byte bKeyNoCard, byte[] pDivInput, Byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetKeyVersion(IntPtr pDataParams, Byte bKeyNo, Byte bKeySetNo, byte[] pResponse, ref Byte bRxLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_InitializeKeySet(IntPtr pDataParams, byte bKeySetNo, byte bKeyType);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_FinalizeKeySet(IntPtr pDataParams, byte bKeySetNo, byte bKeySetVersion);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_RollKeySet(IntPtr pDataParams, byte bKeySetNumber);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateApplication(IntPtr pDataParams, Byte bOption, byte[] pAid, Byte bKeySettings1, Byte bKeySettings2, Byte bKeySettings3,
        byte[] pKeySetValues, byte[] pISOFileId, byte[] pISODFName, Byte bISODFNameLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateDelegatedApplication(IntPtr pDataParams, byte bOption, byte[] pAid, byte[] pDamParams, Byte bKeySettings1, Byte bKeySettings2, Byte bKeySettings3,
            byte[] bKeySetValues, byte[] pISOFileId, byte[] pISODFName, Byte bISODFNameLen, byte[] pEncK, byte[] pDAMMAC);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_DeleteApplication(IntPtr pDataParams, byte[] pAid);
        /// <summary>
        /// Unlike most list queries here, this one hands back a native pointer plus a count of
        /// identifiers rather than filling a caller buffer, so the wrapper must copy the bytes out.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetApplicationIDs(IntPtr pDataParams, Byte bOption, ref IntPtr ppAidBuff, ref Byte pNumAIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetDFNames(IntPtr pDataParams, byte bOption, byte[] pDFBuffer, ref Byte bSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetDelegatedInfo(IntPtr pDataParams, byte[] pDAMSlot, byte[] bDamSlotVer, byte[] pQuotaLimit, byte[] pFreeBlocks, byte[] pAid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_SelectApplication(IntPtr pDataParams, Byte bOption, byte[] pAid, byte[] pAid2);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_Format(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetVersion(IntPtr pDataParams, byte[] pVerInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_FreeMem(IntPtr pDataParams, byte[] pMemInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_SetConfiguration(IntPtr pDataParams, byte bOption, byte[] pData, byte bDataSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetCardUID(IntPtr pDataParams, byte[] pUid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetFileIDs(IntPtr pDataParams, byte[] pFid, ref Byte bNumFIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetISOFileIDs(IntPtr pDataParams, byte[] pFidBuffer, ref Byte bNumFIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetFileSettings(IntPtr pDataParams, Byte bFileNo, byte[] pFSBuffer, ref Byte bBufferLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ChangeFileSettings(IntPtr pDataParams, Byte bOption, Byte bFileNo, Byte bFileOption, byte[] pAccessRights, Byte bAddInfoLen, byte[] pAddInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateStdDataFile(IntPtr pDataParams, Byte bOption, Byte bFileNo, byte[] pISOFileId,
            Byte bFileOption, byte[] pAccessRights, byte[] pFileSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateBackupDataFile(IntPtr pDataParams, Byte bOption, Byte bFileNo, byte[] pISOFileId,
            Byte bFileOption, byte[] pAccessRights, byte[] pFileSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateValueFile(IntPtr pDataParams, Byte bFileNo, Byte bCommSett, byte[] bAccessRights,
            byte[] bLowerLmit, byte[] bUpperLmit, byte[] bValue, Byte bLimitedCredit);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateLinearRecordFile(IntPtr pDataParams, Byte bOption, Byte bFileNo, byte[] pIsoFileId, Byte bCommSett,
            byte[] pAccessRights, byte[] pRecordSize, byte[] pMaxNoOfRec);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateCyclicRecordFile(IntPtr pDataParams, Byte bOption, Byte bFileNo, byte[] pIsoFileId, Byte bCommSett,
            byte[] pAccessRights, byte[] pRecordSize, byte[] pMaxNoOfRec);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CreateTransactionMacFile(IntPtr pDataParams, UInt16 wOption, Byte bFileNo, Byte bCommSett,
            byte[] pAccessRights, UInt16 wKeyNo, Byte bKeyType, byte[] bTMKey, Byte bTMKeyVer, byte[] pDivInput, Byte bDivInputLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_DeleteFile(IntPtr pDataParams, Byte bFileNo);
        /// <summary>
        /// Read results arrive as a pointer and a 16-bit length rather than in a caller buffer, so
        /// ReadData copies exactly pRxdataLen bytes.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ReadData(IntPtr pDataParams, byte bOption, byte bIns, byte bFileNo,
            byte[] pOffset, byte[] pLength, ref IntPtr ppRxdata, ref UInt16 pRxdataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_WriteData(IntPtr pDataParams, byte bOption, byte bIns, byte bFileNo,
            byte[] pOffset, byte[] pTxData, byte[] pTxDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetValue(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_Credit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_Debit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_LimitedCredit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_WriteRecord(IntPtr pDataParams, byte bCommOption, byte bIns, byte bFileNo,
            byte[] pOffset, byte[] pData, byte[] pDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ReadRecords(IntPtr pDataParams, byte bCommOption, byte bIns, byte bFileId,
            byte[] pRecNo, byte[] pRecCount, byte[] pRecSize, ref IntPtr ppRxdata, ref UInt16 pRxdataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_UpdateRecord(IntPtr pDataParams, byte bCommOption, byte bIns, byte bFileNo, byte[] pRecNo,
            byte[] pOffset, byte[] pData, byte[] pDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ClearRecordFile(IntPtr pDataParams, byte bFileNo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CommitReaderID(IntPtr pDataParams, byte[] bTMRI, byte[] bEncTMRI);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CommitTransaction(IntPtr pDataParams, Byte bOption, byte[] bTMC, byte[] bTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_AbortTransaction(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoSelectFile(IntPtr pDataParams, byte bOption, byte bSelector, byte[] pFid, byte[] pDFname,
            byte bDFnameLen, byte bExtendedLenApdu, ref IntPtr ppFCI, ref UInt16 pwFCILen);
        /// <summary>
        /// Byte count and bytes read are 32-bit here, which is what the extended-length overload of
        /// IsoReadBinary relies on for reads beyond 255 bytes.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoReadBinary(IntPtr pDataParams, UInt16 wOption, byte bOffset, byte bSfid,
            uint dwBytesToRead, byte bExtendedLenApdu, ref IntPtr pRxBuffer, ref uint pBytesRead);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoUpdateBinary(IntPtr pDataParams, byte bOffset, byte bSfid, byte bExtendedLenApdu, byte[] pData,
            uint dwDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoReadRecords(IntPtr pDataParams, UInt16 wOption, byte bRecNo, byte bReadAllFromP1,
            byte bSfid, uint dwBytesToRead, byte bExtendedLenApdu, ref IntPtr ppRxBuffer, ref uint pBytesRead);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoAppendRecord(IntPtr pDataParams, byte bSfid, byte[] pData, uint dwDataLen, byte bExtendedLenApdu);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoUpdateRecord(IntPtr pDataParams, byte bIns, byte bRecNo, byte bSfid,
            byte bRefCtrl, byte[] pData, byte bDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoGetChallenge(IntPtr pDataParams, UInt16 wKeyNo, UInt16 wKeyVer, byte bExtendedLenApdu,
            uint bLe, byte[] pRPICC1);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoExternalAuthenticate(IntPtr pDataParams, byte[] pInput, byte bInputLen,
            byte bExtendedLenApdu, byte[] pDataOut, ref byte pOutLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoInternalAuthenticate(IntPtr pDataParams, byte[] pInput, byte bInputLen,
            byte bExtendedLenApdu, byte[] pDataOut, ref byte pOutLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_IsoAuthenticate(IntPtr pDataParams, UInt16 wKeyNo, UInt16 wKeyVer, byte bKeyNoCard, byte bIsPICCkey);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ResetAuthentication(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GenerateDAMEncKey(
            IntPtr pDataParams,
            UInt16 wKeyNoDAMEnc,
            UInt16 wKeyVerDAMEnc,
            UInt16 wKeyNoAppDAMDefault,
            UInt16 wKeyVerAppDAMDefault,
            Byte bAppDAMDefaultKeyVer,
            byte[] pDAMEncKey);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GenerateDAMMAC(
            IntPtr pDataParams,
            byte bOption,
            UInt16 wKeyNoDAMMAC,
            UInt16 wKeyVerDAMMAC,
            byte[] pAid,
            byte[] pDamParams,
            Byte bKeySettings1,
            Byte bKeySettings2,
            Byte bKeySettings3,
            byte[] pKeySetValues,
            byte[] pISOFileId,
            byte[] pISODFName,
            Byte bISODFNameLen,
            byte[] pEncK,
            byte[] pDAMMAC);
        /// <summary>
        /// Both DF name lengths are declared 16-bit, but the wrapper computes them with a Byte
        /// cast, so they never exceed 255 on this path.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GenerateDAMMACSetConfig(
            IntPtr pDataParams,
            UInt16 wKeyNoDAMMAC,
            UInt16 wKeyVerDAMMAC,
            UInt16 wOldDFNameLen,
            byte[] pOldISODFName,
            UInt16 wNewDFNameLen,
            byte[] pNewISODFName,
            byte[] pDAMMAC);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_CalculateTMV(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNoTMACKey,
            UInt16 wKeyVerTMACKey, UInt16 wRamKeyNo, UInt16 wRamKeyVer, byte[] pDivInput, Byte bDivInputLen,
            byte[] pTMC, byte[] pUid, Byte bUidLen, byte[] pTMI, UInt32 dwTMILen, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_DecryptReaderID(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNoTMACKey,
            UInt16 wKeyVerTMACKey, UInt16 wRamKeyNo, UInt16 wRamKeyVer, byte[] pDivInput, Byte bDivInputLen,
            byte[] pTMC, byte[] pUid, Byte bUidLen, byte[] pEncTMRI, byte[] pTMRIPrev);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ActivateTMICollection(IntPtr pDataParams, Byte bOption, byte[] pTMIBuffer, UInt16 wBufLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_GetTMI(IntPtr pDataParams, ref IntPtr ppTMIBuffer, ref UInt16 wTMILen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ProximityCheck(IntPtr pDataParams, Byte bGenerateRndC, byte[] pRndC, Byte bPps1, Byte bNumSteps, byte[] pUsedRndC);
        /// <summary>
        /// Returns the signature as a native pointer with no length; ReadSign assumes SIG_LENGTH
        /// bytes are available behind it.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_ReadSign(IntPtr pDataParams, byte bAddr,ref IntPtr pSignature);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfdfEv2_SetVCAParams(IntPtr pDataParams, IntPtr pAlVCADataParams);
        /// <summary>
        /// Pinned handle to the native parameter block; it is set and owned by derived classes, and
        /// every native call in this class reads its address.
        /// </summary>
        protected GCHandle m_pDataParamsInt;
        /// <summary>
        /// AddrOfPinnedObject only works on an allocated, pinned GCHandle, so reading this property
        /// before a derived class pins the parameter object fails instead of yielding a usable
        /// pointer.
        /// </summary>
        public IntPtr m_pDataParams { get { return m_pDataParamsInt.AddrOfPinnedObject(); } }
        public const Byte READ_BLOCK_LENGTH = 16;
		public const Byte WRITE_BLOCK_LENGTH = 4;
		/// <summary>
		/// Derived as WRITE_BLOCK_LENGTH times 4, giving 4 * 4 = 16 bytes.
		/// </summary>
		public const Byte COMPWRITE_BLOCK_LENGTH = (WRITE_BLOCK_LENGTH * 4);
		/// <summary>
		/// Number of bytes ReadSign copies from the native signature pointer.
		/// </summary>
		public const Byte SIG_LENGTH = 56;
        public const Byte DES_BLOCK_SIZE = 8;
        public const Byte DES_KEY_LENGTH = 16;
        #region alMfdfEv2 Wrapper

        /// <summary>
        /// The diversification length is computed from the array; a null pDivInput passes length 0,
        /// and the Byte cast keeps only the low 8 bits, so a 300-byte array would be sent as length
        /// 44.
        /// </summary>
        public Status_t Authenticate(UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer, Byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t)phalMfdfEv2_Authenticate(m_pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length));
        }
        /// <summary>
        /// Same argument shaping as Authenticate: the diversification length is derived from
        /// pDivInput, with null giving 0.
        /// </summary>
        public Status_t AuthenticateISO(UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer, Byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t)phalMfdfEv2_AuthenticateISO(m_pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length));
        }
        /// <summary>
        /// Same argument shaping as Authenticate, with the diversification length taken from the
        /// array or 0 for null.
        /// </summary>
        public Status_t AuthenticateAES(UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer, Byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t)phalMfdfEv2_AuthenticateAES(m_pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length));
        }
        /// <summary>
        /// Both capability outputs are allocated at 6 bytes before the call, so the caller always
        /// receives two 6-byte arrays, even when the call fails. The input capability length is
        /// taken from bPcdCapsIn, with null sending length 0 and a null pointer.
        /// </summary>
        public Status_t AuthenticateEv2(Byte bFirstAuth, UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer, Byte bKeyNoCard, 
            byte[] pDivInput, byte[] bPcdCapsIn, out byte[] bPcdCapsOut, out byte[] bPdCapsOut)
        {
            bPcdCapsOut = new byte[6];
            bPdCapsOut = new byte[6];
            return (Status_t)phalMfdfEv2_AuthenticateEv2(m_pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, 
                (Byte)(pDivInput == null ? 0 : pDivInput.Length), (Byte)(bPcdCapsIn == null ? 0 : bPcdCapsIn.Length), bPcdCapsIn, bPcdCapsOut, bPdCapsOut);
        }
        public Status_t ChangeKeySettings(Byte bKeySettings)
        {
            return (Status_t)phalMfdfEv2_ChangeKeySettings(m_pDataParams, bKeySettings);
        }
        /// <summary>
        /// Starts with a 6-byte buffer and resizes it to the length the native call reports. A
        /// reported length of 0 yields an empty array rather than null, and a length above 6 would
        /// grow the array with zero padding.
        /// </summary>
        public Status_t GetKeySettings(out byte[] pResponse)
        {
            pResponse = new byte[6];
            Status_t status;
            byte bRxLen = 0;

            status = (Status_t)phalMfdfEv2_GetKeySettings(m_pDataParams, pResponse, ref bRxLen);
            Array.Resize(ref pResponse, bRxLen);
            return status;
        }
        /// <summary>
        /// Passes the old and new key references straight through; only the diversification length
        /// is derived, with null giving 0.
        /// </summary>
        public Status_t ChangeKey(UInt16 wOption, UInt16 wKeyNo, UInt16 wKeyVer, UInt16 wNewKeyNo,
            UInt16 wNewKeyVer, Byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t)phalMfdfEv2_ChangeKey(m_pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo,
                wNewKeyVer, bKeyNoCard, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length));
        }

        /// <summary>
        /// Same as ChangeKey with an added key set number; the diversification length is again
        /// derived from pDivInput.
        /// </summary>
        public Status_t ChangeKeyEv2(UInt16 wOption, UInt16 wOldKeyNo, UInt16 wOldKeyVer, UInt16 wNewKeyNo,
            UInt16 wNewKeyVer, Byte bKeySetNo, Byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t)phalMfdfEv2_ChangeKeyEv2(m_pDataParams, wOption, wOldKeyNo, wOldKeyVer, wNewKeyNo,
                wNewKeyVer, bKeySetNo, bKeyNoCard, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length));
        }
        /// <summary>
        /// Uses a 16-byte buffer trimmed to the reported length. For example, a reported length of
        /// 1 leaves a 1-byte array, and 0 leaves an empty array.
        /// </summary>
        public Status_t GetKeyVersion(Byte bKeyNo, Byte bKeySetNo, out byte[] pResponse)
        {
            pResponse = new byte[16];
            Status_t status;
            Byte bRxLen = 0;
            status = (Status_t)phalMfdfEv2_GetKeyVersion(m_pDataParams, bKeyNo, bKeySetNo, pResponse, ref bRxLen);
            Array.Resize(ref pResponse, bRxLen);
            return status;
        }

        /// <summary>
        /// Direct pass-through of the key set number and key type.
        /// </summary>
        public Status_t InitializeKeySet(byte bKeySetNo, byte bKeyType)
        {
            return (Status_t)phalMfdfEv2_InitializeKeySet(m_pDataParams, bKeySetNo, bKeyType);
        }

        /// <summary>
        /// Direct pass-through of the key set number and version.
        /// </summary>
        public Status_t FinalizeKeySet(byte bKeySetNo, byte bKeySetVersion)
        {
            return (Status_t)phalMfdfEv2_FinalizeKeySet(m_pDataParams, bKeySetNo, bKeySetVersion);
        }

        /// <summary>
        /// The caller's bIndex is forwarded as the native bKeySetNumber argument.
        /// </summary>
        public Status_t RollKeySet(byte bIndex)
        {
            return (Status_t)phalMfdfEv2_RollKeySet(m_pDataParams, bIndex);
        }
        /// <summary>
        /// The ISO DF name length is derived from pISODFName, with null sending 0; pAid,
        /// pKeySetValues and pISOFileId are forwarded as given, including null.
        /// </summary>
        public Status_t CreateApplication(Byte bOption, byte[] pAid, Byte bKeySettings1, Byte bKeySettings2, Byte bKeySettings3,
			byte[] pKeySetValues, byte[] pISOFileId, byte[] pISODFName)
        {
            return (Status_t)phalMfdfEv2_CreateApplication(m_pDataParams, bOption, pAid, bKeySettings1, bKeySettings2, 
                bKeySettings3, pKeySetValues, pISOFileId, pISODFName, (Byte)(pISODFName == null ? 0 : pISODFName.Length));
        }
        /// <summary>
        /// Although the parameter is named wOption, it is a byte and is sent as the native bOption.
        /// pEncK and pDAMMAC are forwarded unchanged; GenerateDAMEncKey and GenerateDAMMAC below
        /// produce arrays of 32 and 8 bytes that can fill these two arguments.
        /// </summary>
        public Status_t CreateDelegatedApplication(byte wOption, byte[] pAid, byte[] pDamParams, byte bKeySettings1, byte bKeySettings2, byte bKeySettings3,
            byte[] bKeySetValues, byte[] pISOFileId, byte[] pISODFName, byte[] pEncK, byte[] pDAMMAC)
        {
            return (Status_t)phalMfdfEv2_CreateDelegatedApplication(m_pDataParams, wOption, pAid, pDamParams,
                bKeySettings1, bKeySettings2, bKeySettings3, bKeySetValues, pISOFileId, pISODFName,
                (Byte)(pISODFName == null ? 0 : pISODFName.Length), pEncK, pDAMMAC);
        }

		/// <summary>
		/// Forwards the application identifier array unchanged.
		/// </summary>
		public Status_t DeleteApplication(byte[] pAid)
		{
			return (Status_t)phalMfdfEv2_DeleteApplication(m_pDataParams, pAid);
		}

		/// <summary>
		/// The native side reports a count of identifiers, and each one occupies 3 bytes, so count
		/// * 3 bytes are copied. For example, a count of 4 copies 12 bytes. A count of 0 leaves
		/// pAidBuff null whatever the status.
		/// </summary>
		public Status_t GetApplicationIDs(byte bOption, out byte[] pAidBuff)
		{
			Status_t status;
			IntPtr pTempAidBuff = IntPtr.Zero;
			Byte bNumAids = 0;
			status = (Status_t)phalMfdfEv2_GetApplicationIDs(m_pDataParams, bOption, ref pTempAidBuff, ref bNumAids);
			if (bNumAids != 0)
			{
				// bNumAids is a Byte, so the product is at most 255 * 3 = 765 and cannot overflow
				// int.
				pAidBuff = new byte[bNumAids * 3];
				System.Runtime.InteropServices.Marshal.Copy(pTempAidBuff, pAidBuff, 0, bNumAids * 3);
			}
			else { pAidBuff = null; }
			return status;
		}

		/// <summary>
		/// Uses a 21-byte buffer trimmed to the size the native call writes back; a size of 0 gives
		/// an empty array.
		/// </summary>
		public Status_t GetDFNames(byte bOption, out byte[] pDFBuffer)
		{
			pDFBuffer = new byte[21];
			Status_t status;
			byte size = 0;

			status = (Status_t)phalMfdfEv2_GetDFNames(m_pDataParams, bOption, pDFBuffer, ref size);
			Array.Resize(ref pDFBuffer, size);
			return status;
		}

		/// <summary>
		/// The extern takes the slot version as an array, so a 1-byte temporary receives it and its
		/// single byte is copied to the out parameter after the call. The other outputs are
		/// preallocated at 2, 2 and 3 bytes and are returned even if the call fails.
		/// </summary>
		public Status_t GetDelegatedInfo(byte[] pDAMSlot, out byte bDamSlotVer, out byte[] pQuotaLimit, out byte[] pFreeBlocks, out byte[] pAid)
		{
			bDamSlotVer = 0;
			pQuotaLimit = new byte[2];
			pFreeBlocks = new byte[2];
			pAid = new byte[3];
			byte[] tempBuff = new byte[1];
			Status_t status = (Status_t)phalMfdfEv2_GetDelegatedInfo(m_pDataParams, pDAMSlot, tempBuff,
				pQuotaLimit, pFreeBlocks, pAid);
			bDamSlotVer = tempBuff[0];
			return status;
		}

		/// <summary>
		/// Both identifier arrays are forwarded unchanged; pAid2 may be null if the native call
		/// accepts that.
		/// </summary>
		public Status_t SelectApplication(byte bOption, byte[] pAid, byte[] pAid2)
		{
			return (Status_t)phalMfdfEv2_SelectApplication(m_pDataParams, bOption, pAid, pAid2);
		}

		public Status_t Format()
		{
			return (Status_t)phalMfdfEv2_Format(m_pDataParams);
		}
        /// <summary>
        /// Saves the current value of configuration 0x00A1 first and writes it back at the end on
        /// every path, so the caller's setting survives this call. On a status equal to a default
        /// Status_t, the value of 0x00A1 read after the call is used as the result length. For
        /// example, a value of 28 copies the first 28 of the 33 buffer bytes. On any other status,
        /// pVerInfo stays null.
        /// </summary>
        public Status_t GetVersion(out byte[] pVerInfo)
        {
            Status_t status = null;
            byte[] tempVerInfo = new byte[33];
            UInt16 wResultLen = 0, wOldRawMode = 0;
            pVerInfo = null;
            GetConfig(0x00A1, ref wOldRawMode);
            if((status = (Status_t)phalMfdfEv2_GetVersion(m_pDataParams, tempVerInfo)).Equals(new Status_t()))
            {
                // Reads the same configuration a second time, now as the response length; the
                // GetConfig status is not checked.
                GetConfig(0x00A1, ref wResultLen);
                pVerInfo = new byte[wResultLen];
                // Array.Copy throws if wResultLen exceeds the 33-byte temporary buffer.
                Array.Copy(tempVerInfo, pVerInfo, wResultLen);                
            }
            SetConfig(0x00A1, wOldRawMode);
            return status;
        }

		/// <summary>
		/// Always hands back a 3-byte array, allocated before the call, so it is non-null even on
		/// failure.
		/// </summary>
		public Status_t FreeMem(out byte[] pMemInfo)
		{
			pMemInfo = new byte[3];
			return (Status_t)phalMfdfEv2_FreeMem(m_pDataParams, pMemInfo);
		}

		/// <summary>
		/// pData is copied into a fresh array before the call, so anything the native side writes
		/// into the buffer never reaches the caller's array. A null pData throws here, and the
		/// length is cast to byte, keeping only the low 8 bits.
		/// </summary>
		public Status_t SetConfiguration(byte bOption, byte[] pData)
		{
			byte[] pTemp = new byte[pData.Length];
			pData.CopyTo(pTemp, 0);
			return (Status_t)phalMfdfEv2_SetConfiguration(m_pDataParams, bOption, pTemp, (byte)pTemp.Length);
		}

        /// <summary>
        /// Starts with a 20-byte buffer. The final length comes from configuration 0x00A1, read
        /// only when the status compares equal to a default Status_t. On any other status,
        /// wResultLen stays 0 and an empty array is returned.
        /// </summary>
        public Status_t GetCardUID(out byte[] pUid)
        {
            pUid = new byte[20];
            UInt16 wResultLen = 0;
            Status_t status = (Status_t)phalMfdfEv2_GetCardUID(m_pDataParams, pUid);
            if(status == new Status_t())
            {
                // The returned status becomes the GetConfig result, so a failure to read the
                // length replaces the success of the UID call.
                status = GetConfig(0x00A1, ref wResultLen);
            }
            Array.Resize(ref pUid, wResultLen);
            return status;
        }

        /// <summary>
        /// Uses a 32-byte buffer. File identifiers are one byte each, so the reported count is used
        /// directly as the new length; for example, 5 files give a 5-byte array.
        /// </summary>
        public Status_t GetFileIDs(out byte[] pFid)
        {
            byte bNumFids = 0;
            pFid = new byte[32];
            Status_t status = (Status_t)phalMfdfEv2_GetFileIDs(m_pDataParams, pFid, ref bNumFids);
            Array.Resize(ref pFid, bNumFids);
            return status;
        }

        /// <summary>
        /// ISO file identifiers are two bytes each, so the 64-byte buffer is trimmed to count * 2.
        /// For example, 3 identifiers give 6 bytes, and 0 gives an empty array.
        /// </summary>
        public Status_t GetISOFileIDs(out byte[] pFidBuffer)
        {
            Status_t status;
            byte bNumFids = 0;
            pFidBuffer = new byte[64];
            status = (Status_t)phalMfdfEv2_GetISOFileIDs(m_pDataParams, pFidBuffer, ref bNumFids);
            Array.Resize(ref pFidBuffer, bNumFids * 2);
            return status;
        }

        /// <summary>
        /// Uses a 35-byte buffer trimmed to the reported length.
        /// </summary>
        public Status_t GetFileSettings(byte bFileNo, out byte[] pFSBuffer)
        {
            Status_t status;
            byte bBufferLen = 0;
            pFSBuffer = new byte[35];
            status = (Status_t)phalMfdfEv2_GetFileSettings(m_pDataParams, bFileNo, pFSBuffer, ref bBufferLen);
            Array.Resize(ref pFSBuffer, bBufferLen);
            return status;
        }

        /// <summary>
        /// Both arrays are copied before the call so native writes cannot alter the caller's data,
        /// and both must be non-null. bAddInfoLen is passed as given rather than derived from
        /// pAddInfo, so the caller must keep the two consistent.
        /// </summary>
        public Status_t ChangeFileSettings(Byte bOption, Byte bFileNo, Byte bFileOption, byte[] pAccessRights, Byte bAddInfoLen, byte[] pAddInfo)
        {
            byte[] tempAccessRights = new byte[pAccessRights.Length],
                tempAddInfo = new byte[pAddInfo.Length];
            pAccessRights.CopyTo(tempAccessRights,0);
            pAddInfo.CopyTo(tempAddInfo,0);
            return (Status_t)phalMfdfEv2_ChangeFileSettings(m_pDataParams, bOption, bFileNo, bFileOption, tempAccessRights, bAddInfoLen, tempAddInfo);
        }
        /// <summary>
        /// Pure pass-through; the file identifier, access rights and size arrays are forwarded as
        /// given.
        /// </summary>
        public Status_t CreateStdDataFile(Byte bOption, Byte bFileNo, byte[] pISOFileId, Byte bFileOption, byte[] pAccessRights, byte[] pFileSize)
        {
            return (Status_t)phalMfdfEv2_CreateStdDataFile(m_pDataParams, bOption, bFileNo, pISOFileId, bFileOption, pAccessRights, pFileSize);
        }
        /// <summary>
        /// Same argument layout as CreateStdDataFile, forwarded to the backup-file native call.
        /// </summary>
        public Status_t CreateBackupDataFile(Byte bOption, Byte bFileNo, byte[] pISOFileId, Byte bFileOption, byte[] pAccessRights, byte[] pFileSize)
        {
            return (Status_t)phalMfdfEv2_CreateBackupDataFile(m_pDataParams, bOption, bFileNo, pISOFileId, bFileOption, pAccessRights, pFileSize);
        }

        /// <summary>
        /// Limits and initial value are forwarded as arrays exactly as given, with no length check
        /// in this wrapper.
        /// </summary>
        public Status_t CreateValueFile(Byte bFileNo, Byte bCommSett, byte[] bAccessRights,
            byte[] bLowerLmit, byte[] bUpperLmit, byte[] bValue, Byte bLimitedCredit)
        {
            return (Status_t)phalMfdfEv2_CreateValueFile(m_pDataParams, bFileNo, bCommSett, bAccessRights, bLowerLmit,
                bUpperLmit, bValue, bLimitedCredit);
        }

        /// <summary>
        /// Record size and maximum record count are forwarded as byte arrays without validation.
        /// </summary>
        public Status_t CreateLinearRecordFile(Byte bOption, Byte bFileNo, byte[] pIsoFileId, Byte bCommSett, byte[] pAccessRights,
            byte[] pRecordSize, byte[] pMaxNoOfRec)
        {
            return (Status_t)phalMfdfEv2_CreateLinearRecordFile(m_pDataParams, bOption, bFileNo, pIsoFileId, bCommSett,
                pAccessRights, pRecordSize, pMaxNoOfRec);
        }

        /// <summary>
        /// Same argument layout as CreateLinearRecordFile, sent to the cyclic-record native call.
        /// </summary>
        public Status_t CreateCyclicRecordFile(Byte bOption, Byte bFileNo, byte[] pIsoFileId, Byte bCommSett, byte[] pAccessRights,
            byte[] pRecordSize, byte[] pMaxNoOfRec)
        {
            return (Status_t)phalMfdfEv2_CreateCyclicRecordFile(m_pDataParams, bOption, bFileNo, pIsoFileId, bCommSett,
                pAccessRights, pRecordSize, pMaxNoOfRec);
        }

        /// <summary>
        /// Short form: sends option 0, key number 0, no diversification input and length 0.
        /// bTMKeyOption is forwarded as the native key type. The key is copied first, so bTMKey
        /// must be non-null.
        /// </summary>
        public Status_t CreateTransactionMacFile(Byte bFileNo, Byte bCommSett, byte[] pAccessRights,
            Byte bTMKeyOption, byte[] bTMKey, Byte bTMKeyVer)
        {
            byte[] tempKey = new byte[bTMKey.Length];
            bTMKey.CopyTo(tempKey, 0);
            return (Status_t)phalMfdfEv2_CreateTransactionMacFile(m_pDataParams, 0x00, bFileNo, bCommSett, pAccessRights, 0x00, bTMKeyOption, tempKey, bTMKeyVer, null, 0x00);
        }

        /// <summary>
        /// Full form: forwards option and key number, derives the diversification length from
        /// pDivInput (null gives 0), and copies the key before the call.
        /// </summary>
        public Status_t CreateTransactionMacFile(UInt16 wOption, Byte bFileNo, Byte bCommSett, byte[] pAccessRights,
            UInt16 wKeyNo,Byte bTMKeyOption, byte[] bTMKey, Byte bTMKeyVer, byte[] pDivInput)
        {
            byte[] tempKey = new byte[bTMKey.Length];
            bTMKey.CopyTo(tempKey, 0);
            return (Status_t)phalMfdfEv2_CreateTransactionMacFile(m_pDataParams, wOption, bFileNo, bCommSett, pAccessRights, wKeyNo, bTMKeyOption, tempKey, bTMKeyVer, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length));
        }

        /// <summary>
        /// Direct pass-through of the file number.
        /// </summary>
        public Status_t DeleteFile(Byte bFileNo)
        {
            return (Status_t)phalMfdfEv2_DeleteFile(m_pDataParams, bFileNo);
        }

        /// <summary>
        /// pOffset and pLength are forwarded as arrays. The data comes back through a native
        /// pointer, and exactly wRxdataLen bytes are copied out. A length of 0 yields null even
        /// when the status is success.
        /// </summary>
        public Status_t ReadData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset,
            byte[] pLength, out byte[] pRxdata)
        {
            Status_t status;
            IntPtr pTempRxdata = IntPtr.Zero;
            UInt16 wRxdataLen = 0;
            status = ((Status_t)phalMfdfEv2_ReadData(m_pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ref pTempRxdata, ref wRxdataLen));
            if (wRxdataLen != 0)
            {
                pRxdata = new byte[wRxdataLen];
                System.Runtime.InteropServices.Marshal.Copy(pTempRxdata, pRxdata, 0, wRxdataLen);
            }
            else { pRxdata = null; }
            return status;
        }

        /// <summary>
        /// The data is copied so native writes cannot reach the caller's array. pTxDataLen is
        /// forwarded as given rather than computed from pTxData, so the caller keeps the two in
        /// step.
        /// </summary>
        public Status_t WriteData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen)
        {
            byte[] pTemp = new byte[pTxData.Length];
            pTxData.CopyTo(pTemp, 0);
            return (Status_t)phalMfdfEv2_WriteData(m_pDataParams, bOption, bIns, bFileNo, pOffset, pTemp, pTxDataLen);
        }

        /// <summary>
        /// Always returns a 4-byte array, allocated before the call.
        /// </summary>
        public Status_t GetValue(byte bCommOption, byte bFileNo, out byte[] pValue)
        {
            pValue = new byte[4];
            return (Status_t)phalMfdfEv2_GetValue(m_pDataParams, bCommOption, bFileNo, pValue);
        }

        /// <summary>
        /// The value bytes are copied into a fresh array before the call; pValue must be non-null.
        /// </summary>
        public Status_t Credit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            byte[] temp = new byte[pValue.Length];
            pValue.CopyTo(temp, 0);
            return (Status_t)phalMfdfEv2_Credit(m_pDataParams, bCommOption, bFileNo, temp);
        }
        /// <summary>
        /// Same copy-then-call pattern as Credit, sent to the debit native call.
        /// </summary>
        public Status_t Debit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            byte[] temp = new byte[pValue.Length];
            pValue.CopyTo(temp, 0);
            return (Status_t)phalMfdfEv2_Debit(m_pDataParams, bCommOption, bFileNo, temp);
        }

        /// <summary>
        /// Same copy-then-call pattern as Credit, sent to the limited-credit native call.
        /// </summary>
        public Status_t LimitedCredit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            byte[] temp = new byte[pValue.Length];
            pValue.CopyTo(temp, 0);
            return (Status_t)phalMfdfEv2_LimitedCredit(m_pDataParams, bCommOption, bFileNo, temp);
        }

        /// <summary>
        /// The record data is copied before the call, while pOffset and pDataLen are forwarded
        /// unchanged.
        /// </summary>
        public Status_t WriteRecord(byte bCommOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pData, 
            byte[] pDataLen)
        {
            byte[] temp = new byte[pData.Length];
            pData.CopyTo(temp,0);
            return (Status_t)phalMfdfEv2_WriteRecord(m_pDataParams, bCommOption, bIns, bFileNo, pOffset, temp, pDataLen);
        }

        /// <summary>
        /// Follows the same pattern as ReadData: record number, count and size go through as
        /// arrays, and the result is copied from the native pointer using the reported length, or
        /// null when that length is 0.
        /// </summary>
        public Status_t ReadRecords(byte bCommOption, byte bIns, byte bFileId, byte[] pRecNo, byte[] pRecCount,
            byte[] pRecSize, out byte[] pRxdata)
        {

            Status_t status;
            IntPtr pTempRxdata = IntPtr.Zero;
            UInt16 wRxdataLen = 0;
            status = (Status_t)phalMfdfEv2_ReadRecords(m_pDataParams, bCommOption, bIns, bFileId, pRecNo, pRecCount, pRecSize, ref pTempRxdata, ref wRxdataLen);
            if (wRxdataLen != 0)
            {
                pRxdata = new byte[wRxdataLen];
                System.Runtime.InteropServices.Marshal.Copy(pTempRxdata, pRxdata, 0, wRxdataLen);
            }
            else { pRxdata = null; }
            return status;
        }

        /// <summary>
        /// Only the data array is copied; record number, offset and length arrays are forwarded
        /// unchanged.
        /// </summary>
        public Status_t UpdateRecord(byte bCommOption, byte bIns, byte bFileNo, byte[] pRecNo, byte[] pOffset, byte[] pData,
            byte[] pDataLen)
        {
            byte[] tempData = new byte[pData.Length];
            pData.CopyTo(tempData, 0);
            return (Status_t)phalMfdfEv2_UpdateRecord(m_pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, tempData, pDataLen);
        }

        /// <summary>
        /// Direct pass-through of the file number.
        /// </summary>
        public Status_t ClearRecordFile(byte bFileNo)
        {
            return (Status_t)phalMfdfEv2_ClearRecordFile(m_pDataParams, bFileNo);
        }

        /// <summary>
        /// Uses a 16-byte buffer for the encrypted reader identifier. It is handed to the caller
        /// only when the status equals a default Status_t; otherwise bEncTMRI is null.
        /// </summary>
        public Status_t CommitReaderID(byte[] bTMRI, out byte[] bEncTMRI)
        {
            byte[] bEnc = new byte[16];
            Status_t status = (Status_t)phalMfdfEv2_CommitReaderID(m_pDataParams, bTMRI, bEnc);
            bEncTMRI = null;
            if (status.Equals(new Status_t()) && bEnc != null)
                bEncTMRI = bEnc;
            return status;
        }

        /// <summary>
        /// The native call always receives a 4-byte and an 8-byte buffer. When bit 0 of bOption is
        /// clear, both outputs are dropped to null. For example, option 0x01 returns both arrays,
        /// and 0x00 or 0x02 returns neither, whatever the status.
        /// </summary>
        public Status_t CommitTransaction(byte bOption, out byte[] bTMC, out byte[] bTMAC)
        {
            bTMC = new byte[4];
            bTMAC = new byte[8];
            Status_t status =  (Status_t)phalMfdfEv2_CommitTransaction(m_pDataParams, bOption, bTMC, bTMAC);
            if ((bOption & 0x01) == 0)
            {
                bTMC = null;
                bTMAC = null;
            }
            return status;
        }

        /// <summary>
        /// Direct pass-through with no arguments beyond the parameter block.
        /// </summary>
        public Status_t AbortTransaction()
        {
            return (Status_t)phalMfdfEv2_AbortTransaction(m_pDataParams);
        }

        /// <summary>
        /// Always sends extended length 0. The DF name length is derived from pDFname, with null
        /// giving 0 and names over 255 bytes keeping only the low 8 bits. FCI bytes are copied only
        /// when both the pointer and the length are non-zero; otherwise pFCI is null.
        /// </summary>
        public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, 
            out byte[] pFCI)
        {
            Status_t status;
            IntPtr pTempFCI = IntPtr.Zero;
            UInt16 wFCILen = 0;
            Byte bDFNameLen = 0,
                 bExtendedLen = 0;
            if(pDFname != null) { bDFNameLen = (Byte)pDFname.Length; }
            status = (Status_t)phalMfdfEv2_IsoSelectFile(m_pDataParams, bOption, bSelector, pFid, pDFname, bDFNameLen,
                bExtendedLen, ref pTempFCI, ref wFCILen);
            if (pTempFCI != IntPtr.Zero && wFCILen != 0)
            {
                pFCI = new byte[wFCILen];
                System.Runtime.InteropServices.Marshal.Copy(pTempFCI, pFCI, 0, wFCILen);
            }
            else { pFCI = null; }
            return status;
        }

        /// <summary>
        /// Same as the overload above, except that the caller chooses bExtendedLenApdu.
        /// </summary>
        public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname,
            Byte bExtendedLenApdu, out byte[] pFCI)
        {
            Status_t status;
            IntPtr pTempFCI = IntPtr.Zero;
            UInt16 wFCILen = 0;
            Byte bDFNameLen = 0;
            if (pDFname != null) { bDFNameLen = (Byte)pDFname.Length; }
            status = (Status_t)phalMfdfEv2_IsoSelectFile(m_pDataParams, bOption, bSelector,
                pFid, pDFname, bDFNameLen, bExtendedLenApdu, ref pTempFCI, ref wFCILen);
            if (pTempFCI != IntPtr.Zero && wFCILen != 0)
            {
                pFCI = new byte[wFCILen];
                System.Runtime.InteropServices.Marshal.Copy(pTempFCI, pFCI, 0, wFCILen);
            }
            else { pFCI = null; }
            return status;
        }

        /// <summary>
        /// Short form: forces extended length 0 and widens the one-byte read count to the native
        /// 32-bit argument. The result is copied from the native pointer when both the pointer and
        /// the count are non-zero, and is null otherwise.
        /// </summary>
        public Status_t IsoReadBinary(UInt16 wOption, byte bOffset, byte bSfid, byte bBytesToRead,
            out byte[] pRxBuffer)
        {
            Status_t status;
            IntPtr pTempBuffer = IntPtr.Zero;
            uint dwBytesRead = 0;
            Byte bExtendedLen = 0;
            status = (Status_t)phalMfdfEv2_IsoReadBinary(m_pDataParams, wOption, bOffset, bSfid, bBytesToRead,
                bExtendedLen, ref pTempBuffer, ref dwBytesRead);
            if (pTempBuffer != IntPtr.Zero && dwBytesRead != 0)
            {
                pRxBuffer = new byte[dwBytesRead];
                System.Runtime.InteropServices.Marshal.Copy(pTempBuffer, pRxBuffer, 0, (int)dwBytesRead);
            }
            else { pRxBuffer = null; }
            return status;
        }

        /// <summary>
        /// Extended form: the read count is already 32-bit and the extended-length flag comes from
        /// the caller.
        /// </summary>
        public Status_t IsoReadBinary(UInt16 wOption, byte bOffset, byte bSfid, uint bBytesToRead, 
            byte bExtendedLenApdu, out byte[] pRxBuffer)
        {
            Status_t status;
            IntPtr pTempBuffer = IntPtr.Zero;
            uint dwBytesRead = 0;
            status = (Status_t)phalMfdfEv2_IsoReadBinary(m_pDataParams, wOption, bOffset, bSfid, 
                bBytesToRead, bExtendedLenApdu, ref pTempBuffer, ref dwBytesRead);
            if (pTempBuffer != IntPtr.Zero && dwBytesRead != 0)
            {
                pRxBuffer = new byte[dwBytesRead];
                System.Runtime.InteropServices.Marshal.Copy(pTempBuffer, pRxBuffer, 0, (int)dwBytesRead);
            }
            else { pRxBuffer = null; }
            return status;
        }

        /// <summary>
        /// The length is first stored as a Byte and then widened, so data longer than 255 bytes is
        /// sent with a truncated length. For example, a 300-byte array goes out with length 44,
        /// while the whole array is still passed.
        /// </summary>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte[] pData)
        {
            Byte bDataLen = (Byte)pData.Length,
                 bExtendedLen = 0;
            return (Status_t)phalMfdfEv2_IsoUpdateBinary(m_pDataParams, bOffset, bSfid, bExtendedLen, pData, bDataLen);
        }

        /// <summary>
        /// Extended form: the full array length is passed as a 32-bit value, so no truncation
        /// happens.
        /// </summary>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte bExtendedLenApdu, byte[] pData)
        {
            uint bDataLen = (uint)pData.Length;
            return (Status_t)phalMfdfEv2_IsoUpdateBinary(m_pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, bDataLen);
        }

        /// <summary>
        /// Short form with extended length fixed at 0; the result handling matches IsoReadBinary,
        /// with null when nothing is returned.
        /// </summary>
        public Status_t IsoReadRecords(UInt16 wOption, byte bRecNo, byte bReadAllFromP1,
            byte bSfid, byte bBytesToRead, out byte[] pRxBuffer)
        {
            Status_t status;
            IntPtr pTempBuffer = IntPtr.Zero;
            uint dwBytesRead = 0;
            Byte bExtendedLen = 0;
            status = (Status_t)phalMfdfEv2_IsoReadRecords(m_pDataParams, wOption, bRecNo, bReadAllFromP1,
                bSfid, bBytesToRead, bExtendedLen, ref pTempBuffer, ref dwBytesRead);
            if (pTempBuffer != IntPtr.Zero && dwBytesRead != 0)
            {
                pRxBuffer = new byte[dwBytesRead];
                System.Runtime.InteropServices.Marshal.Copy(pTempBuffer, pRxBuffer, 0, (int)dwBytesRead);
            }
            else { pRxBuffer = null; }
            return status;
        }

        /// <summary>
        /// Extended form: takes a 32-bit read count and a caller-chosen extended-length flag.
        /// </summary>
        public Status_t IsoReadRecords(UInt16 wOption, byte bRecNo, byte bReadAllFromP1,
            byte bSfid, uint bBytesToRead, byte bExtendedLenApdu, out byte[] pRxBuffer)
        {
            Status_t status;
            IntPtr pTempBuffer = IntPtr.Zero;
            uint dwBytesRead = 0;
            status = (Status_t)phalMfdfEv2_IsoReadRecords(m_pDataParams, wOption, bRecNo, bReadAllFromP1,
                bSfid, bBytesToRead, bExtendedLenApdu, ref pTempBuffer, ref dwBytesRead);
            if (pTempBuffer != IntPtr.Zero && dwBytesRead != 0)
            {
                pRxBuffer = new byte[dwBytesRead];
                System.Runtime.InteropServices.Marshal.Copy(pTempBuffer, pRxBuffer, 0, (int)dwBytesRead);
            }
            else { pRxBuffer = null; }
            return status;
        }

        /// <summary>
        /// Always sends extended length 0. The data length comes from pData, which must be
        /// non-null.
        /// </summary>
        public Status_t IsoAppendRecord(byte bSfid, byte[] pData)
        {
            Byte bExtendedLen = 0;
            return (Status_t)phalMfdfEv2_IsoAppendRecord(m_pDataParams, bSfid, pData, (uint)pData.Length, bExtendedLen);
        }

        /// <summary>
        /// Same as above, with the extended-length flag supplied by the caller.
        /// </summary>
        public Status_t IsoAppendRecord(byte bSfid, byte bExtendedLenApdu, byte[] pData)
        {
            return (Status_t)phalMfdfEv2_IsoAppendRecord(m_pDataParams, bSfid, pData, (uint)pData.Length, bExtendedLenApdu);
        }

        /// <summary>
        /// Unlike IsoAppendRecord, null data is accepted and sent with length 0; other lengths are
        /// cast to Byte.
        /// </summary>
        public Status_t IsoUpdateRecord(byte bIns, byte bRecNo, byte bSfid, byte bRefCtrl, byte[] pData)
        {
            return (Status_t)phalMfdfEv2_IsoUpdateRecord(m_pDataParams, bIns, bRecNo, bSfid, bRefCtrl, pData, (Byte)(pData == null ? 0 : pData.Length));
        }

        /// <summary>
        /// Always allocates a 16-byte output regardless of bLe, and sends extended length 0.
        /// </summary>
        public Status_t IsoGetChallenge(UInt16 wKeyNo, UInt16 wKeyVer, byte bLe, out byte[] pRPICC1)
        {
            pRPICC1 = new byte[16];
            Byte bExtendedLenApdu = 0;
            return (Status_t)phalMfdfEv2_IsoGetChallenge(m_pDataParams, wKeyNo, wKeyVer, bExtendedLenApdu, bLe, pRPICC1);
        }

        /// <summary>
        /// Same 16-byte output, with a 32-bit expected length and a caller-chosen extended-length
        /// flag.
        /// </summary>
        public Status_t IsoGetChallenge(UInt16 wKeyNo, UInt16 wKeyVer, uint bLe, byte bExtendedLenApdu, out byte[] pRPICC1)
        {
            pRPICC1 = new byte[16];
            return (Status_t)phalMfdfEv2_IsoGetChallenge(m_pDataParams, wKeyNo, wKeyVer, bExtendedLenApdu, bLe, pRPICC1);
        }

        /// <summary>
        /// bInputLen is passed as given, not taken from pInput. The 255-byte output buffer is
        /// trimmed to the reported length, so 0 yields an empty array.
        /// </summary>
        public Status_t IsoExternalAuthenticate(byte[] pInput, byte bInputLen, out byte[] pDataOut)
        {
            byte bOutLen = 0;
            pDataOut = new byte[0xFF];          // length indicator of Iso7816 compliant card is one byte
            byte bExtendedLenApdu = 0;
            Status_t status = (Status_t)phalMfdfEv2_IsoExternalAuthenticate(m_pDataParams, pInput, bInputLen, bExtendedLenApdu, pDataOut, ref bOutLen);
            Array.Resize(ref pDataOut, bOutLen);
            return status;
        }

        /// <summary>
        /// Same as above, with the extended-length flag from the caller.
        /// </summary>
        public Status_t IsoExternalAuthenticate(byte[] pInput, byte bInputLen, byte bExtendedLenApdu, out byte[] pDataOut)
        {
            byte bOutLen = 0;
            pDataOut = new byte[0xFF];          // length indicator of Iso7816 compliant card is one byte
            Status_t status = (Status_t)phalMfdfEv2_IsoExternalAuthenticate(m_pDataParams, pInput, bInputLen, bExtendedLenApdu, pDataOut, ref bOutLen);
            Array.Resize(ref pDataOut, bOutLen);
            return status;
        }

        /// <summary>
        /// Uses a 255-byte output trimmed to the reported length, with extended length fixed at 0;
        /// bInputLen is trusted as given.
        /// </summary>
        public Status_t IsoInternalAuthenticate(byte[] pInput, byte bInputLen, out byte[] pDataOut)
        {
            byte bOutLen = 0;
            pDataOut = new byte[0xFF];
            Byte bExtendedLenApdu = 0;
            Status_t status = (Status_t)phalMfdfEv2_IsoInternalAuthenticate(m_pDataParams, pInput, bInputLen, bExtendedLenApdu, pDataOut, ref bOutLen);
            Array.Resize(ref pDataOut, bOutLen);
            return status;
        }

        /// <summary>
        /// Same as above, with the extended-length flag from the caller.
        /// </summary>
        public Status_t IsoInternalAuthenticate(byte[] pInput, byte bInputLen, byte bExtendedLenApdu, out byte[] pDataOut)
        {
            byte bOutLen = 0;
            pDataOut = new byte[0xFF];
            Status_t status = (Status_t)phalMfdfEv2_IsoInternalAuthenticate(m_pDataParams, pInput, bInputLen, bExtendedLenApdu, pDataOut, ref bOutLen);
            Array.Resize(ref pDataOut, bOutLen);
            return status;
        }

        /// <summary>
        /// Direct pass-through of key references and the flag byte.
        /// </summary>
        public Status_t IsoAuthenticate(UInt16 wKeyNo, UInt16 wKeyVer, byte bKeyNoCard, byte bIsPICCkey)
        {
            return (Status_t)phalMfdfEv2_IsoAuthenticate(m_pDataParams, wKeyNo, wKeyVer, bKeyNoCard, bIsPICCkey);
        }

        /// <summary>
        /// Thin pass-through used by GetVersion and GetCardUID to read configuration 0x00A1. pValue
        /// is written only by the native call.
        /// </summary>
        public Status_t GetConfig(UInt16 wConfig, ref UInt16 pValue)
        {
            return (Status_t)phalMfdfEv2_GetConfig(m_pDataParams, wConfig, ref pValue);
        }

        /// <summary>
        /// Thin pass-through; GetVersion uses it to restore the value it saved.
        /// </summary>
        public Status_t SetConfig(UInt16 wConfig, UInt16 wValue)
        {
            return (Status_t)phalMfdfEv2_SetConfig(m_pDataParams, wConfig, wValue);
        }

        /// <summary>
        /// Direct pass-through with no arguments beyond the parameter block.
        /// </summary>
        public Status_t ResetAuthentication()
        {
            return (Status_t)phalMfdfEv2_ResetAuthentication(m_pDataParams);
        }

        /// <summary>
        /// Always returns a 32-bit... rather, a 32-byte array allocated before the call; its
        /// contents depend on the native result.
        /// </summary>
        public Status_t GenerateDAMEncKey(UInt16 wKeyNoDAMEnc, UInt16 wKeyVerDAMEnc, UInt16 wKeyNoAppDAMDefault,
            UInt16 wKeyVerAppDAMDefault, byte bAppDAMDefaultKeyVer, out byte[] pDAMEncKey)
        {
            pDAMEncKey = new byte[32];
            return (Status_t)phalMfdfEv2_GenerateDAMEncKey(m_pDataParams,
                wKeyNoDAMEnc,
                wKeyVerDAMEnc,
                wKeyNoAppDAMDefault,
                wKeyVerAppDAMDefault,
                bAppDAMDefaultKeyVer,
                pDAMEncKey);
        }

        /// <summary>
        /// Parameters mirror CreateDelegatedApplication, so the same values can be fed to both
        /// calls. The DF name length is derived from pISODFName, with null giving 0, and the MAC
        /// output is 8 bytes.
        /// </summary>
        public Status_t GenerateDAMMAC(byte bOption,
            UInt16 wKeyNoDAMMAC,
            UInt16 wKeyVerDAMMAC,
            byte[] pAid,
            byte[] pDamParams,
            Byte bKeySettings1,
            Byte bKeySettings2,
            Byte bKeySettings3,
            byte[] pKeySetValues,
            byte[] pISOFileId,
            byte[] pISODFName,
            byte[] pEncK,
            out byte[] pDAMMAC)
        {
            pDAMMAC = new byte[8];
            return (Status_t)phalMfdfEv2_GenerateDAMMAC(m_pDataParams,
                bOption,
                wKeyNoDAMMAC,
                wKeyVerDAMMAC,
                pAid,
                pDamParams,
                bKeySettings1,
                bKeySettings2,
                bKeySettings3,
                pKeySetValues,
                pISOFileId,
                pISODFName,
                (Byte)(pISODFName == null ? 0 : pISODFName.Length),
                pEncK,
                pDAMMAC);
        }

        /// <summary>
        /// Both DF name lengths are cast to Byte and then widened to the native 16-bit arguments,
        /// so a null name gives 0 and a 260-byte name gives 4.
        /// </summary>
        public Status_t GenerateDAMMACSetConfig(UInt16 wKeyNoDAMMAC,
            UInt16 wKeyVerDAMMAC,
            byte[] pOldISODFName,
            byte[] pNewISODFName,
            out byte[] pDAMMAC)
        {
            pDAMMAC = new byte[8];
            return (Status_t)phalMfdfEv2_GenerateDAMMACSetConfig(m_pDataParams,
                wKeyNoDAMMAC,
                wKeyVerDAMMAC,
                (Byte)(pOldISODFName == null ? 0 : pOldISODFName.Length),
                pOldISODFName,
                (Byte)(pNewISODFName == null ? 0 : pNewISODFName.Length),
                pNewISODFName,
                pDAMMAC);
        }

        /// <summary>
        /// Always sends 0 for the two RAM key arguments. The diversification, UID and TMI lengths
        /// come from their arrays, with null giving 0; the TMI length is 32-bit, so it is not
        /// truncated. The output is 8 bytes.
        /// </summary>
        public Status_t CalculateTMV(UInt16 wOption, UInt16 wKeyNoTMACKey,
            UInt16 wKeyVerTMACKey, byte[] pDivInput, byte[] pTMC, byte[] pUid, byte[] pTMI, out byte[] pTMV)
        {
            pTMV = new byte[8];
            return (Status_t)phalMfdfEv2_CalculateTMV(m_pDataParams, wOption, wKeyNoTMACKey,
            wKeyVerTMACKey, 0x00, 0x00, pDivInput, (Byte)(pDivInput == null? 0 : pDivInput.Length),
            pTMC, pUid, (Byte)(pUid == null ? 0 : pUid.Length), pTMI,(UInt32)(pTMI == null ? 0: pTMI.Length), pTMV);
        }

        /// <summary>
        /// Same argument shaping as CalculateTMV, with RAM key arguments 0 and lengths derived from
        /// arrays. The decrypted result goes into a 16-byte array.
        /// </summary>
        public Status_t DecryptReaderID(UInt16 wOption, UInt16 wKeyNoTMACKey,
            UInt16 wKeyVerTMACKey, byte[] pDivInput, byte[] pTMC, byte[] pUid, byte[] pEncTMRI, out byte[] pTMRIPrev)
        {
            pTMRIPrev = new byte[16];
            return (Status_t)phalMfdfEv2_DecryptReaderID(m_pDataParams, wOption, wKeyNoTMACKey,
            wKeyVerTMACKey, 0x00, 0x00, pDivInput, (Byte)(pDivInput == null ? 0 : pDivInput.Length),
            pTMC, pUid, (Byte)(pUid == null ? 0 : pUid.Length), pEncTMRI, pTMRIPrev);
        }

        /// <summary>
        /// Always allocates a 14-byte output; pRndC is forwarded unchanged, so its required size is
        /// set by the native side.
        /// </summary>
        public Status_t ProximityCheck(Byte bGenerateRndC, byte[] pRndC,
            Byte bPps1, Byte bNumSteps, out byte[] pUsedRndRC)
        {
            pUsedRndRC = new byte[14];
            return (Status_t)phalMfdfEv2_ProximityCheck(m_pDataParams, bGenerateRndC, pRndC, bPps1, bNumSteps, pUsedRndRC);
        }

        /// <summary>
        /// On a status equal to Error_Gen.SUCCESS, copies exactly SIG_LENGTH (56) bytes from the
        /// returned pointer. On any other status, pSignature is null and the pointer is not read.
        /// </summary>
        public Status_t ReadSign(byte bAddr, out byte[] pSignature)
        {
            IntPtr pTempSig = IntPtr.Zero;
            Status_t status = (Status_t)phalMfdfEv2_ReadSign(m_pDataParams, bAddr, ref pTempSig);
            if(status.Equals(Error_Gen.SUCCESS))
            {
                pSignature = new byte[SIG_LENGTH];
                System.Runtime.InteropServices.Marshal.Copy(pTempSig, pSignature, 0, SIG_LENGTH);
            }
            else
            {
                pSignature = null;
            }
            return status;
        }

        /// <summary>
        /// Forwards a caller-supplied native pointer as-is. The wrapper neither validates it nor
        /// takes ownership of it.
        /// </summary>
        public Status_t SetVCAParams(IntPtr pAlVCADataParams)
        {
            return (Status_t)phalMfdfEv2_SetVCAParams(m_pDataParams, pAlVCADataParams);
        }
        #endregion alMfdfEv2 Wrapper
    }
}
