/*
 * Contract for observers whose Log method can be attached to the logger's event.
 */
namespace GALRENIA.Log
{
    public interface ILog
    {
        void Log(object sender, LogEventArgs e);
    }
}
