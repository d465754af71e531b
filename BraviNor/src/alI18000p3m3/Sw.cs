/*
 * Pins a one-element struct array so the native layer gets a fixed address. The constructor pins
 * it, Init fills it through the native init with its size and the lower layer's address, and the
 * finalizer releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alI18000p3m3
{
    /// <summary>
    /// Software implementation of the ISO18000-3 Mode 3 Application Component.
    /// </summary>
    public class Sw : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalI18000p3m3DataParams;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phalI18000p3m3_Sw_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, IntPtr pPalI18000p3m3DataParams);

        public Status_t Init(BraviNor.palI18000p3m3.Generic pPalI18000p3m3)
        {
            // A null lower layer is sent as a zero pointer instead of throwing.
            return (Status_t)phalI18000p3m3_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (pPalI18000p3m3 == null) ? IntPtr.Zero : pPalI18000p3m3.m_pDataParams);
        }

        public Sw() : base()
        {
            // An array rather than a field lets the struct be pinned, with element 0 passed by
            // ref.
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            // The check avoids freeing a handle that was never allocated.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
