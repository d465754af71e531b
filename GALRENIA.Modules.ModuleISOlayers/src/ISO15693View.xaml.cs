using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Interaction logic for ISO15693View.xaml
    /// </summary>
    public partial class ISO15693View : DocumentContent, IISOlayersCommand
    {
        /// <summary>
        /// The container argument is accepted so the page can construct the view; it is not used.
        /// </summary>
        public ISO15693View(IUnityContainer container)
        {
            InitializeComponent();
        }

        #region IISOlayersCommand
        public string CommandName
        {
            get { return "ISO15693"; }
        }
        #endregion
    }
}
