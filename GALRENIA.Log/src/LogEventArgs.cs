/*
 * Event data for one log message, with an optional exception and a flag telling observers that the
 * logger's history dropped an entry.
 */
using System;

namespace GALRENIA.Log
{
    public class LogEventArgs : EventArgs
    {
        // Instance variables
        private string m_message;
        private Exception m_exception;
        /// <summary>
        /// Set true by SingletonLogger.OnLog when the history was full and its oldest entry was
        /// removed; otherwise it stays false.
        /// </summary>
        private bool m_truncateHistory;

        // Constructor
        public LogEventArgs(string message)
        {
            m_message = message;
        }

        public string Message
        {
            get
            {
                return m_message;
            }
            set
            {
                m_message = value;
            }
        }

        public Exception Exception
        {
            get
            {
                return m_exception;
            }
            set
            {
                m_exception = value;
            }
        }

        public bool TruncateHistory
        {
            get
            {
                return m_truncateHistory;
            }
            set
            {
                m_truncateHistory = value;
            }
        }

        /// <summary>
        /// Returns only the message, so displaying the args shows just the text.
        /// </summary>
        public override string ToString()
        {
            return m_message;
        }
    }
}
