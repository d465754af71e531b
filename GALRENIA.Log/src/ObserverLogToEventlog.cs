/*
 * Observer that writes each log message to the Windows event log under a fixed source name,
 * discarding any failure from the write.
 */
using System.Diagnostics;
using System.Windows;

namespace GALRENIA.Log
{
    public class ObserverLogToEventlog : ILog
    {
        public void Log(object sender, LogEventArgs e)
        {
            string message = e.Message;
            EventLog myLog = new EventLog();
            myLog.Source = "RFIDDiscover";
            try
            {
                myLog.WriteEntry(message);
            }
            catch
            {
            }
        }
    }
}
