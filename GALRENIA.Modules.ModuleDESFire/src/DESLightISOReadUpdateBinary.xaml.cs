/*
 * Code-behind of the DES Light ISO Read & Update Binary page, which filters typing in the
 * txtISOBin box so that only hex digits reach it. PreviewKeyDown drops spaces, and
 * PreviewTextInput rejects any text that holds a non-hex character. LostFocus pads an odd-length
 * entry so that it splits into whole bytes. The rest of the class is fixed title, command and
 * product names.
 */
using System;
using System.Windows.Controls;
using ActionService;
using GALRENIA.Resources;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightISOReadUpdateBinary.xaml
    /// </summary>
    public partial class DESLightISOReadUpdateBinary : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Matches any character outside 0-9, a-f and A-F, so one match anywhere in the text marks
        /// it as invalid.
        /// </summary>
        string mInvalidCharPattern = "[^0-9a-fA-F]";

        public DESLightISOReadUpdateBinary(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " ISO Read & Update Binary ";
        }


        public string CommandName
        {
            get { return " ISO Read & Update Binary "; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }

        public string ProductName
        {
            get { return "DES Light"; }
        }

        private void TextBoxLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Example: "ABC" has 3 characters and becomes "ABC0", which gives two full bytes.
            if (txtISOBin.Text.Length % 2 != 0)
                txtISOBin.Text = txtISOBin.Text.Insert(txtISOBin.Text.Length, "0");
        }
        /// <summary>
        /// Space is stopped at key level, and together with the text filter this keeps spaces out
        /// of the box.
        /// </summary>
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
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
        /// <summary>
        /// Returns false for null. Otherwise it returns true only when the pattern finds no match:
        /// "0a" passes and "g" fails.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            {
                return false;
            }
            var lMatch = Regex.Match(aTextInput, mInvalidCharPattern);
            return !lMatch.Success;
        }
    }
}
