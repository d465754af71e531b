/*
 * A dockable document for the ISO read, append and update record command, with hex-only input
 * handling for txtISORec. The constructor sets the title and then replaces whatever
 * InitializeComponent loaded as Content. The replacement is a text block that NavigatorModule
 * builds from that title. Typed characters outside 0-9a-fA-F and the space key are rejected. An
 * odd-length entry is padded with a trailing "0" when focus leaves the box.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for ISOReadAppendUpdateRecord.xaml
	/// </summary>
    public partial class ISOReadAppendUpdateRecord : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Regular expression, which is used to validate the input str.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";

        #region Constructor
        private readonly IUnityContainer m_container;
        public ISOReadAppendUpdateRecord(IUnityContainer container)
		{
            this.InitializeComponent();
            this.m_container = container;
            this.Title = "Record [ISO Read Append & Update] ";
            this.Content = null;
            // Title must already be set here, because the message text block is built from it.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
		}
        #endregion

        #region Properties

        public string CommandName
        {
            get
            {
                return "Record [ISO Read Append & Update] ";
            }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion

        #region Methods

        // forces entry of an even number of bytes
        private void TextBoxLostFocusRec(object sender, RoutedEventArgs e)
        {
            // Insert at Length appends, so "ABC" becomes "ABC0". Even-length and empty text are
            // left as they are.
            if (this.txtISORec.Text.Length % 2 != 0)
            {
                this.txtISORec.Text = this.txtISORec.Text.Insert(this.txtISORec.Text.Length, "0");
            }
        }
        private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
        {
            // Space is filtered at key-down, separately from the hex check on typed text.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns true only when no character falls outside 0-9a-fA-F. "0A" passes, "0Z" fails and
        /// null fails.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            { return false; }

            Match oMatch = Regex.Match(aTextInput, this.mInvalidCharPattern);
            return !oMatch.Success;
        }
        #endregion

    }
}
