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
    /// The Status value the Ultralight models compare a result with.
    /// </summary>
    public static class Error
    {
        public const int ERROR_OK = 0;
    }
}
