using System.Windows.Controls;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ModuleNtagi2cMenuView.xaml
    /// </summary>
    public partial class ModuleNtagi2cMenuView : UserControl, IModuleNtagi2cMenuView
    {
        public ModuleNtagi2cMenuView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the markup's bindings resolve against Ntagi2cMenuModel, not the presenter.
        /// </summary>
        public IModuleNtagi2cMenuPresenterModel Model
        {
            set
            {
                DataContext = ((ModuleNtagi2cMenuPresenterModel)value).Ntagi2cMenuModel;
            }
        }
    }
}
