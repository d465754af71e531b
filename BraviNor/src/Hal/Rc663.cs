using System;
using System.Runtime.InteropServices;

namespace BraviNor.Hal
{
	/// 
	/// RC663 hardware driver.
	/// 
	public class Rc663 : BraviNor.Hal.Generic
	{
		#region Enums
		public enum Config
		{
			/// <summary>
			/// These numbers travel unchanged through the generic Hal.Config type via the casts in
			/// SetConfig and GetConfig.
			/// </summary>
			FIFOSIZE = 0xE000,
			LOADREG_MODE = 0xE001,
		}

		/// 
		/// Defines the possible sizes of FIFO in RC663.
		/// 
		public enum FifoSize : byte
		{
			/// <summary>
			/// These values are selection codes, not byte counts: 0x00 selects 255 bytes and 0x01
			/// selects 512.
			/// </summary>
			VALUE_255 = 0x00,
			VALUE_512 = 0x01,
		}

		public enum LpcdMode : byte
		{
			/// 
			/// Perform single I/Q measurement with out any additional handling
			/// 
			DEFAULT = 0x00,
			/// 
			/// Enable LPCD handling and switch to Power-down mode for the given time
			/// 
			POWERDOWN = 0x01,
			/// 
			/// Enable LPCD handling with Guarded time and switch to Power-down mode for the given time
			/// 
			POWERDOWN_GUARDED = 0x02,
		}

		public enum LpcdOption : byte
		{
			NONE = 0x00,
			TRIMM_LPO = 0x80,
			IGNORE_IQ = 0x40,
		}

		public enum RxTxOption : byte
		{
			/// <summary>
			/// DEFAULT and TIMER_NOSTART share 0x00, so the default option does not start the
			/// timer.
			/// </summary>
			DEFAULT = 0x00,
			TIMER_NOSTART = 0x00,
			TIMER_START = 0x10,
		}
		#endregion

		#region Constants
		public const int DEFAULT_TIMEOUT = 150;
		/// <summary>
		/// Matches the 16-entry wCfgShadow array in DataParams_t.
		/// </summary>
		public const int SHADOW_COUNT = 16;
		#endregion

		#region Structs
		/// <summary>
		/// Pack=1 layout must match the native HAL struct field for field. The wCfgShadow length
		/// must stay equal to SHADOW_COUNT.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public unsafe struct DataParams_t
		{
			/// 
			/// HAL component identifier "RC663HAL". Allowed values: [0..USHRT_MAX]
			/// 
			public ushort wId;
			/// 
			/// BAL Data parameters 
			/// 
			public System.IntPtr pBalDataParams;
			/// 
			/// Loadreg mode. 
			/// 
			public byte bLoadRegMode;
			/// 
			/// Configuration for E2 busassist loadreg settings 
			/// 
			public System.IntPtr pLoadRegConfig;
			/// 
			/// Tx buffer array 
			/// 
			public System.IntPtr pTxBuffer;
			/// 
			/// Size of the Tx buffer. size 255 or 65535. +1byte for abstraction. 
			/// 
			public ushort wTxBufSize;
			/// 
			/// Length of data written to the buffer for transmit. 
			/// 
			public ushort wTxBufLen;
			/// 
			/// Rx buffer array 
			/// 
			public System.IntPtr pRxBuffer;
			/// 
			/// Size of the Rx buffer. size 255 or 65535. +1byte for abstraction. 
			/// 
			public ushort wRxBufSize;
			/// 
			/// Length of data written to the buffer by the reader IC. After buffer has been read by application this value is reset to 0 
			/// 
			public ushort wRxBufLen;
			/// 
			/// Position in the reception buffer of first received byte. Used to allow frames without START bit. 
			/// 
			public ushort wRxBufStartPos;
			/// 
			/// In case of a receive, this gives the maximum Tag response length that may be handled without triggering an error 
			/// 
			public ushort wMaxPrecachedBytes;
			/// 
			/// The type currently selected in the reader module storage areas
			/// 
			public byte bCardType;
			/// 
			/// Back-up of remapped configuration registers. This must not be accessed directly but via HAL. Only use explicit API functions for each register 
			/// 
			public fixed ushort wCfgShadow[16];
			/// 
			/// Current timing mode. 
			/// 
			public ushort wTimingMode;
			/// 
			/// timeout unit (options are RFT_TIMEOUT_US, RFT_TIMEOUT_MS, RFT_TIMEOUT_S). 
			/// 
			public byte bTimeoutUnit;
			/// 
			/// Timeout in different Units. Statemachine uses an optional value expected in us. 
			/// 
			public uint dwTimingUs;
			/// 
			/// User Field OFF time (time from RF OFF request until command execution starts). Defaults to 5ms, acceptable range 0 - 2.500 ms. 
			/// 
			public ushort wFieldOffTime;
			/// 
			/// Defines the field recovery time when field is switched off (after the command is executed) during Activation sequence. Defaults to 5ms, acceptale range 0 - 2.500 ms. 
			/// 
			public ushort wFieldRecoveryTime;
			/// 
			/// TypeA Start Symbol Definition on BTM 
			/// 
			public byte bSymbolStart;
			/// 
			/// TypeA End Symbol Definition on BTM 
			/// 
			public byte bSymbolEnd;
			/// 
			/// FIFO size in RC663 
			/// 
			public byte bFifoSize;
			/// 
			/// Additional parameter/information to indicate high power tag is detected 
			/// 
			public ushort wAdditionalInfo;
			/// 
			/// Indicates the Type of bus interface connected to the PAL 
			/// 
			public byte bBalConnectionType;
			/// 
			/// To indicate whether RF Reset required after first time out 
			/// 
			public byte bRfResetAfterTo;
			/// 
			/// Additional Digital Low-level frame parameter in pcd mode.  Minimal time between aborting a framing and sending new data 
			/// 
			public ushort wFdtPc;
		}

