/*
 * A docked document page for the key store that takes part in the IUlcCommand set under the fixed
 * name "KeyStore". Its constructor only builds the XAML-defined content, and it does not store the
 * container it receives. LastActivationTime is a plain auto-property with no logic attached here.
 */
#region "Resources"

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleISOlayers.Core;
#endregion

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Interaction logic for UlcKeyStore.xaml
    /// </summary>
    public partial class UlcKeyStore : DocumentContent, IUlcCommand
    {
        #region "Constructor"

        /// <summary>
        /// the default constructor
        /// </summary>
        ///
        /// <param name="container"></param>
        public UlcKeyStore(IUnityContainer container)
        {
            InitializeComponent();
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// the states command name
        /// </summary>
        public string CommandName
        {
            // A constant, so every instance reports the same command name.
            get { return "KeyStore"; }
        }

        /// <summary>
        /// Last Activation Time property
        /// </summary>
        public DateTime LastActivationTime { get; set; }   

        #endregion
    }
}
