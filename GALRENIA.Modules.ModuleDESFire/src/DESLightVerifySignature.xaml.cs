/*
 * Code-behind of a DES Light page whose title and command name read "Read Signature". Beyond its
 * fixed names, it limits text entry to hex digits. PreviewKeyDown swallows spaces, and
 * PreviewTextInput rejects any typed text that contains a non-hex character. Unlike the ISO binary
 * page, this class does not pad odd-length input.
 */
using System;
using System.Windows.Controls;
using AvalonDock;
using ActionService;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using System.Text.RegularExpressions;
using System.Windows.Input;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightVerifySignature.xaml
    /// </summary>
    public partial class DESLightVerifySignature : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Any character outside the hex ranges makes the match succeed, and ValidateTextInput
        /// turns that into a rejection.
        /// </summary>
        string mInvalidCharPattern = "[^0-9a-fA-F]";


        public DESLightVerifySignature(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " Read Signature ";
        }


        public string CommandName
        {
            get { return " Read Signature "; }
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


        /// <summary>
        /// Space is blocked at key level, which keeps spaces out alongside the text filter.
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
        /// Null counts as invalid. Otherwise the text is valid only when none of its characters
        /// matches the invalid-character pattern: "F3" passes and "F " fails.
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