		/// 
		/// Loadreg E2 Lock settings
		/// 
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct LoadRegConfig_t
		{
			/// 
			/// MSB Address of Loadreg E2 Blocks
			/// 
			public byte EEAddressMsb;
			/// 
			/// LSB Address of Loadreg E2 Blocks
			/// 
			public byte EEAddressLsb;
			/// 
			/// Address of 1st Configurations
			/// 
			public byte bRegAddress;
			/// 
			/// Number of Configurations in cfgblock
			/// 
			public byte bNumBytes;
		}
		#endregion

		#region Imports

#region phhalHw_Rc663_Init
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Init(ref DataParams_t pDataParams, ushort wSizeOfDataParams, IntPtr pBalDataParams, ref LoadRegConfig_t pLoadRegConfig, IntPtr pTxBuffer, ushort wTxBufSize, IntPtr pRxBuffer, ushort wRxBufSize);
#endregion

#region phhalHw_Rc663_Cmd_Lpcd
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_Lpcd(IntPtr pDataParams, byte bMode, byte bI, byte bQ, ushort wPowerDownTimeMs, ushort wDetectionTimeUs);
#endregion

#region phhalHw_Rc663_Cmd_LpcdConfig
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_LpcdConfig(IntPtr pDataParams, ref byte pI, ref byte pQ);
#endregion

#region phhalHw_Rc663_Cmd_LoadKey
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_LoadKey(IntPtr pDataParams, byte[] pKey);
#endregion

#region phhalHw_Rc663_Cmd_Receive
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_Receive(IntPtr pDataParams, ushort wOption, ref IntPtr ppRxBuffer, ref ushort pRxLength);
#endregion

#region phhalHw_Rc663_Cmd_Transmit
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_Transmit(IntPtr pDataParams, ushort wOption, byte[] pTxBuffer, ushort wTxLength);
#endregion

#region phhalHw_Rc663_Cmd_WriteE2
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_WriteE2(IntPtr pDataParams, ushort wAddress, byte bData);
#endregion

#region phhalHw_Rc663_Cmd_WriteE2Page
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_WriteE2Page(IntPtr pDataParams, ushort wAddress, byte[] pData, byte bDataLen);
#endregion

#region phhalHw_Rc663_Cmd_ReadE2
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_ReadE2(IntPtr pDataParams, ushort wAddress, ushort wNumBytes, byte[] pData);
#endregion

#region phhalHw_Rc663_Cmd_LoadReg
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_LoadReg(IntPtr pDataParams, ushort wEEAddress, byte bRegAddress, byte bNumBytes);
#endregion

#region phhalHw_Rc663_Cmd_LoadProtocol
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_LoadProtocol(IntPtr pDataParams, byte bTxProtocol, byte bRxProtocol);
#endregion

#region phhalHw_Rc663_Cmd_LoadKeyE2
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_LoadKeyE2(IntPtr pDataParams, byte bKeyNo);
#endregion

#region phhalHw_Rc663_Cmd_StoreKeyE2
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_StoreKeyE2(IntPtr pDataParams, byte bKeyNo, byte[] pKeys, byte bNumberOfKeys);
#endregion

#region phhalHw_Rc663_Cmd_SoftReset
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_SoftReset(IntPtr pDataParams);
#endregion

#region phhalHw_Rc663_Cmd_AckReq
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern ushort phhalHw_Rc663_Cmd_AckReq(IntPtr pDataParams, byte[] pRxBuffer, ref ushort wRxBufferLen);
#endregion
		#endregion

