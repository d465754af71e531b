/*
 * A dockable document page for the DES Light Reset Authentication command. It loads its XAML,
 * keeps the injected Unity container and exposes fixed title, command and product names through
 * IDESFireCommand and IDesfireProductName. It holds no card logic of its own.
 */
using System;
using System.Windows.Controls;
using ActionService;
using GALRENIA.Resources;
using GALRENIA.Modules.Menu.Core;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightResetAuthenticationView.xaml
    /// </summary>
    public partial class DESLightResetAuthentication : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public DESLightResetAuthentication(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " Reset Authentication ";
        }

        public string CommandName
        {
            get { return " Reset Authentication "; }
        }

        /// <summary>
        /// This is a plain auto-property, and nothing in this class sets or reads it.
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
