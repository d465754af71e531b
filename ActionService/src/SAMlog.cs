using BraviNor;
using static BraviNor.Log;


namespace ActionService
{
    /// <summary>
    /// Holds a default log entry for SAM operations.
    /// </summary>
    public class SAMlog
    {
        /// <summary>
        /// The array holds exactly one entry; callers that pass it on rely on that single element.
        /// </summary>
        public LogEntry_t[] pLogEntries = new LogEntry_t[1];
        public SAMlog()
        {
            pLogEntries[0].pString = "SAM";
            // An empty array rather than null, so readers of pData see zero bytes.
            pLogEntries[0].pData = new byte[0];
            pLogEntries[0].bLogType = eLogType.E_LOG_LOG_TYPE_POSITIVE_RESPONSE;
        }
    }
}
