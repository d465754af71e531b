/*
 * Presents the NTAG5 GPIO Authenticate command as a dockable document with a fixed command name
 * and an activation timestamp. After loading the view and keeping the container, the constructor
 * subscribes a DataContext change listener that is re-registered on each load and removed on
 * unload.
 */
using System;
using GALRENIA.Modules.ModuleDESFire;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG5GPIOAuthenticate.xaml
    /// </summary>
    public partial class NTAG5GPIOAuthenticate : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;
        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "NTAG5 GPIO Authenticate "; }
        }

        private DateTime lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion

        public NTAG5GPIOAuthenticate(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            this.Title = "NTAG5 GPIO Authenticate ";

            // The value-changed subscription holds a reference to this control, so it is dropped
            // on Unloaded.
            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(NTAG5GPIOAuthenticate));
            EventHandler dataContextChanged = delegate
            {
                // The handler reads DataContext as NTAG5GPIOAuthenticateModel; a null DataContext
                // or any other type gives null instead of an exception.
                var model = this.DataContext as NTAG5GPIOAuthenticateModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // The constructor has already subscribed, so removing first keeps a single
                // registration on the first load and on every later reload.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };

        }
    }
}
