using System;

namespace BraviNor.palMifare
{
    public enum KeyType : byte
    {
        KEYA = 0x0A,      /**< Authenticate with KeyA using MIFARE_AUTHENT_KEYA command. */
        KEYB = 0x0B,      /**< Authenticate with KeyB using MIFARE_AUTHENT_KEYB command. */
    }

    public enum Config : int
    {
        /// <summary>
        /// The first six identifiers repeat palI14443p4.Config. ExchangeMode is 0xE000, well clear
        /// of 0x00 to 0x05.
        /// </summary>
        BLOCKNO = 0x00,             /**< See \ref phalI14443p4_SetConfig. */
        CID = 0x01,                 /**< See \ref phalI14443p4_SetConfig. */
        NAD = 0x02,                 /**< See \ref phalI14443p4_SetConfig. */
        FWI = 0x03,                 /**< See \ref phalI14443p4_SetConfig. */
        FSI = 0x04,                 /**< See \ref phalI14443p4_SetConfig. */
        RETRYCOUNT = 0x05,          /**< See \ref phalI14443p4_SetConfig. */
        ExchangeMode = 0xE000,      /**<  Exchange mode - Transparent(0) or Normal. */
        DEBUG_LEVEL = 0xE001,
        DIRECT_MIF_CMD = 0xE002,
    }

    public enum Error : byte
    {
        /// <summary>
        /// Codes are renumbered in order from 0x80, so the NAK number in a name is not its value:
        /// NAK4 is 0x82 and NAK9 is 0x86.
        /// </summary>
        NAK0   = 0x80,       /**< No space on card for this content. */
        NAK1   = 0x81,       /**< Parity or CRC Error. */
        NAK4   = 0x82,       /**< Command not allowed. */
        NAK5   = 0x83,       /**< NV Write Authentication Error. */
        NAK6   = 0x84,       /**< PCD_MW_Auth and PICC_MR_Auth Error. */
        NAK7   = 0x85,       /**< Invalid Rfu area Write access. */
        NAK9   = 0x86,       /**< Invalid Card Key. */
        INVALID_ARG = NAK0,
        PARITY_OR_CRC_ERR = NAK1,
        CNTR_OVERFLOW = NAK4,
        SENSOR_TRIG = NAK5,
        NO_VALID_PAGE = NAK6,
        HV_ERR = NAK7,
        MUTE_MODE = NAK9,
        NERR_INVALIDARG = NAK0,
        NERR_PARITY = NAK1,
        NERR_COUNTER = NAK4,
        NERR_CUSTOM = NAK5,
        NERR_CUSTOM1 = NAK6,
        NERR_CUSTOM2 = NAK7,
        NERR_CUSTOM3 = NAK9,
    }

    /* PCSC Exchange Type */
    public enum PCSCExchangeType : byte
    {
        PCSC_TRANSPARENT    = 0x00,
        PCSC_NORMAL         = 0x01,
        /// <summary>
        /// 0xFF lies outside the two real modes 0x00 and 0x01.
        /// </summary>
        UNKNOWN             = 0xFF,
    }
}
