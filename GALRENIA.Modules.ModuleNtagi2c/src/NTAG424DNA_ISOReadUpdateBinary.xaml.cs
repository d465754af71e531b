/*
 * WPF view for the NTAG424DNA read and update binary command that restricts its standard file text
 * box to hexadecimal text. Key and text input handlers drop spaces and any non-hex character
 * before they reach the box. When the box loses focus, an odd-length value is padded so it forms
 * whole bytes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using BraviNor;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.PageManager.Core;
using System.Text.RegularExpressions;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_ISOReadUpdateBinary.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public partial class NTAG424DNA_ISOReadUpdateBinary : INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;


        #region CTOR

        public NTAG424DNA_ISOReadUpdateBinary(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Read Update Binary";
        }

        #endregion

        #region INtagi2cCommand

        public string CommandName => "Read Update Binary";

        public DateTime LastActivationTime { get; set; }

        public string ProductName => "NTAG424DNA";

        #endregion

        #region methods
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Appends a trailing zero, so "ABC" becomes "ABC0"; an empty box has even length and
            // stays empty.
            if (txtStdFile.Text.Length % 2 != 0)
            {
                txtStdFile.Text = txtStdFile.Text.Insert(txtStdFile.Text.Length, "0");
            }
        }
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Disallow input of Whitespaces
            if (e.Key == Key.Space)
            {
                // Marking the key handled stops the text box from inserting the space.
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allow only 0-9a-fA-F key input
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private bool ValidateTextInput(string aTextInput)
        {
            // Null input counts as invalid, so the composition is rejected.
            if (aTextInput == null)
            {
                return false;
            }

          
            // The pattern matches any character outside 0-9a-fA-F, so a match means invalid: "1f"
            // is accepted, "1g" rejected.
            Match match = Regex.Match(aTextInput, mInvalidCharPattern);
            return match.Success == false;
        }

        #endregion
        #region data

        private readonly string mInvalidCharPattern = "[^0-9a-fA-F]";

        #endregion
    }
}
