/*
 * Declares byte error codes from 128, a two-value direction and two 16-bit identifier sets.
 */
using System;

namespace BraviNor.dlStepper
{
    public enum Error : byte
    {
        UPPER_LIMIT_INDICATOR = 128,
        LOWER_LIMIT_INDICATOR,
        POS_OUT_OF_LIMITS,
        DRIVE_FAILURE
    }

	public enum Dir : UInt16
	{
		DOWN = 0,
		UP
	}

	public enum Config : UInt16
	{
        RAMP_DELAY = 0,
        RAMP_ON_OFF,
        DIR,
        START_SPEED,
        MAX_SPEED,
        STEPS_WAY_RATIO,
        DISTANCE,
        MAX_CURRENT,
        STDBY_CURRENT,
        STDBY_CURRENT_FLAG
	}

	public enum Config32 : UInt16
	{
        /// <summary>
        /// These values, 16 and 17, do not overlap Config, whose members end at 9.
        /// </summary>
        POSITION_COUNTER = 16,
        MAX_POSITION,
	}
}
