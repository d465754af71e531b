/*
 * Shows the status bar's text and progress; StatusBarModule subscribes ShowStatus and ShowProgress
 * to the status and progress events on the UI thread.
 */
using System.Windows.Controls;

namespace GALRENIA.Modules.StatusBar
{
    /// <summary>
    /// Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        public StatusBarView()
        {
            // Creates StatusText and Progress from the XAML, so it must run before either Show
            // method.
            InitializeComponent();
        }

        public void ShowStatus(string message)
        {
            StatusText.Text = message;
        }

        public void ShowProgress(int percent)
        {
            Progress.Value = percent;
        }
    }
}
