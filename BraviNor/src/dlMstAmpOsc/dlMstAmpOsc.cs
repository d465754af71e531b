/*
 * Declares byte error codes counting up from 128, so 128 to 133, and 16-bit configuration
 * identifiers counting up from 0.
 */
using System;

namespace BraviNor.dlMstAmpOsc
{
    public enum Error : byte
    {
        FIELD_TOO_HIGH = 128,
        FIELD_TOO_LOW,
        FIELD_GAP,
        FIELD_PRECISION_NOT_ACHIEVEABLE,
        NOT_CAL,
        COULD_NOT_FIND_GAIN_VALS,
    }

	public enum Config : UInt16
	{
        PRECISION = 0,
        CHECK_PRECISION,
        MIN_FIELD,
        MAX_FIELD
	}
}
