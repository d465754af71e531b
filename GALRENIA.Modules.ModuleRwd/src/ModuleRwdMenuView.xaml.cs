using System.Windows.Controls;
using GALRENIA.Modules.ModuleRwd.Core;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for ModuleRwdMenuView.xaml
    /// </summary>
    public partial class ModuleRwdMenuView : UserControl, IModuleRwdMenuView
    {
        public ModuleRwdMenuView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the markup's bindings resolve against RwdMenuModel, not the presenter.
        /// </summary>
        public IModuleRwdMenuPresenterModel Model
        {
            set
            {
                DataContext = ((ModuleRwdMenuPresenterModel)value).RwdMenuModel;
            }
        }
    }
}
