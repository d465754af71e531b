namespace BraviNor.alMfdfLight
{
    public enum TmcTmv : byte
    {
    	TMC_TMV_NOT_RETURNED = 0x00,  /**< Not Returned. */
    	TMC_TMV_RETURNED     = 0x01,  /**< Returned. */
    	/// <summary>
    	/// This value uses only the top bit, and TMC_TMV_RETURNED uses only bit 0, so the two bits
    	/// do not overlap.
    	/// </summary>
    	INCLUDE_OPTION       = 0X80,  /**< Option to inlcude the type of security mechanism in the Wrapped APDU. DES command. */
    }
}
