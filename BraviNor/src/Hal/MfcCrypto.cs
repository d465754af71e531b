/*
 * Wraps native authentication and data-coding functions in a managed class through P/Invoke,
 * keeping the native state block in a one-element array that is pinned in the constructor and
 * passed by reference to every call. Init must run first: it pins a transmit buffer and hands its
 * address, the size of the state block and the underlying HAL's parameters to native code. Each
 * Cmd method allocates an output array of a fixed or computed size, lets the native function fill
 * it, and replaces it with null when the returned status differs from a default Status_t. The
 * finalizer releases both pinned handles.
 */
namespace BraviNor.Hal
{
	using System;
	using System.Runtime.InteropServices;

	public class  MfcCrypto : BraviNor.Hal.Generic
	{

        public enum Config : int
        {
            ENABLE = 57344
        }

        /// <summary>
        /// Mirrors the native parameter block byte for byte (Pack = 1), so field order and sizes
        /// must not change; each nested buffer struct declares only one byte but reserves its full
        /// Size (4, 4, 48 and 16 bytes) as an inline fixed array.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1 )] public struct  DataParams_t
	    {
		    private unsafe ushort wId;
		    private unsafe IntPtr pHalDataParams;

            [StructLayoutAttribute(LayoutKind.Sequential, Size = 4)]
            [System.Runtime.CompilerServices.UnsafeValueTypeAttribute]
            public struct RndABuffer
            {
                public byte FixedElementField;
            }
            private unsafe RndABuffer rA_buf;

            [StructLayoutAttribute(LayoutKind.Sequential, Size = 4)]
            [System.Runtime.CompilerServices.UnsafeValueTypeAttribute]
            public struct RndBpBuffer
            {
                public byte FixedElementField;
            }
            private unsafe RndBpBuffer rBp_buf;

            [StructLayoutAttribute(LayoutKind.Sequential, Size = 48)]
            [System.Runtime.CompilerServices.UnsafeValueTypeAttribute]
            public struct CryptoRegister
            {
                public byte FixedElementField;
            }
            private unsafe CryptoRegister cryptoReg;

            [StructLayoutAttribute(LayoutKind.Sequential, Size = 16)]
            [System.Runtime.CompilerServices.UnsafeValueTypeAttribute]
            public struct RandomRegister
            {
                public byte FixedElementField;
            }
            private unsafe RandomRegister randReg;
		    /// <summary>
		    /// Address of the pinned managed array allocated in Init, so it stays valid only while
		    /// that handle is held.
		    /// </summary>
		    private unsafe IntPtr pTxBuffer;
		    private unsafe ushort wTxBufSize;
		    private unsafe ushort wTxBufLen;
		    private unsafe byte bCryptoState;
		    private unsafe byte bActivated;
		    private unsafe uint uIdForSpFeed1;
		    private unsafe byte bEnabled;
		    private unsafe byte bRxBits;
	    }

	    [DllImport( Common.IMPORT_LIBRARY_NAME )]
	    private static extern ushort phhalHw_MfcCrypto_Init(ref DataParams_t pDataParams, ushort wSizeOfDataParams, IntPtr pHalDataParams, IntPtr pTxBuffer, ushort wTxBufSize );

	    [DllImport( Common.IMPORT_LIBRARY_NAME )]
	    private static extern ushort phhalHw_MfcCrypto_Cmd_EncodeAuth1(ref DataParams_t pDataParams, byte bAuthType, byte bBlockAddr, byte[] pAuth1Msg  );

	    [DllImport( Common.IMPORT_LIBRARY_NAME )]
	    private static extern ushort phhalHw_MfcCrypto_Cmd_DecodeAuth1(ref DataParams_t pDataParams, byte[] pAuth1Reply, ushort wAuth1ReplyLength, byte bAuth1ReplyBits, byte[] pUid, byte[] pKey, byte[] pRndA, byte[] pRndB  );
	
        [DllImport( Common.IMPORT_LIBRARY_NAME )]
	    private static extern ushort phhalHw_MfcCrypto_Cmd_EncodeAuth2(ref DataParams_t pDataParams, byte[] pAuth2Msg  );

	    [DllImport( Common.IMPORT_LIBRARY_NAME )]
	    private static extern ushort phhalHw_MfcCrypto_Cmd_DecodeAuth2(ref DataParams_t pDataParams, byte[] pAuth2Reply, ushort wAuth2ReplyLength, byte bAuth2ReplyBits, byte[] pRndB2  );

	    [DllImport( Common.IMPORT_LIBRARY_NAME )]
	    private static extern ushort phhalHw_MfcCrypto_Cmd_CodeData(ref DataParams_t pDataParams, byte[] pDataIn, uint dwDataBitLen, byte[] pDataOut  );

	    /// <summary>
	    /// Kept as a one-element array so it can be pinned as a whole and its single element passed
	    /// by ref to native code.
	    /// </summary>
	    DataParams_t[] m_DataParamsInt;
    	byte[] m_bTxBuffer;
	    GCHandle  m_pTxBuffer;

