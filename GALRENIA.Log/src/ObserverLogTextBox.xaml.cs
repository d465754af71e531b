/*
 * Dockable text view that subscribes to the shared logger's Log and ClearLog events and shows each
 * message as a coloured line. The colour is picked by keywords in the message text. Clearing
 * rebuilds the paragraph that messages are appended to.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

using System.Threading;
using AvalonDock;


namespace GALRENIA.Log
{
    /// <summary>
    /// Interaction logic for ObserverLogTextBox.xaml
    /// </summary>
    public partial class ObserverLogTextBox : DockableContent, ILog
    {
        public ObserverLogTextBox()
        {
            InitializeComponent();
            SingletonLogger.Instance.Log += OnLogged;
            SingletonLogger.Instance.ClearLog += ClearLog;
        }

        public void Log(object sender, LogEventArgs e)
        {
            // Invoke at Send priority runs the callback synchronously on the UI thread; the
            // callback then queues the actual append with BeginInvoke, so the line is added only
            // after the Invoke callback has returned.
            Dispatcher.Invoke(new DispatcherOperationCallback(
                    delegate(object param)
                    {
                        StringBuilder sb = new StringBuilder();
                        string message = e.Message;
                        sb.AppendLine(message);

                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                            {
                                
                                // These checks run in this order and are case-sensitive: a message
                                // containing both SUCCESS and ERROR is green, and one with only
                                // lowercase error stays black.
                                if (message.Contains("SUCCESS"))
                                {
                                    _txtLog.Inlines.Add(new Run(sb.ToString()) { Foreground = Brushes.Green });
                                }
                                else if (message.Contains("Error") || message.Contains("ERROR"))
                                {
                                    _txtLog.Inlines.Add(new Run(sb.ToString()) { Foreground = Brushes.Red });
                                }
                                else if (message.Contains("HAL,UNSUPPORTED_PARAMETER") || message.Contains("HAL,PARAMETER_OVERFLOW"))
                                {
                                    _txtLog.Inlines.Add(new Run(sb.ToString()) { Foreground = Brushes.Orange });

                                }
                                else
                                {
                                    _txtLog.Inlines.Add(new Run(sb.ToString()) { Foreground = Brushes.Black });
                                }
                            }));
                        return null;
                    }
                ), DispatcherPriority.Send, this);
        }

        private void OnLogged(object sender, LogEventArgs e)
        {
            Log(sender, e);
            _scrollViewer.ScrollToBottom();
        }

        private void ClearLog(object sender, EventArgs e)
        {
            flowDoc.Blocks.Clear();
            // Log appends to _txtLog, so it must be replaced and re-added to the document;
            // otherwise new lines would land in a paragraph that is no longer shown.
            _txtLog = new Paragraph();
            _txtLog.FontFamily = new FontFamily("Segoe UI");
            _txtLog.FontSize = 11;
            flowDoc.Blocks.Add(_txtLog);
        }
    }
}
