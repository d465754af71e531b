/*
 * Presents the Boost sync data and WDT register settings as a dockable document and exposes it as
 * an INtagi2cCommand named with the same text as its title. The constructor loads the view, keeps
 * the container, and subscribes a DataContext change listener whose registration follows the
 * control's Loaded and Unloaded events.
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
    /// Interaction logic for Boost_SyncDataAndWDTSettings.xaml
    /// </summary>
    public partial class Boost_SyncDataAndWDTSettings : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;

        public Boost_SyncDataAndWDTSettings(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            
            // While subscribed, the descriptor holds on to this control, which is why the handler
            // is detached again on Unloaded.
            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(Boost_SyncDataAndWDTSettings));
            EventHandler dataContextChanged = delegate
            {
                // Yields null rather than throwing when DataContext is null or is not an
                // NTAG5EditConfigurationModel.
                var model = this.DataContext as NTAG5EditConfigurationModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Remove-then-add is idempotent: if the constructor's subscription is still
                // active, the handler ends up registered once, not twice.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };
            this.Title = "Boost Synch Data & WDT Register Settings";
        }

        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Boost Synch Data & WDT Register Settings"; }
        }

        private DateTime lastActivationTime;
        /// <summary>
        /// Defaults to DateTime.MinValue; only outside callers change it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion
    }
}
