namespace BraviNor.alMfdfLight
{
    /// <summary>
    /// Library-level codes are one byte each, from 0x80 to 0x8E, which keeps them clear of the
    /// two-byte status words above. alMifarePrimeNtag.Error uses the same numbers for the same
    /// names.
    /// </summary>
    public enum Error : byte
    {
    	/// <summary>
    	/// The type is byte, so every code here must stay within 0..255.
    	/// </summary>
    	PHAL_MFDFLIGHT_ERR_FORMAT            = 0x80,  /**< Response format error. */
    	PHAL_MFDFLIGHT_ERR_OUT_OF_EEPROM_ERROR = 0x81,  /**< Out of memory error. */
    	PHAL_MFDFLIGHT_ERR_NO_SUCH_KEY       = 0x82,  /**< No such key. */
    	PHAL_MFDFLIGHT_ERR_PERMISSION_DENIED = 0x83,  /**< Permission denied. */
    	PHAL_MFDFLIGHT_ERR_APPLICATION_NOT_FOUND = 0x84,  /**< Application not found. */
    	PHAL_MFDFLIGHT_ERR_BOUNDARY_ERROR    = 0x85,  /**< Out of bounds. */
    	PHAL_MFDFLIGHT_ERR_COMMAND_ABORTED   = 0x86,  /**< Command aborted. */
    	PHAL_MFDFLIGHT_ERR_COUNT             = 0x87,  /**< Number of Applications limited to 65535. */
    	PHAL_MFDFLIGHT_ERR_DUPLICATE         = 0x88,  /**< File with same ID already present. */
    	PHAL_MFDFLIGHT_ERR_FILE_NOT_FOUND    = 0x89,  /**< File not found. */
    	PHAL_MFDFLIGHT_ERR_PICC_CRYPTO       = 0x8A,  /**< PICC crypto Error. */
    	PHAL_MFDFLIGHT_ERR_PARAMETER_ERROR   = 0x8B,  /**< Parameter Error. */
    	PHAL_MFDFLIGHT_ERR_DF_GEN_ERROR      = 0x8C,  /**< DF Generation Error. */
    	PHAL_MFDFLIGHT_ERR_DF_7816_GEN_ERROR = 0x8D,  /**< DF 7816 Generation Error. */
    	PHAL_MFDFLIGHT_ERR_CMD_INVALID       = 0x8E,  /**< Command Invalid. */
    	/// <summary>
    	/// This has the same value as PHAL_MFDFLIGHT_ERR_DF_GEN_ERROR. A switch can't hold both as
    	/// case labels, and ToString may print either name.
    	/// </summary>
    	PHAL_MFDFLIGHT_ERR_SPECIFIC          = PHAL_MFDFLIGHT_ERR_DF_GEN_ERROR,  /**< Card error: its code is read with GetConfig(0xA1). */
    	/// <summary>
    	/// Shares 0x8D with PHAL_MFDFLIGHT_ERR_DF_7816_GEN_ERROR, so the two compare equal.
    	/// </summary>
    	PHAL_MFDFLIGHT_ERR_APP_SPECIFIC      = PHAL_MFDFLIGHT_ERR_DF_7816_GEN_ERROR,  /**< ISO 7816 error: its status word is read with GetConfig(0xA1). */
    }
}
