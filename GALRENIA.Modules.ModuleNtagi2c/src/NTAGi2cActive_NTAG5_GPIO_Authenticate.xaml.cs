/*
 * Code-behind for the NTAG5 boost Authenticate document pane: it keeps the Unity container, sets
 * the pane title and keeps a DataContext change handler registered while the pane is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.KeyStore;
using AvalonDock;
using GALRENIA.Modules.ModuleNtagi2c;
using System.ComponentModel;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG5I2CActiveAuthenticate.xaml
    /// </summary>
    public partial class NTAG5I2CActiveAuthenticate : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;
        private EventHandler m_dataContextChanged;

        #region Constructor
        public NTAG5I2CActiveAuthenticate(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            this.Title = "NTAG5 boost Authenticate ";
            // The DataContext property descriptor gives change notifications for that property
            // through AddValueChanged.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(this)["DataContext"];

            m_dataContextChanged = (sender, e) =>
            {
                var config = this.DataContext as NTAG5GPIOAuthenticateModel;
            };
            // Unloaded removes the handler so it stops firing once the pane leaves the tree.
            // Loaded removes it before adding it again, so repeated loads never leave two
            // registrations.
            pd.AddValueChanged(this, m_dataContextChanged);
            this.Unloaded += (s, e) => pd.RemoveValueChanged(this, m_dataContextChanged);
            this.Loaded += (s, e) =>
            {
                pd.RemoveValueChanged(this, m_dataContextChanged);
                pd.AddValueChanged(this, m_dataContextChanged);
            };

        }
        #endregion

        #region Implemented Interface
        #region ICommand

        #region CommandName
        /// <summary>
        /// Returns the same text as Title, including the trailing space.
        /// </summary>
        public string CommandName { get { return "NTAG5 boost Authenticate "; } }
        #endregion
        #endregion
        #endregion


        public DateTime LastActivationTime { get; set; }
    }
}
