using System;

namespace BraviNor.alMfpEv1
{
    /// <summary>
    /// 0x80 to 0x87 match alMfp.Error. The ISO 7816 conditions are squeezed into single bytes (0x8A
    /// to 0x8E) rather than two-byte status words.
    /// </summary>
    public enum Error : byte
    {
    /* Error codes same as earlier Implementation. */
        AUTH         = 0x80,   /**< Authentication Error.        */
        CMD_OVERFLOW = 0x81,   /**< Command Overflow.            */
        MAC_PCD      = 0x82,   /**< MAC_PCD field is wrong       */
        BNR          = 0x83,   /**< Block number invalid         */
        EXT          = 0x84,   /**< Extension character not supplied*/
        CMD_INVALID  = 0x85,   /**< Error code doesnt correspond to MFP command*/
        FORMAT       = 0x86,   /**< Response is too short        */
        GEN_FAILURE  = 0x87,   /**< A sucessful MFP command had failed due to unknown reasons */

    /* New Error Codes Starts from here. */
        TM          = 0x88,     /**< Tranaction Mac not supplied by PICC */
        NOT_SUP     = 0x89,     /**< Not supported */

    /** ISO-7816 Errors. */

        ISO7816_WRONG_LENGTH = 0x8A,
        ISO7816_WRONG_PARAMS = 0x8B,
        ISO7816_WRONG_LC     = 0x8C,
        ISO7816_WRONG_LE     = 0x8D,
        ISO7816_WRONG_CLA    = 0x8E,
    }

    public enum KeyType : byte
    {
        A   = 0x0A,     /**< Key type defintion for Key A. */
        B   = 0x0B,     /**< Key type defintion for Key B. */
    }

    public enum MacOnCmd : byte
    {
        OFF         = 0x00,     /**< MAC on command transaction is Off. */
        ON          = 0x01,     /**< MAC on command transaction is On. */
    }

    public enum MacOnRsp : byte
    {
        OFF         = 0x00,     /**< MAC on response transaction is Off. */
        ON          = 0x01,     /**< MAC on response transaction is On. */
    }

    public enum Auth : byte
    {
        NON_FIRST         = 0x00,     /**< Subsequent/Non First Authentication will be performed */
        FIRST             = 0x01,     /**< First Authentication will be performed. */
        /// <summary>
        /// FIRST_ALTERNATE exists only in this type. alMfp.Auth stops at FIRST.
        /// </summary>
        FIRST_ALTERNATE   = 0x02,     /**< First Authentication - Alternate - will be performed */
    }

    public enum Encryption : byte
    {
        OFF         = 0x00,     /**< After authentication communication will be in plain mode. */
        ON          = 0x01,     /**< After authentication communication will be in encrypted mode */
    }

    public enum Diversify : UInt16
    {
        OFF         = 0xFFFF,   /**< Diversification Off. */
        ON          = 0x0000,   /**< Diversification On for PICCs supporting diversification - MFPEV1. */
    }

    /// <summary>
    /// ENABLE has the same value as L3 (0x00), and DISABLE the same as L4 (0x01). Converting these
    /// values to a name can give either member, so the meaning comes from the call they are passed
    /// to.
    /// </summary>
    public enum Iso144443 : byte
    {
        L3          = 0x00,     /**< For communicating with card using L3 protocol */
        L4          = 0x01,     /**< For communicating with card using L4 protocol */
        ENABLE      = 0x00,     /**< Enable ISO14443-4 Only mode */
        DISABLE     = 0x01,     /**< Disable ISO14443-4 Only mode */
    }

    /// <summary>
    /// The UID variant is held in bits 5 and 6: UIDF1 is 0x40, UIDF2 is 0x20, and UIDF3 is 0x40 |
    /// 0x20 = 0x60.
    /// </summary>
    public enum PersonalizeUID : byte
    {
        UIDF0       = 0x00,    /**< UIDF0 version of UID */
        UIDF1       = 0x40,    /**< UIDF1 version of UID */
        UIDF2       = 0x20,    /**< UIDF2 version of UID */
        UIDF3       = 0x60,    /**< UIDF3 version of UID */
    }

    /// <summary>
    /// alMifarePrimeNtag.CONFIG gives other meanings to 0xA1 and 0xA3, so identifiers cannot be
    /// moved between the two types.
    /// </summary>
    public enum Config : UInt16
    {
        WRAPPED_MODE    = 0xA1,         /**< Wrapped Mode On or OFF */
        EXTENDED_APDU   = 0xA2,         /**< Extended APDU On or OFF */
        AUTH_MODE       =  0xA3,        /**< Mfp or Mf Authentication Mode */
    }

    /// <summary>
    /// The SL1 and SL3 values equal the security level number, so 0x01 means level 1 and 0x03 means
    /// level 3.
    /// </summary>
    public enum Commit : byte
    {
        MAINTAIN_BACKWARD_COMPATIBLE = 0x00,    /**< Default behaviour. */
        TO_SL1          = 0x01,                 /**< Commit to Security Level 1. */
        TO_SL3          = 0x03,                 /**< Commit to Security Level 3. */
    }

    /// <summary>
    /// Each option is a separate bit (0x01, 0x02, 0x04), with 0x00 meaning none. The type has no
    /// [Flags], so a combined value prints as a number.
    /// </summary>
    public enum SS_Auth : byte
    {
        NO_DIVERSIFICATION = 0x00,      /**< No diversification performed. */
        SECTOR_SWITCH_DIVERSIFICATION = 0x01,   /**< Diversification to be performed after a sector switch. */
        SECTOR_DIVERSIFICATION = 0x02,  /**< Diversification after authenticating a secotr. */
        MASTER_SECTOR_DIVERSIFICATION = 0x04,       /**< Master sector diversification. */
    }

    /// <summary>
    /// This type mixes configuration values and PICC states. DISABLE, DEFAULT and NOTAUTHENTICATED
    /// are all 0, and ENABLE equals SL1_MIFARE_AUTHENTICATED at 1, so only the context tells which
    /// meaning applies.
    /// </summary>
    public enum Value : UInt16
    {
        /* VALUES FOR CONFIG TYPES ; */
        DISABLE     = 0x00,     /**< Standard default value to disable a configuration. */
        ENABLE      = 0x01,     /**< Standard default value to enable a configuration. */

        DEFAULT     = 0x00,
    /* Possible PICC States when GetVersion is called. */
        NOTAUTHENTICATED  = 0x0000,
        SL1_MIFARE_AUTHENTICATED = 0x0001,
        SL1_MFP_AUTHENTICATED = 0x0002,
        SL3_MFP_AUTHENTICATED = 0x0003,
        /// <summary>
        /// 0x0004 and 0x0005 follow directly after the PICC states 0x0000 to 0x0003. They must stay
        /// outside that range to remain distinguishable from real states.
        /// </summary>
        NOT_AUTHENTICATED_L3 = 0x0004,  /* This is NOT PICC STATE, This is an indicator to the MfpEv1 Component */
        NOT_AUTHENTICATED_L4 = 0x0005,  /* This is NOT PICC STATE, This is an indicator to the MfpEv1 Component */
}
}
