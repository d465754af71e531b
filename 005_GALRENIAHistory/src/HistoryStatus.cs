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
    }

    public interface IHistory
    {
        void ShowMessage(object sender, HistoryEventArgs e);
    }
}
