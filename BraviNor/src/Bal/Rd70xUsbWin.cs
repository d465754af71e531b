/*
 * Wraps an RD70x USB bus: the constructor pins a one-element parameter array, and Init hands that
 * element to the native library with its marshalled size, 2 bytes, since the struct holds only a
 * ushort.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.Bal
{
    /// <summary>
    /// BAL of an RD70x reader on USB.
    /// </summary>
    public class Rd70xUsbWin : Generic
    {
        private DataParams_t[] m_DataParamsInt;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public ushort wId;
        }

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_Rd70xUsbWin_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams);

        public Status_t Init()
        {
            return (Status_t)phbalReg_Rd70xUsbWin_Init(ref m_DataParamsInt[0], (ushort)Marshal.SizeOf(typeof(DataParams_t)));
        }

        public Rd70xUsbWin() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Rd70xUsbWin()
        {
            // Only the parameter handle is pinned by this class, so it is the only one freed here.
            if (m_pDataParamsInt.IsAllocated) m_pDataParamsInt.Free();
        }
    }
}