	    public BraviNor.Status_t Cmd_EncodeAuth1(byte bAuthType, byte bBlockAddr, out byte[] pAuth1Msg)
	    {
		    // Five bytes are allocated for the native encoder to write into; a shorter array would
		    // let it write past the end.
		    pAuth1Msg = new byte[5];
		    BraviNor.Status_t t = (BraviNor.Status_t)phhalHw_MfcCrypto_Cmd_EncodeAuth1(ref m_DataParamsInt[0],  bAuthType, bBlockAddr, pAuth1Msg  );
		    if( !t.Equals( new BraviNor.Status_t() ) )
		    {
			    pAuth1Msg = null;
		    }
		    return t;
	    }

	    public BraviNor.Status_t Cmd_DecodeAuth1(byte[] pAuth1Reply, int wAuth1ReplyLength, byte bAuth1ReplyBits, byte[] pUid, byte[] pKey, byte[] pRndA, out byte[] pRndB)
	    {
		    // Receives four bytes from the native decoder; pRndA is passed through unchanged and
		    // must be sized by the caller.
		    pRndB = new byte[4];
		    BraviNor.Status_t t = (BraviNor.Status_t)phhalHw_MfcCrypto_Cmd_DecodeAuth1(ref m_DataParamsInt[0],  pAuth1Reply, (ushort)wAuth1ReplyLength, bAuth1ReplyBits, pUid, pKey, pRndA, pRndB  );
		    if( !t.Equals( new BraviNor.Status_t() ) )
		    {
			    pRndB = null;
		    }
		    return t;
	    }

	    public BraviNor.Status_t Cmd_EncodeAuth2(out byte[] pAuth2Msg)
	    {
		    // Nine bytes are allocated as the output area for the second encoded message.
		    pAuth2Msg = new byte[9];
		    BraviNor.Status_t t = (BraviNor.Status_t)phhalHw_MfcCrypto_Cmd_EncodeAuth2(ref m_DataParamsInt[0],  pAuth2Msg  );
		    if( !t.Equals( new BraviNor.Status_t() ) )
		    {
			    pAuth2Msg = null;
		    }
		    return t;
	    }

	    public BraviNor.Status_t Cmd_DecodeAuth2(byte[] pAuth2Reply, int wAuth2ReplyLength, byte bAuth2ReplyBits, out byte[] pRndB2)
	    {
		    pRndB2 = new byte[4];
		    // The int length is narrowed to 16 bits to match the native signature.
		    BraviNor.Status_t t = (BraviNor.Status_t)phhalHw_MfcCrypto_Cmd_DecodeAuth2(ref m_DataParamsInt[0],  pAuth2Reply, (ushort)wAuth2ReplyLength, bAuth2ReplyBits, pRndB2  );
		    if( !t.Equals( new BraviNor.Status_t() ) )
		    {
			    pRndB2 = null;
		    }
		    return t;
	    }

	    public BraviNor.Status_t Cmd_CodeData(byte[] pDataIn, long dwDataBitLen, out byte[] pDataOut)
	    {
		    // Rounds the bit length up to whole bytes: 12 bits gives 12 >> 3 = 1 plus 1 for the 4
		    // leftover bits, so 2 bytes, while 16 bits gives exactly 2.
		    int i = (int)(dwDataBitLen % 8 == 0 ? (dwDataBitLen >> 3) : ((dwDataBitLen >> 3) + 1));
		    pDataOut = new byte[i];
		    BraviNor.Status_t t = (BraviNor.Status_t)phhalHw_MfcCrypto_Cmd_CodeData(ref m_DataParamsInt[0],  pDataIn, (uint)dwDataBitLen, pDataOut  );
		    if( !t.Equals( new BraviNor.Status_t() ) )
		    {
			    pDataOut = null;
		    }
		    return t;

	    }	

	    public BraviNor.Status_t Init(BraviNor.Hal.Generic /* pHal */ pHal, int /* uint16_t */ wTxBufferSize)
	    {
		    // Releases the pin from an earlier Init so calling Init again does not leave the old
		    // buffer pinned.
		    if (m_pTxBuffer.IsAllocated)
		    {
		        m_pTxBuffer.Free();
		    }

		    m_bTxBuffer = new byte[wTxBufferSize];
		    m_pTxBuffer = GCHandle.Alloc( m_bTxBuffer, GCHandleType.Pinned);

		    // Passes the managed struct size so the native side knows the caller's view of the
		    // block's size.
		    return (BraviNor.Status_t)phhalHw_MfcCrypto_Init( ref m_DataParamsInt[0], (ushort)(Marshal.SizeOf(typeof(DataParams_t))), pHal.m_pDataParams, m_pTxBuffer.AddrOfPinnedObject(), (ushort)wTxBufferSize );
	    }


        public MfcCrypto()
        {
		    m_DataParamsInt = new DataParams_t[1] ;
            // Pinning keeps the state array at a fixed address for the object's lifetime.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

	    /// <summary>
	    /// Frees each handle only if it is allocated, since Init may never have been called.
	    /// </summary>
	    ~MfcCrypto()
	    {
            if (m_pTxBuffer.IsAllocated)
            {
                m_pTxBuffer.Free();
            }
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }


        /// <summary>
        /// Because DataParams_t is a value type, get returns a copy, and set overwrites the pinned
        /// element in place.
        /// </summary>
        public MfcCrypto.DataParams_t DataParams
        {
            set
            {
                m_DataParamsInt[0] = value;
            }
            get
            {
                return m_DataParamsInt[0];
            }
        }


    }
}
