/*
 * Dialog whose DataContext is the IMICOREModel it receives, with Cancel restoring that model's key
 * A and key B lists and selections to their state when the dialog opened. The constructor takes
 * snapshots before assigning the DataContext. OK closes and keeps whatever changed, while Cancel
 * writes the snapshots back as fresh collections.
 */
namespace GALRENIA.Modules.ModuleRwd
{
    using GALRENIA.Modules.StatusBar.Core;
    using System.Windows;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Interaction logic for SynchronizeKey.xaml
    /// </summary>
    public partial class SynchronizeKey : Window
    {
        private ObservableCollection<string> m_KeyAList;
        private string m_SelectedKeyA;

        private ObservableCollection<string> m_KeyBList;
        private string m_SelectedKeyB;

        public SynchronizeKey(IMICOREModel model)
        {
            InitializeComponent();

            // Copied into a new collection, so later additions or removals on the model's list
            // leave the snapshot intact.
            m_KeyAList = new ObservableCollection<string>(model.KeyAList);
            m_SelectedKeyA = model.SelectedKeyA;

            m_KeyBList = new ObservableCollection<string>(model.KeyBList);
            m_SelectedKeyB = model.SelectedKeyB;

            this.DataContext = model;
        }

        private void btn_OkClick(object sender, RoutedEventArgs e)
        {
            // Closes without touching the model, so any changes made while the dialog was open
            // remain.
            this.Close();
        }

        private void btn_CancelClick(object sender, RoutedEventArgs e)
        {
            // Assumes DataContext is still the model set in the constructor; if it were not, the
            // as-cast would give null and the next line would throw.
            IMICOREModel model = this.DataContext as IMICOREModel;
            model.KeyAList = new ObservableCollection<string>(m_KeyAList);
            model.SelectedKeyA = m_SelectedKeyA;
            model.KeyBList = new ObservableCollection<string>(m_KeyBList);
            model.SelectedKeyB = m_SelectedKeyB;

            this.Close();
        }
    }
}
