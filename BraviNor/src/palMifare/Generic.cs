using System;
using System.Runtime.InteropServices;


namespace BraviNor.palMifare
{
    /// <summary>
    /// PAL MIFARE Generic Package.
    /// </summary>
    public abstract class Generic
    {

        #region Constants

        /// <summary>
        /// The length of a MIFARE key in bytes.
        /// </summary>
        public const byte KEY_LENGTH = 6;

        #endregion


        // Protected global data
        #region Globals

        /// <summary>
        /// Handle for data parameters.
        /// </summary>
        protected GCHandle m_pDataParamsInt;

        #endregion

        #region Native

        /// <summary>
        /// Each exchange returns a pointer into the native layer's own response buffer together
        /// with a length.
        /// </summary>
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_ExchangeL3(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_ExchangeL4(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_ExchangePc(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, ref IntPtr ppRxBuffer, ref UInt16 pRxLength);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_ExchangeRaw(IntPtr pDataParams, UInt16 wOption, byte[] pTxBuffer, UInt16 wTxLength, byte bTxLastBits, ref IntPtr ppRxBuffer, ref UInt16 pRxLength, ref byte pRxLastBits);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_MfcAuthenticateKeyNo(IntPtr pDataParams, byte bBlockNo, byte bKeyType, UInt16 wKeyNo, UInt16 wKeyVersion, byte[] pUid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_MfcAuthenticate(IntPtr pDataParams, byte bBlockNo, byte bKeyType, byte[] pKey, byte[] pUid);
        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static extern UInt16 phpalMifare_SetConfig(IntPtr pDataParams, UInt16 wConfig, UInt16 wValue);

        #endregion
        // Methods
        #region Methods

        /// <summary>
        /// Exchanges a frame with a ISO 14443-4 compliant PICC.
        ///
        /// Supports Request for Answer to Select and Answer to Select Exchanges.
        /// The layer 4 is asked to perform an ISO 14443-4 compliant frame exchange.
        ///
        /// The frame data must be stored in the \p pTxBuffer and will be transmitted after
        /// the command byte. The response of the the card is stored in \p ppRxBuffer as pointer to the
        /// fixed response buffer of the HAL layer.
        /// </summary>
        /// <param name="wOption">Exchange mode, see #PHPAL_MIFARE_EXCHANGE_MODES.</param>
        /// <param name="pTxBuffer">The buffer containing the frame to be transmitted.</param>
        /// <param name="pRxBuffer">Pointer to the buffer to store the card's response to the frame transmitted.</param>
        public Status_t ExchangeL3(int wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
        {
            // pTxBuffer must not be null, because its Length is read; it is cast to UInt16, so
            // lengths above 65535 wrap.
            Status_t status;
            UInt16 wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;
            status = (Status_t)phpalMifare_ExchangeL3(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)pTxBuffer.Length, ref ppRxBuffer, ref wRxLength);
            // The copy depends only on the received length, so a response is returned even when
            // the status shows an error.
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                // The copy is taken at once because the native buffer may be overwritten by the
                // next exchange.
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                // No received bytes give null rather than an empty array.
                pRxBuffer = null;
            }
            return status;
        }
        /// <summary>
        /// Exchanges a frame with a ISO 14443-4 compliant PICC.
        ///
        /// Supports Request for Answer to Select and Answer to Select Exchanges.
        /// The layer 4 is asked to perform an ISO 14443-4 compliant frame exchange.
        ///
        /// The frame data must be stored in the \p pTxBuffer and will be transmitted after
        /// the command byte. The response of the the card is stored in \p ppRxBuffer as pointer to the
        /// fixed response buffer of the HAL layer.
        /// </summary>
        /// <param name="wOption">Exchange mode, see #PHPAL_MIFARE_EXCHANGE_MODES.</param>
        /// <param name="pTxBuffer">The buffer containing the frame to be transmitted.</param>
        /// <param name="pRxBuffer">Pointer to the buffer to store the card's response to the frame transmitted.</param>
        public Status_t ExchangeL4(int wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
        {
            Status_t status;
            UInt16 wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;
            // pTxBuffer must not be null; its length is cast to UInt16.
            status = (Status_t)phpalMifare_ExchangeL4(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)pTxBuffer.Length, ref ppRxBuffer, ref wRxLength);
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                // The response is copied out of native memory before the next exchange can reuse
                // it.
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }
            return status;
        }
        /// <summary>
        /// Exchanges a frame with a ISO 14443-4 compliant PICC.
        ///
        /// Supports Request for Answer to Select and Answer to Select Exchanges.
        /// The layer 4 is asked to perform an ISO 14443-4 compliant frame exchange.
        ///
        /// The frame data must be stored in the \p pTxBuffer and will be transmitted after
        /// the command byte. The response of the the card is stored in \p ppRxBuffer as pointer to the
        /// fixed response buffer of the HAL layer.
        /// </summary>
        /// <param name="wOption">Exchange mode, see #PHPAL_MIFARE_EXCHANGE_MODES.</param>
        /// <param name="pTxBuffer">The buffer containing the frame to be transmitted.</param>
        /// <param name="pRxBuffer">Pointer to the buffer to store the card's response to the frame transmitted.</param>
        public Status_t ExchangePc(int wOption, byte[] pTxBuffer, out byte[] pRxBuffer)
        {
            Status_t status;
            UInt16 wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;
            // pTxBuffer must not be null; its length is cast to UInt16.
            status = (Status_t)phpalMifare_ExchangePc(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)pTxBuffer.Length, ref ppRxBuffer, ref wRxLength);
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                // The response is copied immediately because the pointer refers to the native
                // layer's reused buffer.
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }
            return status;
        }
        /// <summary>
        /// Exchanges a frame with a ISO 14443-4 compliant PICC.
        ///
        /// Supports Request for Answer to Select and Answer to Select Exchanges.
        /// The layer 4 is asked to perform an ISO 14443-4 compliant frame exchange.
        ///
        /// The frame data must be stored in the \p pTxBuffer and will be transmitted after
        /// the command byte. The response of the the card is stored in \p ppRxBuffer as pointer to the
        /// fixed response buffer of the HAL layer.
        /// </summary>
        /// <param name="wOption">Exchange mode, see #PHPAL_MIFARE_EXCHANGE_MODES.</param>
        /// <param name="pTxBuffer">The buffer containing the frame to be transmitted.</param>
        /// <param name="pRxBuffer">Pointer to the buffer to store the card's response to the frame transmitted.</param>
        public Status_t ExchangeRaw(int wOption, byte[] pTxBuffer, byte bTxLastBits, out byte[] pRxBuffer, out byte pRxLastBits)
        {
            Status_t status;
            UInt16 wRxLength = 0;
            IntPtr ppRxBuffer = IntPtr.Zero;
            // The out value must be assigned before it is passed by ref; the native call then
            // writes the number of valid bits in the last received byte.
            pRxLastBits = 0x00;
            // bTxLastBits gives the number of valid bits in the last sent byte, for frames that do
            // not end on a byte boundary.
            status = (Status_t)phpalMifare_ExchangeRaw(m_pDataParams, (UInt16)wOption, pTxBuffer, (UInt16)pTxBuffer.Length, bTxLastBits, ref ppRxBuffer, ref wRxLength, ref pRxLastBits);
            if (wRxLength > 0)
            {
                pRxBuffer = new byte[wRxLength];
                // The response bytes are copied out of native memory before returning.
                Marshal.Copy(ppRxBuffer, pRxBuffer, 0, wRxLength);
            }
            else
            {
                pRxBuffer = null;
            }
            return status;
        }
        /// <summary>
        /// Authenticates to PICC using Key number.
        /// </summary>
        /// <param name="bBlockNo">Block number.</param>
        /// <param name="bKeyType">Key type.</param>
        /// <param name="wKeyNo">Key Number.</param>
        /// <param name="wKeyVersion">Key Version.</param>
        /// <param name="pUid">
        /// Pointer to buffer containing the 4 or 7 byte UID required for
        /// authentication. If the authentication type is
        /// #PHAL_MIFARE_KEY_A, then the UID can be
        /// given as NULL as the DF UId can be used from
        /// the data container.
        /// </param>
        public Status_t MfcAuthenticateKeyNo(byte bBlockNo, KeyType bKeyType, UInt16 wKeyNo, UInt16 wKeyVersion, byte[] pUid)
        {
            // The KeyType enum is reduced to its byte value, as the native call expects.
            byte bKeyType_Byte = (byte)bKeyType;
            return (Status_t)phpalMifare_MfcAuthenticateKeyNo(m_pDataParams, bBlockNo, bKeyType_Byte, wKeyNo, wKeyVersion, pUid);
        }
        /// <summary>
        /// Authenticates to PICC using the plain key.
        /// </summary>
        /// <param name="bBlockNo">Block number.</param>
        /// <param name="bKeyType">Key type.</param>
        /// <param name="pKey">
        /// Pointer to 6 byte buffer containing the plain key required for
        /// authentication.
        /// </param>
        /// <param name="pUid">
        /// Pointer to buffer containing the 4 or 7 byte UID required for
        /// authentication.
        /// If the authentication type is #PHAL_MIFARE_KEY_A, then the UID can be
        /// given as NULL as the UID can be used from the data container.
        /// </param>
        public Status_t MfcAuthenticate(byte bBlockNo, KeyType bKeyType, byte[] pKey, byte[] pUid)
        {
            // pKey is passed without a length, so it should hold KEY_LENGTH (6) bytes; pUid may be
            // null for key A.
            byte bKeyType_Byte = (byte)bKeyType;
            return (Status_t)phpalMifare_MfcAuthenticate(m_pDataParams, bBlockNo, bKeyType_Byte, pKey, pUid);
        }
        /// <summary>
        /// Configures PCD.
        /// </summary>
        /// <param name="wConfig">Configuration.</param>
        /// <param name="wValue">Value to set.</param>
        public Status_t SetConfig(Config wConfig, int wValue)
        {
            // Both config and value are cast to UInt16, so a wValue above 65535 or below 0 wraps.
            return (Status_t)phpalMifare_SetConfig(m_pDataParams, (UInt16)wConfig, (UInt16)wValue);
        }

        #endregion

		// Properties
        #region Properties

        public IntPtr m_pDataParams
        {
            // Valid only after a derived constructor has pinned the handle.
            get { return m_pDataParamsInt.AddrOfPinnedObject(); }
        }

        #endregion
    }
}
