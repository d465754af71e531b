/*
 * Ties the Ultralight commands inherited from Generic to the SAM AV2 X-mode native data block,
 * which links a SAM HAL object with a SAM AV2 X PAL MIFARE object. A pinned one-element
 * DataParams_t array created in the constructor holds the block, Init passes its first element to
 * the native initializer, and the inherited commands address that same element.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMful
{
    public class SamAV2_X : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct DataParams_t
        {
            public UInt16  wId;                           /**< ID for validation purposes. */
            public IntPtr  pHalSamDataParams;                /**< Pointer to HAL data parameters (not used). */
            public IntPtr  pPalMifareDataParams;              /**< Pointer to PAL data parameters. */
        }

        // Globals
        #region Globals

        private DataParams_t[] m_DataParamsInt;

        #endregion
        // Native Functions
        #region Native

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phalMful_SamAV2_X_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalSamDataParams, IntPtr pPalMifareDataParams);

        #endregion
        // Methods
        #region Methods

        public Status_t Init(Hal.SamAV2 oHal, palMifare.SamAV2_X oPalMifare)
        {
            // The PAL argument must be the SAM AV2 X variant. A null argument becomes a zero
            // pointer; the packed size is 18 bytes on 64-bit and 10 on 32-bit.
            return (Status_t)phalMful_SamAV2_X_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), oHal == null ? IntPtr.Zero : oHal.m_pDataParams, oPalMifare == null ? IntPtr.Zero : oPalMifare.m_pDataParams);
        }

        #endregion
        #region Constructor + Destructor

        public SamAV2_X()
            : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2_X()
        {
            // The check stops Free from running on a handle that was never allocated or is already
            // freed, which would throw.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        #endregion

        #region Properties

        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            // The setter writes into the pinned element, so the next native call sees the new
            // values.
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
