/*
 * Presents the Boost TAG configuration settings as a dockable document and exposes it as an
 * INtagi2cCommand whose name matches its title. The constructor loads the view, keeps the Unity
 * container, and attaches a DataContext change listener that is renewed on every load and detached
 * on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;

using AvalonDock;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for Boost_TagConfiguration.xaml
    /// </summary>
    public partial class Boost_TagConfiguration : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;

        public Boost_TagConfiguration(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;


            // The subscription made through this descriptor keeps the control referenced, so its
            // lifetime is tied to Loaded and Unloaded below.
            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(Boost_TagConfiguration));
            EventHandler dataContextChanged = delegate
            {
                // A null or differently typed DataContext gives a null model, with no exception.
                var model = this.DataContext as NTAG5EditConfigurationModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // The handler was already added in the constructor, so it is removed first.
                // Otherwise the first load would leave two registrations.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };
            this.Title = "Boost TAG Configuration Settings";
        }

        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Boost TAG Configuration Settings"; }
        }

        private DateTime lastActivationTime;
        /// <summary>
        /// Stays DateTime.MinValue until some caller assigns it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion


       
    }
}
