using System.Windows.Controls;
using GALRENIA.Modules.ModuleUlc.Core;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Interaction logic for ModuleUlcToolBarView.xaml
    /// </summary>
    public partial class ModuleUlcToolBarView : UserControl, IModuleUlcToolBarView
    {
        public ModuleUlcToolBarView()
        {
            InitializeComponent();
        }

        public IModuleUlcToolBarPresenterModel Model
        {
            set
            {
                // The bindings resolve against the toolbar model, not the presenter.
                DataContext = (value as ModuleUlcToolBarPresenterModel).UlcToolBarModel;
            }
        }
    }
}
