/*
 * Dockable document pane that identifies itself to the module as the "KeyStore" command.
 */
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public partial class ISOlayersKeyStore : DocumentContent, IISOlayersCommand  
    {
			 public ISOlayersKeyStore(IUnityContainer container)
        {
 	        InitializeComponent(); 
        }

        #region IISOlayersCommand
        /// <summary>
        /// Constant, so every instance reports the same command name.
        /// </summary>
        public string CommandName
        {
            get { return "KeyStore"; }
        }
        #endregion
    }
}
