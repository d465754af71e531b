/*
 * Binds the generic ISO 14443-4 layer to a Hal.SamAV2. The constructor pins a one-element
 * DataParams_t array, Init passes that slot with its packed size and the HAL pointer to the native
 * init, and the finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4
{
	public class SamAV2_X : palI14443p4.Generic
	{

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
		static extern UInt16 phpalI14443p4_SamAV2_X_Init( ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams );

		SamAV2_X.DataParams_t[] m_DataParamsInt;

		public Status_t Init( BraviNor.Hal.SamAV2 pHal )
		{
			return (Status_t) phpalI14443p4_SamAV2_X_Init( ref m_DataParamsInt[0], (UInt16) Marshal.SizeOf( typeof( DataParams_t ) ), pHal.m_pDataParams );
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
		};

		/// <summary>
		/// Private, so only this class can read or replace the struct.
		/// </summary>
		private DataParams_t DataParams {
			get { return m_DataParamsInt[0]; }
		    set { m_DataParamsInt[0] = value; }
        }
	};
};
