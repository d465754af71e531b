using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using GALRENIA.Modules.ProfileManager.Core;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows.Media.Imaging;

namespace GALRENIA.Modules.ProfileManager
{
    /// <summary>
    /// Interaction logic for ModuleProfileManagerView.xaml
    /// </summary>
    public partial class ModuleProfileManagerView : IModuleProfileManagerView
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Matches any character that is not a digit. A match means the input is rejected.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9]";

        #region Private Fields
        private Uri m_image;
        #endregion

        /// <summary>
        /// default ctor
        /// </summary>
        public ModuleProfileManagerView(IUnityContainer container, 
                                        IEventAggregator eventAggregator)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            InitializeComponent();
            this.Background = new SolidColorBrush(SystemColors.ControlColor);
            // A pack URI to an icon in the GALRENIA.Resources assembly. That assembly must be
            // deployed alongside for this to load.
            m_image = new Uri("pack://application:,,,/GALRENIA.Resources;component/Images/nxp_lite.ico", UriKind.RelativeOrAbsolute);
            Icon = BitmapFrame.Create(m_image);                                        
        }

        #region IModuleProfileManagerView members
        /// <summary>
        /// Set the Model
        /// </summary>
        public IModuleProfileMangerPresenterModel Model
        {
            // Only the concrete ModuleProfileMangerPresenterModel is accepted. Any other
            // implementation makes the cast yield null and throws here.
            set
            { 
                DataContext = (value as ModuleProfileMangerPresenterModel).ProfileModel; 
            }
        }

        /// <summary>
        /// Show the dialog
        /// </summary>
        public void ShowProfileManager()
        {
            DisplayDialog();
        }
        #endregion

        /// <summary>
        /// Click event handler for the browse button.  Opens up an open file dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "key files (*.key)|*.key|All files (*.*)|*.*";

            // ShowDialog returns a nullable bool. Only an explicit true (OK) updates the key file;
            // cancel or close leaves it unchanged.
            if (dlg.ShowDialog() == true)
            {
                var profileModel = DataContext as IProfileModel;
                if (profileModel != null)
                {
                    profileModel.KeyFile = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Click event handler for the Ok button.  Publishes a 
        /// KeyFileSelectedEvent.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {            
            var profileModel = DataContext as IProfileModel;
            // The event is published only for a non-empty key file. Setting DialogResult
            // afterwards closes the dialog either way.
            if(profileModel != null && !string.IsNullOrEmpty(profileModel.KeyFile))
            {
                m_eventAggregator.GetEvent<KeyFileSelectedEvent>().Publish(profileModel.KeyFile);
            }
            // Setting DialogResult is valid only because the dialog is always opened through
            // ShowDialog in DisplayDialog.
            this.DialogResult = true;
        }

        /// <summary>
        /// Click event handler for the cancel button.  Closes the dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Displays the dialog
        /// </summary>
        private void DisplayDialog()
        {
            this.Owner = Application.Current.MainWindow;
            ShowDialog();
        }

        private bool ValidateTextInput(string aTextInput)
        {
            // Null input is rejected rather than passed to Regex.Match.
            if (aTextInput == null)
            {
                return false;
            }

            var textMatch = Regex.Match(aTextInput, mInvalidCharPattern);

            return !textMatch.Success;
        }

        private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
        {
            // Only digits are accepted, and at most three. For example, with "12" present a third
            // digit is allowed; with "123" present any further input is blocked.
            if (!ValidateTextInput(e.Text)|| Load_Reg_Value.Text.Length>2)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
        {
            // A space does not reach PreviewTextInput, so it must be blocked here on key down.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxLostFocusRec(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
