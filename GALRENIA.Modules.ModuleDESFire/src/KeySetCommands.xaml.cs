/*
 * Defines a dockable document pane for KeySet commands. Once built, it shows only a text block
 * made from its title in place of its XAML content. It reports fixed command and product names and
 * keeps a last-activation time for other code to set and read.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using System;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class KeySetCommands : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        public KeySetCommands(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            this.Title = "KeySet commands";
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        #region Etc.C

        public string CommandName
        {
            get { return "KeySet commands"; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion Etc.C
    }
}
