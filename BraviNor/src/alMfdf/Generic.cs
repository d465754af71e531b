/*
 * Exposes a native library's phalMfdf card functions as managed methods that return the native
 * ushort result cast to Status_t. Every wrapper reads m_pDataParams, the address of a pinned
 * parameter block, and passes it as the first native argument. The block must already be allocated
 * and pinned in m_pDataParamsInt by a derived class. Outputs come back in one of two ways. In the
 * first, the wrapper preallocates a fixed-size managed buffer for native code to fill, then trims
 * it to the count the call reports. In the second, native code hands back a pointer and a length,
 * and the wrapper copies those bytes into a new managed array. Optional input arrays have their
 * lengths derived here, with null mapped to zero.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMfdf
{
    /// <summary>
    /// Abstract base that holds the native parameter handle and the wrappers; it never allocates
    /// m_pDataParamsInt itself, so a derived class must set it before any wrapper is called.
    /// </summary>
    public abstract class Generic
    {
        /* length defines */
        public const byte READ_BLOCK_LENGTH = 16;
        public const byte WRITE_BLOCK_LENGTH = 4;
        public const byte COMPWRITE_BLOCK_LENGTH = 16;
        public const byte DES_BLOCK_SIZE = 8;
        public const byte DES_KEY_LENGTH = 16;

        /// <summary>
        /// Handle to the native parameter structure. It must be allocated with GCHandleType.Pinned,
        /// because m_pDataParams calls AddrOfPinnedObject on it each time a wrapper runs.
        /// </summary>
        protected System.Runtime.InteropServices.GCHandle m_pDataParamsInt;

        #region DLLImports
        /* DLL Imports */      
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_Authenticate(IntPtr pDataParams, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen);
        /// <summary>
        /// Each import returns a ushort status that the wrappers cast to Status_t without checking
        /// it. The byte[] arguments are blittable, so the marshaller passes a pointer to the
        /// managed array data for the length of the call, and whatever native code writes into them
        /// is visible afterwards.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_AuthenticateISO(IntPtr pDataParams, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_AuthenticateAES(IntPtr pDataParams, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ChangeKeySettings(IntPtr pDataParams, byte bKeySettings);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetKeySettings(IntPtr pDataParams, byte[] pResponse);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ChangeKey(IntPtr pDataParams, ushort wOption, ushort wKeyNo, ushort wKeyVer, ushort wNewKeyNo, ushort bNewKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetKeyVersion(IntPtr pDataParams, byte bKeyNo, byte[] pResponse);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CreateApplication(IntPtr pDataParams, byte bOption, byte[] pAid, byte bKeySettings1, byte bKeySettings2, byte[] pISOFileId, byte[] pISODFName, byte bISODFNameLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_DeleteApplication(IntPtr pDataParams, byte[] pAid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetApplicationIDs(IntPtr pDataParams, byte[] pAidBuff, ref byte pNumAIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetDFNames(IntPtr pDataParams, byte bOption, byte[] pDFBuffer, ref byte bSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_SelectApplication(IntPtr pDataParams, byte[] pAppId);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_FormatPICC(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetVersion(IntPtr pDataParams, byte[] pVerInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_FreeMem(IntPtr pDataParams, byte[] pMemInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_SetConfiguration(IntPtr pDataParams, byte bOption, byte[] pData, byte bDataSize);
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phalMfdf_GetCardUID(IntPtr pDataParams, byte[] pUid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetFileIDs(IntPtr pDataParams, byte[] pFid, ref byte bNumFIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetISOFileIDs(IntPtr pDataParams, byte[] pFidBuffer, ref byte bNumFIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetFileSettings(IntPtr pDataParams, byte bFileNo, byte[] pFSBuffer, ref byte bBufferLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ChangeFileSettings(IntPtr pDataParams, byte bOption, byte bFileNo, byte bCommSett, byte[] pAccessRights);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CreateStdDataFile(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pISOFileId, byte bCommSett, byte[] pAccessRights, byte[] pFileSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CreateBackupDataFile(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pISOFileId, byte bCommSett, byte[] pAccessRights, byte[] pFileSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CreateValueFile(IntPtr pDataParams, byte bFileNo, byte bCommSett, byte[] bAccessRights, byte[] bLowerLmit, byte[] bUpperLmit, byte[] bValue, byte bLimitedCredit);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CreateLinearRecordFile(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pIsoFileId, byte bCommSett, byte[] pAccessRights, byte[] pRecordSize, byte[] pMaxNoOfRec);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CreateCyclicRecordFile(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pIsoFileId, byte bCommSett, byte[] pAccessRights, byte[] pRecordSize, byte[] pMaxNoOfRec);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_DeleteFile(IntPtr pDataParams, byte bFileNo);
        /// <summary>
        /// Unlike the byte[] outputs, ppRxdata and pRxdataLen receive a pointer to memory that
        /// native code supplies, together with its length. The managed wrapper copies from that
        /// pointer instead of giving it to callers.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ReadData(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pOffset, byte[] pLength, ref IntPtr ppRxdata, ref ushort pRxdataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_WriteData(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetValue(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_Credit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_Debit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_LimitedCredit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_WriteRecord(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pOffset, byte[] pData, byte[] pDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ReadRecords(IntPtr pDataParams, byte bOption, byte bFileNo, byte[] pOffset, byte[] pNumRec, byte[] pRecSize, ref IntPtr ppRxdata, ref ushort pRxdataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ClearRecordFile(IntPtr pDataParams, byte bFileNo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_CommitTransaction(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_AbortTransaction(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoSelectFile(IntPtr pDataParams, byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, byte DFnameLen, ref IntPtr ppFCI, ref ushort pwFCILen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoReadBinary(IntPtr pDataParams, ushort wOption, byte bOffset, byte bSfid, byte bBytesToRead, ref IntPtr pRxBuffer, ref ushort bBytesRead);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoUpdateBinary(IntPtr pDataParams, byte bOffset, byte bSfid, byte[] pData, byte bDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoReadRecords(IntPtr pDataParams, ushort wOption, byte bRecNo, byte bReadAllFromP1, byte bSfid, byte bBytesToRead, ref IntPtr pRxBuffer, ref ushort bBytesRead);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoAppendRecord(IntPtr pDataParams, byte bSfid, byte[] pData, byte bDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoGetChallenge(IntPtr pDataParams, ushort wKeyNo, ushort wKeyVer, byte bLe, byte[] pRPICC1);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoExternalAuthenticate(IntPtr pDataParams, byte[] pInput, byte bInputLen, byte[] pDataOut, ref byte pOutLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoInternalAuthenticate(IntPtr pDataParams, byte[] pInput, byte bInputLen, byte[] pDataOut, ref byte pOutLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_IsoAuthenticate(IntPtr pDataParams, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte isPICCkey);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_GetConfig(IntPtr pDataParams, ushort wConfig, ref ushort pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_SetConfig(IntPtr pDataParams, ushort wConfig, ushort wValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_ResetAuthStatus(IntPtr pDataParams);
        #endregion DLLImports

        public Status_t Authenticate(ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput)
        {
            // A null pDivInput is sent with length 0. Otherwise the array length is cast to byte,
            // so lengths are carried exactly only up to 255; for example, 256 becomes 0.
            return (Status_t)phalMfdf_Authenticate(m_pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (byte)(pDivInput == null ? 0 : pDivInput.Length));
        }

        public Status_t AuthenticateISO(ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput)
        {
            // Derives the diversification length in the same way as Authenticate, with null giving
            // 0 and the length truncated to a byte.
            return (Status_t)phalMfdf_AuthenticateISO(m_pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (byte)(pDivInput == null ? 0 : pDivInput.Length));
        }

        public Status_t AuthenticateAES(ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput)
        {
            // Derives the diversification length in the same way as Authenticate, with null giving
            // 0 and the length truncated to a byte.
            return (Status_t)phalMfdf_AuthenticateAES(m_pDataParams, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (byte)(pDivInput == null ? 0 : pDivInput.Length));
        }

        public Status_t ChangeKeySettings(byte bKeySettings)
        {
            return (Status_t)phalMfdf_ChangeKeySettings(m_pDataParams, bKeySettings);
        }

        public Status_t GetKeySettings(out byte[] pResponse)
        {
            // A fixed 2-byte buffer is allocated before the call for the native side to fill. It
            // is returned at that size whatever the status.
            pResponse = new byte[2];
            return (Status_t)phalMfdf_GetKeySettings(m_pDataParams, pResponse);
        }

        public Status_t ChangeKey(ushort wOption, ushort wKeyNo, ushort wKeyVer, ushort wNewKeyNo, ushort bNewKeyVer, byte bKeyNoCard, byte[] pDivInput)
        {
            // Both key numbers and versions are passed through as given. Only the diversification
            // length is derived here, as 0 for null or the array length cast to byte.
            return (Status_t)phalMfdf_ChangeKey(m_pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, bNewKeyVer, bKeyNoCard, pDivInput, (byte)(pDivInput == null ? 0 : pDivInput.Length));
        }

        public Status_t GetKeyVersion(byte bKeyNo, out byte[] pResponse)
        {
            // A 1-byte output buffer is preallocated, and the native call writes the key version
            // into it.
            pResponse = new byte[1];
            return (Status_t)phalMfdf_GetKeyVersion(m_pDataParams, bKeyNo, pResponse);
        }

        public Status_t CreateApplication(byte bOption, byte[] pAid, byte bKeySettings1, byte bKeySettings2, byte[] pISOFileId, byte[] pISODFName)
        {
            // pISODFName may be null, which sends length 0. pAid and pISOFileId are passed through
            // unchanged, with no length sent alongside them.
            return (Status_t)phalMfdf_CreateApplication(m_pDataParams, bOption, pAid, bKeySettings1, bKeySettings2, pISOFileId, pISODFName, (byte)(pISODFName == null ? 0 : pISODFName.Length));
        }

        public Status_t DeleteApplication(byte[]pAid)
        {
            return (Status_t)phalMfdf_DeleteApplication(m_pDataParams, pAid);
        }

        public Status_t GetApplicationIDs(out byte[] pAidBuff)
        {
            // Holds up to 32 three-byte entries (96 / 3) before trimming.
            pAidBuff = new byte[96];

            Status_t status;
            byte bRXlen = 0;

            // bRXlen starts at 0, so if the native call leaves it untouched the resize below
            // yields an empty array.
            status = (Status_t)phalMfdf_GetApplicationIDs(m_pDataParams, pAidBuff, ref bRXlen);

            // Trims to 3 bytes per reported entry; for example, bRXlen = 4 keeps 12 bytes. The
            // resize runs whatever the returned status.
            Array.Resize(ref pAidBuff, 3 * bRXlen);

            return status;
        }

        public Status_t GetDFNames(byte bOption, out byte[] pDFBuffer)
        {
            // A 21-byte buffer is preallocated. Unlike GetApplicationIDs, the reported value is
            // used as a byte count, not an entry count.
            pDFBuffer = new byte[21];

            Status_t status;
            byte bAIDlen = 0;
            status = (Status_t)phalMfdf_GetDFNames(m_pDataParams, bOption, pDFBuffer, ref bAIDlen);

            // Keeps exactly bAIDlen bytes; a count left at 0 gives an empty array.
            Array.Resize(ref pDFBuffer, bAIDlen);

            return status;
        }

        public Status_t SelectApplication(byte[] pAppId)
        {
            // Passes pAppId through with no length argument, so its size is left for the native
            // side to expect.
            return (Status_t)phalMfdf_SelectApplication(m_pDataParams, pAppId);
        }

        public Status_t FormatPICC()
        {
            return (Status_t)phalMfdf_FormatPICC(m_pDataParams);
        }

        public Status_t GetVersion(out byte[] pVerInfo)
        {
            // A fixed 28-byte buffer is preallocated for the version data and is returned at that
            // size, with no trimming.
            pVerInfo = new byte[28];

            return (Status_t)phalMfdf_GetVersion(m_pDataParams, pVerInfo);
        }

        public Status_t FreeMem(out byte[] pMemInfo)
        {
            // A 3-byte buffer is preallocated for the native call to fill and is not resized
            // afterwards.
            pMemInfo = new byte[3];

            return (Status_t)phalMfdf_FreeMem(m_pDataParams, pMemInfo);
        }

        public Status_t SetConfiguration(byte bOption, byte[] pData)
        {
            // pData.Length is read directly, so a null pData throws before the native call, and
            // lengths above 255 are truncated by the byte cast.
            return (Status_t)phalMfdf_SetConfiguration(m_pDataParams, bOption, pData, (byte)pData.Length);
        }

        public Status_t GetCardUID(out byte[] pUid)
        {
            // A fixed 7-byte buffer is preallocated for the UID and is returned at that size, with
            // no trimming.
            pUid = new byte[7];

            return (Status_t)phalMfdf_GetCardUID(m_pDataParams, pUid);
        }

        public Status_t GetFileIDs(out byte[] pFid)
        {
            byte numFiles = 0;

            // Room for 32 one-byte file numbers. The reported count is used directly as the byte
            // length below.
            pFid = new byte[32];

            Status_t status = (Status_t)phalMfdf_GetFileIDs(m_pDataParams, pFid, ref numFiles);

            // Keeps numFiles bytes; for example, 5 files keeps 5 bytes, and a count left at 0
            // gives an empty array.
            Array.Resize(ref pFid, numFiles);

            return status;
        }

        public Status_t GetISOFileIDs(out byte[] pFidBuffer)
        {
            Status_t status; 
            byte bRxLen = 0;

            // Room for 32 two-byte ISO file identifiers (64 / 2).
            pFidBuffer = new byte[64];

            status = (Status_t)phalMfdf_GetISOFileIDs(m_pDataParams, pFidBuffer, ref bRxLen); 

            // The reported value counts identifiers, not bytes, so it is doubled; for example,
            // bRxLen = 3 keeps 6 bytes.
            Array.Resize(ref pFidBuffer, bRxLen * 2);

            return status;
        }

        public Status_t GetFileSettings(byte bFileNo, out byte[] pFSBuffer)
        {
            Status_t status;
            byte bFSBufLen = 0;

            // A 17-byte buffer is preallocated. The native side reports how many bytes it filled
            // through bFSBufLen.
            pFSBuffer = new byte[17];

            status = (Status_t)phalMfdf_GetFileSettings(m_pDataParams, bFileNo, pFSBuffer, ref bFSBufLen);

            // Trims to the reported byte count even when the call fails; a count left at 0 gives
            // an empty array.
            Array.Resize(ref pFSBuffer, bFSBufLen);

            return status;
        }

        public Status_t ChangeFileSettings(byte bOption, byte bFileNo, byte bCommSett, byte[] pAccessRights)
        {
            // pAccessRights is passed through unchanged, so the caller must supply it in the
            // layout the native function reads.
            return (Status_t)phalMfdf_ChangeFileSettings(m_pDataParams, bOption, bFileNo, bCommSett, pAccessRights);
        }

        public Status_t CreateStdDataFile(byte bOption, byte bFileNo, byte[] pISOFileId, byte bCommSett, byte[] pAccessRights, byte[] pFileSize)
        {
            // Offset-free create call: pFileSize and pAccessRights are byte arrays passed
            // unchanged, and no lengths are derived for them here.
            return (Status_t)phalMfdf_CreateStdDataFile(m_pDataParams, bOption, bFileNo, pISOFileId, bCommSett, pAccessRights, pFileSize);
        }

        public Status_t CreateBackupDataFile(byte bOption, byte bFileNo, byte[] pISOFileId, byte bCommSett, byte[] pAccessRights, byte[] pFileSize)
        {
            // Takes the same arguments as CreateStdDataFile and forwards them unchanged to the
            // backup-file import.
            return (Status_t)phalMfdf_CreateBackupDataFile(m_pDataParams, bOption, bFileNo, pISOFileId, bCommSett, pAccessRights, pFileSize);
        }

        public Status_t CreateValueFile(byte bFileNo, byte bCommSett, byte[] bAccessRights, byte[] bLowerLmit, byte[] bUpperLmit, byte[] bValue, byte bLimitedCredit)
        {
            // The limits, the initial value and the access rights are caller-built byte arrays;
            // none is checked or sized here.
            return (Status_t)phalMfdf_CreateValueFile(m_pDataParams, bFileNo, bCommSett, bAccessRights, bLowerLmit, bUpperLmit, bValue, bLimitedCredit);
        }

        public Status_t CreateLinearRecordFile(byte bOption, byte bFileNo, byte[] pIsoFileId, byte bCommSett, byte[] pAccessRights, byte[] pRecordSize, byte[] pMaxNoOfRec)
        {
            // Record size and maximum record count go to the native side as caller-built byte
            // arrays.
            return (Status_t)phalMfdf_CreateLinearRecordFile(m_pDataParams, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec);
        }

        public Status_t CreateCyclicRecordFile(byte bOption, byte bFileNo, byte[] pIsoFileId, byte bCommSett, byte[] pAccessRights, byte[] pRecordSize, byte[] pMaxNoOfRec)
        {
            // Takes the same argument layout as CreateLinearRecordFile and forwards it to the
            // cyclic-record import.
            return (Status_t)phalMfdf_CreateCyclicRecordFile(m_pDataParams, bOption, bFileNo, pIsoFileId, bCommSett, pAccessRights, pRecordSize, pMaxNoOfRec);
        }

        public Status_t DeleteFile(byte bFileNo)
        {
            return (Status_t)phalMfdf_DeleteFile(m_pDataParams, bFileNo);
        }

        public Status_t ReadData(byte wOption, byte bFileNo, byte[] pOffset, byte[] pLength, out byte[] pRxdata)
        {
            Status_t status;
            // pArray and arraySize start at zero, so if the native call sets neither, the
            // zero-length branch below is taken.
            IntPtr pArray = IntPtr.Zero;
            
            ushort arraySize = 0;

            // Offset and length are passed as caller-encoded byte arrays. The native side returns
            // the read data only through the pointer and length pair.
            status = (Status_t)phalMfdf_ReadData(m_pDataParams, wOption, bFileNo, pOffset, pLength, ref pArray, ref arraySize);
            // Only the length is tested here; any non-zero length leads to a copy of that many
            // bytes from pArray.
            if (arraySize != 0)
            {
                pRxdata = new byte[arraySize];
                // Copies the bytes into managed memory, so the returned array does not depend on
                // the native buffer after the call.
                Marshal.Copy(pArray, pRxdata, 0, (int)arraySize);
            }
            else
            {
                // A zero length yields null rather than an empty array, so callers must test for
                // null even when the status is success.
                pRxdata = null;
            }

            return status;
        }

        public Status_t WriteData(byte wOption, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen)
        {
            // Both the offset and the data length are caller-encoded byte arrays. Unlike the ISO
            // write wrappers, nothing is derived from pTxData.Length.
            return (Status_t)phalMfdf_WriteData(m_pDataParams, wOption, bFileNo, pOffset, pTxData, pTxDataLen);
        }

        public Status_t GetValue(byte bCommOption, byte bFileNo, out byte[] pValue)
        {
            // A fixed 4-byte buffer is preallocated for the value and is returned untrimmed.
            pValue = new byte[4];

            return (Status_t)phalMfdf_GetValue(m_pDataParams, bCommOption, bFileNo, pValue);
        }

        public Status_t Credit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            // pValue is a caller-built byte array passed unchanged; no size is checked here.
            return (Status_t)phalMfdf_Credit(m_pDataParams, bCommOption, bFileNo, pValue);
        }

        public Status_t Debit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            // pValue is a caller-built byte array passed unchanged, as in Credit.
            return (Status_t)phalMfdf_Debit(m_pDataParams, bCommOption, bFileNo, pValue);
        }

        public Status_t LimitedCredit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            // pValue is a caller-built byte array passed unchanged, as in Credit.
            return (Status_t)phalMfdf_LimitedCredit(m_pDataParams, bCommOption, bFileNo, pValue);
        }

        public Status_t WriteRecord(byte bCommOption, byte bFileNo, byte[] pOffset, byte[] pData, byte[] pDataLen)
        {
            // Offset and length are caller-encoded byte arrays, as in WriteData.
            return (Status_t)phalMfdf_WriteRecord(m_pDataParams, bCommOption, bFileNo, pOffset, pData, pDataLen);
        }

        public Status_t ReadRecords(byte bCommOption, byte bFileNo, byte[] pOffset, byte[] pNumRec, byte[] pRecSize, out byte[] pRxdata)
        {
            Status_t status;
            IntPtr pArray = IntPtr.Zero;

            ushort arraySize = 0;

            // Same pointer and length output pattern as ReadData, with the record offset, count
            // and size passed as caller-encoded arrays.
            status = (Status_t)phalMfdf_ReadRecords(m_pDataParams, bCommOption, bFileNo, pOffset, pNumRec, pRecSize, ref pArray, ref arraySize);
            // As in ReadData, only the length decides whether bytes are copied; a zero length
            // returns null.
            if (arraySize != 0)
            {
                pRxdata = new byte[arraySize];
                Marshal.Copy(pArray, pRxdata, 0, (int)arraySize);
            }
            else
            {
                pRxdata = null;
            }

            return status;
        }

        public Status_t ClearRecordFile(byte bFileNo)
        {
            return (Status_t)phalMfdf_ClearRecordFile(m_pDataParams, bFileNo);
        }

        public Status_t CommitTransaction()
        {
            // Takes no arguments beyond the parameter block; the native status is the only result.
            return (Status_t)phalMfdf_CommitTransaction(m_pDataParams);
        }

        public Status_t AbortTransaction()
        {
            // Takes no arguments beyond the parameter block, like CommitTransaction.
            return (Status_t)phalMfdf_AbortTransaction(m_pDataParams);
        }

        public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, out byte[] pFCI)
        {
            Status_t status;
            IntPtr pArray = IntPtr.Zero;

            ushort arraySize = 0;

            // A null pDFname sends length 0. Otherwise its length is cast to byte, so only names
            // up to 255 bytes keep their exact length.
            byte dFnameLen = 0;
            if (pDFname != null)
                dFnameLen = (byte)pDFname.Length;
             
            status = (Status_t)phalMfdf_IsoSelectFile(m_pDataParams, bOption, bSelector, pFid, pDFname, dFnameLen, ref pArray, ref arraySize);
            // Both the pointer and the length must be non-zero before copying. Otherwise pFCI is
            // null whatever the status.
            if (pArray != IntPtr.Zero && arraySize != 0)
            {
                pFCI = new byte[arraySize];
                Marshal.Copy(pArray, pFCI, 0, (int)arraySize);
            }
            else
            {
                pFCI = null;
            }

            return status;
        }

        public Status_t IsoReadBinary(ushort wOption, byte bOffset, byte bSfid, byte bBytesToRead, out byte[] pRxBuffer)
        {
            Status_t status;
            IntPtr pArray = IntPtr.Zero;

            ushort arraySize = 0;

            // The wrapper fixes no buffer size; the native side decides how many bytes come back
            // through arraySize.
            status = (Status_t)phalMfdf_IsoReadBinary(m_pDataParams, wOption, bOffset, bSfid, bBytesToRead, ref pArray, ref arraySize);
            // The pointer and length are both checked before the copy, as in IsoSelectFile; either
            // being zero gives null.
            if (pArray!=IntPtr.Zero && arraySize != 0)
            {
                pRxBuffer = new byte[arraySize];
                Marshal.Copy(pArray, pRxBuffer, 0, (int)arraySize);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte[] pData)
        {
            // The data length is taken from pData and cast to byte. A null pData throws, and 256
            // bytes would be sent as length 0.
            return (Status_t)phalMfdf_IsoUpdateBinary(m_pDataParams, bOffset, bSfid, pData, (byte)pData.Length);
        }

        public Status_t IsoReadRecords(ushort wOption, byte bRecNo, byte bReadAllFromP1, byte bSfid, byte bBytesToRead, out byte[] pRxBuffer)
        {
            Status_t status;
            IntPtr pArray = IntPtr.Zero;

            ushort arraySize = 0;

            // bReadAllFromP1 and bBytesToRead are forwarded as given; the returned length may
            // differ from bBytesToRead.
            status = (Status_t)phalMfdf_IsoReadRecords(m_pDataParams, wOption, bRecNo, bReadAllFromP1, bSfid, bBytesToRead, ref pArray, ref arraySize);
            // No copy is made unless both the pointer and the length are non-zero; otherwise
            // pRxBuffer is null.
            if (pArray != IntPtr.Zero && arraySize != 0)
            {
                pRxBuffer = new byte[arraySize];
                Marshal.Copy(pArray, pRxBuffer, 0, (int)arraySize);
            }
            else
            {
                pRxBuffer = null;
            }

            return status;
        }

        public Status_t IsoAppendRecord(byte bSfid, byte[] pData)
        {
            // Derives the length from pData as IsoUpdateBinary does, so a null pData throws and
            // lengths wrap above 255.
            return (Status_t)phalMfdf_IsoAppendRecord(m_pDataParams, bSfid, pData, (byte)pData.Length);
        }

        public Status_t IsoGetChallenge(ushort wKeyNo, ushort wKeyVer, byte bLe, out byte[] pRPICC1)
        {
            // A 16-byte buffer is allocated whatever bLe is, so the native side writes into this
            // fixed space.
            pRPICC1 = new byte[16];

            return (Status_t)phalMfdf_IsoGetChallenge(m_pDataParams, wKeyNo, wKeyVer, bLe, pRPICC1);
        }

        public Status_t IsoExternalAuthenticate(byte[] pInput, byte bInputLen, out byte[] pDataOut)
        {
            Status_t status;
            byte dataOutLen = 0;

            // A 255-byte buffer is preallocated, the most a byte-sized output length can report.
            // bInputLen is taken from the caller, not from pInput.Length.
            pDataOut = new byte[0xFF];

            status = (Status_t)phalMfdf_IsoExternalAuthenticate(m_pDataParams, pInput, bInputLen, pDataOut, ref dataOutLen);

            // Trims to the reported length; for example, dataOutLen = 16 keeps 16 bytes, and a
            // length left at 0 gives an empty array.
            Array.Resize(ref pDataOut, dataOutLen);

            return status;
        }

        public Status_t IsoInternalAuthenticate(byte[] pInput, byte bInputLen, out byte[] pDataOut)
        {
            Status_t status;
            byte dataOutLen = 0;

            // Uses the same 255-byte buffer and caller-supplied input length as
            // IsoExternalAuthenticate.
            pDataOut = new byte[0xFF];

            status = (Status_t)phalMfdf_IsoInternalAuthenticate(m_pDataParams, pInput, bInputLen, pDataOut, ref dataOutLen);

            // Trims to the reported output length, as IsoExternalAuthenticate does.
            Array.Resize(ref pDataOut, dataOutLen);

            return status;
        }

        public Status_t IsoAuthenticate(ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte isPICCkey)
        {
            return (Status_t)phalMfdf_IsoAuthenticate(m_pDataParams, wKeyNo, wKeyVer, bKeyNoCard, isPICCkey);
        }

        public Status_t GetConfig(ushort wConfig, ref ushort pValue)
        {
            // The caller's variable is passed by reference, so the native call writes the setting
            // straight into it.
            return (Status_t)phalMfdf_GetConfig(m_pDataParams, wConfig, ref pValue);
        }

        public Status_t SetConfig(ushort wConfig, ushort wValue)
        {
            return (Status_t)phalMfdf_SetConfig(m_pDataParams, wConfig, wValue);
        }

        public Status_t ResetAuthStatus()
        {
            // Takes no arguments beyond the parameter block and returns only the native status.
            return (Status_t)phalMfdf_ResetAuthStatus(m_pDataParams);
        }

        /* Properties */
        public IntPtr m_pDataParams
        {
            // Evaluated afresh on every wrapper call. GCHandle.AddrOfPinnedObject throws
            // InvalidOperationException if the handle was not allocated as pinned.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
