using System.Reflection;
using System.Windows;

namespace GALRENIA.Modules.Menu
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        /// <summary>
        /// Shows the main window's title and the program's version.
        /// </summary>
        public AboutDialog()
        {
            this.InitializeComponent();

            productTxtBlock.Text = Application.Current.MainWindow.Title;
            versionTxtBlock.Text = "Version " + Assembly.GetEntryAssembly().GetName().Version;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
