using System;

namespace BraviNor.alMifarePrimeNtag
{
    /// <summary>
    /// These are the same status words as alMfdfLight.ERROR_ISO7816, except that 0x6283 has no
    /// member here.
    /// </summary>
    public enum ERROR_ISO7816 : UInt32
    {
        PHAL_MFPRIMENTAG_ISO7816_SUCCESS = 0x9000U,            /**< Expected response in case of successful completion of the command */
        PHAL_MFPRIMENTAG_ISO7816_ERR_WRONG_LENGTH = 0x6700U,           /**< Wrong length. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_INVALID_APPLN = 0x6A82U,          /**< Application not found on PICC. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_WRONG_PARAMS = 0x6A86U,           /**< Incorrect parameters P1-P2. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_WRONG_LC = 0x6A87U,               /**< Nc inconsistent with P1-P2. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_WRONG_LE = 0x6C00U,               /**< Wrong Le field; available data in the PICC. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_NO_PRECISE_DIAGNOSTICS = 0x6F00U, /**< No precise diagonostics. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_EOF_REACHED = 0x6282U,            /**< End of file reached. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_FILE_ACCESS = 0x6982U,            /**< Security status not satisfied. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_FILE_EMPTY = 0x6985U,             /**< Conditions of use not satisfied. */
        /// <summary>
        /// This value, 0x6A82, is shared with INVALID_APPLN, so a switch cannot use both names as
        /// cases.
        /// </summary>
        PHAL_MFPRIMENTAG_ISO7816_ERR_FILE_NOT_FOUND = 0x6A82U,         /**< File not found. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_MEMORY_FAILURE = 0x6581U,         /**< Memory failure. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_INCORRECT_PARAMS = 0x6B00U,       /**< Incorrect parameters P1-P2. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_WRONG_CLA = 0x6E00U,              /**< Wrong CLA. */
        PHAL_MFPRIMENTAG_ISO7816_ERR_UNSUPPORTED_INS = 0x6D00U,        /**< Unsupported INS. */
    }

    public enum Error : byte
    {
        PHAL_MFPRIMENTAG_ERR_FORMAT            = 0x80,  /**< Response format error. */
        PHAL_MFPRIMENTAG_ERR_OUT_OF_EEPROM_ERROR = 0x81,  /**< Out of memory error. */
        PHAL_MFPRIMENTAG_ERR_NO_SUCH_KEY       = 0x82,  /**< No such key. */
        PHAL_MFPRIMENTAG_ERR_PERMISSION_DENIED = 0x83,  /**< Permission denied. */
        PHAL_MFPRIMENTAG_ERR_APPLICATION_NOT_FOUND = 0x84,  /**< Application not found. */
        PHAL_MFPRIMENTAG_ERR_BOUNDARY_ERROR    = 0x85,  /**< Out of bounds. */
        PHAL_MFPRIMENTAG_ERR_COMMAND_ABORTED   = 0x86,  /**< Command aborted. */
        PHAL_MFPRIMENTAG_ERR_COUNT             = 0x87,  /**< Number of Applications limited to 65535. */
        PHAL_MFPRIMENTAG_ERR_DUPLICATE         = 0x88,  /**< File with same ID already present. */
        PHAL_MFPRIMENTAG_ERR_FILE_NOT_FOUND    = 0x89,  /**< File not found. */
        PHAL_MFPRIMENTAG_ERR_PICC_CRYPTO       = 0x8A,  /**< PICC crypto Error. */
        PHAL_MFPRIMENTAG_ERR_PARAMETER_ERROR   = 0x8B,  /**< Parameter Error. */
        PHAL_MFPRIMENTAG_ERR_DF_GEN_ERROR      = 0x8C,  /**< DF Generation Error. */
        PHAL_MFPRIMENTAG_ERR_DF_7816_GEN_ERROR = 0x8D,  /**< DF 7816 Generation Error. */
        PHAL_MFPRIMENTAG_ERR_CMD_INVALID       = 0x8E,  /**< Command Invalid. */
    };

    /// <summary>
    /// 0x1C is a raw response code from the card. It sits below 0x80, so it cannot be confused with
    /// the Error codes.
    /// </summary>
    public enum Error_Resp : byte
    {
        PHAL_MFPRIMENTAG_RESP_ILLEGAL_CMD_CODE = 0x1C,
    };

    /* File Option */
    public enum FileOption : byte
    {
        /// <summary>
        /// Bits 0 and 1 hold the communication mode: 0x00 and 0x02 are both plain, 0x01 is MAC and
        /// 0x03 is full. SDM_ENABLED is bit 6, so full mode with SDM is 0x03 | 0x40 = 0x43.
        /// </summary>
        PLAIN           = 0x00,    /**< Plain Communication mode. */
        PLAIN_1         = 0x02,    /**< Plain Communication mode. */
        MAC             = 0x01,    /**< MAC'd Communication mode. */
        FULL            = 0x03,    /**< Full Communication mode. */
        SDM_ENABLED     = 0x40,    /**< SDM Communication mode. */
    };

