/*
 * Ordered severity levels; the logger filters by comparing their integer values.
 */
namespace GALRENIA.Log
{
    public enum LogSeverity
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5
    };
}
