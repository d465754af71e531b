using System;
using System.Runtime.InteropServices;

using BraviNor;

namespace BraviNor.KeyStore
{
    public class SamAV3 : Generic
    {

        #region Structures & Enums

	    public enum DesKeyOption : byte
		{
    		// 2K3DES key option for generating MAC for DESFire EV1/EV2 in compatibility mode.
			DESFIRE4         = (0x00),

    		// 2K3DES key option for generating the CMAC for ISO14443-4 data exchange
			ISO_CRC16         = (0x01),

    		// 2K3DES key option for generating the CMAC for ISO14443-4 data exchange
			ISO_CRC32         = (0x02)
		};

		public enum KeyClass : byte
		{
			// Host key
			HOST            = 0x00,

			// PICC key, cryptographic operation allowed
			PICC            = 0x01,

			// PICC key, cryptographic operation allowed and offline key change allowed
			OFFLINE_CHANGE  = 0x02,

			// Offline crypto key
			OFFLINE_CRYPTO  = 0x04
		};

		public enum Config : int
		{
			// Allow dumping of session keys. On P5DF081_1_1X and P5CN081_0_1X platforms, the session DES key is derived from the full 3DES session key.
			// Hence, we can dump the session DES key.
			ALLOW_DUMP_SESSION_KEY                    = (0),

			// Allow crypt operation with secret keys.
			ALLOW_CRYPTO_SECRET_KEY                   = (1),

			// Allow dumping of secret keys.
			ALLOW_DUMP_SECRET_KEY                     = (2),

			// Allow keeping IV.
			KEEP_IV                                   = (3),

			// Enable the high security level (only authentication with PK Key number 0x00)
			ENABLE_HIGH_SEC_LEVEL                     = (4),

			// Host Authentication operation.
			ENABLE_HOST_AUTH                          = (5),

			// Uses Host Authentication after an SAM reset event.
			ENABLE_HOST_AUTH_AFTER_RESET              = (6),

			// Uses Lock and Unlock key slot modes.
			ENABLE_LOCK_UNLOCK                        = (7),

			// Disabling of PK key change support (e.g. for secure facility locking when used as AV1 Reader SAM).
			DISABLE_CHANGE_KEY_PICC                   = (8),

			// Disabling of encryption with PK keys
			// Only authorized with PK key 0x01 (e.g. for secure facility locking when used as AV1 Reader SAM).
			DISABLE_ENCRYPTION                        = (9),

			// Disabling of decryption with PK keys
			// Only authorized with PK key 0x01 (e.g. for secure facility locking when used as AV1 Reader SAM).
			DISABLE_DECRYPTION                        = (10),

			// Disabling of verification of received CMAC with PK keys
			// Only authorized with PK key 0x01 (e.g. for secure facility locking when used as AV1 Reader SAM).
			DISABLE_VERIFY_MAC                        = (11),

			// Disabling of CMAC generation with PK keys
			// Only authorized with PK key 0x01 (e.g. for secure facility locking when used as AV1 Reader SAM).
			DISABLE_GENERATE_MAC                      = (12),

			// Requires key diversification for Gen4 R/W+W/F (e.g. for secure facility locking when used as AV1 Reader SAM).
			MANDATE_KEY_DIVERSIFICATION               = (13),

			// Allows plain session key change request
			// If this feature is enabled the key change command allows the host to transfer the new session key as plain text.
			CHANGE_KEY_PLAIN                          = (14),

			// Should be either 0x00 (HOST), 0x01 (PICC), 0x02 (OFFLINE_CHANGE), 0x04 (OFFLINE_CRYPTO)
			KEYCLASS                                  = (15) ,

			// Key number CEK [PICC keys: 0x0 - 0xD, Host keys 0x81 - 0x9D and Crypto keys : 0x40 - 0x49]
			KEYNO_CEK                                 = (16),

			// Key version CEK
			KEYV_CEK                                  = (17),

			// Key number CKUC [PICC keys: 0x0 - 0x7 and Host keys 0x81 - 0x87]
			KEYNO_CKUC                                = (18),

			// Key version CKUC 0x00
			KEYV_CKUC                                 = (19),

			// Disable usage of any SAM key that is not defined explicitly
			DISABLE_KEY_ENTRY                         = (20),

			// Should be either 0x000000 or 0xAABBCC
			DF_AID                                    = (21),

			// DF key number [0x00 - 0x01]
			DF_KEY_NO                                 = (22),

