#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// Link_StatusRegisterSettings.xaml.cs
// 
// Class file for the Link_StatusRegisterSettings view. 
//-----------------------------------------------------------------------------
#endregion

#region Using Directives

using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Log;

#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Link_StatusRegisterSettings.xaml
    /// </summary>
    public partial class Link_StatusRegisterSettings : DocumentContent,INtagi2cCommand
    {
        #region Fields

        /// <summary>
        /// Presents a dockable document for the link status register settings and keeps the Unity
        /// container passed in as m_container. DataContext changes are observed through a handler
        /// that the constructor attaches. The Loaded handler re-attaches it without duplication and
        /// the Unloaded handler detaches it, and the view reports a fixed command name.
        /// </summary>
        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor

        public Link_StatusRegisterSettings(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            // The descriptor for DataContextProperty is looked up once here and reused by the
            // Loaded and Unloaded lambdas.
            DependencyPropertyDescriptor DependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(FrameworkElement));

            EventHandler dataContextChanged = delegate {

                var config = DataContext as NTAG5EditConfigurationModel;
            };
            DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            // Remove before add means the first load replaces the constructor's subscription
            // instead of doubling it, while a later load restores one removed by Unloaded.
            Loaded += delegate
            {
                DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged);
                DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Removing the handler drops the descriptor's strong reference to the view once it
            // leaves the visual tree.
            Unloaded += delegate { DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged); };
            Title = "Link Status Register Settings";
        }

        #endregion

        #region INtagi2cCommand Members

        /// <summary>
        /// Matches the Title assigned above.
        /// </summary>
        public string CommandName => "Link Status Register Settings";
        public DateTime LastActivationTime { get; set; }
        #endregion
    }
}
