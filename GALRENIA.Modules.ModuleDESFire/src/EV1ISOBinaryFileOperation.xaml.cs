/*
 * Defines a "Read & Update Binary" page for the "DES EV1" product. It restricts several text boxes
 * to hexadecimal input. Typed and pasted text is checked against a pattern of non-hex characters,
 * and the Space key is swallowed at key-down. When the focus leaves, an odd-length binary field is
 * padded to whole bytes.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using AvalonDock;
    using Microsoft.Practices.Unity;
    using GALRENIA.Modules.ControlsAndUtilities;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Interaction logic for EV1ISOBinaryFileOperation.xaml
    /// </summary>
    public partial class EV1ISOBinaryFileOperation : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        #region FIELDS
        private readonly IUnityContainer m_container = null;
        /// <summary>
        /// The pattern matches any single character outside 0–9, a–f and A–F. One match is enough
        /// to reject the input.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        #endregion
        #region CONSTRUCTORS
        public EV1ISOBinaryFileOperation(IUnityContainer container)
        {
            InitializeComponent();

            this.m_container = container;
            this.Title = "Read & Update Binary";
        }
        #endregion

        #region METHODS

        #region IDESFireCommand Properties

        #region CommandName
        public string CommandName
        {
            get { return "Read & Update Binary"; }
        }
        #endregion

        #region LastActivationTime
        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion        

        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion

        #region Events

        /// <summary>
        /// The handler always works on ISOBinTextBox, whatever the sender. Text is padded at the
        /// end, so "ABC" becomes "ABC0" and a whole number of hex bytes remains.
        /// </summary>
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (ISOBinTextBox.Text.Length % 2 != 0)
            {
                ISOBinTextBox.Text = ISOBinTextBox.Text.Insert(ISOBinTextBox.Text.Length, "0");
            }
        }

        #region ISO Selected File ID
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is filtered by key here rather than through text validation, for this and the
            // other two key-down handlers.
            if (e.Key.Equals(Key.Space))
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!this.ValidateTextInput(e.Text))
            {
                // Marking the event handled stops the rejected characters from reaching the text
                // box.
                e.Handled = true;
            }
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pasted data that is not text gives null here. ValidateTextInput rejects null, so the
            // paste is cancelled.
            string pastedInput = e.DataObject.GetData(DataFormats.Text) as string;
            if (!this.ValidateTextInput(pastedInput))
                e.CancelCommand();
        }
        #endregion ISO Selected File ID

        #region Record ID
        private bool ValidateTextInput(string aTextInput)
        {
            // Null is rejected, while an empty string has no invalid character and passes.
            if (aTextInput == null)
            {
                return false;
            }
            else
            {
                Match regExMatch = Regex.Match(aTextInput, mInvalidCharPattern);
                return (!regExMatch.Success);
            }
        }

        private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
        {
            if (!this.ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Space))
            {
                e.Handled = true;
            }
        }
        #endregion Record ID

        #region Selected File ID
        private void TextBoxPreviewTextInputSelFile(object sender, TextCompositionEventArgs e)
        {
            if (!this.ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewKeyDownSelFile(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Space))
            {
                e.Handled = true;
            }
        }
        #endregion Selected File ID
        #endregion

        #endregion
    }
}
