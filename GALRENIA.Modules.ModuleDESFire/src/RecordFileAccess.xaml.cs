/*
 * Hosts the Record File Access command as a dockable document for the "DES EV2" product. When the
 * DataContext becomes a RecordFileAccessModel, the code subscribes to its KeyStoreChanged event
 * and copies changed key store fields onto the items already shown in _KeyStoreCtrl. Private
 * handlers restrict the hex text input to hex digits, pad the record data to an even length and
 * enable the commit button only for a 32-character reader id.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.Navigator;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using GALRENIA.Modules.KeyStore;
using System.Windows.Controls;
using System.Linq;
using System.Text.RegularExpressions;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for write Record 
    /// </summary>
    public partial class RecordFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container = null;
        /// <summary>
        /// Matches any single character that is not a hex digit. A match anywhere therefore marks
        /// the input as invalid.
        /// </summary>
        String mInvalidCharPattern = "[^0-9a-fA-F]";

        public RecordFileAccess(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            Title = "Record File Access ";

            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(RecordFileAccess));

            // Each time DataContext changes to a RecordFileAccessModel, a KeyStoreChanged handler
            // is attached to that model. For any other DataContext, the callback returns without
            // doing anything.
            dpd.AddValueChanged(this, (sender, arg) =>
            {
                var VC = DataContext as RecordFileAccessModel;
                if (VC == null) return;
                VC.KeyStoreChanged += (sender2, e2) =>
                {
                    var uiKeyStoreData = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    var vmKeyStoreData = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                    // The UI items and the model items are paired by position, so the update is
                    // skipped entirely when the counts differ. For example, 3 items on screen and
                    // 4 in the event means nothing is changed.
                    if (vmKeyStoreData.Count != uiKeyStoreData.Count)
                    {
                        return;
                    }

                    // Only fields that differ are assigned, which leaves unchanged properties
                    // untouched on the existing UI objects instead of replacing the items.
                    for (int i = 0; i < vmKeyStoreData.Count; i++)
                    {
                        if (!uiKeyStoreData[i].KeyNrAndName.Equals(vmKeyStoreData[i].KeyNrAndName))
                        {
                            uiKeyStoreData[i].KeyNrAndName = vmKeyStoreData[i].KeyNrAndName;
                        }
                        if (uiKeyStoreData[i].Va != vmKeyStoreData[i].Va)
                        {
                            uiKeyStoreData[i].Va = vmKeyStoreData[i].Va;
                        }
                        if (uiKeyStoreData[i].Vb != vmKeyStoreData[i].Vb)
                        {
                            uiKeyStoreData[i].Vb = vmKeyStoreData[i].Vb;
                        }
                        if (uiKeyStoreData[i].Vc != vmKeyStoreData[i].Vc)
                        {
                            uiKeyStoreData[i].Vc = vmKeyStoreData[i].Vc;
                        }
                    }
                };

            });
            // This replaces the view built by InitializeComponent with what
            // NavigatorModule.CreateTxtBlockWithMsg returns for the title.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);

        }

        /// <summary>
        /// Name of teh command this document content focuses.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "Record File Access ";
            }
        }

        public DateTime LastActivationTime { get; set; }
        public string ProductName
        {
            get
            {
                return "DES EV2";
            }
        }

        //Event handler methods for all ASCII hex text field 
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // The as-cast yields null when the clipboard holds no text format. ValidateTextInput
            // rejects null, so such a paste is cancelled.
            String aTextData = e.DataObject.GetData(DataFormats.Text) as string;
            if (!this.ValidateTextInput(aTextData))
            {
                e.CancelCommand();
            }
        }

        private Boolean ValidateTextInput(String aTextInput)
        {
            if (aTextInput == null)
                return (false);
            // For example, "0BcD" has no match and passes, while "1A f3" matches the space and
            // fails.
            System.Text.RegularExpressions.Match lvMatch = System.Text.RegularExpressions.Regex.Match(aTextInput,
                mInvalidCharPattern);
            return !lvMatch.Success;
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
            // Space is blocked at key-down, before any text is produced, so it never reaches the
            // hex check.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxLostFocusRec(object sender, RoutedEventArgs e)
        {
            // An odd-length value gets a trailing "0" on losing focus, so "ABC" becomes "ABC0".
            // Insert at Length appends, which keeps the hex string an even number of characters.
            if (txtRecFile.Text.Length % 2 != 0)
            {
                txtRecFile.Text = txtRecFile.Text.Insert(txtRecFile.Text.Length, "0");
            }
        }

        #region EnableOrDisableButton
        private void cboCommitReaderId_LostFocus(object sender, RoutedEventArgs e)
        {
            // The button is enabled only for exactly 32 characters. A value of 31 or 33 characters
            // disables it again when focus leaves the box.
            if (cboCommitReaderId.Text.Length == 32)
            {
                btnCommitReaderID.IsEnabled = true;
            }
            else
            {
                btnCommitReaderID.IsEnabled = false;
            }
        }
        #endregion

    }
}
