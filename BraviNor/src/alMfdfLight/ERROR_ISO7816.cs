using System;

namespace BraviNor.alMfdfLight
{
    /// <summary>
    /// Each value is an ISO 7816 status word with SW1 in the high byte and SW2 in the low byte, so
    /// 0x9000 is SW1 0x90 and SW2 0x00. The type is UInt32, though every value fits in 16 bits.
    /// </summary>
    public enum ERROR_ISO7816 : UInt32
    {
        PHAL_MFDFLIGHT_ISO7816_SUCCESS = 0x9000U,            /**< Expected response in case of successful completion of the command */
        PHAL_MFDFLIGHT_ISO7816_ERR_WRONG_LENGTH = 0x6700U,           /**< Wrong length. */
        PHAL_MFDFLIGHT_ISO7816_ERR_INVALID_APPLN = 0x6A82U,          /**< Application not found on PICC. */
        PHAL_MFDFLIGHT_ISO7816_ERR_WRONG_PARAMS = 0x6A86U,           /**< Incorrect parameters P1-P2. */
        PHAL_MFDFLIGHT_ISO7816_ERR_WRONG_LC = 0x6A87U,               /**< Nc inconsistent with P1-P2. */
        PHAL_MFDFLIGHT_ISO7816_ERR_WRONG_LE = 0x6C00U,               /**< Wrong Le field; available data in the PICC. */
        PHAL_MFDFLIGHT_ISO7816_ERR_NO_PRECISE_DIAGNOSTICS = 0x6F00U, /**< No precise diagonostics. */
        PHAL_MFDFLIGHT_ISO7816_ERR_EOF_REACHED = 0x6282U,            /**< End of file reached. */
        PHAL_MFDFLIGHT_ISO7816_ERR_LIMITED_FUNCTIONALITY_INS = 0x6283U,  /**< WARNING: Selected file deactivated. */
        PHAL_MFDFLIGHT_ISO7816_ERR_FILE_ACCESS = 0x6982U,            /**< Security status not satisfied. */
        PHAL_MFDFLIGHT_ISO7816_ERR_FILE_EMPTY = 0x6985U,             /**< Conditions of use not satisfied. */
        /// <summary>
        /// FILE_NOT_FOUND has the same value, 0x6A82, as INVALID_APPLN. A switch over this enum
        /// cannot list both as cases, and converting 0x6A82 to a name may give either one.
        /// </summary>
        PHAL_MFDFLIGHT_ISO7816_ERR_FILE_NOT_FOUND = 0x6A82U,         /**< File not found. */
        PHAL_MFDFLIGHT_ISO7816_ERR_MEMORY_FAILURE = 0x6581U,         /**< Memory failure. */
        PHAL_MFDFLIGHT_ISO7816_ERR_INCORRECT_PARAMS = 0x6B00U,       /**< Incorrect parameters P1-P2. */
        PHAL_MFDFLIGHT_ISO7816_ERR_WRONG_CLA = 0x6E00U,              /**< Wrong CLA. */
        PHAL_MFDFLIGHT_ISO7816_ERR_UNSUPPORTED_INS = 0x6D00U,        /**< Unsupported INS. */
    }
}
