#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// Boost_PulseWidthModulationDutyCycle.xaml.cs
// 
// Class file for the Boost_PulseWidthModulationDutyCycle view. 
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
    /// Interaction logic for Boost_PulseWidthModulationDutyCycle.xaml
    /// </summary>
    public partial class Boost_PulseWidthModulationDutyCycle : DocumentContent,INtagi2cCommand
    {
        #region Fields

        /// <summary>
        /// Presents a dockable document for the boost pulse width modulation duty cycle settings
        /// and keeps the Unity container from its constructor in m_container. A DataContext change
        /// handler is attached in the constructor, kept single by the Loaded handler and detached
        /// by the Unloaded handler, and the view reports a fixed command name.
        /// </summary>
        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor
        public Boost_PulseWidthModulationDutyCycle(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            // The descriptor for FrameworkElement.DataContextProperty reports changes only for the
            // instance passed to AddValueChanged, here this view.
            DependencyPropertyDescriptor DependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(FrameworkElement));

            EventHandler dataContextChanged = delegate {

                var config = DataContext as NTAG5EditConfigurationModel;

            };
            DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // RemoveValueChanged does nothing when no handler is attached and otherwise drops
                // the constructor's subscription, so repeated loads cannot stack duplicate
                // handlers.
                DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged);
                DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged); };

            Title = "Boost Pulse Width Modulation Duty Cycle Settings";
        }

        #endregion

        #region INtagi2cCommand Members

        /// <summary>
        /// The text is the same as the Title set in the constructor.
        /// </summary>
        public string CommandName => "Boost Pulse Width Modulation Duty Cycle Settings";
        public DateTime LastActivationTime { get; set; }
        #endregion
    }
}
