/*
 * Process-wide logger that filters messages by a severity threshold, passes them to observers
 * through its Log event, and keeps a bounded history for display. The per-level methods test flags
 * precomputed by the Severity setter, then call OnLog, which trims the history, raises Log and
 * records a LogingData entry. Assigning EventAggregator registers the save, clear and disable-log
 * commands on the main window. Clearing the history raises ClearLog so views can reset.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;

using GALRENIA.Resources;
using GALRENIA.Modules.Menu.Core;

namespace GALRENIA.Log
{
    public sealed class SingletonLogger
    {
        // The singleton instance.
        private static readonly SingletonLogger s_instance = new SingletonLogger();
        /// <summary>
        /// Matches ILog.Log, so Attach can subscribe an observer's method directly.
        /// </summary>
        public delegate void LogEventHandler(object sender, LogEventArgs e);
        public event LogEventHandler Log;

        public delegate void ClearLogEventHandler(object sender, EventArgs e);
        public event ClearLogEventHandler ClearLog;

        IEventAggregator m_eventAggregator;
        IUnityContainer m_container;
        /// <summary>
        /// The flags below cache the threshold comparison and are rebuilt by the Severity setter,
        /// so each logging call is a single boolean test.
        /// </summary>
        LogSeverity m_severity;
        bool m_isDebug;
        bool m_isInfo;
        bool m_isWarning;
        bool m_isError;
        bool m_isFatal;

        /// <summary>
        /// History capacity; once it is reached, each new message evicts the oldest entry.
        /// </summary>
        int m_LogSize = 1024;
        bool m_EnableLoging = true;
        ObservableCollection<LogingData> m_logingHistory = new ObservableCollection<LogingData>();

        /// <summary>
        /// Snapshot of one logged message with its severity and local timestamp, as stored in
        /// LogingHistory.
        /// </summary>
        public class LogingData
        {
            public LogSeverity Severity { get; set; }
            public string Message { get; set; }
            public Exception Exception { get; set; }
            public DateTime Date { get; set; }
            public string SeverityString
            {
                get
                {
                    // The G format gives the enum name, for example Warning.
                    return Severity.ToString("G");
                }
            }

            /// <summary>
            /// The entry takes the severity of the logging method and the time it is recorded.
            /// </summary>
            public LogingData(LogEventArgs e, LogSeverity severity)
            {
                Severity = severity;
                Date = DateTime.Now;
                Message = e.Message;
                Exception = e.Exception;
            }

            public override string ToString()
            {
                // Produces lines such as [<local time>] Error: Port closed, using the current
                // culture's date format.
                return "[" + Date.ToString() + "] " + this.SeverityString + ": " + Message;
            }
        }

        // private constructor is used to avoid an explicit instantiation of SingletonLogger class.
        private SingletonLogger()
        {
            // Goes through the property so the flags are set; until it is changed, only Error and
            // Fatal pass.
            this.Severity = LogSeverity.Error;
        }

        // The static field initializers are executed before accessing it first time.
        // Being a static field initializer, it is executed only once per application domain.
        // See c# language specification for more details.
        public static SingletonLogger Instance
        {
            get
            {
                return s_instance;
            }
        }

        public IEventAggregator EventAggregator
        {
            get
            {
                return m_eventAggregator;
            }
            set
            {
                // Reassigning the same aggregator returns early, so the bindings are not added
                // again.
                if (m_eventAggregator == value)
                    return;
                m_eventAggregator = value;
                // Button and shortcut commands share handlers: both save commands copy the log
                // file, both clear commands clear history, and these four are enabled only while
                // history has entries.
                CommandBinding binding1 = new CommandBinding(GlobalCommands.SaveLogCommand, Command_Executed, Command_CanExecute);
                CommandBinding binding2 = new CommandBinding(GlobalCommands.ClearLogCommand, ClearHistoryCommand_Executed, Command_CanExecute);
                CommandBinding binding3 = new CommandBinding(GlobalCommands.ShortCutKeySaveLog, Command_Executed, Command_CanExecute);
                CommandBinding binding4 = new CommandBinding(GlobalCommands.ShortCutKeyClearLog, ClearHistoryCommand_Executed, Command_CanExecute);
                CommandBinding binding5 = new CommandBinding(GlobalCommands.DisableLogCommand, DisableLog);
                // Needs Application.Current.MainWindow to be set when the aggregator is assigned.
                Application.Current.MainWindow.CommandBindings.AddRange(new object[] { binding1, binding2, binding3,binding4,binding4,binding5 });
            }
        }

        public IUnityContainer UnityContainer
        {
            get
            {
                return m_container;
            }
            set
            {
                m_container = value;
            }
        }

        public ObservableCollection<LogingData> LogingHistory
        {
            get
            {
                return m_logingHistory;
            }
        }

        public LogSeverity Severity
        {
            get
            {
                return m_severity;
            }
            set
            {
                m_severity = value;
                // Example: threshold Warning (3) makes Debug (3 <= 1) and Info false, and Warning,
                // Error and Fatal true, so levels at or above the threshold pass.
                var idx = (int)m_severity;
                m_isDebug = (idx <= (int)LogSeverity.Debug);
                m_isInfo = (idx <= (int)LogSeverity.Info);
                m_isWarning = (idx <= (int)LogSeverity.Warning);
                m_isError = (idx <= (int)LogSeverity.Error);
                m_isFatal = (idx <= (int)LogSeverity.Fatal);
            }
        }

        #region Logging methods

        /// <summary>
        /// Each level has this pair: the one-argument form forwards a null exception, and the
        /// two-argument form builds the args and hands OnLog its severity, each rechecking the
        /// flag.
        /// </summary>
        public void Debug(string message)
        {
            if (m_isDebug)
                Debug(message, null);
        }

        public void Debug(string message, Exception exception)
        {
            if (m_isDebug)
                OnLog(new LogEventArgs(message) { Exception = exception }, LogSeverity.Debug);
        }

        public void Info(string message)
        {
            if (m_isInfo)
                Info(message, null);
        }

        public void Info(string message, Exception exception)
        {
            if (m_isInfo)
                OnLog(new LogEventArgs(message) { Exception = exception }, LogSeverity.Info);
        }

        public void Warning(string message)
        {
            if (m_isWarning)
                Warning(message, null);
        }

        public void Warning(string message, Exception exception)
        {
            if (m_isWarning)
                OnLog(new LogEventArgs(message) { Exception = exception }, LogSeverity.Warning);
        }

        public void Error(string message)
        {
            if (m_isError)
                Error(message, null);
        }

        public void Error(string message, Exception exception)
        {
            if (m_isError)
                OnLog(new LogEventArgs(message) { Exception = exception }, LogSeverity.Error);
        }

        public void Fatal(string message)
        {
            if (m_isFatal)
                Fatal(message, null);
        }

        public void Fatal(string message, Exception exception)
        {
            if (m_isFatal)
                OnLog(new LogEventArgs(message) { Exception = exception }, LogSeverity.Fatal);
        }

        #endregion Logging methods

        /// <summary>
        /// Public, so a caller can bypass the severity flags. With no observer attached, nothing is
        /// recorded, not even history.
        /// </summary>
        public void OnLog(LogEventArgs e, LogSeverity severity)
        {
            if (Log != null)
            {
                // At capacity, the 1025th message removes entry 0 and marks the args, so observers
                // know the history was cut before they see the message.
                if (m_logingHistory.Count >= m_LogSize)
                {
                    m_logingHistory.RemoveAt(0);
                    e.TruncateHistory = true;
                }

                // An empty message returns here, so observers see nothing and no entry is added.
                if (e.Message == "")
                {
                    return;
                }

                // Observers run before the entry is added; an exception from one propagates and
                // skips the Add.
                Log(this, e);
                m_logingHistory.Add(new LogingData(e, severity));
            }
        }

        public void Attach(ILog observer)
        {
            // Attaching the same observer twice subscribes it twice, so it gets each message
            // twice; Detach removes one subscription.
            Log += observer.Log;
        }

        public void Detach(ILog observer)
        {
            Log -= observer.Log;
        }

        public bool EnableLoging
        {
            get
            {
                return m_EnableLoging;
            }
            set
            {
                m_EnableLoging = value;
            }
        }

       

        private void Command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_logingHistory.Count > 0);
            e.Handled = true;
        }

        private void Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "log files (*.log)|*.log|All files (*.*)|*.*"
            };

            bool? result = saveFileDialog.ShowDialog();
            // Only a confirmed dialog leads to the copy.
            if (result.GetValueOrDefault() == true && result != null)
            {
                try
                {
                    // Saves by copying the existing RFIDDiscover.log from the app data folder over
                    // the chosen path, not by writing the in-memory history; copy errors are
                    // ignored.
                    File.Copy(Strings.APP_DATA_PATH + "\\RFIDDiscover.log", saveFileDialog.FileName, true);
                }
                catch (Exception)
                {
                }
            }
        }

        private void ClearHistoryCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // History is emptied first, then ClearLog lets views such as the text box rebuild
            // their display.
            m_logingHistory.Clear();
            if (ClearLog != null)
                ClearLog(this, new EventArgs());
        }

        private void DisableLog(object sender, ExecutedRoutedEventArgs e)
        {
            EnableLoging = !EnableLoging;
        }
    }
}