		#region Variables
		private byte[] m_bTxBuffer;
		private GCHandle m_pTxBuffer;
		private byte[] m_bRxBuffer;
		private GCHandle m_pRxBuffer;
		private DataParams_t[] m_DataParamsInt;
		private LoadRegConfig_t[] m_LoadRegConfigInt;
		private GCHandle m_pLoadRegConfigInt;
		#endregion

		#region Methods
#region Init
		/// 
		///  Initialization of RC663 component.
		/// 
		/// A pointer to BAL component
		/// [in] Size of Tx buffer
		/// [in] Size of Rx buffer
		/// A status message is returned. NXPRDLIB_STATUS is our API Wrapper to OBSARIA_STATUS.
		public BraviNor.Status_t Init(BraviNor.Bal.Generic pBal, int wTxBufferSize, int wRxBufferSize)
		{
			// One byte is added to each size, matching the "+1byte" noted in DataParams_t, so 255
			// becomes 256. 65535 is left as is and still fits the ushort casts below.
			if(wTxBufferSize < 65535) wTxBufferSize++;
			if(wRxBufferSize < 65535) wRxBufferSize++;

			// Unpin buffers from an earlier Init before replacing them. Otherwise re-initialising
			// leaves the old arrays pinned with no handle to free them.
			if(m_pTxBuffer.IsAllocated == true)
			{
				m_pTxBuffer.Free();
			}
			if(m_pRxBuffer.IsAllocated == true)
			{
				m_pRxBuffer.Free();
			}

			m_bTxBuffer = new byte[wTxBufferSize];
			m_bRxBuffer = new byte[wRxBufferSize];
			// These addresses go into the native parameters (pTxBuffer, pRxBuffer), so the arrays
			// must stay pinned until the next Init or finalization.
			m_pTxBuffer = System.Runtime.InteropServices.GCHandle.Alloc(m_bTxBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);
			m_pRxBuffer = System.Runtime.InteropServices.GCHandle.Alloc(m_bRxBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);

			// pBal must not be null, because its m_pDataParams is read here. LoadRegConfig is
			// passed as its pinned array element, so later property writes land in the same
			// storage.
			return (Status_t) phhalHw_Rc663_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)), pBal.m_pDataParams, ref m_LoadRegConfigInt[0], m_pTxBuffer.AddrOfPinnedObject(),  (ushort)wTxBufferSize, m_pRxBuffer.AddrOfPinnedObject(),  (ushort)wRxBufferSize);
		}
		#endregion

		#region LoadRegConfig
		public LoadRegConfig_t LoadRegConfig
		{
			get {return m_LoadRegConfigInt[0];}
			set
			{
				// Fields are copied into the existing pinned element, which keeps the address
				// handed to the native Init pointing at current values.
				m_LoadRegConfigInt[0].EEAddressMsb = value.EEAddressMsb;
				m_LoadRegConfigInt[0].EEAddressLsb = value.EEAddressLsb;
				m_LoadRegConfigInt[0].bRegAddress = value.bRegAddress;
				m_LoadRegConfigInt[0].bNumBytes = value.bNumBytes;
			}
		}
		#endregion

		#region SetConfig
		private BraviNor.Status_t SetConfig(BraviNor.Hal.Rc663.Config wConfig, int wValue)
		{
			return base.SetConfig((BraviNor.Hal.Config) wConfig, wValue);
		}
		#endregion

		#region GetConfig
		private BraviNor.Status_t GetConfig(BraviNor.Hal.Rc663.Config wConfig, out int pValue)
		{
			return base.GetConfig((BraviNor.Hal.Config) wConfig, out pValue);
		}
		#endregion

		#region Cmd_Lpcd
		/// <summary>
		/// Both times are sent as 16-bit values, so only 0 to 65535 passes through intact.
		/// </summary>
		public BraviNor.Status_t Cmd_Lpcd(LpcdMode bMode, LpcdOption bOption, byte bI, byte bQ, int wPowerDownTimeMs, int wDetectionTimeUs)
		{
			// Mode goes in the low nibble and option flags in the high nibble. For example,
			// POWERDOWN_GUARDED (0x02) with TRIMM_LPO (0x80) gives 0x82, and TRIMM_LPO | IGNORE_IQ
			// gives 0xC0 in the high nibble.
			byte bModifiedMode = (byte)((byte)bMode & 0x0F);

			bModifiedMode = (byte)(bModifiedMode | ((byte)bOption & 0xF0));

			return (Status_t)phhalHw_Rc663_Cmd_Lpcd(m_pDataParams, bModifiedMode, bI, bQ, (ushort) wPowerDownTimeMs, (ushort) wDetectionTimeUs);
		}
		#endregion

		#region Cmd_LpcdConfig
		public BraviNor.Status_t Cmd_LpcdConfig(out byte pI, out byte pQ)
		{
			// Ref arguments need definite assignment, so both outputs start at 0 and stay 0 if the
			// native call does not write them.
			pI = 0;
			pQ = 0;

			return (Status_t)phhalHw_Rc663_Cmd_LpcdConfig(m_pDataParams, ref pI, ref pQ);
		}
		#endregion

		#region Cmd_LoadKey
		public BraviNor.Status_t Cmd_LoadKey(byte[] pKey)
		{
			return (Status_t)phhalHw_Rc663_Cmd_LoadKey(m_pDataParams, pKey);
		}
		#endregion

		#region Cmd_Receive
		public BraviNor.Status_t Cmd_Receive(int wOption, out byte[] pRxBuffer)
		{
			BraviNor.Status_t Status;

			System.UInt16 wRxBufferLen = 0;
			System.IntPtr pRxBufferIntPtr= System.IntPtr.Zero;

			Status = (BraviNor.Status_t)phhalHw_Rc663_Cmd_Receive(m_pDataParams, (ushort) wOption, ref pRxBufferIntPtr, ref wRxBufferLen);

			// The returned pointer refers to memory outside any managed array, so the bytes are
			// copied out. A zero pointer or zero length yields null, whatever the status.
			if((IntPtr.Zero != pRxBufferIntPtr) && (wRxBufferLen > 0))
			{
				pRxBuffer = new byte[wRxBufferLen];

				Marshal.Copy(pRxBufferIntPtr, pRxBuffer, 0, wRxBufferLen);
			}
			else
			{
				pRxBuffer = null;
			}

			return Status;
		}
		#endregion

		#region Cmd_Transmit
		public BraviNor.Status_t Cmd_Transmit(int wOption, byte[] pTxBuffer)
		{
			ushort wTxLength = 0;

			// A null buffer is sent as null with length 0.
			if(pTxBuffer != null)
			{
				wTxLength = (ushort)pTxBuffer.Length;
			}

			return (Status_t)phhalHw_Rc663_Cmd_Transmit(m_pDataParams, (ushort) wOption, pTxBuffer, wTxLength);
		}
		#endregion

		#region Cmd_WriteE2
		public BraviNor.Status_t Cmd_WriteE2(int wAddress, byte bData)
		{
			return (Status_t)phhalHw_Rc663_Cmd_WriteE2(m_pDataParams, (ushort) wAddress, bData);
		}
		#endregion

		#region Cmd_WriteE2Page
		public BraviNor.Status_t Cmd_WriteE2Page(int wAddress, byte[] pData)
		{
			byte bDataLen = 0;

			// Null data gives length 0. The length is passed to the native call as a single byte.
			if(pData != null)
			{
				bDataLen = (byte)pData.Length;
			}

			return (Status_t)phhalHw_Rc663_Cmd_WriteE2Page(m_pDataParams, (ushort) wAddress, pData, bDataLen);
		}
		#endregion

		#region Cmd_ReadE2
		public BraviNor.Status_t Cmd_ReadE2(int wAddress, int wNumBytes, out byte[] pData)
		{
			if(wNumBytes == 0)
			{
				// A count of zero gets a 256-byte buffer rather than an empty one, while 0 is
				// still passed as the count.
				pData = new byte[256];
			}
			else
			{
				pData = new byte[wNumBytes];
			}

			return (Status_t)phhalHw_Rc663_Cmd_ReadE2(m_pDataParams, (ushort) wAddress, (ushort) wNumBytes, pData);
		}
		#endregion

		#region Cmd_LoadReg
		public BraviNor.Status_t Cmd_LoadReg(int wEEAddress, byte bRegAddress, byte bNumBytes)
		{
			return (Status_t)phhalHw_Rc663_Cmd_LoadReg(m_pDataParams, (ushort) wEEAddress, bRegAddress, bNumBytes);
		}
		#endregion

		#region Cmd_LoadProtocol
		public BraviNor.Status_t Cmd_LoadProtocol(byte bTxProtocol, byte bRxProtocol)
		{
			return (Status_t)phhalHw_Rc663_Cmd_LoadProtocol(m_pDataParams, bTxProtocol, bRxProtocol);
		}
		#endregion

		#region Cmd_LoadKeyE2
		public BraviNor.Status_t Cmd_LoadKeyE2(byte bKeyNo)
		{
			return (Status_t)phhalHw_Rc663_Cmd_LoadKeyE2(m_pDataParams, bKeyNo);
		}
		#endregion

		#region Cmd_StoreKeyE2
		public BraviNor.Status_t Cmd_StoreKeyE2(byte bKeyNo, byte[] pKeys)
		{
			byte bNumberOfkeys = 0;

			if(pKeys != null)
			{
				// Keys are packed at 6 bytes each, so 12 bytes store two keys. Any length that is
				// not a multiple of 6 is rejected before the native call. Null stores zero keys.
				if((pKeys.Length % 6) != 0)
				{
					return new BraviNor.Status_t(Error_CompCode.Error, Error_Param.INVALID_PARAMETER);
				}
				bNumberOfkeys = (byte)(pKeys.Length/6);
			}

			return (Status_t)phhalHw_Rc663_Cmd_StoreKeyE2(m_pDataParams, bKeyNo, pKeys, bNumberOfkeys);
		}
		#endregion

		#region Cmd_SoftReset
		public BraviNor.Status_t Cmd_SoftReset()
		{
			return (Status_t)phhalHw_Rc663_Cmd_SoftReset(m_pDataParams);
		}
		#endregion

		#region Cmd_AckReq
		public BraviNor.Status_t Cmd_AckReq(out byte[] pRxBuffer)
		{
			BraviNor.Status_t Status;

			System.UInt16 wRxBufferLen = 0;

			// This is a fixed 15-byte receive area. After the call it is trimmed to the reported
			// length: 4 reported bytes leave a 4-byte array, and 0 leaves an empty array, not
			// null.
			pRxBuffer = new byte[15];

			Status = (BraviNor.Status_t)phhalHw_Rc663_Cmd_AckReq(m_pDataParams, pRxBuffer, ref wRxBufferLen);

			Array.Resize(ref pRxBuffer, wRxBufferLen);

			return Status;
		}
		#endregion

		/// 
		/// Constructor
		/// 
		public Rc663()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = System.Runtime.InteropServices.GCHandle.Alloc(m_DataParamsInt, System.Runtime.InteropServices.GCHandleType.Pinned);
			m_LoadRegConfigInt = new LoadRegConfig_t[1];
			// Pinned because Init hands the address of this element to the native library.
			m_pLoadRegConfigInt = System.Runtime.InteropServices.GCHandle.Alloc(m_LoadRegConfigInt, System.Runtime.InteropServices.GCHandleType.Pinned);
		}

		/// 
		/// Destructor
		/// 
		~Rc663()
		{
			// Releases every pin. After finalization, the addresses given to the native library no
			// longer refer to fixed memory.
			if(m_pTxBuffer.IsAllocated == true)
			{
				m_pTxBuffer.Free();
			}
			if(m_pRxBuffer.IsAllocated == true)
			{
				m_pRxBuffer.Free();
			}
			if(m_pLoadRegConfigInt.IsAllocated == true)
			{
				m_pLoadRegConfigInt.Free();
			}
			if(m_pDataParamsInt.IsAllocated == true)
			{
				m_pDataParamsInt.Free();
			}
		}
		#endregion

		#region Properties
		public DataParams_t DataParams
		{
			get {return m_DataParamsInt[0];}
			// The getter returns a copy. The setter overwrites the pinned struct, including the
			// buffer pointers and sizes that Init set.
			set {m_DataParamsInt[0] = value;}
		}
		#endregion
	}
}
