/*
 * Hosts the signature document and limits its text boxes to hexadecimal characters. A space is
 * blocked at the key stage, and any other typed text containing a non-hex character is rejected
 * before it reaches the box. The constructor also tracks changes to DataContext, removing the
 * handler on unload and re-adding it on load.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Verify Signature
    /// </summary>
    public partial class VerifySignature : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Matches any character that is not a hex digit, so a single match means the input is
        /// rejected.
        /// </summary>
        private string mInvalidCharPattern = "[^0-9a-fA-F]";

        public VerifySignature(IUnityContainer container)
        {
            // Required to initialize variables
            InitializeComponent();

            m_container = container;

            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            // The handler only reads DataContext and has no other effect.
            EventHandler dataContextHandler = delegate { var dataContext = this.DataContext; };
            dataContextDescriptor.AddValueChanged(this, dataContextHandler);
            // Removing the handler on unload stops the descriptor from keeping this control alive
            // through its value-changed subscription.
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextHandler); };
            Loaded += delegate
            {
                // The handler is removed before it is added, so repeated Loaded events never leave
                // two copies registered.
                dataContextDescriptor.RemoveValueChanged(this, dataContextHandler);
                dataContextDescriptor.AddValueChanged(this, dataContextHandler);
            };
            Title = "Read Signature";
        }

        #region IDESFireCommand Members
        public string CommandName
        {
            get { return "Read Signature"; }
        }
        #endregion

        #region IDesfireProductName Members
        public DateTime LastActivationTime { get; set; }
        public string ProductName
        {
            get { return "Originality Check"; }
        }
        #endregion
        /// <summary>
        /// In WPF a space typed into a TextBox does not arrive through PreviewTextInput, so it has
        /// to be stopped here at the key stage.
        /// </summary>
        private void TextBoxPreviewKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!this.ValidateTextInput(e.Text))
                e.Handled = true;
        }

        /// <summary>
        /// A null input is treated as invalid. For example, "3F" has no match and is accepted,
        /// while "3G" matches on "G" and is rejected.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
                return false;

            Match result = Regex.Match(aTextInput, mInvalidCharPattern);
            return (!result.Success);
        }
    }
}
