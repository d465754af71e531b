/*
 * Binds the MIFARE Ultralight application-layer commands of Generic to a native SAM AV2 data
 * block. The constructor pins a one-element DataParams_t array and stores the handle in the base
 * class, Init has the native initializer fill that element from the HAL and PAL objects, and each
 * inherited command then passes the pinned element's address.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alMful
{
    public class SamAV2 : Generic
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
        static extern UInt16 phalMful_SamAV2_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalSamDataParams, IntPtr pPalMifareDataParams);

        #endregion
        // Methods
        #region Methods

        public Status_t Init(Hal.SamAV2 oHal, palMifare.Generic oPalMifare)
        {
            // Either argument may be null and then goes to native code as a zero pointer. With
            // Pack = 1 the size sent is 2 + 8 + 8 = 18 bytes in a 64-bit process and 2 + 4 + 4 =
            // 10 in a 32-bit one.
            return (Status_t)phalMful_SamAV2_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), oHal == null ? IntPtr.Zero : oHal.m_pDataParams, oPalMifare == null ? IntPtr.Zero : oPalMifare.m_pDataParams);
        }

        #endregion
        #region Constructor + Destructor

        public SamAV2()
            : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning keeps the element at a fixed address, so the pointer returned by the base
            // m_pDataParams stays valid for every native call.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2()
        {
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        #endregion

        #region Properties

        public DataParams_t DataParams
        {
            // The getter returns a copy of the struct; only the setter changes what native code
            // reads.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
