namespace ActionService
{
    /// <summary>
    /// The result values the DESFire models compare a DesData Status with.
    /// </summary>
    public static class ActionData
    {
        public enum Status
        {
            PASS = 0
        }
    }

    /// <summary>
    /// The Status values the modules compare a result's Status with, with or without a cast.
    /// </summary>
    public static class Status
    {
        public const int OK = 0;
        public const int Ok = OK;
        public const int Success = OK;
        public const int SUCCESS = OK;
        // More data follows, as CheckSuccess reports it with Status 1.
        public const int GetByteResponse = 1;
    }

    /// <summary>
    /// The Status value the Ultralight models compare a result with.
    /// </summary>
    public static class Error
    {
        public const int ERROR_OK = 0;
    }
}
