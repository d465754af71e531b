/*
 * Code-behind for the protocol menu; the presenter hands itself in through Model.
 */
using System.Windows.Controls;
using GALRENIA.Modules.ModuleISOlayers.Core;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Interaction logic for ModuleISOlayersMenuView.xaml
    /// </summary>
    public partial class ModuleISOlayersMenuView : UserControl, IModuleISOlayersMenuView
    {
        public ModuleISOlayersMenuView()
        {
            InitializeComponent();
        }

        public IModuleISOlayersMenuPresenterModel Model
        {
            // Binds to the presenter's ISOlayersMenuModel rather than the presenter, so the XAML
            // binding paths name menu model members.
            set { DataContext = (value as ModuleISOlayersMenuPresenterModel).ISOlayersMenuModel; }
        }
    }
}
