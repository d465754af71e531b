/*
 * Byte codes for select and set-config options, grouped by option kind; each member's number is
 * what a cast to byte yields.
 */
namespace BraviNor.alMfdfLight
{
    public enum FCI : byte
    {
    	RETURNED                  = 0x00,
    	NOT_RETURNED              = 0x0C,
    }

    public enum Selector : byte
    {
    	SELECT_MF_DF_EF_FILE_IDENTIFIER = 0x00,
    	SELECT_CHILD_DF                 = 0x01,
    	SELECT_EF_CURRENT_DF            = 0x02,
    	SELECT_PARENT_DF_CURRENT_DF     = 0x03,
    	SELECT_BY_DF_NAME               = 0x04,
    }

    public enum SetConfig : byte
    {
        OPTION_0 = 0x00,
	    OPTION_1 = 0x01,
	    OPTION_2 = 0x02,
	    OPTION_3 = 0x03,
	    OPTION_4 = 0x04,
	    OPTION_5 = 0x05,
    	OPTION_6 = 0x06,
    	/// <summary>
    	/// No member holds 0x07, so a cast of 7 still compiles but matches no name here.
    	/// </summary>
    	OPTION_8 = 0x08,
    	OPTION_9 = 0x09,
    	OPTION_10 = 0x0A,
    	OPTION_11 = 0x0B,
    }
}
