/*
 * Exposes the native library's ICODE command functions as instance methods of an abstract base
 * class, and returns each native 16-bit result cast to Status_t. Every public method passes the
 * m_pDataParams property as the first native argument. That property is the address of the object
 * pinned by m_pDataParamsInt, so the handle must be allocated as pinned before any command is
 * issued. Output data reaches managed code in three ways. In the first, the native call hands back
 * a pointer and a length, and those bytes are copied into a new array. In the second, the wrapper
 * sizes and allocates unmanaged memory, lets the native call fill it, then copies it out and frees
 * it. In the third, a managed buffer is passed in and afterwards trimmed or copied into the
 * caller's array.
 */
using System;
using System.Runtime.InteropServices;
namespace BraviNor.alICode
{
    /// <summary>
    /// Option byte of the block commands: no option flag set.
    /// </summary>
    public enum Option : byte
    {
        /// <summary>
        /// Both members have the value 0x00, so they pass the same byte to the native functions and
        /// cannot be told apart once converted.
        /// </summary>
        NO_OPTION = 0x00,
        /// <summary>
        /// Since NONE equals NO_OPTION, Enum.ToString or Enum.GetName on the value 0 may return
        /// either name.
        /// </summary>
        NONE = 0x00
    }

    /// <summary>
    /// Information flags of ExtendedGetSystemInformation.
    /// </summary>
    public enum InfoParams : byte
    {
        /// <summary>
        /// Sets only bit 7 (0x80), so it can be combined with other flag bits by bitwise OR before
        /// being cast to the byte that ExtendedGetSystemInformation expects.
        /// </summary>
        INFO_EXTRA_FIELD = 0x80
    }

    /// <summary>
    /// Abstract base whose methods depend on a derived class having filled m_pDataParamsInt; every
    /// command is a thin call into the native library, and the class adds only buffer handling
    /// around those calls.
    /// </summary>
    public abstract class Generic
    {
        /// <summary>
        /// Handle to the parameter object shared by every native call; the m_pDataParams property
        /// reads its pinned address, so the handle must stay allocated and pinned for as long as
        /// any method may run.
        /// </summary>
        protected GCHandle m_pDataParamsInt;


        /// <summary>
        /// All imports bind to the library named by Common.IMPORT_LIBRARY_NAME and return a UInt16
        /// status that the wrappers cast to Status_t without further inspection.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_Inventory(IntPtr pDataParams, byte bFlags, byte bAfi, byte[] pMask, byte bMaskBitLen, ref byte pDsfid, byte[] pUid);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_StayQuiet(IntPtr pDataParams);

        /// <summary>
        /// ppData and pDataLen are by-ref outputs: the native side sets the pointer to memory it
        /// owns, and the wrapper only reads wRxlen bytes from it and never frees it.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadSingleBlock(IntPtr pDataParams, byte bOption, byte bBlockNo, ref IntPtr ppData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WriteSingleBlock(IntPtr pDataParams, byte bOption, byte bBlockNo, byte[] pData, byte bDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_LockBlock(IntPtr pDataParams, byte bOption, byte bBlockNo);

        /// <summary>
        /// pData here is a plain IntPtr, so the memory behind it must be allocated by the caller
        /// (the wrapper) before the call and be large enough for the reply.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadMultipleBlocks(IntPtr pDataParams, byte bOption, byte bBlockNo, byte bNumBlocks, IntPtr pData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_Select(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ResetToReady(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WriteAFI(IntPtr pDataParams, byte bOption, byte bAfi);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_LockAFI(IntPtr pDataParams, byte bOption);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WriteDSFID(IntPtr pDataParams, byte bOption, byte bDsfid);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_LockDSFID(IntPtr pDataParams, byte bOption);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetSystemInformation(IntPtr pDataParams, ref IntPtr ppSystemInfo, ref UInt16 pSystemInfoLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetMultipleBlockSecurityStatus(IntPtr pDataParams, byte bBlockNo, byte bNoOfBlocks, IntPtr pStatus, ref UInt16 pStatusLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_FastReadMultipleBlocks(IntPtr pDataParams, byte bOption, byte bBlockNo, byte bNumBlocks, IntPtr pData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedReadSingleBlock(IntPtr pDataParams, byte bOption, UInt16 wBlockNo, ref IntPtr ppData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedWriteSingleBlock(IntPtr pDataParams, byte bOption, UInt16 wBlockNo, byte[] pData, byte bDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedLockBlock(IntPtr pDataParams, byte bOption, UInt16 wBlockNo);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedReadMultipleBlocks(IntPtr pDataParams, byte bOption, UInt16 wBlockNo, UInt16 wNumBlocks, IntPtr ppData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_AuthenticateTAM1(IntPtr pDataParams, byte bOption, byte bKeyNo, byte bKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_AuthenticateTAM2(IntPtr pDataParams, byte bOption, byte bKeyNo, byte bKeyVer, byte bKeyNoCard, byte[] pDivInput, byte bDivLen, byte bBlockSize, byte bBlockCount, byte bProfile, byte bProtMode, UInt16 wOffset, byte[] pCustomData, ref UInt16 pCustomDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_AuthenticateMAM(IntPtr pDataParams, byte bOption, byte bKeyNo, byte bKeyVer, byte bKeyNoCard, byte bPurposeMAM2, byte[] pDivInput, byte bDivLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_Challenge(IntPtr pDataParams, byte bKeyNoCard);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadBuffer(IntPtr pDataParams, byte bVerify, byte bKeyNo, byte bKeyVer, ref IntPtr ppResponse, ref UInt16 pRespLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedGetSystemInformation(IntPtr pDataParams, Byte bInfoParams, ref IntPtr ppSystemInfo, ref UInt16 pSystemInfoLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedGetMultipleBlockSecurityStatus(IntPtr pDataParams, UInt16 wBlockNo, UInt16 wNoOfBlocks, IntPtr pStatus, ref UInt16 pStatusLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ExtendedFastReadMultipleBlocks(IntPtr pDataParams, byte bOption, UInt16 wBlockNo, UInt16 wNumBlocks, IntPtr pData, ref UInt16 pDataLen);

