/*
 * Code-behind for a GPIO event-detection pin settings view that acts as an INtagi2cCommand. The
 * constructor loads the XAML, keeps the injected Unity container, sets the window title, and
 * starts watching DataContext changes with a handler that reads the context as an
 * NTAG5EditConfigurationModel.
 */
using System;
using System.Windows;
using Microsoft.Practices.Unity;
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class GPIO_EventDetectionPinConfiguration : INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public GPIO_EventDetectionPinConfiguration(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Show content selected in tree.
            Title = "GPIO Event Detection Pin Configuration Settings";

            // The DataContext property descriptor lets a plain EventHandler be told whenever
            // DataContext is replaced.
            var dpd = TypeDescriptor.GetProperties(this)["DataContext"];

            EventHandler handler = (sender, e) =>
            {
                var model = this.DataContext as NTAG5EditConfigurationModel;
            };
            dpd.AddValueChanged(this, handler);
            // A descriptor subscription keeps a strong reference to this view, so detaching it on
            // Unloaded lets the view be released.
            Unloaded += (s, e) => dpd.RemoveValueChanged(this, handler);
            Loaded += (s, e) =>
            {
                // Removing first keeps exactly one subscription: the constructor has already added
                // the handler, so each Loaded swaps it out instead of stacking a second copy.
                dpd.RemoveValueChanged(this, handler);
                dpd.AddValueChanged(this, handler);
            };
        }

        #region Properties

        public string CommandName
        {
            get { return "GPIO Event Detection Pin Configuration Settings"; }
        }

        DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get => m_lastActivationTime;
            set => m_lastActivationTime = value;
        }
        #endregion // #region Properties
    }
}
