/*
 * Sets up the PC/SC variant of the PAL MIFARE layer so that the exchange and authentication
 * commands inherited from Generic run against a pinned native data block. The constructor pins a
 * one-element DataParams_t array, Init passes its first element with the HAL and ISO 14443-4
 * pointers to the native initializer, and the finalizer drops the pin.
 */
using System;
using System.Runtime.InteropServices;


namespace BraviNor.palMifare
{
    public class PCSC : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16   wId;                          /**< ID for validation purposes. */
            public IntPtr   pHalDataParams;               /**< Pointer to the HAL data parameters. */
            public IntPtr   pPalI14443p4DataParams;       /**< Pointer to the PAL 14443-4 data parameters. */
            /// <summary>
            /// Pack = 1 places these four bytes and wWriteAddress straight after the two pointers
            /// with no padding: in a 64-bit process they sit at offsets 18 to 21, wWriteAddress at
            /// 22, and the struct is 24 bytes.
            /// </summary>
            public byte     bWaitForWriteData;
            public byte     bWaitForIncrementValue;
            public byte     bWaitForDecrementValue;
            public byte     bExchangeType;
            public UInt16   wWriteAddress;
        }

        // Globals
        #region Globals

        private DataParams_t[] m_DataParamsInt;

        #endregion
        // Native Functions
        #region Native

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_Pcsc_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams, IntPtr pPalI14443p4DataParams);

        #endregion
        // Methods
        #region Methods

        /// <summary>
        /// Initialisation function of PAL MIFARE Layer.
        /// </summary>
        /// <param name="pHal">HAL Layer Component.</param>
        /// <param name="pI14443p4">I14443-4 Layer Component.</param>
        public Status_t Init(BraviNor.Hal.Generic pHal, BraviNor.palI14443p4.Generic pI14443p4)
        {
            // Both components are dereferenced without a null check, so neither may be null.
            return (Status_t)phpalMifare_Pcsc_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams, pI14443p4.m_pDataParams);
        }

        #endregion
        #region Constructor + Destructor

        public PCSC() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning fixes the element's address so the base m_pDataParams can hand it to native
            // code.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~PCSC()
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
            get { return m_DataParamsInt[0]; }
            // The setter writes into the pinned element that native code reads; the getter returns
            // a copy, so edits to it take effect only once it is assigned back.
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
