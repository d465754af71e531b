/*
 * Restricts two text boxes on a DESFire file-command document panel to hexadecimal input and
 * reports the panel's command and product names. Typed and pasted text both go through
 * ValidateTextInput, which rejects any character outside 0-9, a-f and A-F. Space is blocked on
 * key-down. When a box loses focus, an odd-length entry gets a trailing "0" so the text always
 * holds whole byte pairs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using System.Text.RegularExpressions; 

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for FileCmd.xaml
    /// </summary>
    public partial class FileCmd : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Matches any single character that is not a hex digit, so any match means the input is
        /// rejected.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";        

        public FileCmd(IUnityContainer container)
        {
            this.InitializeComponent();
            this.m_container = container;           
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
        #region IDESFireCommand Members

        public System.DateTime LastActivationTime { get; set; }

        public string CommandName
        {
            get
            {
                return "File Commands";
            }
        }
        #endregion

        public string ProductName
        {
            get
            {
                return "DES";
            }
        }

        /// <summary>
        /// Pads on leaving the box, for example "ABC" (length 3) becomes "ABC0", while "AB" stays
        /// as it is.
        /// </summary>
        private void TextBoxLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Check that the length of textbox is even. If not, add "0" in the end.
            if ((StdFileTextBox.Text.Length % 2) != 0)
            {
                StdFileTextBox.Text = StdFileTextBox.Text.Insert(StdFileTextBox.Text.Length, "0");
            }
        }

        private void TextBoxPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Cancel Space Key
            if (e.Key == Key.Space)
            {
                // Space is stopped here because a WPF TextBox does not reliably raise
                // PreviewTextInput for space, so the hex check alone would not catch it.
                e.Handled = true;
            }
        }
        private void TextBoxPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // The result is null when the clipboard holds no text, and ValidateTextInput then
            // returns false, so the paste is cancelled.
            string aPastingText = e.DataObject.GetData(DataFormats.Text) as string;
            if (!ValidateTextInput(aPastingText))
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Returns true for the empty string, because the regex finds nothing to match, and false
        /// for null. "1F" passes, while "1G" fails on the 'G'.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            {
                return false;
            }
            else
            {
                System.Text.RegularExpressions.Match match = Regex.Match(aTextInput, mInvalidCharPattern);
                return !match.Success;
            }
        }
        private void TextBoxPreviewTextInputRec(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }
        private void TextBoxPreviewKeyDownRec(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Cancel Space Key
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same padding as TextBoxLostFocus, applied to RecFileTextBox, for example "F" becomes
        /// "F0".
        /// </summary>
        private void TextBoxLostFocusRec(object sender, System.Windows.RoutedEventArgs e)
        {
            // Check that the length of textbox is even. If not, add "0" in the end.
            if ((RecFileTextBox.Text.Length % 2) != 0)
            {
                RecFileTextBox.Text = RecFileTextBox.Text.Insert(RecFileTextBox.Text.Length, "0");
            }
        }

    }
}
