/*
 * Wraps a native CID manager. Rd710 pins a one-element DataParams_t array, and Init binds it to a
 * Hal.Rd710 handle. Generic's GetFreeCid and FreeCid then pass the pinned address to the library.
 * The handle must be pinned before m_pDataParams is read, so the order is: construct, then Init,
 * then request or free CIDs.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.CidManager
{
    public abstract class Generic
    {
        protected GCHandle m_pDataParamsInt = new GCHandle();

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phCidManager_GetFreeCid")]
        static extern UInt16 phCidManager_GetFreeCid(IntPtr pDataParams, ref byte pCid);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phCidManager_FreeCid")]
        static extern UInt16 phCidManager_FreeCid(IntPtr pDataParams, byte bCid);

        public Status_t GetFreeCid(out byte pCid)
        {
            // An out parameter must be assigned before it can be passed by ref; the native call
            // then overwrites it with the CID it hands out.
            pCid = 0;
            return (Status_t)phCidManager_GetFreeCid(m_pDataParams, ref pCid);
        }

        public Status_t FreeCid(byte bCid)
        {
            return (Status_t)phCidManager_FreeCid(m_pDataParams, bCid);
        }

        public const byte LAST_CID = 14;

        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }

    public class Rd710 : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            IntPtr pHalDataParams;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phCidManager_Rd710_Init")]
        static extern UInt16 phCidManager_Rd710_Init(ref DataParams_t pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);

        public Status_t Init(BraviNor.Hal.Rd710 pHal)
        {
            return (Status_t)phCidManager_Rd710_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }

        public Rd710()
        { 
            m_DataParamsInt = new DataParams_t[1];
        
            // Pinning keeps the array at one address, so the pointer the library stores at Init
            // stays valid until the finalizer frees the handle.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Rd710()
        {
            if (m_pDataParamsInt.IsAllocated)
            {
                m_pDataParamsInt.Free();
            }
        }

        private DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }
    }
}
