/*
 * Keeps a packed parameter struct in a pinned one-element array so native code can fill it in
 * place. Init passes it and its size to the native initializer together with a single SAM HAL
 * pointer. The finalizer unpins the array, and DataParams copies the whole struct in or out.
 */
namespace BraviNor.alMfdf
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class SamAV2_X : BraviNor.alMfdf.Generic
    {
        private BraviNor.alMfdf.SamAV2_X.DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phalMfdf_SamAV2_X_Init([In, Out] ref BraviNor.alMfdf.SamAV2_X.DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pHalSamDataParams);
        public Status_t Init(BraviNor.Hal.SamAV2 pHalSam)
        {
            // A null SAM HAL becomes IntPtr.Zero. With Pack=1 the size is 2+8+1+1+1+3+2 = 18 bytes
            // on a 64-bit process and 14 on a 32-bit one.
            ushort num = phalMfdf_SamAV2_X_Init(ref this.m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(BraviNor.alMfdf.SamAV2_X.DataParams_t)), (pHalSam == null) ? IntPtr.Zero : pHalSam.m_pDataParams);
            return (Status_t) num;
        }

        public SamAV2_X()
        {
            this.m_DataParamsInt = new BraviNor.alMfdf.SamAV2_X.DataParams_t[1];
            // Pinning keeps element 0 from moving while native code holds its address. The pin
            // lasts until the finalizer frees it.
            this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SamAV2_X()
        {
            if (this.m_pDataParamsInt.IsAllocated)
            {
                this.m_pDataParamsInt.Free();
            }
        }

        public BraviNor.alMfdf.SamAV2_X.DataParams_t DataParams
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
            public IntPtr pHalSamDataParams;
            public byte bAuthMode;
            public byte bKeyNo;
            public byte bWrappedMode;
            /// <summary>
            /// Three bytes reserved inline. Only the first byte has a name.
            /// </summary>
            public BraviNor.alMfdf.SamAV2_X.DataParams_t.AidBuffer pAid;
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
