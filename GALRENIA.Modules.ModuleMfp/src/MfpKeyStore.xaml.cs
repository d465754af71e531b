/*
 * Code-behind for a dockable document view that loads its XAML and reports the KeyStore command
 * name through IMfpCommand.
 */
using System;
using Microsoft.Practices.Unity;
using AvalonDock;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.Presentation.Regions;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for Mfp_KeyStore.xaml
    /// </summary>
    public partial class MfpKeyStore : DocumentContent, IMfpCommand
    {
        public MfpKeyStore(IUnityContainer container)
        {
            InitializeComponent();
        }
        #region IMfpCommand Members

        public string CommandName
        {
            get { return MfpCommandNames.Mfp_KeyStore; }
        }

        /// <summary>
        /// Auto-property with no logic; it holds the default DateTime until something assigns it.
        /// </summary>
        public DateTime LastActivationTime { get; set; }

        #endregion
    }
}
