/*
 * Menu view whose write-only Model property binds the menu model taken from its presenter model.
 */
using System.Windows.Controls;
using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ModuleICodeMenuView.xaml
    /// </summary>
    public partial class ModuleICodeMenuView : UserControl, IModuleICodeMenuView
    {
        public ModuleICodeMenuView()
        {
            InitializeComponent();
        }
        #region IModuleICodeMenuView Members
        public IModuleICodeMenuPresenterModel Model
        {
            // Only ModuleICodeMenuPresenterModel works here; any other implementation makes the
            // cast null, and the property access then throws.
            set { this.DataContext = (value as ModuleICodeMenuPresenterModel).ICodeMenuModel; }
        }
        #endregion
    }
}
