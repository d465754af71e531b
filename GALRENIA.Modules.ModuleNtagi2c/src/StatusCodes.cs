namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The names the NTAG pages compare a result's Status with. The service answers 0 for success
    /// and 1 when more frames follow (CheckSuccess's chaining status).
    /// </summary>
    public static class StatusCode
    {
        public const int SUCCESS = 0;
    }

    public static class Ntagi2cStatus
    {
        public const int SUCCESS = StatusCode.SUCCESS;
    }

    public static class ResultCodes
    {
        public const int Success = StatusCode.SUCCESS;
    }

    public static class ExecuteStatus
    {
        public const int EXEC_PASSED = StatusCode.SUCCESS;
    }

    public static class ActionStatus
    {
        public const int Successful = StatusCode.SUCCESS;
        public const int MoreFrames = 1;
    }
}
