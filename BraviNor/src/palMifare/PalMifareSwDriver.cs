/*
 * Sets up the software PAL MIFARE layer, whose native data block links a HAL object with an
 * optional ISO 14443-4 layer. The constructor pins a one-element DataParams_t array for the base
 * class, Init fills it through the native initializer, SetPalWId can overwrite its ID field in
 * place, and the finalizer releases the pin. The inherited Generic commands all pass that
 * element's address.
 */
using System;
using System.Runtime.InteropServices;


namespace BraviNor.palMifare
{
    /// <summary>
    ///  SW-implementation of palMifare (without using SAM).
    /// </summary>
    public class Sw : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
	        public UInt16   wId;                         /**< ID for validation purposes. */
	        public IntPtr   pHalDataParams;               /**< Pointer to HAL data parameters. */
            public IntPtr   pI14443p4DataParams;          /**< Pointer to I14443-4 data parameters. */
        }


        // Globals
        #region Globals
        
        private DataParams_t[] m_DataParamsInt;

        #endregion
        // Native Functions
        #region Native

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, 
                                                 IntPtr pHalDataParams, IntPtr pI14443p4DataParams);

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
            // Starts as a zero pointer so a null pI14443p4 reaches native code as no 14443-4
            // layer; pHal gets no such check and must be non-null.
            IntPtr pTmp = IntPtr.Zero;

            if(pI14443p4 != null)
            {
                pTmp = pI14443p4.m_pDataParams;
            }

            // The packed size passed is 2 + 8 + 8 = 18 bytes on 64-bit and 10 on 32-bit.
            return (Status_t)phpalMifare_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams, pTmp);
        }
        public void SetPalWId(UInt16 val)
        {
            // Writes the field in place in the pinned element, so native calls see the new ID
            // without the whole struct being reassigned through DataParams.
            m_DataParamsInt[0].wId = val;
        }

        #endregion

        #region Constructor + Destructor

        public Sw() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~Sw()
        {
            // Freeing a handle that is not allocated throws, hence the guard.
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
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