        /// <summary>
        /// Byte arrays are pinned and passed directly during the call, so anything the native side
        /// writes into pUid and pData lands in those managed arrays.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_InventoryRead(IntPtr pDataParams, byte bFlags, byte bAfi, byte[] pMask, byte bMaskBitLen, byte bBlockNo, byte bNoOfBlocks, byte[] pUid, ref byte pUidLen, byte[] pData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_InventoryReadExtended(IntPtr pDataParams, byte bFlags, byte bAfi, byte[] pMask, byte bMaskBitLen, byte bExtendedOptions, byte[] pCID, byte bBlockNo, byte bNoOfBlocks, byte[] pCDIDOut, byte[] pUid, ref byte pUidLen, byte[] pData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_FastInventoryRead(IntPtr pDataParams, byte bFlags, byte bAfi, byte[] pMask, byte bMaskBitLen, byte bBlockNo, byte bNoOfBlocks, byte[] pUid, ref byte pUidLen, byte[] pData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_SetEAS(IntPtr pDataParams, byte bOption);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ResetEAS(IntPtr pDataParams, byte bOption);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_LockEAS(IntPtr pDataParams, byte bOption);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_EASAlarm(IntPtr pDataParams, byte bOption, byte[] pEasIdValue, byte bEasIdMaskLen, ref IntPtr ppEas, ref UInt16 pEasLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_PasswordProtectEAS(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_PasswordProtectAFI(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WriteEASID(IntPtr pDataParams, byte[] pEasIdValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadEPC(IntPtr pDataParams, ref IntPtr ppEpc, ref UInt16 pEpcLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetNXPSystemInformation(IntPtr pDataParams, ref IntPtr ppSystemInfo, ref UInt16 pSystemInfoLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_InventoryPageRead(IntPtr pDataParams, byte bFlags, byte bAfi, byte[] pMask, byte bMaskBitLen, byte bPageNo, byte bNoOfPages, ref IntPtr ppUid, ref byte pUidLen, ref IntPtr ppData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_FastInventoryPageRead(IntPtr pDataParams, byte bFlags, byte bAfi, byte[] pMask, byte bMaskBitLen, byte bPageNo, byte bNoOfPages, ref IntPtr ppUid, ref byte pUidLen, ref IntPtr ppData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetRandomNumber(IntPtr pDataParams, ref IntPtr ppRnd, ref UInt16 pRndLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_SetPassword(IntPtr pDataParams, byte bPwdIdentifier, byte[] pXorPwd);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WritePassword(IntPtr pDataParams, byte bPwdIdentifier, byte[] pPwd);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_LockPassword(IntPtr pDataParams, byte bPwdIdentifier);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ProtectPage(IntPtr pDataParams, byte bPPAdd_PageNo, byte bProtectionStatus);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_LockPageProtectionCondition(IntPtr pDataParams, byte bPageNo);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetMultipleBlockProtectionStatus(IntPtr pDataParams, byte bBlockNo, byte bNoOfBlocks, IntPtr pProtectionStates, ref UInt16 pNumReceivedStates);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_Destroy(IntPtr pDataParams, byte[] pXorPwd);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_EnablePrivacy(IntPtr pDataParams, byte[] pXorPwd);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_64BitPasswordProtection(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_StayQuietPersistent(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadSignature(IntPtr pDataParams, ref IntPtr ppSign, ref UInt16 pSignLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadConfig(IntPtr pDataParams, byte bBlockAddr, byte bNoOfBlocks, ref IntPtr ppData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WriteConfig(IntPtr pDataParams, byte bOption, byte bBlockAddr, byte[] pData);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_PickRandomID(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ParameterRequest(IntPtr pDataParams, ref byte pBitRate, ref byte pTiming);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ParameterSelect(IntPtr pDataParams, byte bBitRate, byte bTiming);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_ReadSRAM(IntPtr pDataParams, byte bOption, byte bBlockNo, byte bNumBlocks, IntPtr pData, ref UInt16 pDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_WriteSRAM(IntPtr pDataParams, byte bOption, byte bBlockNo, byte bNumBlocks, byte[] pData, UInt16 wDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_I2CMRead(IntPtr pDataParams, byte bAddr_Config, byte bDataLen, IntPtr pData);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_I2CMWrite(IntPtr pDataParams, byte bAddr_Config, byte[] pData, byte bDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetSerialNo(IntPtr pDataParams, ref IntPtr ppUid, ref UInt16 pUidLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_SetSerialNo(IntPtr pDataParams, byte[] pUid, byte bUidLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalICode_GetTagType(IntPtr pDataParams, ref UInt16 pTagType);

        public Status_t Inventory (
            byte bFlags,
            byte bAfi,
            byte[] aMask,
            byte bMaskBitLen,
            out byte bDsfid,
            byte[] aUid)
        {
            // An out parameter must be assigned before it can be passed by ref; if the native call
            // does not write it, the caller receives 0x00.
            bDsfid = 0x00;
            // The native call always writes into this 8-byte local buffer, so the caller's aUid
            // may be null or of any length without the call overrunning it.
            byte[] aUidLocal = new byte[8];

            Status_t status = (Status_t)phalICode_Inventory(this.m_pDataParams, bFlags, bAfi, aMask, bMaskBitLen, ref bDsfid, aUidLocal);
            // On a non-success status nothing is copied, so any array the caller passed keeps its
            // previous contents.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aUid = null;
            }
            else if (aUid != null)
            {
                // Copies only as many bytes as the shorter array holds: a 4-byte aUid receives the
                // first 4 UID bytes, while a 10-byte aUid receives all 8 and keeps its last 2
                // bytes unchanged.
                Array.Copy(aUidLocal, aUid, Math.Min(aUidLocal.Length, aUid.Length));
            }
            return status;
        }

        public Status_t StayQuiet ()
        {
            return (Status_t)phalICode_StayQuiet(this.m_pDataParams);
        }

        public Status_t ReadSingleBlock (
            byte bOption,
            byte bBlockNo,
            out byte[] aData)
        {
            // Starting the pointer at IntPtr.Zero and the length at 0 means that, if the native
            // call sets neither, the checks below skip the copy and aData stays null.
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            aData = null;

            // On return ptrData refers to native-owned memory; only wRxlen bytes are copied from
            // it below, and it is not freed here.
            Status_t status = (Status_t)phalICode_ReadSingleBlock(this.m_pDataParams, bOption, bBlockNo, ref ptrData, ref wRxlen);
            // The copy depends on the pointer and length, not on status, so aData can be filled
            // even when the returned status is not a success.
            if (ptrData != System.IntPtr.Zero)
            {
                if (wRxlen > 0)
                {
                    aData = new byte[wRxlen];
                    Marshal.Copy(ptrData, aData, 0, wRxlen);
                }
            }
            return status;
        }


