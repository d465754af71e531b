/*
 * Code-behind of the ISO Authentication command view for the DES EV1 product: it limits several
 * text boxes to hexadecimal input and keeps the SwKeyStore list in step with the view model's key
 * store. The constructor watches the DataContext property; whenever it becomes an
 * EV1ISOAuthenticationModel, a KeyStoreChanged handler is attached that copies changed key names
 * and Va, Vb and Vc values item by item into the displayed list. The key-down, text-input and
 * paste handlers share ValidateTextInput, which rejects null and any text holding a character
 * outside 0-9, a-f and A-F.
 */
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1ISOAuthentication.xaml
    /// </summary>
    public partial class EV1ISOAuthentication : IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Matches any single non-hex character; one match anywhere is enough for ValidateTextInput
        /// to reject the whole string.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";
        
        public EV1ISOAuthentication(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;
            Title = "ISO Authentication";

            // The view model arrives through DataContext after construction, so the property is
            // watched through its descriptor, and each new EV1ISOAuthenticationModel gets its own
            // KeyStoreChanged subscription.
            var dpd = TypeDescriptor.GetProperties(this)["DataContext"];
            dpd.AddValueChanged(this, (sender, e) =>
            {
                var viewmodel = DataContext as EV1ISOAuthenticationModel;
                if (viewmodel == null) return;
                viewmodel.KeyStoreChanged += (sender2, e2) =>
                {
                    var swkeyStore = SwKeyStore.Items.OfType<KeyStoreSWModel>().ToList();
                    var newKeyStore = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                    // Items are paired by position, so nothing is updated when the counts differ;
                    // for example three displayed keys and four incoming ones leave the list
                    // unchanged.
                    if (newKeyStore.Count != swkeyStore.Count) return;
                    for (int i = 0; i < newKeyStore.Count; ++i)
                    {
                        // Each field is assigned only when it differs, so setters are not called
                        // for values that already match.
                        if (!swkeyStore[i].KeyNrAndName.Equals(newKeyStore[i].KeyNrAndName))
                            swkeyStore[i].KeyNrAndName = newKeyStore[i].KeyNrAndName;

                        if (swkeyStore[i].Va != newKeyStore[i].Va)
                            swkeyStore[i].Va = newKeyStore[i].Va;

                        if (swkeyStore[i].Vb != newKeyStore[i].Vb)
                            swkeyStore[i].Vb = newKeyStore[i].Vb;

                        if (swkeyStore[i].Vc != newKeyStore[i].Vc)
                            swkeyStore[i].Vc = newKeyStore[i].Vc;
                    }
                };

            });

            // Replaces the view's content with a text block built from Title.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get { return "ISO Authentication"; }
        }

        public DateTime LastActivationTime { get; set; }
        public string ProductName { get { return "DES EV1"; } }
        /// <summary>
        /// A space raises no text input event in a WPF text box, so the hex filter cannot catch it
        /// and it is blocked here on key down instead.
        /// </summary>
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocking space key entering
            if (e.Key == Key.Space) e.Handled = true;
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // check input against hex characters
            if (!ValidateTextInput(e.Text)) e.Handled = true;
        }

        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Ensure data being pasted is valid hex text
            var data = e.DataObject.GetData(DataFormats.Text) as string;
            // The whole paste is cancelled when the clipboard holds no text or any non-hex
            // character, not only the invalid part.
            if (!ValidateTextInput(data))
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// This validates if the input string consists of valid input.
        /// Valid input consists of hexadecimal characters only.
        /// </summary>
        /// <param name="aTextInput">Input string that needs to be validated.</param>
        /// <returns></returns>
        private bool ValidateTextInput(string aTextInput)
        {
            if (null == aTextInput) return false;
            // Example: "1A2b" has no match and is valid, "1G" matches at G and is rejected, and an
            // empty string has no match and passes.
            var match = Regex.Match(aTextInput, mInvalidCharPattern);
            return !match.Success;
        }

        private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
        {
            // check input against hex characters
            if (!ValidateTextInput(e.Text)) e.Handled = true;
        }

        private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
        {
            // Blocking space key entering
            if (e.Key == Key.Space) e.Handled = true;
        }

        private void TextBoxPreviewTextInputSelFile(object sender, TextCompositionEventArgs e)
        {
            // check input against hex characters
            if (!ValidateTextInput(e.Text)) e.Handled = true;
        }

        private void TextBoxPreviewKeyDownSelFile(object sender, KeyEventArgs e)
        {
            // Blocking space key entering
            if (e.Key == Key.Space) e.Handled = true;
        }
    }
}
