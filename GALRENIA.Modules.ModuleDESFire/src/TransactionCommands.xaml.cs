using System;
using System.Windows;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for TransactionCommands.xaml
    /// </summary>
    public partial class DESLightTransactionCommands : IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// The unity container
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Initializes a new instance of the <see cref="DESLightTransactionCommands"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public DESLightTransactionCommands(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;
            // The leading space matches CommandName, so change both together.
            Title = " Transaction Commands";
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>
        /// The name of the command.
        /// </value>
        public string CommandName
        {
            get
            {
                return " Transaction Commands";
            }
        }

        /// <summary>
        /// Gets or sets the last activation time.
        /// </summary>
        /// <value>
        /// The last activation time.
        /// </value>
        public DateTime LastActivationTime { get; set; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        public string ProductName { get { return "DES Light"; } }

        /// <summary>
        /// Handles the LostFocus event of the cboCommitReaderId control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void cboCommitReaderId_LostFocus(object sender, RoutedEventArgs e)
        {
            // The reader ID button is enabled only at exactly 32 characters (16 bytes at two hex
            // digits per byte). Any other length, including empty, disables it. This is checked
            // only when focus leaves the box.
            if (cboCommitReaderId.Text.Length == 32) btnCommitReaderID.IsEnabled = true;
            else btnCommitReaderID.IsEnabled = false;
        }
    }
}
