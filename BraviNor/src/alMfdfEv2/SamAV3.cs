using System;
using System.Runtime.InteropServices;

using BraviNor;

namespace BraviNor.alMfdfEv2
{
    public class SamAV3 : Generic
    {
        #region Structs

        /// <summary>
        /// Public but laid out for native use: field order, types and Pack = 1 must match the
        /// native structure whose size Init passes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        unsafe public struct DataParams_t
        {
			public ushort wId;
			public IntPtr pPalMifareDataParams;			// To handle Mifare data.
			public IntPtr pHalSamDataParams;				// Component for handling the SAM communication.
			public IntPtr pHalDataParams;					// Component for handling the secure messaging layer.
			public byte bAuthMode;							// Authentication mode (ISO or AV2).
			public byte bKeyNo;							// The key no.
			public byte bWrappedMode;						// Wrapped or legacy mode.
			public fixed byte pAid[3];						// The application id (3 bytes, base 16)
			public ushort wAdditionalInfo;			        // Additional info, to garantee retrocompatibility.
        }

        private DataParams_t[] m_DataParamsInt;
        #endregion
        #region Imports
        /// <summary>
        /// Note the argument order: SAM HAL, then the generic HAL, then the MIFARE layer, which is
        /// not the order the fields appear in the struct.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static private extern UInt16 phalMfdfEv2_SamAV3_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalSamDataParams, IntPtr pHalDataParams, IntPtr pPalMifareDataParams);
        #endregion

        public SamAV3()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinned so the native component can keep using the struct's address after Init.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV3()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        public BraviNor.Status_t Init(BraviNor.Hal.SamAV3 pHalSam, BraviNor.Hal.Generic pHal, BraviNor.palMifare.Generic pPalMifare)
        {
            UInt16 status = phalMfdfEv2_SamAV3_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHalSam.m_pDataParams, pHal.m_pDataParams, pPalMifare.m_pDataParams);
            return (Status_t)status;
        }


        /// <summary>
        /// The setter overwrites the pinned struct in place; the getter returns a copy, so edited
        /// fields must be assigned back.
        /// </summary>
        public DataParams_t DataParams
        {
            set { m_DataParamsInt[0] = value; }
            get { return m_DataParamsInt[0]; }
        }
    }
}
