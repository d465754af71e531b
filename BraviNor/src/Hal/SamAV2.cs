/*
 * Exposes a native SAM AV2 hardware layer to managed code through one class that owns a pinned
 * native parameter block. The constructor pins a one-element DataParams_t array. Init then pins a
 * 261-byte exchange buffer and hands the native initializer the block, its Marshal size, and the
 * handles of the supplied bus, reader, key store, crypto and random components. Every later
 * command passes that same block by reference. Command wrappers turn option objects into raw bytes
 * or 16-bit words through implicit conversions, and send array lengths as bytes or words, with 0
 * for null. Replies come back either by copying a native pointer through MarshalCopy or by
 * trimming a managed array to the reported length, while nested classes such as KeyEntry, KucEntry
 * and PKI_KeyEntry parse and build key record layouts.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
	/// <summary>
	/// Managed wrapper for the SAM AV2 hardware layer. Each method forwards to the native library
	/// with the pinned parameter block. Options expressed as small classes convert implicitly to
	/// the raw bit values.
	/// </summary>
	public class SamAV2 : Generic
	{
		public const int DEFAULT_TIMEOUT    = 150;
		/// <summary>
		/// SHADOW_COUNT sizes the wCfgShadow inline array, so changing it changes
		/// Marshal.SizeOf(DataParams_t), the size Init reports to the native side. With 15 entries
		/// the shadow table takes 30 bytes of the packed struct.
		/// </summary>
		public const int SHADOW_COUNT       = 15;
		public const int RESERVED_TX_BUFFER_LEN = 6;
		public const int RESERVED_RX_BUFFER_LEN = 2;

		#region Private methods
		/// <summary>
		/// Keeps the array allocated by Init reachable for as long as it is pinned. The native
		/// layer reaches it only through the pinned address, never through this reference. A second
		/// Init replaces it with a fresh 261-byte array.
		/// </summary>
		byte[] m_bHalBuffer;
		/// <summary>
		/// Pins m_bHalBuffer. Init passes this one handle's address for both the transmit and the
		/// receive buffer, and the finalizer frees it.
		/// </summary>
		GCHandle m_pTxBuffer;
		GCHandle m_pRxBuffer;

		/// <summary>
		/// This is a one-element array rather than a plain struct field, because pinning a struct
		/// value through GCHandle would pin a boxed copy, not the field. Every wrapper passes
		/// m_DataParamsInt[0] by reference, so state the native side stores in the block persists
		/// from one command to the next.
		/// </summary>
		DataParams_t[] m_DataParamsInt;

		/// <summary>
		/// No EntryPoint is given on these imports, so each extern's method name is looked up as
		/// the export name in Common.IMPORT_LIBRARY_NAME. A misspelled name fails only when that
		/// method is first called. wSizeOfDataParams receives Marshal.SizeOf of the managed struct
		/// from Init.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams,
			IntPtr pBalDataParams,
			IntPtr pReaderHalDataParams,
			IntPtr pKeyStoreDataParams,
			IntPtr pCryptoENCDataParams,
			IntPtr pCryptoMACDataParams,
			IntPtr pCryptoRngDataParams,
			byte bOpMode, byte bLogicalChannel,
			IntPtr pTxBuffer, UInt16 wTxBufSize,
			IntPtr pRxBuffer, UInt16 wRxBufSize);

		/// <summary>
		/// Takes only the parameter block. The result is just the returned status word, which the
		/// wrapper casts to Status_t.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_DetectMode(ref DataParams_t m_pDataParams);

		/// <summary>
		/// wProMas is 16 bits wide, so the wrapper narrows DisableCrypto_ProMas's int store to fit.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_DisableCrypto(ref DataParams_t pDataParams, UInt16 wProMas);

		/// <summary>
		/// bMaxChainBlocks is declared UInt32 despite its prefix. The wrapper casts the caller's
		/// long down to 32 bits.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_LockUnlock(ref DataParams_t pDataParams, byte bMode,
				UInt16 wRdKeyNo, UInt16 wRdKeyV,
				byte bSamKeyNo, byte bSamKeyV, byte bUnlockKeyNo, byte bUnlockKeyV, UInt32 bMaxChainBlocks);

		/// <summary>
		/// bAuthType_HostMode receives either an AuthenticateHost_AuthMode bit mask or an
		/// AuthenticateHost_HostMode value, depending on which overload calls it. pDivInput may be
		/// null, in which case bDivInputLength is 0.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticateHost(ref DataParams_t pDataParams, byte bAuthType_HostMode,
				UInt16 wRdKeyNo, UInt16 wRdKeyV, byte bSamKeyNo, byte bSamKeyV,
				byte[] pDivInput, byte bDivInputLength);

		/// <summary>
		/// The diversification input is optional in the same way as in AuthenticateHost: a null
		/// array goes with length 0.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ActivateOfflineKey(ref DataParams_t pDataParams, byte bKeyNo, byte bKeyV,
				byte[] pDivInput, byte bDivInputLength);

		/// <summary>
		/// pDF_Aid carries no length, so the wrapper checks for exactly three bytes before calling.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_SelectApplication(ref DataParams_t pDataParams, byte[] pDF_Aid);

		/// <summary>
		/// The IV length travels as a single byte next to the array.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_LoadInitVector(ref DataParams_t pDataParams, byte[] pInitVector, byte bInitVectorLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_KillAuthentication(ref DataParams_t pDataParams, byte bOption);

		/// <summary>
		/// pRnd is an output array with no length argument. bExpL alone tells the native side how
		/// many bytes to write, so the array the wrapper passes is allocated at exactly bExpL
		/// bytes.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_GetChallenge(ref DataParams_t pDataParams, byte bExpL, byte[] pRnd);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_IsoExternalAuthenticate(ref DataParams_t pDataParams, byte bKeyNo, byte bKeyV,
				byte[] pEncRnd, byte bEncRndLength);

		/// <summary>
		/// The response comes back as a native pointer plus a 16-bit length rather than in a caller
		/// array. The wrapper copies it out right after the call.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_IsoInternalAuthenticate(ref DataParams_t pDataParams, byte[] pRPcd2, byte bRPcd2Length,
				ref IntPtr pEncResp, ref UInt16 pEncRespLength);

		/// <summary>
		/// The caller supplies the version array, and the native side reports the filled length
		/// through a single byte.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_GetVersion(ref DataParams_t pDataParams, byte[] pVersion, ref byte pVersionLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_Sleep(ref DataParams_t m_pDataParams);

		/// <summary>
		/// bOption and bProMas travel as single bytes. bKeyData is the serialized entry, with its
		/// length in a byte.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ChangeKeyEntry(ref DataParams_t pDataParams, byte bOption, byte bKeyNo, byte bProMas, byte[] bKeyData, byte bKeyDataLength);

		/// <summary>
		/// bKeyEntry has no capacity argument, so the wrapper's 13-byte allocation is the only
		/// bound.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_GetKeyEntry(ref DataParams_t pDataParams, byte bKeyNo, byte[] bKeyEntry, ref byte bKeyEntryLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ChangeKUCEntry(ref DataParams_t pDataParams, byte bOption,
				byte bKucNo, byte bProMas, byte[] pKucData, byte KucDataLength);

		/// <summary>
		/// pKucEntry has no length argument at all. The wrapper allocates 10 bytes.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_GetKUCEntry(ref DataParams_t pDataParams, byte bKucNo, byte[] pKucEntry);

		/// <summary>
		/// Combines an input diversification array with an output key array whose filled length
		/// comes back through pSecretKeyLength.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_DumpSecretKey(ref DataParams_t pDataParams, byte bCrypto, byte bKeyNo, byte bKeyV,
				byte[] pDivInput, byte bDivInputLength,
				byte[] pSecretKey, ref byte pSecretKeyLength);
		/// <summary>
		/// Takes two parameter blocks by reference: this instance's own block and that of the
		/// encryption channel, which may belong to another SamAV2 object.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_DumpSessionKey(ref DataParams_t pDataParams, ref DataParams_t pDataParamsEnc, byte bCrypto,
				byte[] pSessionKey, ref byte pSessionKeyLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_DisableKeyEntry(ref DataParams_t pDataParams, byte bKeyNo,
				byte[] pOfflineCryptogram, byte bCryptogramLength);

		/// <summary>
		/// bNum is the VerifyGenerateMAC_Num byte, and the MAC data length is limited to a byte.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_VerifyMAC(ref DataParams_t pDataParams, UInt16 wOption, byte bNum,
				byte[] pTxBuffer, byte bTxLength);

		/// <summary>
		/// Same inputs as VerifyMAC, plus a native reply pointer and a 16-bit length for the
		/// generated MAC.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_GenerateMAC(ref DataParams_t pDataParams, UInt16 wOption, byte bNum,
				byte[] pTxBuffer, byte bTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		/// <summary>
		/// bTxLength is declared UInt16 here, but the wrapper's value never exceeds 255 because it
		/// passes through a byte cast first. pLenEncInputData is the three-byte array the wrapper
		/// builds.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_DecipherData(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pTxBuffer, UInt16 bTxLength, byte[] pLenEncInputData,
				ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		/// <summary>
		/// bOffset is passed straight from the caller. The other enciphering imports take no
		/// offset.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_EncipherData(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pTxBuffer, byte bTxLength, byte bOffset,
				ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_DecipherOfflineData(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pTxBuffer, byte bTxLength,
				ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_EncipherOfflineData(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pTxBuffer, byte bTxLength,
				ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		/// <summary>
		/// wPKI_Set carries the 16-bit PKI_Set mask. pPKI_e is sent without a length of its own,
		/// leaving wPKI_eLen as the only count for it.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_GenerateKeyPair(ref DataParams_t pDataParams, byte bOption,
				byte bPKI_KeyNo, UInt16 wPKI_Set,
				byte bPKI_KeyNoCEK, byte bPKI_KeyVCEK,
				byte bPKI_RefNoKUC, UInt16 wPKI_NLen, UInt16 wPKI_eLen, byte[] pPKI_e);

		/// <summary>
		/// Private and public export share the same signature: an option word, a key number, and a
		/// native pointer plus length for the reply.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_ExportPrivateKey(ref DataParams_t pDataParams, UInt16 wOption, byte bPKI_KeyNo, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_ExportPublicKey(ref DataParams_t pDataParams, UInt16 wOption, byte bPKI_KeyNo, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		/// <summary>
		/// Takes no input besides the block. The signature comes back as a native pointer and
		/// length.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_SendSignature(ref DataParams_t pDataParams, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		/// <summary>
		/// wKeyFrameLength is 16 bits wide, unlike most data lengths in this class, which are
		/// single bytes.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_UpdateKeyEntries(ref DataParams_t pDataParams,
				byte bNumberOfKeyEntries, byte bHashingAlg,
				byte bPKI_KeyNo_Enc, byte bPKI_KeyNo_Sign,
				byte[] pKeyFrame, UInt16 wKeyFrameLength);

		/// <summary>
		/// The message hash travels with a byte length, so it is limited to 255 bytes.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_GenerateSignature(ref DataParams_t pDataParams,
				byte bHashingAlg, byte bPKI_KeyNo,
				byte[] pHashMsgData, byte bHashMsgLength);

		/// <summary>
		/// dwMsgLength and wTxLength are separate counts: a 32-bit message length, and the 16-bit
		/// length of the array passed in this call. pHash is filled in place, and its length is
		/// reported in pHashLength.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_GenerateHash(ref DataParams_t pDataParams, UInt16 wOption,
				byte bHashingAlg, UInt32 dwMsgLength,
				byte[] pTxBuffer, UInt16 wTxLength, byte[] pHash, ref byte pHashLength);

		/// <summary>
		/// The hash length is a byte while the signature length is a 16-bit word.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_VerifySignature(ref DataParams_t pDataParams, byte bPKI_KeyNo, byte bHashingAlg,
				byte[] pHashData, byte bHashDataLength,
				byte[] pSignature, UInt16 wSignatureLength);

		/// <summary>
		/// Takes ten scalar values and seven key-part arrays. None of the arrays has its own length
		/// argument, so the four length words are the only counts the native side gets.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_PKI_ImportKey(ref DataParams_t pDataParams,
				byte bOption, byte bPKI_KeyNo, UInt16 wPKI_Set,
				byte bPKI_KeyNoCEK, byte bPKI_KeyVCEK,
				byte bPKI_RefNoKUC, UInt16 wPKI_NLen, UInt16 wPKI_eLen,
				UInt16 wPKI_PLen, UInt16 wPKI_QLen,
				byte[] pPKI_N, byte[] pPKI_e, byte[] pPKI_P, byte[] pPKI_Q,
				byte[] pPKI_dP, byte[] pPKI_dQ, byte[] pPKI_iPQ);

		/// <summary>
		/// pRndB has no length argument, while the diversification input does. pRndARndB is written
		/// in place and its length is returned.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticateMfp_Part1(ref DataParams_t pDataParams, byte bOption,
				byte bKeyNo, byte bKeyV,
				byte[] pRndB, byte[] pDivInput, byte bDivInputLength,
				byte[] pRndARndB, ref byte pRndARndBLength);

		/// <summary>
		/// pPdCap and pPcdCap are outputs without lengths. The wrapper allocates six bytes for
		/// each.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticateMfp_Part2(ref DataParams_t pDataParams,
				byte[] pEncData, byte bEncDataLength,
				byte[] pPdCap, byte[] pPcdCap);

		/// <summary>
		/// Read and write share one shape: an option word, input data with a byte length, and a
		/// native reply pointer with a 16-bit length.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_CombinedReadMfp(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pData, byte bDataLength,
				ref IntPtr ppOutput, ref UInt16 pOutputLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_CombinedWriteMfp(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pData, byte bDataLength,
				ref IntPtr ppOutput, ref UInt16 pOutputLength);

		/// <summary>
		/// The block number is a 16-bit word, and the encrypted output comes back through a native
		/// pointer.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ChangeKeyMfp_Part1(ref DataParams_t pDataParams, byte bCmd,
				UInt16 wBlockNo, byte bKeyNo, byte bKeyV,
				byte[] pDivInput, byte bDivInputLength,
				ref IntPtr ppOutput, ref UInt16 pOutputLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ChangeKeyMfp_Part2(ref DataParams_t pDataParams,
				byte[] pDataIn, byte bDataInLength);

		/// <summary>
		/// Two input arrays with byte lengths and one native reply pointer. The Mfp variant further
		/// down adds a PICC return code.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_VirtualCardSupportMfp(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pData, byte bDataLength,
				byte[] pPcdCapabilities, byte bPcdCapabilitiesLength,
				ref IntPtr pSupportedCardInfo, ref UInt16 pSupportedCardInfoLength);

		/// <summary>
		/// pRndQ and pMac have no length arguments. The wrapper allocates an 8-byte pMac.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_SelectVirtualCardMfp(ref DataParams_t pDataParams, byte bKeyNo, byte bKeyV,
				byte[] pRndQ, byte[] pDivInput, byte bDivInputLength,
				byte[] pMac);

		/// <summary>
		/// bPpse is a plain byte, and pRndQ and pMac again go without lengths.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ProximityCheckMfp_Part1(ref DataParams_t pDataParams, byte bKeyNo, byte bKeyV,
				byte bPpse, byte[] pRndQ,
				byte[] pDivInput, byte bDivInputLength,
				byte[] pMac);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ProximityCheckMfp_Part2(ref DataParams_t pDataParams,
				byte[] pMac);

		/// <summary>
		/// pUid, pRndB and pTokenAB travel without lengths. The wrapper sizes pTokenAB at 9 bytes.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticateMifare_Part1(ref DataParams_t pDataParams, byte bOption,
				byte[] pUid, byte bKeyNoM, byte bKeyVM,
				byte bKeyType, byte bBlockNo,
				byte[] pRndB,
				byte bDivBlockNo,
				byte[] pTokenAB);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticateMifare_Part2(ref DataParams_t pDataParams,
				byte[] pTokenAB);

		/// <summary>
		/// bKeyVM_KeyVMA and bKeyAorB_KeyVMB each carry two meanings in one byte. pKeyData is
		/// filled in place and its length is returned.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ChangeKeyMifare(ref DataParams_t pDataParams, byte bOption,
				byte bKeyNoM, byte bKeyVM_KeyVMA, byte bKeyAorB_KeyVMB,
				byte[] pAccessConditions, byte[] pUid,
				byte bDivBlockNo, byte[] pKeyData, ref byte pKeyDataLength);

		/// <summary>
		/// Both the encrypted random input and the diversification input carry byte lengths.
		/// pEncRndAB is an output array whose length is returned.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticatePICC_Part1(ref DataParams_t pDataParams,
				byte bAuthMode, byte bKeyNo, byte bKeyV,
				byte[] pEncRndB, byte bEncRndBLength,
				byte[] pDivInput, byte bDivInpLength,
				byte[] pEncRndAB, ref byte pEncRndABLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_AuthenticatePICC_Part2(ref DataParams_t pDataParams,
				byte[] pEncRndA, byte bEncRndALength);

		/// <summary>
		/// Same shape as AuthenticatePICC_Part1, with the card's random value in place of the
		/// encrypted one.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_IsoAuthenticatePICC_Part1(ref DataParams_t pDataParams, byte bAuthMode,
				byte bKeyNo, byte bKeyV,
				byte[] pRndCard, byte bRndCardLength,
				byte[] pDivInput, byte bDivInputLength,
				byte[] pEncData, ref byte pEncDataLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_IsoAuthenticatePICC_Part2(ref DataParams_t pDataParams, byte[] pRnd, byte bRndLength);

		/// <summary>
		/// bKeyCompMeth and bCfg receive the ChangeKeyPICC option bytes. pEncStream is written in
		/// place and its length is returned.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_SAM_ChangeKeyPICC(ref DataParams_t pDataParams,
				byte bKeyCompMeth, byte bCfg,
				byte bKeyNoCurrent, byte bKeyVCurrent,
				byte bKeyNoNew, byte bKeyVNew,
				byte[] pDivInput, byte bDivInputLength,
				byte[] pEncStream, ref byte pEncStreamLength);

		/// <summary>
		/// Value has no length argument. The wrapper sizes it to the number of register addresses,
		/// one byte each.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_RC_ReadRegister(ref DataParams_t pDataParams, byte[] RegAddress,
				byte RegAddressLength, byte[] Value);

		/// <summary>
		/// Register address and value pairs travel as one flat array with a byte length.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_RC_WriteRegister(ref DataParams_t pDataParams, byte[] pData, byte bDataLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_RC_RFControl(ref DataParams_t pDataParams, UInt16 wTime);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_RC_Init(ref DataParams_t pDataParams, byte bLoadReg);

		/// <summary>
		/// bStoreReg selects the target, and the register data follows as a byte-length array.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_RC_LoadRegisterValueSet(ref DataParams_t pDataParams, byte bStoreReg,
				byte[] pData, byte bDataLength);

		/// <summary>
		/// pAtqa has no length argument. The wrapper supplies two bytes.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_3_RequestA_Wakeup(ref DataParams_t pDataParams, byte bReqaWakeupCode, byte[] pAtqa);

		/// <summary>
		/// pSak is one byte passed by reference. pUid is written in place, and its length is
		/// returned in pUidLength.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_3_AnticollisionSelect(ref DataParams_t pDataParams, byte[] pSelCodes,
				byte bSelCodesLength, ref byte pSak, byte[] pUid, ref byte pUidLength);

		/// <summary>
		/// The reply is a native pointer plus a length that may describe one card or several. The
		/// wrapper parses it into ActivateIdleParams.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_3_ActivateIdle(ref DataParams_t pDataParams, byte bOption,
				byte bNumCards, UInt16 wTime,
				byte[] pAtqaIn, byte[] pSakIn,
				ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_3_ActivateWakeUp(ref DataParams_t pDataParams,
				byte[] pUid, byte bUidLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_3_HaltA(ref DataParams_t m_pDataParams);

		/// <summary>
		/// The transmit length goes in bytes and bits separately, and the reply brings back both a
		/// 16-bit byte length and a bit count.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_3_TransparentExchange(ref DataParams_t pDataParams,
				byte[] pTxBuffer, byte bTxLength,byte bTxBitLength,
				ref IntPtr ppRxBuffer,
				ref UInt16 pRxLength, ref byte pRxBitLength);

		/// <summary>
		/// Three values go in and three come out by reference, plus an ATS array with no capacity
		/// argument. The wrapper allocates 256 bytes for it.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_4_RATS_PPS(ref DataParams_t pDataParams, byte bCidIn, byte bDsiIn, byte bDriIn,
				ref byte pCidOut, ref byte pDsiOut, ref byte pDriOut, byte[] pAts);

		/// <summary>
		/// All five protocol parameters are single bytes passed straight through.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_4_Init(ref DataParams_t pDataParams, byte bCid, byte bDri, byte bDsi,
				byte bFwi, byte bFsci);

		/// <summary>
		/// bLenAppData is a byte, so one call carries at most 255 bytes of application data.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_4_Exchange(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pAppDataIn, byte bLenAppData,
				ref IntPtr ppAppDataOut, ref UInt16 pAppDataOutLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_4_PresenceCheck(ref DataParams_t m_pDataParams);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_4_Deselect(ref DataParams_t pDataParams, byte bFreeCID);

		/// <summary>
		/// A list of CIDs with a byte count.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_X_ISO14443_4_FreeCid(ref DataParams_t pDataParams, byte[] pCid, byte bCidLength);

		/// <summary>
		/// pUid has no length, and the wrapper lets only 4-byte UIDs through.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfAuthenticate(ref DataParams_t pDataParams, byte bOption,
				byte[] pUid, byte bKeyNoM, byte bKeyVM, byte bKeyType,
				byte bAuthBlockNo, byte bDivBlockNo);

		/// <summary>
		/// pBlocks is the list of block numbers with a byte count. The read data comes back as a
		/// native pointer.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfRead(ref DataParams_t pDataParams, byte bOption, byte[] pBlocks, byte bBlocksLength,
				ref IntPtr ppData, ref UInt16 pDataLength);

		/// <summary>
		/// The option word carries the buffering bits, and the data length is a byte.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfWrite(ref DataParams_t pDataParams, UInt16 wOption, byte[] pData, byte bDataLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfValueWrite(ref DataParams_t pDataParams, byte[] pBlocks, byte bBlockLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfIncrement(ref DataParams_t pDataParams, byte[] pBlocks, byte bBlockLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfDecrement(ref DataParams_t pDataParams, byte[] pBlocks, byte bBlockLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfRestore(ref DataParams_t pDataParams, byte[] pBlocks, byte bBlockLength);

		/// <summary>
		/// Combines the authentication parameters of MfAuthenticate with a block list and a native
		/// reply pointer for the read data.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfAuthenticateRead(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pUid, byte bCmdSettings,
				byte bKeyNoM, byte bKeyVM, byte bKeyType,
				byte bAuthBlockNo, byte bDivBlockNo,
				byte[] pBlocks, byte bBlocksLength,
				ref IntPtr ppData, ref UInt16 pDataLength);

		/// <summary>
		/// Same as MfAuthenticateRead without any reply buffer.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfAuthenticateWrite(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pUid, byte bCmdSettings,
				byte bKeyNoM, byte bKeyVM, byte bKeyType,
				byte bAuthBlockNo, byte bDivBlockNo,
				byte[] pBlocks, byte bBlocksLength);

		/// <summary>
		/// pAccessConditions and pUid go without lengths.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfChangeKey(ref DataParams_t pDataParams, byte bKeyCompMeth,
				byte bKeyNoM, byte bKeyVMA, byte bKeyVMB,
				byte bBlockNo, byte[] pAccessConditions,
				byte[] pUid, byte bDivBlockNo);

		/// <summary>
		/// Each Mfp import from here through MfpSelectVirtualCard returns pPiccReturnCode by
		/// reference next to the status.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpWritePerso(ref DataParams_t pDataParams,
				byte[] pValues, byte bValuesLength,
				ref byte pPiccReturnCode);

		/// <summary>
		/// pPcdCapsOut and pPdCaps are output arrays without lengths. The wrapper allocates six
		/// bytes for each.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpAuthenticate(ref DataParams_t pDataParams, byte bOption, byte bKeyNo, byte bKeyV, UInt16 wBlockNo,
				byte[] pPcdCapsIn, byte bPcdCapsInLength,
				byte[] pDivInput, byte bDivInputLength,
				byte[] pPcdCapsOut, byte[] pPdCaps,
				ref byte pPiccReturnCode);

		/// <summary>
		/// The plain command goes in with a byte length, and the data comes back through a native
		/// pointer.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpCombinedRead(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pPlainCommand, byte bPlainCommandLength,
				ref IntPtr pData, ref UInt16 pDataLength,
				ref byte pPiccReturnCode);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpCombinedWrite(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pData, byte bDataLength,
				ref byte pPiccReturnCode);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpChangeKey(ref DataParams_t pDataParams, byte bCmd, UInt16 wBlockNo, byte bKeyNo, byte bKeyV,
				byte[] pDivInput, byte bDivInputLength,
				ref byte pPiccReturnCode);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpProximityCheck(ref DataParams_t pDataParams, byte bOption, byte bKeyNo, byte bKeyV,
				byte bBlCnt, byte[] pDivInput, byte bDivInputLength,
				ref byte pPiccReturnCode);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpVirtualCardSupport(ref DataParams_t pDataParams, UInt16 wOption,
				byte[] pData, byte bDataLength,
				byte[] pPcdCapabilities,
				byte bPcdCapabilitiesLength,
				ref IntPtr pSupportedCardInfo, ref UInt16 pSupportedCardInfoLength,
				ref byte pPiccReturnCode);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_MfpSelectVirtualCard(ref DataParams_t pDataParams, byte bKeyNo, byte bKeyV,
				byte[] pIid, byte[] pDivInput, byte bDivInputLength,
				ref byte pPiccReturnCode);

		/// <summary>
		/// bAuthMode and bISOMode are separate bytes here, while AuthenticatePICC_Part1 carries
		/// only the mode byte.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_DESFireAuthenticatePICC(ref DataParams_t pDataParams, byte bAuthMode,
				byte bISOMode,
				byte bDFKeyNo, byte bKeyNo, byte bKeyV,
				byte[] pDivInput, byte bDivInputLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_DESFireChangeKeyPICC(ref DataParams_t pDataParams, byte bKeyCompMeth,
				byte bCfg, byte bKeyNoCurrent,
				byte bKeyVCurrent, byte bKeyNoNew, byte bKeyVNew,
				byte[] pDivInput, byte bDivInputLength);

		/// <summary>
		/// bCrypto is the DESFireReadWriteX_Crypto byte, which holds both the offset and the write
		/// mode.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_DESFireWriteX(ref DataParams_t pDataParams, UInt16 wOption, byte bCrypto,
				byte[] pData, byte bDataLength);

		/// <summary>
		/// Same inputs as WriteX, plus a native reply pointer with a 16-bit length.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_DESFireReadX(ref DataParams_t pDataParams, UInt16 wOption, byte bCrypto,
				byte[] pData, byte bDataLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_ULCAuthenticatePICC(ref DataParams_t pDataParams, byte bKeyNo, byte bKeyV,
				byte[] pDivInput, byte bDivInputLength);

		/// <summary>
		/// The only import that takes the parameter block as an IntPtr instead of by reference.
		/// </summary>
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phhalHw_SamAV2_Cmd_7816Exchange(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength,
				ref IntPtr ppRxBuffer, ref UInt16 pRxLength);

		/// <summary>
		/// Returns a copy of native receive data only for the success statuses (plain, chaining,
		/// incomplete byte) and a positive length. Otherwise it returns null. The copy is needed
		/// because the pointer refers to buffers reused by the next command.
		/// </summary>
		byte[] MarshalCopy(Status_t status, IntPtr RxBufferPointer, int length)
		{
			// Any other status, even with a non-zero length, leaves the result null.
			if((status.Equals(Error_Gen.SUCCESS) ||
					status.Equals(Error_Gen.SUCCESS_CHAINING) ||
					status.Equals(Error_Gen.SUCCESS_INCOMPLETE_BYTE)))
			{
				// A successful reply of length 0 also yields null, not an empty array.
				if(length > 0)
				{
					byte[] Buffer = new byte[length];
					// Reads exactly length bytes from the native pointer. The length comes from
					// the same call that produced the pointer.
					Marshal.Copy(RxBufferPointer, Buffer, 0, length);
					return Buffer;
				}
			}

			return null;
		}
		#endregion

		#region Public type declarations
		/// <summary>
		/// The layout must match the native structure byte for byte, with packing 1. Adding,
		/// reordering or resizing a field breaks every call that passes it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public unsafe struct DataParams_t
		{
			public ushort wId;
			/// <summary>
			/// IntPtr fields are 4 bytes in a 32-bit process and 8 in a 64-bit one, so the block
			/// size passed to Init depends on the process bitness.
			/// </summary>
			public IntPtr pBalDataParams;
			public IntPtr pReaderHalDataParams;
			public IntPtr pKeyStoreDataParams;
			public IntPtr pENCCryptoDataParams;
			public IntPtr pMACCryptoDataParams;
			public IntPtr pCryptoRngDataParams;
			public uint Cmd_Ctr;
			public byte bHostMode;
			public byte bAuthType;
			/// <summary>
			/// Fixed-size buffers are stored inline, so each of these 16-byte arrays adds 16 bytes
			/// to the struct. Reading them from managed code needs an unsafe context.
			/// </summary>
			public fixed byte bPendingEncCmdData[16];
			public byte bPendingEncCmdDataLength;
			public fixed byte bPendingCmdIv[16];
			public fixed byte bPendingMacCmdData[16];
			public byte bPendingMacCmdDataLength;
			public fixed byte bPendingCmdMac[16];
			public fixed byte bPendingMacRespData[16];
			public byte bPendingMacRespDataLength;
			public fixed byte bPendingRespMac[16];
			public fixed byte bPendingRespIv[16];
			public fixed byte bPendingRespData[16];
			public byte bPendingRespDataLength;
			public byte bCmdSM;
			public byte bRespSM;
			public byte bCommandChaining;
			public byte bResponseChaining;
			/// <summary>
			/// Seven inline bytes, again part of the struct's own storage rather than a pointer.
			/// </summary>
			public fixed byte bUid[7];
			public byte bMasterKeyCmacMode;
			public byte bChangeEntryPlain;
			public byte bOpMode;
			public byte bLogicalChannel;
			public IntPtr pTxBuffer;
			public ushort wTxBufSize;
			public ushort wTxBufLen;
			public ushort wTxBufLen_Cmd;
			public IntPtr pRxBuffer;
			public ushort wRxBufSize;
			public ushort wRxBufLen;
			public ushort wRxBufStartPos;
			public ushort wTxBufStartPos;
			/// <summary>
			/// SHADOW_COUNT sets the array length here and must match the native shadow table.
			/// </summary>
			public fixed ushort wCfgShadow[SHADOW_COUNT];
			public byte bCardType;
			public byte bTimeoutUnit;
			public ushort wFieldOffTime;
			public ushort wFieldRecoveryTime;
			public ushort wAdditionalInfo;
			public ushort wTimingMode;
			public uint dwTimingUs;
			public byte bMifareCryptoDisabled;
			public byte b2K3DESEncOption;
			public byte bRfResetAfterTo;
			public byte bDisableNonXCfgMapping;
			public ushort wFdtPc;
		}

		public enum HcMode : byte
		{
			AV1 = 0x1,
			AV2 = 0x2
		}

		/// <summary>
		/// These bit masks are shared with DisableCrypto_ProMas. The same values appear as literals
		/// in KeyEntry.KeySet for bits 0x0800 to 0x8000. The enum is private, so callers set these
		/// bits through the wrapper properties.
		/// </summary>
		enum KeySettings
		{
			CHANGE_KEY_PICC_DISABLED   = 0x0800,
			DECRYPTION_DISABLED        = 0x1000,
			ENCRYPTION_DISABLED        = 0x2000,
			VERIFY_MAC_DISABLED        = 0x4000,
			GENERATE_MAC_DISABLED      = 0x8000
		}

		/// <summary>
		/// Aliases share values, so eOpPU and X_RC523 become the same byte once Init casts the
		/// mode.
		/// </summary>
		public enum OpMode : byte
		{
			NON_X       = 0x00,
			X_RC523     = 0x01,
			X_RC663     = 0x02,
			eOpStd      = NON_X,
			eOpPU       = X_RC523,
			eOpPUSwp    = X_RC663
		}

		/// <summary>
		/// Init casts the chosen channel to a byte for bLogicalChannel. The e-prefixed names are
		/// aliases of the same four values.
		/// </summary>
		public enum LogicalChannel : byte
		{
			LC0 = 0x00,
			LC1 = 0x01,
			LC2 = 0x02,
			LC3 = 0x03,
			eLC0 = LC0,
			eLC1 = LC1,
			eLC2 = LC2,
			eLC3 = LC3
		}

		/// <summary>
		/// Error values start at 0x80. AdditionalFrame is an alias of OK_CHAINING_ACTIVE.
		/// Cmd_X_ISO14443_3_AnticollisionSelect compares a status against ISO_UID_INCOMPLETE to
		/// decide whether to trim the UID.
		/// </summary>
		public enum Error : byte
		{
			HW_EEPROM                                      = 0x80,
			HW_RC5XX                                       = 0x81,
			KEY_CREATE_FAILED                              = 0x82,
			KEY_REF_NO_INVALID                             = 0x83,
			KEY_KUC_NO_INVALID                             = 0x84,
			HW_EE_HIGH_VOLTAGE                             = 0x85,
			ISO7816_WRONG_LENGTH_LC                        = 0x86,
			INCOMPLETE_CHAINING                            = 0x87,
			INTEGRITY_ERROR                                = 0x88,
			KEY_INTEGRITY_ERROR                            = 0x89,
			COND_USE_NOT_SATISFIED                         = 0x8A,
			ISO7816_COMMAND_NOT_ALLOWED                    = 0x8B,
			ISO7816_WRONG_PARAMS_FOR_INS                   = 0x8C,
			KEY_VERSION_INVALID                            = 0x8D,
			HOST_PROTECTION                                = 0x8E,
			ISO7816_WRONG_P1P2                             = 0x8F,
			ISO7816_WRONG_LE                               = 0x90,
			ISO7816_UNKNOWN_INS                            = 0x91,
			ISO7816_UNKNOWN_CLASS                          = 0x92,
			CRYPTO                                         = 0x93,
			MIFARE_PLUS_CRYPTO                             = 0x94,
			MIFARE_PLUS_GEN                                = 0x95,
			ISO_UID_INCOMPLETE                             = 0x96,
			DESFIRE_GEN                                    = 0x97,
			ISO_UID_BCC_INCORRECT                          = 0x98,
			ISO_WRONG_BNR                                  = 0x99,
			ISO_INVALID_FORMAT                             = 0x9A,
			ISO_INVALID_PARAMETER                          = 0x9B,
			MIFARE_GEN                                     = 0x9C,
			MIFARE_NAK0                                    = 0x9D,
			MIFARE_NAK1                                    = 0x9E,
			MIFARE_NAK4                                    = 0x9F,
			MIFARE_NAK5                                    = 0xA0,
			MIFARE_NAK2                                    = 0xA1,
			MIFARE_NAK3                                    = 0xA2,
			OK_CHAINING_ACTIVE                             = 0xA3,
			AdditionalFrame                                = OK_CHAINING_ACTIVE,
			AuthenticationPending                          = 0xA4,
			IllegalStatus                                  = 0xA5
		}

		/// <summary>
		/// SetConfig and GetConfig cast these values to BraviNor.Hal.Config and pass them on, so
		/// 0xE000 to 0xE002 reach the base class as general config identifiers.
		/// </summary>
		public enum Config
		{
			HOSTMODE                     = 0xE000,
			DISABLE_NONX_CFG_MAPPING     = 0xE001,
			AvxAV1CompatibilityMode      = 0xE002
		}

		public enum CustomExchangeBit
		{
			NO_ENCIPHERING_BIT           = 0x10,
			NO_DECIPHERING_BIT           = 0x20
		}

		/// <summary>
		/// Sent through the same byte as AuthenticateHost_AuthMode. MAC (0x01) and full (0x02) have
		/// the same bit values as useKeyDiversification and useLCForCMAC in that class.
		/// </summary>
		public enum AuthenticateHost_HostMode : byte
		{
			plain                    = 0x00,
			MAC                      = 0x01,
			full                     = 0x02,
			PLAIN                    = plain,
			FULL                     = full
		}

		public enum DesOption : byte
		{
			DESFIRE4     = 0x00,
			ISO_CRC16    = 0x01,
			ISO_CRC32    = 0x02
		}

		/// <summary>
		/// Cmd_DESFireAuthenticatePICC casts this to a byte for its separate ISO mode parameter.
		/// The value 0x40 equals the useISO7816_4_APDU bit of DESFireChangeKeyPICC_Cfg.
		/// </summary>
		public enum AuthenticatePICC_ISOMode : byte
		{
			useNativeCommand             = 0x00,
			useISO7816_4_APDU            = 0x40,
			useISOCompliantAuth          = 0x80,
			PICC_MF3_MODE_NATIVE         = useNativeCommand,
			PICC_MF3_MODE_ISO7816_APDU   = useISO7816_4_APDU,
			PICC_MF3_MODE_ISO_COMPLIANT  = useISOCompliantAuth
		}

		/// <summary>
		/// Cmd_SAM_LockUnlock sends the value as bMode. Each lowercase member has a capitalized
		/// alias with the same value.
		/// </summary>
		public enum LockUnlock_Mode : byte
		{
			unlock                   = 0x00,
			lockWithoutUnlockKey     = 0x01,
			lockWithUnlockKey        = 0x02,
			activateAV2Mode          = 0x03,
			Unlock                   = unlock,
			LockWithoutUnlockKey     = lockWithoutUnlockKey,
			LockWithUnlockKey        = lockWithUnlockKey,
			Activate_AV2             = activateAV2Mode
		}

		/// <summary>
		/// Cmd_SAM_ChangeKeyMfp_Part1 sends the value as bCmd. Part1 equals writeEnc (0xA0), and
		/// Part1_CMACRespOfNewKey equals writeEncWithRespMAC (0xA1).
		/// </summary>
		public enum ChangeKeyMfp_Cmd : byte
		{
			writeEnc                 = 0xA0,
			writeEncWithRespMAC      = 0xA1,
			Part1                    = writeEnc,
			Part1_CMACRespOfNewKey   = writeEncWithRespMAC
		}

		/// <summary>
		/// The PKI wrappers send these values as bytes. No member has the value 0x02, and SHA_256
		/// is 0x03.
		/// </summary>
		public enum PKI_HashAlgorithm : byte
		{
			SHA_1                      = 0x00,
			SHA_224                    = 0x01,
			SHA_256                    = 0x03
		}
		#endregion

		#region Public classes
		/// <summary>
		/// Wraps the 16-bit protection mask. The flag bits match KeySettings.
		/// </summary>
		public class DisableCrypto_ProMas
		{
			/// <summary>
			/// Kept as an int. Cmd_SAM_DisableCrypto narrows it to ushort, so only bits 0 to 15
			/// reach the native call.
			/// </summary>
			private int ProMas;

			/// <summary>
			/// Lets a caller pass a plain int such as 0x1800 wherever this type is expected. Each
			/// conversion creates a new object, so flags set on an earlier instance are not shared.
			/// </summary>
			public static implicit operator DisableCrypto_ProMas(int ProMas)
			{
				DisableCrypto_ProMas pm = new DisableCrypto_ProMas();
				pm.ProMas = ProMas;
				return pm;
			}

			/// <summary>
			/// A null instance throws NullReferenceException here, because the field is read
			/// without a check.
			/// </summary>
			public static implicit operator int(DisableCrypto_ProMas ProMas)
			{
				return ProMas.ProMas;
			}

			/// <summary>
			/// The getter tests 0x0800, and the setter ORs it in or clears it, leaving the other
			/// bits untouched. Starting from 0x1000 and setting this true gives 0x1800.
			/// </summary>
			public bool disableChangeKeyPICC
			{
				get
				{
					if((ProMas & (int)KeySettings.CHANGE_KEY_PICC_DISABLED) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						ProMas |= (int)KeySettings.CHANGE_KEY_PICC_DISABLED;
					else
						ProMas &= ~(int)KeySettings.CHANGE_KEY_PICC_DISABLED;
				}
			}

			public bool disableDecryption
			{
				get
				{
					if((ProMas & (int)KeySettings.DECRYPTION_DISABLED) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						ProMas |= (int)KeySettings.DECRYPTION_DISABLED;
					else
						ProMas &= ~(int)KeySettings.DECRYPTION_DISABLED;
				}
			}

			public bool disableEncryption
			{
				get
				{
					if((ProMas & (int)KeySettings.ENCRYPTION_DISABLED) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						ProMas |= (int)KeySettings.ENCRYPTION_DISABLED;
					else
						ProMas &= ~(int)KeySettings.ENCRYPTION_DISABLED;
				}
			}

			public bool disableMACVerify
			{
				get
				{
					if((ProMas & (int)KeySettings.VERIFY_MAC_DISABLED) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						ProMas |= (int)KeySettings.VERIFY_MAC_DISABLED;
					else
						ProMas &= ~(int)KeySettings.VERIFY_MAC_DISABLED;
				}
			}

			/// <summary>
			/// Top bit of the 16-bit mask. Setting all five flags gives 0xF800.
			/// </summary>
			public bool disableMACGenerate
			{
				get
				{
					if((ProMas & (int)KeySettings.GENERATE_MAC_DISABLED) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						ProMas |= (int)KeySettings.GENERATE_MAC_DISABLED;
					else
						ProMas &= ~(int)KeySettings.GENERATE_MAC_DISABLED;
				}
			}
		}

		/// <summary>
		/// Bit view of the authentication mode byte for the first Cmd_SAM_AuthenticateHost
		/// overload. It has five flags at 0x01 through 0x10, each read and written independently.
		/// </summary>
		public class AuthenticateHost_AuthMode
		{
			private int AuthMode;
			public static implicit operator AuthenticateHost_AuthMode(byte AuthMode)
			{
				AuthenticateHost_AuthMode mode = new AuthenticateHost_AuthMode();
				mode.AuthMode = AuthMode;
				return mode;
			}

			/// <summary>
			/// The int store is cast to byte, so bits above 7 are dropped on the way out.
			/// </summary>
			public static implicit operator byte(AuthenticateHost_AuthMode AuthMode)
			{
				return (byte)AuthMode.AuthMode;
			}
			public bool useKeyDiversification
			{
				get
				{
					if((AuthMode & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						AuthMode |= 0x01;
					else
						AuthMode &= ~0x01;
				}
			}
			public bool useLCForCMAC
			{
				get
				{
					if((AuthMode & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						AuthMode |= 0x02;
					else
						AuthMode &= ~0x02;
				}
			}
			/// <summary>
			/// Bit 0x04. Together with useKeyDiversification it gives 0x05.
			/// </summary>
			public bool useSecretKey
			{
				get
				{
					if((AuthMode & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						AuthMode |= 0x04;
					else
						AuthMode &= ~0x04;
				}
			}
			public bool diversifyDESWithOneEncRound
			{
				get
				{
					if((AuthMode & 0x08) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						AuthMode |= 0x08;
					else
						AuthMode &= ~0x08;
				}
			}
			public bool useNewDiversification
			{
				get
				{
					if((AuthMode & 0x10) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						AuthMode |= 0x10;
					else
						AuthMode &= ~0x10;
				}
			}
		}

		/// <summary>
		/// Parsing and serializing use different layouts. The (byte[], bool) constructor reads a
		/// short entry of 11 to 13 bytes that contains no key bytes. ToByteArray writes the full
		/// form, which includes the keys.
		/// </summary>
		public class KeyEntry
		{
			/// <summary>
			/// Wraps the 16-bit SET word: flags in bits 0 to 2, the key type in bits 3 to 5, and
			/// flags in bits 8 to 15. No property reads bits 6 and 7.
			/// </summary>
			public class KeySet
			{
				/// <summary>
				/// The field is named set, so inside each property's set accessor an expression
				/// such as set |= 0x01 refers to this field. The word acts as a keyword only where
				/// an accessor is declared.
				/// </summary>
				private int set;
				public static implicit operator KeySet(int set)
				{
					KeySet s = new KeySet();
					s.set = set;
					return s;
				}
				public static implicit operator int(KeySet set)
				{
					return set.set;
				}

				/// <summary>
				/// Bit 0x01. Starting from 0 and setting this true gives 1.
				/// </summary>
				public bool allowDumpSessionKey
				{
					get
					{
						if((set & 0x01) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x01;
						else
							set &= ~0x01;
					}
				}

				public bool allowCryptoWithSecretKey
				{
					get
					{
						if((set & 0x02) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x02;
						else
							set &= ~0x02;
					}
				}

				public bool keepIV
				{
					get
					{
						if((set & 0x04) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x04;
						else
							set &= ~0x04;
					}
				}

				/// <summary>
				/// The key type is stored unshifted in bits 3..5, and the KeyType values are
				/// already multiples of 8.
				/// </summary>
				public KeyType keyType
				{
					// For example, SET 0x0120 reads as 0x20, which is AES_128. Bits outside 0x38
					// never reach the result.
					get
					{
						return (KeyType)(set & 0x38);
					}
					set
					{
						// Clearing bits 3 to 5 first means that assigning MIFARE over AES_128
						// leaves 0x10 in that field, not 0x30.
						set &= ~0x38;
						set |= (int)value;
					}
				}

				public bool enableCMACProtectionAV1
				{
					get
					{
						if((set & 0x100) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x100;
						else
							set &= ~0x100;
					}
				}

				/// <summary>
				/// AV1 and AV2 give bit 0x100 different meanings. This property and
				/// enableCMACProtectionAV1 read and write the same bit.
				/// </summary>
				public bool authKeyAV2
				{
					get
					{
						if((set & 0x100) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x100;
						else
							set &= ~0x100;
					}
				}

				/// <summary>
				/// Bit 0x200, sitting between the shared 0x100 and 0x400 bits.
				/// </summary>
				public bool disabledKeyEntry
				{
					get
					{
						if((set & 0x200) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x200;
						else
							set &= ~0x200;
					}
				}

				public bool enableHostAuthAfterResetAV1
				{
					get
					{
						if((set & 0x400) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x400;
						else
							set &= ~0x400;
					}
				}

				/// <summary>
				/// This shares bit 0x400 with enableHostAuthAfterResetAV1.
				/// </summary>
				public bool lockKeyAV2
				{
					get
					{
						if((set & 0x400) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x400;
						else
							set &= ~0x400;
					}
				}

				/// <summary>
				/// From here up, bits 0x0800 to 0x8000 use the same values as the private
				/// KeySettings enum.
				/// </summary>
				public bool disableChangeKeyPICC
				{
					get
					{
						if((set & 0x800) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x800;
						else
							set &= ~0x800;
					}
				}

				public bool disableDecryption
				{
					get
					{
						if((set & 0x1000) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x1000;
						else
							set &= ~0x1000;
					}
				}

				public bool disableEncryption
				{
					get
					{
						if((set & 0x2000) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x2000;
						else
							set &= ~0x2000;
					}
				}

				public bool disableMACVerify
				{
					get
					{
						if((set & 0x4000) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x4000;
						else
							set &= ~0x4000;
					}
				}

				public bool disableMACGenerate
				{
					get
					{
						if((set & 0x8000) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x8000;
						else
							set &= ~0x8000;
					}
				}
			}

			/// <summary>
			/// The capitalized members are aliases with the same values as the upper-case ones.
			/// PICC has no alias.
			/// </summary>
			public enum KeyClass
			{
				HOST            = 0x00,
				PICC            = 0x01,
				OFFLINECHANGE   = 0x02,
				OFFLINECRYPTO   = 0x04,
				Host            = HOST,
				OfflineChange   = OFFLINECHANGE,
				OfflineCrypto   = OFFLINECRYPTO
			}

			/// <summary>
			/// Wraps the ExtSET byte that only AV2 entries carry. The parser reads it from the last
			/// byte, and ToByteArray writes it at offset 60.
			/// </summary>
			public class KeyExtSet
			{
				private int extset;
				public static implicit operator KeyExtSet(int extset)
				{
					KeyExtSet es = new KeyExtSet();
					es.extset = extset;
					return es;
				}
				public static implicit operator int(KeyExtSet extset)
				{
					return extset.extset;
				}
				/// <summary>
				/// The key class takes the low three bits. OFFLINECRYPTO (4) and the flag at 0x08
				/// do not overlap.
				/// </summary>
				public KeyClass keyClass
				{
					get
					{
						// For example, ExtSET 0x1C reads as class OFFLINECRYPTO (4), while
						// allowDumpSecret (0x08) and diversifiedUseOnly (0x10) are both set.
						return (KeyClass)(extset & 0x07);
					}
					set
					{
						// Clearing first means that changing the class from OFFLINECRYPTO to PICC
						// leaves 0x01 in the low bits, not 0x05.
						extset &= ~0x07;
						extset |= (int)value;
					}
				}
				public bool allowDumpSecret
				{
					get
					{
						if((extset & 0x08) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							extset |= 0x08;
						else
							extset &= ~0x08;
					}
				}
				public bool diversifiedUseOnly
				{
					get
					{
						if((extset & 0x10) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							extset |= 0x10;
						else
							extset &= ~0x10;
					}
				}
			}

			/// <summary>
			/// THREE_KEY_TRIPLE_DES and AES_192 are the two types that switch the parser to two
			/// versions and ToByteArray to two 24-byte keys. Every other type uses three versions
			/// and three 16-byte keys.
			/// </summary>
			public enum KeyType
			{
				DESFIRE              = 0x00,
				ISO_10116            = 0x08,
				MIFARE               = 0x10,
				AES_128              = 0x20,
				THREE_KEY_TRIPLE_DES = 0x18,
				AES_192              = 0x28,
				DES_ISO_CRC32        = 0x30,
				DESFire                 = DESFIRE,
				DES_DESFire4            = DESFIRE,
				TDEAISO                 = ISO_10116,
				DES_ISO10116            = ISO_10116,
				Mifare                  = MIFARE,
				TDEAISO16116            = THREE_KEY_TRIPLE_DES,
				Three_Key_3DES_ISO10116 = THREE_KEY_TRIPLE_DES,
				AES128                  = AES_128,
				AES192                  = AES_192,
				TDEACRC32               = DES_ISO_CRC32,
				DES_ISO_10116_CRC32     = DES_ISO_CRC32
			}

			/// <summary>
			/// For most key types each key is copied as 16 bytes. For AES_192 and three-key 3DES,
			/// KeyA and KeyB are 24 bytes and KeyC is not read. Array.Copy throws ArgumentException
			/// when a key array is shorter than the length copied.
			/// </summary>
			public byte[] KeyA;
			public byte[] KeyB;
			public byte[] KeyC;
			/// <summary>
			/// Three bytes. ToByteArray copies exactly three, at offsets 48 to 50.
			/// </summary>
			public byte[] DF_AID;
			public byte DF_KeyNo;
			public byte KeyNoCEK;
			public byte KeyVCEK;
			public byte RefNoKUC;
			/// <summary>
			/// The parsing constructor assigns SET through the implicit int conversion. ToByteArray
			/// reads the key type from it and writes it as two bytes.
			/// </summary>
			public KeySet SET;
			public byte VersionA;
			public byte VersionB;
			public byte VersionC;
			/// <summary>
			/// Serialized only in the AV2 form.
			/// </summary>
			public KeyExtSet ExtSET;

			/// <summary>
			/// Gives SET and ExtSET zero values so that ToByteArray can read the key type. The key
			/// arrays and DF_AID stay null until assigned.
			/// </summary>
			public KeyEntry()
			{
				SET = new KeySet();
				ExtSET = new KeyExtSet();
			}

			/// <summary>
			/// The settings word sits at the tail of the entry: the last two bytes for AV1, or
			/// bytes -3 and -2 followed by ExtSET for AV2. It must be decoded first because the key
			/// type inside it decides whether VersionC is present. If the entry is shorter than 12
			/// bytes (AV2) or 11 bytes (AV1), the object is left with null SET and ExtSET.
			/// </summary>
			public KeyEntry(byte[] KeyInfo, bool AV2)
			{
				if(AV2)
				{
					// Twelve bytes is the AV2 entry with only two versions: 2 versions, 3 AID
					// bytes, 4 single bytes, 2 SET bytes and 1 ExtSET byte. With VersionC it is
					// 13.
					if(KeyInfo.Length < 12)
						return;
					// For example, an AV2 entry whose bytes -3 and -2 are 0x20 and 0x01 gives SET
					// 0x0120: key type AES_128 with bit 0x100 set.
					SET = KeyInfo[KeyInfo.Length - 2] << 8 |
					      KeyInfo[KeyInfo.Length - 3];
					ExtSET = KeyInfo[KeyInfo.Length - 1];
				}
				else
				{
					// Eleven bytes is the AV1 entry with two versions (2 + 3 + 4 + 2). With
					// VersionC it is 12.
					if(KeyInfo.Length < 11)
						return;
					// AV1 has no ExtSET, so SET occupies the last two bytes, low byte first.
					SET = KeyInfo[KeyInfo.Length - 1] << 8 |
					      KeyInfo[KeyInfo.Length - 2];
				}

				// The front fields are read forward from index 0 while SET came from the tail, so
				// the tail offsets stay the same whether or not VersionC is present.
				int i = 0;
				VersionA = KeyInfo[i++];
				VersionB = KeyInfo[i++];
				// AES-192 and three-key 3DES entries carry only two key versions, so every later
				// field shifts down by one byte.
				if(SET.keyType != KeyType.AES_192 &&
				    SET.keyType != KeyType.THREE_KEY_TRIPLE_DES)
				{
					VersionC = KeyInfo[i++];
				}
				// With three versions the AID sits at offsets 3 to 5; with two it starts at 2.
				DF_AID = new byte[3];
				Array.Copy(KeyInfo, i, DF_AID, 0, 3);
				i += 3;
				DF_KeyNo = KeyInfo[i++];
				KeyNoCEK = KeyInfo[i++];
				KeyVCEK = KeyInfo[i++];
				// In a 13-byte AV2 entry this reads offset 9, directly before SET at 10 and 11 and
				// ExtSET at 12. In a 12-byte AV1 entry SET sits at 10 and 11 as well.
				RefNoKUC = KeyInfo[i++];
			}

			/// <summary>
			/// The layout is fixed: keys 0..47, DF_AID 48..50, DF_KeyNo, KeyNoCEK, KeyVCEK,
			/// RefNoKUC at 51..54, SET little-endian at 55..56. Versions A, B and C follow at
			/// 57..59 when sent separately, and ExtSET sits at 60 for AV2. This gives 57, 60 or 61
			/// bytes.
			/// </summary>
			public byte[] ToByteArray(bool AV2, bool keyVersionsSentSeparately)
			{
				// AV2 always takes 61 bytes, even when versions are not sent separately, and
				// offsets 57 to 59 then stay zero.
				byte[] Buffer;
				if(AV2)
					Buffer = new byte[61];
				else if(keyVersionsSentSeparately)
					Buffer = new byte[60];
				else
					Buffer = new byte[57];

				// Two 24-byte keys fill the same 48 bytes that three 16-byte keys use. That is why
				// VersionC is written only in the three-key branch.
				if(SET.keyType == KeyType.AES_192 ||
				    SET.keyType == KeyType.THREE_KEY_TRIPLE_DES)
				{
					// The keys fill offsets 0 to 47 either way: 24 + 24 here, and 16 + 16 + 16 in
					// the other branch.
					Array.Copy(KeyA, 0, Buffer, 0, 24);
					Array.Copy(KeyB, 0, Buffer, 24, 24);
				}
				else
				{
					Array.Copy(KeyA, 0, Buffer, 0, 16);
					Array.Copy(KeyB, 0, Buffer, 16, 16);
					Array.Copy(KeyC, 0, Buffer, 32, 16);
					// Offset 59 exists only in the 60- and 61-byte forms. Setting
					// keyVersionsSentSeparately with AV1 selects 60 bytes, so this write stays in
					// range.
					if(keyVersionsSentSeparately == true)
						Buffer[59] = VersionC;
				}

				Array.Copy(DF_AID, 0, Buffer, 48, 3);
				Buffer[51] = DF_KeyNo;
				Buffer[52] = KeyNoCEK;
				Buffer[53] = KeyVCEK;
				Buffer[54] = RefNoKUC;
				// SET goes out little-endian: 0x0120 writes 0x20 at offset 55 and 0x01 at offset
				// 56.
				Buffer[55] = (byte)SET;
				Buffer[56] = (byte)(SET >> 8);
				if(keyVersionsSentSeparately == true)
				{
					Buffer[57] = VersionA;
					Buffer[58] = VersionB;
				}
				// The cast goes through ExtSET's int conversion and keeps the low byte, for
				// example 0x1C.
				if(AV2)
					Buffer[60] = (byte) ExtSET;

				return Buffer;
			}
		}

		/// <summary>
		/// Each bit selects which part of the key entry the update writes. Bit 0 makes the versions
		/// travel separately, which matches the 60-byte ToByteArray form.
		/// </summary>
		public class ChangeKeyEntry_ProMas
		{
			/// <summary>
			/// Stored as an int. The byte conversion drops anything above bit 7.
			/// </summary>
			private int promas;
			public static implicit operator ChangeKeyEntry_ProMas(byte promas)
			{
				ChangeKeyEntry_ProMas pm = new ChangeKeyEntry_ProMas();
				pm.promas = promas;
				return pm;
			}

			public static implicit operator byte(ChangeKeyEntry_ProMas promas)
			{
				return (byte)promas.promas;
			}

			/// <summary>
			/// The bits run from 0x80 down to 0x01 in the order the properties appear. Setting all
			/// eight gives 0xFF, and updateKeyVa alone gives 0x80.
			/// </summary>
			public bool updateKeyVa
			{
				get
				{
					if((promas & 0x80) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x80;
					else
						promas &= ~0x80;
				}
			}
			public bool updateKeyVb
			{
				get
				{
					if((promas & 0x40) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x40;
					else
						promas &= ~0x40;
				}
			}

			public bool updateKeyVc
			{
				get
				{
					if((promas & 0x20) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x20;
					else
						promas &= ~0x20;
				}
			}

			public bool updateDFAid_DFKeyNo
			{
				get
				{
					if((promas & 0x10) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x10;
					else
						promas &= ~0x10;
				}
			}

			public bool updateKeyNoCEK_KeyVCEK
			{
				get
				{
					if((promas & 0x08) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x08;
					else
						promas &= ~0x08;
				}
			}

			public bool updateRefNoKUC
			{
				get
				{
					if((promas & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x04;
					else
						promas &= ~0x04;
				}
			}

			public bool updateSET_ExtSET
			{
				get
				{
					if((promas & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x02;
					else
						promas &= ~0x02;
				}
			}

			public bool keyVersionsSentSeparately
			{
				get
				{
					if((promas & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x01;
					else
						promas &= ~0x01;
				}
			}
		}

		/// <summary>
		/// Single-flag option byte for Cmd_SAM_ChangeKeyEntry. Only bit 0x01 has a property, and
		/// any other bits pass through from the byte the object was built from.
		/// </summary>
		public class ChangeKeyEntry_Option
		{
			private int option;
			public static implicit operator ChangeKeyEntry_Option(byte option)
			{
				ChangeKeyEntry_Option op = new ChangeKeyEntry_Option();
				op.option = option;
				return op;
			}

			public static implicit operator byte(ChangeKeyEntry_Option option)
			{
				return (byte)option.option;
			}

			public bool sentPlain
			{
				get
				{
					if((option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x01;
					else
						option &= ~0x01;
				}
			}
		}

		/// <summary>
		/// Same single-flag pattern for Cmd_SAM_KillAuthentication: with bit 0x01 set the byte is
		/// 1, and with it clear the byte is 0.
		/// </summary>
		public class KillAuthentication_Option
		{
			private int option;
			public static implicit operator KillAuthentication_Option(byte option)
			{
				KillAuthentication_Option op = new KillAuthentication_Option();
				op.option = option;
				return op;
			}

			public static implicit operator byte(KillAuthentication_Option option)
			{
				return (byte)option.option;
			}

			public bool killPICCAuthOnly
			{
				get
				{
					if((option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x01;
					else
						option &= ~0x01;
				}
			}
		}

		public class KucEntry
		{
			/// <summary>
			/// Limit and Value are longs but are filled from int expressions, so only 32 bits are
			/// ever parsed into them.
			/// </summary>
			public long Limit;
			public byte KeyNoCKUC;
			public byte KeyVCKUC;
			public long Value;

			/// <summary>
			/// The 10-byte KUC entry is little-endian: Limit 0..3, KeyNoCKUC, KeyVCKUC, Value 6..9.
			/// A null or shorter input leaves all fields zero. Because the shifts are done in int,
			/// a top byte of 0x80 or more gives a negative long.
			/// </summary>
			public KucEntry(byte[] Kuc)
			{
				if(Kuc == null)
					return;
				if(Kuc.Length < 10)
					return;
				// For example, bytes 10 27 00 00 give Limit 0x2710, which is 10000.
				Limit =  Kuc[3] << 24 | Kuc[2] << 16 |Kuc[1] << 8 |Kuc[0];
				KeyNoCKUC = Kuc[4];
				KeyVCKUC = Kuc[5];
				// Value uses the same little-endian order, at offsets 6 to 9.
				Value = Kuc[9] << 24 | Kuc[8] << 16 |Kuc[7] << 8 |Kuc[6];
			}

			/// <summary>
			/// Only Limit and the change-key fields are written back, six bytes in all. Value comes
			/// from the module and is not part of an update.
			/// </summary>
			public byte[] ToByteArray()
			{
				// For example, Limit 10000 writes 10 27 00 00 at offsets 0 to 3. Bits of Limit
				// above 31 are dropped.
				byte[] Buffer = new byte[6];
				Buffer[0] = (byte)Limit;
				Buffer[1] = (byte)(Limit >> 8);
				Buffer[2] = (byte)(Limit >> 16);
				Buffer[3] = (byte)(Limit >> 24);
				Buffer[4] = KeyNoCKUC;
				Buffer[5] = KeyVCKUC;

				return Buffer;
			}
		}

		/// <summary>
		/// Holds a PKI key entry split into N, e and the optional parts P, Q, DP, DQ and IPQ. These
		/// are treated as big-endian numbers, as the zero-padding helpers show. The class also
		/// converts between this form and the flat byte layout.
		/// </summary>
		public class PKI_KeyEntry
		{
			/// <summary>
			/// Wraps the 16-bit PKI_SET word, with seven flags at 0x01 through 0x40.
			/// </summary>
			public class PKI_Set
			{
				private int set;
				public static implicit operator PKI_Set(int set)
				{
					PKI_Set s = new PKI_Set();
					s.set = set;
					return s;
				}
				public static implicit operator int(PKI_Set set)
				{
					return set.set;
				}

				/// <summary>
				/// privateKeyIncluded (0x01) decides which layout the byte[] conversion writes, and
				/// whether Cmd_PKI_ImportKey sends P, Q and the padded parts.
				/// </summary>
				public bool privateKeyIncluded
				{
					get
					{
						if((set & 0x01) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x01;
						else
							set &= ~0x01;
					}
				}

				public bool allowPrivateKeyExport
				{
					get
					{
						if((set & 0x02) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x02;
						else
							set &= ~0x02;
					}
				}

				public bool disabledKeyEntry
				{
					get
					{
						if((set & 0x04) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x04;
						else
							set &= ~0x04;
					}
				}

				public bool disabledEncryptionHandling
				{
					get
					{
						if((set & 0x08) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x08;
						else
							set &= ~0x08;
					}
				}

				public bool disabledSignatureHandling
				{
					get
					{
						if((set & 0x10) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x10;
						else
							set &= ~0x10;
					}
				}

				public bool enabledUpdateKeyEntries
				{
					get
					{
						if((set & 0x20) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x20;
						else
							set &= ~0x20;
					}
				}

				/// <summary>
				/// Bit 0x40. Setting all seven flags gives 0x7F.
				/// </summary>
				public bool CRTRepresentation
				{
					get
					{
						if((set & 0x40) != 0)
							return true;
						else
							return false;
					}
					set
					{
						if(value == true)
							set |= 0x40;
						else
							set &= ~0x40;
					}
				}
			}

			/// <summary>
			/// A new PKI_KeyEntry starts with PKISet null. The byte[] conversion and
			/// Cmd_PKI_ImportKey read PKISet.privateKeyIncluded, so PKISet must be assigned first
			/// or a NullReferenceException follows.
			/// </summary>
			public PKI_Set PKISet;
			public byte KeyNoCEK;
			public byte KeyVCEK;
			public byte RefNoKUC;
			public byte[] N;
			public byte[] e;
			public byte[] P;
			public byte[] Q;
			public byte[] DP;
			public byte[] DQ;
			public byte[] IPQ;

			/// <summary>
			/// Trims leading zero bytes in place and shifts the data to the front.
			/// </summary>
			static void removePaddingBE(ref byte[] data)
			{
				// For example, 00 00 01 02 becomes 01 02. Array.Resize allocates a new array, so
				// the caller's reference ends up pointing at a shorter copy.
				for(int i = 0; i < data.Length; i++)
				{
					if(data[i] != 0)
					{
						Array.Copy(data, i, data, 0, data.Length - i);
						Array.Resize(ref data, data.Length - i);
						return;
					}
				}
			}

			/// <summary>
			/// Left-pads with zeros. Arrays already at or beyond the length are returned as they
			/// are, not copied.
			/// </summary>
			static byte[] pad2LengthBE(byte[] data, int length)
			{
				// For example, 01 02 padded to length 4 gives 00 00 01 02.
				if(data.Length >= length)
					return data;
				byte[] Buffer = new byte[length];
				Array.Copy(data, 0, Buffer, length - data.Length, data.Length);
				return Buffer;
			}

			/// <summary>
			/// Parses a key entry in big-endian layout: PKI_SET(2), KeyNoCEK, KeyVCEK, RefNoKUC,
			/// NLen(2), eLen(2). A bare public key then has N and e at offset 9. When the buffer is
			/// longer than that, PLen(2) and QLen(2) follow at offsets 9..12 and the key parts
			/// start at 13. Any buffer too short for its declared lengths yields null rather than a
			/// partial entry.
			/// </summary>
			public static implicit operator PKI_KeyEntry(byte[] key)
			{
				// Nine bytes is the fixed header. Anything shorter cannot hold the two length
				// words.
				if(key.Length < 9)
					return null;

				PKI_KeyEntry entry = new PKI_KeyEntry();
				// PKI_SET is big-endian here, unlike the little-endian SET written by
				// KeyEntry.ToByteArray.
				entry.PKISet = key[0] << 8 | key[1];
				entry.KeyNoCEK = key[2];
				entry.KeyVCEK = key[3];
				entry.RefNoKUC = key[4];
				// For example, bytes 00 80 give NLen 128.
				int NLen = key[5] << 8 | key[6];
				int eLen = key[7] << 8 | key[8];
				// A 128-byte N and a 3-byte e need at least 140 bytes for the public form.
				if(key.Length < 9 + NLen + eLen)
					return null;

				entry.N = new byte[NLen];
				entry.e = new byte[eLen];
				// The private-key form is detected purely by the buffer being longer than header +
				// N + e. Trailing bytes therefore switch parsing to the 13-byte header.
				if(key.Length > 9 + NLen + eLen)
				{
					// In the private form N starts at 13 and e follows N. The PLen and QLen words
					// at offsets 9 to 12 are read below.
					Array.Copy(key, 13, entry.N, 0, NLen);
					Array.Copy(key, 13 + NLen, entry.e, 0, eLen);
					int offset = 13 + NLen + eLen;
					if(key.Length < offset)
						return null;
					// PLen and QLen are big-endian, like the other length words.
					int PLen = key[9] << 8 | key[10];
					int QLen = key[11] << 8 | key[12];
					// The private part holds P, Q, dP (PLen each) and dQ, iPQ (QLen each), which
					// is 2*PLen + 3*QLen bytes. For 64-byte P and Q that is 320 bytes after e.
					if(key.Length < offset + 2 * PLen + 3 * QLen)
						return null;
					entry.P = new byte[PLen];
					entry.Q = new byte[QLen];
					entry.DP = new byte[PLen];
					entry.DQ = new byte[QLen];
					entry.IPQ = new byte[QLen];
					// The parts follow in the order P, Q, dP, dQ, iPQ, and offset advances by each
					// part's length.
					Array.Copy(key, offset, entry.P, 0, PLen);
					offset += PLen;
					Array.Copy(key, offset, entry.Q, 0, QLen);
					offset += QLen;
					Array.Copy(key, offset, entry.DP, 0, PLen);
					offset += PLen;
					Array.Copy(key, offset, entry.DQ, 0, QLen);
					offset += QLen;
					Array.Copy(key, offset, entry.IPQ, 0, QLen);
					offset += QLen;
					// dP, dQ and iPQ arrive left-padded to the P or Q length. Leading zero bytes
					// are stripped here, and ToByteArray pads them back. An all-zero array is left
					// unchanged, because the loop finds no non-zero byte.
					removePaddingBE(ref entry.DP);
					removePaddingBE(ref entry.DQ);
					removePaddingBE(ref entry.IPQ);
				}
				else
				{
					Array.Copy(key, 9, entry.N, 0, NLen);
					Array.Copy(key, 9 + NLen, entry.e, 0, eLen);
					// The public form leaves all five private parts null, and ToByteArray(true)
					// returns null for such an entry.
					entry.P = entry.Q = entry.DP = entry.DQ = entry.IPQ = null;
				}
				return entry;
			}

			/// <summary>
			/// The layout follows PKISet, so changing privateKeyIncluded changes which form comes
			/// out. A null entry throws here.
			/// </summary>
			public static implicit operator byte[](PKI_KeyEntry key)
			{
				return key.ToByteArray(key.PKISet.privateKeyIncluded);
			}

			/// <summary>
			/// Produces the inverse of the byte[] conversion. It returns null if N or e is missing,
			/// or if privateKeyIncluded is set without all five private parts. A P or Q longer than
			/// 65535 bytes would not fit the 2-byte length fields.
			/// </summary>
			public byte[] ToByteArray(bool privateKeyIncluded)
			{
				byte[] Buffer;
				int i = 0;
				if(N == null || e == null)
					return null;

				// The public size comes first: a 128-byte N and a 3-byte e give 140 bytes.
				Buffer = new byte[9 + N.Length + e.Length];
				Buffer[i++] = (byte)(PKISet >> 8);
				Buffer[i++] = (byte)PKISet;
				Buffer[i++] = KeyNoCEK;
				Buffer[i++] = KeyVCEK;
				Buffer[i++] = RefNoKUC;
				Buffer[i++] = (byte)(N.Length >> 8);
				Buffer[i++] = (byte)N.Length;
				Buffer[i++] = (byte)(e.Length >> 8);
				Buffer[i++] = (byte)e.Length;
				if(privateKeyIncluded)
				{
					if(P == null || Q == null || DP == null || DQ == null || IPQ == null)
						return null;
					// Grows the 9-byte header to 13 to make room for PLen and QLen. The private
					// parts use the same 2*P + 3*Q sizing as the parser.
					Array.Resize(ref Buffer, 13 + N.Length + e.Length + 2 * P.Length + 3 * Q.Length);
					// i is 9 here, so PLen and QLen land at offsets 9 to 12, where the parser
					// reads them.
					Buffer[i++] = (byte)(P.Length >> 8);
					Buffer[i++] = (byte)P.Length;
					Buffer[i++] = (byte)(Q.Length >> 8);
					Buffer[i++] = (byte)Q.Length;
				}
				// N starts at offset 9 in the public form and at 13 in the private form, matching
				// the parser.
				Array.Copy(N, 0, Buffer, i, N.Length);
				i += N.Length;
				Array.Copy(e, 0, Buffer, i, e.Length);
				i += e.Length;
				if(privateKeyIncluded)
				{
					Array.Copy(P, 0, Buffer, i, P.Length);
					i += P.Length;
					Array.Copy(Q, 0, Buffer, i, Q.Length);
					i += Q.Length;
					// dP is padded back to P's length, and dQ and iPQ to Q's length, so the
					// fixed-width layout the parser expects is kept.
					Array.Copy(pad2LengthBE(DP, P.Length), 0, Buffer, i, P.Length);
					i += P.Length;
					Array.Copy(pad2LengthBE(DQ, Q.Length), 0, Buffer, i, Q.Length);
					i += Q.Length;
					Array.Copy(pad2LengthBE(IPQ, Q.Length), 0, Buffer, i, Q.Length);
				}
				return Buffer;
			}
		}

		/// <summary>
		/// Selects which KUC fields Cmd_SAM_ChangeKUCEntry updates: Limit is 0x80, KeyNoCKUC 0x40
		/// and KeyVCKUC 0x20. All three together give 0xE0.
		/// </summary>
		public class ChangeKUCEntry_ProMas
		{
			private int promas;
			public static implicit operator ChangeKUCEntry_ProMas(byte promas)
			{
				ChangeKUCEntry_ProMas pm = new ChangeKUCEntry_ProMas();
				pm.promas = promas;
				return pm;
			}

			public static implicit operator byte(ChangeKUCEntry_ProMas promas)
			{
				return (byte)promas.promas;
			}

			public bool updateLimit
			{
				get
				{
					if((promas & 0x80) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x80;
					else
						promas &= ~0x80;
				}
			}

			public bool updateKeyNoCKUC
			{
				get
				{
					if((promas & 0x40) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x40;
					else
						promas &= ~0x40;
				}
			}

			public bool updateKeyVCKUC
			{
				get
				{
					if((promas & 0x20) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						promas |= 0x20;
					else
						promas &= ~0x20;
				}
			}
		}

		/// <summary>
		/// Same single-bit pattern as ChangeKeyEntry_Option: sentPlain is bit 0x01.
		/// </summary>
		public class ChangeKUCEntry_Option
		{
			private int option;
			public static implicit operator ChangeKUCEntry_Option(byte option)
			{
				ChangeKUCEntry_Option op = new ChangeKUCEntry_Option();
				op.option = option;
				return op;
			}

			public static implicit operator byte(ChangeKUCEntry_Option option)
			{
				return (byte)option.option;
			}

			public bool sentPlain
			{
				get
				{
					if((option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x01;
					else
						option &= ~0x01;
				}
			}
		}

		/// <summary>
		/// Option byte for Cmd_MfRead, with multiblockRead as bit 0x01.
		/// </summary>
		public class MfRead_Option
		{
			private int option;
			public static implicit operator MfRead_Option(byte option)
			{
				MfRead_Option op = new MfRead_Option();
				op.option = option;
				return op;
			}

			public static implicit operator byte(MfRead_Option option)
			{
				return (byte)option.option;
			}

			public bool multiblockRead
			{
				get
				{
					if((option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x01;
					else
						option &= ~0x01;
				}
			}
		}

		/// <summary>
		/// Option word for Cmd_MfWrite: flags in bits 0 and 1, and buffering in bits 14 and 15.
		/// </summary>
		public class MfWrite_Option
		{
			private int  option;
			bool first;
			bool cont;
			bool last;

			public static implicit operator MfWrite_Option(int option)
			{
				MfWrite_Option op = new MfWrite_Option();
				op.option = option;
				return op;
			}

			/// <summary>
			/// Reading the value clears bits 14 and 15 and then rebuilds them from the buffering
			/// flag: first gives 0x8000, cont gives 0xC000, last gives 0x4000, and none gives a
			/// plain command. The conversion writes back into the object, so stale buffering bits
			/// from an earlier int are dropped. The same pattern is used by every option class with
			/// first, cont and last flags.
			/// </summary>
			public static implicit operator int(MfWrite_Option option)
			{
				option.option &= ~0x4000;
				option.option &= ~0x8000;
				if(option.first == true)
					option.option |= 0x8000;
				else if(option.cont == true)
					option.option |= 0xC000;
				else if(option.last == true)
					option.option |= 0x4000;
				// For example, option 0x0002 with setBufferCont true converts to 0xC002. With no
				// buffering flag set it converts to 0x0002.
				return option.option;
			}

			/// <summary>
			/// Bit 0x01. Bit 0x02 is multiblockWrite, so both together give 0x03.
			/// </summary>
			public bool mifareUlWrite
			{
				get
				{
					if((option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x01;
					else
						option &= ~0x01;
				}
			}

			public bool multiblockWrite
			{
				get
				{
					if((option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x02;
					else
						option &= ~0x02;
				}
			}

			/// <summary>
			/// The three buffering flags are mutually exclusive. Setting one true clears the other
			/// two, while setting one false leaves the others as they are.
			/// </summary>
			public bool setBufferFirst
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
					if(value == true)
						cont = last = false;
				}
			}

			public bool setBufferCont
			{
				get
				{
					return cont;
				}
				set
				{
					cont = value;
					if(value == true)
						first = last = false;
				}
			}

			public bool setBufferLast
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
					if(value == true)
						first = cont = false;
				}
			}
		}
		
		/// <summary>
		/// Command-settings byte, which Cmd_MfAuthenticateRead and Cmd_MfAuthenticateWrite cast to
		/// a byte.
		/// </summary>
		public class MfAuthenticateReadWrite_CmdSetting
		{
			private int option;
			public static implicit operator MfAuthenticateReadWrite_CmdSetting(byte option)
			{
				MfAuthenticateReadWrite_CmdSetting op = new MfAuthenticateReadWrite_CmdSetting();
				op.option = option;
				return op;
			}

			public static implicit operator byte(MfAuthenticateReadWrite_CmdSetting option)
			{
				return (byte)option.option;
			}

			/// <summary>
			/// This bit is inverted. Bit 0 clear means key information is provided, so a zero
			/// setting byte reads as true.
			/// </summary>
			public bool keyInformationProvided
			{
				get
				{
					if((option & 0x01) != 0)
						return false;
					else
						return true;
				}
				set
				{
					if(value == true)
						option &= ~0x01;
					else
						option |= 0x01;
				}
			}

			/// <summary>
			/// For example, keyInformationProvided true with diversification gives 0x02, and false
			/// without diversification gives 0x01.
			/// </summary>
			public bool useKeyDiversification
			{
				get
				{
					if((option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x02;
					else
						option &= ~0x02;
				}
			}
		}
		
		/// <summary>
		/// Option byte for Cmd_MfAuthenticate, with useKeyDiversification as bit 0x01.
		/// </summary>
		public class MfAuthenticate_Option
		{
			private int option;
			public static implicit operator MfAuthenticate_Option(byte option)
			{
				MfAuthenticate_Option op = new MfAuthenticate_Option();
				op.option = option;
				return op;
			}

			public static implicit operator byte(MfAuthenticate_Option option)
			{
				return (byte)option.option;
			}

			public bool useKeyDiversification
			{
				get
				{
					if((option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x01;
					else
						option &= ~0x01;
				}
			}
		}

		/// <summary>
		/// Bit 0x01 has no property here. diversifyKeyA is 0x02 and diversifyKeyB is 0x04, and a
		/// byte passed in keeps its bit 0.
		/// </summary>
		public class MfChangeKey_KeyCompMeth
		{
			private int option;
			public static implicit operator MfChangeKey_KeyCompMeth(byte option)
			{
				MfChangeKey_KeyCompMeth op = new MfChangeKey_KeyCompMeth();
				op.option = option;
				return op;
			}

			public static implicit operator byte(MfChangeKey_KeyCompMeth option)
			{
				return (byte)option.option;
			}

			public bool diversifyKeyA
			{
				get
				{
					if((option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x02;
					else
						option &= ~0x02;
				}
			}
			public bool diversifyKeyB
			{
				get
				{
					if((option & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						option |= 0x04;
					else
						option &= ~0x04;
				}
			}
		}

		/// <summary>
		/// Count byte for Cmd_SAM_VerifyMAC and Cmd_SAM_GenerateMAC: the MAC length in bits 0 to 4
		/// and the truncation flag in bit 7.
		/// </summary>
		public class VerifyGenerateMAC_Num
		{
			private int Num;

			public static implicit operator VerifyGenerateMAC_Num(byte Num)
			{
				VerifyGenerateMAC_Num num = new VerifyGenerateMAC_Num();
				num.Num = Num;
				return num;
			}

			public static implicit operator byte(VerifyGenerateMAC_Num Num)
			{
				return (byte)Num.Num;
			}

			/// <summary>
			/// For example, numMACBytes 8 with useMFPTruncation true gives 0x88.
			/// </summary>
			public bool useMFPTruncation
			{
				get
				{
					if((Num & 0x80) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Num |= 0x80;
					else
						Num &= ~0x80;
				}
			}

			/// <summary>
			/// The MAC length is kept in the low five bits, so values above 31 wrap. For example,
			/// 40 becomes 8.
			/// </summary>
			public byte numMACBytes
			{
				get
				{
					return (byte)(Num & 0x1F);
				}
				set
				{
					// Clearing first keeps the truncation bit: 0x88 set to 16 becomes 0x90.
					Num &= ~0x1F;
					Num |= (byte)(value & 0x1F);
				}
			}
		}

		/// <summary>
		/// Crypto byte for Cmd_SAM_DumpSessionKey: encrypt in bit 0 and the logical channel in bits
		/// 1 and 2.
		/// </summary>
		public class DumpSessionKey_Crypto
		{
			private int Crypto;
			public static implicit operator DumpSessionKey_Crypto(byte Crypto)
			{
				DumpSessionKey_Crypto cr = new DumpSessionKey_Crypto();
				cr.Crypto = Crypto;
				return cr;
			}

			public static implicit operator byte(DumpSessionKey_Crypto Crypto)
			{
				return (byte)Crypto.Crypto;
			}

			public bool encrypt
			{
				get
				{
					if((Crypto & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Crypto |= 0x01;
					else
						Crypto &= ~0x01;
				}
			}

			public byte logicalChannelNo
			{
				get
				{
					// The logical channel occupies bits 1..2. A value of 2 sets the byte to 0x04.
					return (byte)((Crypto & 0x06) >> 1);
				}
				set
				{
					Crypto &= ~(0x06);
					// Values above 3 wrap into 0 to 3, so 5 is stored as 1, which gives 0x02.
					Crypto |= (byte)((value & 0x03) << 1);
				}
			}
		}

		/// <summary>
		/// encryptedDump is 0x01 and diversifiedDump is 0x02. Both together give 0x03.
		/// </summary>
		public class DumpSecretKey_Crypto
		{
			private int crypto;
			public static implicit operator DumpSecretKey_Crypto(byte crypto)
			{
				DumpSecretKey_Crypto c = new DumpSecretKey_Crypto();
				c.crypto = crypto;
				return c;
			}

			public static implicit operator byte(DumpSecretKey_Crypto crypto)
			{
				return (byte)crypto.crypto;
			}

			public bool encryptedDump
			{
				get
				{
					if((crypto & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						crypto |= 0x01;
					else
						crypto &= ~0x01;
				}
			}

			public bool diversifiedDump
			{
				get
				{
					if((crypto & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						crypto |= 0x02;
					else
						crypto &= ~0x02;
				}
			}
		}

		/// <summary>
		/// The option word that most command wrappers here take: TX chaining 0x01, RX chaining
		/// 0x02, and the buffering pair in bits 14 and 15, rebuilt at conversion.
		/// </summary>
		public class Buffering_Option
		{
			private int Option;
			bool first;
			bool cont;
			bool last;

			public static implicit operator Buffering_Option(int Option)
			{
				Buffering_Option op = new Buffering_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator int(Buffering_Option Option)
			{
				Option.Option &= ~0x4000;
				Option.Option &= ~0x8000;
				if(Option.first == true)
					Option.Option |= 0x8000;
				else if(Option.cont == true)
					Option.Option |= 0xC000;
				else if(Option.last == true)
					Option.Option |= 0x4000;
				// For example, setTXChaining with setBufferLast converts to 0x4001.
				return Option.Option;
			}

			public bool setTXChaining
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool setRXChaining
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool setBufferFirst
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
					if(value == true)
						cont = last = false;
				}
			}

			public bool setBufferCont
			{
				get
				{
					return cont;
				}
				set
				{
					cont = value;
					if(value == true)
						first = last = false;
				}
			}

			public bool setBufferLast
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
					if(value == true)
						first = cont = false;
				}
			}
		}

		/// <summary>
		/// Buffering_Option's layout plus withEncDataLength at bit 0x04.
		/// </summary>
		public class DecipherData_Option
		{
			private int Option;
			bool first;
			bool cont;
			bool last;

			public static implicit operator DecipherData_Option(int Option)
			{
				DecipherData_Option op = new DecipherData_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator int(DecipherData_Option Option)
			{
				Option.Option &= ~0x4000;
				Option.Option &= ~0x8000;
				if(Option.first == true)
					Option.Option |= 0x8000;
				else if(Option.cont == true)
					Option.Option |= 0xC000;
				else if(Option.last == true)
					Option.Option |= 0x4000;
				return Option.Option;
			}

			public bool setTXChaining
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool setRXChaining
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool setBufferFirst
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
					if(value == true)
						cont = last = false;
				}
			}

			public bool setBufferCont
			{
				get
				{
					return cont;
				}
				set
				{
					cont = value;
					if(value == true)
						first = last = false;
				}
			}

			public bool setBufferLast
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
					if(value == true)
						first = cont = false;
				}
			}

			/// <summary>
			/// For example, withEncDataLength with setBufferFirst converts to 0x8004.
			/// </summary>
			public bool withEncDataLength
			{
				get
				{
					if((Option & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x04;
					else
						Option &= ~0x04;
				}
			}
		}


		/// <summary>
		/// fixedExponent is bit 0x01 of Cmd_PKI_GenerateKeyPair's option byte.
		/// </summary>
		public class PKIGenerateKey_Option
		{
			private int Option;
			public static implicit operator PKIGenerateKey_Option(byte Option)
			{
				PKIGenerateKey_Option op = new PKIGenerateKey_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(PKIGenerateKey_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool fixedExponent
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}
		}

		/// <summary>
		/// Option byte: authenticateFirst 0x01, mifareEnciphered 0x02, and the KDF in bits 2 and 3.
		/// </summary>
		public class AuthenticateMFP_Option
		{
			private int Option;
			public static implicit operator AuthenticateMFP_Option(byte Option)
			{
				AuthenticateMFP_Option op = new AuthenticateMFP_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(AuthenticateMFP_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool authenticateFirst
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool mifareEnciphered
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			/// <summary>
			/// No member has the value 2. SL3_KDF is 3.
			/// </summary>
			public enum KDF : byte
			{
				NO_KDF                   = 0x00,
				SL2_KDF                  = 0x01,
				SL3_KDF                  = 0x03,
				None                     = NO_KDF,
				SL2                      = SL2_KDF,
				SL3                      = SL3_KDF
			}

			/// <summary>
			/// The KDF value occupies bits 2..3. SL3_KDF (3) becomes 0x0C in the option byte.
			/// </summary>
			public KDF kdf
			{
				get
				{
					return (KDF)((Option & 0x0C) >> 2);
				}
				set
				{
					Option &= ~0x0C;
					// For example, authenticateFirst with SL3 gives 0x01 | 0x0C = 0x0D.
					Option |= ((int)value) << 2;
				}
			}
		}

		/// <summary>
		/// Option word for the combined MIFARE Plus reads and writes: CmdResp in bits 2 and 3 and
		/// buffering in bits 14 and 15. It has no chaining flags.
		/// </summary>
		public class CombinedReadWriteMfp_Option
		{
			private int Option;
			bool first;
			bool cont;
			bool last;

			public static implicit operator CombinedReadWriteMfp_Option(int Option)
			{
				CombinedReadWriteMfp_Option op = new CombinedReadWriteMfp_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator int(CombinedReadWriteMfp_Option Option)
			{
				Option.Option &= ~0x4000;
				Option.Option &= ~0x8000;
				if(Option.first == true)
					Option.Option |= 0x8000;
				else if(Option.cont == true)
					Option.Option |= 0xC000;
				else if(Option.last == true)
					Option.Option |= 0x4000;
				// For example, command_response with setBufferFirst converts to 0x8008.
				return Option.Option;
			}

			public bool setBufferFirst
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
					if(value == true)
						cont = last = false;
				}
			}

			public bool setBufferCont
			{
				get
				{
					return cont;
				}
				set
				{
					cont = value;
					if(value == true)
						first = last = false;
				}
			}

			public bool setBufferLast
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
					if(value == true)
						first = cont = false;
				}
			}

			public enum CmdResp : byte
			{
				command              = 0x00,
				response             = 0x04,
				command_response     = 0x08,
				MFPCommand           = command,
				MFPResponse          = response,
				CommandAndResponse   = command_response
			}

			/// <summary>
			/// The value is stored unshifted in bits 2..3, which is why the enum values are already
			/// multiples of 4.
			/// </summary>
			public CmdResp commandResponse
			{
				get
				{
					return (CmdResp)(Option & 0x0C);
				}
				set
				{
					Option &= ~0x0C;
					// Clearing 0x0C first means switching from command_response to response gives
					// 0x04, not 0x0C.
					Option |= (byte)value;
				}
			}
		}

		/// <summary>
		/// Holds one card's ATQA (2 bytes), SAK and UID as parsed from the ActivateIdle reply.
		/// </summary>
		public struct ActivateIdleParams
		{
			public byte[] Atqa;
			public byte Sak;
			public byte[] Uid;
		}
		#endregion

		#region Public methods
		public Status_t Init(Bal.Generic pBal, Generic pReaderHal, KeyStore.Generic pKeyStore,
				CryptoSym.Generic pENCCrypto, CryptoSym.Generic pMACCrypto, CryptoRng.Generic pCryptoRng,
				OpMode Mode, LogicalChannel Lc)
		{
			// Each handle stays IntPtr.Zero when its component is null, so the native initializer
			// receives a null pointer in that slot.
			IntPtr pDataBalPointer = IntPtr.Zero;
			IntPtr pDataReaderHalPointer = IntPtr.Zero;
			IntPtr pDataKeyStorePointer = IntPtr.Zero;
			IntPtr pDataENCCryptoPointer = IntPtr.Zero;
			IntPtr pDataMACCryptoPointer = IntPtr.Zero;
			IntPtr pDataCryptoRngPointer = IntPtr.Zero;

			if(pBal != null)
				pDataBalPointer = pBal.m_pDataParams;
			if(pReaderHal != null)
				pDataReaderHalPointer = pReaderHal.m_pDataParams;
			if(pKeyStore != null)
				pDataKeyStorePointer = pKeyStore.m_pDataParams;
			if(pENCCrypto != null)
				pDataENCCryptoPointer = pENCCrypto.m_pDataParams;
			if(pMACCrypto != null)
				pDataMACCryptoPointer = pMACCrypto.m_pDataParams;
			if(pCryptoRng != null)
				pDataCryptoRngPointer = pCryptoRng.m_pDataParams;

			if(m_pTxBuffer.IsAllocated == true)
				m_pTxBuffer.Free();

			// One 261-byte pinned buffer is passed as both the transmit and the receive buffer.
			// Any earlier handle is freed first, so calling Init again does not leak a pin.
			m_bHalBuffer=new byte[261];

			// AddrOfPinnedObject stays valid until the handle is freed by the next Init or by the
			// finalizer.
			m_pTxBuffer = GCHandle.Alloc(m_bHalBuffer, GCHandleType.Pinned);

			// The parameter block is pinned in the constructor, so the native side may keep its
			// address across calls.
			return (Status_t)phhalHw_SamAV2_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)),
				pDataBalPointer,
				pDataReaderHalPointer,
				pDataKeyStorePointer,
				pDataENCCryptoPointer,
				pDataMACCryptoPointer,
				pDataCryptoRngPointer,
				(byte)Mode,
				(byte)Lc,
				m_pTxBuffer.AddrOfPinnedObject(),
				261,
				m_pTxBuffer.AddrOfPinnedObject(),
				261);
		}

		public Status_t DetectMode()
		{
			return (Status_t)phhalHw_SamAV2_DetectMode(ref m_DataParamsInt[0]);
		}

		/// <summary>
		/// Casts the SAM-specific identifier to the general Config type and hands it to the base
		/// SetConfig with the value unchanged.
		/// </summary>
		public Status_t SetConfig(Config wConfig, int wValue)
		{
			return base.SetConfig((BraviNor.Hal.Config)wConfig, (int)wValue);
		}

		/// <summary>
		/// The same cast for reading. pValue is whatever the base GetConfig writes.
		/// </summary>
		public Status_t GetConfig(Config wConfig, out int pValue)
		{
			return base.GetConfig((BraviNor.Hal.Config)wConfig, out pValue);
		}

		/// <summary>
		/// ProMas converts to int and is then narrowed to ushort. For example, 0x1800 sends
		/// decryption and PICC key change as disabled.
		/// </summary>
		public Status_t Cmd_SAM_DisableCrypto(DisableCrypto_ProMas ProMas)
		{
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_DisableCrypto(ref m_DataParamsInt[0], (ushort)ProMas);
		}

		/// <summary>
		/// RdKeyNo and RdKeyV are narrowed to 16 bits and MaxChainBlocks to 32 bits by plain casts,
		/// so larger values wrap.
		/// </summary>
		public Status_t Cmd_SAM_LockUnlock(LockUnlock_Mode Mode,
				int RdKeyNo, int RdKeyV,
				byte SamKeyNo, byte SamKeyV, byte UnlockKeyNo, byte UnlockKeyV, long MaxChainBlocks)
		{
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_LockUnlock(ref m_DataParamsInt[0], (byte)Mode,
					(ushort)RdKeyNo, (ushort)RdKeyV,
					SamKeyNo, SamKeyV, UnlockKeyNo, UnlockKeyV, (uint)MaxChainBlocks);
		}

		/// <summary>
		/// This overload passes a full bit mask. The HostMode overload below sends the enum byte in
		/// the same parameter.
		/// </summary>
		public Status_t Cmd_SAM_AuthenticateHost(AuthenticateHost_AuthMode AuthMode,
				int RdKeyNo, int RdKeyV, byte SamKeyNo, byte SamKeyV, byte[] DivInput)
		{
			// A ref local aliases the array element, so native writes to the block land in the
			// pinned array rather than in a copy. The same pattern repeats in the methods below.
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// A null DivInput marshals as a null pointer with length 0. A longer array has its
			// length cut to a byte.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticateHost(ref pDataParams, (byte)AuthMode,
					(ushort)RdKeyNo, (ushort)RdKeyV, SamKeyNo, SamKeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length));
		}

		/// <summary>
		/// Same native call. The enum's byte goes where the bit mask goes in the other overload.
		/// </summary>
		public Status_t Cmd_SAM_AuthenticateHost(AuthenticateHost_HostMode HostMode,
				int RdKeyNo, int RdKeyV, byte SamKeyNo, byte SamKeyV, byte[] DivInput)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticateHost(ref pDataParams, (byte)HostMode,
					(ushort)RdKeyNo, (ushort)RdKeyV, SamKeyNo, SamKeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length));
		}

		public Status_t Cmd_SAM_ActivateOfflineKey(byte KeyNo, byte KeyV, byte[] DivInput)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_ActivateOfflineKey(ref pDataParams, KeyNo, KeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length));
		}

		/// <summary>
		/// The application ID must be exactly three bytes. Anything else is refused before the
		/// native call.
		/// </summary>
		public Status_t Cmd_SAM_SelectApplication(byte[] DF_Aid)
		{
			if(DF_Aid == null || DF_Aid.Length != 3)
				return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.INVALID_DATA_PARAMS);
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_SelectApplication(ref m_DataParamsInt[0], DF_Aid);
		}

		/// <summary>
		/// The IV length travels as a byte, and a null array sends length 0.
		/// </summary>
		public Status_t Cmd_SAM_LoadInitVector(byte[] InitVector)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_LoadInitVector(ref pDataParams, InitVector,
					(byte)(InitVector == null ? 0 : InitVector.Length));
		}

		/// <summary>
		/// Option converts implicitly to its byte. A null Option throws before the call.
		/// </summary>
		public Status_t Cmd_SAM_KillAuthentication(KillAuthentication_Option Option)
		{
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_KillAuthentication(ref m_DataParamsInt[0], Option);
		}

		/// <summary>
		/// The caller chooses the challenge length, and the output array is allocated to match.
		/// </summary>
		public Status_t Cmd_SAM_GetChallenge(byte ExpL, out byte[] Rnd)
		{
			Rnd = new byte[ExpL];
			// Byte arrays are pinned for the call and passed by address, so the bytes the native
			// side writes appear in Rnd.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_GetChallenge(ref m_DataParamsInt[0], ExpL, Rnd);
		}

		public Status_t Cmd_SAM_IsoExternalAuthenticate(byte KeyNo, byte KeyV, byte[] EncRnd)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_IsoExternalAuthenticate(ref pDataParams, KeyNo, KeyV, EncRnd,
					(byte)(EncRnd == null ? 0 : EncRnd.Length));
		}

		public Status_t Cmd_SAM_IsoInternalAuthenticate(byte[] RPcd2, out byte[] pEncResp)
		{
			Status_t status;
			ushort wEncRespLength = 0;
			IntPtr pEncRespPointer = IntPtr.Zero;

			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_IsoInternalAuthenticate(ref pDataParams, RPcd2, 
					(byte)(RPcd2 == null ? 0 : RPcd2.Length),
					ref pEncRespPointer, ref wEncRespLength);

			// A failing status or a zero length leaves pEncResp null.
			pEncResp = MarshalCopy(status, pEncRespPointer, wEncRespLength);

			return status;
		}

		public Status_t Cmd_SAM_GetVersion(out byte[] Version)
		{
			// 31 bytes is the most the version reply may take. The array is trimmed to the
			// returned length whatever the status.
			Version = new byte[31];
			Status_t status;
			byte Length = 0;

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_GetVersion(ref m_DataParamsInt[0], Version, ref Length);
			// A Length left at 0 produces an empty array, not null.
			Array.Resize(ref Version, Length);
			return status;
		}

		public Status_t Cmd_SAM_Sleep()
		{
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_Sleep(ref m_DataParamsInt[0]);
		}

		public Status_t Cmd_SAM_ChangeKeyEntry(ChangeKeyEntry_Option Option, byte KeyNo,
				ChangeKeyEntry_ProMas ProMas, byte[] KeyData)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// Option and ProMas use their implicit byte conversions. KeyData's length goes as a
			// byte, which holds the 57-, 60- and 61-byte ToByteArray forms.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_ChangeKeyEntry(ref pDataParams, Option, KeyNo, ProMas,
					KeyData, (byte)(KeyData == null ? 0 : KeyData.Length));
		}

		public Status_t Cmd_SAM_GetKeyEntry(byte KeyNo, out byte[] KeyEntry)
		{
			Status_t status;
			byte KeyEntryLength = 0;

			// Sized for the longest entry of 13 bytes, then trimmed to what the module returned.
			KeyEntry = new byte[13];
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_GetKeyEntry(ref m_DataParamsInt[0], KeyNo, KeyEntry, ref KeyEntryLength);
			// Trimming to KeyEntryLength keeps only the bytes the native side reported. The
			// KeyEntry(byte[], bool) constructor reads from both ends of that array.
			Array.Resize(ref KeyEntry, KeyEntryLength);
			return status;
		}

		public Status_t Cmd_SAM_ChangeKUCEntry(ChangeKUCEntry_Option Option, byte KucNo, ChangeKUCEntry_ProMas ProMas,
				byte[] KucData)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// The KUC data length goes as a byte, so a six-byte KucEntry.ToByteArray result sends
			// 6.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_ChangeKUCEntry(ref pDataParams, Option, KucNo,
					ProMas, KucData, (byte)(KucData == null ? 0 : KucData.Length));
		}

		public Status_t Cmd_SAM_GetKUCEntry(byte KucNo, out byte[] KucEntry)
		{
			// The KUC entry is always 10 bytes, which matches what KucEntry parses.
			KucEntry = new byte[10];
			// No length comes back, so KucEntry keeps all 10 bytes whatever the status.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_GetKUCEntry(ref m_DataParamsInt[0], KucNo, KucEntry);
		}

		public Status_t Cmd_SAM_DumpSecretKey(DumpSecretKey_Crypto Crypto, byte KeyNo, byte KeyV, byte[] DivInput,
						out byte[] SecretKey)
		{
			// This is the upper bound for the dumped key. On any status other than SUCCESS, the
			// full 24-byte array comes back untrimmed.
			SecretKey = new byte[24];
			Status_t status;
			byte SecretKeyLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// Crypto is cast to a byte through its implicit conversion, carrying encryptedDump and
			// diversifiedDump.
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_DumpSecretKey(ref pDataParams, (byte)Crypto, KeyNo, KeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length), SecretKey, ref SecretKeyLength);
			if(status.Equals(Error_Gen.SUCCESS))
				Array.Resize(ref SecretKey, SecretKeyLength);
			return status;
		}

		public Status_t Cmd_SAM_DumpSessionKey(SamAV2 EncChannel, DumpSessionKey_Crypto Crypto,
				out byte[] SessionKey)
		{
			// 40 bytes is the most the call may write. The buffer is trimmed only on success.
			SessionKey = new byte[40];
			Status_t status;
			byte SessionKeyLength = 0;
			// A null encryption channel still passes a zeroed parameter block, because the native
			// signature takes the block by reference.
			if(EncChannel != null)
			{
				// EncChannel's own pinned element is passed by reference, so the native call sees
				// that instance's current state.
				status = (Status_t)phhalHw_SamAV2_Cmd_SAM_DumpSessionKey(ref m_DataParamsInt[0],
						ref EncChannel.m_DataParamsInt[0], (byte)Crypto,
						SessionKey, ref SessionKeyLength);
			}
			else
			{
				DataParams_t[] EncChannelDp = new DataParams_t[1];
				status = (Status_t)phhalHw_SamAV2_Cmd_SAM_DumpSessionKey(ref m_DataParamsInt[0],
						ref EncChannelDp[0], (byte)Crypto,
						SessionKey, ref SessionKeyLength);
			}
			if(status.Equals(Error_Gen.SUCCESS))
				Array.Resize(ref SessionKey, SessionKeyLength);
			return status;
		}

		public Status_t Cmd_SAM_DisableKeyEntry(byte KeyNo, byte[] OfflineCryptogram)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_DisableKeyEntry(ref pDataParams, KeyNo,
					OfflineCryptogram, (byte)(OfflineCryptogram == null ? 0 : OfflineCryptogram.Length));
		}

		public Status_t Cmd_SAM_VerifyMAC(Buffering_Option Option, VerifyGenerateMAC_Num Num, byte[] TxBuffer)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// The cast runs Buffering_Option's int conversion, so bits 14 and 15 are rebuilt from
			// the buffering flags before the word is narrowed to 16 bits.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_VerifyMAC(ref pDataParams, (ushort)Option, Num, TxBuffer,
					(byte)(TxBuffer == null ? 0 : TxBuffer.Length));
		}

		public Status_t Cmd_SAM_GenerateMAC(Buffering_Option Option, VerifyGenerateMAC_Num Num, byte[] TxBuffer,
				out byte[] RxBuffer)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_GenerateMAC(ref pDataParams, (ushort)Option, Num, TxBuffer,
					(byte)(TxBuffer == null ? 0 : TxBuffer.Length),
					ref RxBufferPointer, ref RxLength);
			// RxBuffer is null unless the status is one of the success codes and the length is
			// positive.
			RxBuffer = MarshalCopy(status, RxBufferPointer, RxLength);

			return status;
		}

		/// <summary>
		/// Every byte[] length below is cast to byte, so an input longer than 255 bytes is sent
		/// with a wrapped length.
		/// </summary>
		public Status_t Cmd_SAM_DecipherData(DecipherData_Option Option, byte[] TxBuffer, int LenEncInputData,
						out byte[] RxBuffer)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			// The encrypted input length travels as three little-endian bytes, so the high byte of
			// the int is dropped. For example, 70000 (0x011170) becomes 70 11 01.
			byte[] Len = new byte[3];
			Len[0] = (byte)LenEncInputData;
			Len[1] = (byte)(LenEncInputData >> 8);
			// Len[2] takes bits 16 to 23. All three bytes always go out, even when the length fits
			// in one.
			Len[2] = (byte)(LenEncInputData >> 16);
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_DecipherData(ref pDataParams, (ushort)Option, TxBuffer,
					(byte)(TxBuffer == null ? 0 : TxBuffer.Length),
					Len, ref RxBufferPointer, ref RxLength);
			RxBuffer = MarshalCopy(status, RxBufferPointer, RxLength);

			return status;
		}

		public Status_t Cmd_SAM_EncipherData(Buffering_Option Option, byte[] TxBuffer, byte Offset,
						out byte[] RxBuffer)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			// Offset is forwarded unchanged as the native bOffset byte.
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_EncipherData(ref pDataParams, (ushort)Option, TxBuffer,
					(byte)(TxBuffer == null ? 0 : TxBuffer.Length),
					Offset, ref RxBufferPointer, ref RxLength);
			RxBuffer = MarshalCopy(status, RxBufferPointer, RxLength);

			return status;
		}

		public Status_t Cmd_SAM_DecipherOfflineData(Buffering_Option Option, byte[] TxBuffer,
						out byte[] RxBuffer)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_DecipherOfflineData(ref pDataParams, (ushort)Option, TxBuffer,
					(byte)(TxBuffer == null ? 0 : TxBuffer.Length),
					ref RxBufferPointer, ref RxLength);
			RxBuffer = MarshalCopy(status, RxBufferPointer, RxLength);

			return status;
		}

		public Status_t Cmd_SAM_EncipherOfflineData(Buffering_Option Option, byte[] TxBuffer,
						out byte[] RxBuffer)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_EncipherOfflineData(ref pDataParams, (ushort)Option, TxBuffer,
					(byte)(TxBuffer == null ? 0 : TxBuffer.Length),
					ref RxBufferPointer, ref RxLength);
			RxBuffer = MarshalCopy(status, RxBufferPointer, RxLength);

			return status;
		}

		public Status_t Cmd_PKI_GenerateKeyPair(PKIGenerateKey_Option Option,
						byte PKI_KeyNo, PKI_KeyEntry.PKI_Set PKI_Set,
						byte PKI_KeyNoCEK, byte PKI_KeyVCEK,
						byte PKI_RefNoKUC, int PKI_NLen, int PKI_eLen, byte[] PKI_e)
		{
			// PKI_Set converts to int and is then narrowed to 16 bits. NLen and eLen wrap above
			// 65535.
			return(Status_t)phhalHw_SamAV2_Cmd_PKI_GenerateKeyPair(ref m_DataParamsInt[0], (byte)Option,
				PKI_KeyNo, (ushort)PKI_Set, PKI_KeyNoCEK, PKI_KeyVCEK, PKI_RefNoKUC,
				(ushort)PKI_NLen, (ushort)PKI_eLen, PKI_e);
		}

		public Status_t Cmd_PKI_ExportPrivateKey(Buffering_Option Option, byte PKI_KeyNo, out byte[] KeyEntry)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;

			status = (Status_t)phhalHw_SamAV2_Cmd_PKI_ExportPrivateKey(ref m_DataParamsInt[0], (ushort)Option, PKI_KeyNo, ref RxBufferPointer, ref RxLength);
			// A null KeyEntry means a failing status or an empty reply.
			byte [] kE = MarshalCopy(status, RxBufferPointer, RxLength);
			KeyEntry = kE;

			return status;
		}

		public Status_t Cmd_PKI_ExportPublicKey(Buffering_Option Option, byte PKI_KeyNo, out byte[] KeyEntry)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			
			status = (Status_t)phhalHw_SamAV2_Cmd_PKI_ExportPublicKey(ref m_DataParamsInt[0], (ushort)Option, PKI_KeyNo, ref RxBufferPointer, ref RxLength);
			byte[] kE = MarshalCopy(status, RxBufferPointer, RxLength);
			KeyEntry = kE;
			
			return status;
		}

		public Status_t Cmd_PKI_SendSignature(out byte[] Signature)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;

			RxLength = 0;
			status = (Status_t)phhalHw_SamAV2_Cmd_PKI_SendSignature(ref m_DataParamsInt[0], ref RxBufferPointer, ref
				RxLength);
			Signature = MarshalCopy(status, RxBufferPointer, RxLength);
			
			return status;
		}

		public Status_t Cmd_PKI_UpdateKeyEntries(byte NoOfKeyEntries, PKI_HashAlgorithm HashingAlg,
				byte PKI_KeyNo_Enc, byte PKI_KeyNo_Sign, byte[] KeyFrame)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// KeyFrame's length goes as a 16-bit word, so frames up to 65535 bytes keep their
			// length.
			return (Status_t)phhalHw_SamAV2_Cmd_PKI_UpdateKeyEntries(ref pDataParams, NoOfKeyEntries,
				(byte)HashingAlg, PKI_KeyNo_Enc, PKI_KeyNo_Sign, KeyFrame,
				(ushort)(KeyFrame == null ? 0 : KeyFrame.Length));
		}

		public Status_t Cmd_PKI_GenerateSignature(PKI_HashAlgorithm bHashingAlg, byte PKI_KeyNo, byte[] HashMsgData)
		{
			byte HashMsgLength = 0;
			if(HashMsgData != null)
			{
				// The hash data length is cut to a byte. A null array sends 0.
				HashMsgLength = (byte)HashMsgData.Length;
			}
			return (Status_t)phhalHw_SamAV2_Cmd_PKI_GenerateSignature(ref m_DataParamsInt[0], (byte)bHashingAlg,
				PKI_KeyNo, HashMsgData, HashMsgLength);
		}

		/// <summary>
		/// Buffering_Option's layout plus firstFrame at bit 0x04.
		/// </summary>
		public class PKI_GenerateHash_Option
		{
			private int Option;
			bool first;
			bool cont;
			bool last;

			public static implicit operator PKI_GenerateHash_Option(int Option)
			{
				PKI_GenerateHash_Option op = new PKI_GenerateHash_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator int(PKI_GenerateHash_Option Option)
			{
				Option.Option &= ~0x4000;
				Option.Option &= ~0x8000;
				if(Option.first == true)
					Option.Option |= 0x8000;
				else if(Option.cont == true)
					Option.Option |= 0xC000;
				else if(Option.last == true)
					Option.Option |= 0x4000;
				return Option.Option;
			}

			public bool setTXChaining
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool setRXChaining
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool setBufferFirst
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
					if(value == true)
						cont = last = false;
				}
			}

			public bool setBufferCont
			{
				get
				{
					return cont;
				}
				set
				{
					cont = value;
					if(value == true)
						first = last = false;
				}
			}

			public bool setBufferLast
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
					if(value == true)
						first = cont = false;
				}
			}

			/// <summary>
			/// For example, firstFrame with setBufferFirst converts to 0x8004.
			/// </summary>
			public bool firstFrame
			{
				get
				{
					if((Option & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x04;
					else
						Option &= ~0x04;
				}
			}
		}

		public Status_t Cmd_PKI_GenerateHash(PKI_GenerateHash_Option Option, PKI_HashAlgorithm HashingAlg, long MsgLength,
				byte[] TxBuffer, out byte[] Hash)
		{
			// 32 bytes fits the longest hash here, SHA-256. It is trimmed to the returned length.
			Hash = new byte[32];
			Status_t status;
			byte HashLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			// MsgLength is narrowed to 32 bits and the chunk length to 16. HashingAlg goes as its
			// enum byte.
			status = (Status_t)phhalHw_SamAV2_Cmd_PKI_GenerateHash(ref pDataParams, (ushort)Option, (byte)HashingAlg, (uint)MsgLength,
					TxBuffer, (ushort)(TxBuffer == null ? 0 : TxBuffer.Length), Hash, ref HashLength);
			// Hash keeps only HashLength bytes on every status.
			Array.Resize(ref Hash, HashLength);

			return status;
		}

		public Status_t Cmd_PKI_VerifySignature(byte PKI_KeyNo, PKI_HashAlgorithm HashingAlg,
				byte[] HashData, byte[] Signature)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// HashData's length goes as a byte, while Signature's goes as a 16-bit word.
			return (Status_t)phhalHw_SamAV2_Cmd_PKI_VerifySignature(ref pDataParams, PKI_KeyNo,
				(byte)HashingAlg, HashData, (byte)(HashData == null ? 0 : HashData.Length),
				Signature, (ushort)(Signature == null ? 0 : Signature.Length));
		}

		/// <summary>
		/// importSettingsOnly is bit 0x01 of the option byte.
		/// </summary>
		public class PKI_ImportKey_Option
		{
			private int Option;
			public static implicit operator PKI_ImportKey_Option(byte Option)
			{
				PKI_ImportKey_Option op = new PKI_ImportKey_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(PKI_ImportKey_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool importSettingsOnly
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}
		}

		/// <summary>
		/// The native call needs dP, dQ and iPQ at exactly P or Q length. They are left-padded
		/// here, and any part longer than its modulus half is refused. Without private parts, empty
		/// arrays and zero P and Q lengths are sent instead.
		/// </summary>
		public Status_t Cmd_PKI_ImportKey(PKI_ImportKey_Option Option, byte PKI_KeyNo, PKI_KeyEntry key)
		{
			// A null key throws at the first field access rather than returning a status.
			ushort NLen, eLen, PLen, QLen;
			byte[] dP, dQ, iPQ;

			// Missing N or e is reported as a parameter error before any length is read.
			if(key.N == null || key.e == null)
			{
				return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.PARAMETER_OVERFLOW);
			}
			NLen = (ushort) (key.N == null ? 0 : key.N.Length);
			eLen = (ushort) (key.e == null ? 0 : key.e.Length);
			// PLen and QLen are 0 whenever privateKeyIncluded is false, even if P and Q are
			// filled.
			PLen = (ushort) (key.PKISet.privateKeyIncluded && key.P != null ? key.P.Length : 0);
			QLen = (ushort) (key.PKISet.privateKeyIncluded && key.Q != null ? key.Q.Length : 0);
			dP = new byte[0];
			dQ = new byte[0];
			iPQ = new byte[0];
			if(key.PKISet.privateKeyIncluded)
			{
				if(key.P == null || key.Q == null || key.DP == null || key.DQ == null || key.IPQ == null)
				{
					return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.PARAMETER_OVERFLOW);
				}
				if(key.DP.Length > key.P.Length || key.DQ.Length > key.Q.Length || key.IPQ.Length > key.Q.Length)
				{
					return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.PARAMETER_OVERFLOW);
				}
				dP = new byte[key.P.Length];
				// For example, a 64-byte P with a 63-byte DP copies DP at offset 1, leaving one
				// leading zero.
				Array.Copy(key.DP, 0, dP, key.P.Length - key.DP.Length, key.DP.Length);
				dQ = new byte[key.Q.Length];
				Array.Copy(key.DQ, 0, dQ, key.Q.Length - key.DQ.Length, key.DQ.Length);
				iPQ = new byte[key.Q.Length];
				Array.Copy(key.IPQ, 0, iPQ, key.Q.Length - key.IPQ.Length, key.IPQ.Length);
			}
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// For a public-only key, P and Q go as null pointers, while dP, dQ and iPQ go as empty
			// arrays.
			return (Status_t)phhalHw_SamAV2_Cmd_PKI_ImportKey(ref pDataParams, (byte)Option,
				PKI_KeyNo, (ushort)key.PKISet, key.KeyNoCEK, key.KeyVCEK, key.RefNoKUC,
				NLen, eLen, PLen, QLen,
				key.N, key.e, key.PKISet.privateKeyIncluded ? key.P : null, key.PKISet.privateKeyIncluded ? key.Q : null, dP, dQ, iPQ);
		}

		public Status_t Cmd_SAM_AuthenticateMfp_Part1(AuthenticateMFP_Option Option, byte KeyNo, byte KeyV,
				byte[] RndB, byte[] DivInput, out byte[] RndARndB)
		{
			// 40 bytes is the most the first part may return.
			RndARndB = new byte[40];
			Status_t status;
			byte RndARndBLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticateMfp_Part1(ref pDataParams, Option,
					KeyNo, KeyV, RndB, DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
					RndARndB, ref RndARndBLength);
			// The first part of the MIFARE Plus authentication ends with chaining status. The
			// output is trimmed only then; otherwise the 40-byte buffer is returned untrimmed.
			if(status.Equals(Error_Gen.SUCCESS_CHAINING))
				Array.Resize(ref RndARndB, RndARndBLength);
			return status;
		}

		/// <summary>
		/// PdCap and PcdCap are six bytes each and are filled in place. No length comes back, so
		/// they stay six bytes.
		/// </summary>
		public Status_t Cmd_SAM_AuthenticateMfp_Part2(byte[] EncData, out byte[] PdCap, out byte[] PcdCap)
		{
			PdCap = new byte[6];
			PcdCap = new byte[6];
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticateMfp_Part2(ref pDataParams,
					EncData, (byte)(EncData == null ? 0 : EncData.Length), PdCap, PcdCap);
		}

		public Status_t Cmd_SAM_CombinedReadMfp(CombinedReadWriteMfp_Option Option, byte[] Data, out byte[] Output)
		{
			Status_t status;
			ushort OutputLength = 0;
			IntPtr Buffer = IntPtr.Zero;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];

			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_CombinedReadMfp(ref pDataParams, (ushort)Option, Data,
					(byte)(Data == null ? 0 : Data.Length), ref Buffer, ref OutputLength);
			// Output is null unless the status is a success code and the length is positive.
			Output = MarshalCopy(status, Buffer, OutputLength);
			return status;
		}

		public Status_t Cmd_SAM_CombinedWriteMfp(CombinedReadWriteMfp_Option Option, byte[] Data, out byte[] Output)
		{
			Status_t status;
			ushort OutputLength = 0;
			IntPtr Buffer = IntPtr.Zero;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// This option is cast to ushort, so the buffering bits 14 and 15 are carried.
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_CombinedWriteMfp(ref pDataParams, (ushort)Option, Data,
					(byte)(Data == null ? 0 : Data.Length),
					ref Buffer, ref OutputLength);
			Output = MarshalCopy(status, Buffer, OutputLength);
			return status;
		}

		public Status_t Cmd_SAM_ChangeKeyMfp_Part1(ChangeKeyMfp_Cmd Cmd, int BlockNo,
				byte KeyNo, byte KeyV,
				byte[] DivInput, out byte[] Output)
		{
			Status_t status;
			ushort OutputLength = 0;
			IntPtr Buffer = IntPtr.Zero;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// BlockNo is narrowed to 16 bits. The command byte comes from ChangeKeyMfp_Cmd.
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_ChangeKeyMfp_Part1(ref pDataParams, (byte)Cmd,
					(ushort)BlockNo, KeyNo, KeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
					ref Buffer, ref OutputLength);
			Output = MarshalCopy(status, Buffer, OutputLength);
			return status;
		}

		public Status_t Cmd_SAM_ChangeKeyMfp_Part2(byte[] DataIn)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_ChangeKeyMfp_Part2(ref pDataParams, DataIn,
				(byte)(DataIn == null ? 0 : DataIn.Length));
		}

		public Status_t Cmd_SAM_VirtualCardSupportMfp(Buffering_Option Option, byte[] Data,
				byte[] PcdCapabilities, out byte[] SupportedCardInfo)
		{
			Status_t status;
			ushort SupportedCardInfoLength = 0;
			IntPtr Buffer = IntPtr.Zero;
			SupportedCardInfo = null;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_VirtualCardSupportMfp(ref pDataParams,
					(ushort)Option, Data, (byte)(Data == null ? 0 : Data.Length), PcdCapabilities,
					(byte)(PcdCapabilities == null ? 0 : PcdCapabilities.Length), ref Buffer, ref SupportedCardInfoLength);
			// SupportedCardInfo stays null on a failing status or an empty reply.
			SupportedCardInfo = MarshalCopy(status, Buffer, SupportedCardInfoLength);
			return status;
		}

		public Status_t Cmd_SAM_SelectVirtualCardMfp(byte KeyNo, byte KeyV,
				byte[] RndQ, byte[] DivInput, out byte[] Mac)
		{
			// Filled in place by the native call. RndQ goes without a length.
			Mac = new byte[8];
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_SelectVirtualCardMfp(ref pDataParams, KeyNo, KeyV,
				RndQ, DivInput, (byte)(DivInput == null ? 0 : DivInput.Length), Mac);
		}

		public Status_t Cmd_SAM_ProximityCheckMfp_Part1(byte KeyNo, byte KeyV, byte Ppse,
				byte[] RndRC, byte[] DivInput, out byte[] Mac)
		{
			// RndRC is passed as the native pRndQ parameter without a length. Mac is an 8-byte
			// output.
			Mac = new byte[8];
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_ProximityCheckMfp_Part1(ref pDataParams, KeyNo, KeyV,
				Ppse, RndRC, DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
				Mac);
		}

		public Status_t Cmd_SAM_ProximityCheckMfp_Part2(byte[] Mac)
		{
			// Mac is sent as input here, without a length.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_ProximityCheckMfp_Part2(ref m_DataParamsInt[0],
				Mac);
		}

		/// <summary>
		/// Option byte for Cmd_SAM_AuthenticateMifare_Part1, with useKeyDiversification as bit
		/// 0x01.
		/// </summary>
		public class AuthenticateMifare_Option
		{
			private int Option;
			public static implicit operator AuthenticateMifare_Option(byte Option)
			{
				AuthenticateMifare_Option op = new AuthenticateMifare_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(AuthenticateMifare_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool useKeyDiversification
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}
		}

		public Status_t Cmd_SAM_AuthenticateMifare_Part1(AuthenticateMifare_Option Option, byte[] Uid,
				byte KeyNoM, byte KeyVM, byte KeyType, byte BlockNo,
				byte[] RndB, byte DivBlockNo,
				out byte[] TokenAB)
		{

			// The token is 9 bytes, as the native call writes.
			TokenAB = new byte[9];
			Status_t status;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticateMifare_Part1(ref pDataParams, Option, Uid,
					KeyNoM, KeyVM, KeyType, BlockNo, 
					RndB,
					DivBlockNo,
					TokenAB);
			// The token is kept only on chaining status, which marks the first part as complete.
			// Any other status returns null.
			if(!status.Equals(Error_Gen.SUCCESS_CHAINING))
				TokenAB = null;
			return status;
		}

		public Status_t Cmd_SAM_AuthenticateMifare_Part2(byte[] TokenAB)
		{
			// A null TokenAB marshals as a null pointer.
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticateMifare_Part2(ref m_DataParamsInt[0], TokenAB);
		}

		/// <summary>
		/// retrieveKey is 0x01, diversifyKeyA 0x02, diversifyKeyB 0x04 and retrieveEncrypted 0x08.
		/// retrieveKey with retrieveEncrypted gives 0x09.
		/// </summary>
		public class ChangeKeyMifare_Option
		{
			private int Option;
			public static implicit operator ChangeKeyMifare_Option(byte Option)
			{
				ChangeKeyMifare_Option op = new ChangeKeyMifare_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(ChangeKeyMifare_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool retrieveKey
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool diversifyKeyA
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool diversifyKeyB
			{
				get
				{
					if((Option & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x04;
					else
						Option &= ~0x04;
				}
			}

			public bool retrieveEncrypted
			{
				get
				{
					if((Option & 0x08) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x08;
					else
						Option &= ~0x08;
				}
			}
		}

		public Status_t Cmd_SAM_ChangeKeyMifare(ChangeKeyMifare_Option Option,
				byte KeyNoM, byte KeyVM_KeyVMA, byte KeyAorB_KeyVMB,
				byte[] AccessConditions, byte[] Uid, byte DivBlockNo, out byte[] KeyData)
		{
			// 21 bytes is the largest key data reply. It is trimmed only on success.
			KeyData = new byte[21];
			byte KeyDataLength = 0;
			Status_t status = (Status_t)phhalHw_SamAV2_Cmd_SAM_ChangeKeyMifare(ref m_DataParamsInt[0], 
				Option, KeyNoM, KeyVM_KeyVMA, KeyAorB_KeyVMB, AccessConditions, Uid, DivBlockNo,
				KeyData, ref KeyDataLength);
			if(status.Equals(Error_Gen.SUCCESS))
				Array.Resize(ref KeyData, KeyDataLength);
			return status;
		}

		/// <summary>
		/// Bit 0x04 has no property. A byte that has it set keeps it through both conversions.
		/// </summary>
		public class AuthenticatePICC_AuthMode
		{
			private int Option;
			public static implicit operator AuthenticatePICC_AuthMode(byte Option)
			{
				AuthenticatePICC_AuthMode op = new AuthenticatePICC_AuthMode();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(AuthenticatePICC_AuthMode Option)
			{
				return (byte)Option.Option;
			}

			public bool useDiversification
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool selectionByDesfireKeyNo
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool useOneDiversificationEncRound
			{
				get
				{
					if((Option & 0x08) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x08;
					else
						Option &= ~0x08;
				}
			}

			public bool useNewDiversification
			{
				get
				{
					if((Option & 0x10) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x10;
					else
						Option &= ~0x10;
				}
			}
		}

		public Status_t Cmd_SAM_AuthenticatePICC_Part1(AuthenticatePICC_AuthMode AuthMode, byte KeyNo, byte KeyV,
				byte[] EncRndB, byte[] DivInput, out byte[] EncRndAB)
		{
			// Trimmed to the returned length even on failure, where the length stays 0.
			EncRndAB = new byte[32];
			Status_t status;
			byte EncRndABLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticatePICC_Part1(ref pDataParams, 
					AuthMode, KeyNo, KeyV, EncRndB,
					(byte)(EncRndB == null ? 0 : EncRndB.Length), DivInput,
					(byte)(DivInput == null ? 0 : DivInput.Length), EncRndAB, ref EncRndABLength);
			Array.Resize(ref EncRndAB, EncRndABLength);
			return status;
		}

		public Status_t Cmd_SAM_AuthenticatePICC_Part2(byte[] EncRndA)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_AuthenticatePICC_Part2(ref pDataParams,
					EncRndA, (byte)(EncRndA == null ? 0 : EncRndA.Length));
		}

		public Status_t Cmd_SAM_IsoAuthenticatePICC_Part1(AuthenticatePICC_AuthMode AuthMode,
				byte KeyNo, byte KeyV, byte[] RndCard, byte[] DivInput,
				out byte[] EncRnd)
		{
			// 48 bytes is the most the ISO first part may return. It is trimmed unconditionally.
			EncRnd = new byte[48];
			Status_t status;
			byte EncDataLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_IsoAuthenticatePICC_Part1(ref pDataParams, AuthMode,
					KeyNo, KeyV, RndCard,
					(byte)(RndCard == null ? 0 : RndCard.Length), DivInput,
					(byte)(DivInput == null ? 0 : DivInput.Length), EncRnd, ref EncDataLength);
			Array.Resize(ref EncRnd, EncDataLength);
			return status;
		}

		public Status_t Cmd_SAM_IsoAuthenticatePICC_Part2(byte[] Rnd)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_SAM_IsoAuthenticatePICC_Part2(ref pDataParams, Rnd,
					(byte)(Rnd == null ? 0 : Rnd.Length));
		}

		/// <summary>
		/// Six flags from 0x01 to 0x20. diversifyNewKey with diversifyCurrentKey gives 0x06.
		/// </summary>
		public class ChangeKeyPICC_KeyCompMeth
		{
			private int Option;
			public static implicit operator ChangeKeyPICC_KeyCompMeth(byte Option)
			{
				ChangeKeyPICC_KeyCompMeth op = new ChangeKeyPICC_KeyCompMeth();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(ChangeKeyPICC_KeyCompMeth Option)
			{
				return (byte)Option.Option;
			}

			public bool useNewKeyOnly
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}
			public bool diversifyNewKey
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool diversifyCurrentKey
			{
				get
				{
					if((Option & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x04;
					else
						Option &= ~0x04;
				}
			}

			public bool oneDivEncRoundNewKey
			{
				get
				{
					if((Option & 0x08) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x08;
					else
						Option &= ~0x08;
				}
			}

			public bool oneDivEncRoundCurrentKey
			{
				get
				{
					if((Option & 0x10) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x10;
					else
						Option &= ~0x10;
				}
			}

			public bool useNewDiversification
			{
				get
				{
					if((Option & 0x20) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x20;
					else
						Option &= ~0x20;
				}
			}
		}

		/// <summary>
		/// Bit 0x08 has no property. Both this class and DESFireChangeKeyPICC_Cfg put the key
		/// number in the low three bits.
		/// </summary>
		public class ChangeKeyPICC_Cfg
		{
			private int Option;
			public static implicit operator ChangeKeyPICC_Cfg(byte Option)
			{
				ChangeKeyPICC_Cfg op = new ChangeKeyPICC_Cfg();
				op.Option = Option;
				return op;
			}
			
			public static implicit operator byte(ChangeKeyPICC_Cfg Option)
			{
				return (byte)Option.Option;
			}

			/// <summary>
			/// Only three bits are kept, so a key number of 9 is stored as 1.
			/// </summary>
			public byte desfireKeyNo
			{
				get
				{
					return (byte)(Option & 0x07);
				}
				set
				{
					Option &= ~0x07;
					Option |= (byte)(value & 0x07);
				}
			}
			/// <summary>
			/// For example, DESFire key 2 with changeMasterKey gives 0x12.
			/// </summary>
			public bool changeMasterKey
			{
				get
				{
					if((Option & 0x10) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x10;
					else
						Option &= ~0x10;
				}
			}
		}

		public Status_t Cmd_SAM_ChangeKeyPICC(ChangeKeyPICC_KeyCompMeth KeyCompMeth, ChangeKeyPICC_Cfg Cfg,
				byte KeyNoCurrent, byte KeyVCurrent,
				byte KeyNoNew, byte KeyVNew,
				byte[] DivInput, out byte[] EncStream)
		{
			// Trimmed to the returned length on any status, so a failure yields an empty array.
			EncStream = new byte[32];
			Status_t status;
			byte EncStreamLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_SAM_ChangeKeyPICC(ref pDataParams, 
					KeyCompMeth, Cfg,
					KeyNoCurrent, KeyVCurrent,
					KeyNoNew, KeyVNew,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
					EncStream, ref EncStreamLength);
			Array.Resize(ref EncStream, EncStreamLength);
			return status;
		}

		public Status_t Cmd_RC_ReadRegister(byte[] RegAddress, out byte[] Value)
		{
			// The reply array is sized one byte per register address, so a null address array
			// throws here.
			Value = new byte[RegAddress.Length];
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_RC_ReadRegister(ref pDataParams, RegAddress,
					(byte)(RegAddress == null ? 0 : RegAddress.Length), Value);
		}

		public Status_t Cmd_RC_WriteRegister(byte[] Data)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_RC_WriteRegister(ref pDataParams, Data,
					(byte)(Data == null ? 0 : Data.Length));
		}

		public Status_t Cmd_RC_RFControl(int Time)
		{
			// Time is narrowed to 16 bits, so 70000 becomes 4464.
			return (Status_t)phhalHw_SamAV2_Cmd_RC_RFControl(ref m_DataParamsInt[0], (ushort)Time);
		}

		public Status_t Cmd_RC_Init(byte LoadReg)
		{
			return (Status_t)phhalHw_SamAV2_Cmd_RC_Init(ref m_DataParamsInt[0], LoadReg);
		}

		public Status_t Cmd_RC_LoadRegisterValueSet(byte StoreReg, byte[] Data)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_RC_LoadRegisterValueSet(ref pDataParams, StoreReg,
					Data, (byte)(Data == null ? 0 : Data.Length));
		}

		public Status_t Cmd_X_ISO14443_3_RequestA_Wakeup(byte ReqaWakeupCode, out byte[] Atqa)
		{
			// The ATQA is two bytes, filled in place.
			Atqa = new byte[2];
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_3_RequestA_Wakeup(ref m_DataParamsInt[0],
					ReqaWakeupCode, Atqa);
		}

		public Status_t Cmd_X_ISO14443_3_AnticollisionSelect(byte[] SelCodes, out byte Sak, out byte[] Uid)
		{
			// Ten bytes is the capacity the native call writes into, since there is no capacity
			// argument.
			Uid = new byte[10];
			Status_t status;
			byte UidLength = 0;
			// A ref argument must be definitely assigned, so Sak is zeroed before the call.
			Sak = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_3_AnticollisionSelect(ref pDataParams, SelCodes,
					(byte)(SelCodes == null ? 0 : SelCodes.Length), ref Sak, Uid, ref UidLength);
			// An incomplete UID is still returned trimmed so the caller can continue the cascade.
			// Other errors leave the 10-byte buffer as it is.
			if(status.Equals(Error_Gen.SUCCESS) ||
					status.Equals(Error.ISO_UID_INCOMPLETE))
				Array.Resize(ref Uid, UidLength);
			return status;
		}

		/// <summary>
		/// applyAtqaFilter is 0x01, applySakFilter 0x02 and applyTime 0x04. All three together give
		/// 0x07.
		/// </summary>
		public class ActivateIdle_Option
		{
			private int Option;
			public static implicit operator ActivateIdle_Option(byte Option)
			{
				ActivateIdle_Option op = new ActivateIdle_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(ActivateIdle_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool applyAtqaFilter
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}

			public bool applySakFilter
			{
				get
				{
					if((Option & 0x02) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x02;
					else
						Option &= ~0x02;
				}
			}

			public bool applyTime
			{
				get
				{
					if((Option & 0x04) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x04;
					else
						Option &= ~0x04;
				}
			}
		}

		public Status_t Cmd_X_ISO14443_3_ActivateIdle(ActivateIdle_Option Option, byte NumCards, int Time,
				byte[] AtqaIn, byte[] SakIn,
				out ActivateIdleParams[] CardInfo)
		{
			Status_t status;
			IntPtr Buffer = IntPtr.Zero;
			ushort BufferLength = 0;

			// Time is narrowed to 16 bits.
			status = (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_3_ActivateIdle(ref m_DataParamsInt[0],
					Option, NumCards, (ushort)Time,
					AtqaIn, SakIn, ref Buffer, ref BufferLength);
			// The reply is parsed only on plain success with a non-empty buffer; any other outcome
			// yields an empty array, never null. With one card the reply is ATQA(2), SAK(1), UID
			// length(1), UID. With more than one card a leading count byte comes first and each
			// card record follows in that same shape.
			if(BufferLength > 0 && status.Equals(Error_Gen.SUCCESS))
			{
				byte[] b = new byte[BufferLength];
				Marshal.Copy(Buffer, b, 0, (int)BufferLength);
				// For more than one card the array size comes from the count byte the module
				// returned, not from NumCards. A request for 3 cards that found 2 gives two
				// entries.
				if(NumCards > 1)
					CardInfo = new ActivateIdleParams[b[0]];
				else
					CardInfo = new ActivateIdleParams[NumCards];
				// With one card there is no count byte. The UID length sits at offset 3, so a
				// 7-byte UID fills offsets 4 to 10.
				if(NumCards == 1)
				{
					CardInfo[0].Atqa = new byte[2];
					Array.Copy(b, CardInfo[0].Atqa, 2);
					CardInfo[0].Sak = b[2];
					CardInfo[0].Uid = new byte[b[3]];
					Array.Copy(b, 4, CardInfo[0].Uid, 0, b[3]);
				}
				else
				{
					// Starts at 1 to step over the leading count byte. Each record then takes 4 +
					// UID length bytes, so two cards with 4-byte UIDs sit at offsets 1 and 9.
					UInt32 iter = 1;
					for(int i = 0; i < b[0]; i++)
					{
						CardInfo[i].Atqa = new byte[2];
						Array.Copy(b, iter, CardInfo[i].Atqa, 0, 2);
						CardInfo[i].Sak = b[iter + 2];
						CardInfo[i].Uid = new byte[b[iter + 3]];
						Array.Copy(b, iter + 4, CardInfo[i].Uid, 0, b[iter + 3]);
						iter += (UInt32)(4 + CardInfo[i].Uid.Length);
					}
				}
			}
			else
				CardInfo = new ActivateIdleParams[0];
			return status;
		}

		public Status_t Cmd_X_ISO14443_3_ActivateWakeUp(byte[] Uid)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_3_ActivateWakeUp(ref pDataParams, Uid,
					(byte)(Uid == null ? 0 : Uid.Length));
		}

		public Status_t Cmd_X_ISO14443_3_HaltA()
		{
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_3_HaltA(ref m_DataParamsInt[0]);
		}

		public Status_t Cmd_X_ISO14443_3_TransparentExchange(byte[] TxBuffer, byte TxBitLength,
						out byte[] RxBuffer, out byte RxBitLength)
		{
			Status_t status;
			IntPtr RxBufferPointer = IntPtr.Zero;
			ushort RxLength = 0;
			// Zeroed first because it is passed by reference. TxBuffer's length goes in bytes,
			// with TxBitLength as a separate count.
			RxBitLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_3_TransparentExchange(ref pDataParams,
					TxBuffer, (byte)(TxBuffer == null ? 0 : TxBuffer.Length), TxBitLength, ref RxBufferPointer,
					ref RxLength, ref RxBitLength);
			// RxBuffer is null unless the status is a success code and the length is positive.
			RxBuffer = MarshalCopy(status, RxBufferPointer, RxLength);
			return status;
		}

		public Status_t Cmd_X_ISO14443_4_RATS_PPS(byte CidIn, byte DsiIn, byte DriIn,
						out byte CidOut, out byte DsiOut, out byte DriOut, out byte[] Ats)
		{
			Ats = new byte[256];
			// The three out values start at 0 because they are passed by reference, so each is
			// defined even when the native side leaves it unwritten.
			CidOut = 0;
			DsiOut = 0;
			DriOut = 0;
			Status_t status = (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_4_RATS_PPS(ref m_DataParamsInt[0],
					CidIn, DsiIn, DriIn,
					ref CidOut, ref DsiOut, ref DriOut, Ats);
			// The first ATS byte holds the ATS length including itself, so the 256-byte buffer is
			// cut to that length. On failure Ats is null.
			if(status.Equals(Error_Gen.SUCCESS))
				Array.Resize(ref Ats, Ats[0]);
			else
				Ats = null;
			return status;
		}

		public Status_t Cmd_X_ISO14443_4_Init(byte Cid, byte Dri, byte Dsi, byte Fwi, byte Fsci)
		{
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_4_Init(ref m_DataParamsInt[0], Cid, Dri, Dsi,
						Fwi, Fsci);
		}

		public Status_t Cmd_X_ISO14443_4_Exchange(Buffering_Option Option, byte[] AppDataIn, out byte[] AppDataOut)
		{
			Status_t status;
			ushort AppDataOutLength = 0;
			IntPtr AppDataOutPointer = IntPtr.Zero;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_4_Exchange(ref pDataParams,
					(ushort)Option, AppDataIn, (byte)(AppDataIn == null ? 0 : AppDataIn.Length),
					ref AppDataOutPointer, ref AppDataOutLength);
			// AppDataOut is null unless the status is a success code and the length is positive.
			AppDataOut = MarshalCopy(status, AppDataOutPointer, AppDataOutLength);
			return status;
		}

		public Status_t Cmd_X_ISO14443_4_PresenceCheck()
		{
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_4_PresenceCheck(ref m_DataParamsInt[0]);
		}

		/// <summary>
		/// Byte for Cmd_X_ISO14443_4_Deselect, with forceFreeing as bit 0x01.
		/// </summary>
		public class Deselect_FreeCid
		{
			private int Option;
			public static implicit operator Deselect_FreeCid(byte Option)
			{
				Deselect_FreeCid op = new Deselect_FreeCid();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(Deselect_FreeCid Option)
			{
				return (byte)Option.Option;
			}

			public bool forceFreeing
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}
		}

		public Status_t Cmd_X_ISO14443_4_Deselect(Deselect_FreeCid FreeCid)
		{
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_4_Deselect(ref m_DataParamsInt[0], FreeCid);
		}

		public Status_t Cmd_X_ISO14443_4_FreeCid(byte[] Cid)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_X_ISO14443_4_FreeCid(ref pDataParams, Cid,
					(byte)(Cid == null ? 0 : Cid.Length));
		}
		
		public Status_t Cmd_MfAuthenticate(MfAuthenticate_Option Option, byte[] Uid,
				byte KeyNoM, byte KeyVM, byte KeyType,
				byte AuthBlockNo, byte DivBlockNo)
		{
			// MIFARE Classic authentication here accepts only a 4-byte UID. A null UID throws
			// instead of returning a status.
			if(Uid.Length != 4)
				return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.INVALID_DATA_PARAMS);
			return (Status_t)phhalHw_SamAV2_Cmd_MfAuthenticate(ref m_DataParamsInt[0], Option, Uid, KeyNoM,
					KeyVM, KeyType, AuthBlockNo, DivBlockNo);
		}

		public Status_t Cmd_MfRead(MfRead_Option Option, byte[] Blocks, out byte[] Data)
		{
			Status_t status;
			ushort DataLength = 0;
			IntPtr DataPointer = IntPtr.Zero;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_MfRead(ref pDataParams, Option, Blocks,
					(byte)(Blocks == null ? 0 : Blocks.Length), ref DataPointer, ref DataLength);
			Data = MarshalCopy(status, DataPointer, DataLength);
			return status;
		}

		public Status_t Cmd_MfWrite(MfWrite_Option Option, byte[] Data)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// MfWrite_Option's conversion rebuilds the buffering bits before the narrowing. A null
			// Option throws.
			return (Status_t)phhalHw_SamAV2_Cmd_MfWrite(ref pDataParams, (ushort)Option, Data,
					(byte)(Data == null ? 0 : Data.Length));
		}

		public Status_t Cmd_MfValueWrite(byte[] pBlocks)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// The block list length goes as a byte, and a null list sends 0.
			return (Status_t)phhalHw_SamAV2_Cmd_MfValueWrite(ref pDataParams, pBlocks,
					(byte)(pBlocks == null ? 0 : pBlocks.Length));
		}

		public Status_t Cmd_MfIncrement(byte[] pBlocks)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfIncrement(ref pDataParams, pBlocks,
				(byte)(pBlocks == null ? 0 : pBlocks.Length));
		}

		public Status_t Cmd_MfDecrement(byte[] pBlocks)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfDecrement(ref pDataParams, pBlocks,
				(byte)(pBlocks == null ? 0 : pBlocks.Length));
		}

		public Status_t Cmd_MfRestore(byte[] pBlocks)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfRestore(ref pDataParams, pBlocks,
				(byte)(pBlocks == null ? 0 : pBlocks.Length));
		}

		public Status_t Cmd_MfAuthenticateRead(Buffering_Option Option, byte[] Uid,
				MfAuthenticateReadWrite_CmdSetting CmdSettings,
				byte KeyNoM, byte KeyVM, byte KeyType,
				byte AuthBlockNo, byte DivBlockNo, byte[] Blocks, out byte[] Data)
		{
			Status_t status;
			ushort DataLength = 0;
			IntPtr DataPointer = IntPtr.Zero;
			// Data is assigned before the UID check so that the out parameter is set on the early
			// return too.
			Data = null;
			// The same 4-byte rule as Cmd_MfAuthenticate. A failed check returns before any native
			// call.
			if (Uid.Length != 4)
				return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.INVALID_DATA_PARAMS); 
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_MfAuthenticateRead(ref pDataParams, (ushort)Option,
					Uid, (byte)CmdSettings, KeyNoM, KeyVM, KeyType,
					AuthBlockNo, DivBlockNo, Blocks, (byte)(Blocks == null ? 0 : Blocks.Length),
					ref DataPointer, ref DataLength);
			Data = MarshalCopy(status, DataPointer, DataLength);
			return status;
		}

		public Status_t Cmd_MfAuthenticateWrite(Buffering_Option Option, byte[] Uid,
				MfAuthenticateReadWrite_CmdSetting CmdSettings,
				byte KeyNoM, byte KeyVM, byte KeyType,
				byte AuthBlockNo, byte DivBlockNo, byte[] Blocks)
		{
			// The same UID rule and the same status as the read variant.
			if(Uid.Length != 4)
				return new Status_t(Error_CompCode.PARAMETER_ERROR, Error_Param.INVALID_DATA_PARAMS); 
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfAuthenticateWrite(ref pDataParams, (ushort)Option,
					Uid, (byte)CmdSettings, KeyNoM, KeyVM, KeyType,
					AuthBlockNo, DivBlockNo, Blocks, (byte)(Blocks == null ? 0 : Blocks.Length));
		}

		public Status_t Cmd_MfChangeKey(MfChangeKey_KeyCompMeth KeyCompMeth,
				byte KeyNoM, byte KeyVMA, byte KeyVMB,
				byte BlockNo, byte[] AccessConditions, byte[] Uid, byte DivBlockNo)
		{
			// There is no UID length check here. AccessConditions and Uid go without lengths.
			return (Status_t)phhalHw_SamAV2_Cmd_MfChangeKey(ref m_DataParamsInt[0], KeyCompMeth,
					KeyNoM, KeyVMA, KeyVMB, BlockNo, AccessConditions, Uid, DivBlockNo);
		}

		public Status_t Cmd_MfpWritePerso(byte[] Values, out byte PiccReturnCode)
		{
			// The return code starts at 0 because it is passed by reference.
			PiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfpWritePerso(ref pDataParams, Values, (byte)(Values == null ? 0 : Values.Length), ref PiccReturnCode);
		}

		public Status_t Cmd_MfpAuthenticate(AuthenticateMFP_Option Option, byte KeyNo, byte KeyV, int BlockNo, byte[] PcdCapsIn,
				byte[] DivInput, out byte[] PcdCapsOut, out byte[] PdCaps, out byte PiccReturnCode)
		{
			PiccReturnCode = 0;
			PcdCapsOut = new byte[6];
			PdCaps = new byte[6];
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// BlockNo is narrowed to 16 bits. PcdCapsOut and PdCaps are six-byte outputs.
			return (Status_t)phhalHw_SamAV2_Cmd_MfpAuthenticate(ref pDataParams, Option, KeyNo, KeyV, 
					(ushort)BlockNo, PcdCapsIn, (byte)(PcdCapsIn == null ? 0 : PcdCapsIn.Length),
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
					PcdCapsOut, PdCaps, ref PiccReturnCode);
		}

		public Status_t Cmd_MfpCombinedRead(Buffering_Option Option, byte[] PlainCommand,
				out byte[] Data, out byte pPiccReturnCode)
		{
			Status_t status;
			IntPtr DataPointer = IntPtr.Zero;
			ushort DataLength = 0;
			pPiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_MfpCombinedRead(ref pDataParams, (ushort)Option,
					PlainCommand, (byte)(PlainCommand == null ? 0 : PlainCommand.Length),
					ref DataPointer, ref DataLength, ref pPiccReturnCode);
			// Data is null unless the status is a success code and the length is positive.
			Data = MarshalCopy(status, DataPointer, DataLength);
			return status;
		}

		public Status_t Cmd_MfpCombinedWrite(Buffering_Option Option, byte[] Data, out byte PiccReturnCode)
		{
			PiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfpCombinedWrite(ref pDataParams, (ushort)Option,
					Data, (byte)(Data == null ? 0 : Data.Length), ref PiccReturnCode);
		}

		public Status_t Cmd_MfpChangeKey(byte Cmd, int BlockNo,
				byte KeyNo, byte KeyV,
				byte[] DivInput, out byte PiccReturnCode)
		{
			PiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// Cmd is a plain byte here, unlike the ChangeKeyMfp_Cmd enum of
			// Cmd_SAM_ChangeKeyMfp_Part1.
			return (Status_t)phhalHw_SamAV2_Cmd_MfpChangeKey(ref pDataParams, Cmd, (ushort)BlockNo,
					KeyNo, KeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
					ref PiccReturnCode);
		}

		/// <summary>
		/// randomVpcProcessing is bit 0x01.
		/// </summary>
		public class MfpProximityCheck_Option
		{
			private int Option;
			public static implicit operator MfpProximityCheck_Option(byte Option)
			{
				MfpProximityCheck_Option op = new MfpProximityCheck_Option();
				op.Option = Option;
				return op;
			}

			public static implicit operator byte(MfpProximityCheck_Option Option)
			{
				return (byte)Option.Option;
			}

			public bool randomVpcProcessing
			{
				get
				{
					if((Option & 0x01) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x01;
					else
						Option &= ~0x01;
				}
			}
		}

		public Status_t Cmd_MfpProximityCheck(MfpProximityCheck_Option Option, byte KeyNo, byte KeyV,
				byte BlCnt, byte[] DivInput, out byte PiccReturnCode)
		{
			PiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_MfpProximityCheck(ref pDataParams, Option, KeyNo, KeyV,
					BlCnt, DivInput, (byte)(DivInput == null ? 0 : DivInput.Length), ref PiccReturnCode);
		}


		public Status_t Cmd_MfpVirtualCardSupport(Buffering_Option Option, byte[] Data,
				byte[] PcdCapabilities, out byte[] SupportedCardInfo, out byte PiccReturnCode)
		{
			Status_t status;
			ushort SupportedCardInfoLength = 0;
			IntPtr Buffer = IntPtr.Zero;
			SupportedCardInfo = null;
			PiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_MfpVirtualCardSupport(ref pDataParams, (ushort)Option,
					Data, (byte)(Data == null ? 0 : Data.Length), PcdCapabilities,
					(byte)(PcdCapabilities == null ? 0 : PcdCapabilities.Length),
					ref Buffer, ref SupportedCardInfoLength,
					ref PiccReturnCode);
			// SupportedCardInfo is null unless the status is a success code and the length is
			// positive.
			SupportedCardInfo = MarshalCopy(status, Buffer, SupportedCardInfoLength);
			return status;
		}

		public Status_t Cmd_MfpSelectVirtualCard(byte KeyNo, byte KeyV,
				byte[] Iid, byte[] DivInput, out byte PiccReturnCode)
		{
			PiccReturnCode = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// Iid goes without a length.
			return (Status_t)phhalHw_SamAV2_Cmd_MfpSelectVirtualCard(ref pDataParams, KeyNo, KeyV,
					Iid, DivInput, (byte)(DivInput == null ? 0 : DivInput.Length),
					ref PiccReturnCode);
		}

		public Status_t Cmd_DESFireAuthenticatePICC(AuthenticatePICC_AuthMode AuthMode,
				AuthenticatePICC_ISOMode ISOMode,
				byte DFKeyNo, byte KeyNo, byte KeyV, byte[] DivInput)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// AuthMode uses its implicit byte conversion while ISOMode is cast, and the two reach
			// separate native parameters.
			return (Status_t)phhalHw_SamAV2_Cmd_DESFireAuthenticatePICC(ref pDataParams, AuthMode,
					(byte)ISOMode, DFKeyNo, KeyNo, KeyV, DivInput,
					(byte)(DivInput == null ? 0 : DivInput.Length));
		}

		/// <summary>
		/// Extends the ChangeKeyPICC_Cfg bits with useISO7816_4_APDU at 0x40, the same value as
		/// AuthenticatePICC_ISOMode.useISO7816_4_APDU.
		/// </summary>
		public class DESFireChangeKeyPICC_Cfg
		{
			private int Option;
			public static implicit operator DESFireChangeKeyPICC_Cfg(byte Option)
			{
				DESFireChangeKeyPICC_Cfg op = new DESFireChangeKeyPICC_Cfg();
				op.Option = Option;
				return op;
			}
			
			public static implicit operator byte(DESFireChangeKeyPICC_Cfg Option)
			{
				return (byte)Option.Option;
			}

			public byte desfireKeyNo
			{
				get
				{
					return (byte)(Option & 0x07);
				}
				set
				{
					Option &= ~0x07;
					Option |= (byte)(value & 0x07);
				}
			}
			public bool changeMasterKey
			{
				get
				{
					if((Option & 0x10) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x10;
					else
						Option &= ~0x10;
				}
			}
			public bool useISO7816_4_APDU
			{
				get
				{
					if((Option & 0x40) != 0)
						return true;
					else
						return false;
				}
				set
				{
					if(value == true)
						Option |= 0x40;
					else
						Option &= ~0x40;
				}
			}
		}

		public Status_t Cmd_DESFireChangeKeyPICC(ChangeKeyPICC_KeyCompMeth KeyCompMeth, DESFireChangeKeyPICC_Cfg Cfg,
				byte KeyNoCurrent, byte KeyVCurrent,
				byte KeyNoNew, byte KeyVNew,
				byte[] DivInput)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_DESFireChangeKeyPICC(ref pDataParams,
					KeyCompMeth, Cfg, KeyNoCurrent, KeyVCurrent, KeyNoNew, KeyVNew,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length));
		}

		/// <summary>
		/// Crypto byte: the offset in bits 0 to 3 and the write mode in bits 4 and 5.
		/// </summary>
		public class DESFireReadWriteX_Crypto
		{
			private int Option;
			public static implicit operator DESFireReadWriteX_Crypto(byte Option)
			{
				DESFireReadWriteX_Crypto op = new DESFireReadWriteX_Crypto();
				op.Option = Option;
				return op;
			}
			
			public static implicit operator byte(DESFireReadWriteX_Crypto Option)
			{
				return (byte)Option.Option;
			}

			public byte offset
			{
				get
				{
					return (byte)(Option & 0x0F);
				}
				set
				{
					Option &= ~(0x0F);
					// Offsets above 15 wrap, so 18 is stored as 2.
					Option |= (byte)(value & 0x0F);
				}
			}

			public enum WriteMode : byte
			{
				plain            = 0x00,
				MACed            = 0x01,
				encrypted        = 0x03,
				DESFIRE_READWRITEX_WRITE_MAC = MACed,
				DESFIRE_READWRITEX_WRITE_ENC = encrypted
			}

			/// <summary>
			/// Bits 4..5 hold the mode. Encrypted (3) becomes 0x30 and the low nibble keeps the
			/// offset.
			/// </summary>
			public WriteMode writeMode
			{
				get
				{
					return (WriteMode)((Option >> 4) & 0x03);
				}
				set
				{
					Option &= ~0x30;
					Option |= ((byte)value) << 4;
				}
			}
		}

		public Status_t Cmd_DESFireWriteX(Buffering_Option Option, DESFireReadWriteX_Crypto Crypto,
				byte[] Data)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			// Crypto converts implicitly to its byte.
			return (Status_t)phhalHw_SamAV2_Cmd_DESFireWriteX(ref pDataParams, (ushort)Option, Crypto, Data,
					(byte)(Data == null ? 0 : Data.Length));
		}

		public Status_t Cmd_DESFireReadX(Buffering_Option Option, DESFireReadWriteX_Crypto Crypto,
				byte[] Data, out byte[] ReceiveBuffer)
		{
			Status_t status;
			IntPtr Buffer = IntPtr.Zero;
			ushort BufferLength = 0;
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			status = (Status_t)phhalHw_SamAV2_Cmd_DESFireReadX(ref pDataParams, (ushort)Option,
					Crypto, Data, (byte)(Data == null ? 0 : Data.Length),
					ref Buffer, ref BufferLength);
			// ReceiveBuffer is null unless the status is a success code and the length is
			// positive.
			ReceiveBuffer = MarshalCopy(status, Buffer, BufferLength);
			return status;
		}

		public Status_t Cmd_ULCAuthenticatePICC(byte KeyNo, byte KeyV, byte[] DivInput)
		{
			ref DataParams_t pDataParams = ref m_DataParamsInt[0];
			return (Status_t)phhalHw_SamAV2_Cmd_ULCAuthenticatePICC(ref pDataParams, KeyNo, KeyV,
					DivInput, (byte)(DivInput == null ? 0 : DivInput.Length));
		}

		/// <summary>
		/// This is the only call that passes the base class handle instead of the pinned local
		/// block.
		/// </summary>
		public Status_t Cmd_7816Exchange(int wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
		{
			Status_t myStatus;
			UInt16 wTxLength = 0;
			UInt16 wRxLength = 0;
			IntPtr pRxBufferPointer = IntPtr.Zero;
			// A null TxBuffer sends length 0 with a null pointer.
			if(pTxBuffer != null)
				wTxLength = (UInt16)pTxBuffer.Length;
			// wOption is narrowed to 16 bits, and m_pDataParams is passed as it stands.
			myStatus = (Status_t)phhalHw_SamAV2_Cmd_7816Exchange(m_pDataParams, (UInt16)wOption,
					pTxBuffer, wTxLength, ref pRxBufferPointer, ref wRxLength);
			// The null pointer and zero length are checked directly here, so status does not gate
			// the copy.
			if(pRxBufferPointer != IntPtr.Zero && wRxLength > 0)
			{
				pRxBuffer = new byte[wRxLength];
				Marshal.Copy(pRxBufferPointer, pRxBuffer, 0, wRxLength);
			}
			else
				pRxBuffer=null;
			return myStatus;
		}
		#endregion

		#region Constructors
		public SamAV2() : base()
		{
			// A one-element array, pinned once, keeps DataParams_t at a fixed address for the
			// native library.
			m_DataParamsInt = new DataParams_t[1];
			// The finalizer frees this handle.
			m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
		}
		#endregion

		#region Destructors
		/// <summary>
		/// Frees the pinned handles so the parameter block and buffers can move or be collected. A
		/// second free is guarded by IsAllocated.
		/// </summary>
		~SamAV2()
		{
			// Free resets the handle, so IsAllocated is false afterwards and each handle is freed
			// at most once.
			if(m_pTxBuffer.IsAllocated == true)
			{
				m_pTxBuffer.Free();
			}
			if(m_pRxBuffer.IsAllocated == true)
			{
				m_pRxBuffer.Free();
			}

			if(m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}
		#endregion

		#region Properties
		/// <summary>
		/// This returns and assigns a copy of the struct. Assigning overwrites the whole state the
		/// native library relies on, including its buffer pointers.
		/// </summary>
		public DataParams_t DataParams
		{
			get
			{
				// Reading returns a snapshot. Later changes made by native calls do not show in
				// it.
				return m_DataParamsInt[0];
			}
			set
			{
				m_DataParamsInt[0] = value;
			}
		}
		#endregion

	}
//namespace
}
