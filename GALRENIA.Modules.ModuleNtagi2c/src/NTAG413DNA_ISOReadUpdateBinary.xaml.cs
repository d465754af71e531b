/*
 * Code-behind for the NTAG413DNA "Read & Update Binary" document pane, which limits typed input to
 * hexadecimal digits. PreviewTextInput rejects any typed character that is not a hex digit, and
 * PreviewKeyDown blocks the space key. LostFocus pads the standard-file text with a trailing 0
 * when its length is odd, so the text always holds whole bytes.
 */
using System;
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.StatusBar;
using GALRENIA.Modules.StatusBar.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using NdefLibrary.Ndef;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG413DNA_ISOReadUpdateBinary : AvalonDock.DocumentContent, INtagi2cCommand, INtagProductName
    {
        
        private readonly IUnityContainer m_container;
        DateTime m_LastActivateTime;
        /// <summary>
        /// Matches any single character that is not 0-9, a-f or A-F, so a successful match means
        /// the input is invalid.
        /// </summary>
        private string mInvalidCharPattern = @"[^0-9a-fA-F]";

        #region Constructor / Destructor of Class
        public NTAG413DNA_ISOReadUpdateBinary(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            this.Title = "Read & Update Binary ";
        }

        #endregion

        #region Abstract Methods implemented

        public string CommandName
        {
            get
            {
                return "Read & Update Binary ";
            }
        }

        #endregion Abstract Methods implemented

        public DateTime LastActivationTime
        {
            get { return m_LastActivateTime; }
            set { m_LastActivateTime = value; }
        }

        public string ProductName
        {
            get { return "NTAG413DNA"; }
        }
        /// <summary>
        /// Always pads txtStdFile whatever the sender is. For example, "ABC" (three characters)
        /// becomes "ABC0", while "AB" is left unchanged.
        /// </summary>
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if ((this.txtStdFile.Text.Length % 2) != 0)
            {
                this.txtStdFile.Text = this.txtStdFile.Text.Insert(this.txtStdFile.Text.Length, "0");
            }
        }

        /// <summary>
        /// Marking Space as handled stops it before it reaches the text box, which keeps spaces out
        /// of the hex text.
        /// </summary>
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Setting Handled cancels the insertion, so typing "G" is dropped while "a" goes through.
        /// </summary>
        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns false for null input. For "1F" or an empty string the regex finds no invalid
        /// character, so the method returns true.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            {
                return false;
            }

            System.Text.RegularExpressions.Match lMatch = System.Text.RegularExpressions.Regex.Match(aTextInput, this.mInvalidCharPattern);
            return !lMatch.Success;
        }
    }
}
