using System;
using System.Runtime.InteropServices;


namespace BraviNor.alMful
{
    /// <summary>
    /// Application Layer MIFARE Ultralight Generic Package
    /// </summary>
    public abstract class Generic
    {

        #region Constants

        /// <summary>
        /// Read block length for MIFARE Ultralight C and MIFARE Ultralight commands.
        /// </summary>
        public const byte READ_BLOCK_LENGTH = 16;
        /// <summary>
        /// Write block length for MIFARE Ultralight C and MIFARE Ultralight commands.
        /// </summary>
        public const byte WRITE_BLOCK_LENGTH = 4;
        /// <summary>
        /// Block Length for MIFARE Ultralight C Compatibility-Write Command (16-Byte).
        /// </summary>
        public const byte COMPWRITE_BLOCK_LENGTH = 16;
        /// <summary>
        /// The length of the Counter Key.
        /// </summary>
        public const byte COUNTER_VALUE_LENGTH = 3;
        /// <summary>
        /// The length of Packaging Code.
        /// </summary>
        public const byte PACK_LENGTH = 2;
        /// <summary>
        /// The length of Product Version.
        /// </summary>
        public const byte VERSION_LENGTH = 8;
        /// <summary>
        /// The length of Tearing Transaction errors.
        /// </summary>
        public const byte TT_STATUS_LENGTH = 5;
        /// <summary>
        /// The length of Signature.
        /// </summary>
        public const byte SIG_LENGTH = 32;
        /// <summary>
        /// The size of the DES block.
        /// </summary>
        public const byte DES_BLOCK_SIZE = 8;
        /// <summary>
        /// DES key length in bytes.
        /// </summary>
        public const byte DES_KEY_LENGTH = 16;

        #endregion


        // Protected global data
        #region Globals

        /// <summary>
        /// Handle for data parameters.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        #endregion
        // Native functions
        #region Native

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_UlcAuthenticate(IntPtr pDataParams, byte bOption, UInt16 wKeyNo, UInt16 wKeyVer, byte[] pDivInput, byte bDivInputLen);
        /// <summary>
        /// The native routines write into managed arrays passed in, so each out-buffer must be
        /// allocated at least as long as the native side expects before the call.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_Read(IntPtr pDataParams, byte bAddress, byte[] pData);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_Write(IntPtr pDataParams, byte bAddress, byte[] pData);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_FastWrite(IntPtr pDataParams, byte[] pData);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_CompatibilityWrite(IntPtr pDataParams, byte bAddress, byte[] pData);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_IncrCnt(IntPtr pDataParams, byte bCntNum, byte[] pCnt);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_ReadCnt(IntPtr pDataParams, byte bCntNum, byte[] pCntValue);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_PwdAuth(IntPtr pDataParams, byte bOption, byte bKeyNo, byte bKeyVer, byte[] pDivInput, byte bDivInputLen, byte[] pPwd, byte[] pPack);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_GetVersion(IntPtr pDataParams, byte[] pPwd);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_FastRead(IntPtr pDataParams, byte bStartAddr, byte bEndAddr, ref IntPtr pData, ref UInt16 wNumBytes);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_SectorSelect(IntPtr pDataParams, byte bSecNo);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_ReadSign(IntPtr pDataParams, byte bAddr, ref IntPtr pSignature);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_ChkTearingEvent(IntPtr pDataParams, byte bCntNum, byte[] pValidFlag);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_WriteSign(IntPtr pDataParams, byte bAddress, byte[] pSignature);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_LockSign(IntPtr pDataParams, byte bLockMode);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_VirtualCardSelect(IntPtr pDataParams, byte[] pVCIID, byte bVCIIDLen, ref byte pVCTID);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_ReadTTStatus(IntPtr pDataParams, byte bAddr, byte[] pData);

        #endregion
        // Methods
        #region Methods

