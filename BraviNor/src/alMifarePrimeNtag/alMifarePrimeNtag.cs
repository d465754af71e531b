using System;
using System.Runtime.InteropServices;
#pragma warning disable 1591

namespace BraviNor.alMifarePrimeNtag
{
    /// <summary>
    /// PrimeNtag Application Layer
    /// </summary>
    public abstract class Generic
    {
        /// <summary>
        /// Block length in case of MAC read over encrypted DES channel send from PrimeNtag.
        /// </summary>
        public const byte READ_BLOCK_LENGTH = 16;
        /// <summary>
        /// Block length in case of MAC read over encrypted DES write channel send form PrimeNtag.
        /// </summary>
        public const byte WRITE_BLOCK_LENGTH = 4;
        /// <summary>
        /// Block length in case of CommMode is FULL.
        /// </summary>
        /// Note: giving value as per worst case condition 
        public const byte COMPWRITE_BLOCK_LENGTH = 16;
        /// <summary>
        /// Length of signature sent by PrimeNtag.
        /// </summary>
        public const byte SIG_LENGTH = 56;

        /// <summary>
        /// Block size of DES block.
        /// </summary>
        public const byte DES_BLOCK_SIZE = 8;
        /// <summary>
        /// Length of key used for DES calculation.
        /// </summary>
        public const byte DES_KEY_LENGTH = 16;

