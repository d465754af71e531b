/*
 * Abstract base class that exposes the RATS, PPS, card activation and protocol-parameter queries
 * by calling the native phpalI14443p4a functions. Each method passes the address of a pinned
 * parameter block that a subclass constructor allocates into m_pDataParamsInt. Each method returns
 * the native code cast to Status_t. A subclass must therefore have run its constructor before any
 * call here.
 */
using System;
using System.Runtime.InteropServices;

namespace BraviNor.palI14443p4a
{
    public abstract class Generic
    {
        /// <summary>
        /// Set by each subclass constructor to a pinned handle on its one-element DataParams_t
        /// array. Pinning keeps the address stable while native code uses it.
        /// </summary>
        protected GCHandle m_pDataParamsInt;
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_Rats(IntPtr pDataParams, Byte bFsdi, Byte bCid, Byte[] pAts);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_Pps(IntPtr pDataParams, Byte bDri, Byte bDsi);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_ActivateCard(IntPtr pDataParams, Byte bFsdi, Byte bCid, Byte bDri, Byte bDsi, Byte[] pAts);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phpalI14443p4a_GetProtocolParams(IntPtr pDataParams, ref Byte pCidEnabled, ref Byte pCid, ref Byte pNadSupported, ref Byte pFwi, ref Byte pFsdi, ref Byte pFsci);
        public Status_t Rats(Byte bFsdi, Byte bCid, out Byte[] pAts)
        {
            // The native call writes the ATS into this 254-byte buffer.
            pAts = new Byte[254];
            Status_t status = (Status_t)phpalI14443p4a_Rats(m_pDataParams, bFsdi, bCid, pAts);
            if (status.Equals(Error_Gen.SUCCESS))
            {
                // The first ATS byte holds its length, so on success the array shrinks to it. For
                // example, pAts[0] = 5 leaves a 5-byte array. On any other status the full 254
                // bytes are kept.
                Array.Resize<Byte>(ref pAts, pAts[0]);
            }
            return status;
        }
        public Status_t Pps(Byte bDri, Byte bDsi)
        {
            return (Status_t)phpalI14443p4a_Pps(m_pDataParams, bDri, bDsi);
        }
        public Status_t ActivateCard(Byte bFsdi, Byte bCid, Byte bDri, Byte bDsi, out Byte[] pAts)
        {
            pAts = new Byte[254];
            Status_t status = (Status_t)phpalI14443p4a_ActivateCard(m_pDataParams, bFsdi, bCid, bDri, bDsi, pAts);
            if (status.Equals(Error_Gen.SUCCESS))
            {
                // The array is trimmed to the ATS length byte only on success, as in Rats.
                Array.Resize<Byte>(ref pAts, pAts[0]);
            }
            return status;
        }
        public Status_t GetProtocolParams(out Byte pCidEnabled, out Byte pCid, out Byte pNadSupported, out Byte pFwi, out Byte pFsdi, out Byte pFsci)
        {
            // The out values must be assigned before they can be passed by ref. Zeros remain
            // wherever the native call writes nothing.
            pCidEnabled = 0;
            pCid = 0;
            pNadSupported = 0;
            pFwi = 0;
            pFsdi = 0;
            pFsci = 0;
            return (Status_t)phpalI14443p4a_GetProtocolParams(m_pDataParams, ref pCidEnabled, ref pCid, ref pNadSupported, ref pFwi, ref pFsdi, ref pFsci);
        }
        public IntPtr m_pDataParams
        {
            get
            {
                // This is the address of element 0 of the pinned array, which is the DataParams_t
                // block. It is only valid while the handle stays allocated.
                return m_pDataParamsInt.AddrOfPinnedObject();
            }
        }
    }
}
