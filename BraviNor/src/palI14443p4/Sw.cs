/*
 * Binds the generic ISO 14443-4 layer to a native init whose DataParams_t holds the full
 * block-protocol state, including three 5000-byte inline buffers. The constructor pins a
 * one-element array of that struct. Init passes the slot, Marshal.SizeOf of the struct and a HAL
 * pointer to the native init, and the finalizer frees the pin. Config lists backend-specific
 * configuration ids.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4
{
	public class Sw : palI14443p4.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p4_Sw_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		Sw.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.Generic pHal )
		{
			return (Status_t) phpalI14443p4_Sw_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
		}

		/// <summary>
		/// The ids run consecutively from 0xE000 to 0xE00A. The frame format and framing option
		/// entries come in pairs, one per transfer direction.
		/// </summary>
		public enum Config : int
		{
			MAX_WTX_LOOP_TIME		        = 0xE000,
			SUPPRESS_DESELECT               = 0xE001,
			USED_RETRY_COUNT                = 0xE002,
			FRAME_FORMAT_PCD_2_PICC         = 0xE003,
			FRAME_FORMAT_PICC_2_PCD         = 0xE004,

			// Frame options settings per direction
			FRAMING_OPTIONS_SYNC_SUPPRESSION_PCD_2_PICC         = 0xE005,
			FRAMING_OPTIONS_SYNC_SUPPRESSION_PICC_2_PCD         = 0xE006,
			FRAMING_OPTIONS_SOF_EOF_SUPPRESSION_PCD_2_PICC      = 0xE007,
			FRAMING_OPTIONS_SOF_EOF_SUPPRESSION_PICC_2_PCD      = 0xE008,
			FRAMING_OPTIONS_START_STOP_BIT_SUPPRESSION_PCD_2_PICC      = 0xE009,
			FRAMING_OPTIONS_START_STOP_BIT_SUPPRESSION_PICC_2_PCD      = 0xE00A,
		};

		public Sw()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~Sw()
		{
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		[StructLayout (LayoutKind.Sequential, Pack=1)]
		public struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;

			public byte bStateNow;
			public byte bCidEnabled;
			public byte bCid;
			public byte bNadEnabled;
			public byte bNad;
			public byte bFwi;
			public byte bFsdi;
			public byte bFsci;
			public byte bPcbBlockNum;
			public byte bMaxRetryCount;
			public byte bUsedRetryCount;
			public byte bSuppressDeselect;
			public UInt32 dwWTXLoopTimeLimit;
			/// <summary>
			/// Field order, not the order in which the nested types are declared, sets the layout:
			/// Tx, then Rx, then Tmp, each 5000 bytes inline, so the struct is larger than 15000
			/// bytes.
			/// </summary>
			public EnhancedBlockBufferTx pbEnhancedBlockBufferTx;
			public EnhancedBlockBufferRx pbEnhancedBlockBufferRx;
			public EnhancedBlockBufferTmp pbEnhancedBlockBufferTmp;
			public UInt16 wTxBufferLength;
			public UInt16 wRxBufferStartPos;
			public byte bEnhancedBlockStateTx;
			public byte bFwecSyncEnabledTx;
			public byte bEnhancedBlockStateRx;
			public byte bFwecSyncEnabledRx;

			[StructLayout(LayoutKind.Sequential, Size = 5000)]
			[UnsafeValueType]
			public struct EnhancedBlockBufferRx
			{
				// Fields
				public byte FixedElementField;                
			}	
	
			[StructLayout(LayoutKind.Sequential, Size = 5000)]
			[UnsafeValueType]
			public struct EnhancedBlockBufferTmp
			{
				// Fields
				public byte FixedElementField;                
			}

			[StructLayout(LayoutKind.Sequential, Size = 5000)]
			[UnsafeValueType]
			public struct EnhancedBlockBufferTx
			{
				// Fields
				public byte FixedElementField;                
			}
		};

		/// <summary>
		/// Each get copies the whole struct, including all three 5000-byte buffers. Read it once
		/// into a local, change that, and write it back with a single set.
		/// </summary>
		public DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};
};
