/*
 * Numeric codes for config items, error results, select options and proximity-check options; where
 * members share a value, a number maps back to any of its names.
 */
using System;

namespace BraviNor.alVca
{
    public enum Config : UInt16
    {
        ADDITIONAL_INFO  = 0x01,
        WRAPPED_MODE     = 0x02,
        TIMING_MODE      = 0x03,
        LOWER_THRESHOLD  = 0x04,
        EXTENDED_APDU    = 0x05,
        _Capability      = 0x06,
    }

    public enum Error : byte
    {
        CMD_INVALID = 0x80,
        FORMAT      = 0x81,
        AUTH        = 0x82,
        GEN         = 0x83,
        OVERFLOW    = 0x84,
        CMD_ABORT   = 0x85,
		ISO7816_GEN_ERROR = 0x86,
    }

    public enum ISOSelect : byte
    {
        SELECTION_DF_NAME        = 0x04,
        SELECTION_INVLAID        = 0xFF,
        FCI_RETURNED             = 0x00,
        FCI_INVLAID              = 0xFF,
        VARIANT_PART1            = 0x00,
        VARIANT_PART2            = 0x08,
        DIV_DISABLED             = 0x00,
        ENC_KEY_DIV_INPUT        = 0x01,
        MAC_KEY_DIV_INPUT        = 0x02,
        MAC_KEY_DIV_VCUID        = 0x04,
        /// <summary>
        /// 0x06 is MAC_KEY_DIV_INPUT (0x02) and MAC_KEY_DIV_VCUID (0x04) combined with |.
        /// </summary>
        MAC_KEY_DIV_INPUT_VCUID  = 0x06,
    }

    public enum ProximityCheck : byte
    {
        RNDC_PROVIDED    = 0x00,
        RNDC_GENERATE    = 0x01,
		NORMAL_PROCESSING = 0x00,
		/// <summary>
		/// RNDC_GENERATE and RANDOM_PROCESSING use separate bits, so OR-ing them gives 0x03; zero
		/// stands for both defaults.
		/// </summary>
		RANDOM_PROCESSING = 0x02,
    }
}
