namespace BraviNor.alMfdf
{
    /// <summary>
    /// Library-level codes of the DESFire component, as in alMfdfLight.Error: the card's own
    /// error code or ISO 7816 status word is then read with GetConfig(0xA1).
    /// </summary>
    public enum Error : byte
    {
        PHAL_MFDF_ERR_AUTH_ERROR = 0x8C,   /**< Card error (DF_GEN_ERROR). */
        PHAL_MFDF_ERR_IPC_ERROR  = 0x8D,   /**< ISO 7816 error (DF_7816_GEN_ERROR). */
    }
}
