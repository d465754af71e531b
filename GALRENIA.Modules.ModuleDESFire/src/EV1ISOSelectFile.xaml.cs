/*
 * Sets up the page for a DES EV1 ISO select-file command and limits its text boxes to hexadecimal
 * input. Each box has a key-down handler that rejects Space and a text-input handler that rejects
 * any character outside 0-9, a-f and A-F; pasted text is checked the same way. When the
 * select-file box loses focus, text of odd length is padded with a trailing zero so it holds whole
 * bytes.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

using Microsoft.Win32;
using BraviNor;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1ISOSelectFile.xaml
    /// </summary>
    public partial class EV1ISOSelectFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Container received at construction and kept for the page's lifetime.
        /// </summary>
        private readonly IUnityContainer m_container;

        #region IDESFireCommand Members
        public string CommandName
        {
            get
            {
                return "ISO Select File";
            }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion

        public EV1ISOSelectFile(IUnityContainer container)
        {
            InitializeComponent();
            this.m_container = container;
            this.Title = "ISO Select File";
        }

        //for only accept a hexvalue from 0..F in the textbox
        private string mInvalidCharPattern = "[^0-9a-fA-F]";

        /// <summary>
        /// Space is rejected here at key-down, apart from the character check done by the
        /// text-input handlers.
        /// </summary>
        private void TextBoxPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
                e.Handled = true;
        }

        private void TextBoxPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }

        /// <summary>
        /// Pasted data with no text form gives null, which ValidateTextInput rejects, so the whole
        /// paste is cancelled.
        /// </summary>
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            string pastedText = e.DataObject.GetData(DataFormats.Text) as string;

            if (!ValidateTextInput(pastedText))
                e.CancelCommand();
        }

        /// <summary>
        /// Valid means the pattern finds no non-hex character; an empty string therefore passes,
        /// while null fails.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
                return false;

            Match match = Regex.Match(aTextInput, mInvalidCharPattern);

            return !match.Success;
        }

        /// <summary>
        /// Applies the same hex-only check to another text box.
        /// </summary>
        private void TextBoxPreviewTextInputRec(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }

        private void TextBoxPreviewKeyDownRec(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Applies the same hex-only check to the select-file text box.
        /// </summary>
        private void TextBoxPreviewTextInputSelFile(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }

        private void TextBoxPreviewKeyDownSelFile(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Makes the hex digit count even by appending "0": "ABC" becomes "ABC0", while "AB" and an
        /// empty box are left as they are.
        /// </summary>
        private void TextBoxLostFocusSelFile(object sender, RoutedEventArgs e)
        {
            // If mod 2
            if (ISOSelFileTextBox.Text.Length % 2 != 0)
                ISOSelFileTextBox.Text = ISOSelFileTextBox.Text.Insert(ISOSelFileTextBox.Text.Length, "0");
        }
    }
}
