/*
 * Data access view for the NTAG424DNA TagTamper product whose code-behind limits txtStdFile to
 * hexadecimal input. Typed characters outside 0-9, a-f and A-F are rejected, and the Space key is
 * swallowed. When the box loses focus, an odd-length entry is padded so that it holds an even
 * number of digits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

using System.Windows.Input;
using System.Text.RegularExpressions;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG424DNATT_DataAccess : INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;

        public NTAG424DNATT_DataAccess(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Show content selected in tree.
            Title = "Data Access " + " ";
        }

        #region Properties

        public string CommandName
        {
            get { return "Data Access " + " "; }
        }

        DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get => m_lastActivationTime;
            set => m_lastActivationTime = value;
        }

        #endregion // #region Properties

        public string ProductName
        {
            get { return ("NTAG424DNA TagTamper"); }
        }

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (txtStdFile.Text.Length % 2 != 0)
            {
                // Appends a single "0" at the end, so "ABC" becomes "ABC0". An even-length entry
                // such as "AB", or an empty box, is left unchanged.
                txtStdFile.Text = txtStdFile.Text.Insert(txtStdFile.Text.Length, "0");
            }
        }

        /// <summary>
        /// Matches any single character that is not a hex digit; one match anywhere marks the input
        /// as invalid.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is filtered here because a WPF TextBox does not raise PreviewTextInput for it,
            // so the hex check would never see it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        #region Private Methodes

        /// <summary>
        /// Returns true only when the text contains no non-hex character, so "7F" passes and "7G"
        /// fails. An empty string passes and null fails.
        /// </summary>
        private bool ValidateTextInput(String aTextInput)
        {
            if (aTextInput == null)
            {
                return false;
            }

            Match match = Regex.Match(aTextInput, mInvalidCharPattern);
            return !match.Success;
        }

        #endregion
    }
}
