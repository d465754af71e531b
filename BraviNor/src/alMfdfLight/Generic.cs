/*
 * Wraps the phalMfdfLight functions of the native library named by Common.IMPORT_LIBRARY_NAME in
 * managed methods, and each method returns the native status word converted to Status_t. Every
 * method passes the pinned parameter block address from m_pDataParams as the first native
 * argument, either directly or through an overload. Inputs are forwarded with their lengths taken
 * from the array sizes, and many writers first copy the caller's arrays. Outputs come back in one
 * of three ways: fixed-size arrays allocated before the call, arrays trimmed to a count the native
 * side reports, or bytes copied out of a returned native pointer. Several methods read config 0xa1
 * after a call as the number of valid response bytes, and some save and restore that config around
 * the call.
 */
namespace BraviNor.alMfdfLight
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Besides constants, the only state is m_pDataParamsInt. It is never allocated in this class,
    /// so it must already hold a pinned object before any method here runs.
    /// </summary>
    public abstract class Generic
    {
        public const byte COMPWRITE_BLOCK_LENGTH = 0x10;
        public const byte DES_BLOCK_SIZE = 8;
        public const byte DES_KEY_LENGTH = 0x10;
        /// <summary>
        /// GCHandle whose pinned target is the native parameter block. m_pDataParams turns it into
        /// an address on every call, so the target must stay pinned for as long as this object
        /// issues commands.
        /// </summary>
        protected GCHandle m_pDataParamsInt;
        public const byte READ_BLOCK_LENGTH = 0x10;
        /// <summary>
        /// Matches the 0x38 (56) bytes that ReadSign copies out of the native signature pointer.
        /// </summary>
        public const byte SIG_LENGTH = 0x38;
        public const byte WRITE_BLOCK_LENGTH = 4;

        /// <summary>
        /// Every import below returns a ushort status and takes the parameter block address first.
        /// Byte arrays are passed as blittable buffers, so the native side fills output arrays in
        /// place during the call.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_AbortTransaction(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_AuthenticateEv2(IntPtr pDataParams, byte bFirstAuth, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen, byte bLenPcdCapsIn, byte[] bPcdCapsIn, byte[] bPcdCapsOut, byte[] bPdCapsOut);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_CalculateTMV(IntPtr pDataParams, ushort wOption, ushort wKeyNoTMACKey, ushort wKeyVerTMACKey, ushort wRamKeyNo, ushort wRamKeyVer, byte[] pDivInput, byte bDivInputLen, byte[] pTMC, byte[] pUid, byte bUidLen, byte[] pTMI, uint dwTMILen, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ChangeFileSettings(IntPtr pDataParams, byte bCommMode, byte bFileNo, byte bFileOption, byte[] pAccessRights, byte bAdditionalInfoLen, byte[] bAdditionalInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ChangeKey(IntPtr pDataParams, ushort wOption, ushort wKeyNo, ushort wKeyVer, ushort wNewKeyNo, ushort wNewKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ClearRecordFile(IntPtr pDataParams, byte bFileNo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_CommitReaderID(IntPtr pDataParams, byte[] bTMRI, byte[] bEncTMRI);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_CommitTransaction(IntPtr pDataParams, byte bOption, byte[] bTMC, byte[] bTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_CreateTransactionMacFile(IntPtr pDataParams, byte bFileNo, byte bCommMode, byte[] pAccessRights, byte bKeyType, byte[] bTMKey, ushort wKeyNo, byte bTMKeyVer, byte[] pDivInput, byte bDivInputLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_Credit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_Debit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_DecryptReaderID(IntPtr pDataParams, ushort wOption, ushort wKeyNoTMACKey, ushort wKeyVerTMACKey, ushort wRamKeyNo, ushort wRamKeyVer, byte[] pDivInput, byte bDivInputLen, byte[] pTMC, byte[] pUid, byte bUidLen, byte[] pEncTMRI, byte[] pTMRIPrev);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_DeleteFile(IntPtr pDataParams, byte bFileNo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetCardUID(IntPtr pDataParams, byte[] pUid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetConfig(IntPtr pDataParams, ushort wConfig, ref ushort pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetFileIDs(IntPtr pDataParams, byte[] pFid, ref byte bNumFIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetFileSettings(IntPtr pDataParams, byte bFileNo, byte[] pFSBuffer, ref byte bBufferLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetISOFileIDs(IntPtr pDataParams, byte[] pFidBuffer, ref byte bNumFIDs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetKeyVersion(IntPtr pDataParams, byte bKeyNo, byte bKeySetNo, byte[] pResponse, ref byte bRxLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetValue(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_GetVersion(IntPtr pDataParams, byte[] pVerInfo);
        /// <summary>
        /// The receive buffer comes back as a pointer plus a count rather than a managed array, so
        /// the wrapper has to copy the bytes out with Marshal.Copy.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_IsoReadBinary(IntPtr pDataParams, ushort wOption, byte bOffset, byte bSfid, uint dwBytesToRead, byte bExtendedLenApdu, ref IntPtr pRxBuffer, ref uint pBytesRead);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_IsoSelectFile(IntPtr pDataParams, byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, byte bDFnameLen, byte bExtendedLenApdu, ref IntPtr ppFCI, ref ushort pwFCILen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_IsoUpdateBinary(IntPtr pDataParams, byte bOffset, byte bSfid, byte bExtendedLenApdu, byte[] pData, uint dwDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_LimitedCredit(IntPtr pDataParams, byte bCommOption, byte bFileNo, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ReadData(IntPtr pDataParams, byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pLength, ref IntPtr ppRxdata, ref ushort pRxdataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ReadRecords(IntPtr pDataParams, byte bCommOption, byte bIns, byte bFileId, byte[] pRecNo, byte[] pRecCount, byte[] pRecSize, ref IntPtr ppRxdata, ref ushort pRxdataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ReadSign(IntPtr pDataParams, byte bAddr, ref IntPtr pSignature);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_ResetAuthentication(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_SetConfig(IntPtr pDataParams, ushort wConfig, ushort wValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_SetConfiguration(IntPtr pDataParams, byte bOption, byte[] pData, byte bDataSize);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_UpdateRecord(IntPtr pDataParams, byte bCommOption, byte bIns, byte bFileNo, byte[] pRecNo, byte[] pOffset, byte[] pData, byte[] pDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_WriteData(IntPtr pDataParams, byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdfLight_WriteRecord(IntPtr pDataParams, byte bCommOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pData, byte[] pDataLen);

        /// <summary>
        /// Thin pass-through with no arguments besides the parameter block.
        /// </summary>
        public Status_t AbortTransaction()
        {
            return (Status_t) phalMfdfLight_AbortTransaction(this.m_pDataParams);
        }

        /// <summary>
        /// Both capability outputs are allocated as 6-byte arrays before the call and are returned
        /// whatever the status. The diversification input length and the PCD capability input
        /// length are taken from the arrays: null gives 0, and lengths above 255 wrap in the byte
        /// cast.
        /// </summary>
        public Status_t AuthenticateEv2(byte bFirstAuth, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput, byte[] bPcdCapsIn, out byte[] bPcdCapsOut, out byte[] bPdCapsOut)
        {
            bPcdCapsOut = new byte[6];
            bPdCapsOut = new byte[6];
            return (Status_t) phalMfdfLight_AuthenticateEv2(this.m_pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, (pDivInput == null) ? ((byte) 0) : ((byte) pDivInput.Length), (bPcdCapsIn == null) ? ((byte) 0) : ((byte) bPcdCapsIn.Length), bPcdCapsIn, bPcdCapsOut, bPdCapsOut);
        }

        /// <summary>
        /// Uses the caller's option and diversification input, and passes RAM key number and
        /// version as 0. The TMV output is a preallocated 8-byte array. For example, a 7-byte pUid
        /// and a 40-byte pTMI are sent with lengths 7 and 40.
        /// </summary>
        public Status_t CalculateTMV(ushort wOption, ushort wKeyNoTMACKey, ushort wKeyVerTMACKey, byte[] pDivInput, byte[] pTMC, byte[] pUid, byte[] pTMI, out byte[] pTMV)
        {
            pTMV = new byte[8];
            return (Status_t) phalMfdfLight_CalculateTMV(this.m_pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, 0, 0, pDivInput, (pDivInput == null) ? ((byte) 0) : ((byte) pDivInput.Length), pTMC, pUid, (pUid == null) ? ((byte) 0) : ((byte) pUid.Length), pTMI, (pTMI == null) ? 0x0u : ((uint) pTMI.Length), pTMV);
        }

        /// <summary>
        /// Fixed option 65535 with no diversification input, and the caller's RAM key number and
        /// version are forwarded instead. Otherwise it works like the other overload, including the
        /// 8-byte TMV output.
        /// </summary>
        public Status_t CalculateTMV(ushort wKeyNoTMACKey, ushort wKeyVerTMACKey, ushort wRamKeyNo, ushort wRamKeyVer, byte[] aTMC, byte[] aUid, byte[] aTMI, out byte[] aTMV)
        {
            aTMV = new byte[8];
            return (Status_t) phalMfdfLight_CalculateTMV(this.m_pDataParams, (ushort) 65535, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, null, (byte) 0, aTMC, aUid, (aUid == null) ? ((byte) 0) : ((byte) aUid.Length), aTMI, (aTMI == null) ? 0x0u : ((uint) aTMI.Length), aTMV);
        }

        /// <summary>
        /// Chooses one of four native calls depending on which arrays are null. When both are null,
        /// the limit length is sent as 0 whatever bTmcLimitLen holds. In every other case
        /// bTmcLimitLen is forwarded unchanged, even alongside a null limit array.
        /// </summary>
        public Status_t ChangeFileSettings(byte bCommMode, byte bFileNo, byte bFileOption, byte[] pAccessRights, byte bTmcLimitLen, byte[] pTmcLimit)
        {
            if ((pAccessRights == null) && (pTmcLimit == null))
            {
                return (Status_t) phalMfdfLight_ChangeFileSettings(this.m_pDataParams, bCommMode, bFileNo, bFileOption, null, 0, null);
            }
            // Only the TMC limit is given: a copy of it goes to the native call with null access
            // rights.
            if (pAccessRights == null)
            {
                byte[] aTmcLimit = new byte[pTmcLimit.Length];
                pTmcLimit.CopyTo(aTmcLimit, 0);
                return (Status_t) phalMfdfLight_ChangeFileSettings(this.m_pDataParams, bCommMode, bFileNo, bFileOption, null, bTmcLimitLen, aTmcLimit);
            }
            // Only access rights are given: a copy goes out with a null limit array but still the
            // caller's bTmcLimitLen.
            if (pTmcLimit == null)
            {
                byte[] aAccessRights = new byte[pAccessRights.Length];
                pAccessRights.CopyTo(aAccessRights, 0);
                return (Status_t) phalMfdfLight_ChangeFileSettings(this.m_pDataParams, bCommMode, bFileNo, bFileOption, aAccessRights, bTmcLimitLen, null);
            }
            byte[] aAccessRightsCopy = new byte[pAccessRights.Length];
            byte[] aTmcLimitCopy = new byte[pTmcLimit.Length];
            pAccessRights.CopyTo(aAccessRightsCopy, 0);
            pTmcLimit.CopyTo(aTmcLimitCopy, 0);
            return (Status_t) phalMfdfLight_ChangeFileSettings(this.m_pDataParams, bCommMode, bFileNo, bFileOption, aAccessRightsCopy, bTmcLimitLen, pTmcLimit);
        }

        /// <summary>
        /// With bMfm equal to 1, bit 0 of the comm mode is set before delegating. For example, 0x30
        /// becomes 0x31, while a mode that is already odd stays as it is. Any other bMfm value
        /// leaves the mode untouched.
        /// </summary>
        public Status_t ChangeFileSettings(byte bCommMode, byte bMfm, byte bFileNo, byte bFileOption, byte[] pAccessRights, byte bTmcLimitLen, byte[] pTmcLimit)
        {
            if (bMfm == 1)
            {
                bCommMode = (byte) (bCommMode | 1);
            }
            return this.ChangeFileSettings(bCommMode, bFileNo, bFileOption, pAccessRights, bTmcLimitLen, pTmcLimit);
        }

        /// <summary>
        /// Diversification length is derived from pDivInput, with 0 for null.
        /// </summary>
        public Status_t ChangeKey(ushort wOption, ushort wKeyNo, ushort wKeyVer, ushort wNewKeyNo, ushort wNewKeyVer, byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t) phalMfdfLight_ChangeKey(this.m_pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, (pDivInput == null) ? ((byte) 0) : ((byte) pDivInput.Length));
        }

        /// <summary>
        /// Single-argument pass-through that sends only the file number.
        /// </summary>
        public Status_t ClearRecordFile(byte bFileNo)
        {
            return (Status_t) phalMfdfLight_ClearRecordFile(this.m_pDataParams, bFileNo);
        }

        /// <summary>
        /// Saves the current config 0xa1 value first, and restores it after the command whatever
        /// the result. On success, config 0xa1 is read again as the count of valid bytes in the
        /// 16-byte buffer. A count of 0 yields null, and a count above 16 makes Array.Copy throw.
        /// </summary>
        public Status_t CommitReaderID(byte[] bTMRI, out byte[] bEncTMRI)
        {
            Status_t eStatus = null;
            byte[] aEncTMRI = new byte[16];
            ushort wEncTMRILen = 0;
            ushort pValue = 0;
            this.GetConfig(0xa1, ref pValue);
            eStatus = (Status_t) phalMfdfLight_CommitReaderID(this.m_pDataParams, bTMRI, aEncTMRI);
            if (eStatus.Equals((Error_Gen) Error_Gen.SUCCESS))
            {
                this.GetConfig(0xa1, ref wEncTMRILen);
                if (wEncTMRILen.Equals((ushort) 0))
                {
                    bEncTMRI = null;
                }
                else
                {
                    bEncTMRI = new byte[wEncTMRILen];
                    Array.Copy(aEncTMRI, bEncTMRI, (int) wEncTMRILen);
                }
            }
            else
            {
                bEncTMRI = null;
            }
            this.SetConfig(0xa1, pValue);
            return eStatus;
        }

        /// <summary>
        /// Allocates 4 bytes for TMC and 8 for TMAC before the call. The outputs are kept only when
        /// bit 0 of bOption is set. For example, bOption 0 or 0x80 returns both as null, while 1 or
        /// 0x81 keeps them.
        /// </summary>
        public Status_t CommitTransaction(byte bOption, out byte[] bTMC, out byte[] bTMAC)
        {
            bTMC = new byte[4];
            bTMAC = new byte[8];
            Status_t eStatus = (Status_t) phalMfdfLight_CommitTransaction(this.m_pDataParams, bOption, bTMC, bTMAC);
            if ((bOption & 1) == 0)
            {
                bTMC = null;
                bTMAC = null;
            }
            return eStatus;
        }

        /// <summary>
        /// Copies the key and access rights before the call. Both arrays are dereferenced, so a
        /// null for either throws NullReferenceException before anything is sent. aDivInput may be
        /// null, in which case length 0 is sent.
        /// </summary>
        public Status_t CreateTransactionMacFile(byte bFileNo, byte bCommMode, byte[] pAccessRights, byte bTMKeyOption, byte[] bTMKey, ushort wKeyNo, byte bKeyVer, byte[] aDivInput)
        {
            byte[] aTMKey = new byte[bTMKey.Length];
            byte[] aAccessRights = new byte[pAccessRights.Length];
            bTMKey.CopyTo(aTMKey, 0);
            pAccessRights.CopyTo(aAccessRights, 0);
            return (Status_t) phalMfdfLight_CreateTransactionMacFile(this.m_pDataParams, bFileNo, bCommMode, aAccessRights, bTMKeyOption, aTMKey, wKeyNo, bKeyVer, aDivInput, (aDivInput == null) ? ((byte) 0) : ((byte) aDivInput.Length));
        }

        /// <summary>
        /// Shortcut that sends key number 0 and no diversification input.
        /// </summary>
        public Status_t CreateTransactionMacFile(byte bFileNo, byte bCommMode, byte[] pAccessRights, byte bTMKeyOption, byte[] bTMKey, byte bTMKeyVer)
        {
            return this.CreateTransactionMacFile(bFileNo, bCommMode, pAccessRights, bTMKeyOption, bTMKey, 0, bTMKeyVer, null);
        }

        /// <summary>
        /// A non-null value is copied before the call, and a null value is forwarded as null.
        /// </summary>
        public Status_t Credit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            if (pValue == null)
            {
                return (Status_t) phalMfdfLight_Credit(this.m_pDataParams, bCommOption, bFileNo, null);
            }
            byte[] buffer = new byte[pValue.Length];
            pValue.CopyTo(buffer, 0);
            return (Status_t) phalMfdfLight_Credit(this.m_pDataParams, bCommOption, bFileNo, buffer);
        }

        /// <summary>
        /// Same copy-or-null handling as Credit, but calls the native debit.
        /// </summary>
        public Status_t Debit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            if (pValue == null)
            {
                return (Status_t) phalMfdfLight_Debit(this.m_pDataParams, bCommOption, bFileNo, null);
            }
            byte[] buffer = new byte[pValue.Length];
            pValue.CopyTo(buffer, 0);
            return (Status_t) phalMfdfLight_Debit(this.m_pDataParams, bCommOption, bFileNo, buffer);
        }

        /// <summary>
        /// Caller supplies the option and diversification input, and the RAM key number and version
        /// are sent as 0. The previous reader ID comes back in a preallocated 16-byte array.
        /// </summary>
        public Status_t DecryptReaderID(ushort wOption, ushort wKeyNoTMACKey, ushort wKeyVerTMACKey, byte[] pDivInput, byte[] pTMC, byte[] pUid, byte[] pEncTMRI, out byte[] pTMRIPrev)
        {
            pTMRIPrev = new byte[0x10];
            return (Status_t) phalMfdfLight_DecryptReaderID(this.m_pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, 0, 0, pDivInput, (pDivInput == null) ? ((byte) 0) : ((byte) pDivInput.Length), pTMC, pUid, (pUid == null) ? ((byte) 0) : ((byte) pUid.Length), pEncTMRI, pTMRIPrev);
        }

        /// <summary>
        /// Fixed option 65535 with no diversification input, and the RAM key number and version are
        /// forwarded. The output is 16 bytes, as in the other overload.
        /// </summary>
        public Status_t DecryptReaderID(ushort wKeyNoTMACKey, ushort wKeyVerTMACKey, ushort wRamKeyNo, ushort wRamKeyVer, byte[] pTMC, byte[] pUid, byte[] pEncTMRI, out byte[] pTMRIPrev)
        {
            pTMRIPrev = new byte[0x10];
            return (Status_t) phalMfdfLight_DecryptReaderID(this.m_pDataParams, (ushort) 65535, wKeyNoTMACKey, wKeyVerTMACKey, wRamKeyNo, wRamKeyVer, null, (byte) 0, pTMC, pUid, (pUid == null) ? ((byte) 0) : ((byte) pUid.Length), pEncTMRI, pTMRIPrev);
        }

        public Status_t DeleteFile(byte bFileNo)
        {
            return (Status_t) phalMfdfLight_DeleteFile(this.m_pDataParams, bFileNo);
        }

        /// <summary>
        /// Starts with a 10-byte buffer. Only when the status equals a default Status_t is config
        /// 0xa1 read as the UID length; the buffer is then resized to it, so 7 trims the array to 7
        /// bytes. On any other status pValue stays 0, and pUid comes back as an empty array rather
        /// than null.
        /// </summary>
        public Status_t GetCardUID(out byte[] pUid)
        {
            pUid = new byte[10];
            ushort pValue = 0;
            Status_t eStatus = (Status_t) phalMfdfLight_GetCardUID(this.m_pDataParams, pUid);
            if (eStatus == new Status_t())
            {
                eStatus = this.GetConfig(0xa1, ref pValue);
            }
            Array.Resize<byte>(ref pUid, pValue);
            return eStatus;
        }

        /// <summary>
        /// Reads one config value into pValue. Several methods here rely on config 0xa1 through
        /// this call.
        /// </summary>
        public Status_t GetConfig(ushort wConfig, ref ushort pValue)
        {
            return (Status_t) phalMfdfLight_GetConfig(this.m_pDataParams, wConfig, ref pValue);
        }

        /// <summary>
        /// A 32-byte buffer is trimmed to the count the native side reports. For example, 3 IDs
        /// leaves a 3-byte array, and a count of 0 leaves an empty one.
        /// </summary>
        public Status_t GetFileIDs(out byte[] pFid)
        {
            byte bNumFIDs = 0;
            pFid = new byte[0x20];
            Status_t eStatus = (Status_t) phalMfdfLight_GetFileIDs(this.m_pDataParams, pFid, ref bNumFIDs);
            Array.Resize<byte>(ref pFid, bNumFIDs);
            return eStatus;
        }

        /// <summary>
        /// A 35-byte buffer is resized to the length the native side reports, and the resize
        /// happens even when the call fails.
        /// </summary>
        public Status_t GetFileSettings(byte bFileNo, out byte[] pFSBuffer)
        {
            byte bBufferLen = 0;
            pFSBuffer = new byte[0x23];
            Status_t eStatus = (Status_t) phalMfdfLight_GetFileSettings(this.m_pDataParams, bFileNo, pFSBuffer, ref bBufferLen);
            Array.Resize<byte>(ref pFSBuffer, bBufferLen);
            return eStatus;
        }

        /// <summary>
        /// Each ISO file ID takes two bytes, so the 64-byte buffer is resized to twice the count.
        /// For example, 3 IDs leaves 6 bytes.
        /// </summary>
        public Status_t GetISOFileIDs(out byte[] pFidBuffer)
        {
            byte bNumFIDs = 0;
            pFidBuffer = new byte[0x40];
            Status_t eStatus = (Status_t) phalMfdfLight_GetISOFileIDs(this.m_pDataParams, pFidBuffer, ref bNumFIDs);
            Array.Resize<byte>(ref pFidBuffer, bNumFIDs * 2);
            return eStatus;
        }

        /// <summary>
        /// A 16-byte buffer is trimmed to the received length.
        /// </summary>
        public Status_t GetKeyVersion(byte bKeyNo, byte bKeySetNo, out byte[] pResponse)
        {
            pResponse = new byte[0x10];
            byte bRxLen = 0;
            Status_t eStatus = (Status_t) phalMfdfLight_GetKeyVersion(this.m_pDataParams, bKeyNo, bKeySetNo, pResponse, ref bRxLen);
            Array.Resize<byte>(ref pResponse, bRxLen);
            return eStatus;
        }

        /// <summary>
        /// The value output is a preallocated 4-byte array, returned whatever the status.
        /// </summary>
        public Status_t GetValue(byte bCommOption, byte bFileNo, out byte[] pValue)
        {
            pValue = new byte[4];
            return (Status_t) phalMfdfLight_GetValue(this.m_pDataParams, bCommOption, bFileNo, pValue);
        }

        /// <summary>
        /// Same save, read-length, restore pattern on config 0xa1 as CommitReaderID, but with a
        /// 33-byte buffer. On failure the output is null, and the saved config value is still
        /// restored.
        /// </summary>
        public Status_t GetVersion(out byte[] pVerInfo)
        {
            Status_t eStatus;
            byte[] buffer = new byte[0x21];
            ushort pValue = 0;
            ushort wPrevValue = 0;
            this.GetConfig(0xa1, ref wPrevValue);
            eStatus = (Status_t) phalMfdfLight_GetVersion(this.m_pDataParams, buffer);
            if (eStatus.Equals((Error_Gen) Error_Gen.SUCCESS))
            {
                this.GetConfig(0xa1, ref pValue);
                pVerInfo = new byte[pValue];
                Array.Copy(buffer, pVerInfo, (int) pValue);
            }
            else
            {
                pVerInfo = null;
            }
            this.SetConfig(0xa1, wPrevValue);
            return eStatus;
        }

        /// <summary>
        /// Byte-sized length overload. It widens the length to uint and sends bExtendedLenApdu as
        /// 0.
        /// </summary>
        public Status_t IsoReadBinary(ushort wOption, byte bOffset, byte bSfid, byte bBytesToRead, out byte[] pRxBuffer)
        {
            byte bExtendedLenApdu = 0;
            return this.IsoReadBinary(wOption, bOffset, bSfid, (uint) bBytesToRead, bExtendedLenApdu, out pRxBuffer);
        }

        /// <summary>
        /// The local named dwBytesToRead receives the count actually read, not the request. A
        /// managed copy is made only when both the pointer and that count are nonzero; otherwise
        /// the output is null, whatever the status.
        /// </summary>
        public Status_t IsoReadBinary(ushort wOption, byte bOffset, byte bSfid, uint bBytesToRead, byte bExtendedLenApdu, out byte[] pRxBuffer)
        {
            IntPtr pRxBuffer_ptr = IntPtr.Zero;
            uint dwBytesToRead = 0;
            Status_t eStatus = (Status_t) phalMfdfLight_IsoReadBinary(this.m_pDataParams, wOption, bOffset, bSfid, bBytesToRead, bExtendedLenApdu, ref pRxBuffer_ptr, ref dwBytesToRead);
            if ((pRxBuffer_ptr != IntPtr.Zero) && (dwBytesToRead != 0))
            {
                pRxBuffer = new byte[dwBytesToRead];
                Marshal.Copy(pRxBuffer_ptr, pRxBuffer, 0, (int) dwBytesToRead);
            }
            else
            {
                pRxBuffer = null;
            }
            return eStatus;
        }

        /// <summary>
        /// Sends bExtendedLenApdu as 0.
        /// </summary>
        public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, out byte[] pFCI)
        {
            byte bExtendedLenApdu = 0;
            return this.IsoSelectFile(bOption, bSelector, pFid, pDFname, bExtendedLenApdu, out pFCI);
        }

        /// <summary>
        /// A null DF name is sent with length 0. FCI bytes are copied from the returned pointer
        /// only when it is nonzero and the length is nonzero; otherwise the output is null.
        /// </summary>
        public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, byte bExtendedLenApdu, out byte[] pFCI)
        {
            IntPtr ppFCI = IntPtr.Zero;
            ushort pwFCILen = 0;
            byte bDFnameLen = 0;
            if (pDFname != null)
            {
                bDFnameLen = (byte) pDFname.Length;
            }
            Status_t eStatus = (Status_t) phalMfdfLight_IsoSelectFile(this.m_pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ref ppFCI, ref pwFCILen);
            if ((ppFCI != IntPtr.Zero) && (pwFCILen != 0))
            {
                pFCI = new byte[pwFCILen];
                Marshal.Copy(ppFCI, pFCI, 0, pwFCILen);
            }
            else
            {
                pFCI = null;
            }
            return eStatus;
        }

        /// <summary>
        /// Sends bExtendedLenApdu as 0.
        /// </summary>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte[] pData)
        {
            byte bExtendedLenApdu = 0;
            return this.IsoUpdateBinary(bOffset, bSfid, bExtendedLenApdu, pData);
        }

        /// <summary>
        /// Data length is taken from the array as a uint, so it is not limited to 255. A null array
        /// is sent with length 0.
        /// </summary>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte bExtendedLenApdu, byte[] pData)
        {
            return (Status_t) phalMfdfLight_IsoUpdateBinary(this.m_pDataParams, bOffset, bSfid, bExtendedLenApdu, pData, (pData != null) ? ((uint) pData.Length) : 0x0u);
        }

        /// <summary>
        /// Same copy-or-null handling as Credit, but calls the native limited-credit function.
        /// </summary>
        public Status_t LimitedCredit(byte bCommOption, byte bFileNo, byte[] pValue)
        {
            if (pValue == null)
            {
                return (Status_t) phalMfdfLight_LimitedCredit(this.m_pDataParams, bCommOption, bFileNo, null);
            }
            byte[] buffer = new byte[pValue.Length];
            pValue.CopyTo(buffer, 0);
            return (Status_t) phalMfdfLight_LimitedCredit(this.m_pDataParams, bCommOption, bFileNo, buffer);
        }

        /// <summary>
        /// Copies from the returned pointer whenever the reported length is nonzero, and returns
        /// null when it is 0. Offset and length are forwarded as the caller's arrays.
        /// </summary>
        public Status_t ReadData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pLength, out byte[] pRxdata)
        {
            IntPtr ppRxdata = IntPtr.Zero;
            ushort pRxdataLen = 0;
            Status_t eStatus = (Status_t) phalMfdfLight_ReadData(this.m_pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ref ppRxdata, ref pRxdataLen);
            if (pRxdataLen != 0)
            {
                pRxdata = new byte[pRxdataLen];
                Marshal.Copy(ppRxdata, pRxdata, 0, pRxdataLen);
            }
            else
            {
                pRxdata = null;
            }
            return eStatus;
        }

        /// <summary>
        /// Same copy-out rule as ReadData: a nonzero length copies from the pointer, and zero
        /// yields null.
        /// </summary>
        public Status_t ReadRecords(byte bCommOption, byte bIns, byte bFileId, byte[] pRecNo, byte[] pRecCount, byte[] pRecSize, out byte[] pRxdata)
        {
            IntPtr ppRxdata = IntPtr.Zero;
            ushort pRxdataLen = 0;
            Status_t eStatus = (Status_t) phalMfdfLight_ReadRecords(this.m_pDataParams, bCommOption, bIns, bFileId, pRecNo, pRecCount, pRecSize, ref ppRxdata, ref pRxdataLen);
            if (pRxdataLen != 0)
            {
                pRxdata = new byte[pRxdataLen];
                Marshal.Copy(ppRxdata, pRxdata, 0, pRxdataLen);
            }
            else
            {
                pRxdata = null;
            }
            return eStatus;
        }

        /// <summary>
        /// On success, exactly 0x38 bytes are copied from the returned pointer. On any other status
        /// the output is null.
        /// </summary>
        public Status_t ReadSign(byte bAddr, out byte[] pSignature)
        {
            IntPtr pSignature_ptr = IntPtr.Zero;
            Status_t eStatus = (Status_t) phalMfdfLight_ReadSign(this.m_pDataParams, bAddr, ref pSignature_ptr);
            if (eStatus.Equals((Error_Gen) Error_Gen.SUCCESS))
            {
                pSignature = new byte[0x38];
                Marshal.Copy(pSignature_ptr, pSignature, 0, 0x38);
                return eStatus;
            }
            pSignature = null;
            return eStatus;
        }

        /// <summary>
        /// Plain reset of authentication state.
        /// </summary>
        public Status_t ResetAuthentication()
        {
            return (Status_t) phalMfdfLight_ResetAuthentication(this.m_pDataParams);
        }

        /// <summary>
        /// With bval 1, saves config 0xa1, sets it to 0xffff for the duration of the reset, then
        /// writes the saved value back. The write-back after the reset happens for every bval.
        /// </summary>
        public Status_t ResetAuthentication(byte bval)
        {
            Status_t eStatus;
            ushort pValue = 0;
            ushort wValue = 0xffff;
            if (bval == 1)
            {
                this.GetConfig(0xa1, ref pValue);
                this.SetConfig(0xa1, wValue);
            }
            eStatus = (Status_t) this.ResetAuthentication();
            this.SetConfig(0xa1, pValue);
            return eStatus;
        }

        /// <summary>
        /// Sets one config value; the save and restore steps in this class go through here.
        /// </summary>
        public Status_t SetConfig(ushort wConfig, ushort wValue)
        {
            return (Status_t) phalMfdfLight_SetConfig(this.m_pDataParams, wConfig, wValue);
        }

        /// <summary>
        /// Non-null data is copied and sent with its length cast to byte. Null is sent with length
        /// 0.
        /// </summary>
        public Status_t SetConfiguration(byte bOption, byte[] pData)
        {
            if (pData != null)
            {
                byte[] aData = new byte[pData.Length];
                pData.CopyTo(aData, 0);
                return (Status_t) phalMfdfLight_SetConfiguration(this.m_pDataParams, bOption, aData, (byte) aData.Length);
            }
            return (Status_t) phalMfdfLight_SetConfiguration(this.m_pDataParams, bOption, null, 0);
        }

        /// <summary>
        /// The branch order matters. A null pData sends null data with the caller's pDataLen. A
        /// null pDataLen then sends both as null even when pData is given. Otherwise a copy of
        /// pData is sent, with pRecNo forwarded as given, including null.
        /// </summary>
        public Status_t UpdateRecord(byte bCommOption, byte bIns, byte bFileNo, byte[] pRecNo, byte[] pOffset, byte[] pData, byte[] pDataLen)
        {
            if (pData == null)
            {
                return (Status_t) phalMfdfLight_UpdateRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, null, pDataLen);
            }
            if (pDataLen == null)
            {
                return (Status_t) phalMfdfLight_UpdateRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, null, null);
            }
            if (pRecNo == null)
            {
                byte[] buffer = new byte[pData.Length];
                pData.CopyTo(buffer, 0);
                return (Status_t) phalMfdfLight_UpdateRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, null, pOffset, buffer, pDataLen);
            }
            byte[] aDataCopy = new byte[pData.Length];
            pData.CopyTo(aDataCopy, 0);
            return (Status_t) phalMfdfLight_UpdateRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, pRecNo, pOffset, aDataCopy, pDataLen);
        }

        /// <summary>
        /// Copies each non-null array, and null arrays stay null. The native call therefore never
        /// sees the caller's buffers.
        /// </summary>
        public Status_t WriteData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen)
        {
            byte[] aTxData = null;
            byte[] aOffset = null;
            byte[] aTxDataLen = null;
            if (pTxData != null)
            {
                aTxData = new byte[pTxData.Length];
                pTxData.CopyTo(aTxData, 0);
            }
            if (pOffset != null)
            {
                aOffset = new byte[pOffset.Length];
                pOffset.CopyTo(aOffset, 0);
            }
            if (pTxDataLen != null)
            {
                aTxDataLen = new byte[pTxDataLen.Length];
                pTxDataLen.CopyTo(aTxDataLen, 0);
            }
            else
            {
                aTxDataLen = null;
            }
            return (Status_t) phalMfdfLight_WriteData(this.m_pDataParams, bOption, bIns, bFileNo, aOffset, aTxData, aTxDataLen);
        }

        /// <summary>
        /// Null pData sends null data with the caller's pDataLen. A null pDataLen sends both as
        /// null. Otherwise a copy of pData is sent along with pDataLen.
        /// </summary>
        public Status_t WriteRecord(byte bCommOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pData, byte[] pDataLen)
        {
            if (pData == null)
            {
                return (Status_t) phalMfdfLight_WriteRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, pOffset, null, pDataLen);
            }
            if (pDataLen == null)
            {
                return (Status_t) phalMfdfLight_WriteRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, pOffset, null, null);
            }
            byte[] buffer = new byte[pData.Length];
            pData.CopyTo(buffer, 0);
            return (Status_t) phalMfdfLight_WriteRecord(this.m_pDataParams, bCommOption, bIns, bFileNo, pOffset, buffer, pDataLen);
        }

        /// <summary>
        /// Resolves the pinned address on every access. GCHandle.AddrOfPinnedObject throws
        /// InvalidOperationException if the handle is not allocated as pinned, so every method
        /// fails that way until it is.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get
            {
                return this.m_pDataParamsInt.AddrOfPinnedObject();
            }
        }
    }
}
