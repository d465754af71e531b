/*
 * Shows a docked document tab for the DESFire EV1 Set Configuration command. Its body is a text
 * block built from its title, and it reports fixed command and product names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.History;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ModuleISOlayers;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1SetConfiguration.xaml
    /// </summary>
    public partial class EV1SetConfiguration : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        #region Private member
        private readonly IUnityContainer m_container;
        #endregion
        #region Constructor
        public EV1SetConfiguration(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            this.Title = "Set Configuration";
            // Clearing first, then assigning, replaces any content InitializeComponent set from
            // the markup.
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }
        #endregion

        #region ICommand

        public string CommandName
        {
            get { return "Set Configuration"; }
        }
        /// <summary>
        /// Plain auto-property with no logic here. It stays DateTime.MinValue until a caller sets
        /// it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion
        #region IDesfireProductName
        public string ProductName
        {
            get { return "DES EV1"; }
        }
        #endregion

    }
}
