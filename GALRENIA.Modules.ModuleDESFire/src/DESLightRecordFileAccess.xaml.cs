/*
 * Record file access view for the DES Light product, hosted as an AvalonDock document that reports
 * its command name and product name through the two interfaces. The constructor hides the
 * reference and RAM key selectors and the keystore switch. It then moves the remaining key store
 * and TMV controls upward with fixed margins to close the gap. The text box handlers allow only
 * hexadecimal digits, and when the box loses focus the record text is padded to an even number of
 * characters so that it forms whole bytes.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for RecordFileAccess.xaml
    /// </summary>
    public partial class DESLightRecordFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public DESLightRecordFileAccess(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " Record File Access ";
            lblRefKeyNo.Visibility = System.Windows.Visibility.Collapsed;
            lblRefKeyVersion.Visibility = System.Windows.Visibility.Collapsed;
            lblRamKeyNo.Visibility = System.Windows.Visibility.Collapsed;
            lblRamKeyVersion.Visibility = System.Windows.Visibility.Collapsed;
            cboRefKeyNo.Visibility = System.Windows.Visibility.Collapsed;
            cboRefKeyVersion.Visibility = System.Windows.Visibility.Collapsed;
            cboRamKeyNo.Visibility = System.Windows.Visibility.Collapsed;
            cboRamKeyVersion.Visibility = System.Windows.Visibility.Collapsed;
            keystoreSlider.Visibility = System.Windows.Visibility.Collapsed;
            lblHWKeystore.Visibility = System.Windows.Visibility.Collapsed;
            lblSWKeystore.Visibility = System.Windows.Visibility.Collapsed;
            // These margins are absolute offsets from the top-left corner; moving the four
            // controls up fills the space left by the collapsed rows above them.
            label6.Margin = new Thickness(9, 163, 0, 0);
            _KeyStoreCtrl.Margin = new Thickness(11, 184, 0, 0);
            btnCalculateTMV.Margin = new Thickness(11, 218, 0, 0);
            tooltipCalculateTMV.Margin = new Thickness(61, 219, 0, 0);
            txtCalculateTMV.Margin = new Thickness(11, 246, 0, 0);
        
        }

        #region IDESFireCommand Members
        public string CommandName
        {
            get { return " Record File Access "; }
        }

        public DateTime LastActivationTime { get; set; }
        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return ("DES Light"); }
        }
        #endregion

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // An odd length leaves a half byte at the end, so a 0 is appended: "ABC" becomes
            // "ABC0", while "AB" is left unchanged. Only txtRecFile is padded, whichever box
            // raised the event.
            if (txtRecFile.Text.Length % 2 != 0)
            {
                txtRecFile.Text = txtRecFile.Text.Insert(txtRecFile.Text.Length, "0");
            }
        }
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked at the key level because a TextBox does not pass it through
            // PreviewTextInput, where the hex filter runs.
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }

        /// <summary>
        /// This pattern matches any single non-hex character. ValidateTextInput accepts text only
        /// when no match is found, so an empty string passes and null is rejected.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
                return false;
            var result = Regex.Match(aTextInput, mInvalidCharPattern);
            return !result.Success;
        }
    }
}
