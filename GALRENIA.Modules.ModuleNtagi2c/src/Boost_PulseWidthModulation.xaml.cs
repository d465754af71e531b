/*
 * WPF view presenting boost pulse width modulation settings as an NTAG command whose title and
 * command name share one fixed text. The constructor keeps the Unity container and registers a
 * DataContext change handler on the property descriptor; load re-registers it and unload removes
 * it.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Boost_PulseWidthModulation.xaml
    /// </summary>
    public partial class Boost_PulseWidthModulation : INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public Boost_PulseWidthModulation(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = (sender, e) => { NTAG5EditConfigurationModel data = DataContext as NTAG5EditConfigurationModel; };
            descriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps a single registration when the view is loaded more
                // than once.
                descriptor.RemoveValueChanged(this, dataContextChanged);
                descriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { descriptor.RemoveValueChanged(this, dataContextChanged); };
            Title = "Boost Pulse Width Modulation & Configuration Settings";
        }

        public string CommandName => "Boost Pulse Width Modulation & Configuration Settings";

        public DateTime LastActivationTime { get; set; }
    }

}
