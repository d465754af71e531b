/*
 * Binds the generic ISO 14443-4 layer to a Hal.Rd710. The constructor pins a one-element
 * DataParams_t array, Init passes that slot and its packed size to the native init, and the
 * finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4
{
	public class Rd710 : palI14443p4.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p4_Rd710_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		Rd710.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.Rd710 pHal )
		{
			return (Status_t) phpalI14443p4_Rd710_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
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

		/// <summary>
		/// Only an id and the HAL pointer are mirrored here.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, Pack=1)]
		public struct DataParams_t
		{
			public UInt16 wId;
			public IntPtr pHalDataParams;
		};

		public DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};
};
