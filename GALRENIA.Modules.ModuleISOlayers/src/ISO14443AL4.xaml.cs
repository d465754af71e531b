using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Interaction logic for ISO14443AL4.xaml
    /// </summary>
    public partial class ISO14443AL4 : DocumentContent, IISOlayersCommand
    {
        /// <summary>
        /// The container argument is accepted so the page can construct the view; it is not used.
        /// </summary>
        public ISO14443AL4(IUnityContainer container)
        {
            InitializeComponent();
        }

        #region IISOlayersCommand
        public string CommandName
        {
            get { return "ISO14443A Layer 4"; }
        }
        #endregion
    }
}
