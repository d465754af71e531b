/*
 * Code-behind for a GPIO status register settings view exposed as an INtagi2cCommand, whose Title
 * and CommandName carry the same text. It keeps the Unity container and follows DataContext
 * changes through a property-descriptor subscription. That subscription is added on construction,
 * renewed on every Loaded and dropped on Unloaded, so the view can be shown, hidden and shown
 * again without handlers piling up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.StatusBar.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers.Core;
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class GPIO_StatusRegisterSettings : INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public GPIO_StatusRegisterSettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Show content selected in tree.
            Title = "GPIO Status Register Settings";

            var dpd = TypeDescriptor.GetProperties(this)["DataContext"];

            // Runs each time DataContext is replaced and reads the new context as an
            // NTAG5EditConfigurationModel, which yields null when the context is of another type.
            EventHandler onDataContextChanged = (sender, e) =>
            {
                var model = this.DataContext as NTAG5EditConfigurationModel;
               };
            dpd.AddValueChanged(this, onDataContextChanged);
            Loaded += (s, e) =>
            {
                dpd.RemoveValueChanged(this, onDataContextChanged);
                dpd.AddValueChanged(this, onDataContextChanged);
            };
            Unloaded += (s, e) => dpd.RemoveValueChanged(this, onDataContextChanged);
        }

        #region Properties

        public string CommandName
        {
            get { return "GPIO Status Register Settings"; }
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
