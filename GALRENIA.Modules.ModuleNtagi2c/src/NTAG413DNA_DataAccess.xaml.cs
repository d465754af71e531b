/*
 * A dockable document panel titled "Data Access" for the NTAG413DNA product, reporting its command
 * and product names and storing a last-activation time set from outside. Its input handlers keep
 * the hex text boxes to hex digits only, and pad the standard-file field to whole bytes when focus
 * leaves.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaktionslogik für NTAG413DNA_DataAccess.xaml
    /// </summary>
    public partial class NTAG413DNA_DataAccess : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Matches any character that is not a hex digit; one match makes input invalid.
        /// </summary>
        private string mInvalidCharPattern = @"[^0-9a-fA-F]";
        private DateTime mLastActivationTime;

        public NTAG413DNA_DataAccess(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = @"Data Access ";
        }

        /// <summary>
        /// Get the title associated to the analysis.
        /// </summary>
        public string CommandName
        {
            get { return @"Data Access "; }
        }

        public DateTime LastActivationTime
        {
            get { return mLastActivationTime; }
            set { mLastActivationTime = value; }
        }

        /// <summary>
        /// Product name
        /// </summary>
        public string ProductName
        {
            get
            {
                return @"NTAG413DNA";
            }
        }


        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Pads odd-length text with a trailing zero, so "ABC" becomes "ABC0". It always acts
            // on txtStdFile, whatever the sender.
            if (txtStdFile.Text.Length % 2 != 0) { txtStdFile.Text = txtStdFile.Text.Insert(txtStdFile.Text.Length, "0"); }


        }

        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Spaces are dropped at key level, alongside the hex filter on text input.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text before it reaches the box.
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private bool ValidateTextInput(string aTextInput)
        {
            // Null counts as invalid; an empty string finds no match and passes.
            if (aTextInput == null)
            {
                return false;
            }
            System.Text.RegularExpressions.Match m = Regex.Match(aTextInput, mInvalidCharPattern);
            return !m.Success;
        }


    }
}
