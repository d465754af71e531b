namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// The success value of a result's Status (0, as the DAOs set it), under the names the MIFARE
    /// Plus models compare it with.
    /// </summary>
    public enum status_codes
    {
        DR_OK = 0
    }

    public enum MFP_Status
    {
        MfpMethodPass = 0
    }

    public static class SCLState
    {
        public const int Success = 0;
    }
}