    /* SDM File Option */
    public enum SDMOption : byte
    {
        /// <summary>
        /// Each option is a separate bit, so all three together give 0x01 | 0x40 | 0x80 = 0xC1.
        /// </summary>
        ENCODING_ASCII  = 0x01,    /**< ASCII encoding. */
        RDCTR_PRESENT   = 0x40,    /**< Read counter present. */
        VCUID_PRESENT   = 0x80,    /**< VCUID present. */
    };

    /* Authentication Option */
    public enum AuthType : byte
    {
        /// <summary>
        /// Bit 0 chooses first over non-first authentication, and bit 1 chooses LRP over EV2. For
        /// example, LRP first authentication is 0x02 | 0x01 = 0x03.
        /// </summary>
        EV2_NON_FIRST_AUTH      = 0x00,    /**< EV2 Non First Authentication */
        EV2_FIRST_AUTH          = 0x01,    /**< EV2 First Authentication */
        LRP_NON_FIRST_AUTH      = 0x02,    /**< LRP Non First Authentication */
        LRP_FIRST_AUTH          = 0x03,    /**< LRP First Authentication */
    };

    /* Communication Mode */
    public enum ComOption : byte
    {
        /// <summary>
        /// These values sit in bits 4 and 5, not bits 0 and 1 as in FileOption. FULL 0x30 is
        /// FileOption.FULL 0x03 shifted left by four.
        /// </summary>
        PLAIN   = 0x00,   /**< Plain communication */
        MAC     = 0x10,   /**< MAC'd communication */
        FULL    = 0x30,   /**< Full  communication */
    };

    public enum Selector : byte
    {
        SELECT_MF_DF_EF_FILE_IDENTIFIER = 0x00,
        SELECT_CHILD_DF                 = 0x01,
        SELECT_EF_CURRENT_DF            = 0x02,
        SELECT_PARENT_DF_CURRENT_DF     = 0x03,
        SELECT_BY_DF_NAME               = 0x04,
    };

    public enum FCI : byte
    {
        RETURNED                  = 0x00,
        NOT_RETURNED              = 0x0C,
    };

    /// <summary>
    /// Unlike the alMfdfLight SetConfig, this type includes OPTION_7.
    /// </summary>
    public enum SetConfig : byte
    {
        OPTION_0 = 0x00,
	    OPTION_1 = 0x01,
	    OPTION_2 = 0x02,
	    OPTION_3 = 0x03,
	    OPTION_4 = 0x04,
	    OPTION_5 = 0x05,
    	OPTION_6 = 0x06,
    	OPTION_7 = 0x07,
    	OPTION_8 = 0x08,
    	OPTION_9 = 0x09,
    	OPTION_10 = 0x0A,
    	OPTION_11 = 0x0B,
    };

    public enum CONFIG : UInt32 {
        PHAL_MFPRIMENTAG_ADDITIONAL_INFO            = 0xA1U,    /**< To set ADDITIONAL INFO. */
        PHAL_MFPRIMENTAG_SHORT_LENGTH_APDU          = 0xA3U,    /**< To set SHORT LENGTH APDU. */
    }

    /* Diversification option to be used in Key Change Command Parameters */
    public enum DivOption : UInt16
    {
        /// <summary>
        /// NO_DIVERSIFICATION sets all 16 bits, so OR-ing it with any other member still gives
        /// 0xFFFF. AUTH_DIV_METHOD_ENCR is 0, which is what remains when no method bit is set. The
        /// other members each use their own bit, from bit 0 to bit 5.
        /// </summary>
        NO_DIVERSIFICATION                  = 0xFFFF,  /**< No Key Diversification required. */
        AUTH_DIV_METHOD_ENCR                = 0x0000,  /**< AuthKeyA Diversification method ENCR. */
        AUTH_DIV_METHOD_CMAC                = 0x0001,  /**< AuthKeyA Diversification method CMAC. */
        CHANGE_KEY_DIV_NEW_KEY              = 0x0002,  /**< ChangeKey NewKey Diversification. */
        CHANGE_KEY_DIV_OLD_KEY              = 0x0004,  /**< ChangeKey OldKey Diversification. */
        CHANGE_KEY_DIV_NEW_KEY_ONERND       = 0x0008,  /**< ChangeKey NewKey Diversification with one encryption.recommended for AES Authentications */
        CHANGE_KEY_DIV_OLD_KEY_ONERND       = 0x0010,  /**< ChangeKey OldKey Diversification with one encryption.recommended for AES Authentications */
        CHANGE_KEY_DIV_METHOD_CMAC          = 0x0020,  /**< ChangeKey DivMethod CMAC*/
    }
}
