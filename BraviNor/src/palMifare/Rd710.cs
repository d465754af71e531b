/*
 * Prepares the PAL MIFARE layer for an Rd710 reader, whose native data block holds only an ID and
 * the HAL pointer. The constructor pins a one-element DataParams_t array whose address the
 * inherited Generic commands use, Init lets the native initializer fill it, and the finalizer
 * frees the pin.
 */
using System;
using System.Runtime.InteropServices;


namespace BraviNor.palMifare
{
    public class Rd710 : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16   wId;                          /**< ID for validation purposes. */
            public IntPtr   pHalDataParams;               /**< Pointer to the HAL data parameters. */
        }

        // Globals
        #region Globals

        private DataParams_t[] m_DataParamsInt;

        #endregion
        // Native Functions
        #region Native

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_Rd710_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);

        #endregion
        // Methods
        #region Methods

        /// <summary>
        /// Initialisation function of PAL MIFARE Layer of Rd710.
        /// </summary>
        /// <param name="pHal">HAL Layer Component.</param>
        public Status_t Init(Hal.Rd710 pHal)
        {
            // Accepts only a Hal.Rd710 and dereferences it without a null check. With Pack = 1 the
            // size passed is 2 + 8 = 10 bytes on 64-bit and 2 + 4 = 6 on 32-bit.
            return (Status_t)phpalMifare_Rd710_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }

        #endregion
        #region Constructor + Destructor

        public Rd710() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Rd710()
        {
            // Guard against freeing an unallocated handle, which would throw.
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
            // The setter stores into the pinned element that native calls read.
            set { m_DataParamsInt[0] = value; }
        }

        #endregion
    }
}
