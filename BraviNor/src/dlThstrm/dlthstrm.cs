/*
 * Declares byte selectors for the head position and the set point, byte error codes, and 16-bit
 * configuration identifiers.
 */
using System;

namespace BraviNor.dlThstrm
{
	public enum Head : byte
	{
		UP = 0,
		DOWN = 1
	}

    public enum SetPoint : byte
    {
        HOT = 0,
        AMBIENT = 1,
        COLD = 2
    };

    public enum Error : byte
    {
        /// <summary>
        /// Codes keep counting by one from 0x80 across the blank-line groups: COMMAND_ERROR is 131,
        /// DDE_OVERHEAT 132, DDE_NO_DUT_SENSOR_SELECTED 144 and TEMP_FORMAT 151.
        /// </summary>
        NOT_READY = 0x80,
        QUERY_ERROR,
        EXECUTION_ERROR,
        COMMAND_ERROR,

        DDE_OVERHEAT,
        DDE_AIR_OPEN_LOOP,
        DDE_SETP_OUT_OF_RANGE,
        DDE_LOW_FLOW,
        DDE_LOW_AIR_PRESSURE,
        DDE_NO_PURGE_FLOW,
        DDE_OPEN_PURGE_TEMP_SENSOR,
        DDE_INTERNAL_ERROR,
        DDE_DUT_OPEN_LOOP,
        DDE_FLOW_SENSOR_HARDWARE_ERROR,
        DDE_PURGE_HEAT_FAILURE,
        DDE_IMPROPER_SOFTWARE_VERSION,
        DDE_NO_DUT_SENSOR_SELECTED,

        SP_WRONG_TEMP,
        HEAD_IS_STILL_UP,
        INVALID_SETPOINT,
        SP_INVALID_SOAK_TIME,
        INVALID_WINDOW,
        INVALID_FLOWRATE,
        TEMP_FORMAT
    };

	public enum Config : UInt16
	{
        /// <summary>
        /// Members count up from 0, so CURR_TEMP is 8.
        /// </summary>
        SELECT_SETP = 0,
        SETP_TEMP,
        SETP_SOAKTIME,
        SETP_WINDOW,
        HEAD,
        FLOW,
        FLOWRATE,
        SETP_TEMP_REACHED,
        CURR_TEMP
	}
}
