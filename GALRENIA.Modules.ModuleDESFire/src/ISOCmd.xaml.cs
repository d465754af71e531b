/*
 * Code-behind for a dockable document that issues ISO commands. It keeps the key-store items shown
 * in _KeyStoreCtrl3 in step with the key store of an ISOCmdModel data context, and limits three
 * text boxes (binary read, record read and select file) to hex digits. Typed text and pasted text
 * both go through ValidateTextInput, Space is blocked in PreviewKeyDown, and on focus loss an
 * odd-length entry gets a trailing "0" so it fills whole bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using GALRENIA.Modules.KeyStore;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for IsoCmd.xaml
    /// </summary>
    public partial class ISOCmd : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        #region Attributs
        private readonly IUnityContainer m_container;
        #endregion

        #region Ctor
        public ISOCmd(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // DataContext is a dependency property, so its TypeDescriptor descriptor lets the
            // constructor react each time DataContext is set, including after construction.
            TypeDescriptor.GetProperties(this)["DataContext"].AddValueChanged(
                this,
                delegate
                {
                    ISOCmdModel model = DataContext as ISOCmdModel;
                    // A data context that is null or of another type gets no KeyStoreChanged
                    // handler.
                    if (model == null) return;
                    model.KeyStoreChanged += delegate(object sender2, KeyStoreChangedEventArgs e2)
                        {
                            // Only KeyStoreSWModel items are compared on each side, in list order,
                            // so items of other types are skipped before indexing.
                            List<KeyStoreSWModel> myCtrlContainer = _KeyStoreCtrl3.Items.OfType<KeyStoreSWModel>().ToList();
                            List<KeyStoreSWModel> modelContainer = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                            // Syncing is by position, so when the counts differ nothing is copied
                            // rather than pairing the wrong items.
                            if (modelContainer.Count != myCtrlContainer.Count) return;

                            for (int i = 0; i < modelContainer.Count; i++)
                            {
                                // Each field is written only when it differs, so setters run only
                                // for values that actually changed.
                                if (!myCtrlContainer[i].KeyNrAndName.Equals(modelContainer[i].KeyNrAndName))
                                {
                                    myCtrlContainer[i].KeyNrAndName = modelContainer[i].KeyNrAndName;
                                }
                                if (myCtrlContainer[i].Va != modelContainer[i].Va)
                                {
                                    myCtrlContainer[i].Va = modelContainer[i].Va;
                                }
                                if (myCtrlContainer[i].Vb != modelContainer[i].Vb)
                                {
                                    myCtrlContainer[i].Vb = modelContainer[i].Vb;
                                }
                                if (myCtrlContainer[i].Vc != modelContainer[i].Vc)
                                {
                                    myCtrlContainer[i].Vc = modelContainer[i].Vc;
                                }
                            }
                        };
                }
                );
        }
        #endregion

        #region IDESFareCommand Implementation

        /// <summary>
        /// Plain settable value with no logic of its own here.
        /// </summary>
        public DateTime LastActivationTime { get; set; }

        public string CommandName { get { return "ISO Commands"; } }

        #endregion

        #region IDesfireProductName Implementation
        public string ProductName
        {
            get
            {
                return "DES";
            }
        }
        #endregion

        #region Methods "ISO Bin Read"

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Pads odd-length input to whole bytes; for example "ABC" becomes "ABC0".
        /// </summary>
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (ISOBinTextBox.Text.Length % 2 > 0)
            {
                ISOBinTextBox.Text = ISOBinTextBox.Text.Insert(ISOBinTextBox.Text.Length, "0");
            }
        }

        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is filtered here because WPF text boxes do not report it through
            // PreviewTextInput.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Clipboard data that is not text yields null, which ValidateTextInput rejects, so the
            // paste is cancelled.
            String text = e.DataObject.GetData(System.Windows.DataFormats.Text) as String;

            if (!ValidateTextInput(text))
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Matches any single character that is not a hex digit, in either case.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";

        /// <summary>
        /// Returns true only when no non-hex character is found, so an empty string passes and null
        /// fails.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
            {
                return false;
            }

            System.Text.RegularExpressions.Match m =
                System.Text.RegularExpressions.Regex.Match(aTextInput, mInvalidCharPattern);

            return !m.Success;
        }
        #endregion


        #region Methods "ISO Record Read"

        /// <summary>
        /// Same input rules as the binary-read box, applied to the record-read box.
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

        /// <summary>
        /// Same even-length padding as TextBoxLostFocus, here for ISORecTextBox.
        /// </summary>
        private void TextBoxLostFocusRec(object sender, RoutedEventArgs e)
        {
            if (ISORecTextBox.Text.Length % 2 > 0)
            {
                ISORecTextBox.Text = ISORecTextBox.Text.Insert(ISORecTextBox.Text.Length, "0");
            }
        }
        #endregion

        #region Methods "ISO Select File"

        /// <summary>
        /// Same input rules again, applied to the select-file box.
        /// </summary>
        private void TextBoxPreviewTextInputSelFile(object sender, TextCompositionEventArgs e)
        {
            if (!ValidateTextInput(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBoxPreviewKeyDownSelFile(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pads ISOSelFileTextBox to an even number of hex digits, as the other two boxes do.
        /// </summary>
        private void TextBoxLostFocusSelFile(object sender, RoutedEventArgs e)
        {
            if (ISOSelFileTextBox.Text.Length % 2 > 0)
            {
                ISOSelFileTextBox.Text = ISOSelFileTextBox.Text.Insert(ISOSelFileTextBox.Text.Length, "0");
            }
        }
        #endregion
    }
}
