/*
 * Binds the generic ISO 14443-4 layer to a native init that takes a socket BAL and a caller-sized
 * exchange buffer. Besides the pinned DataParams_t array, the class owns a second pinned byte
 * array that Init allocates, and the native init receives its address and size. ExchangeBuffer and
 * ExchangeBufferData expose that same memory to managed callers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4
{
	public class Android : palI14443p4.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p4_Android_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pBalDataParams, IntPtr pExchangeBuffer, UInt16 wExchangeBufSize);

		Android.DataParams_t[] m_DataParamsInt;

		public enum Config : int
		{
			SYS_INFO_SIZE						= 0xE000,
		}

		public Status_t Init( BraviNor.Bal.SocketWin pBal, int wExchangeBufferSize )
		{
			// Calling Init again releases the previous buffer's pin before a new buffer is pinned,
			// so only the latest buffer stays fixed in memory.
			if (m_pExchangeBuffer.IsAllocated)
				m_pExchangeBuffer.Free();
			
			// The buffer gets 3 bytes beyond the requested size, and the same enlarged size is
			// passed to native code. For example, a request of 256 allocates and reports 259.
			m_bExchangeBuffer = new byte[wExchangeBufferSize + 3];
			m_pExchangeBuffer = GCHandle.Alloc( m_bExchangeBuffer, GCHandleType.Pinned );

			return (Status_t) phpalI14443p4_Android_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pBal.m_pDataParams, m_pExchangeBuffer.AddrOfPinnedObject(), (UInt16)(wExchangeBufferSize + 3));
        }

		public Android()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~Android()
		{
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		/// <summary>
		/// Matches the Size = 5 of AvailableTechnologiesBuffer below.
		/// </summary>
		const int TECHNOLOGIE_CNT = 5;
		const int EXCHANGE_DATA_OFFSET = 14;

		[StructLayout (LayoutKind.Sequential, Pack=1)]
		public struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pBalDataParams;

			/// <summary>
			/// bIsOpen and bUsedTechnologies are private, but they must stay in place to keep the
			/// offsets of the later fields.
			/// </summary>
			byte bIsOpen;
			public AvailableTechnologiesBuffer abAvailableTechnologies;
			byte bUsedTechnologies;
			public IntPtr pExchangeBuffer;
			public UInt16 wExchangeBufSize;

			[StructLayout(LayoutKind.Sequential, Size = 5)]
			[UnsafeValueType]
			public struct AvailableTechnologiesBuffer
			{
				// Fields
				public byte FixedElementField;                
			}
		};

		public DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }

		byte[] m_bExchangeBuffer;
		GCHandle m_pExchangeBuffer;

		public byte[] ExchangeBuffer {
            get { return m_bExchangeBuffer; }
        }

		public byte[] ExchangeBufferData {
            get {
                // Returns a new copy of everything from byte 14 onward; a 259-byte buffer gives
                // 245 bytes. Before Init the buffer is null, so this getter throws.
                byte[] exchangeBuffer = new byte[ m_bExchangeBuffer.Length - EXCHANGE_DATA_OFFSET ];
                Array.Copy( m_bExchangeBuffer, EXCHANGE_DATA_OFFSET, exchangeBuffer, 0, exchangeBuffer.Length );

                return exchangeBuffer;
            }
        }
    };
};
