/*
 * Managed wrappers that forward ISO/IEC 14443-3 Type A card activation and data exchange calls to
 * functions in a native library through P/Invoke. Generic holds the protocol calls and a pinned
 * GCHandle. Each concrete class allocates a one-element array of its own DataParams_t layout and
 * pins it in its constructor, and every Generic call passes that array's address through
 * m_pDataParams. Each Init passes the same struct slot and its byte size to a backend-specific
 * native init function, together with the HAL's own pointer. Output arrays are allocated in
 * managed code at fixed sizes, filled by the native side and trimmed to the length it reports, and
 * native status codes are cast to Status_t.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p3a
{
	using UI8 = System.Byte;
    

	/// <summary>
	/// Base for every backend below. Its methods never read the struct contents; they only pass the
	/// pinned address a subclass supplies, so a subclass has to allocate m_pDataParamsInt before
	/// any call is made.
	/// </summary>
	public abstract class Generic
	{
		public const int TIMEOUT_DEFAULT_MS     = 10;
        public const int EXT_TIME_US            = 60;

		/// <summary>
		/// Pinned handle to the subclass's one-element DataParams_t array. Pinning keeps the
		/// address handed to native code fixed while the garbage collector moves objects, and each
		/// subclass finalizer frees it.
		/// </summary>
		protected GCHandle m_pDataParamsInt;

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_RequestA( IntPtr pDataParams, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2), Out] byte[] pAtqA );
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_WakeUpA( IntPtr pDataParams, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2), Out] byte[] pAtqA );
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_HaltA(IntPtr pDataParams );
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Anticollision(IntPtr pDataParams, UI8 bCascadeLevel, [MarshalAs(UnmanagedType.LPArray, SizeConst = 4), In] byte[] pUidIn, byte bNvbUidIn, [MarshalAs(UnmanagedType.LPArray, SizeConst = 4), Out] byte[] pUidOut, ref UI8 pNvbUidOut);
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Select(IntPtr pDataParams, UI8 bCascadeLevel, [MarshalAs(UnmanagedType.LPArray, SizeConst = 4), In] byte[] pUidIn, ref UI8 pSak);
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_ActivateCard( IntPtr pDataParams, byte[] pUidIn, UI8 bLenUidIn, [MarshalAs(UnmanagedType.LPArray, SizeConst=10), Out] byte[] pUidOut, ref UI8 pLenUidOut, ref UI8 pSak, ref UI8 pMoreCardsAvailable);

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Exchange(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength );
		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_GetSerialNo(IntPtr pDataParams, [MarshalAs(UnmanagedType.LPArray, SizeConst=10), Out] byte[] pRxBuffer, ref UI8 pRxLength );

		/// <summary>
		/// Allocates the 2-byte buffer that the native declaration expects (SizeConst = 2) before
		/// the call. The array is handed out whatever the status is, so callers should check the
		/// returned status before reading it.
		/// </summary>
		public Status_t RequestA( out byte[] pAtqA )
		{
			pAtqA = new byte[2];

            return (Status_t) phpalI14443p3a_RequestA( m_pDataParams, pAtqA );
        }

		/// <summary>
		/// Uses the same 2-byte buffer handling as RequestA, routed to the native wake-up function.
		/// </summary>
		public Status_t WakeUpA( out byte[] pAtqA )
		{
			pAtqA = new byte[2];

			return (Status_t) phpalI14443p3a_WakeUpA( m_pDataParams, pAtqA );
        }

		public Status_t HaltA()
		{
			return (Status_t) phpalI14443p3a_HaltA( m_pDataParams );
		}

		public Status_t Anticollision( byte bCascadeLevel, byte[] pUidIn, byte bNvbUidIn, out byte[] pUidOut, out byte pNvbUidOut )
		{
			// The threshold is compared as a raw byte. For example, a bNvbUidIn of 0x20 gets a
			// 4-byte pUidOut, and 0x70 gets a 1-byte pUidOut.
			if (bNvbUidIn < 0x40)
				pUidOut = new byte[4];
			else
				pUidOut = new byte[1];

			// C# requires an out parameter to be assigned before it can be passed by ref, so zero
			// is what the caller sees if the native function leaves it unwritten.
			pNvbUidOut = 0;

			return (Status_t)phpalI14443p3a_Anticollision( m_pDataParams, bCascadeLevel, pUidIn, bNvbUidIn, pUidOut, ref pNvbUidOut );
		}

		public Status_t Select( byte bCascadeLevel, byte[] pUidIn, out byte pSak )
		{
			// Zeroed for the same out/ref reason as in Anticollision; the native function writes
			// its result through this reference.
			pSak = 0;

			return (Status_t) phpalI14443p3a_Select( m_pDataParams, bCascadeLevel, pUidIn, ref pSak );
		}    

		/// <summary>
		/// A null pUidIn is sent with a length of 0. Otherwise the whole array length is sent, cast
		/// to a byte.
		/// </summary>
		public Status_t ActivateCard(byte[] pUidIn, out byte[] pUidOut, out byte pSak, out byte pMoreCardsAvailable)
		{
			pUidOut = new byte[10];
			pSak = 0;
			pMoreCardsAvailable = 0;

			byte bLenUidIn;
			if (pUidIn != null)
				bLenUidIn = (byte)pUidIn.Length;
			else
				bLenUidIn = 0;

			// bLenUidIn is passed twice: by value as the input length and by ref as the output
			// length, so after the call it holds the length the native side reported. For example,
			// a 4-byte pUidIn goes in as 4, and if 7 comes back, the 10-byte pUidOut is trimmed to
			// 7.
			Status_t status = (Status_t)phpalI14443p3a_ActivateCard(m_pDataParams, pUidIn, bLenUidIn, pUidOut, ref bLenUidIn, ref pSak, ref pMoreCardsAvailable);

			// Array.Resize allocates a new array of that length and copies the leading bytes. It
			// runs whatever the status is, and a length of 0 leaves an empty array rather than
			// null.
			Array.Resize<byte>(ref pUidOut, bLenUidIn);

			return status;
		}        

		/// <summary>
		/// wOption is narrowed to UInt16, and a null pTxBuffer is sent with length 0. The native
		/// function returns a pointer to its own receive buffer instead of filling a managed array,
		/// so the bytes are copied out with Marshal.Copy right after the call.
		/// </summary>
		public Status_t Exchange( int wOption, byte[] pTxBuffer, out byte[] pRxBuffer )
		{
			Status_t status;
			UInt16 wTxLength = 0;
			UInt16 wRxLength = 0;
			IntPtr pRxBufferPtr = IntPtr.Zero;

			if (pTxBuffer != null)
				wTxLength = (UInt16)pTxBuffer.Length;

			status = (Status_t) phpalI14443p3a_Exchange( m_pDataParams, (UInt16) wOption, pTxBuffer, wTxLength, ref pRxBufferPtr, ref wRxLength );

			// A zero receive length yields a null pRxBuffer rather than an empty array. A non-zero
			// length is copied whatever the returned status is.
			if (wRxLength > 0) {
				pRxBuffer = new byte[wRxLength];
				Marshal.Copy( pRxBufferPtr, pRxBuffer, 0, wRxLength );
			} else
                pRxBuffer = null;

			return status;
	    }

		public Status_t GetSerialNumber( out byte[] pSnr )
		{
			Status_t status;
			byte bLength = 0;

			// The native side writes into this 10-byte buffer and reports the length in bLength.
			// The array is then trimmed: a reported 7 leaves 7 elements, and a reported 0 leaves
			// an empty array.
			pSnr = new byte[10];

			status = (Status_t) phpalI14443p3a_GetSerialNo( m_pDataParams, pSnr, ref bLength ); 
			Array.Resize<byte>(ref pSnr, bLength);

			return status;
		}

		/// <summary>
		/// Address of element 0 of the pinned array, recomputed on each access. AddrOfPinnedObject
		/// throws InvalidOperationException if the handle was never allocated or has already been
		/// freed.
		/// </summary>
		public IntPtr m_pDataParams
		{
			get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
	};

	/// <summary>
	/// Backend whose DataParams_t holds a 10-byte UID area, a UID length and a completion byte. Its
	/// Init accepts any Hal.Generic.
	/// </summary>
	public class Sw : palI14443p3a.Generic
	{

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Sw_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		Sw.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.Generic pHal )
		{
			// The struct is passed by ref straight from the pinned array slot, so the native init
			// writes into the same memory that m_pDataParams later points at. Marshal.SizeOf gives
			// the packed managed size, which arrives as wSizeOfDataParams.
			return (Status_t) phpalI14443p3a_Sw_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
		}

		public Sw()
		{
			// A one-element array is used because GCHandle can pin an array of blittable structs,
			// which gives one fixed address shared by Init and every Generic call.
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~Sw()
		{
			// The IsAllocated check avoids calling Free on a handle that is not allocated, which
			// would throw.
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		/// <summary>
		/// Pack=1 removes padding, so the offsets follow declaration order byte by byte. Native
		/// code reads this memory at the offsets it defines, so reordering, adding or resizing a
		/// field changes what it sees.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack=1)]
		public struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;

			public UidBuffer abUid;
			public byte bUidLength;
			public byte bUidComplete;
		
			/// <summary>
			/// Size = 10 reserves 10 bytes inline, but only the first byte has a managed field; the
			/// other nine have no named member.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Size = 10)]
			[UnsafeValueType]
			public struct UidBuffer
			{
				// Fields
				public byte FixedElementField;                
			}

	    };

		/// <summary>
		/// The getter returns a copy of the struct. To change a field, modify that copy and assign
		/// it back through the setter so the pinned array, and with it native code, sees the
		/// change.
		/// </summary>
		public DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};

	/// <summary>
	/// Same pattern and layout as Sw, but Init requires a Hal.SamAV2. Its DataParams_t and
	/// DataParams are private, so the struct can be reached only from inside this class.
	/// </summary>
	public class SamAV2_X : palI14443p3a.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_SamAV2_X_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		SamAV2_X.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.SamAV2 pHal )
		{
			return (Status_t) phpalI14443p3a_SamAV2_X_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
		}

		public SamAV2_X()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~SamAV2_X()
		{
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		[StructLayout (LayoutKind.Sequential, Pack=1)]
		struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;

			public SamUidBuffer abUid;
			public byte bUidLength;
			public byte bUidComplete;
		
			[StructLayout(LayoutKind.Sequential, Size = 10)]
			[UnsafeValueType]
			public struct SamUidBuffer
			{
				// Fields
				public byte FixedElementField;                
			}
	    };

		private DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};

	/// <summary>
	/// Same UID-holding layout as Sw, but Init requires a Hal.Rd70x.
	/// </summary>
	public class Rd70x : palI14443p3a.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Rd70x_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		Rd70x.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.Rd70x pHal )
		{
			return (Status_t) phpalI14443p3a_Rd70x_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
		}

		public Rd70x()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~Rd70x()
		{
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		[StructLayout (LayoutKind.Sequential, Pack=1)]
		struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;

			public Rd70xUidBuffer abUid;
			public byte bUidLength;
			public byte bUidComplete;

			[StructLayout(LayoutKind.Sequential, Size = 10)]
			[UnsafeValueType]
			public struct Rd70xUidBuffer
			{
				// Fields
				public byte FixedElementField;                
			}

		};

		private DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};

	/// <summary>
	/// This struct holds only an id and the HAL pointer, so no UID fields are mirrored on the
	/// managed side for this backend.
	/// </summary>
	public class Rd710 : palI14443p3a.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Rd710_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		Rd710.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.Rd710 pHal )
		{
			return (Status_t) phpalI14443p3a_Rd710_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
		}

		public Rd710()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc( m_DataParamsInt, GCHandleType.Pinned );
		}
		~Rd710()
		{
			if (m_pDataParamsInt.IsAllocated == true)
				m_pDataParamsInt.Free();
		}

		[StructLayout (LayoutKind.Sequential, Pack=1)]
		struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;
		};

		private DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};

	/// <summary>
	/// Like Sw, Init accepts any Hal.Generic, but the struct mirrors only the id and the HAL
	/// pointer.
	/// </summary>
	public class PCSC : palI14443p3a.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p3a_Pcsc_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		PCSC.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.Generic pHal )
		{
			return (Status_t) phpalI14443p3a_Pcsc_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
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

		[StructLayout (LayoutKind.Sequential, Pack=1)]
		struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;	
		};		

		private DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};

};