			// Any referenced to KUC can be used [0x00 - 0xFF]
			REF_NO_KUC                                = (23),

			// Set the DES Key option to DESFire4 [0x00], ISO/IEC 946-3 with CRC16 [0x01] or ISO/IEC 946-3 with CRC32 [0x02]
			DES_KEY_OPTION                            = (24),

			// Key number for MF key diversification under TMAAuthenticationA [Reader SAM]
			KEYNO_MF_DIV_A                            = (25),

			// Key version for MF key diversification under TMAAuthenticationA [Reader SAM]
			KEYV_MF_DIV_A                             = (26),

			// Key number for MF key diversification under TMAAuthenticationB [Reader SAM]
			KEYNO_MF_DIV_B                            = (27),

			// Key version for MF key diversification under TMAAuthenticationB [Reader SAM]
			KEYV_MF_DIV_B                             = (28)
		};

        /// <summary>
        /// Field order, types and Pack = 1 must match the native parameter structure byte for byte;
        /// Init passes Marshal.SizeOf of this struct, so any added, removed or reordered field
        /// changes the layout the native initialiser sees.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        unsafe private struct DataParams_t
        {
			public ushort wId;
			public IntPtr pHalDataParams;

			// SAM mode settings
			public fixed byte pSet[2];
			public byte bExtSet;       // Enable extended mode (allows masked addressing of key entries added using set feature commands)
										// This mode allows also masked configuration and activation/deactivation of features

			// Key Change
			public byte bChangeKeyPlain;  // Session key set plain text, default off

			/// <summary>
			/// Three bytes, matching the 0x000000 or 0xAABBCC values allowed for DF_AID.
			/// </summary>
			public fixed byte pDFAid[3];
			public byte bDFKeyNo;

			// CEK
			public byte bKeyNoCEK;
			public byte bKeyVCEK;

			// CKUC
			public byte bRefNoKUC;
			public byte bKeyNoCKUC;
			public byte bKeyVCKUC;

			public byte bKeyNoMfDivA;
			public byte bKeyVMfDivA;

			public byte bKeyNoMfDivB;
			public byte bKeyVMfDivB;

			// 2K3DES options
			public byte b2K3DESOption;
		}

        /// <summary>
        /// Exactly one element; index 0 is the only parameter block this wrapper owns.
        /// </summary>
        private DataParams_t[] m_DataParamsInt;

        #endregion

        #region Imports

        [DllImport(Common.IMPORT_LIBRARY_NAME)]
        static private extern UInt16 phKeyStore_SamAV3_Init(ref DataParams_t m_pDataParams, UInt16 wSizeOfDataParams, IntPtr pHalDataParams);

        #endregion

        public SamAV3()
        {
            // A single-element array is used so the struct can be pinned and also passed by ref as
            // element 0 without copying it.
            m_DataParamsInt = new DataParams_t[1];
            // The one-element array is pinned so the struct keeps a fixed address for as long as
            // native code holds a pointer into it; the handle stays allocated until the finalizer
            // frees it.
            m_pDataParamsInt = GCHandle.Alloc(m_DataParamsInt, GCHandleType.Pinned);
            // Fixed count reported through m_wNumKeyVersionPairs; the override returns this value
            // widened to Int32.
            m_wNumKeyVersionPairs_Int = 3;
        }

        ~SamAV3()
        {
            // The IsAllocated check keeps the finalizer from freeing a handle that was never
            // allocated or already released.
            if (m_pDataParamsInt.IsAllocated)
                m_pDataParamsInt.Free();
        }

        public BraviNor.Status_t Init(BraviNor.Hal.SamAV3 pHal)
        {
            // Passes the pinned element itself by ref, so the native side fills the same memory
            // later calls read through the pinned handle.
            return (Status_t)phKeyStore_SamAV3_Init(ref m_DataParamsInt[0], (UInt16)Marshal.SizeOf(typeof(DataParams_t)), pHal.m_pDataParams);
        }

        private DataParams_t DataParams
        {
            // The setter replaces the whole struct in the pinned slot, overwriting whatever the
            // native initialiser wrote there.
            set { m_DataParamsInt[0] = value; }
            // Returns a copy; changing fields on the result does not reach the pinned memory
            // unless it is assigned back.
            get { return m_DataParamsInt[0]; }
        }

        private UInt16 m_wNumKeyVersionPairs_Int;
        public override Int32 m_wNumKeyVersionPairs
        {
            get { return (Int32)m_wNumKeyVersionPairs_Int; }
        }
    }
}
