/*
 * A dockable WPF document pane that acts as a DESFire command, reporting the fixed command name
 * "KeyStore" and keeping a last-activation time that other code sets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class DESFireKeyStore : AvalonDock.DocumentContent, IDESFireCommand
    {
        public DESFireKeyStore ( IUnityContainer container )
        {
            // Builds the visual tree declared in this partial class's markup.
            InitializeComponent ( );
        }

        public string CommandName
        {
            get
            {
                return "KeyStore";
            }
        }

        /// <summary>
        /// Plain stored value with no default beyond DateTime's minimum.
        /// </summary>
        public DateTime LastActivationTime { get; set; }
    }
}
