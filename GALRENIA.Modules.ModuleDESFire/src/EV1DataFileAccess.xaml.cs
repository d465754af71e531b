/*
 * A dockable document for data file access that filters its text boxes down to hex input.
 * Characters outside 0-9, a-f and A-F are dropped as they are typed. A paste that holds any such
 * character is cancelled as a whole. Space is blocked at key-down. When focus leaves
 * StdFileTextBox, an odd-length entry is padded with a trailing "0" so that it spans whole bytes.
 * Each time the template is applied, three buttons and their three tooltips are hidden.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for EV1DataFileAccess.xaml
	/// </summary>
    public partial class EV1DataFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        #region Private Card Memory Part
        /// <summary>
        /// Regular expression, which is used to validate the input str.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        #endregion
        #region Constructor
        private readonly IUnityContainer m_container;
		public EV1DataFileAccess(IUnityContainer container)
		{
            this.InitializeComponent();
            this.m_container = container;
            this.Title = "Data File Access";

		}

        /// <summary>
        /// The base template is applied first. Then the buttons and tooltips are set to Hidden,
        /// which keeps their layout space, so they start invisible each time this runs.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.button1.Visibility =System.Windows.Visibility.Hidden;
            this.button2.Visibility = System.Windows.Visibility.Hidden;
            this.button3.Visibility = System.Windows.Visibility.Hidden;
            this.readToolTip.Visibility = System.Windows.Visibility.Hidden;
            this.commitToolTip.Visibility = System.Windows.Visibility.Hidden;
            this.abortToolTip.Visibility = System.Windows.Visibility.Hidden;
        }
        #endregion
        #region Properties

        public string CommandName
        {
            get
            {
                return "Data File Access";
            }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion

        #region Code Methods

        // forces entry of an even number of bytes
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Insert at Length appends, so "ABC" becomes "ABC0". An even-length or empty entry is
            // left as it is.
            if (this.StdFileTextBox.Text.Length % 2 != 0)
            {
                this.StdFileTextBox.Text = this.StdFileTextBox.Text.Insert(this.StdFileTextBox.Text.Length, "0");
            }
        }
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is filtered here at key-down, separately from the character check in the
            // text-input handler.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text before it reaches the box.
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }


        }
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // If the clipboard holds no text, the cast gives null and ValidateTextInput returns
            // false, so that paste is cancelled too.
            var text = e.DataObject.GetData(DataFormats.Text) as string;
            if (!ValidateTextInput(text))
            {
                e.CancelCommand();
            }
        }


        /// <summary>
        /// Returns true only when the pattern finds no character outside 0-9a-fA-F. "1G" fails at
        /// "G", "1f" passes, and an empty string passes because nothing matches. Null returns
        /// false.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            { return false; }

            Match oMatch = Regex.Match(aTextInput, this.mInvalidCharPattern);
            return !oMatch.Success;
        }

        /// <summary>
        /// A second pair of handlers applies the same hex and space checks to another text box.
        /// </summary>
        private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }
        private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
