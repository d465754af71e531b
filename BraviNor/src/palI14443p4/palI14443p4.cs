using System;

namespace BraviNor.palI14443p4
{
    [Flags] public enum SParamFrame : byte
    {
        /// <summary>
        /// Bits combine. For example, STANDARD_FRAME | SAME_FOR_BOTH_DIRECTION gives 0x81.
        /// </summary>
        STANDARD_FRAME                  = 0x01,   /**< If standard frame to be used. */
        FRAME_WITH_ERROR_CORRECTION     = 0x02,   /**< If frame with error correction is to be used. */
        SAME_FOR_BOTH_DIRECTION         = 0x80,   /**< If frame has the same coding for both the directions. */
    }

    [Flags] public enum SParamFrameFormat : byte
    {
        START_STOP_BIT_SUPPRESSION  = 0x01,   /**< IF start stop bit suppression is required. */
        SOF_EOF_SUPPRESSION         = 0x02,   /**< If SoF and EoF are same for both the directions. */
        SYNC_SUPPRESSION            = 0x04,   /**< If Sync suppression is also required in addition to standard mode. */
        /// <summary>
        /// NO_SUPPRESSION is 0, so HasFlag(NO_SUPPRESSION) always returns true. Check for it by
        /// comparing the whole value with zero.
        /// </summary>
        NO_SUPPRESSION              = 0x00,   /**< IF no suppression is required. */
    }

    [Flags] public enum SParamBitRate : ushort
    {
        /// <summary>
        /// Bit rates use the high byte and PSK options use the low byte, so both fit in one ushort.
        /// For example, 106 | 212 | PSK_FC gives 0x0302.
        /// </summary>
        BitRate_106              = 0x0100,     /**< Standard mode for card to reader communication at 106Kbps if set, else not supported. */
        BitRate_212              = 0x0200,     /**< Standard mode for card to reader communication at 212kBps if set, else not supported. */
        BitRate_424              = 0x0400,     /**< Standard mode for card to reader communication at 424kBps if set, else not supported. */
        BitRate_848              = 0x0800,     /**< Standard mode for card to reader communication at 848kBps if set, else not supported. */
        BitRate_1695             = 0x1000,     /**< Standard mode for card to reader communication at 1.695MBps if set, else not supported. */
        BitRate_3390             = 0x2000,     /**< Standard mode for card to reader communication at 3.390MBps if set, else not supported. */
        BitRate_6780             = 0x4000,     /**< Standard mode for card to reader communication at 6.780MBps if set, else not supported. */

        BitRate_PSK_3FC4         = 0x01,       /**< PSK modulation is selected by PP byte followed by subcarrier frequency /4 in reader to card direction. */
        BitRate_PSK_FC           = 0x02,       /**< PSK modulation is selected by PP byte followed by subcarrier frequency*1 in reader to card direction. */
        BitRate_PSK_3FC2         = 0x04,       /**< PSK modulation is selected by PP byte followed by subcarrier frequency /2 in reader to card direction. */
        BitRate_PSK_2FC          = 0x08,       /**< PSK modulation is selected by PP byte followed by subcarrier frequency*2 in reader to card direction. */
    }

    public enum SParamMode : byte
    {
        /// <summary>
        /// Not a flags type: exactly one mode applies per call.
        /// </summary>
        CHECK       = 0x00,   /**< Check the card support for the mode provided as an input. */
        FORCE       = 0x01,   /**< Set SParameter as provided as a input. */
        AUTO        = 0x02,   /**< Set SParameter as per card's listen frame. */
        GET         = 0x03,   /**< Get advertised card supported parameters. */
        ACTIVATE    = 0x04,   /**< Activate SParameter device is having set in FORCE mode. */
    }

    public enum Error : byte
    {
        ERR_RECOVERY_FAILED     = 0x80,     /**< Error recovery failed. */
    }

    public enum Config : int
    {
        /// <summary>
        /// These identifiers 0x00 to 0x05 have the same values as the first six members of
        /// palMifare.Config.
        /// </summary>
        BLOCKNO = 0x00,             /**< See \ref phalI14443p4_SetConfig. */
        CID = 0x01,                 /**< See \ref phalI14443p4_SetConfig. */
        NAD = 0x02,                 /**< See \ref phalI14443p4_SetConfig. */
        FWI = 0x03,                 /**< See \ref phalI14443p4_SetConfig. */
        FSI = 0x04,                 /**< See \ref phalI14443p4_SetConfig. */
        RETRYCOUNT = 0x05,          /**< See \ref phalI14443p4_SetConfig. */
    }

    public enum CidNad : int
    {
        /// <summary>
        /// ENABLE is bit 8 (0x0100), which lies above the byte range.
        /// </summary>
        ENABLE  = 0x0100,   /**< Enables NAD and CID to be passed along ISO-DEP protocol channel for MIFARE. */
        DISABLE = 0x0000,   /**< Disables NAD and CID from being passed along ISO-DEP protocol channel for MIFARE. */
    }
}
