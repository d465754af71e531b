/*
 * Dockable document pane whose command identity is the fixed name "ISO14443A Layer 3", the same
 * text used in the command tree and as a registration name when the toolbar resolves its model.
 */
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ModuleRwd;


namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Interaction logic for ISO14443AL3.xaml
    /// </summary>
    public partial class ISO14443AL3 : DocumentContent, IISOlayersCommand
    {
        public ISO14443AL3(IUnityContainer container)
        {
            InitializeComponent();
        }
        #region IISOlayersCommand
        /// <summary>
        /// Constant name, so every instance of this pane reports the same command.
        /// </summary>
        public string CommandName
        {
            get { return "ISO14443A Layer 3"; }
        }
        #endregion
      
    }
}