        public Status_t WriteSingleBlock (
            byte bOption,
            byte bBlockNo,
            byte[] aData)
        {
            // A null aData is sent with length 0; otherwise the length is cast to byte, so an
            // array of 256 bytes is reported as length 0 and one of 260 bytes as 4.
            return (Status_t)phalICode_WriteSingleBlock(this.m_pDataParams, bOption, bBlockNo, aData, (byte)((aData == null) ? 0x00 : aData.Length));
        }


        public Status_t LockBlock (
            byte bOption,
            byte bBlockNo)
        {
            return (Status_t)phalICode_LockBlock(this.m_pDataParams, bOption, bBlockNo);
        }


        public Status_t ReadMultipleBlocks (
            byte bOption,
            byte bBlockNo,
            byte bNumBlocks,
            out byte[] aData)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            // Reserves 4 bytes per block, plus one more per block when bOption is 0x01. For
            // example, 3 blocks need 12 bytes, or 15 with option 0x01. With a byte count the
            // largest request is 255 blocks, which needs 1275 bytes.
            ptrData = Marshal.AllocHGlobal((bOption == 0x01) ? (bNumBlocks * 4 + bNumBlocks) : (bNumBlocks * 4));

            // The native call fills the buffer allocated above and reports in wRxlen how many
            // bytes it actually wrote.
            Status_t status = (Status_t)phalICode_ReadMultipleBlocks(this.m_pDataParams, bOption, bBlockNo, bNumBlocks, ptrData, ref wRxlen);
            aData = null;
            // No pointer check is needed here, because Marshal.AllocHGlobal throws
            // OutOfMemoryException instead of returning IntPtr.Zero; only the received length
            // decides whether aData is created.
            if (wRxlen > 0)
            {
                aData = new byte[wRxlen];
                Marshal.Copy(ptrData, aData, 0, wRxlen);
            }

            // The unmanaged buffer is released only after its contents have been copied into
            // aData; reading ptrData after this line would touch freed memory.
            Marshal.FreeHGlobal(ptrData);

