#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// Boost_EnergyHarvestingSetting.xaml.cs
// 
// Class file for the Boost_EnergyHarvestingSetting view. 
//-----------------------------------------------------------------------------
#endregion

#region Using Directives

using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities;

#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Boost_EnergyHarvestingSetting.xaml
    /// </summary>
    public partial class Boost_EnergyHarvestingSetting : DocumentContent,INtagi2cCommand
    {
        #region Fields

        /// <summary>
        /// Presents a dockable AvalonDock document for the boost energy harvesting settings, built
        /// with a Unity container that it keeps in m_container. The constructor watches the view's
        /// own DataContext through a property descriptor. It subscribes the handler at
        /// construction, subscribes it again on each Loaded and drops it on each Unloaded.
        /// </summary>
        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor

        public Boost_EnergyHarvestingSetting(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            DependencyPropertyDescriptor DependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(FrameworkElement));

            EventHandler dataContextChanged = delegate {

                // The as cast leaves config null when DataContext is unset or holds any type other
                // than NTAG5EditConfigurationModel.
                var config = DataContext as NTAG5EditConfigurationModel;

            };
            DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps exactly one subscription, because the constructor
                // already added one and the view can load again after unloading.
                DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged);
                DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // AddValueChanged holds a strong reference to the view, so dropping the handler here
            // lets a closed view be released.
            Unloaded += delegate { DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged); };

            Title = "Boost Energy Harvesting Settings";
        }
        #endregion

        #region INtagi2cCommand Members

        public string CommandName => "Boost Energy Harvesting Settings";
        public DateTime LastActivationTime { get; set; }

        #endregion
    }
}
