using System.Windows.Controls;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ModuleNtagi2cToolBarView.xaml
    /// </summary>
    public partial class ModuleNtagi2cToolBarView : UserControl, IModuleNtagi2cToolBarView
    {
        public ModuleNtagi2cToolBarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the markup's bindings resolve against Ntagi2cToolBarModel.
        /// </summary>
        public IModuleNtagi2cToolBarPresenterModel Model
        {
            set
            {
                DataContext = ((ModuleNtagi2cToolBarPresenterModel)value).Ntagi2cToolBarModel;
            }
        }
    }
}
