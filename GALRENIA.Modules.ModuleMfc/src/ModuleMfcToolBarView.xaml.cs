using System.Windows.Controls;
using GALRENIA.Modules.ModuleMfc.Core;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Interaction logic for ModuleMfcToolBarView.xaml
    /// </summary>
    public partial class ModuleMfcToolBarView : UserControl, IModuleMfcToolBarView
    {
        public ModuleMfcToolBarView()
        {
            InitializeComponent();
        }

        public IModuleMfcToolBarPresenterModel Model
        {
            set
            {
                // Toolbar bindings resolve against the presenter's MfcToolBarModel.
                DataContext = (value as ModuleMfcToolBarPresenterModel).MfcToolBarModel;
            }
        }
    }
}
