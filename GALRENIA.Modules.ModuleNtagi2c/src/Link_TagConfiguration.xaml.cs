/*
 * Hosts the Link TAG configuration view as a dockable document and reports its command name and
 * last activation time through INtagi2cCommand. The constructor builds the XAML content, keeps the
 * Unity container and attaches a DataContext change listener, whose registration then follows the
 * control's Loaded and Unloaded events.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Link_TagConfiguration.xaml
    /// </summary>
    public partial class Link_TagConfiguration : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;

        public Link_TagConfiguration(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate (object sender, EventArgs e)
            {
                NTAG5EditConfigurationModel vm = DataContext as NTAG5EditConfigurationModel;

            };
            descriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding leaves exactly one registration, even when Loaded fires
                // more than once.
                descriptor.RemoveValueChanged(this, dataContextChanged);
                descriptor.AddValueChanged(this, dataContextChanged);
            };
            // Detaching on Unloaded stops the property descriptor from holding a reference to this
            // control once it leaves the visual tree.
            Unloaded += delegate { descriptor.RemoveValueChanged(this, dataContextChanged); };


            Title = "Link TAG Configuration Settings";

        }

        #region INtagi2cCommand
        public string CommandName
        {
            get
            {
                // This is the same text as the Title set in the constructor.
                return "Link TAG Configuration Settings";
            }
        }
        #endregion
        #region IRwdCommandContainer
        public DateTime LastActivationTime { get; set; }
        #endregion

    }
}
