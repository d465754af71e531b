/*
 * Presents the Boost event detection pin configuration settings as a dockable AvalonDock document
 * and exposes it as an INtagi2cCommand with a fixed command name and an activation timestamp. The
 * constructor loads the XAML view, keeps the Unity container, and ties a DataContext change
 * listener to the control's load and unload cycle.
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
    /// Interaction logic for Boost_EventDetectionPinConfiguration.xaml
    /// </summary>
    public partial class Boost_EventDetectionPinConfiguration : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;

        public Boost_EventDetectionPinConfiguration(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;


            // The descriptor keeps a reference to this control while the handler is subscribed, so
            // the subscription is added here, renewed on Loaded and dropped on Unloaded to follow
            // the control's time in the visual tree.
            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(Boost_EventDetectionPinConfiguration));
            EventHandler dataContextChanged = delegate
            {
                // The as-cast gives null for a null DataContext or any other type, so this never
                // throws.
                var model = this.DataContext as NTAG5EditConfigurationModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding leaves exactly one subscription. On the first load the
                // constructor has already added the handler, so adding alone would register it
                // twice.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };
            this.Title = "Boost Event Detection Pin Configuration Settings";
        }

        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Boost Event Detection Pin Configuration Settings"; }
        }

        private DateTime lastActivationTime;
        /// <summary>
        /// A plain field-backed value that stays DateTime.MinValue until a caller sets it; nothing
        /// in this class writes it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion
    }
}
