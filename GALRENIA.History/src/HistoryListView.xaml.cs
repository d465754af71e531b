/*
 * Dockable panel that shows SingletonHistory's list and keeps the newest entry selected. A
 * thread-pool wait times out every 500 ms, and each timeout queues work on the UI thread. That
 * work jumps to the last item if a new entry arrived since the last jump, tracked by
 * m_scrolledToItem, which the HistoryChanged subscription clears.
 */
namespace GALRENIA.History
{
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using AvalonDock;

    /// <summary>
    /// Interaction logic for HistoryListView.xaml
    /// </summary>
    public partial class HistoryListView : DockableContent, IHistory
    {
        
        #region Data Members
        private bool m_scrolledToItem = false;
        private RegisteredWaitHandle m_rwh;
        #endregion

        public HistoryListView()
        {

            AutoResetEvent are = new AutoResetEvent(false);
            // The event is never set, so with executeOnlyOnce false EventOperation runs on each
            // 500 ms timeout until the finalizer unregisters the wait.
            m_rwh = ThreadPool.RegisterWaitForSingleObject(are, EventOperation, null, 500, false);
            InitializeComponent();
            // Subscribing also lets OnHistoryChanged store entries, as it records nothing while
            // HistoryChanged has no handlers.
            SingletonHistory.Instance.HistoryChanged += (sender, e) => { this.m_scrolledToItem = false; };
            this.DataContext = SingletonHistory.Instance.HistoryDataList;
        }

        ~HistoryListView()
        {
            m_rwh.Unregister(null);
        }

        public void ShowMessage(object sender, HistoryEventArgs e)
        {
        }

        private void EventOperation(object state, bool timedOut)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (_HistoryList.Items.Count > 0 && !m_scrolledToItem)
                {
                    _HistoryList.SelectedItem = _HistoryList.Items[_HistoryList.Items.Count - 1];
                    _HistoryList.ScrollIntoView(_HistoryList.SelectedItem);
                    m_scrolledToItem = true;
                }
            }));
        }

        /// <summary>
        /// A click always returns to the newest entry, whatever the flag says.
        /// </summary>
        private void HistoryView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_HistoryList.Items.Count > 0)
            {
                _HistoryList.SelectedItem = _HistoryList.Items[_HistoryList.Items.Count - 1];
                _HistoryList.ScrollIntoView(_HistoryList.SelectedItem);
            }
        }
    }
    
}
