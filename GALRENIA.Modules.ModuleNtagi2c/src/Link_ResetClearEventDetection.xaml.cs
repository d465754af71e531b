/*
 * Hosts a dockable document page for link reset and clear event detection register settings,
 * titled with its fixed command name. The constructor subscribes a handler to changes of the
 * page's DataContext, which casts the new context to NTAG5EditConfigurationModel, and ties that
 * subscription to the Loaded and Unloaded events.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Resources;
using System.IO.Ports;
using System.Windows.Controls.Primitives;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Link_ResetClearEventDetection.xaml
    /// </summary>
    public partial class Link_ResetClearEventDetection : DocumentContent, INtagi2cCommand
    {
        readonly IUnityContainer m_container;


        public Link_ResetClearEventDetection(IUnityContainer container)
        {

            InitializeComponent();
            this.m_container = container;
            // The tab title and CommandName share one string, so changing the getter renames both.
            Title = CommandName;
            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(Link_ResetClearEventDetection));
            EventHandler dataContextChanged = (sender, e) =>
            {
                NTAG5EditConfigurationModel fmc = DataContext as NTAG5EditConfigurationModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps exactly one subscription, because the constructor
                // has already added the handler before the first Loaded and the page can be loaded
                // again after an unload.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };
        }

        public string CommandName
        {
            get { return "Link Reset & Clear Event Detection Register Settings"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
