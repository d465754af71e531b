/*
 * Code-behind for a dockable "Set Configuration" document. The constructor builds the XAML UI,
 * keeps the Unity container and sets the tab title. The interface members return a fixed command
 * name and product name and hold a settable activation time.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using System.Windows;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for SetConfiguration.xaml
    /// </summary>
    public partial class SetConfiguration : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        public SetConfiguration(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // The tab title uses the same text that CommandName returns.
            Title = "Set Configuration";
        }

        #region IDESFareCommand Implementation
        public System.DateTime LastActivationTime { get; set; }

        public string CommandName
        {
            get
            {
                return "Set Configuration";
            }
        }
        #endregion

        #region IDesfireProductName Implementation
        public string ProductName
        {
            get
            {
                return "DESFire EV2";
            }
        }
        #endregion

    }
}
