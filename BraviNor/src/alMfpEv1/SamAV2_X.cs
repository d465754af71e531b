/*
 * Binds a SAM AV2 HAL and a SamAV2_X palMifare component to native code. A pinned one-element
 * struct array lives from construction until finalization. Init passes element 0 by reference,
 * along with the struct's marshalled size, so the library can check the layout it was given.
 */
using System;
using System.Runtime.InteropServices;

using BraviNor;
using BraviNor.Hal;
using BraviNor.palMifare;


namespace BraviNor.alMfpEv1
{
    public class SamAV2_X : Generic
    {
        #region Structs

		/// <summary>
		/// Holds only an ID and two native pointers, packed with no padding to match the native
		/// layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		unsafe private struct DataParams_t
        {
            // Component ID	
            public UInt16 wId; 

            // Parameter structure of HAL component : embedded SAM MIFARE(R) PLUS EV1 
            public IntPtr pHalDataParams;

            // Parameter structure of palMifare component 
            public IntPtr pPalMifareDataParams;
        }

        private DataParams_t[] m_DataParamsInt;
        #endregion

        #region Imports

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static private extern UInt16 phalMfpEv1_SamAV2_X_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams, IntPtr pPalMifareDataParams);

        #endregion

        public SamAV2_X()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning stops the GC from moving the array, so its address stays valid for as long
            // as native code keeps it.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2_X()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        public BraviNor.Status_t Init(BraviNor.Hal.SamAV2 pHal, BraviNor.palMifare.SamAV2_X pPalMifare)
        {
            return (Status_t)phalMfpEv1_SamAV2_X_Init(ref m_DataParamsInt[0], 
                (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams, pPalMifare.m_pDataParams);
        }


        private DataParams_t DataParams
        {
            set { m_DataParamsInt[0] = value; }
            // Reads copy the whole struct out of the pinned array rather than referencing it.
            get { return m_DataParamsInt[0]; }
        }
    }
}
