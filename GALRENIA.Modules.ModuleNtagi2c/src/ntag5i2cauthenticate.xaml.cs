/*
 * A dockable document pane for the "NTAG5 Link Authenticate" command that watches its own
 * DataContext through a PropertyDescriptor value-changed subscription. The handler is attached in
 * the constructor, re-attached on Loaded and detached on Unloaded. It therefore follows
 * DataContext changes only before the first load and while the control is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using AvalonDock;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ntag5i2cauthenticate.xaml
    /// </summary>
    public partial class NTAG5I2CAuthenticate : DocumentContent, INtagi2cCommand
    {
        readonly IUnityContainer m_container;
        public NTAG5I2CAuthenticate(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;

            this.Title = "NTAG5 Link Authenticate ";

            // Descriptor for the DataContext property; AddValueChanged on it runs the handler each
            // time this control's DataContext changes.
            PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate
            {

                NTAG5GPIOAuthenticateModel uc = this.DataContext as NTAG5GPIOAuthenticateModel;

            };
            dpd.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding leaves exactly one subscription, whether the
                // constructor's subscription is still in place or an Unloaded has already removed
                // it.
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            // Detaching on unload stops the descriptor from keeping a reference to this control
            // while it is out of the visual tree.
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };

        }
        #region INtagi2cCommand Members

        public string CommandName
        {
            // Same text as Title, trailing space included.
            get { return "NTAG5 Link Authenticate "; }
        }

        #endregion


        #region INtagi2cCommand Members

        private DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return m_lastActivationTime; }
            set { m_lastActivationTime = value; }
        }

        #endregion
    }
}
