/*
 * Keeps a packed parameter struct in a pinned one-element array so that native code can work on it
 * at a fixed address. Init passes the struct, its size and a HAL pointer to the native
 * initializer. The finalizer frees the pin, and DataParams copies the struct by value.
 */
namespace BraviNor.palSli15693
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class Rd71x : BraviNor.palSli15693.Generic
    {
        private BraviNor.palSli15693.Rd71x.DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern ushort phpalSli15693_Rd710_Init([In, Out] ref BraviNor.palSli15693.Rd71x.DataParams_t m_pDataParams, ushort wSizeOfDataParams, IntPtr pHalDataParams);
        public Status_t Init(BraviNor.Hal.Generic pHal)
        {
            // pHal must not be null, because its m_pDataParams is read before the native call and
            // a null argument throws NullReferenceException. The packed size is 2+8+2+1+8+1 = 22
            // bytes on a 64-bit process and 18 on a 32-bit one.
            ushort num = phpalSli15693_Rd710_Init(ref this.m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(BraviNor.palSli15693.Rd71x.DataParams_t)), pHal.m_pDataParams);
            return (Status_t) num;
        }

        public Rd71x()
        {
            this.m_DataParamsInt = new BraviNor.palSli15693.Rd71x.DataParams_t[1];
            // Pins the array so element 0 keeps its address across garbage collections until the
            // finalizer runs.
            this.m_pDataParamsInt = GCHandle.Alloc(this.m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Rd71x()
        {
            if (this.m_pDataParamsInt.IsAllocated)
            {
                this.m_pDataParamsInt.Free();
            }
        }

        public BraviNor.palSli15693.Rd71x.DataParams_t DataParams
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
            /// <summary>
            /// Eight bytes inline. Only the first byte is named, and the rest are reached by
            /// offset.
            /// </summary>
            public BraviNor.palSli15693.Rd71x.DataParams_t.UidBuffer bUid;
            public byte bUidBitLength;
            [StructLayout(LayoutKind.Sequential, Size=8)]
            [UnsafeValueType]
            public struct UidBuffer
            {
                public byte FixedElementField;
            }
        }
    }
}
