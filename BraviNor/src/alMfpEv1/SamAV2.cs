/*
 * Wraps a native init routine: the constructor pins a one-element parameter struct, and Init hands
 * that struct, its byte size and the native pointers of a SAM HAL and a palMifare component to the
 * library. The finalizer later releases the pin.
 */
using System;
using System.Runtime.InteropServices;

using BraviNor;
using BraviNor.Hal;
using BraviNor.palMifare;

namespace BraviNor.alMfpEv1
{
	public class SamAV2 : Generic
	{
		#region Structs

		/// <summary>
		/// Sequential layout with Pack = 1 fixes field order and offsets, so the struct must match
		/// its native counterpart byte for byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		unsafe private struct DataParams_t
		{
			// Component ID
            public UInt16 wId;

            // The pPalMifareDataParams parameter 
            public IntPtr pPalMifareDataParams;

            // The pHalSamDataParams parameter 
            public IntPtr pHalSamDataParams;

			// buffer for calculating the crypto stuff 
			public fixed byte bKeyModifier[6];
		}

		private DataParams_t[] m_DataParamsInt;
		#endregion

		#region Imports

		[DllImport(Common.IMPORT_LIBRARY_NAME)]
        static private extern UInt16 phalMfpEv1_SamAV2_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalSamDataParams, IntPtr pPalMifareDataParams);

        #endregion

        public SamAV2()
        {
			m_DataParamsInt = new DataParams_t[1];
			m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        public BraviNor.Status_t Init(BraviNor.Hal.SamAV2 pHalSam, BraviNor.palMifare.Generic pPalMifare)
        {
            return (Status_t)phalMfpEv1_SamAV2_Init(ref m_DataParamsInt[0],
                 (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHalSam.m_pDataParams, pPalMifare.m_pDataParams);

        }


		private DataParams_t DataParams
		{
			set { m_DataParamsInt[0] = value; }
			// DataParams_t is a value type, so this returns a copy; changes reach the pinned array
			// only through the setter.
			get { return m_DataParamsInt[0]; }
		}
	}
}
