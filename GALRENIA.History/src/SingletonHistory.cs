/*
 * Process-wide history hub: modules report results through ShowMessage, which, while history is
 * enabled, builds a HistoryEventArgs and passes it to OnHistoryChanged. That method keeps a
 * bounded ObservableCollection of HistoryData rows for the WPF list and then raises HistoryChanged
 * to observers added with Attach. The single instance is created on first use and wires save,
 * clear and enable/disable commands into the main window. The handlers for those commands work on
 * the same collection and flag.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.Menu.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace GALRENIA.History
{
    using System.IO;
    using System.Windows;
    using Microsoft.Win32;
    using GALRENIA.Resources;

    public sealed class SingletonHistory
    {
        /// <summary>
        /// Runs on first access to the class, so Application.Current.MainWindow must already exist
        /// by then.
        /// </summary>
        private SingletonHistory()
        {
            var commandBindingCollection = new CommandBinding[]
                {
                    new CommandBinding( GlobalCommands.SaveHistoryCommand, Command_Executed, Command_CanExecute),
                    new CommandBinding( GlobalCommands.ClearHistoryCommand, ClearHistoryCommand_Executed, Command_CanExecute),
                    new CommandBinding( GlobalCommands.ShortCutKeySaveHistory, Command_Executed, Command_CanExecute),
                    new CommandBinding( GlobalCommands.ShortCutKeyClearHistory, ClearHistoryCommand_Executed, Command_CanExecute),
                    new CommandBinding( GlobalCommands.DisableHistoryCommand, DisableHistory),
                };

            Application.Current.MainWindow.CommandBindings.AddRange(commandBindingCollection);
        }

        public delegate void HistoryEventHandler(object sender, HistoryEventArgs e);
        public event HistoryEventHandler HistoryChanged = null;
        
        #region<HistoryUI Binding Data>
        private ObservableCollection<HistoryData> m_historyData = new ObservableCollection<HistoryData>();
        #endregion

        #region<Data Members>
        /// <summary>
        /// Trim limit for the list. OnHistoryChanged removes a row only when Count exceeds it, so
        /// the list settles one row above it: 93 rows for 92.
        /// </summary>
        private int m_HistorySize = 92;
        private bool m_EnableHistory = true;
        #endregion

        /// <summary>
        /// Snapshot of an event's values for the list binding, copied field by field so later
        /// changes to the HistoryEventArgs do not reach the row.
        /// </summary>
        public class HistoryData
        {
            public HistoryStatus Status { get; set; }

            public string StatusInfo { get; set; }

            public string ModuleName { get; set; }

            public string CommandName { get; set; }

            public string ProcessingTime { get; set; }

            public string ProcessingLabel { get; set; }

            public string DataIn { get; set; }

            public string DataOut { get; set; }

            public HistoryData(HistoryEventArgs e)
            {
                Status = e.Status;
                StatusInfo = e.StatusInfo;
                ModuleName = e.ModuleName;
                CommandName = e.CommandName;
                ProcessingTime = e.ProcessingTime;
                ProcessingLabel = e.ProcessingLabel;
                DataIn = e.DataIn;
                DataOut = e.DataOut;
            }

            public override string ToString()
            {
                return string.Empty;
            }
        }
        #region " Singleton "
        public static SingletonHistory Instance
        {
            get { return s_instance; }
        }
        //static members
        private static readonly SingletonHistory s_instance = new SingletonHistory();
        #endregion

        public int HistorySize
        {
            get { return m_HistorySize; }
            set { m_HistorySize = value; }
        }

        public bool EnableHistory
        {
            get { return m_EnableHistory; }
            set { m_EnableHistory = value; }
        }

        #region<EventAggregator>
        private IEventAggregator m_eventAggregator;
        public IEventAggregator EventAggregator
        {
            get { return m_eventAggregator; }
            set { m_eventAggregator = value; }
        }
        #endregion

        #region<UnityContainer>
        private IUnityContainer m_container;
        public IUnityContainer UnityContainer
        {
            get { return m_container; }
            set { m_container = value; }
        }
        #endregion

        public ObservableCollection<HistoryData> HistoryDataList
        {
            get { return m_historyData; }
        }

        #region " Actions "
        public void ShowMessage(HistoryStatus status, string statusInfo, string moduleName, string commandName, string processingTime, string processingLabel, string dataIn, string dataOut)
        {
            // Reads the flag through Instance, which is this same object; when it is off nothing
            // is built, stored or raised.
            if (Instance.EnableHistory)
            {
                OnHistoryChanged(new HistoryEventArgs(status, statusInfo, moduleName, commandName, processingTime, processingLabel, dataIn, dataOut));
            }
        }

        public void OnHistoryChanged(HistoryEventArgs e)
        {
            // Nothing is stored while no handler is attached, so entries reported before the first
            // subscriber are lost.
            if (HistoryChanged != null)
            {
                // Only one row is dropped per call, so after HistorySize is lowered the list keeps
                // its current length instead of shrinking to the new limit.
                if (m_historyData.Count > m_HistorySize)
                {
                    m_historyData.RemoveAt(0);
                }
                this.m_historyData.Add(new HistoryData(e));

                // The row is added before handlers run, so observers such as the list view already
                // see the new entry.
                HistoryChanged(this, e);
            }
        }

        public void Attach(IHistory observer)
        {
            // Attaching the same observer twice makes it receive each event twice.
            this.HistoryChanged += new HistoryEventHandler(observer.ShowMessage);
        }

        public void Detach(IHistory observer)
        {
            // Delegates compare by target and method, so this new delegate removes one earlier
            // Attach of the same observer.
            this.HistoryChanged -= new HistoryEventHandler(observer.ShowMessage);
        }
        #endregion
        #region Saved History File
        private void Command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save and clear are enabled only while the list holds rows; marking the query handled
            // stops it from routing further.
            e.CanExecute = this.m_historyData.Count>0;
            e.Handled = true;
        }

        private void Command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            //Set dialog file type.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "history files (*.history)|*.history|All files (*.*)|*.*";

            // Show save file dialog box
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                try
                {
                    // Copies a fixed history file under Strings.APP_DATA_PATH over the chosen
                    // target; the in-memory list is not what gets saved, and any copy error is
                    // shown in a message box.
                    File.Copy(Strings.APP_DATA_PATH + @"\" + "RFIDDiscover.history", dlg.FileName, true);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, dlg.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        #endregion
        private void ClearHistoryCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Empties only the in-memory list; observers and their files are untouched.
            this.m_historyData.Clear();
        }

        private void DisableHistory(object sender, ExecutedRoutedEventArgs e)
        {
            // One command toggles the flag both ways; ShowMessage checks it on each call.
            EnableHistory = !EnableHistory;
        }
    }
}
