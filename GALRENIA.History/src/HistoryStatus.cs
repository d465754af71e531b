namespace GALRENIA.History
{
    /// <summary>
    /// Explicit values: Fail is -1, and StatusConverter shows unlisted values as failures.
    /// </summary>
    public enum HistoryStatus : int
    {
        Ok = 0,
        Fail = -1,
        Info = 1,
        Chaining = 113,
        InComplete_Byte = 114,

        // Names the providers use when no result came back: the preview-mode ones, then the
        // failure ones.
        Success = Ok,
        Successful = Ok,
        Preview = Info,
        PreviewMode = Info,
        NONE = Info,
        Error = Fail,
        Failed = Fail,
        Unknown = Fail,
        RESULT_FAIL = Fail,
    }

    public interface IHistory
    {
        void ShowMessage(object sender, HistoryEventArgs e);
    }
}