        /// <summary>
        /// Performs a UltraLight C authentication.
        /// </summary>
        public Status_t UlcAuthenticate(int wKeyNo, int wKeyVer)
        {
            // Option 0, no diversification input and a length of 0 are passed, so this overload
            // always authenticates with the stored key as it is.
            return (Status_t)phalMful_UlcAuthenticate(m_pDataParams, (byte)0, (UInt16)wKeyNo, (UInt16)wKeyVer, null, (byte)0);
        }
        /// <summary>
        /// Performs a UltraLight C authentication.
        /// </summary>
        public Status_t UlcAuthenticate(byte bOption, UInt16 wKeyNo, UInt16 wKeyVer, byte[] aDivInput)
        {
            // A null diversification input is sent with length 0; the length is cast to byte, so
            // an input longer than 255 bytes would pass a wrapped length, e.g. 256 bytes becomes
            // 0.
            return (Status_t)phalMful_UlcAuthenticate(m_pDataParams, bOption, wKeyNo, wKeyVer, aDivInput, (byte)(aDivInput == null ? 0 : aDivInput.Length));
        }
        /// <summary>
        /// Reads a 4 byte page from a MIFARE Ultralight or NTAG20x card.
        /// 
        /// The whole Ultralight Card main memory can be read with successive calls to 
        /// this function. Please note that reading above the user memory the following applies:
        /// - All bytes returned by the NTAG20x will be 0
        /// - The read command will return successfully when reading 16 byte blocks.
        /// - The read command (FastRead) will return with error on non-existing pages when reading with a 4 byte block.
        /// </summary>
        /// <param name="bAddress">
        /// Contains the MSB of the block address to be read for evaluation:
        /// - MIFARE Ultralight card has pages from 0x00 to 0x0F.
        /// - MIFARE Ultralight C card has pages from 0x00 to 0x2F.
        /// - NTAG20x has range from 0x00 to 0xEF
        /// </param>
        /// <param name="aData">
        /// Pointer to the 8 bytes where the Segment 0 page blocks (4 bytes) are
        /// returned. First 4 bytes represent the first block and second 4 bytes
        /// represent the second block. Fifth to eighth byte corresponds to third
        /// block and so on. The reading will depend upon the type of card inserted:
        /// - Request to read separate 4 byte block in MIFARE Ultralight card
        /// - Request to read multiple 4 byte blocks in MIFARE Ultralight card
        /// - Request to read separate or multiple 4 byte block from NTAG20x
        /// - Request to read 16 byte block from NTAG20x
        /// - Request to read 16 byte block from MIFARE Ultralight C card
        /// </param>
        public Status_t Read(byte bAddress, out byte[] aData)
        {
            // The buffer is sized for the 16-byte read response, four 4-byte pages, because the
            // native read fills that many bytes from the given page onward.
            aData = new byte[READ_BLOCK_LENGTH];
            // The native call fills aData in place; the array is pinned only for the duration of
            // the call.
            Status_t status = (Status_t)phalMful_Read(m_pDataParams, bAddress, aData);
            // On any status other than success the partly filled buffer is replaced, so callers
            // see an empty array rather than stale or zero bytes.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aData = new byte[0];
            }
            return status;
        }
        /// <summary>
        /// Writes a 4 byte page to a MIFARE Ultralight or NTAG20x card.
        /// </summary>
        /// <param name="bAddress">The page address to write.</param>
        /// <param name="aData">The 4 bytes to write.</param>
        public Status_t Write(byte bAddress, byte[] aData)
        {
            // aData is passed straight through; the native side reads the page bytes from it, so
            // it should hold at least WRITE_BLOCK_LENGTH (4) bytes.
            return (Status_t)phalMful_Write(m_pDataParams, bAddress, aData);
        }
        /// <summary>
        /// Executes Fast Write command.
        /// </summary>
        /// <param name="aData">
        /// Pointer to 12 bytes containing Page Address & its
        /// corresponding data for upto 3 locations.
        /// </param>
        public Status_t FastWrite(byte[] aData)
        {
            // The native routine reads the page addresses and data from aData itself; no length is
            // sent, so the buffer must already have the size the command expects.
            return (Status_t)phalMful_FastWrite(m_pDataParams, aData);
        }
        /// <summary>
        /// Writes a 16-byte block to the card.
        /// Both MIFARE Ultralight C and MIFARE Plus Ev1 in SL1 support the compatiblity write command, but with different semantics. 
        /// If the argument bAddress is set to %PHAL_MFUL_COMPATIBILITY_WRITE_PAGE for a MIFARE Ultralight C the UIDs will be written, 
        /// for any other value the PICC will return an error. If the argument bAddress does not equal this value for a MIFARE Plus Ev1 in SL1, 
        /// the compatiblity write command is sent to the card. If it does equal this value the function will not send the command and signal success to the caller.
        /// </summary>
        /// <param name="bAddress">The page address to write.</param>
        /// <param name="aData">The 16 bytes to write.</param>
        public Status_t CompatiblityWrite(byte bAddress, byte[] aData)
        {
            // No length is sent; aData must hold at least COMPWRITE_BLOCK_LENGTH (16) bytes for
            // the native side to read.
            return (Status_t)phalMful_CompatibilityWrite(m_pDataParams, bAddress, aData);
        }
        /// <summary>
        /// Increments a given counter value by the specified value.
        ///
        /// The function returns the new value of the counter in the field \p pCounterValue. In case the <B>limit of 0xFFFFF</B>
        /// is reached, the counter will not be incremented and the field \p pCounterValue will be initialized to 0x00. 
        ///
        /// In any case <i>(success or failure)</i> the field \p pCounterValue will be overwritten.
        /// </summary>
        /// <param name="bCntNum">The counter to access:
        /// - 0x00 for the first counter of a NTAG203.
        /// - 0x00..0x02 for the available three counters of a MIFARE Ultralight C.
        /// </param>
        /// <param name="aCnt">
        /// Pointer to a buffer containing the value to increment (3 byte value, LSB).
        /// If NULL, +1 will be assumed.
        /// </param>
        public Status_t IncrCnt(byte bCntNum, byte[] aCnt)
        {
            // aCnt may be null; it is passed through unchanged and otherwise should hold
            // COUNTER_VALUE_LENGTH (3) bytes, least significant byte first.
            return (Status_t)phalMful_IncrCnt(m_pDataParams, bCntNum, aCnt);
        }
        /// <summary>
        /// Reads the counter value from the specified card counter.
        ///
        /// If the counter has the initial value, 0x000000 will be returned.
        /// </summary>
        /// <param name="bCntNum">The counter number to be accessed:
        /// - 0x02 for the third (and last) counter of a MIFARE Ultralight EV1.
        /// - 0x00..0x02 for the available three counters of a MIFARE Ultralight C.
        /// </param>
        /// <param name="aCntValue">Pointer to a buffer to store the obtained 3 bytes counter value (LSB).</param>
        public Status_t ReadCnt(byte bCntNum, out byte[] aCntValue)
        {
            // Three bytes, least significant first: bytes { 0x05, 0x01, 0x00 } stand for the
            // counter value 0x000105 = 261.
            aCntValue = new byte[COUNTER_VALUE_LENGTH];
            Status_t status = (Status_t)phalMful_ReadCnt(m_pDataParams, bCntNum, aCntValue);
            // A failed read yields an empty array, not null, so callers can test Length without a
            // null check.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aCntValue = new byte[0];
            }
            return status;
        }
        /// <summary>
        /// Authenticate using the password authentication mode.
        /// </summary>
        /// <param name="aPwd">Pointer to the buffer containing the 4-byte password.</param>
        /// <param name="aPack">
        /// Pointer to a buffer to store the 2-byte password acknowledge content
        /// returned by the card after successful authentication.
        /// </param>
        public Status_t PwdAuth(byte[] aPwd, out byte[] aPack)
        {
            // PACK_LENGTH (2) bytes are allocated for the acknowledge the card returns after a
            // successful password check.
            aPack = new byte[PACK_LENGTH];
            // Option, key number and key version are all 0 with no diversification input, so the
            // password in aPwd is used as given.
            Status_t status = (Status_t)phalMful_PwdAuth(m_pDataParams, (byte)0, (byte)0, (byte)0, null, (byte)0, aPwd, aPack);
            // On failure the acknowledge buffer is replaced by an empty array, so a zeroed PACK is
            // never mistaken for a real one.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aPack = new byte[0];
            }
            return status;
        }
        /// <summary>
        /// Authenticate using the password authentication mode.
        /// </summary>
        /// <param name="bOption">Derivation option.</param>
        /// <param name="bKeyNo">The key number to be used for diversification.</param>
        /// <param name="bKeyVer">The key version to be used for diversification.</param>
        /// <param name="aDivInput">
        /// Pointer to a buffer of size
        /// \p bDivInputLen containing the diversification input.
        /// </param>
        /// <param name="aPwd">Pointer to the buffer containing the 4-byte password.</param>
        /// <param name="aPack">
        /// Pointer to a buffer to store the 2-byte password acknowledge content/PACK
        /// which is returned by the card after successful authentication.
        /// </param>
        public Status_t PwdAuth(byte bOption, byte bKeyNo, byte bKeyVer, byte[] aDivInput, byte[] aPwd, out byte[] aPack)
        {
            aPack = new byte[PACK_LENGTH];
            // A null diversification input is sent as length 0; the length is cast to byte, so
            // only inputs up to 255 bytes keep their true length.
            Status_t status = (Status_t)phalMful_PwdAuth(m_pDataParams, bOption, bKeyNo, bKeyVer, aDivInput, (byte)(aDivInput == null ? 0 : aDivInput.Length), aPwd, aPack);
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aPack = new byte[0];
            }
            return status;
        }
        /// <summary>
        /// Retrieves the version of the MIFARE Ultralight (EV1) or NTAG20x.
        /// </summary>
        /// <param name="aVersion">
        /// Pointer to a buffer to store the obtained version information. For details
        /// about the version values see \ref vers.
        /// </param>
        public Status_t GetVersion(out byte[] aVersion)
        {
            // VERSION_LENGTH (8) bytes are reserved for the version response before the call.
            aVersion = new byte[VERSION_LENGTH];
            Status_t status = (Status_t)phalMful_GetVersion(m_pDataParams, aVersion);
            // An empty array on failure keeps an unfilled 8-byte buffer from being read as a
            // version of all zeros.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aVersion = new byte[0];
            }
            return status;
        }
        /// <summary>
        /// Reads a part of the main memory of a MIFARE Ultralight or NTAG20x card (fast mode).
        ///
        /// For NTAG20x this function will return an error if more than one page beyond the end of the
        /// user memory was requested.
        ///
        /// For MIFARE Ultralight this function does return an error if the user number is above the
        /// end of the user memory area.
        /// </summary>
        /// <param name="bStartAddr">
        /// First address to read.
        /// - MIFARE Ultralight card has pages starting at 0x00 and ending at 0x0F.
        /// - MIFARE Ultralight C card has pages starting at 0x00 and ending at 0x2F.
        /// - NTAG20x has pages starting at 0x00 and ending at 0xE3 or 0xEF depending on the card type.
        /// </param>
        /// <param name="bEndAddr">
        /// Last address to read.
        /// - MIFARE Ultralight card has pages starting at 0x00 and ending at 0x0F.
        /// - MIFARE Ultralight C card has pages starting at 0x00 and ending at 0x2F.
        /// - NTAG20x has pages starting at 0x00 and ending at 0xE3 or 0xEF depending on the card type.
        /// </param>
        /// <param name="aData">
        /// Pointer to a buffer which is filled with the card's response which has a length
        /// in dependence to the given command parameters.
        /// MIFARE Ultralight does not return the ACK on FastRead.
        /// </param>
        public Status_t FastRead(byte bStartAddr, byte bEndAddr, out byte[] aData)
        {
            // Both values start at zero so that, if the native side does not set them, no bytes
            // are copied.
            UInt16 wNumBytes = 0;
            IntPtr pData = IntPtr.Zero;
            // The native side returns a pointer to its own response buffer and a byte count
            // instead of filling a managed array.
            Status_t status = (Status_t)phalMful_FastRead(m_pDataParams, bStartAddr, bEndAddr, ref pData, ref wNumBytes);
            // The copy depends on the returned byte count, not on the status, so aData holds
            // whatever the native side reported even when the status is not success.
            if (wNumBytes != 0)
            {
                aData = new byte[wNumBytes];
                // The bytes are copied out at once because the pointer refers to memory owned by
                // the native layer, which a later command may reuse.
                Marshal.Copy(pData, aData, 0, wNumBytes);
            }
            else
            {
                // An empty response gives null here, unlike the methods above that give an empty
                // array.
                aData = null;
            }
            return status;
        }
        /// <summary>
        /// Selects a sector on a MIFARE Ultralight C or MIFARE Ultralight EV1. 
        /// For MIFARE Ultralight C and MIFARE Plus Ev1 in SL1 the sector has to be set to 0x00, 
        /// otherwise the function will return an error.
        /// </summary>
        /// <param name="bSecNo">Sector number.</param>
        public Status_t SectorSelect(byte bSecNo)
        {
            return (Status_t)phalMful_SectorSelect(m_pDataParams, bSecNo);
        }
        /// <summary>
        /// Reads 32-byte signature of the card.
        /// </summary>
        /// <param name="bAddr">If the address is 0x00, the card's originality signature will be returned.</param>
        /// <param name="aSignature">Pointer to a buffer to store the obtained ECC signature.</param>
        public Status_t ReadSign(byte bAddr, out byte[] aSignature)
        {
            // The native side sets pSignature to its own buffer; it stays IntPtr.Zero until then.
            IntPtr pSignature = IntPtr.Zero;
            Status_t status = (Status_t)phalMful_ReadSign(m_pDataParams, bAddr, ref pSignature);
            // The copy runs only on success, since the pointer may still be IntPtr.Zero otherwise.
            if (status.Equals(Error_Gen.SUCCESS))
            {
                aSignature = new byte[SIG_LENGTH];
                // Exactly SIG_LENGTH (32) bytes are copied; no length is returned by the native
                // call, so this fixed size is assumed.
                Marshal.Copy(pSignature, aSignature, 0, SIG_LENGTH);
            }
            else
            {
                // On failure the signature is null rather than an empty array.
                aSignature = null;
            }
            return status;
        }
        /// <summary>
        /// Checks whether a Tearing event occurred or not.
        ///
        /// If a Tearing event occurred, following three things happen
        ///- PICC does not return an error and this function will return PH_ERR_TEARING_ERROR.
        ///- Content of the corresponding page will be set to zero.
        ///- Content of the backup page will be set to zero.
        /// </summary>
        /// <param name="bCntNum">Counter number to check for Tearing event</param>
        /// <param name="aValidFlag">
        /// Pointer to receive the validity:
        /// - 0x00 The selected counter has been subjected to a Tearing Event.
        /// - 0x01 No error occured.
        /// </param>
        public Status_t ChkTearingEvent(byte bCntNum, out byte[] aValidFlag)
        {
            // One byte receives the validity flag: 0x00 means a tearing event, 0x01 means none.
            aValidFlag = new byte[1];
            Status_t status = (Status_t)phalMful_ChkTearingEvent(m_pDataParams, bCntNum, aValidFlag);
            // On failure the flag buffer becomes empty, so a leftover 0x00 is never read as a
            // tearing event.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aValidFlag = new byte[0];
            }
            return status;
        }
        /// <summary>
        /// Writes a 32-byte signature to the card at the given address.
        /// </summary>
        /// <param name="bAddress">Address on which the signature will be written.</param>
        /// <param name="aSignature">A pointer to a buffer containing the 32-byte signature.</param>
        public Status_t WriteSign(byte bAddress, byte[] aSignature)
        {
            // No length is sent; aSignature should hold SIG_LENGTH (32) bytes for the native side
            // to read.
            return (Status_t)phalMful_WriteSign(m_pDataParams, bAddress, aSignature);
        }
        /// <summary>
        /// Locks the Originality signature of the card.
        ///
        /// If this function is called with value(\p bLockMode) other than %PHAL_MFUL_UNLOCK_ROOTSIGN_PAGE,
        /// then the Root key is gone and the card always returns 0x00000000 as originality.
        /// </summary>
        /// <param name="bLockMode">
        /// - %PHAL_MFUL_UNLOCK_ROOTSIGN_PAGE for unlocking the Originality signature of the card.
        /// - Any other value to lock the Originality.
        /// </param>
        public Status_t LockSign(byte bLockMode)
        {
            // Any value other than the unlock mode makes the originality signature permanent, so
            // this call cannot be undone.
            return (Status_t)phalMful_LockSign(m_pDataParams, bLockMode);
        }
        /// <summary>
        /// Selects a virtual card on the MIFARE Ultralight EV1. The call will fail when run on other PICCs.
        ///
        /// The Virtual Card Type Identifier(VCTID) denotes the type of the Virtual Card. 
        /// The VCIID is a 16 byte string which identifies the virtual card 
        /// and is used to bind the virtual card to a particular reader system
        ///
        /// The function performs a ISO 14443-3 select with the extended anti-collision and
        /// selects the card if it returned the correct UID.
        /// </summary>
        /// <param name="aVCIID">Virtual card interface identifier.</param>
        /// <param name="aVCTID">
        /// Pointer to a buffer to store the obtained 1-byte VCTID.
        /// </param>
        public Status_t VirtualCardSelect(byte[] aVCIID, out byte aVCTID)
        {
            // aVCTID is set first because an out parameter must be assigned before it is passed by
            // ref.
            aVCTID = 0x00;
            // aVCIID must not be null, since its Length is read here; the length is cast to byte,
            // so inputs above 255 bytes wrap.
            Status_t status = (Status_t)phalMful_VirtualCardSelect(m_pDataParams, aVCIID, (byte)aVCIID.Length, ref aVCTID);
            return status;
        }
        /// <summary>
        /// Checks for tearing errors in the NTAG 21x after each store operation.
        /// </summary>
        /// <param name="bAddr">Block address of Originality signature.</param>
        /// <param name="aData">
        /// Pointer to buffer to store tearing errors
        /// 
        /// After a successful read command, bData will point to the following content:
        /// Errors       [0]
        /// Dont’t care  [1]
        /// Dont’t care  [2]
        /// Dont’t care  [3]
        /// Dont’t care  [4]
        /// </param>
        public Status_t ReadTTStatus(byte bAddr, out byte[] aData)
        {
            // TT_STATUS_LENGTH (5) bytes are allocated; only byte 0 carries the error status and
            // bytes 1 to 4 are ignored.
            aData = new byte[TT_STATUS_LENGTH];
            Status_t status = (Status_t)phalMful_ReadTTStatus(m_pDataParams, bAddr, aData);
            // On failure the buffer becomes empty, so an unfilled status is never read as "no
            // errors".
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aData = new byte[0];
            }
            return status;
        }

        #endregion

		// Properties
        #region Properties

        /// <summary>
        /// Pointer to the data layer of the MIFARE Ultralight.
        ///
        /// This function will be used by the dedicated functions. Therefore
        /// it is not necessary for the calling function to transform any parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            // The handle must be allocated and pinned by the derived constructor before this is
            // read; AddrOfPinnedObject fails on an unallocated handle.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }

        #endregion
    }
}
