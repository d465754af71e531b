/*
 * Keeps a packed parameter struct in a pinned one-element array so native code can read and write
 * it in place. Init sends the struct, its byte size and a HAL pointer to the native initializer.
 * The finalizer releases the pin, and DataParams reads or replaces the struct by value.
 */
namespace BraviNor.palSli15693
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class Sw : BraviNor.palSli15693.Generic
    {
        private BraviNor.palSli15693.Sw.DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalSli15693_Sw_Init([In, Out] ref BraviNor.palSli15693.Sw.DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pHalDataParams);
        public Status_t Init(BraviNor.Hal.Generic pHal)
        {
            // pHal is dereferenced directly, so passing null throws NullReferenceException before
            // any native call. The packed size is 2+8+2+1+8+1+1 = 23 bytes on a 64-bit process and
            // 19 on a 32-bit one.
            ushort num = phpalSli15693_Sw_Init(ref this.m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(BraviNor.palSli15693.Sw.DataParams_t)), pHal.m_pDataParams);
            return (Status_t) num;
        }

        public Sw()
        {
            this.m_DataParamsInt = new BraviNor.palSli15693.Sw.DataParams_t[1];
            // The pinned handle is stored in the inherited field and freed only by the finalizer.
            this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            if (this.m_pDataParamsInt.IsAllocated)
            {
                this.m_pDataParamsInt.Free();
            }
        }

        public BraviNor.palSli15693.Sw.DataParams_t DataParams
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
            public IntPtr pHalDataParams;
            public ushort wAdditionalInfo;
            public byte bFlags;
            public BraviNor.palSli15693.Sw.DataParams_t.UidBuffer bUid;
            public byte bUidBitLength;
            /// <summary>
            /// Follows the UID length byte directly, since Pack=1 adds no padding.
            /// </summary>
            public byte bBuffering;
            [StructLayout(LayoutKind.Sequential, Size=8)]
            [UnsafeValueType]
            public struct UidBuffer
            {
                public byte FixedElementField;
            }
        }
    }
}
