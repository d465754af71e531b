/*
 * Provides a dockable document panel for the DES Light change-file-settings command: it builds the
 * XAML view, keeps the injected Unity container, sets the tab title and reports fixed command and
 * product names.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using GALRENIA.Modules.ModuleDESFire;

    /// <summary>
    /// Interaction logic for ChangeFileSettings.xaml
    /// </summary>
    public partial class DESLightChangeFileSettings : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
    {
        readonly Microsoft.Practices.Unity.IUnityContainer m_container;

        public DESLightChangeFileSettings(Microsoft.Practices.Unity.IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            Title = " Change File Settings ";
        }

        public string CommandName
        {
            get { return " Change File Settings "; }
        }

        /// <summary>
        /// An auto-property with no logic of its own, so it holds whatever time a caller last
        /// assigned.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }

        public string ProductName
        {
            get { return "DES Light"; }
        }
    }
}
