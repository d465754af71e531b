/*
 * Binds the generic ISO 14443-4 layer to a native PC/SC init by pinning a one-element DataParams_t
 * array and passing it, with its packed size and a HAL pointer, to that init. The enums list a
 * custom configuration id and two sets of mode values. DataParams exposes the single-byte protocol
 * state fields that follow the HAL pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4
{

	public class PCSC : palI14443p4.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p4_Pcsc_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		PCSC.DataParams_t[] m_DataParamsInt;

        /// <summary>
        /// EXCHANGE aliases CUSTOM_BEGIN, so both equal 0xE000.
        /// </summary>
        public enum PcscConfig : int
		{
			//! Custom configuration for the HAL_PCSC
			CUSTOM_BEGIN				= 0xE000,
			//! Value defines which exchange mode for Pcsc HAL
			EXCHANGE					= CUSTOM_BEGIN,
		};

		public enum PcscMode : int
		{
            DEFAULT         = 0x00,
            DIRECT			= 0x01,
        };

		public enum PcscExchangeMode : int
		{
            TRANSPARENT		= 0x00,
            NORMAL			= 0x01,
        };

		public Status_t Init( BraviNor.Hal.Generic pHal )
		{
			return (Status_t) phpalI14443p4_Pcsc_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
		}

		public PCSC()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~PCSC()
		{
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		const int RESERVED_BUFFER_LEN		= 8;

		/// <summary>
		/// Pack=1 and the field order have to match the native struct. Each protocol state value
		/// occupies one byte after the HAL pointer.
		/// </summary>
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
			public byte bExchangeType;	
		};

		/// <summary>
		/// Returns a copy of the struct; write changes back through the setter so the pinned memory
		/// is updated.
		/// </summary>
		public DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};
};