        /// <summary>
        /// Stores the pointer to the object instance to be used by native dll.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_AuthenticateEv2(System.IntPtr pDataParams, byte bFirstAuth, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] byte[] pDivInput, byte bDivLen, byte bLenPcdCapsIn, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 10)] byte[] bPcdCapsIn, 
                    [Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 6)] byte[] bPcdCapsOut, 
                    [Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 6)] byte[] bPdCapsOut);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_SetConfiguration(System.IntPtr pDataParams, byte bOption,
            [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)] byte[] pData,
            byte bDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_GetVersion(System.IntPtr pDataParams,
            [Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 28)] byte[] pVerInfo);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_ChangeKey(System.IntPtr pDataParams, ushort wOption, ushort wOldKeyNo, ushort wOldKeyVer, ushort wNewKeyNo, ushort wNewKeyVer, byte bKeyNoCard, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 8)] byte[] pDivInput, byte bDivLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_GetKeyVersion(System.IntPtr pDataParams, byte bKeyNo, byte bKeySetNo,
            [Out] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 16)] byte[] pKeyVersion,
            ref byte bRxLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_GetFileSettings(System.IntPtr pDataParams, byte bFileNo,
            [Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 35)] byte[] pFSBuffer,
            ref byte bBufferLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_GetFileCountersSDM(System.IntPtr pDataParams, byte bOption, byte bFileNo,
            [Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] byte[] pFSBuffer,
            ref byte bBufferLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_ChangeFileSettings(System.IntPtr pDataParams, byte bCommMode, byte bFileNo, byte bFileOption, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pAccessRights, byte bNumAddARs,
            [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 5)] byte[] pAddARs);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_ChangeFileSettingsSDM(System.IntPtr pDataParams, byte bOption, byte bFileNo, byte bFileOption, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 4)] byte[] pAccessRights, byte bSdmOptions, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 3)] byte[] pSdmAccessRights, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 3)] byte[] pVCUIDOffset, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 3)] byte[] pSDMReadCtrOffset, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 3)] byte[] pSDMMACInputOffset, 
                    [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 3)] byte[] pSDMMACOffset);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_ReadData(System.IntPtr pDataParams, byte bOption, byte bIns, byte bFileNo, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] byte[] pOffset,
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] byte[] pLength,
            ref System.IntPtr ppRxdata,
            ref ushort pRxdataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_WriteData(System.IntPtr pDataParams, byte bOption, byte bIns, byte bFileNo, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] byte[] pOffset, 
            [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] byte[] pTxData, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] byte[] pTxDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_IsoSelectFile(System.IntPtr pDataParams, byte bOption, byte bSelector,
            [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 7)] byte[] pFid, 
            [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] byte[] pDFname,
                    byte bDFnameLen, byte bExtendedLenApdu, ref System.IntPtr ppFCI,
            ref ushort pwFCILen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_IsoReadBinary(System.IntPtr pDataParams, ushort wOption, byte bOffset, byte bSfid, uint dwBytesToRead, byte bExtendedLenApdu, ref System.IntPtr pRxBuffer, ref uint pBytesRead);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_IsoUpdateBinary(System.IntPtr pDataParams, byte bOffset, byte bSfid, byte bExtendedLenApdu, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] byte[] pData, uint dwDataLen);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_ReadSign(System.IntPtr pDataParams, byte bAddr, ref System.IntPtr pSignature);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_GetConfig(System.IntPtr pDataParams, ushort wConfig, ref ushort pValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_SetConfig(System.IntPtr pDataParams, ushort wConfig, ushort wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_ResetAuthentication(System.IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern private static ushort phalMfprimeNtag_CalculateMACSDM(System.IntPtr pDataParams, ushort wOption, byte bSdmOption, ushort wSDMFileReadKeyNo, ushort wSDMFileReadKeyVer, ushort wRamKeyNo, ushort wRamKeyVer, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 9)] byte[] pDivInput, byte bDivInputLen, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 10)] byte[] pUid, byte bUidLen, 
                    [In] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 11)] byte[] pSDMReadCtr, byte[] pIndata, ushort wInDataLen, 
                    [Out] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] pRespMac);
        /// <summary>
        /// Interface to PrimeNtag host authentication command.
        /// </summary>
        /// <param name="bFirstAuth">First Authentication(0) or Non-First Authentication(!0).</param>
        /// <param name="wOption">Provides information of key usage while authentication.</param>
        /// <param name="wKeyNo">Logical key no storing keys.</param>
        /// <param name="wKeyVer">Version No of the key used.</param>
        /// <param name="bKeyNoCard">Key No in the card against which the authentication has to take place.</param>
        /// <param name="pDivInput">Encrypted divinput.</param>
        /// <param name="bPcdCapsIn">PCD capabilities.</param>
        /// <param name="bPcdCapsOut">PCD payload length.</param>
        /// <param name="bPdCapsOut">Pcd capabilities.</param>
        public Status_t AuthenticateEv2(byte bFirstAuth, ushort wOption, ushort wKeyNo, ushort wKeyVer, byte bKeyNoCard, byte[] pDivInput, byte[] bPcdCapsIn, out byte []bPcdCapsOut, out byte []bPdCapsOut)
        {
            // Both output arrays are allocated at 6 bytes before the call, matching SizeConst = 6,
            // so the native side always has a full buffer to fill, even when the call fails.
            bPcdCapsOut = new byte[6];
            bPdCapsOut = new byte[6];
            // The lengths are cast to byte, so inputs longer than 255 bytes wrap around; for
            // example, a 256-byte diversification input is sent with length 0. A null array is
            // sent with length 0.
            return (Status_t)phalMfprimeNtag_AuthenticateEv2(m_pDataParams, bFirstAuth, wOption, wKeyNo, wKeyVer, bKeyNoCard, pDivInput, pDivInput == null ? (byte)0 : (byte)pDivInput.Length, bPcdCapsIn == null ? (byte)0 : (byte)bPcdCapsIn.Length, bPcdCapsIn, bPcdCapsOut, bPdCapsOut);
		}

        /// <summary>
        /// Interface to set PrimeNtag settings.
        /// </summary>
        /// <param name="bOption">Sets/Reset PICC capability during Authentication.</param>
        /// <param name="pData">UID/Random-UID.</param>
        public Status_t SetConfiguration(byte bOption, byte[] pData)
        {
            // A null pData is sent as a null pointer with length 0; otherwise a copy is sent, so
            // the caller's array is never touched by native code.
            if (pData != null)
            {
                byte[] pPiccdata = new byte[pData.Length];
                pData.CopyTo(pPiccdata, 0);
                // The length is truncated to a byte, so data must be 255 bytes or fewer to be sent
                // whole.
                return (Status_t)phalMfprimeNtag_SetConfiguration(m_pDataParams, bOption, pPiccdata, (byte)pPiccdata.Length);
            }
            return (Status_t)phalMfprimeNtag_SetConfiguration(m_pDataParams, bOption, null, 0);
        }

        /// <summary>
        /// Interface to PrimeNtag get version command.
        /// </summary>
        /// <param name="pVerInfo">Version information.</param>
        public Status_t GetVersion(out byte[] pVerInfo)
        {
            // 28 bytes matches SizeConst on the import; the array is returned at full size
            // whatever the card actually filled.
            pVerInfo = new byte[28];
            return (Status_t)phalMfprimeNtag_GetVersion(m_pDataParams, pVerInfo);
        }

        /// <summary>
        /// Interface to PrimeNtag Change Key command.
        /// </summary>
        /// <param name="wOption">Option used for key changing.</param>
        /// <param name="wKeyNo">Logical Key No of source key.</param>
        /// <param name="wKeyVer">Key version of source key.</param>
        /// <param name="wNewKeyNo">Logical key number of destination key.</param>
        /// <param name="wNewKeyVer">Key version of destination key.</param>
        /// <param name="bKeyNoCard">Key number in card to which the destination key has to be changed.</param>
        /// <param name="pDivInput">Dividend input.</param>
        public Status_t ChangeKey(ushort wOption, ushort wKeyNo, ushort wKeyVer, ushort wNewKeyNo, ushort wNewKeyVer, byte bKeyNoCard, byte[] pDivInput)
        {
            return (Status_t)phalMfprimeNtag_ChangeKey(m_pDataParams, wOption, wKeyNo, wKeyVer, wNewKeyNo, wNewKeyVer, bKeyNoCard, pDivInput, pDivInput == null ? (byte)0 : (byte)pDivInput.Length);
		}
		/// <summary>
		/// Interface to PrimeNtag get key version command.
		/// </summary>
		/// <param name="bKeyNo">Logical Key No.</param>
		/// <param name="bKeySetNo">Key Set no (A/B).</param>
		/// <param name="pResponse">Key version information.</param>
		public Status_t GetKeyVersion(byte bKeyNo, byte bKeySetNo, out byte[] pResponse)
        {

            // 16 bytes is the capacity given to native code, which reports the real count through
            // bResp_Length.
            pResponse = new byte[16];
            byte bResp_Length = 0;
            Status_t statusTmp = (Status_t)phalMfprimeNtag_GetKeyVersion(m_pDataParams, bKeyNo, bKeySetNo, pResponse, ref bResp_Length);
            // Trims to the reported length. If the call fails and the length stays 0, the caller
            // gets an empty array, not null.
            System.Array.Resize(ref pResponse, bResp_Length);
            return statusTmp;
		}

		/// <summary>
		/// Interface to PrimeNtag get file setting command.
		/// </summary>
		/// <param name="bFileNo">Logical file number.</param>
		/// <param name="pFSBuffer">File setting information.</param>
		public Status_t GetFileSettings(byte bFileNo, out byte[] pFSBuffer)
        {
            byte buffLen = 0;
            // 35 bytes is the largest file-settings response the native buffer is declared for;
            // the result is then trimmed to buffLen.
            pFSBuffer = new byte[35];
            Status_t statusTmp = (Status_t)phalMfprimeNtag_GetFileSettings(m_pDataParams, bFileNo, pFSBuffer, ref buffLen);
            System.Array.Resize(ref pFSBuffer,buffLen);
            return statusTmp;
        }
        /// <summary>
		/// Interface to PrimeNtag get file setting command.
		/// </summary>
		/// <param name="bOption">Option used to specify the type of operation.</param>
		/// <param name="bFileNo">Logical file number.</param>
		/// <param name="pFSBuffer">File setting information.</param>
		public Status_t GetFileCountersSDM(byte bOption,byte bFileNo, out byte[] pFSBuffer)
        {
            byte buffLen = 0;
            // 3 bytes matches SizeConst on the import; the result is trimmed to the reported
            // length, which gives an empty array on failure.
            pFSBuffer = new byte[3];
            Status_t statusTmp = (Status_t)phalMfprimeNtag_GetFileCountersSDM(m_pDataParams, bOption, bFileNo, pFSBuffer, ref buffLen);
            System.Array.Resize(ref pFSBuffer, buffLen);
            return statusTmp;
        }

		/// <summary>
		/// Interface to PrimeNtag change file setting command.
		/// </summary>
		/// <param name="bCommMode">Communication level to read/write from the file.</param>
		/// <param name="bFileNo">Logical file number.</param>
		/// <param name="bCommSett">File option indicating SDM enablement and UID usage for authentication.</param>
		/// <param name="pAccessRights">File access right (Bytes are LSB first).</param>
		/// <param name="bNumAddArs">Shows additional access rights being updated.</param>
		/// <param name="pAddArs">Additional access rights.</param>
		public Status_t ChangeFileSettings(byte bCommMode, byte bFileNo, byte bCommSett, byte[] pAccessRights, byte bNumAddArs, byte[] pAddArs)
        {
            byte[] AccessRights=null;
            byte[] AddArs=null;
            // Only the non-null arrays are copied. When pAccessRights is null, pAddArs is copied
            // without a null check, so it must not be null in that case. bNumAddArs is passed as
            // given and is not derived from pAddArs.Length.
            if(pAccessRights==null)
            {
                AddArs = new byte[pAddArs.Length];
                pAddArs.CopyTo(AddArs, 0);
                return (Status_t)phalMfprimeNtag_ChangeFileSettings(m_pDataParams, bCommMode, bFileNo, bCommSett, AccessRights, bNumAddArs, AddArs);
            }
            else if(pAddArs==null)
            {
                AccessRights = new byte[pAccessRights.Length];
                pAccessRights.CopyTo(AccessRights, 0);
                return (Status_t)phalMfprimeNtag_ChangeFileSettings(m_pDataParams, bCommMode, bFileNo, bCommSett, AccessRights, bNumAddArs, AddArs);
            }
            else
            {
                AccessRights = new byte[pAccessRights.Length];
                AddArs = new byte[pAddArs.Length];
                pAccessRights.CopyTo(AccessRights, 0);
                pAddArs.CopyTo(AddArs, 0);
                return (Status_t)phalMfprimeNtag_ChangeFileSettings(m_pDataParams, bCommMode, bFileNo, bCommSett, AccessRights, bNumAddArs, AddArs);
            }
        }

        /// <summary>
		/// Interface to PrimeNtag change file setting command.
		/// </summary>
		/// <param name="bOption">Option indicating length of ISO command apdu to be sent from TCL layer.</param>
		/// <param name="bFileNo">Logical file number.</param>
		/// <param name="bFileOption">File option indicating SDM enablement and UID usage for authentication.</param>
		/// <param name="pAccessRights">File access right (Bytes are LSB first).</param>
        /// <param name="bSdmOptions">SDM configuration option.</param>
        /// <param name="pSdmAccessRights">SDM access right, specifies relationship between keys and access rights.</param>
        /// <param name="pVCUIDOffset">VCUID offset.</param>
        /// <param name="pSDMReadCtrOffset">SDM read counter offset.</param>
        /// <param name="pSDMmacInputOffset">SDM MAC input offset.</param>
        /// <param name="pSDMmacOffset">SDM MAC offset.</param>
        public Status_t ChangeFileSettingsSDM(byte bOption, byte bFileNo, byte bFileOption, byte[] pAccessRights,byte bSdmOptions, byte[] pSdmAccessRights, byte[] pVCUIDOffset, byte[] pSDMReadCtrOffset, byte[] pSDMmacInputOffset, byte[] pSDMmacOffset)
        {
            byte[] pAr=null;
            byte[] pSdmAr = null;
            byte[] pVCUIDOffsetTemp = null;
            byte[] pSDMReadCtrOffsetTemp = null;
            byte[] pSDMmacInputOffsetTemp = null;
            byte[] pSDMmacOffsetTemp = null;
            // Each optional SDM array is copied only when supplied; a null one reaches native code
            // as a null pointer. The import marshals fixed sizes of 4 bytes for access rights and
            // 3 bytes for each offset.
            if (pAccessRights!=null)
            {
                pAr = new byte[pAccessRights.Length];
                pAccessRights.CopyTo(pAr, 0);
            }
            if (pSdmAccessRights!=null)
            {
                pSdmAr = new byte[pSdmAccessRights.Length];
                pSdmAccessRights.CopyTo(pSdmAr, 0);
            }
            if (pVCUIDOffset!=null)
            {
                pVCUIDOffsetTemp = new byte[pVCUIDOffset.Length];
                pVCUIDOffset.CopyTo(pVCUIDOffsetTemp, 0);
            }
            if (pSDMReadCtrOffset!=null)
            {
                pSDMReadCtrOffsetTemp = new byte[pSDMReadCtrOffset.Length];
                pSDMReadCtrOffset.CopyTo(pSDMReadCtrOffsetTemp, 0);
            }
            if (pSDMmacInputOffset!=null)
            {
                pSDMmacInputOffsetTemp = new byte[pSDMmacInputOffset.Length];
                pSDMmacInputOffset.CopyTo(pSDMmacInputOffsetTemp, 0);
            }
            if (pSDMmacOffset!=null)
            {
                pSDMmacOffsetTemp = new byte[pSDMmacOffset.Length];
                pSDMmacOffset.CopyTo(pSDMmacOffsetTemp, 0);
            }
            return (Status_t)phalMfprimeNtag_ChangeFileSettingsSDM(m_pDataParams, bOption, bFileNo, bFileOption, pAr,bSdmOptions,pSdmAr,pVCUIDOffsetTemp,pSDMReadCtrOffsetTemp,pSDMmacInputOffsetTemp,pSDMmacOffsetTemp);
        }
        /// <summary>
		/// Interface to PrimeNtag Read data command.
		/// </summary>
		/// <param name="bOption">Option indicating SDM verification needed or not.</param>
		/// <param name="bIns">Instruction to specify the type of read operation.</param>
		/// <param name="bFileNo">Logical file number.</param>
		/// <param name="pOffset">Read offset.</param>
		/// <param name="pLength">Length of data to read.</param>
		/// <param name="pRxdata">Read data.</param>
        public Status_t ReadData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pLength, out byte[] pRxdata)
        {
            IntPtr ppRxdata = System.IntPtr.Zero;
            ushort pRxdataLen = 0;
            Status_t statusTmp = (Status_t)phalMfprimeNtag_ReadData(m_pDataParams, bOption, bIns, bFileNo, pOffset, pLength, ref  ppRxdata, ref  pRxdataLen);
            // The native library returns a pointer into its own buffer. The bytes are copied out
            // right away, and the pointer itself is never kept, since it is not owned here and may
            // be reused by the next command.
            if (pRxdataLen != 0)
            {
                pRxdata = new byte[pRxdataLen];
                Marshal.Copy(ppRxdata, pRxdata, 0, pRxdataLen);
            }
            else
            {
                // A zero length gives null, not an empty array, whatever the status.
                pRxdata = null;
            }
            return statusTmp;
        }
		/// <summary>
		/// Interface to PrimeNtag Write data command.
		/// </summary>
		/// <param name="bOption">Option used to specify the type of operation.</param>
		/// <param name="bIns">Instruction to specify the type of write operation.</param>
		/// <param name="bFileNo">Logical file number.</param>
		/// <param name="pOffset">Write offet.</param>
		/// <param name="pTxData">data to write.</param>
		/// <param name="pTxDataLen">Length of the data to be written.</param>
		public Status_t WriteData(byte bOption, byte bIns, byte bFileNo, byte[] pOffset, byte[] pTxData, byte[] pTxDataLen)
        {
            byte[] pData = null;
            byte[] pFOffset = null;
            byte[] TxDataLen = null;
            // Offset and length are 3-byte fields, matching SizeConst = 3 on the import. Copies
            // are sent so native code never sees the caller's arrays.
            if (pTxData != null)
            {
                pData = new byte[pTxData.Length];
                pTxData.CopyTo(pData, 0);
            }
            if (pOffset != null)
            {
                pFOffset = new byte[pOffset.Length];
                pOffset.CopyTo(pFOffset, 0);
            }
            if (pTxDataLen != null)
            {
                TxDataLen = new byte[pTxDataLen.Length];
                pTxDataLen.CopyTo(TxDataLen, 0);
            }
            // The import sizes pTxData from pTxDataLen, the declared length array, so pTxDataLen
            // must describe pTxData, not the other way round.
            return (Status_t)phalMfprimeNtag_WriteData(m_pDataParams, bOption, bIns, bFileNo, pFOffset, pData, TxDataLen);
        }
        /// <summary>
		/// Interface to PrimeNtag selects a file from its root directory.
		/// </summary>
		/// <param name="bOption">Option used to specify the type of operation.</param>
		/// <param name="bSelector">00h Select file by FID,02h Select child DF of currently selected DF.</param>
		/// <param name="pFid">File ID of a file.</param>
		/// <param name="pDFname">Application ID of the file.</param>
		/// <param name="pFCI">File control information.</param>
		public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, out byte[] pFCI)
        {
            IntPtr ppFCI = System.IntPtr.Zero;
            ushort pwFCILen = 0;
            byte bDFnameLen=0; 
            // This overload always sends a short-length APDU (0); use the overload that takes
            // bExtendedLenApdu for extended length.
            byte bExtendedLenApdu=0; 
            if(pDFname!=null)
            {
                // The name length is cast to byte, so a DF name over 255 bytes wraps around.
                bDFnameLen = (byte)pDFname.Length;
            }
            
            Status_t statusTmp = (Status_t)phalMfprimeNtag_IsoSelectFile(m_pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ref ppFCI, ref pwFCILen);

            // FCI is copied only when native code returned both a pointer and a non-zero length;
            // otherwise pFCI is null.
            if ((ppFCI != System.IntPtr.Zero) && (pwFCILen>0))
            {
                pFCI = new byte[pwFCILen];
                Marshal.Copy(ppFCI, pFCI, 0, pwFCILen);
            }
            else
            {
                pFCI = null;
            }
            return statusTmp;
        }
        /// <summary>
		/// Interface to PrimeNtag selects a file from its root directory.
		/// </summary>
		/// <param name="bOption">Option used to specify the type of operation.</param>
		/// <param name="bSelector">00h Select file by FID,02h Select child DF of currently selected DF.</param>
		/// <param name="pFid">File ID of a file.</param>
		/// <param name="pDFname">Application ID of the file.</param>
        /// <param name="bExtendedLenApdu">To indicate length of ISO command apdu .</param>
		/// <param name="pFCI">File control information.</param>
        public Status_t IsoSelectFile(byte bOption, byte bSelector, byte[] pFid, byte[] pDFname, byte bExtendedLenApdu, out byte[] pFCI)
        {
            IntPtr ppFCI = System.IntPtr.Zero;
            ushort pwFCILen = 0;
            byte bDFnameLen=0; 
            if(pDFname!=null)
            {
                bDFnameLen = (byte)pDFname.Length;
            }
            
            Status_t statusTmp = (Status_t)phalMfprimeNtag_IsoSelectFile(m_pDataParams, bOption, bSelector, pFid, pDFname, bDFnameLen, bExtendedLenApdu, ref ppFCI, ref pwFCILen);

            if ((ppFCI != System.IntPtr.Zero) && (pwFCILen>0))
            {
                pFCI = new byte[pwFCILen];
                Marshal.Copy(ppFCI, pFCI, 0, pwFCILen);
            }
            else
            {
                pFCI = null;
            }
            return statusTmp;
        }

		/// <summary>
		/// Interface to PrimeNtag Reads content from a file.
		/// </summary>
		/// <param name="wOption">Option used to specify the type of operation.</param>
		/// <param name="bOffset">Offset is LSB for P1 data in ISO command.</param>
		/// <param name="bSfid">Is MSB for P1 data in ISO command.</param>
		/// <param name="bBytesToRead">Number of bytes to be read.</param>
		/// <param name="pRxBuffer">Buffer with the data read.</param>
        public Status_t IsoReadBinary(ushort wOption, byte bOffset, byte bSfid, byte bBytesToRead, out byte[] pRxBuffer)
        {
            IntPtr ppRxBuffer = System.IntPtr.Zero;
            UInt32 pBytesRead = 0;
            // This overload is limited to reads of at most 255 bytes and always uses a short APDU.
            byte bExtendedLenApdu=0;
                       
            Status_t statusTmp = (Status_t)phalMfprimeNtag_IsoReadBinary(m_pDataParams, wOption,bOffset,bSfid,bBytesToRead, bExtendedLenApdu, ref ppRxBuffer, ref pBytesRead);

            if ((ppRxBuffer != System.IntPtr.Zero) && (pBytesRead>0))
            {
                pRxBuffer = new byte[pBytesRead];
                // pBytesRead is a uint cast to int; reads above int.MaxValue are not supported by
                // Marshal.Copy.
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, (int)pBytesRead);
            }
            else
            {
                pRxBuffer = null;
            }
            return statusTmp;
        }

        /// <summary>
		/// Interface to PrimeNtag Reads content from a file.
		/// </summary>
		/// <param name="wOption">Option used to specify the type of operation.</param>
		/// <param name="bOffset">Offset is LSB for P1 data in ISO command.</param>
		/// <param name="bSfid">Is MSB for P1 data in ISO command.</param>
		/// <param name="bBytesToRead">Number of bytes to be read.</param>
        /// <param name="bExtendedLenApdu">To indicate length of the ISO command apdu.</param>
		/// <param name="pRxBuffer">Buffer with the data read.</param>
        public Status_t IsoReadBinary(ushort wOption, byte bOffset, byte bSfid, uint bBytesToRead, byte bExtendedLenApdu, out byte[] pRxBuffer)
        {
            IntPtr ppRxBuffer = System.IntPtr.Zero;
            UInt32 pBytesRead = 0;
                       
            Status_t statusTmp = (Status_t)phalMfprimeNtag_IsoReadBinary(m_pDataParams, wOption,bOffset,bSfid,bBytesToRead, bExtendedLenApdu, ref ppRxBuffer, ref pBytesRead);

            if ((ppRxBuffer != System.IntPtr.Zero) && (pBytesRead>0))
            {
                pRxBuffer = new byte[pBytesRead];
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, (int)pBytesRead);
            }
            else
            {
                pRxBuffer = null;
            }   
            return statusTmp;
        }
        /// <summary>
		/// Interface PrimeNtag Updates content of a file.
		/// </summary>
		/// <param name="bOffset">Offset is LSB for P1 data in ISO command.</param>
		/// <param name="bSfid">Is MSB for P1 data in ISO command.</param>
		/// <param name="pData">Custom PrimeNtag info.</param>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte[] pData)
        {
            // This overload always sends a short APDU; the data length is sent as a uint, with 0
            // for null.
            byte bExtendedLenApdu=0;
             return (Status_t)phalMfprimeNtag_IsoUpdateBinary(m_pDataParams,bOffset,bSfid, bExtendedLenApdu, pData,
                                                        pData==null ? 0u : (uint)pData.Length);
        }
        /// <summary>
		/// Interface PrimeNtag Updates content of a file.
		/// </summary>
		/// <param name="bOffset">Offset is LSB for P1 data in ISO command.</param>
		/// <param name="bSfid">Is MSB for P1 data in ISO command.</param>
        /// <param name="bExtendedLenApdu">To indicate length of the ISO command apdu.</param>
		/// <param name="pData">Custom PrimeNtag info.</param>
        public Status_t IsoUpdateBinary(byte bOffset, byte bSfid, byte bExtendedLenApdu, byte[] pData)
        {
             return (Status_t)phalMfprimeNtag_IsoUpdateBinary(m_pDataParams,bOffset,bSfid,bExtendedLenApdu,pData,
                                                        pData==null ? 0u : (uint)pData.Length);
        }
        /// <summary>
		/// Interface to PrimeNtag Read Signature command.
		/// </summary>
		/// <param name="bAddr">Is the chip specific Tag type.</param>
		/// <param name="pSignature">is the origin signature calculated by Chip Vendor.</param>
		public Status_t ReadSign(byte bAddr, out byte[] pSignature)
        {
            IntPtr pTemp = System.IntPtr.Zero;
            Status_t statusTmp = (Status_t)phalMfprimeNtag_ReadSign(m_pDataParams, bAddr, ref pTemp);

            // On success, exactly 56 bytes (SIG_LENGTH) are copied from the native pointer. The
            // length is fixed here, not reported by native code.
            if (statusTmp.Equals(Error_Gen.SUCCESS))
            {
                pSignature = new byte[56];
                Marshal.Copy(pTemp, pSignature, 0, 56);
            }
            else
            {
                // Any status other than success gives a null signature.
                pSignature = null;
            }
            return statusTmp;
        }

		/// <summary>
		/// Interface to PrimeNtag Get Configuration command.
		/// </summary>
		/// <param name="wConfig">Option used to value want to get.</param>
		/// <param name="pValue">Current configured status value.</param>
		public Status_t GetConfig(ushort wConfig, ref ushort pValue)
        {
            // pValue is passed by ref, so its incoming value reaches native code and is replaced
            // only if the native side writes it.
            return (Status_t)phalMfprimeNtag_GetConfig(m_pDataParams, wConfig, ref pValue);
        }

		/// <summary>
		/// Interface to PrimeNtag Set Configuration command.
		/// </summary>
		/// <param name="wConfig">Option used to set value want to set.</param>
		/// <param name="wValue">Value to be set.</param>
		public Status_t SetConfig(ushort wConfig, ushort wValue)
        {
            return (Status_t)phalMfprimeNtag_SetConfig(m_pDataParams, wConfig, wValue);
        }

		/// <summary>
		/// Interface to PrimeNtag Reset Authentication command.
		/// </summary>
		public Status_t ResetAuthentication()
        {
            return (Status_t)phalMfprimeNtag_ResetAuthentication(m_pDataParams);
        }

        /// <summary>
        /// Interface to PrimeNtag calculate MAC for SDM command.
        /// </summary>
        /// <param name="wOption">option</param>
        /// <param name="bSdmOption">SDM option</param>
        /// <param name="wSDMFileReadKeyNo">Logical key number of sdm file read</param>
        /// <param name="wSDMFileReadKeyVer">Sdm file reader key version</param>
        /// <param name="pDivInput">Dividend input</param>
        /// <param name="pUid">UID</param>
        /// <param name="pSDMReadCtr">SDM read counter.</param>
        /// <param name="pIndata">Input Data</param>
        /// <param name="wInDataLen">Input data length to send MAC</param>
        /// <param name="pRespMac">Response MAC</param>
        public Status_t CalculateMACSDM(ushort wOption, byte bSdmOption, ushort wSDMFileReadKeyNo, ushort wSDMFileReadKeyVer, 
            byte[] pDivInput, byte[] pUid, byte[] pSDMReadCtr, byte[] pIndata, ushort wInDataLen, out byte[] pRespMac)
        {
            // The MAC output is always 8 bytes, matching SizeConst = 8 on the import.
            pRespMac = new byte[8];
            // The RAM key number and version are fixed at 0 in this wrapper. The UID length comes
            // from pUid.Length, but the read-counter array and wInDataLen are passed as given, so
            // their lengths must be correct.
            return (Status_t)phalMfprimeNtag_CalculateMACSDM(m_pDataParams, wOption, bSdmOption, wSDMFileReadKeyNo, wSDMFileReadKeyVer, 0, 0, pDivInput, pDivInput == null ? (byte)0 : (byte)pDivInput.Length, pUid, pUid == null ? (byte)0 : (byte)pUid.Length, pSDMReadCtr, pIndata, wInDataLen, pRespMac);
        }

        /// <summary>
        /// Gets the address of the pinned data params to be passed to the native dll.
        /// </summary>
        public IntPtr m_pDataParams
        {
            // AddrOfPinnedObject works only while the handle is allocated and pinned. The address
            // stays stable because the array was pinned in the constructor, so native code may
            // keep it between calls. Reading this property after the finalizer has freed the
            // handle throws InvalidOperationException.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Generic"/> class.
        /// </summary>
        protected Generic()
        {
        }
    }

    /// <summary>
    /// Software implementation object
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual)]
    public class Sw : Generic
    {
        /// <summary>
        /// Length of the AID.
        /// </summary>
        private const byte AID_LENGTH = 3;
        /// <summary>
        /// Length of the initial vector.
        /// </summary>
        private const byte IV_LENGTH = 16;
        /// <summary>
        /// Length of the session key.
        /// </summary>
        private const byte SESSION_KEY_LENGTH = 24;

        /// <summary>
        /// Data parameter for Software component.
        /// </summary>
        /// <seealso cref="System.ValueType" />
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public unsafe struct DataParams_t
        {
            /// <summary>
            /// ID of DataParams
            /// </summary>
            /// <remarks> It shall be initialized with DataParams do not change it.</remarks>
            public System.UInt16 wId;
            /// <summary>
            /// Pointer to PAL DataParam structure.
            /// </summary>
            public IntPtr pPalMifareDataParams;
            /// <summary>
            /// Pointer to KeyStore component
            /// </summary>
            public IntPtr pKeyStoreDataParams;
            /// <summary>
            /// Pointer to Crypto component for encryption/ decryption
            /// </summary>
            public IntPtr pCryptoDataParamsEnc;
            /// <summary>
            /// Pointer to immplementation of RNG
            /// </summary>
            public IntPtr pCryptoRngDataParams;
            /// <summary>
            /// Pointer to Crypto component for MAC calculations
            /// </summary>
            public IntPtr pCryptoMACDataParams;
            /// <summary>
            /// Pointer to Hal DataParams
            /// </summary>
            public IntPtr pHalDataParams;

            /// <summary>
            /// Fixed buffers are stored inline, so their lengths (for example SESSION_KEY_LENGTH =
            /// 24) count toward Marshal.SizeOf and must match the native structure byte for byte.
            /// </summary>
            public fixed byte bSessionKey[SESSION_KEY_LENGTH];
            /// <summary>
            /// Key number store in the IM used in calculations
            /// </summary>
            public byte bKeyNo;
            /// <summary>
            /// IV Used in Crypto calculations
            /// </summary>
            public fixed byte bIv[IV_LENGTH];
            /// <summary>
            /// Authentication mode (0x0A[for AESEV2 authentication].
            /// </summary>
            public byte bAuthMode;
            /// <summary>
            /// AID
            /// </summary>
            public fixed byte pAid[AID_LENGTH];
            /// <summary>
            /// Crypto method to be used to do the MAC calculations.
            /// </summary>
            public byte bCryptoMethod;
            /// <summary>
            /// Wrapped mode
            /// </summary>
            public byte bWrappedMode;
            /// <summary>
            /// CRC16
            /// </summary>
            public ushort wCrc;
            /// <summary>
            /// CRC32
            /// </summary>
            public uint dwCrc;
            /// <summary>
            /// Additional info.
            /// </summary>
            public ushort wAdditionalInfo;
            /// <summary>
            /// Length of data in pay load.
            /// </summary>
            public uint dwPayLoadLen;
            /// <summary>
            /// Command counter information
            /// </summary>
            public ushort wCmdCtr;
            /// <summary>
            /// Transaction identifier
            /// </summary>
            public fixed byte bTI[4];
            /// <summary>
            /// Session authentication MAC key.
            /// </summary>
            public fixed byte bSesAuthMACKey[16];
            /// <summary>
            /// Key used for session authentication.
            /// </summary>
            public fixed byte bKeySessionAuthMaster[16];
            /// <summary>
            /// Buffer used to handle unprocessed bytes while chaining.
            /// </summary>
            public fixed byte pUnprocByteBuff[16];
            /// <summary>
            /// Stores number of bytes present in the unprocessed buffer.
            /// </summary>
            public byte bNoUnprocBytes;
            /// <summary>
            /// Stores the last block of data.
            /// </summary>
            public fixed byte bLastBlockBuffer[16];
            /// <summary>
            /// Index of last byte in the last block.
            /// </summary>
            public byte bLastBlockIndex;
            /// <summary>
            /// Pointer to TMI object for authenticating CMAC
            /// </summary>
            public IntPtr pTMIDataParams;
            /// <summary>
            /// To indicate length of ISO command apdu 
            /// </summary>
            public byte bShortLenApdu;
            /// <summary>
            /// option indicating SDM
            /// </summary>
            public byte bSdmOptionVal;
        }
        /// <summary>
        /// Pointer of instance to DataParam_t structure to be passed to the native method.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, CharSet = CharSet.Ansi)]
        private extern static System.UInt16 phalMfprimeNtag_Sw_Init(ref DataParams_t m_pDataParams, System.UInt16 wSizeOfDataParams, System.IntPtr pPalMifareDataParams, System.IntPtr pKeyStoreDataParams, System.IntPtr pCryptoDataParamsEnc, System.IntPtr pCryptoDataParamsMac, System.IntPtr pCryptoRngDataParams, System.IntPtr pTMIDataParams, System.IntPtr pHalDataParams);

        /// <summary>
        /// Interface to Init.
        /// </summary>
        /// <param name="pPalMifare">Pal Mifare object</param>
        /// <param name="pKeyStore">Key Store object</param>
        /// <param name="pCryptoEnc">Crypto Encrypt object</param>
        /// <param name="pCryptoMAC">Crypto MAC object</param>
        /// <param name="pCryptoRng">Crypto Rng object</param>
        /// <param name="pTMIUtils">TMI Utils object</param>
        /// <param name="pHalparams">HAL object</param>
        public Status_t Init(BraviNor.palMifare.Generic pPalMifare, BraviNor.KeyStore.Generic pKeyStore, 
                                     BraviNor.CryptoSym.Generic pCryptoEnc, BraviNor.CryptoSym.Generic pCryptoMAC, 
                                     BraviNor.CryptoRng.Generic pCryptoRng, TMIUtils pTMIUtils, BraviNor.Hal.Generic pHalparams)
        {
            // Takes a reference into the pinned array element, so the native init writes straight
            // into the memory whose address m_pDataParams hands to every later call. A copy here
            // would leave the pinned instance uninitialised.
            ref DataParams_t dataParamsTemp = ref m_DataParamsInt[0];

            // The struct size is passed so the native side can check that this layout matches its
            // own. With Pack = 1 every field, fixed buffer and pointer must stay in the same order
            // and width, or the native code reads the wrong offsets. A null component is passed as
            // IntPtr.Zero.
            return (Status_t)phalMfprimeNtag_Sw_Init(ref dataParamsTemp, (ushort)Marshal.SizeOf(typeof(DataParams_t)), pPalMifare!=null?pPalMifare.m_pDataParams:IntPtr.Zero,
                                                                            pKeyStore!=null?pKeyStore.m_pDataParams:IntPtr.Zero,
                                                                            pCryptoEnc!=null?pCryptoEnc.m_pDataParams:IntPtr.Zero, 
                                                                            pCryptoMAC!=null?pCryptoMAC.m_pDataParams:IntPtr.Zero, 
                                                                            pCryptoRng!=null?pCryptoRng.m_pDataParams:IntPtr.Zero,
                                                                            pTMIUtils!=null?pTMIUtils.m_pDataParams:IntPtr.Zero,
                                                                            pHalparams!=null?pHalparams.m_pDataParams:IntPtr.Zero);
        }
        /// <summary>
		/// Initializes a new instance of the <see cref="Sw"/> class.
		/// </summary>
		public Sw()
        {
            //Allocate memory for object instance to be passed to the native dll
            m_DataParamsInt = new DataParams_t[1];
            //Initialize the base dataparams of native dll
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="Sw"/> class.
        /// </summary>
        ~Sw()
        {
            // The finalizer may run on a handle that was never allocated, so check first. Freeing
            // unpins the array, and after that the native library must no longer use the old
            // address.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        /// <summary>
        /// Gets or sets Software data params.
        /// </summary>
        public DataParams_t DataParams
        {
            // Returns a copy of the struct, because DataParams_t is a value type. Changing the
            // returned copy has no effect; assigning it back replaces the whole pinned instance,
            // including session keys and counters.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        /// <summary>
        /// Gets or sets command counter
        /// </summary>
        public unsafe ushort CommandCounter
        {
            get
            {
                // Pinning the element gives direct access to the single field wCmdCtr. The native
                // layer updates this counter during secure messaging, so the value read here is
                // whatever the last command left in it. Writing a value that differs from the
                // card's counter makes later MACs disagree with the tag.
                fixed (DataParams_t* s = &m_DataParamsInt[0])
                {
                    return s->wCmdCtr;
                }
            }
            set
            {
                fixed (DataParams_t* s = &m_DataParamsInt[0])
                {
                    s->wCmdCtr = value;
                }
            }
        }
    }
}
#pragma warning restore 1591
