using System;
using System.Runtime.InteropServices;


namespace BraviNor.alP40CmdPub
{
    /**
    * Software implementation of the P40 command layer
    */
    public class SoftwareCommands : Generic
    {
        /// <summary>
        /// Held as a one-element array so the struct can be pinned by a GCHandle and its address
        /// passed to native code for the object's lifetime.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;               /**< To make sure the class and object memory layouts match for interop passing of the object */

        /* P/Invoke Methods */
        [DllImport(Common.IMPORT_LIBRARY_NAME, EntryPoint = "phalP40CmdPub_Sw_Init")]
        private static extern UInt16 phalP40CmdPub_Sw_Init(
            ref DataParams_t m_pDataParams,
            UInt16 wDataParamSize,
            IntPtr pPalMifareDataParams,
            IntPtr pKeyStoreDataParams,
            IntPtr pHalDataParams,
            IntPtr pCryptoDataParamsEnc,
            IntPtr pCryptoRngDataParams);

        public Status_t Init(
         BraviNor.palMifare.Generic pPalMifare,
         BraviNor.KeyStore.Generic pKeyStore,
         BraviNor.Hal.Generic pHal,
         BraviNor.CryptoSym.Generic pCryptoEnc,
         BraviNor.CryptoRng.Generic pCryptoRng
            )
        {
            // The native layer writes its state into the pinned element, so the size passed must
            // match the managed layout exactly or the native side may reject it or overrun the
            // struct.
            return unchecked((Status_t)phalP40CmdPub_Sw_Init(
                ref m_DataParamsInt[0],
                (UInt16)(Marshal.SizeOf(typeof(DataParams_t))),
                pPalMifare.m_pDataParams,
                pKeyStore.m_pDataParams,
                pHal.m_pDataParams,
                pCryptoEnc.m_pDataParams,
                pCryptoRng.m_pDataParams)
                );
        }


        public SoftwareCommands()
        {
            // Must be allocated before pinning; the handle in the base class points at this array,
            // so replacing the array later would leave native code using the old memory.
            m_DataParamsInt = new DataParams_t[1];
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
        }

        ~SoftwareCommands()
        {
            // The finalizer only runs once the object is unreachable, so the pinned block stays
            // put for as long as the native layer can still be handed its address.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        public DataParams_t DataParams
        {
            // Returns a copy of the struct; changes to the returned value do not reach native
            // memory unless written back through the setter.
            get { return m_DataParamsInt[0]; }
            set { m_DataParamsInt[0] = value; }
        }

        /**
         * Private data of the software layer
         */
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DataParams_t
        {
            UInt16 wId;                         /**< Layer ID for this structure. */
            IntPtr pPalMifare;                /**< Holds pointer to the Pal Mifare Component Params */
            IntPtr pKeyStore;                 /**< Holds pointer to the Keystore Component Params */
            IntPtr pHal;                       /**< Holds pointer to the Hal Component Params */
            IntPtr pCryptoEnc;                  /**< Holds pointer to the symmetric crypto Component Params */
            IntPtr pCryptoRng;                  /**< Holds pointer to the RNG crypto Component Params */
            /// <summary>
            /// The fixed-size buffer structs below reserve inline bytes so this layout lines up
            /// field for field with the native structure.
            /// </summary>
            SessionKeyBuffer bSessionKey;                            /**< Holds the session key*/
            IvBuffer bIv;                              /**< Holds the Initial Vector */
            Int16 wCrc;

            phalP40CmdPub_Sw_CurrentApdu_t sCurrentApdu;        /**< Holds information regarding the current APDU being processed*/

            /// <summary>
            /// Size forces 16 bytes although only one byte field is declared; the remaining bytes
            /// exist only to match the native layout.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 16)]
            public struct IvBuffer
            {
                public byte Element;
            }

            /// <summary>
            /// Size forces 24 bytes to match the native session key field.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 24)]
            public struct SessionKeyBuffer
            {
                public byte Element;
            }
        }

        /**
         * Information about the current APDU
         */
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct phalP40CmdPub_Sw_CurrentApdu_t
        {
             UInt16 wLc;                                 /**< LC */
             UInt16 wLe;                                  /**< LE */
             byte bSw1;                                  /**< SW1 */
             byte bSw2; 
             byte bFlags; 
            };


    }
}
