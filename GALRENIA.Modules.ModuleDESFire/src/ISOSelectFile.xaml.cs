/*
 * A dockable document for ISO Select File that restricts txtISOSelFile to hex input. The
 * text-input handler drops any typed character outside 0-9a-fA-F, and the key-down handler drops
 * space. When focus leaves, an odd-length entry gets a trailing "0" so that the text always covers
 * whole bytes. The constructor sets the title and keeps the Unity container.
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
	/// Interaction logic for ISOSelectFile.xaml
	/// </summary>
    public partial class ISOSelectFile : DocumentContent, IDESFireCommand, IDesfireProductName
	{
        #region Private Card Memory Part
        /// <summary>
        /// Regular expression, which is used to validate the input str.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        #endregion

        #region Constructor
        private readonly IUnityContainer m_container;
        public ISOSelectFile(IUnityContainer container)
		{
            this.InitializeComponent();
            this.m_container = container;
            this.Title = "ISO Select File ";
		}
        #endregion

        #region Properties

        public string CommandName
        {
            get
            {
                return "ISO Select File ";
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
        private void TextBoxLostFocusSelFile(object sender, RoutedEventArgs e)
        {
            // Insert at Length appends, so "3F1" becomes "3F10". Even-length and empty text are
            // left unchanged.
            if (this.txtISOSelFile.Text.Length % 2 != 0)
            {
                this.txtISOSelFile.Text = this.txtISOSelFile.Text.Insert(this.txtISOSelFile.Text.Length, "0");
            }
        }
        private void TextBoxPreviewKeyDownSelFile(object sender, KeyEventArgs e)
        {
            // Space is blocked at key-down, apart from the character check on typed text.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInputSelFile(object sender, TextCompositionEventArgs e)
        {
            // A handled event means the rejected character never reaches the box.
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns true only when the pattern finds no character outside 0-9a-fA-F. An empty string
        /// passes and null fails.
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
