/*
 * Wraps native FeliCa application commands. Sw pins a one-element DataParams_t array and Init
 * links it to a palFelica handle; every Generic method then passes the pinned address with its
 * call. Receive buffers are allocated at a fixed size before the call. Afterwards they are resized
 * using the count the library returned, so callers get arrays sized to the data.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.alFelica
{
    /// <summary>
    /// Configuration identifiers of GetConfig; the values pass to the library unchanged.
    /// </summary>
    public enum Config
    {
    }

    public abstract class Generic
    {
        protected GCHandle m_pDataParamsInt = new GCHandle();

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalFelica_RequestResponse")]
        static extern UInt16 phalFelica_RequestResponse(IntPtr pDataParams, ref byte pMode);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalFelica_RequestService")]
        static extern UInt16 phalFelica_RequestService(IntPtr pDataParams, byte bTxNumServices, byte[] pTxServiceList, ref byte pRxNumServices, byte[] pRxServiceList);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalFelica_Read")]
        static extern UInt16 phalFelica_Read(IntPtr pDataParams, byte bNumServices, byte[] pServiceList, byte bTxNumBlocks, byte[] pBlockList, byte bBlockListLength, ref byte pRxNumBlocks, byte[] pBlockData);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalFelica_Write")]
        static extern UInt16 phalFelica_Write(IntPtr pDataParams, byte bNumServices, byte[] pServiceList, byte bNumBlocks, byte[] pBlockList, byte bBlockListLength, byte[] pBlockData);

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalFelica_GetConfig")]
        static extern UInt16 phalFelica_GetConfig(IntPtr pDataParams, UInt16 wConfig, ref UInt16 pValue);

        public Status_t RequestResponse(out byte bMode)
        {
            // Set before the call because an out value must be assigned before it can be passed by
            // ref.
            bMode = 0;
            return (Status_t)phalFelica_RequestResponse(m_pDataParams, ref bMode);
        }

        public Status_t RequestService(byte bTxNumServices, byte[] pTxServiceList, out byte pRxNumServices, out byte[] pRxServiceList)
        {
            pRxNumServices = 0;
            // Each returned service entry takes two bytes, so after the call the list is resized
            // to 2 × count: three services give a 6-byte array, and a count left at 0 gives an
            // empty one.
            pRxServiceList = new byte[64];
            Status_t status = (Status_t)phalFelica_RequestService(m_pDataParams, bTxNumServices, pTxServiceList, ref pRxNumServices, pRxServiceList);
            Array.Resize(ref pRxServiceList, 2*pRxNumServices);
            return status;
        }

        public Status_t Read(byte bNumServices, byte[] pServiceList, byte bTxNumBlocks, byte[] pBlockList, out byte[] pBlockData)
        {
            Status_t status;
            byte bRxNumBlocks = 0;
            // Each block is 16 bytes, and the array is resized to 16 × received blocks: two blocks
            // give 32 bytes. If the count stays at its starting 0, the result is an empty array.
            pBlockData = new byte[192];
            // A null block list is sent with length 0; otherwise its array length is sent as a
            // byte.
            status = (Status_t)phalFelica_Read(m_pDataParams, bNumServices, pServiceList, bTxNumBlocks, pBlockList, pBlockList == null ? (byte)0 : (byte)pBlockList.Length, ref bRxNumBlocks, pBlockData);
            Array.Resize(ref pBlockData, 16 * bRxNumBlocks);
            return status;
        }

        public Status_t Write(byte bNumServices, byte[] pServiceList, byte bNumBlocks, byte[] pBlockList, byte[] pBlockData)
        {
                    
            // Uses the same null rule for the block list as Read; pBlockData passes unchanged, and
            // only the status comes back.
            return (Status_t)phalFelica_Write(m_pDataParams, bNumServices, pServiceList, bNumBlocks, pBlockList, pBlockList == null ? (byte)0 : (byte)pBlockList.Length, pBlockData);
        }

        public Status_t GetConfig(Config wConfig, out Int32 pValue)
        {
            Status_t status;
            // The library fills a 16-bit value, which is widened to Int32, so pValue always lies
            // in 0..65535.
            UInt16 value = 0;
            status = (Status_t)phalFelica_GetConfig(m_pDataParams, (UInt16)wConfig, ref value);
            pValue = value;
            return status;
        }
 
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }

    /// <summary>
    /// Construct, then call Init with a palFelica object before any Generic method, since every one
    /// of them passes the pinned parameters to the library.
    /// </summary>
    public class Sw : Generic
    {
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct DataParams_t
        {
            public UInt16 wId;
            public IntPtr pPalDataParams;
            public UInt16 wAdditionalInfo;
        }

        private DataParams_t[] m_DataParamsInt;

        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalFelica_Sw_Init")]
        static extern UInt16 phalFelica_Sw_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);

        public Status_t Init(BraviNor.palFelica.Generic pPalFelicaDataParams)
        {
            // Init gets a reference to element 0 of the pinned array, so the library fills the
            // same memory that m_pDataParams later points to.
            return (Status_t)phalFelica_Sw_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pPalFelicaDataParams.m_pDataParams);
        }

        public Sw()
        { 
            m_DataParamsInt = new DataParams_t[1];
        
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~Sw()
        {
            if (m_pDataParamsInt.IsAllocated)
            {
                // Guarded by IsAllocated so the pin is released at most once.
                m_pDataParamsInt.Free();
            }
        }

        public DataParams_t DataParams
        {
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }
    }
}
