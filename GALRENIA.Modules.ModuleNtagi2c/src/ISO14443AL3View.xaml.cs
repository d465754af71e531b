/*
 * Code-behind for a docked document view that reports a fixed command name and product name and
 * holds a last-activation timestamp. The class only stores that timestamp and never sets it
 * itself, so whatever reads it gets whatever value was last assigned from outside.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.StatusBar;
using GALRENIA.Resources;
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class ISO14443AL3 : DocumentContent, INtagi2cCommand, INtagProductName
    {
        public ISO14443AL3(IUnityContainer container)
        {
            this.InitializeComponent();
        }

        public string CommandName
        {
            get { return "ISO14443A Layer 3"; }
        }
        /// <summary>
        /// Backing field for LastActivationTime; it stays DateTime.MinValue until something assigns
        /// it.
        /// </summary>
        private DateTime ft;

        public DateTime LastActivationTime
        {
            get { return ft; }
            set { ft = value; }
        }

        public string ProductName
        {
            get
            {
                return "NTAG";
            }
        }
    }
}
