/*
 * Forwards MIFARE Plus EV1 commands to the native library, one public method per command. Each
 * method passes the address of the pinned parameter block from m_pDataParams and casts the native
 * UInt16 result to Status_t. A derived class must allocate the pinned handle, as Sw does in its
 * constructor, and run its own Init before any command here can work on a session. Output buffers
 * are sized before each call because the native side only fills memory it is given. Length
 * arguments are taken from the managed arrays wherever the native signature pairs a length with a
 * buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMfpEv1
{
    /// <summary>
    /// Generic MIFARE Plus EV1 Application Component of Reader Library Framework. Must be
    /// inherited by an implementation specific class.
    /// </summary>
    public abstract class Generic
    {
        #region Constants

        /// <summary>Bytes of the originality signature.</summary>
        public const Byte SIG_LENGTH = 56;

        /// <summary>Bytes of the largest GetVersion reply.</summary>
        public const Byte VERSION_LENGTH = 33;

        #endregion

        #region Globals

        /// <summary>
        /// Handle for data parameters (Cannot be moved by the GC).
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        #endregion

        #region DLLIMPORTS

        /// <summary>
        /// Every import takes the pinned block address first, so the native side keeps all session
        /// state, such as counters and MAC progress, in that block between calls.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_WritePerso(IntPtr pDataParams, Byte bLayer4Comm, UInt16 wBlockNr, Byte bNumBlocks, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_CommitPerso(IntPtr pDataParams, Byte bOption, Byte bLayer4Comm);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_AuthenticateMfc(IntPtr pDataParams, Byte bBlockNo, Byte bKeyType, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pUid, Byte bUidLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_AuthenticateSL0(IntPtr pDataParams, Byte bLayer4Comm, Byte bFirstAuth, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion,
            Byte bLenDivInput, byte[] pDivInput, Byte bLenPcdCap2, byte[] pPcdCap2In, byte[] pPcdCap2Out, byte[] pPdCap2);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_AuthenticateSL1(IntPtr pDataParams, Byte bLayer4Comm, Byte bFirstAuth, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion,
            Byte bLenDivInput, byte[] pDivInput, Byte bLenPcdCap2, byte[] pPcdCap2In, byte[] pPcdCap2Out, byte[] pPdCap2);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_AuthenticateSL3(IntPtr pDataParams, Byte bFirstAuth, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion,
            Byte bLenDivInput, byte[] pDivInput, Byte bLenPcdCap2, byte[] pPcdCap2In, byte[] pPcdCap2Out, byte[] pPdCap2);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_AuthenticatePDC(IntPtr pDataParams, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion, Byte bLenDivInput, byte[] pDivInput, Byte bUpgradeInfo);
        /// <summary>
        /// The three UInt16 arrays are marshalled as arrays of native 16-bit values, so their
        /// element order is kept.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_SSAuthenticate(IntPtr pDataParams, Byte bOption, UInt16 wSSKeyBNr, UInt16 wSSKeyNr, UInt16 wSSKeyVer, Byte bLenDivInputSSKey, byte[] pDivInputSSKey,
            Byte bSecCount, UInt16[] pSectorNos, UInt16[] pKeyNos, UInt16[] pKeyVers, Byte bLenDivInputSectorKeyBs, byte[] pDivInputSectorKeyBs);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_Write(IntPtr pDataParams, Byte bEncrypted, Byte bWriteMaced, UInt16 wBlockNr, Byte bNumBlocks, byte[] pBlocks, byte[] pTMC, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_Read(IntPtr pDataParams, Byte bEncrypted, Byte bReadMaced, Byte bMacOnCmd, UInt16 wBlockNr, Byte bNumBlocks, byte[] pBlocks);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_ReadSL1TMBlock(IntPtr pDataParams, UInt16 wBlockNr, byte[] pBlocks);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_Increment(IntPtr pDataParams, Byte bIncrementMaced, UInt16 wBlockNr, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_Decrement(IntPtr pDataParams, Byte bDecrementMaced, UInt16 wBlockNr, byte[] pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_IncrementTransfer(IntPtr pDataParams, Byte bIncrementTransferMaced, UInt16 wSourceBlockNr, UInt16 wDestinationBlockNr, byte[] pValue, byte[] pTMC, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_DecrementTransfer(IntPtr pDataParams, Byte bDecrementTransferMaced, UInt16 wSourceBlockNr, UInt16 wDestinationBlockNr, byte[] pValue, byte[] pTMC, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_Transfer(IntPtr pDataParams, Byte bTransferMaced, UInt16 wBlockNr, byte[] pTMC, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_Restore(IntPtr pDataParams, Byte bRestoreMaced, UInt16 wBlockNr);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_ResetAuth(IntPtr pDataParams);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_PersonalizeUid(IntPtr pDataParams, Byte bUidType);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_GetVersion(IntPtr pDataParams, byte[] pVerInfo, ref Byte pVerLength);
        /// <summary>
        /// The signature comes back as a pointer into memory the native library owns, not as a
        /// filled managed buffer. ReadSign copies the bytes out.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_ReadSign(IntPtr pDataParams, Byte bLayer4Comm, Byte bAddr, ref IntPtr pSignature);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_ChangeKey(IntPtr pDataParams, Byte bChangeKeyMaced, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion, Byte bLenDivInput, byte[] pDivInput);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_CommitReaderID(IntPtr pDataParams, UInt16 wBlockNr, byte[] pTMRI, byte[] pEncTMRI);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_CalculateTMV(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNoTMACKey, UInt16 wKeyVerTMACKey, UInt16 wRamKeyNo, UInt16 wRamKeyVer,
            byte[] pDivInput, Byte bDivInputLen, byte[] pTMC, byte[] pUid, Byte bUidLen, byte[] pTMI, UInt32 dwTMILen, byte[] pTMV);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_DecryptReaderID(IntPtr pDataParams, UInt16 wOption, UInt16 wKeyNoTMACKey, UInt16 wKeyVerTMACKey, UInt16 wRamKeyNo, UInt16 wRamKeyVer,
            byte[] pDivInput, Byte bDivInputLen, byte[] pTMC, byte[] pUid, Byte bUidLen, byte[] pEncTMRI, byte[] pTMRIPrev);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_VcSupportLastISOL3(IntPtr pDataParams, byte[] pIid, byte[] pPcdCapL3, ref Byte pInfo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_SetConfigSL1(IntPtr pDataParams, Byte bOption);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_SetConfig(IntPtr pDataParams, UInt16 wOption, UInt16 wValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_GetConfig(IntPtr pDataParams, UInt16 wOption, ref UInt16 pValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalMfpEv1_SetVCAParams(IntPtr pDataParams, IntPtr pAlVCADataParams);

        #endregion

        #region Personalization

        /// <summary>
        /// wBlockNr is an int here but is cast to UInt16. In an unchecked context 65537 becomes 1,
        /// so callers should keep block numbers within 0 to 65535.
        /// </summary>
        public Status_t WritePerso(Byte bLayer4Comm, int wBlockNr, Byte bNumBlocks, byte[] pValue)
        {
            return (Status_t)phalMfpEv1_WritePerso(m_pDataParams, bLayer4Comm, (UInt16)wBlockNr, bNumBlocks, pValue);
        }

        /// <summary>
        /// Both bytes are passed through unchanged. This wrapper does not interpret them.
        /// </summary>
        public Status_t CommitPerso(Byte bOption, Byte bLayer4Comm)
        {
            return (Status_t)phalMfpEv1_CommitPerso(m_pDataParams, bOption, bLayer4Comm);
        }

        /// <summary>
        /// Only the UID type byte is sent. The rest comes from the session in the pinned block.
        /// </summary>
        public Status_t PersonalizeUid(Byte bUidType)
        {
            return (Status_t)phalMfpEv1_PersonalizeUid(m_pDataParams, bUidType);
        }

        #endregion

        #region Authentication

        public Status_t AuthenticateMfc(Byte bBlockNo, Byte bKeyType, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pUid)
        {
            // The UID length is derived from the array. A null UID gives length 0, and an array of
            // 256 bytes would wrap to 0 in the Byte cast.
            return (Status_t)phalMfpEv1_AuthenticateMfc(m_pDataParams, bBlockNo, bKeyType, wKeyNumber, wKeyVersion, pUid, (Byte)((pUid == null) ? 0 : pUid.Length));
        }

        /// <summary>
        /// Both capability outputs are 6 bytes and are allocated even when the call fails.
        /// </summary>
        public Status_t AuthenticateSL0(Byte bLayer4Comm, Byte bFirstAuth, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion,
            byte[] pDivInput, byte[] pPcdCap2In, out byte[] pPcdCap2Out, out byte[] pPdCap2)
        {
            // Out arrays must exist before the call because the native code writes into them. Six
            // bytes each is the fixed size reserved for the capability replies.
            pPcdCap2Out = new byte[6];
            pPdCap2 = new byte[6];
            // Both input lengths come from the arrays, with null meaning 0. For example, an 8-byte
            // diversification input sends 8, and a null PCD capability array sends 0 with a null
            // pointer.
            return (Status_t)phalMfpEv1_AuthenticateSL0(m_pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion,
                (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pDivInput, (Byte)((pPcdCap2In == null) ? 0 : pPcdCap2In.Length), pPcdCap2In, pPcdCap2Out, pPdCap2);
        }

        /// <summary>
        /// Works the same way as AuthenticateSL0, including the 6-byte outputs and the derived
        /// lengths. Only the native entry point differs.
        /// </summary>
        public Status_t AuthenticateSL1(Byte bLayer4Comm, Byte bFirstAuth, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion,
            byte[] pDivInput, byte[] pPcdCap2In, out byte[] pPcdCap2Out, out byte[] pPdCap2)
        {
            pPcdCap2Out = new byte[6];
            pPdCap2 = new byte[6];
            return (Status_t)phalMfpEv1_AuthenticateSL1(m_pDataParams, bLayer4Comm, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion,
                (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pDivInput, (Byte)((pPcdCap2In == null) ? 0 : pPcdCap2In.Length), pPcdCap2In, pPcdCap2Out, pPdCap2);
        }

        /// <summary>
        /// Unlike the SL0 and SL1 forms, there is no bLayer4Comm argument here. The remaining
        /// handling is the same.
        /// </summary>
        public Status_t AuthenticateSL3(Byte bFirstAuth, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion,
            byte[] pDivInput, byte[] pPcdCap2In, out byte[] pPcdCap2Out, out byte[] pPdCap2)
        {
            pPcdCap2Out = new byte[6];
            pPdCap2 = new byte[6];
            return (Status_t)phalMfpEv1_AuthenticateSL3(m_pDataParams, bFirstAuth, wBlockNr, wKeyNumber, wKeyVersion,
                (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pDivInput, (Byte)((pPcdCap2In == null) ? 0 : pPcdCap2In.Length), pPcdCap2In, pPcdCap2Out, pPdCap2);
        }

        /// <summary>
        /// The diversification input length is derived as elsewhere. bUpgradeInfo is passed through
        /// as given.
        /// </summary>
        public Status_t AuthenticatePDC(UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pDivInput, Byte bUpgradeInfo)
        {
            return (Status_t)phalMfpEv1_AuthenticatePDC(m_pDataParams, wBlockNr, wKeyNumber, wKeyVersion, (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pDivInput, bUpgradeInfo);
        }

        /// <summary>
        /// Unlike the other wrappers, every count and length here is supplied by the caller and is
        /// not checked against the arrays. bSecCount and both length bytes must therefore agree
        /// with the arrays actually passed.
        /// </summary>
        public Status_t SSAuthenticate(Byte bOption, UInt16 wSSKeyBNr, UInt16 wSSKeyNr, UInt16 wSSKeyVer, Byte bLenDivInputSSKey, byte[] pDivInputSSKey,
            Byte bSecCount, UInt16[] pSectorNos, UInt16[] pKeyNos, UInt16[] pKeyVers, Byte bLenDivInputSectorKeyBs, byte[] pDivInputSectorKeyBs)
        {
            return (Status_t)phalMfpEv1_SSAuthenticate(m_pDataParams, bOption, wSSKeyBNr, wSSKeyNr, wSSKeyVer, bLenDivInputSSKey, pDivInputSSKey,
                bSecCount, pSectorNos, pKeyNos, pKeyVers, bLenDivInputSectorKeyBs, pDivInputSectorKeyBs);
        }

        /// <summary>
        /// Takes nothing but the block address. What is cleared is decided by the native library,
        /// acting on the session state it keeps there.
        /// </summary>
        public Status_t ResetAuth()
        {
            return (Status_t)phalMfpEv1_ResetAuth(m_pDataParams);
        }

        /// <summary>
        /// The new key is taken from the key store by number and version, so only the
        /// diversification input travels as a buffer.
        /// </summary>
        public Status_t ChangeKey(Byte bChangeKeyMaced, UInt16 wBlockNr, UInt16 wKeyNumber, UInt16 wKeyVersion, byte[] pDivInput)
        {
            return (Status_t)phalMfpEv1_ChangeKey(m_pDataParams, bChangeKeyMaced, wBlockNr, wKeyNumber, wKeyVersion, (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pDivInput);
        }

        #endregion

        #region Data and value blocks

        /// <summary>
        /// The transaction counter (4 bytes) and MAC (8 bytes) come back in fixed buffers.
        /// </summary>
        public Status_t Write(Byte bEncrypted, Byte bWriteMaced, UInt16 wBlockNr, Byte bNumBlocks, byte[] pBlocks, out byte[] pTMC, out byte[] pTMV)
        {
            // Four bytes are reserved for the transaction counter and eight for the MAC value.
            // Both are allocated even if the command fails.
            pTMC = new byte[4];
            pTMV = new byte[8];
            return (Status_t)phalMfpEv1_Write(m_pDataParams, bEncrypted, bWriteMaced, wBlockNr, bNumBlocks, pBlocks, pTMC, pTMV);
        }

        /// <summary>
        /// Reads bNumBlocks blocks of 16 bytes.
        /// </summary>
        public Status_t Read(Byte bEncrypted, Byte bReadMaced, Byte bMacOnCmd, UInt16 wBlockNr, Byte bNumBlocks, out byte[] pBlocks)
        {
            // The buffer holds 16 bytes per block. For example, bNumBlocks 3 gives 48 bytes, 0
            // gives an empty array and 255 gives 4080. The multiplication is done in int, so it
            // cannot overflow.
            pBlocks = new byte[16 * bNumBlocks];
            return (Status_t)phalMfpEv1_Read(m_pDataParams, bEncrypted, bReadMaced, bMacOnCmd, wBlockNr, bNumBlocks, pBlocks);
        }

        /// <summary>
        /// A single 16-byte block is read, so the buffer size is fixed rather than derived from a
        /// count.
        /// </summary>
        public Status_t ReadSL1TMBlock(UInt16 wBlockNr, out byte[] pBlocks)
        {
            pBlocks = new byte[16];
            return (Status_t)phalMfpEv1_ReadSL1TMBlock(m_pDataParams, wBlockNr, pBlocks);
        }

        /// <summary>
        /// pValue goes to native code as given. Its length is not checked here, and Decrement below
        /// follows the same pattern.
        /// </summary>
        public Status_t Increment(Byte bIncrementMaced, UInt16 wBlockNr, byte[] pValue)
        {
            return (Status_t)phalMfpEv1_Increment(m_pDataParams, bIncrementMaced, wBlockNr, pValue);
        }

        public Status_t Decrement(Byte bDecrementMaced, UInt16 wBlockNr, byte[] pValue)
        {
            return (Status_t)phalMfpEv1_Decrement(m_pDataParams, bDecrementMaced, wBlockNr, pValue);
        }

        /// <summary>
        /// Uses the same 4-byte counter and 8-byte MAC outputs as Write. Source and destination
        /// blocks may differ.
        /// </summary>
        public Status_t IncrementTransfer(Byte bIncrementTransferMaced, UInt16 wSourceBlockNr, UInt16 wDestinationBlockNr, byte[] pValue, out byte[] pTMC, out byte[] pTMV)
        {
            pTMC = new byte[4];
            pTMV = new byte[8];
            return (Status_t)phalMfpEv1_IncrementTransfer(m_pDataParams, bIncrementTransferMaced, wSourceBlockNr, wDestinationBlockNr, pValue, pTMC, pTMV);
        }

        /// <summary>
        /// Mirrors IncrementTransfer, changing only the native entry point.
        /// </summary>
        public Status_t DecrementTransfer(Byte bDecrementTransferMaced, UInt16 wSourceBlockNr, UInt16 wDestinationBlockNr, byte[] pValue, out byte[] pTMC, out byte[] pTMV)
        {
            pTMC = new byte[4];
            pTMV = new byte[8];
            return (Status_t)phalMfpEv1_DecrementTransfer(m_pDataParams, bDecrementTransferMaced, wSourceBlockNr, wDestinationBlockNr, pValue, pTMC, pTMV);
        }

        /// <summary>
        /// No value is sent. Only the counter and MAC outputs are prepared.
        /// </summary>
        public Status_t Transfer(Byte bTransferMaced, UInt16 wBlockNr, out byte[] pTMC, out byte[] pTMV)
        {
            pTMC = new byte[4];
            pTMV = new byte[8];
            return (Status_t)phalMfpEv1_Transfer(m_pDataParams, bTransferMaced, wBlockNr, pTMC, pTMV);
        }

        /// <summary>
        /// Produces no output buffers, so only the status reports the outcome.
        /// </summary>
        public Status_t Restore(Byte bRestoreMaced, UInt16 wBlockNr)
        {
            return (Status_t)phalMfpEv1_Restore(m_pDataParams, bRestoreMaced, wBlockNr);
        }

        #endregion

        #region Special commands

        /// <summary>
        /// The reply is trimmed to the length the card reports.
        /// </summary>
        public Status_t GetVersion(out byte[] pVerInfo)
        {
            // Starts at 0, so if the native call never sets the length the result is an empty
            // array.
            Byte bVerLength = 0;
            pVerInfo = new byte[VERSION_LENGTH];
            Status_t status = (Status_t)phalMfpEv1_GetVersion(m_pDataParams, pVerInfo, ref bVerLength);
            // Trims the array to the reported length but never beyond the allocated 33 bytes. A
            // report of 28 gives 28 bytes, and a report of 40 gives 33.
            Array.Resize(ref pVerInfo, Math.Min((int)bVerLength, VERSION_LENGTH));
            return status;
        }

        /// <summary>
        /// On success SIG_LENGTH bytes are copied from the library's buffer; otherwise pSignature
        /// is null.
        /// </summary>
        public Status_t ReadSign(Byte bLayer4Comm, Byte bAddr, out byte[] pSignature)
        {
            // Starts as IntPtr.Zero and is only dereferenced on success, so a failed call never
            // touches it.
            IntPtr pTempSig = IntPtr.Zero;
            Status_t status = (Status_t)phalMfpEv1_ReadSign(m_pDataParams, bLayer4Comm, bAddr, ref pTempSig);
            // Only on success is the returned pointer read, since on failure it may not point to a
            // signature.
            if (status.Equals(Error_Gen.SUCCESS))
            {
                pSignature = new byte[SIG_LENGTH];
                // Marshal.Copy copies the 56 bytes into a new managed array, so later reuse of the
                // native buffer does not change the result.
                Marshal.Copy(pTempSig, pSignature, 0, SIG_LENGTH);
            }
            else
            {
                // A null result signals failure, so callers must check the status before using the
                // signature.
                pSignature = null;
            }
            return status;
        }

        public Status_t CommitReaderID(UInt16 wBlockNr, byte[] pTMRI, out byte[] pEncTMRI)
        {
            // Receives the 16-byte encrypted reader ID that the native call writes.
            pEncTMRI = new byte[16];
            return (Status_t)phalMfpEv1_CommitReaderID(m_pDataParams, wBlockNr, pTMRI, pEncTMRI);
        }

        /// <summary>
        /// The RAM key number and version are passed as 0.
        /// </summary>
        public Status_t CalculateTMV(UInt16 wOption, UInt16 wKeyNoTMACKey, UInt16 wKeyVerTMACKey, byte[] pDivInput, byte[] pTMC, byte[] pUid, byte[] pTMI, out byte[] pTMV)
        {
            // The 8-byte MAC output is allocated first. Both RAM key arguments are fixed at zero,
            // so only the key-store key given by number and version is used.
            pTMV = new byte[8];
            return (Status_t)phalMfpEv1_CalculateTMV(m_pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, 0x00, 0x00,
                pDivInput, (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pTMC, pUid, (Byte)((pUid == null) ? 0 : pUid.Length),
                pTMI, (UInt32)((pTMI == null) ? 0 : pTMI.Length), pTMV);
        }

        public Status_t DecryptReaderID(UInt16 wOption, UInt16 wKeyNoTMACKey, UInt16 wKeyVerTMACKey, byte[] pDivInput, byte[] pTMC, byte[] pUid, byte[] pEncTMRI, out byte[] pTMRIPrev)
        {
            // Holds the 16-byte decrypted reader ID. The RAM key arguments are zero, as in
            // CalculateTMV.
            pTMRIPrev = new byte[16];
            return (Status_t)phalMfpEv1_DecryptReaderID(m_pDataParams, wOption, wKeyNoTMACKey, wKeyVerTMACKey, 0x00, 0x00,
                pDivInput, (Byte)((pDivInput == null) ? 0 : pDivInput.Length), pTMC, pUid, (Byte)((pUid == null) ? 0 : pUid.Length),
                pEncTMRI, pTMRIPrev);
        }

        /// <summary>
        /// pInfo is passed by reference, so the caller's variable receives whatever the native call
        /// stores.
        /// </summary>
        public Status_t VcSupportLastISOL3(byte[] pIid, byte[] pPcdCapL3, ref Byte pInfo)
        {
            return (Status_t)phalMfpEv1_VcSupportLastISOL3(m_pDataParams, pIid, pPcdCapL3, ref pInfo);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Passes the option byte straight through. Its meaning is defined only on the native side.
        /// </summary>
        public Status_t SetConfigSL1(Byte bOption)
        {
            return (Status_t)phalMfpEv1_SetConfigSL1(m_pDataParams, bOption);
        }

        public Status_t SetConfig(UInt16 wOption, UInt16 wValue)
        {
            // Changes session settings inside the pinned block. Later commands on this object see
            // the new value.
            return (Status_t)phalMfpEv1_SetConfig(m_pDataParams, wOption, wValue);
        }

        public Status_t GetConfig(UInt16 wOption, out UInt16 pValue)
        {
            // Set first because an out parameter must be assigned before it can be passed by ref.
            // If the native call leaves it untouched, the caller gets 0.
            pValue = 0;
            return (Status_t)phalMfpEv1_GetConfig(m_pDataParams, wOption, ref pValue);
        }

        public Status_t SetVCAParams(IntPtr pAlVCADataParams)
        {
            // The pointer is stored natively as given, so the object behind it must stay alive and
            // pinned as long as this session uses it.
            return (Status_t)phalMfpEv1_SetVCAParams(m_pDataParams, pAlVCADataParams);
        }

        #endregion

        /// <summary>
        /// Component data parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            // Gives the address of the pinned array's first element, which is the parameter struct
            // itself. GCHandle throws InvalidOperationException if the handle was never allocated
            // or has already been freed.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
