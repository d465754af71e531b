namespace BraviNor.alMfdfLight
{
    /// <summary>
    /// Library-level codes are one byte each, from 0x80 to 0x8E, which keeps them clear of the
    /// two-byte status words above. alMifarePrimeNtag.Error uses the same numbers for the same
    /// names.
    /// </summary>
    public enum Error : byte
    {
    	PHAL_MFDFLIGHT_ERR_FORMAT            = 0x80U,  /**< Response format error. */
    	PHAL_MFDFLIGHT_ERR_OUT_OF_EEPROM_ERROR = 0x81U,  /**< Out of memory error. */
    	PHAL_MFDFLIGHT_ERR_NO_SUCH_KEY       = 0x82U,  /**< No such key. */
    	PHAL_MFDFLIGHT_ERR_PERMISSION_DENIED = 0x83U,  /**< Permission denied. */
    	PHAL_MFDFLIGHT_ERR_APPLICATION_NOT_FOUND = 0x84U,  /**< Application not found. */
    	PHAL_MFDFLIGHT_ERR_BOUNDARY_ERROR    = 0x85U,  /**< Out of bounds. */
    	PHAL_MFDFLIGHT_ERR_COMMAND_ABORTED   = 0x86U,  /**< Command aborted. */
    	PHAL_MFDFLIGHT_ERR_COUNT             = 0x87U,  /**< Number of Applications limited to 65535. */
    	PHAL_MFDFLIGHT_ERR_DUPLICATE         = 0x88U,  /**< File with same ID already present. */
    	PHAL_MFDFLIGHT_ERR_FILE_NOT_FOUND    = 0x89U,  /**< File not found. */
    	PHAL_MFDFLIGHT_ERR_PICC_CRYPTO       = 0x8AU,  /**< PICC crypto Error. */
    	PHAL_MFDFLIGHT_ERR_PARAMETER_ERROR   = 0x8BU,  /**< Parameter Error. */
    	PHAL_MFDFLIGHT_ERR_DF_GEN_ERROR      = 0x8CU,  /**< DF Generation Error. */
    	PHAL_MFDFLIGHT_ERR_DF_7816_GEN_ERROR = 0x8DU,  /**< DF 7816 Generation Error. */
    	PHAL_MFDFLIGHT_ERR_CMD_INVALID       = 0x8EU,  /**< Command Invalid. */
    }
}
