/*
 * Initialises a native layer on top of another Generic bus object. Init enlarges and pins transmit
 * and receive buffers, and allocates and pins a 0xFE-byte ATR buffer that is returned to the
 * caller. It then passes these addresses, together with the other object's m_pDataParams, to the
 * native init. All pins stay held until the next Init or the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{

	public class Rd710Sam : Generic
	{
		/// <summary>
		/// Rd710Sam NONE Reader
		/// </summary>

		const int RESERVED_BUFFER_LEN = 11;
		/// <summary>
		/// Extra receive bytes added in Init, in the same way that RESERVED_BUFFER_LEN is added for
		/// transmit.
		/// </summary>
		const int RX_OVERLAP_LEN_EX_MAX = 4;

		private GCHandle m_pAtrBuffer;


		private byte[] m_bTxBuffer;
		private GCHandle m_pTxBuffer;

		private byte[] m_bRxBuffer;
		private GCHandle m_pRxBuffer;

		private DataParams_t[] m_DataParamsInt;

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;

            public IntPtr pBalClDataParams;
            public IntPtr pAtrBuffer;
            public ushort wMaxAtrBufSize;
            public ushort wAtrBufSize;
            public IntPtr pTxBuffer;
            public ushort wTxBufSize;
            public IntPtr pRxBuffer;
            public ushort wRxBufSize;
            public byte bCardOpened;
        }


		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phbalReg_Rd710Sam_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pBalDataParams, IntPtr pAtrBuffer, UInt16 wAtrBufSize, IntPtr pTxBuffer, UInt16 wTxBufSize, IntPtr pRxBuffer, UInt16 wRxBufSize);

		/// <summary>
		/// Sizes grow by the reserve lengths and are capped at 0xffff because they are passed as
		/// ushort: a transmit size of 256 becomes 267 and 65530 becomes 65535, while a receive size
		/// of 256 becomes 260.
		/// </summary>
		public Status_t Init(Generic pBal, int wTxBufferSize, int wRxBufferSize, out byte[] AtrBuffer)
		{

			if ((wTxBufferSize + RESERVED_BUFFER_LEN) > 0xffff)
			{
				wTxBufferSize = (0xffff);

			}
			else
			{
				wTxBufferSize += (RESERVED_BUFFER_LEN);//0xffff nicht überschreiten!		
			}

			if ((wRxBufferSize + RX_OVERLAP_LEN_EX_MAX) > 0xffff)
			{
				wRxBufferSize = (0xffff);

			}
			else
			{
				wRxBufferSize += (RX_OVERLAP_LEN_EX_MAX);//0xffff nicht überschreiten!
			}

			// Earlier pins are released first so repeated Init calls do not pile up pinned
			// handles; an AtrBuffer from an earlier call is no longer pinned afterwards.
			if (m_pAtrBuffer.IsAllocated) m_pAtrBuffer.Free();
			if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
			if (m_pRxBuffer.IsAllocated) m_pRxBuffer.Free();

			AtrBuffer = new byte[0xFE];

			m_bTxBuffer = new byte[wTxBufferSize];
			m_bRxBuffer = new byte[wRxBufferSize];

			m_pAtrBuffer = GCHandle.Alloc(AtrBuffer, GCHandleType.Pinned);
			m_pTxBuffer = GCHandle.Alloc(m_bTxBuffer, GCHandleType.Pinned);
			m_pRxBuffer = GCHandle.Alloc(m_bRxBuffer, GCHandleType.Pinned);

			// pBal must not be null, because its m_pDataParams is read for this call.
			return (Status_t)phbalReg_Rd710Sam_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t))
				, pBal.m_pDataParams,
				m_pAtrBuffer.AddrOfPinnedObject(),
				(ushort)AtrBuffer.Length,
				m_pTxBuffer.AddrOfPinnedObject(),
				(ushort)wTxBufferSize,
				m_pRxBuffer.AddrOfPinnedObject(),
				(ushort)wRxBufferSize);
		}

		public Rd710Sam() : base()
		{
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
		}

		~Rd710Sam()
		{
			if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
			if (m_pAtrBuffer.IsAllocated) m_pAtrBuffer.Free();
			if (m_pTxBuffer.IsAllocated) m_pTxBuffer.Free();
			if (m_pRxBuffer.IsAllocated) m_pRxBuffer.Free();
		}

		public DataParams_t DataParams
		{
			get { return m_DataParamsInt[0]; }
			set { m_DataParamsInt[0] = value; }
		}


	}
}
