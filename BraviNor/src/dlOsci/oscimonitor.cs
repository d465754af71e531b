/*
 * Declares 16-bit divisors, byte error codes, 16-bit configuration identifiers, and byte trigger
 * and mode selectors. Only the divisors are given explicit values; the other sets count up from
 * their first member, so inserting a member renumbers every one after it.
 */
using System;

namespace BraviNor.dlOsci
{
    public enum Divisor : UInt16
	{
        FieldMultiplier = 1000,
        /// <summary>
        /// Voltage is declared below, which C# allows, so FieldStrength, Voltage and
        /// FieldMultiplier all equal 1000, and ToString on 1000 cannot say which name was meant.
        /// </summary>
        FieldStrength = Voltage,
        Voltage = 1000,
	}

	public enum Error : byte
	{
		/// <summary>
		/// Codes count up from 0x80 to 0xA7 for the last member, all within byte range.
		/// </summary>
		ERR_COULD_NOT_CONVERT_DIVISOR_INTO_CMD = 0x80,
		ERR_CORR_RANGE_FAIL,
		ERR_AMPLITUDE_VAL,
		ERR_CMD_UNKNOWN_COMMAND,
		ERR_CMD_ILLEGAL_HEADER_PATH,
		ERR_CMD_ILLEGAL_NUMBER,
		ERR_CMD_ILLEGAL_NUMBER_SUFFIX,
		ERR_CMD_UNKNOWN_KEYWORD,
		ERR_CMD_STRING_ERROR,
		ERR_CMD_GET_EMBEDDED_IN_ANOTHER_MESSAGE,
		ERR_CMD_ARBITRARY_DATA_BLOCK_EXPECTED,
		ERR_CMD_NONDIGIT_CHAR_IN_BYTE_COUNT_FIELD,
		ERR_CMD_EOI_DETECTED,
		ERR_CMD_EXTRA_BYTES_DETECTED,
		ERR_EXE_PERMISSION_ERROR,
		ERR_EXE_ENVIRONMENT_ERROR,
		ERR_EXE_OPTION_ERROR,
		ERR_EXE_UNRESOLVED_PARSING,
		ERR_EXE_PARAMETER_ERROR,
		ERR_EXE_CMD_NOT_IMPLEMENTED,
		ERR_EXE_PARAM_MISSING,
		ERR_EXE_HEX_DATA_ERROR,
		ERR_EXE_WAVEFORM_ERROR,
		ERR_EXE_WAVEFORM_DESCRIPTION_ERROR,
		ERR_EXE_WAVEFORM_TEXT_ERROR,
		ERR_EXE_WAVEFORM_TIME_ERROR,
		ERR_EXE_WAVEFORM_DATA_ERROR,
		ERR_EXE_PANEL_SETUP_ERROR,
		ERR_EXE_NO_MASS_STORAGE_PRESENT,
		ERR_EXE_MASS_STORAGE_NOT_FORMATTED,
		ERR_EXE_MASS_STORAGE_WAS_WRITE_PROTECTED,
		ERR_EXE_BAD_MASS_STORAGE_DETECTED,
		ERR_EXE_MASS_STOR_ROOT_DIR_FULL,
		ERR_EXE_MASS_STOR_FULL,
		ERR_EXE_MASS_STOR_FILE_SEQ_NUM_EXHAUSTED,
		ERR_EXE_MASS_STOR_FILE_NOT_FOUND,
		ERR_EXE_REQ_DIR_NOT_FOUND,
		ERR_EXE_FILENAME_ILLEGAL,
		ERR_EXE_MASS_STORAGE_FILENAME_ALREADY_EXISTS,
        PHDL_OSCI_ERR_READ_WAVEFORM_BUFFER_TOO_SMALL,
	}

	public enum Config : UInt16
	{
        TRIGGER = 0,
        MODE,
        FIELD_MULTIPLIER,
        AVERAGE_FACT
	}


	public enum Trigger : byte
	{
		AUTO = 0,
		NORMAL,
		SINGLE,
		STOP
	}
	public enum Mode : byte
	{
		FDT_PCD = 0,
		FDT_PICC_106_L3,
		FDT_PICC_106_L4,
		FDT_PICC_212_L4,
		FDT_PICC_424_L4,
		FDT_PICC_848_L4,
		LIVE,
		SET,
		GLOBAL
	}
}
