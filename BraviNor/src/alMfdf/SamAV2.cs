/*
 * Keeps one packed parameter struct in a pinned single-element array so that native code can work
 * on it in place. The constructor pins the array, Init passes element 0, its packed byte size and
 * the raw parameter pointers of a SAM HAL, a HAL and a MIFARE PAL wrapper to the native
 * initializer, and the finalizer releases the pin. DataParams reads or replaces the whole struct
 * by value.
 */
namespace BraviNor.alMfdf
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class SamAV2 : BraviNor.alMfdf.Generic
    {
        /// <summary>
        /// Holds exactly one element. An array is used because a GCHandle can pin it, which keeps
        /// element 0 at a fixed address.
        /// </summary>
        private BraviNor.alMfdf.SamAV2.DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_SamAV2_Init([In, Out] ref BraviNor.alMfdf.SamAV2.DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pHalSamDataParams, IntPtr pHalDataParams, IntPtr pPalMifareDataParams);
        public Status_t Init(BraviNor.Hal.SamAV2 pHalSam, BraviNor.Hal.Generic pHal, BraviNor.palMifare.Generic pPalMifare)
        {
            // Null wrappers become IntPtr.Zero. Only raw pointers are passed, so the caller must
            // keep those wrappers alive while this one is in use. On a 64-bit process the packed
            // size is 2+8+8+8+1+1+1+3+2 = 34 bytes, and on a 32-bit process it is 22.
            ushort num = phalMfdf_SamAV2_Init(ref this.m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(BraviNor.alMfdf.SamAV2.DataParams_t)), (pHalSam == null) ? IntPtr.Zero : pHalSam.m_pDataParams, (pHal == null) ? IntPtr.Zero : pHal.m_pDataParams, (pPalMifare == null) ? IntPtr.Zero : pPalMifare.m_pDataParams);
            return (Status_t) num;
        }

        public SamAV2()
        {
            this.m_DataParamsInt = new BraviNor.alMfdf.SamAV2.DataParams_t[1];
            this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2()
        {
            if (this.m_pDataParamsInt.IsAllocated)
            {
                this.m_pDataParamsInt.Free();
            }
        }

        public BraviNor.alMfdf.SamAV2.DataParams_t DataParams
        {
            get
            {
                return this.m_DataParamsInt[0];
            }
            set
            {
                this.m_DataParamsInt[0] = value;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct DataParams_t
        {
            public ushort wId;
            public IntPtr pPalMifareDataParams;
            public IntPtr pHalSamDataParams;
            public IntPtr pHalDataParams;
            public byte bAuthMode;
            public byte bKeyNo;
            public byte bWrappedMode;
            /// <summary>
            /// Reserves three bytes inline. Only the first byte is named, so the rest must be
            /// reached by offset from it.
            /// </summary>
            public BraviNor.alMfdf.SamAV2.DataParams_t.AidBuffer pAid;
            public ushort wAdditionalInfo;
            [StructLayout(LayoutKind.Sequential, Size=3)]
            [UnsafeValueType]
            public struct AidBuffer
            {
                public byte FixedElementField;
            }
        }
    }
}
