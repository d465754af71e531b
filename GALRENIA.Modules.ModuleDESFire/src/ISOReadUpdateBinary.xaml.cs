/*
 * Docked document for ISO Read & Update Binary that limits txtISOBin to hex input. Typed text
 * containing a non-hex character is rejected and the Space key is blocked. An odd-length entry is
 * padded to whole bytes when focus leaves. Unlike the sibling documents, it keeps its XAML
 * content.
 */
using System;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for ISOReadUpdateBinary.xaml
    /// </summary>
    public partial class ISOReadUpdateBinary : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        string mInvalidCharPattern = "[^0-9a-fA-F]";
        public ISOReadUpdateBinary(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Read & Update Binary " ;
         }
        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Read & Update Binary " ; }
        }

        public DateTime LastActivationTime { get; set; }
        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion

        #region TextBox validation

          private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Appends one "0" when the length is odd, so "ABC" becomes "ABC0" and the text holds
            // whole byte pairs after editing.
            if ((txtISOBin.Text.Length % 2) != 0)
                txtISOBin.Text = txtISOBin.Text.Insert(txtISOBin.Text.Length, "0");
           
        }
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Reject the Space key.

            if (e.Key == Key.Space) e.Handled = true;
        }
        void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text)) e.Handled = true;

        }
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            {
                return false;
            }

            // The pattern matches any single non-hex character, so "1F" passes and "1G" fails. An
            // empty string has no match and passes, while null is refused above.
            Match lMatch = Regex.Match(aTextInput, mInvalidCharPattern);

            return !lMatch.Success;
        }
        #endregion


    }
}
