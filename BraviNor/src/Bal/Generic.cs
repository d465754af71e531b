using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BraviNor.Bal
{
    /// <summary>
    /// Generic BAL Component of Reader Library Framework. Must be inherited by a bus specific
    /// class.
    /// </summary>
    public abstract class Generic
    {
        #region Constants

        /// <summary>
        /// Bytes that one port name may take in the port list, its terminating zero included.
        /// </summary>
        public const int PORT_NAME_SIZE = 256;

        #endregion

        #region Globals

        /// <summary>
        /// Handle for data parameters (Cannot be moved by the GC).
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        #endregion

        #region DLLIMPORTS

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_GetPortList(IntPtr pDataParams, UInt16 wPortBufSize, byte[] pPortNames, ref UInt16 pNumOfPorts);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_SetPort(IntPtr pDataParams, byte[] pPortName);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_OpenPort(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_ClosePort(IntPtr pDataParams);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        private static extern UInt16 phbalReg_Exchange(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, UInt16 wRxBufSize, byte[] pRxBuffer, ref UInt16 pRxLength);

        #endregion

        #region Methods

        /// <summary>
        /// Lists up to wPortBufSize port names. The native side writes them one after another,
        /// each ending with a zero byte, into a buffer of wPortBufSize * PORT_NAME_SIZE bytes.
        /// </summary>
        public Status_t GetPortList(int wPortBufSize, out string[] pPortNames)
        {
            byte[] pBuffer = new byte[wPortBufSize * PORT_NAME_SIZE];
            UInt16 wNumOfPorts = 0;
            Status_t status = (Status_t)phbalReg_GetPortList(m_pDataParams, (UInt16)pBuffer.Length, pBuffer, ref wNumOfPorts);
            pPortNames = new string[wNumOfPorts];
            int wPos = 0;
            for (int i = 0; i < wNumOfPorts && wPos < pBuffer.Length; i++)
            {
                int wEnd = Array.IndexOf(pBuffer, (byte)0, wPos);
                if (wEnd < 0)
                    wEnd = pBuffer.Length;
                pPortNames[i] = Encoding.ASCII.GetString(pBuffer, wPos, wEnd - wPos);
                wPos = wEnd + 1;
            }
            return status;
        }

        /// <summary>
        /// The name goes to the native side as ASCII bytes with a terminating zero; zero bytes
        /// inside the name (e.g. "host\0port\0user" of a socket) pass unchanged.
        /// </summary>
        public Status_t SetPort(string pPortName)
        {
            return (Status_t)phbalReg_SetPort(m_pDataParams, Encoding.ASCII.GetBytes(pPortName + "\0"));
        }

        public Status_t OpenPort()
        {
            return (Status_t)phbalReg_OpenPort(m_pDataParams);
        }

        public Status_t ClosePort()
        {
            return (Status_t)phbalReg_ClosePort(m_pDataParams);
        }

        /// <summary>
        /// Sends pTxBuffer and receives at most wRxBufSize bytes.
        /// </summary>
        public Status_t Exchange(int wOption, byte[] pTxBuffer, int wRxBufSize, out byte[] pRxBuffer)
        {
            UInt16 wRxLength = 0;
            pRxBuffer = new byte[wRxBufSize];
            Status_t status = (Status_t)phbalReg_Exchange(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)((pTxBuffer == null) ? 0 : pTxBuffer.Length), (UInt16)wRxBufSize, pRxBuffer, ref wRxLength);
            Array.Resize(ref pRxBuffer, Math.Min((int)wRxLength, wRxBufSize));
            return status;
        }

        /// <summary>
        /// Sets a configuration value; the bus specific classes pass their own Config here.
        /// </summary>
        protected Status_t SetConfig(int wConfig, int wValue)
        {
            return (Status_t)phbalReg_SetConfig(m_pDataParams, (UInt16)wConfig, (UInt16)wValue);
        }

        #endregion

        /// <summary>
        /// Component data parameters.
        /// </summary>
        public IntPtr m_pDataParams
        {
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }
    }
}
