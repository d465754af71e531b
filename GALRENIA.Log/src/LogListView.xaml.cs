/*
 * Dockable log view that binds to the shared logger and, after each logged message, selects and
 * scrolls to the last list item so the newest entry stays in view.
 */
using AvalonDock;
using System.Windows;

namespace GALRENIA.Log
{
    /// <summary>
    /// Interaction logic for LogListView.xaml
    /// </summary>
    public partial class LogListView : DockableContent, ILog
    {
        public LogListView()
        {
            InitializeComponent();

            SingletonLogger.Instance.Log += OnLogChanged;
            DataContext = SingletonLogger.Instance;
        }

        public void Log(object sender, LogEventArgs e)
        {
        }

        private void OnLogChanged(object sender, LogEventArgs e)
        {
            // Skips an empty list, where Count - 1 would be -1.
            if (_LogList.Items.Count > 0)
            {
                _LogList.SelectedItem = _LogList.Items[_LogList.Items.Count - 1];
                _LogList.ScrollIntoView(_LogList.SelectedItem);
            }
        }
    }
}