            return status;
        }

        public Status_t Select ()
        {
            return (Status_t)phalICode_Select(this.m_pDataParams);
        }

        public Status_t ResetToReady ()
        {
            return (Status_t)phalICode_ResetToReady(this.m_pDataParams);
        }

        public Status_t WriteAFI (
            byte bOption,
            byte bAfi)
        {
            return (Status_t)phalICode_WriteAFI(this.m_pDataParams, bOption, bAfi);
        }

        public Status_t LockAFI (
            byte bOption)
        {
            return (Status_t)phalICode_LockAFI(this.m_pDataParams, bOption);
        }

        public Status_t WriteDSFID (
            byte bOption,
            byte bDsfid)
        {
            return (Status_t)phalICode_WriteDSFID(this.m_pDataParams, bOption, bDsfid);
        }

        public Status_t LockDSFID (
            byte bOption)
        {
            return (Status_t)phalICode_LockDSFID(this.m_pDataParams, bOption);
        }

        public Status_t GetSystemInformation (out byte[] aSystemInfo)
        {
            UInt16 wSystemInfoLen = 0;
            IntPtr ptrSystemInfo = System.IntPtr.Zero;
            aSystemInfo = null;

            // Same pointer-and-length pattern as ReadSingleBlock: the native side owns the
            // returned memory and the wrapper copies wSystemInfoLen bytes from it whatever the
            // status.
            Status_t status = (Status_t)phalICode_GetSystemInformation(this.m_pDataParams, ref ptrSystemInfo, ref wSystemInfoLen);
            if (ptrSystemInfo != System.IntPtr.Zero)
            {
                if (wSystemInfoLen > 0)
                {
                    aSystemInfo = new byte[wSystemInfoLen];
                    Marshal.Copy(ptrSystemInfo, aSystemInfo, 0, wSystemInfoLen);
                }
            }
            return status;
        }

        public Status_t GetMultipleBlockSecurityStatus (
            byte bBlockNo,
            byte bNoOfBlocks,
            out byte[] aStatus)
        {
            UInt16 wStatusLen = 0;
            IntPtr ptrStatus = System.IntPtr.Zero;
            // Reserves one status byte per requested block, so bNoOfBlocks = 10 allocates 10
            // bytes.
            ptrStatus = Marshal.AllocHGlobal(bNoOfBlocks);

            // wStatusLen reports how many of the reserved bytes were written; it is the value used
            // for the copy, not bNoOfBlocks.
            Status_t status = (Status_t)phalICode_GetMultipleBlockSecurityStatus(this.m_pDataParams, bBlockNo, bNoOfBlocks, ptrStatus, ref wStatusLen);
            aStatus = null;
            if (ptrStatus != System.IntPtr.Zero )
            {
                if (wStatusLen > 0)
                {
                    aStatus = new byte[wStatusLen];
                    Marshal.Copy(ptrStatus, aStatus, 0, wStatusLen);
                }
            }

            // Freed after the copy in every path, including when nothing was received.
            Marshal.FreeHGlobal(ptrStatus);

            return status;

        }

        public Status_t FastReadMultipleBlocks (
            byte bOption,
            byte bBlockNo,
            byte bNumBlocks,
            out byte[] aData)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            // Same sizing rule as ReadMultipleBlocks: 4 bytes per block, or 5 per block when
            // bOption is 0x01, so 8 blocks need 32 or 40 bytes.
            ptrData = Marshal.AllocHGlobal((bOption == 0x01) ? (bNumBlocks * 4 + bNumBlocks) : (bNumBlocks * 4));

            // The fast variant uses the same caller-allocated buffer contract: the native side
            // writes into ptrData and sets wRxlen.
            Status_t status = (Status_t)phalICode_FastReadMultipleBlocks(this.m_pDataParams, bOption, bBlockNo, bNumBlocks, ptrData, ref wRxlen);
            aData = null;
            if (ptrData != System.IntPtr.Zero )
            {
                if (wRxlen > 0)
                {
                    aData = new byte[wRxlen];
                    Marshal.Copy(ptrData, aData, 0, wRxlen);
                }
            }

            // Released unconditionally, after aData has taken its copy.
            Marshal.FreeHGlobal(ptrData);

            return status;
        }

        public Status_t ExtendedReadSingleBlock (
            byte bOption,
            UInt16 wBlockNo,
            out byte[] aData)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            aData = null;

            // The extended variant takes a 16-bit block number; otherwise it matches
            // ReadSingleBlock, including copying regardless of status.
            Status_t status = (Status_t)phalICode_ExtendedReadSingleBlock(this.m_pDataParams, bOption, wBlockNo, ref ptrData, ref wRxlen);
            if (ptrData != System.IntPtr.Zero)
            {
                if (wRxlen > 0)
                {
                    aData = new byte[wRxlen];
                    Marshal.Copy(ptrData, aData, 0, wRxlen);
                }
            }
            return status;
        }

        public Status_t ExtendedWriteSingleBlock (
            byte bOption,
            UInt16 wBlockNo,
            byte[] aData)
        {
            // As in WriteSingleBlock, the length is cast to byte, so arrays longer than 255 bytes
            // are reported modulo 256.
            return (Status_t)phalICode_ExtendedWriteSingleBlock(this.m_pDataParams, bOption, wBlockNo, aData, (byte)((aData == null) ? 0x00 : aData.Length));
        }


        public Status_t ExtendedLockBlock (
            byte bOption,
            UInt16 wBlockNo)
        {
            // The block number is 16-bit, allowing blocks above 255 that LockBlock cannot address.
            return (Status_t)phalICode_ExtendedLockBlock(this.m_pDataParams, bOption, wBlockNo);
        }

        public Status_t ExtendedReadMultipleBlocks (
            byte bOption,
            UInt16 wBlockNo,
            UInt16 wNumBlocks,
            out byte[] aData)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            // The count is widened to int before multiplying, so the largest 16-bit count is sized
            // correctly. For example, 65535 blocks need 262140 bytes, or 327675 with option 0x01;
            // 300 blocks need 1200 or 1500.
            ptrData = Marshal.AllocHGlobal((bOption == 0x01) ? ((int)(wNumBlocks) * 4 + (int)(wNumBlocks)) : ((int)(wNumBlocks) * 4));

            // The native call writes into the buffer sized above and reports the byte count in
            // wRxlen.
            Status_t status = (Status_t)phalICode_ExtendedReadMultipleBlocks(this.m_pDataParams, bOption, wBlockNo, wNumBlocks, ptrData, ref wRxlen);
            aData = null;
            if (ptrData != System.IntPtr.Zero )
            {
                if (wRxlen > 0)
                {
                    aData = new byte[wRxlen];
                    Marshal.Copy(ptrData, aData, 0, wRxlen);
                }
            }

            // Freed after copying, so aData holds the only remaining copy of the reply.
            Marshal.FreeHGlobal(ptrData);

            return status;
        }


        public Status_t AuthenticateTAM1 (
            byte bOption,
            byte bKeyNo,
            byte bKeyVer,
            byte bKeyNoCard,
            byte[] aDivInput,
            byte bDivLen)
        {
            // bDivLen is passed exactly as given and is not derived from aDivInput, so the caller
            // must keep the two consistent.
            return (Status_t)phalICode_AuthenticateTAM1(this.m_pDataParams, bOption, bKeyNo, bKeyVer, bKeyNoCard, aDivInput, bDivLen);
        }


        public Status_t AuthenticateTAM2 (
            byte bOption,
            byte bKeyNo,
            byte bKeyVer,
            byte bKeyNoCard,
            byte[] aDivInput,
            byte bDivLen,
            byte bBlockSize,
            byte bBlockCount,
            byte bProfile,
            byte bProtMode,
            UInt16 wOffset,
            out byte[] aCustomData)
        {
            Status_t status;
            UInt16 wCustomDataLen = 0;
            // Fixed 256-byte receive buffer for the custom data; the native call writes into it
            // and reports the used length in wCustomDataLen.
            byte[] pcustomData_local = new byte[256];

            aCustomData = null;
            // aCustomData is cleared first, so any non-matching status leaves it null.
            status = (Status_t)phalICode_AuthenticateTAM2(this.m_pDataParams, bOption, bKeyNo, bKeyVer, bKeyNoCard, aDivInput, bDivLen, bBlockSize, bBlockCount, bProfile, bProtMode, wOffset, pcustomData_local, ref wCustomDataLen);

            // Data is copied only when status equals a default-constructed Status_t; every other
            // status leaves aCustomData null.
            if (status.Equals(new Status_t()))
            {
                aCustomData = new byte[wCustomDataLen];

                // Copies exactly wCustomDataLen bytes; a reported length above 256 would make
                // Array.Copy throw ArgumentException.
                Array.Copy(pcustomData_local, 0, aCustomData, 0, wCustomDataLen);
            }

            return status;
        }


       public Status_t AuthenticateMAM (
            byte bOption,
            byte bKeyNo,
            byte bKeyVer,
            byte bKeyNoCard,
            byte bPurposeMAM2,
            byte[] aDivInput,
            byte bDivInputLen)
        {
            // As with TAM1, the diversification length is the caller's bDivInputLen rather than
            // aDivInput.Length.
            return (Status_t)phalICode_AuthenticateMAM(this.m_pDataParams, bOption, bKeyNo, bKeyVer, bKeyNoCard, bPurposeMAM2, aDivInput, bDivInputLen);
        }

        public Status_t Challenge (
            byte bKeyNoCard)
        {
            // Passes only the card key number; any response handling is left to the native side,
            // and ReadBuffer is the method that returns bytes afterwards.
            return (Status_t)phalICode_Challenge(this.m_pDataParams, bKeyNoCard);
        }

        public Status_t ReadBuffer (
            byte bVerify,
            byte bKeyNo,
            byte bKeyVer,
            out byte[] aResponse)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;

            // The native side returns a pointer to its own response memory; wRxlen bytes are
            // copied out below, independent of the status.
            Status_t status = (Status_t)phalICode_ReadBuffer(this.m_pDataParams, bVerify, bKeyNo, bKeyVer, ref ptrData, ref wRxlen);
            aResponse = null;
            if (ptrData != System.IntPtr.Zero)
            {
                if (wRxlen > 0)
                {
                    aResponse = new byte[wRxlen];
                    Marshal.Copy(ptrData, aResponse, 0, wRxlen);
                }
            }
            return status;
        }

        /// <summary>
        /// bInfoParams is a raw byte, so a flag such as InfoParams.INFO_EXTRA_FIELD must be cast to
        /// byte by the caller.
        /// </summary>
        public Status_t ExtendedGetSystemInformation (
            byte bInfoParams,
            out byte[] aSystemInfo)
        {
            UInt16 wSystemInfoLen = 0;
            IntPtr ptrSystemInfo = System.IntPtr.Zero;

            aSystemInfo = null;

            // Pointer and length come back from native memory, and the copy below runs whenever
            // both are set.
            Status_t status = (Status_t)phalICode_ExtendedGetSystemInformation(this.m_pDataParams, bInfoParams,ref ptrSystemInfo, ref wSystemInfoLen);
            if (ptrSystemInfo != System.IntPtr.Zero)
            {
                if (wSystemInfoLen > 0)
                {
                    aSystemInfo = new byte[wSystemInfoLen];
                    Marshal.Copy(ptrSystemInfo, aSystemInfo, 0, wSystemInfoLen);
                }
            }
            return status;
        }

        public Status_t ExtendedGetMultipleBlockSecurityStatus (
            UInt16 wBlockNo,
            UInt16 wNoOfBlocks,
            out byte[] aStatus)
        {
            UInt16 wStatusLen = 0;
            IntPtr ptrStatus = System.IntPtr.Zero;
            // One byte per requested block, sized from the 16-bit count, so up to 65535 bytes.
            ptrStatus = Marshal.AllocHGlobal(wNoOfBlocks);
            
            // wStatusLen carries the number of status bytes actually written into ptrStatus.
            Status_t status = (Status_t)phalICode_ExtendedGetMultipleBlockSecurityStatus(this.m_pDataParams, wBlockNo, wNoOfBlocks, ptrStatus, ref wStatusLen);
            aStatus = null;
            if (ptrStatus != System.IntPtr.Zero)
            {
                if (wStatusLen > 0)
                {
                    aStatus = new byte[wStatusLen];
                    Marshal.Copy(ptrStatus, aStatus, 0, wStatusLen);
                }
            }

            // The buffer is freed once its contents are in aStatus, or right away when nothing was
            // received.
            Marshal.FreeHGlobal(ptrStatus);

            return status;
        }


        public Status_t ExtendedFastReadMultipleBlocks (
            byte bOption,
            UInt16 wBlockNo,
            ushort wNumBlocks,
            out byte[] aData)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;

            // Sized exactly as in ExtendedReadMultipleBlocks: 4 bytes per block, or 5 with bOption
            // 0x01, computed in int.
            ptrData = Marshal.AllocHGlobal((bOption == 0x01) ? ((int)(wNumBlocks) * 4 + (int)(wNumBlocks)) : ((int)(wNumBlocks) * 4));

            // The native call fills ptrData and sets wRxlen; only that many bytes are copied.
            Status_t status = (Status_t)phalICode_ExtendedFastReadMultipleBlocks(this.m_pDataParams, bOption, wBlockNo, wNumBlocks, ptrData, ref wRxlen);
            aData = null;
            if (ptrData != System.IntPtr.Zero)
            {
                if (wRxlen > 0)
                {
                    aData = new byte[wRxlen];
                    Marshal.Copy(ptrData, aData, 0, wRxlen);
                }
            }

            // Released after the copy in every path.
            Marshal.FreeHGlobal(ptrData);

            return status;
        }

        public Status_t InventoryRead (
            byte bFlags,
            byte bAfi,
            byte[] aMask,
            byte bMaskBitLen,
            byte bBlockNo,
            byte bNoOfBlocks,
            byte[] aUid,
            out byte[] aData)
        {
            Status_t InventoryRead_sts;
            Byte bUidLen = 0;
            UInt16 wDataLen = 0;

            // The native call gets fixed buffers of 8 UID bytes and 512 data bytes, so a reply
            // longer than 512 bytes does not fit this buffer.
            aUid = new byte[8];
            aData = new byte[512];

            // Both byte arrays are pinned for the call, so the native side writes the UID and data
            // straight into them and reports lengths in bUidLen and wDataLen.
            InventoryRead_sts = (Status_t)phalICode_InventoryRead(this.m_pDataParams, bFlags, bAfi, aMask, bMaskBitLen, bBlockNo, bNoOfBlocks, aUid, ref bUidLen, aData, ref wDataLen);
            // On any non-success status, both outputs are set to null.
            if (!InventoryRead_sts.Equals(Error_Gen.SUCCESS))
            {
                aUid = null;
                aData = null;
            }
            else
            {
                // Trims the 512-byte buffer to the reported length; if wDataLen is 8, aData ends
                // as 8 bytes, and if it is 0, aData becomes an empty array rather than null.
                Array.Resize(ref aData, wDataLen);
            }

            return InventoryRead_sts;
        }


        public Status_t InventoryReadExtended (
            byte bFlags,
            byte bAfi,
            byte[] aMask,
            byte bMaskBitLen,
            byte bExtendedOptions,
            byte[] aCID,
            byte bBlockNo,
            byte bNoOfBlocks,
            byte[] aCDIDOut,
            byte[] aUid,
            out byte[] aData)
        {
            Status_t status;
            Byte bUidLen = 0;
            UInt16 wDataLen = 0;

            // Local buffers of 2 and 8 bytes receive the card-ID output and the UID, so the
            // caller's arrays need not match those sizes.
            byte[] aCDIDOutLocal = new byte[2];
            byte[] aUidLocal = new byte[8];
            // Same 512-byte receive capacity as InventoryRead.
            aData = new byte[512];

            status = (Status_t)phalICode_InventoryReadExtended(this.m_pDataParams, bFlags, bAfi, aMask, bMaskBitLen, bExtendedOptions, aCID, bBlockNo, bNoOfBlocks, aCDIDOutLocal, aUidLocal, ref bUidLen, aData, ref wDataLen);
            // On failure the data output is set to null, and nothing is copied into any caller
            // array.
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aCDIDOut = null;
                aUid = null;
                aData = null;
            }
            else
            {
                // Shrinks the data buffer to wDataLen bytes; a zero length gives an empty array.
                Array.Resize(ref aData, wDataLen);
                if (aCDIDOut != null)
                {
                    // Copied only into a non-null array, and only up to the shorter of the two
                    // lengths, so a 1-byte aCDIDOut receives just the first byte.
                    Array.Copy(aCDIDOutLocal, aCDIDOut, Math.Min(aCDIDOutLocal.Length, aCDIDOut.Length));
                }
                if (aUid != null)
                {
                    // Same bounded copy for the UID: up to 8 bytes, fewer if the caller's array is
                    // shorter.
                    Array.Copy(aUidLocal, aUid, Math.Min(aUidLocal.Length, aUid.Length));
                }
            }

            return status;
        }


        public Status_t FastInventoryRead (
            byte bFlags,
            byte bAfi,
            byte[] aMask,
            byte bMaskBitLen,
            byte bBlockNo,
            byte bNoOfBlocks,
            byte[] aUid,
            out byte[] aData)
        {
            Status_t status;
            Byte bUidLen = 0;
            UInt16 wDataLen = 0;

            // Fixed 8-byte and 512-byte buffers, the same capacities used by InventoryRead.
            aUid = new byte[8];
            aData = new byte[512];


            // The fast variant follows the same contract: bytes are written into the pinned arrays
            // and the lengths are reported by ref.
            status = (Status_t)phalICode_FastInventoryRead(this.m_pDataParams, bFlags, bAfi, aMask, bMaskBitLen, bBlockNo, bNoOfBlocks, aUid, ref bUidLen, aData, ref wDataLen);
            if (!status.Equals(Error_Gen.SUCCESS))
            {
                aUid = null;
                aData = null;
            }
            else
            {
                // On success aData is cut to wDataLen, which can leave an empty array.
                Array.Resize(ref aData, wDataLen);
            }

            return status;
        }


        public Status_t SetEAS (
            byte bOption)
        {
            return (Status_t)phalICode_SetEAS(this.m_pDataParams, bOption);
        }


        public Status_t ResetEAS (byte bOption)
        {
            return (Status_t)phalICode_ResetEAS(this.m_pDataParams, bOption);
        }


        public Status_t LockEAS (byte bOption)
        {
            return (Status_t)phalICode_LockEAS(this.m_pDataParams, bOption);
        }

        public Status_t EASAlarm (
            byte bOption,
            byte[] aEasIdValue,
            byte bEasIdMaskLen,
            out byte[] aEas)
        {
            UInt16 wEasLen = 0;
            IntPtr ptrEas = System.IntPtr.Zero;
            aEas = null;
            // The returned pointer refers to native-owned memory; wEasLen bytes are copied from it
            // below, whatever the status.
            Status_t status = (Status_t)phalICode_EASAlarm(this.m_pDataParams, bOption, aEasIdValue, bEasIdMaskLen, ref ptrEas, ref wEasLen);
            if (ptrEas != System.IntPtr.Zero)
            {
                if (wEasLen > 0)
                {
                    aEas = new byte[wEasLen];
                    Marshal.Copy(ptrEas, aEas, 0, wEasLen);
                }
            }
            return status;
        }


        public Status_t PasswordProtectEAS ()
        {
            return (Status_t)phalICode_PasswordProtectEAS(this.m_pDataParams);
        }


        public Status_t PasswordProtectAFI ()
        {
            return (Status_t)phalICode_PasswordProtectAFI(this.m_pDataParams);
        }


        public Status_t WriteEASID (byte[] aEasIdValue)
        {
            // No length is passed alongside aEasIdValue, so the native side decides how many bytes
            // it reads from the array.
            return (Status_t)phalICode_WriteEASID(this.m_pDataParams, aEasIdValue);
        }

        public Status_t ReadEPC (out byte[] aEpc)
        {
            UInt16 wEpcLen = 0;
            IntPtr ptrEpc = System.IntPtr.Zero;
            aEpc = null;
            // Pointer-and-length output, copied only when both are set and independent of status.
            Status_t status = (Status_t)phalICode_ReadEPC(this.m_pDataParams, ref ptrEpc, ref wEpcLen);
            if (ptrEpc != System.IntPtr.Zero)
            {
                if (wEpcLen > 0) 
                {
                    aEpc = new byte[wEpcLen];
                    Marshal.Copy(ptrEpc, aEpc, 0, wEpcLen);
                }
            }
            return status;
        }

        public Status_t GetNXPSystemInformation (out byte[] aSystemInfo)
        {
            UInt16 wSystemInfoLen = 0;
            IntPtr ptrSystemInfo = System.IntPtr.Zero;

            aSystemInfo = null;

            Status_t status = (Status_t)phalICode_GetNXPSystemInformation(this.m_pDataParams, ref ptrSystemInfo, ref wSystemInfoLen);
            // Copies whenever status equals a default Status_t, without checking ptrSystemInfo. A
            // zero length gives an empty array here rather than null, unlike GetSystemInformation.
            if (status.Equals(new Status_t()))
            {
                aSystemInfo = new byte[wSystemInfoLen];
                Marshal.Copy(ptrSystemInfo, aSystemInfo, 0, wSystemInfoLen);
            }
            return status;
        }

        public Status_t InventoryPageRead (
            byte bFlags,
            byte bAfi,
            byte[] aMask,
            byte bMaskBitLen,
            byte bPageNo,
            byte bNoOfPages,
            out byte[] aUid,
            out byte[] aData)
        {
            byte bUidLen = 0;
            UInt16 wDataLen = 0;

            IntPtr ptrUid = System.IntPtr.Zero;
            IntPtr ptrData = System.IntPtr.Zero;

            aUid = null;
            aData = null;

            // The UID and the page data come back as two independent pointer-and-length pairs into
            // native memory.
            Status_t status = (Status_t)phalICode_InventoryPageRead(this.m_pDataParams, bFlags, bAfi, aMask, bMaskBitLen, bPageNo, bNoOfPages, ref ptrUid, ref bUidLen, ref ptrData, ref wDataLen);

            // Each output is copied on its own conditions, so aUid can be filled while aData stays
            // null, and the reverse.
            if (ptrUid != System.IntPtr.Zero)
            {
                if (bUidLen > 0)
                {
                    aUid = new byte[bUidLen];
                    Marshal.Copy(ptrUid, aUid, 0, bUidLen);
                }
            }
            if (ptrData != System.IntPtr.Zero)
            {
                if (wDataLen > 0)
                {
                    aData = new byte[wDataLen];
                    Marshal.Copy(ptrData, aData, 0, wDataLen);
                }
            }
            return status;
        }


        public Status_t FastInventoryPageRead (
            byte bFlags,
            byte bAfi,
            byte[] aMask,
            byte bMaskBitLen,
            byte bPageNo,
            byte bNoOfPages,
            out byte[] aUid,
            out byte[] aData)
        {
            byte bUidLen = 0;
            UInt16 wDataLen = 0;

            IntPtr ptrUid = System.IntPtr.Zero;
            IntPtr ptrData = System.IntPtr.Zero;

            aUid = null;
            aData = null;
            // Same two-pointer contract as InventoryPageRead; neither pointer is freed here.
            Status_t status = (Status_t)phalICode_FastInventoryPageRead(this.m_pDataParams, bFlags, bAfi, aMask, bMaskBitLen, bPageNo, bNoOfPages, ref ptrUid, ref bUidLen, ref ptrData, ref wDataLen);

            // The UID copy is gated by its own pointer and length, separately from the data copy
            // below.
            if (ptrUid != System.IntPtr.Zero)
            {
                if (bUidLen > 0)
                {
                    aUid = new byte[bUidLen];
                    Marshal.Copy(ptrUid, aUid, 0, bUidLen);
                }
            }
            if (ptrData != System.IntPtr.Zero)
            {
                if (wDataLen > 0)
                {
                    aData = new byte[wDataLen];
                    Marshal.Copy(ptrData, aData, 0, wDataLen);
                }
            }
            return status;
        }

        public Status_t GetRandomNumber (out byte[] aRnd)
        {
            UInt16 wRndLen = 0;
            IntPtr ptrRnd = System.IntPtr.Zero;
            aRnd = null;
            // The random bytes come from native memory and are copied only when a pointer and a
            // nonzero length were returned.
            Status_t status = (Status_t)phalICode_GetRandomNumber(this.m_pDataParams, ref ptrRnd, ref wRndLen);
            if (ptrRnd != System.IntPtr.Zero)
            {
                if (wRndLen > 0)
                {
                    aRnd = new byte[wRndLen];
                    Marshal.Copy(ptrRnd, aRnd, 0, wRndLen);
                }
            }
            return status;
        }

        public Status_t SetPassword (
            byte bPwdIdentifier,
            byte[] aXorPwd)
        {
            // aXorPwd is passed with no length, so the native side determines how many bytes it
            // reads.
            return (Status_t)phalICode_SetPassword(this.m_pDataParams, bPwdIdentifier, aXorPwd);
        }


        public Status_t WritePassword (
            byte bPwdIdentifier,
            byte[] aPwd)
        {
            // As with SetPassword, the password length is not passed and is taken from the native
            // implementation.
            return (Status_t)phalICode_WritePassword(this.m_pDataParams, bPwdIdentifier, aPwd);
        }


        public Status_t LockPassword (byte bPwdIdentifier)
        {
            return (Status_t)phalICode_LockPassword(this.m_pDataParams, bPwdIdentifier);
        }


        public Status_t ProtectPage (
            byte bPPAdd_PageNo,
            byte bProtectionStatus)
        {
            return (Status_t)phalICode_ProtectPage(this.m_pDataParams, bPPAdd_PageNo, bProtectionStatus);
        }


        public Status_t LockPageProtectionCondition (byte bPageNo)
        {
            return (Status_t)phalICode_LockPageProtectionCondition(this.m_pDataParams, bPageNo);
        }


        public Status_t GetMultipleBlockProtectionStatus (
            byte bBlockNo,
            byte bNoOfBlocks,
            out byte[] aProtectionStates)
        {
            Status_t status;
            UInt16 wNumReceivedStates = 0;
            IntPtr ptrpProtectionStates = System.IntPtr.Zero;

            // One byte per requested block; for example, 5 blocks reserve 5 bytes.
            ptrpProtectionStates = Marshal.AllocHGlobal(bNoOfBlocks);

            // wNumReceivedStates reports how many state bytes the native call actually wrote into
            // the buffer.
            status = (Status_t)phalICode_GetMultipleBlockProtectionStatus(this.m_pDataParams, bBlockNo, bNoOfBlocks, ptrpProtectionStates, ref wNumReceivedStates);
            aProtectionStates = null;
            if (ptrpProtectionStates != System.IntPtr.Zero)
            {
                if (wNumReceivedStates > 0)
                {
                    aProtectionStates = new byte[wNumReceivedStates];
                    Marshal.Copy(ptrpProtectionStates, aProtectionStates, 0, wNumReceivedStates);
                }
            }

            // Released after the copy, including when no states were received.
            Marshal.FreeHGlobal(ptrpProtectionStates);

            return status;
        }

        public Status_t Destroy (byte[] aXorPwd)
        {
            // The password array is passed without a length; how many bytes are read is set by the
            // native side.
            return (Status_t)phalICode_Destroy(this.m_pDataParams, aXorPwd);
        }


        public Status_t EnablePrivacy (byte[] aXorPwd)
        {
            return (Status_t)phalICode_EnablePrivacy(this.m_pDataParams, aXorPwd);
        }


        public Status_t PasswordProtection_64Bit ()
        {
            return (Status_t)phalICode_64BitPasswordProtection(this.m_pDataParams);
        }

        public Status_t StayQuietPersistent ()
        {
            return (Status_t)phalICode_StayQuietPersistent(this.m_pDataParams);
        }

        public Status_t ReadSignature (out byte[] aSign)
        {
            Status_t status;
            UInt16 wSignLen = 0;
            IntPtr ptrSign = System.IntPtr.Zero;
            aSign = null;
            // The signature stays in native memory until it is copied below; its length comes from
            // wSignLen, and the copy runs regardless of status.
            status = (Status_t)phalICode_ReadSignature(this.m_pDataParams, ref ptrSign, ref wSignLen);

            if (ptrSign != System.IntPtr.Zero)
            {
                if (wSignLen > 0)
                {
                    aSign = new byte[wSignLen];
                    Marshal.Copy(ptrSign, aSign, 0, wSignLen);
                }
            }

            return status;
        }

        public Status_t ReadConfig (
            byte bBlockAddr,
            byte bNoOfBlocks,
            out byte[] aData)
        {
            UInt16 wDataLen = 0;
            IntPtr ptrpData = System.IntPtr.Zero;

            // Pointer-and-length output from native memory, copied only when both are set.
            Status_t status = (Status_t)phalICode_ReadConfig(this.m_pDataParams, bBlockAddr, bNoOfBlocks, ref ptrpData, ref wDataLen);
            aData = null;
            if (ptrpData != System.IntPtr.Zero)
            {
                if (wDataLen > 0)
                {
                    aData = new byte[wDataLen];
                    Marshal.Copy(ptrpData, aData, 0, wDataLen);
                }
            }
            return status;
        }


        public Status_t WriteConfig (
            byte bOption,
            byte bBlockAddr,
            byte[] aData)
        {
            // A fixed 4-byte temporary that receives the start of aData.
            byte[] p_tmpData = new byte[4];

            // Throws ArgumentNullException for a null aData and ArgumentException if it has fewer
            // than 4 bytes, so in those cases the native call is never reached.
            Array.Copy(aData, 0, p_tmpData, 0, 4);

            // The native function receives aData itself, with no length argument.
            return (Status_t)phalICode_WriteConfig(this.m_pDataParams, bOption, bBlockAddr, aData);
        }


        public Status_t PickRandomID ()
        {
            return (Status_t)phalICode_PickRandomID(this.m_pDataParams);
        }


        public Status_t ParameterRequest (
            out byte bBitRate,
            out byte bTiming)
        {
            // Both outputs start at 0xFF, so a value the native call does not write reaches the
            // caller as 0xFF.
            bBitRate = 0xFF;
            bTiming = 0xFF;

            return (Status_t)phalICode_ParameterRequest(this.m_pDataParams, ref bBitRate, ref bTiming);
        }


        public Status_t ParameterSelect (
            byte bBitRate,
            byte bTiming)
        {
            return (Status_t)phalICode_ParameterSelect(this.m_pDataParams, bBitRate, bTiming);
        }


        public Status_t ReadSRAM (
            byte bOption,
            byte bBlockNo,
            byte bNumBlocks,
            out byte[] aData)
        {
            UInt16 wRxlen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            // Same sizing rule as ReadMultipleBlocks: 4 bytes per block, or 5 per block with
            // bOption 0x01, so 16 blocks need 64 or 80 bytes.
            ptrData = Marshal.AllocHGlobal((bOption == 0x01) ? (bNumBlocks * 4 + bNumBlocks) : (bNumBlocks * 4));

            Status_t status = (Status_t)phalICode_ReadSRAM(this.m_pDataParams, bOption, bBlockNo, bNumBlocks, ptrData, ref wRxlen);
            aData = null;
            // As in ReadMultipleBlocks, only the reported length decides whether aData is created.
            if (wRxlen > 0)
            {
                aData = new byte[wRxlen];
                Marshal.Copy(ptrData, aData, 0, wRxlen);
            }

            // Freed after the copy so the unmanaged buffer does not outlive the call.
            Marshal.FreeHGlobal(ptrData);

            return status;

        }


        public Status_t WriteSRAM (
            byte bOption,
            byte bBlockNo,
            byte bNumBlocks,
            byte[] aData)
        {
            // The length is cast to UInt16 here, not byte, so arrays up to 65535 bytes are
            // reported exactly and a null array sends 0.
            return (Status_t)phalICode_WriteSRAM(this.m_pDataParams, bOption, bBlockNo, bNumBlocks, aData, (UInt16)((aData == null) ? 0x00 : aData.Length));
        }


        public Status_t I2CMRead (
            byte bAddr_Config,
            byte bDataLen,
            out byte[] aData)
        {
            UInt16 wDataLen = 0;
            IntPtr ptrData = System.IntPtr.Zero;
            // Exactly bDataLen bytes are reserved, because the native call takes no length output
            // and fills the requested amount.
            ptrData = Marshal.AllocHGlobal(bDataLen);

            Status_t status = (Status_t)phalICode_I2CMRead(this.m_pDataParams, bAddr_Config, bDataLen, ptrData);
            // Since no received length comes back, the full bDataLen is taken as valid only when
            // status equals a default Status_t; otherwise wDataLen stays 0 and aData stays null.
            if (status.Equals(new Status_t()))
            {
                wDataLen = bDataLen;
            }
            aData = null;
            if (wDataLen > 0)
            {
                aData = new byte[wDataLen];
                Marshal.Copy(ptrData, aData, 0, wDataLen);
            }

            // Freed after the optional copy.
            Marshal.FreeHGlobal(ptrData);

            return status;
        }


        public Status_t I2CMWrite (
            byte bAddr_Config,
            byte[] aData)
        {
            // The length is cast to byte, so arrays of 256 bytes or more are reported modulo 256.
            return (Status_t)phalICode_I2CMWrite(this.m_pDataParams, bAddr_Config, aData, (byte)((aData == null) ? 0x00 : aData.Length));
        }

        public Status_t GetSerialNo (out byte[] aUid)
        {
            IntPtr ptrUid = System.IntPtr.Zero;
            UInt16 wUidLen = 0;
            // An 8-byte buffer is allocated and passed in as the starting value of ptrUid; the
            // native call may fill it or return another pointer.
            IntPtr ptrUidBuffer = Marshal.AllocHGlobal(8);
            ptrUid = ptrUidBuffer;

            Status_t status = (Status_t)phalICode_GetSerialNo(this.m_pDataParams, ref ptrUid, ref wUidLen);
            aUid = null;
            // Copies from wherever ptrUid points after the call, which need not be the buffer
            // allocated above.
            if (ptrUid != System.IntPtr.Zero)
            {
                if (wUidLen > 0)
                {
                    aUid = new byte[wUidLen];
                    Marshal.Copy(ptrUid, aUid, 0, wUidLen);
                }
            }

            // Frees the buffer allocated above through its own saved pointer, not ptrUid, so a
            // pointer returned by the native side is never freed here.
            Marshal.FreeHGlobal(ptrUidBuffer);

            return status;
        }


        public Status_t SetSerialNo (byte[] aUid)
        {
            // The UID length is cast to byte, and a null array is sent with length 0.
            return (Status_t)phalICode_SetSerialNo(this.m_pDataParams, aUid, (byte)((aUid == null) ? 0x00 : aUid.Length));
        }


        public Status_t GetConfig (
            UInt16 wConfig,
            out UInt16 wValue)
        {
            // The out value must be set before it is passed by ref; it stays 0 if the native call
            // does not write it.
            wValue = 0;

            return (Status_t)phalICode_GetConfig(this.m_pDataParams, wConfig, ref wValue);
        }


        public Status_t SetConfig (
            UInt16 wConfig,
            ushort wValue)
        {
            // The configuration identifier and value are passed through unchanged; their meaning
            // is defined by the native side.
            return (Status_t)phalICode_SetConfig(this.m_pDataParams, wConfig, wValue);
        }


        public Status_t GetTagType (out UInt16 wTagType)
        {
            // Starts at 0, so a call that does not write the tag type returns 0 to the caller.
            wTagType = 0;
            return (Status_t)phalICode_GetTagType(this.m_pDataParams, ref wTagType);
        }

        /// <summary>
        /// The address is recomputed on each access from the pinned handle. It stays valid only
        /// while the handle is allocated and pinned.
        /// </summary>
        public IntPtr m_pDataParams {
            // GCHandle.AddrOfPinnedObject throws InvalidOperationException unless the handle was
            // allocated as pinned, so any public method fails the same way if a derived class did
            // not set it up that way.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
