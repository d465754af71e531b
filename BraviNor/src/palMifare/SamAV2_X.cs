/*
 * Sets up the PAL MIFARE layer on a SAM AV2 HAL with an optional ISO 14443-4 layer. Unlike the
 * other variants, its DataParams_t, the struct's fields and the DataParams property are all
 * private, so callers can neither read nor change the native block. Only the native initializer
 * writes it, through Init. The pinned one-element array from the constructor gives the inherited
 * Generic commands a stable address.
 */
using System;
using System.Runtime.InteropServices;


namespace BraviNor.palMifare
{
    /// <summary>
    ///  SamAV2_X-implementation of palMifare (using SAM AV2).
    /// </summary>
    public class SamAV2_X : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DataParams_t
        {
            /// <summary>
            /// No managed code here assigns these fields; they give the struct the layout and size
            /// that the native initializer writes into.
            /// </summary>
            private UInt16   wId;                         /**< ID for validation purposes. */
            private IntPtr   pHalDataParams;              /**< Pointer to HAL data parameters. */
            private IntPtr   pI14443p4DataParams;         /**< Pointer to I14443-4 data parameters. */
        }


        // Globals
        #region Globals

        private DataParams_t[] m_DataParamsInt;

        #endregion
        // Native Functions
        #region Native



        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_SamAV2_X_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams,
                                                 IntPtr pHalDataParams, IntPtr pI14443p4DataParams);

        #endregion
        // Methods
        #region Methods

        /// <summary>
        /// Initialisation function of PAL MIFARE Layer.
        /// </summary>
        /// <param name="pHal">HAL Layer Component.</param>
        /// <param name="pI14443p4">I14443-4 Layer Component.</param>
        public Status_t Init(Hal.SamAV2 pHal, palI14443p4.Generic pI14443p4)
        {
            // A zero pointer stands for a missing 14443-4 layer; pHal has no such check and must
            // be non-null.
            IntPtr pTmp = IntPtr.Zero;

            if (pI14443p4 != null)
            {
                pTmp = pI14443p4.m_pDataParams;
            }

            // The packed size passed is 18 bytes on 64-bit and 10 on 32-bit.
            return (Status_t)phpalMifare_SamAV2_X_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams, pTmp);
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
            if (m_pDataParamsInt.IsAllocated)
            {
                // Reached only when the handle is still allocated, since freeing twice would
                // throw.
                m_pDataParamsInt.Free();
            }
        }

        #endregion

        #region Properties

        private DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
