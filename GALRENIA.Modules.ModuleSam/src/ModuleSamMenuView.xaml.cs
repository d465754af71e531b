using System.Windows.Controls;
using GALRENIA.Modules.ModuleSam.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ModuleSamMenuView.xaml
    /// </summary>
    public partial class ModuleSamMenuView : UserControl, IModuleSamMenuView
    {
        public ModuleSamMenuView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the markup's bindings resolve against SamMenuModel, not the presenter.
        /// </summary>
        public IModuleSamMenuPresenterModel Model
        {
            set
            {
                DataContext = ((ModuleSamMenuPresenterModel)value).SamMenuModel;
            }
        }
    }
}
