/*
 * The software variant pins a one-element DataParams_t array at construction. Init lets native
 * code fill it and link it to a generic HAL parameter block. The struct reproduces the native
 * layout, including an inline 10-byte NFCID3 area. The public DataParams accessor copies the whole
 * block in and out, and the finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI18092mPI
{
    public class SoftwareNfcip2 : Generic
    {
        /// <summary>
        /// This constant sets the byte size of NfcId3Buffer, so the struct layout depends on it.
        /// </summary>
        public const Byte NFCID3_LENGTH = 10;           
        private DataParams_t[] m_DataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI18092mPI_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);
        
        /// <summary>
        /// Pack=1 sequential layout; every field offset after the inline buffer relies on it
        /// matching the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        unsafe public struct DataParams_t
        {
            public UInt16 Id;
            public IntPtr pHalDataParams;
            public Byte bNfcIdValid;

            /// <summary>
            /// The Size attribute makes this struct take NFCID3_LENGTH bytes, although only its
            /// first byte is named. This reserves inline space for the full identifier.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 0, Size = SoftwareNfcip2.NFCID3_LENGTH)]
            [System.Runtime.CompilerServices.UnsafeValueType]
            public struct NfcId3Buffer
            {
                /// <summary>
                /// Only the first byte of the 10-byte area is reachable by name.
                /// </summary>
                public Byte FixedElementField;
            }
            /// <summary>
            /// This occupies 10 bytes between bNfcIdValid and bStateNow, so the fields that follow
            /// land at the native offsets.
            /// </summary>
            public NfcId3Buffer aNfcid3i;
            public Byte bStateNow;
            public Byte Did;
            public Byte bNadEnabled;
            public Byte Nad;
            public Byte Wt;
            public Byte Fsl;
            public Byte Pni;
            public Byte Dsi;
            public Byte Dri;
            public Byte bMaxRetryCount;
        };
        public Status_t Init(Hal.Generic pHal)
        {
            // Marshal.SizeOf includes the 10-byte inline buffer, so the native init sees the full
            // packed size.
            return (Status_t)phpalI18092mPI_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }
        public SoftwareNfcip2()
        {
            m_DataParamsInt = new DataParams_t[1];
            // The array is pinned so the base class can hand native code a fixed address.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }
        ~SoftwareNfcip2()
        {
            // The handle is freed only if it is still allocated.
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }
        public DataParams_t DataParams
        {
            get
            {
                // This returns a copy of the block, including the inline NFCID3 bytes. Changes
                // apply only when assigned back through the setter.
                return m_DataParamsInt[0];
            }
            set
            {
                m_DataParamsInt[0] = value;
            }
        }
    }
}
