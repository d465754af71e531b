/*
 * Exposes a native library's block read, write and lock commands, plus AFI, DSFID,
 * system-information and block-security commands, as instance methods that return the library's
 * 16-bit result as Status_t. Every call passes m_pDataParams as its first argument. That value is
 * the address of a parameter structure pinned through m_pDataParamsInt, so a derived class must
 * allocate that pinned handle before it issues any command. Commands that return data get a native
 * pointer and length back, then copy that many bytes into a new managed array. The array is null
 * when the pointer or the length is zero.
 */
using System;
using System.Runtime.InteropServices;
namespace BraviNor.alI15693
{
    public abstract class Generic
	{
		/// <summary>
		/// Starts as an unallocated handle. A derived class must replace it with a pinned GCHandle,
		/// because m_pDataParams calls AddrOfPinnedObject, which throws InvalidOperationException
		/// on a handle that is not allocated and pinned.
		/// </summary>
		protected GCHandle m_pDataParamsInt = new GCHandle();

		public enum Option : byte
		{
			/// <summary>
			/// DEFAULT and OFF share the value 0, so the native side cannot tell them apart once
			/// the option is cast to a byte.
			/// </summary>
			DEFAULT = 0x00,
			OFF = 0x00,
			ON = 0x01
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_ReadSingleBlock(IntPtr pDataParams, byte bOption, byte bBlockNo, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
		/// <summary>
		/// The status is returned whatever the copy step finds, so pRxBuffer can be non-null next
		/// to an error status if the library set a pointer and a length; check the status before
		/// trusting the buffer.
		/// </summary>
		public Status_t ReadSingleBlock(Option bOption, byte bBlockNo, out byte[] pRxBuffer)
		{
			UInt16 pRxLength = 0;
			IntPtr ppRxBuffer = IntPtr.Zero;
			Status_t status = (Status_t)phalI15693_ReadSingleBlock(m_pDataParams, (byte)bOption, bBlockNo, ref ppRxBuffer, ref pRxLength);
			// Both checks are needed: a zero pointer cannot be copied from, and a zero length is
			// reported as null rather than as an empty array. Example: a set pointer with length 4
			// yields a 4-byte array.
			if(ppRxBuffer != IntPtr.Zero && pRxLength > 0)
			{
				pRxBuffer = new byte[pRxLength];
				// After this copy the returned array no longer depends on the native memory once
				// the call returns.
				Marshal.Copy(ppRxBuffer, pRxBuffer, 0, (int)pRxLength);
			}
			else
			{
				pRxBuffer = null;
			}
			return status;
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_ReadMultipleBlocks(IntPtr pDataParams, byte bOption, byte bBlockNo, UInt16 wNumBlocks, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
		/// <summary>
		/// The array size comes only from pRxLength, not from wNumBlocks, so the wrapper assumes no
		/// fixed bytes-per-block.
		/// </summary>
		public Status_t ReadMultipleBlocks(Option bOption, byte bBlockNo, UInt16 wNumBlocks, out byte[] pRxBuffer)
		{
			UInt16 pRxLength = 0;
			IntPtr ppRxBuffer = IntPtr.Zero;
			Status_t status = (Status_t)phalI15693_ReadMultipleBlocks(m_pDataParams, (byte)bOption, bBlockNo, wNumBlocks, ref ppRxBuffer, ref pRxLength);
			if(ppRxBuffer != IntPtr.Zero && pRxLength > 0)
			{
				pRxBuffer = new byte[pRxLength];
				Marshal.Copy(ppRxBuffer, pRxBuffer, 0, (int)pRxLength);
			}
			else
			{
				pRxBuffer = null;
			}
			return status;
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_WriteSingleBlock(IntPtr pDataParams, byte bOption, byte bBlockNo, [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] byte[] pTxBuffer, UInt16 wTxLength);
		/// <summary>
		/// The transmit length is read from pTxBuffer.Length, so a null array throws
		/// NullReferenceException before the native function is reached; the array is marshaled in
		/// only.
		/// </summary>
		public Status_t WriteSingleBlock(Option bOption, byte bBlockNo, byte[] pTxBuffer)
		{
			return (Status_t)phalI15693_WriteSingleBlock(m_pDataParams, (byte)bOption, bBlockNo, pTxBuffer, (UInt16)pTxBuffer.Length);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_WriteMultipleBlocks(IntPtr pDataParams, byte bOption, byte bBlockNo, UInt16 wNumBlocks, [In] [MarshalAs(UnmanagedType.LPArray, SizeConst = 4)] byte[] pTxBuffer, UInt16 wTxLength);
		/// <summary>
		/// wNumBlocks and the byte count are passed separately, and the wrapper does not check that
		/// the array length fits the block count.
		/// </summary>
		public Status_t WriteMultipleBlocks(Option bOption, byte bBlockNo, UInt16 wNumBlocks, byte[] pTxBuffer)
		{
			return (Status_t)phalI15693_WriteMultipleBlocks(m_pDataParams, (byte)bOption, bBlockNo, wNumBlocks, pTxBuffer, (UInt16)pTxBuffer.Length);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_LockBlock(IntPtr pDataParams, byte bOption, byte bBlockNo);
		public Status_t LockBlock(Option bOption, byte bBlockNo)
		{
			return (Status_t)phalI15693_LockBlock(m_pDataParams, (byte)bOption, bBlockNo);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_WriteAFI(IntPtr pDataParams, byte bOption, byte bAfi);
		public Status_t WriteAFI(Option bOption, byte bAfi)
		{
			return (Status_t)phalI15693_WriteAFI(m_pDataParams, (byte)bOption, bAfi);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_LockAFI(IntPtr pDataParams, byte bOption);
		public Status_t LockAFI(Option bOption)
		{
			return (Status_t)phalI15693_LockAFI(m_pDataParams, (byte)bOption);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_WriteDSFID(IntPtr pDataParams, byte bOption, byte bDsfid);
		public Status_t WriteDSFID(Option bOption, byte bDsfid)
		{
			return (Status_t)phalI15693_WriteDSFID(m_pDataParams, (byte)bOption, bDsfid);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_LockDSFID(IntPtr pDataParams, byte bOption);
		public Status_t LockDSFID(byte bOption)
		{
			return (Status_t)phalI15693_LockDSFID(m_pDataParams, bOption);
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_GetSystemInformation(IntPtr pDataParams, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
		/// <summary>
		/// Takes no option or block arguments; the reply is copied under the same null-on-empty
		/// rule as the read methods.
		/// </summary>
		public Status_t GetSystemInformation(out byte[] pRxBuffer)
		{
			UInt16 pRxLength = 0;
			IntPtr ppRxBuffer = IntPtr.Zero;
			Status_t status = (Status_t)phalI15693_GetSystemInformation(m_pDataParams, ref ppRxBuffer, ref pRxLength);
			if(ppRxBuffer != IntPtr.Zero && pRxLength > 0)
			{
				pRxBuffer = new byte[pRxLength];
				Marshal.Copy(ppRxBuffer, pRxBuffer, 0, (int)pRxLength);
			}
			else
			{
				pRxBuffer = null;
			}
			return status;
		}

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		private static extern UInt16 phalI15693_GetMultipleBlockSecurityStatus(IntPtr pDataParams, byte bBlockNo, UInt16 wNumBlocks, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
		/// <summary>
		/// Unlike the read commands this takes no Option byte; the reply is copied with the same
		/// null-on-empty rule.
		/// </summary>
		public Status_t GetMultipleBlockSecurityStatus(byte bBlockNo, UInt16 wNumBlocks, out byte[] pRxBuffer)
		{
			UInt16 pRxLength = 0;
			IntPtr ppRxBuffer = IntPtr.Zero;
			Status_t status = (Status_t)phalI15693_GetMultipleBlockSecurityStatus(m_pDataParams, bBlockNo, wNumBlocks, ref ppRxBuffer, ref pRxLength);
			if (ppRxBuffer != IntPtr.Zero && pRxLength > 0)
			{
				pRxBuffer = new byte[pRxLength];
				Marshal.Copy(ppRxBuffer, pRxBuffer, 0, (int)pRxLength);
			}
			else
			{
				pRxBuffer = null;
			}
			return status;
		}

		/// <summary>
		/// Recomputed on every access from the pinned handle, so each wrapper call reads the
		/// handle's current address.
		/// </summary>
		public IntPtr m_pDataParams
		{
			get { return m_pDataParamsInt.AddrOfPinnedObject(); }
		}
    }
}
