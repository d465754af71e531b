/*
 * Provides a dockable DES Light panel for data file access whose constructor hides the key store
 * selection controls and moves the remaining controls up with fixed margins. Three handlers keep
 * the txtStdFile text to hex digits. Typed text outside 0-9, a-f and A-F is rejected, the space
 * key is swallowed, and on losing focus an odd-length entry is padded with a trailing zero so it
 * holds whole bytes.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AvalonDock;
    using Microsoft.Practices.Unity;
    using GALRENIA.Modules.ControlsAndUtilities.Controls;
    using GALRENIA.Modules.ModuleDESFire;

    /// <summary>
    /// Interaction logic for DataFileAccess.xaml
    /// </summary>
    public partial class DESLightDataFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        readonly IUnityContainer m_container;

        /// <summary>
        /// Matches any single character that is not a hex digit, and a match anywhere rejects the
        /// input, so "a3" passes and "g" fails.
        /// </summary>
        private String mInvalidCharPattern = "[^0-9a-fA-F]";
        public DESLightDataFileAccess(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            Title = " Data File Access ";

            //Hiding Key Store controls.
            lblRefKeyNo.Visibility = Visibility.Collapsed;
            lblRefKeyVersion.Visibility = Visibility.Collapsed;
            lblRamKeyNo.Visibility = Visibility.Collapsed;
            lblRamKeyVersion.Visibility = Visibility.Collapsed;
            cboRefKeyNo.Visibility = Visibility.Collapsed;
            cboRefKeyVersion.Visibility = Visibility.Collapsed;
            cboRamKeyNo.Visibility = Visibility.Collapsed;
            cboRamKeyVersion.Visibility = Visibility.Collapsed;
            keystoreSlider.Visibility = Visibility.Collapsed;
            lblHWKeystore.Visibility = Visibility.Collapsed;
            lblSWKeystore.Visibility = Visibility.Collapsed;

            //Reallocating positions.
            label6.Margin = new Thickness(9,161,0,0);
            _KeyStoreCtrl.Margin = new Thickness(12, 182, 0, 0);
            btnCalculateTMV.Margin = new Thickness(12, 218, 0, 0);
            txtCalculateTMV.Margin = new Thickness(12, 246, 0, 0);
            tooltipCalculateTMV.Margin = new Thickness(61,219,0,0);
            
        }

        public string CommandName
        {
            get { return " Data File Access "; }
        }

        public DateTime LastActivationTime
        {
            get; set;
        }

        public string ProductName
        {
            get { return "DES Light"; }
        }

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Works on txtStdFile whatever the sender is. For example, "ABC" has length 3, so "0"
            // is appended to give "ABC0", while empty or even-length text is left unchanged.
            if (txtStdFile.Text.Length % 2 != 0)
            {
                txtStdFile.Text = txtStdFile.Text.Insert(txtStdFile.Text.Length, "0");
            }
        }

        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is stopped at key level so it never reaches the text box, separately from the
            // hex filter on typed text.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled cancels the typed text, so a rejected character never appears in the
            // box.
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }

        private bool ValidateTextInput(string aTextInput)
        {
            // Null input counts as invalid, so the preview handler rejects it.
            if (aTextInput == null)
                return false;

            var match = Regex.Match(aTextInput, mInvalidCharPattern);

            return !match.Success;
        }
    }
}
