/*
 * Code-behind for a data-file document that limits its text boxes to hex entry and keeps a
 * key-store combo box's items in step with its view model. Each time DataContext becomes a
 * DataFileAccessModel, a handler is attached to the model's KeyStoreChanged event, and that
 * handler copies key values onto the existing combo items. The constructor also collapses the
 * transaction commit and abort controls. Typed text is filtered to hex digits, spaces are blocked,
 * and the standard-file field is padded to whole bytes when it loses focus.
 */
namespace GALRENIA.Modules.ModuleDESFire {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GALRENIA.Modules.KeyStore;
    using Microsoft.Practices.Unity;
  using System.Windows;
  using System.Windows.Input;
  using System.Text.RegularExpressions;

    /// <summary>
    /// Interaction logic for DataFileAccess.xaml
    /// </summary>
    public partial class DataFileAccess : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Matches any character that is not a hex digit, so a match means the input is rejected.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";

        public DataFileAccess(IUnityContainer container)
        {
            this.InitializeComponent();
            this.m_container = container;
            Title = "Data File Access ";

            // AddValueChanged on the property descriptor runs the callback each time DataContext
            // gets a new value, and each such run attaches one more KeyStoreChanged handler.
            var prop = System.ComponentModel.TypeDescriptor.GetProperties(this)["DataContext"];
            prop.AddValueChanged(this, (s, e) =>
            {
                var model = this.DataContext as DataFileAccessModel;
                if (model == null) return;
                model.KeyStoreChanged += (sender, e2) => {

                    // Both lists are filtered to KeyStoreSWModel and paired by position; when
                    // their counts differ the whole update is skipped, so the combo items stay as
                    // they were.
                    var sourceList = new List<KeyStoreSWModel>(_KeyStoreCtrl.Items.OfType<KeyStoreSWModel>());
                    var targetList  = new List<KeyStoreSWModel>( e2.KeyStoreContainer.OfType<KeyStoreSWModel>()); 
                    if (targetList.Count != sourceList.Count) return;

                    for (int i = 0; i < targetList.Count; i++)
                    {
                        // A field is copied only when it differs, so matching values are left
                        // alone; the existing item objects are kept and only their properties
                        // change.
                        if (!sourceList[i].KeyNrAndName.Equals(targetList[i].KeyNrAndName))
                        {
                            sourceList[i].KeyNrAndName = targetList[i].KeyNrAndName;
                        }
                        if (sourceList[i].Va != targetList[i].Va)
                        {
                            sourceList[i].Va = targetList[i].Va;
                        }
                        if (sourceList[i].Vb != targetList[i].Vb)
                        {
                            sourceList[i].Vb = targetList[i].Vb;
                        }
                        if (sourceList[i].Vc != targetList[i].Vc)
                        {
                            sourceList[i].Vc = targetList[i].Vc;
                        }
                    }
                };
            });
            // Collapsed rather than hidden, so these controls take no layout space.
            this.groupBox4.Visibility = Visibility.Collapsed;
            this.groupBox5.Visibility = Visibility.Collapsed;
            this.btnAbortTransaction.Visibility = Visibility.Collapsed;
            this.AbortTransactionToolTip.Visibility = Visibility.Collapsed;
            this.label4.Visibility = Visibility.Collapsed;
            this.cboCommitReaderId.Visibility = Visibility.Collapsed;
            this.btnCommitReaderID.Visibility = Visibility.Collapsed;
            this.CommitReaderIDToolTip.Visibility = Visibility.Collapsed;
            this.CommitTransactionToolTip.Visibility = Visibility.Collapsed;
        }

        public new string CommandName
        {
            get
            {
                return "Data File Access ";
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

        #region Events

        // Handle lost focus - pad any odd-length text entry to even length
        private void TextBoxLostFocus(object sender, System.Windows.RoutedEventArgs e) {
          // Example: "ABC" becomes "ABC0". This always acts on txtStdFile, whichever text box
          // raised the event.
          if ((this.txtStdFile.Text.Length % 2) != 0) {
            this.txtStdFile.Text = this.txtStdFile.Text.Insert(this.txtStdFile.Text.Length, "0");
          }
        }

        // Prevent space character entry in text box
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e) {
          // Space is blocked at key level, alongside the character filter in
          // TextBoxPreviewTextInput.
          if (e.Key == Key.Space) {
            e.Handled = true;
          }
        }

        // Ignore spaces or ANYTHING else not 0-9, a-f, and A-F
        private void TextBoxPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
          if (!this.ValidateTextInput(e.Text)) {
            e.Handled = true;
          }
        }

        // Test for "invalid" text
        private bool ValidateTextInput(string aTextInput) {
          // Null counts as invalid, so null input is rejected.
          if (aTextInput == null) {
            return false;
          }

          Match match = Regex.Match(aTextInput, this.mInvalidCharPattern);
          return !match.Success;
        }

        // Enable/disable Click button depending upon appropriate length of CommitReaderID
        private void cboCommitReaderId_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
          // Exactly 32 characters enable the button; 31 or 33, for example, disable it.
          if (this.cboCommitReaderId.Text.Length == 32) {
            this.btnCommitReaderID.IsEnabled = true;
          } else {
            this.btnCommitReaderID.IsEnabled = false;
          }
        }
        #endregion

    }
}
