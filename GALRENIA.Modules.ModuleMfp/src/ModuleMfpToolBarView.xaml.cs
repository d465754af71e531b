using System.Windows.Controls;
using GALRENIA.Modules.ModuleMfp.Core;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for ModuleMfpToolBarView.xaml: the RF field and activation commands of
    /// the Plus page, and the UID of the card in the field.
    /// </summary>
    public partial class ModuleMfpToolBarView : UserControl, IModuleMfpToolBarView
    {
        public ModuleMfpToolBarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: the markup's bindings resolve against MfpToolBarModel, not the presenter.
        /// </summary>
        public IModuleMfpToolBarPresenterModel Model
        {
            set
            {
                DataContext = ((ModuleMfpToolBarPresenterModel)value).MfpToolBarModel;
            }
        }
    }
}
