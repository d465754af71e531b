/*
 * A modal dialog whose background is the system control colour. OK and Cancel set DialogResult to
 * true or false, which closes a window opened with ShowDialog and returns that value to the
 * caller.
 */
using System.Windows;

namespace GALRENIA.Modules.Menu
{
    /// <summary>
    /// Interaction logic for NewProfileDialog.xaml
    /// </summary>
    public partial class NewProfileDialog : Window
    {
        public NewProfileDialog()
        {
            this.InitializeComponent();

            // This runs after InitializeComponent, so it overrides any background set in the XAML.
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.SystemColors.ControlColor);
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
