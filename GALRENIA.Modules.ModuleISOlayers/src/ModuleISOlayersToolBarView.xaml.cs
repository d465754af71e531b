/*
 * WPF toolbar control whose write-only Model property sets the view's binding source to the
 * toolbar model inside the presenter model.
 */
using System.Windows.Controls;
using GALRENIA.Modules.ModuleISOlayers.Core;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Interaction logic for ModuleISOlayersToolBarView.xaml
    /// </summary>
    public partial class ModuleISOlayersToolBarView : UserControl, IModuleISOlayersToolBarView
    {
        public ModuleISOlayersToolBarView()
        {
            InitializeComponent();
        }

        public IModuleISOlayersToolBarPresenterModel Model
        {
            set
            {
                // The value must be a ModuleISOlayersToolBarPresenterModel: for null or another
                // type, the as cast yields null and reading ISOlayersToolBarModel throws.
                DataContext = (value as ModuleISOlayersToolBarPresenterModel).ISOlayersToolBarModel;
            }
        }
    }
}
