#region File / .Net Framework Header

//-----------------------------------------------------------------------------
// GPIO_PulseWidthModulationDutyCycle.xaml.cs
// 
// Class file for the GPIO_PulseWidthModulationDutyCycle view. 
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

#endregion

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for GPIO_PulseWidthModulationDutyCycle.xaml
    /// </summary>
    public partial class GPIO_PulseWidthModulationDutyCycle : DocumentContent,INtagi2cCommand
    {
        #region Fields

        /// <summary>
        /// Presents a dockable document for the GPIO pulse width modulation duty cycle settings and
        /// keeps its Unity container in m_container. The constructor attaches a DataContext change
        /// handler, re-attaches it cleanly on every Loaded and detaches it on Unloaded. The view
        /// then exposes a command name matching its title.
        /// </summary>
        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor

        public GPIO_PulseWidthModulationDutyCycle(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            // The descriptor and the delegate below are each created once and captured by both
            // lambdas, so every add and remove targets the same pair, which RemoveValueChanged
            // needs in order to match.
            DependencyPropertyDescriptor DependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(FrameworkElement));

            EventHandler dataContextChanged = delegate {

                // config is null when DataContext is unset or is not an
                // NTAG5EditConfigurationModel.
                var config = DataContext as NTAG5EditConfigurationModel;

            };
            DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged);
                DependencyPropertyDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Detaching on Unloaded releases the descriptor's strong reference to this view.
            Unloaded += delegate { DependencyPropertyDescriptor.RemoveValueChanged(this, dataContextChanged); };

            Title = "GPIO Pulse Width Modulation Duty Cycle Settings";
        }
        #endregion

        #region INtagi2cCommand Members
        public string CommandName => "GPIO Pulse Width Modulation Duty Cycle Settings";
        public DateTime LastActivationTime { get; set; }
        #endregion

    }
}
