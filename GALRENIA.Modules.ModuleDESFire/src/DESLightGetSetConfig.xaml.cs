/*
 * A dockable document page for the DES Light GetConfig and SetConfig command. It loads its XAML
 * and keeps the injected Unity container. It reports fixed title, command and product names
 * through IDESFireCommand and IDesfireProductName.
 */
using System;
using System.Windows.Controls;
using ActionService;
using GALRENIA.Resources;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightGetSetConfig.xaml
    /// </summary>
    public partial class DESLightGetSetConfig : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public DESLightGetSetConfig(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " GetConfig & SetConfig ";
        }


        public string CommandName
        {
            get { return " GetConfig & SetConfig "; }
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
