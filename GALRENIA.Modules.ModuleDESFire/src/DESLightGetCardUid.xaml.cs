using System;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for GetCardUID.xaml
    /// </summary>
    public partial class DESLightGetCardUid : IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// The unity container
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Initializes a new instance of the <see cref="DESLightGetCardUid"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public DESLightGetCardUid(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;
            // Title and CommandName use the same string, leading and trailing spaces included, so
            // change both together.
            Title = " Get Card UID ";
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
                return " Get Card UID ";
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
    }
}
