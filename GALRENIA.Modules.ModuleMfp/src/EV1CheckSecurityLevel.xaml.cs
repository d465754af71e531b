/*
 * Shows the Check Card Security Level command as a dockable document: the constructor loads the
 * XAML and sets the title, and the command and product names are fixed strings. Unlike the other
 * command views here, it neither watches DataContext nor replaces its content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;

using Microsoft.Practices.Unity;

using GALRENIA.Log;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for EV1CheckSecurityLevel.xaml
    /// </summary>
    public partial class EV1CheckSecurityLevel : DocumentContent, IMfpCommand, IMfpProductName
    {
        readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor
        /// </summary>
        public EV1CheckSecurityLevel(IUnityContainer container)
        {
            m_container = container;

            InitializeComponent();

            Title = "Check Card Security Level ";
        }

        public String CommandName
        {
            get { return "Check Card Security Level "; }
        }

        public DateTime LastActivationTime { get; set; }

        public String ProductName
        {
            get { return "MFP EV1"; }
        }
    }
}
