/*
 * Wraps a native key store kept in library memory. The constructor pins one parameter block, and
 * Init sizes the store by key entries, version pairs per entry and usage counters. The inherited
 * Generic methods then format entries and set keys through the block's pinned address.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.KeyStore
{
    /// <summary>
    /// Software KeyStore: the keys are held by the reader library.
    /// </summary>
    public class Sw : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pKeyEntries;
            public UInt16 wNoOfKeyEntries;
            public UInt16 wNoOfKeyVersionPairs;
            public UInt16 wNoOfKUCEntries;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phKeyStore_Sw_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, UInt16 wNoOfKeyEntries, UInt16 wNoOfKeyVersionPairs, UInt16 wNoOfKUCEntries);

        /// <summary>
        /// Makes room for wNoOfKeyEntries key entries of wNoOfKeyVersionPairs versions each and
        /// wNoOfKUCEntries key usage counters.
        /// </summary>
        public Status_t Init(int wNoOfKeyEntries, int wNoOfKeyVersionPairs, int wNoOfKUCEntries)
        {
            // Each int count is cast to UInt16; outside a checked context only the low 16 bits
            // survive, e.g. 65537 becomes 1.
            return (Status_t)phKeyStore_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), (UInt16)wNoOfKeyEntries, (UInt16)wNoOfKeyVersionPairs, (UInt16)wNoOfKUCEntries);
        }

        public Sw() : base()
        {
            m_DataParamsInt = new DataParams_t[1];
            // Pinning keeps the block at a fixed address, since m_pDataParams reads it with
            // AddrOfPinnedObject.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }
    }
}
