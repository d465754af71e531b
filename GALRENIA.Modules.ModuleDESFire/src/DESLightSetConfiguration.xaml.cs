/*
 * Sets up the DES Light set-configuration view as a dockable document, titles it, and keeps the
 * injected container. The command members expose the matching name, product label and a caller-set
 * activation time.
 */
using System;

using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

#region Using Directives
using BraviNor;
using System;
using System.Windows;
using GALRENIA.Modules.ModuleRwd.Core;
using System.Windows.Controls;
#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightSetConfiguration.xaml
    /// </summary>
    public partial class DESLightSetConfiguration : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public DESLightSetConfiguration(IUnityContainer container)
        {
            // This must run before anything touches the XAML-defined controls.
            InitializeComponent();
            m_container = container;
            this.Title = " Set Configuration ";

        }

        #region IDESFireCommand Members

        public string CommandName
        {
            // This is padded with spaces exactly like the Title above.
            get { return " Set Configuration "; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }

        public string ProductName
        {
            get { return "DES Light"; }
        }

        #endregion

   
    }
}
