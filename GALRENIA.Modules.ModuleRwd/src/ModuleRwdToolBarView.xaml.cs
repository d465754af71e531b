using System.Windows.Controls;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for ModuleRwdToolBarView.xaml: the reader page has no toolbar commands
    /// of its own; the RF field commands are on the MICORE page.
    /// </summary>
    public partial class ModuleRwdToolBarView : UserControl, IModuleRwdToolBarView
    {
        public ModuleRwdToolBarView()
        {
            InitializeComponent();
        }

        public IModuleRwdToolBarPresenterModel Model
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
