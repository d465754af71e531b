using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BraviNor.alMfdfLight
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class Sw : Generic
	{
		/// <summary>
		/// Lengths that mirror the inline buffer sizes in DataParams_t.
		/// </summary>
		private const byte AID_LENGTH = 3;
		private const byte IV_LENGTH = 16;
		private const byte SESSION_KEY_LENGTH = 24;

		/// <summary>
		/// Pack = 1 with sequential layout must match the native structure byte for byte.
		/// Reordering, removing or resizing any field shifts every later offset and corrupts native
		/// state.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public unsafe struct DataParams_t
		{
			public UInt16 wId;                                                  /**< Component ID to validate correct usage. */
			public IntPtr pPalMifareDataParams;                                 /**< PAL (Mifare) data params for Low Level Commands access.  */
			public IntPtr pKeyStoreDataParams;                                  /**< Key store data params, to retrieve the key from the key entry. */
			public IntPtr pCryptoDataParamsEnc;                                 /**< Crypto data params for encryption. */
			public IntPtr pCryptoRngDataParams;                                 /**< Crypto component Random number generator data params. */
			public IntPtr pCryptoMACDataParams;                                 /**< Crypto data params for MAC computation. */
			public IntPtr pHalDataParams;                                       /**< HAL data params. */
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 24)]
			public struct SessionKeyBuffer
			{
				public byte FixedElementField;
			}
			public SessionKeyBuffer bSessionKey;                                /**< Session key. */
			public byte bKeyNo;                                                /**< Key number */
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 16)]
			public struct IvBuffer
			{
				public byte FixedElementField;
			}
			public IvBuffer bIv;                                                /**< Initialization vector of the last command */
			public byte bAuthMode;                                             /**< Indicates Authentication mode */
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 3)]
			public struct AidBuffer
			{
				public byte FixedElementField;
			}
			public AidBuffer pAid;                                              /**< AID of the selected application. */
			public byte bCryptoMethod;                                        /**< Crypto method */
			public byte bWrappedMode;															     /**< Indicates whether to work in wrapped mode (TRUE) or native mode (FALSE) */
			public UInt16 wCrc;                                                 /**< CRC register computation. */
			public UInt32 dwCrc;																	     /**< CRC register computation. */
			public UInt16 wAdditionalInfo;                                      /**< Additional information */
			public UInt32 dwPayLoadLen;                                         /**< Expected length of the command */
			public UInt16 wCmdCtr;																				/**< Crypto command counter. */
			public fixed byte bTI[4];
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 16)]
			public struct SesAuthMacKeyBuffer
			{
				public byte FixedElementField;
			}
			public SesAuthMacKeyBuffer bSesAuthMACKey;                          /**< Session authentication MAC key. */
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 16)]
			public struct KeySessionAuthMasterBuffer
			{
				public byte FixedElementField;
			}
			public KeySessionAuthMasterBuffer bKeySessionAuthMaster;            /**< Master key for session authentication */
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 16)]
			public struct UnprocByteBuffer
			{
				public byte FixedElementField;
			}
			public UnprocByteBuffer pUnprocByteBuff;                            /**< Backup buffer */
			public byte bNoUnprocBytes;                                        /**< Number of unprocessed bytes exist in the backup buffer */
			[UnsafeValueType]
			[StructLayout(LayoutKind.Sequential, Size = 16)]
			public struct LastBlockBuffer
			{
				public byte FixedElementField;
			}
			public LastBlockBuffer bLastBlockBuffer;                            /**< last block data */
			public byte bLastBlockIndex;                                       /**< Index of the last block in bLastBlockBuffer buffer */
			public IntPtr pTMIDataParams;                                       /**< TMI data params. */
			public byte bShortLenApdu;
		};

		/// <summary>
		/// This is a one-element array, so the struct can be pinned as a heap object and keep a
		/// fixed address across native calls.
		/// </summary>
		private DataParams_t[] m_DataParamsInt;
		[DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalMfdfLight_Sw_Init")]
		private static extern UInt16 phalMfdfLight_Sw_Init(
				ref DataParams_t m_pDataParams,
				UInt16 wSizeOfDataParams,
				IntPtr pPalMifareDataParams,
				IntPtr pKeyStoreDataParams,
				IntPtr pCryptoDataParamsEnc,
				IntPtr pCryptoMACDataParams,
				IntPtr pCryptoRngDataParams,
				IntPtr pTMIDataParams,
				IntPtr pHalDataParams);

		/// <summary>initializes the MFDF_Light Component</summary>
		public Status_t Init(BraviNor.palMifare.Generic pPalMifare,BraviNor.KeyStore.Generic pKeyStore,BraviNor.CryptoSym.Generic pCryptoEnc,BraviNor.CryptoSym.Generic pCryptoMAC,BraviNor.CryptoRng.Generic pCryptoRng,TMIUtils pTMIUtils,BraviNor.Hal.Generic pHalparams)
		{
			// Each wrapper left null is passed as IntPtr.Zero. The argument order (MAC before RNG,
			// TMI before HAL) follows the native signature, not the field order of DataParams_t,
			// so keep the two apart when editing. The struct size is sent so the native side can
			// check the layout matches.
			return (Status_t)Sw.phalMfdfLight_Sw_Init(ref this.m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pPalMifare == null) ? IntPtr.Zero : pPalMifare.m_pDataParams,(pKeyStore == null) ? IntPtr.Zero : pKeyStore.m_pDataParams,(pCryptoEnc == null) ? IntPtr.Zero : pCryptoEnc.m_pDataParams,(pCryptoMAC == null) ? IntPtr.Zero : pCryptoMAC.m_pDataParams,(pCryptoRng == null) ? IntPtr.Zero : pCryptoRng.m_pDataParams,(pTMIUtils == null) ? IntPtr.Zero : pTMIUtils.m_pDataParams,(pHalparams == null) ? IntPtr.Zero : pHalparams.m_pDataParams);
		}
		public Sw(){
			this.m_DataParamsInt = new DataParams_t[]{new DataParams_t()};
			// Pinning stops the collector from moving the array while the native library holds a
			// pointer into it.
			this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
		}
		~Sw(){
			// The pinned handle is released only once, and only if it was ever allocated.
			if (this.m_pDataParamsInt.IsAllocated) this.m_pDataParamsInt.Free();
		}
		/// <summary>
		/// The getter returns a copy, so changes to the returned value do not reach native state.
		/// The setter replaces the whole struct, including session keys, IV and counters held for
		/// the native side.
		/// </summary>
		public DataParams_t DataParams{ 
		get{return this.m_DataParamsInt[0]; } 
		set{this.m_DataParamsInt[0] = value; }
		}public UInt16 wCmdCtr {get{ unsafe {fixed(DataParams_t * d = &this.m_DataParamsInt[0]){return d->wCmdCtr; } } } set{unsafe {fixed(DataParams_t * d = &this.m_DataParamsInt[0]){d->wCmdCtr = value; } } }}
		/// <summary>
		/// Same in-place access as wCmdCtr, changing only bAuthMode.
		/// </summary>
		public byte AuthMode {get{ unsafe {fixed(DataParams_t * d = &this.m_DataParamsInt[0]){return d->bAuthMode; } } } set{unsafe {fixed(DataParams_t * d = &this.m_DataParamsInt[0]){d->bAuthMode = value; } } }}
	}
}
