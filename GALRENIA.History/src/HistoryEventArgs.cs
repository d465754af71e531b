/*
 * Carries one history entry: a HistoryStatus plus seven free-form strings for status text, module,
 * command, timing, a timing label and the sent and received data. SingletonHistory builds one per
 * message, copies it into a HistoryData row and then hands the same instance to every
 * HistoryChanged subscriber. A setter used by one handler is therefore seen by the handlers after
 * it, but not by the stored row.
 */
using System;

namespace GALRENIA.History
{
    public class HistoryEventArgs
        : EventArgs
    {
        /// <summary>
        /// Stores the arguments as given; none are checked, so any string may be null.
        /// </summary>
        public HistoryEventArgs(HistoryStatus status, string statusInfo, string moduleName, string commandName, string processingTime, string processingLabel, string dataIn, string dataOut)
        {
            m_historyStatus = status;
            m_statusInfo = statusInfo;
            m_moduleName = moduleName;
            m_commandName = commandName;
            m_processingTime = processingTime;
            m_processingLabel = processingLabel;
            m_dataIn = dataIn;
            m_dataOut = dataOut;
        }

        public HistoryStatus Status
        {
            get { return m_historyStatus; }
            set { m_historyStatus = value; }
        }
        
        public string StatusInfo
        {
            get { return m_statusInfo; }
            set { m_statusInfo = value; }
        }

        public string ModuleName
        {
            get { return m_moduleName; }
            set { m_moduleName = value; }
        }

        public string CommandName
        {
            get { return m_commandName; }
            set { m_commandName = value; }
        }

        public string ProcessingTime
        {
            get { return m_processingTime; }
            set { m_processingTime = value; }
        }

        public string ProcessingLabel
        {
            get { return m_processingLabel; }
            set { m_processingLabel = value; }
        }

        public string DataIn
        {
            get { return m_dataIn; }
            set { m_dataIn = value; }
        }

        public string DataOut
        {
            get { return m_dataOut; }
            set { m_dataOut = value; }
        }

        #region " Data Members "
        private HistoryStatus m_historyStatus;
        private string m_statusInfo;
        private string m_moduleName;
        private string m_commandName;
        private string m_processingTime;
        private string m_processingLabel;
        private string m_dataIn;
        private string m_dataOut;
        #endregion

        /// <summary>
        /// Joins all eight values with " - "; null strings become empty, and Status prints its enum
        /// name, which for aliased values such as Ok and Success may be either name.
        /// </summary>
        public override string ToString()
        {
            return Status + " - " +
                   StatusInfo + " - " +
                   ModuleName + " - " +
                   CommandName + " - " +
                   ProcessingTime + " - " +
                   ProcessingLabel + " - " +
                   DataIn + " - " +
                   DataOut;
        }
    }
    
}
