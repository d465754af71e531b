/*
 * Record file access view for the DES EV1 product, hosted as an AvalonDock document. The
 * constructor loads the XAML layout and then replaces the document content with a text block from
 * NavigatorModule that carries the title. The typing, pasting and focus handlers limit the record
 * text boxes to hexadecimal input. They also pad the record file box to an even length when it
 * loses focus.
 */
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Resources;
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class EV1RecordFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public EV1RecordFileAccess(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Record File Access";
            // The content built by InitializeComponent is cleared and replaced, so the document
            // shows the message text block instead of the controls declared in XAML.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
        }

        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Record File Access"; }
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
            get { return ("DES EV1"); }
        }
        #endregion

        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }
        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }
        /// <summary>
        /// Pasted data is read as plain text. If the data holds no text, the cast yields null,
        /// ValidateTextInput returns false and the paste is cancelled. A paste of "12G4" is
        /// cancelled the same way because of the G.
        /// </summary>
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(DataFormats.Text) as string;
            if (!ValidateTextInput(text))
                e.CancelCommand();
        }

        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
                return false;
            var result = Regex.Match(aTextInput, mInvalidCharPattern);
            return !result.Success;
        }

        private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
                e.Handled = true;
        }

       
        private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// An odd-length entry is padded with a trailing 0, so "1F2" becomes "1F20". RecFileTextBox
        /// is padded whichever box raised the event.
        /// </summary>
        private void TextBoxLostFocusRec(object sender, RoutedEventArgs e)
        {
            if (RecFileTextBox.Text.Length % 2 != 0)
            {
                RecFileTextBox.Text = RecFileTextBox.Text.Insert(RecFileTextBox.Text.Length, "0");
            }
        }
    }
}
