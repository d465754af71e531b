/*
 * A WPF menu view whose bindings resolve against the menu model taken from whatever presenter
 * model is assigned through its write-only Model property.
 */
using System.Windows.Controls;

using GALRENIA.Modules.ModuleMfp.Core;

namespace GALRENIA.Modules.ModuleMfp {

    /// <summary>
    /// Interaction logic for ModuleMfpMenuView.xaml
    /// </summary>
    public partial class ModuleMfpMenuView : UserControl, IModuleMfpMenuView  {

        public ModuleMfpMenuView() {
            this.InitializeComponent();
        }

        public IModuleMfpMenuPresenterModel Model {

            set {
                // The value must be a ModuleMfpMenuPresenterModel; null or any other
                // implementation makes the as-cast yield null and this access throw
                // NullReferenceException.
                this.DataContext = ((value as ModuleMfpMenuPresenterModel).MfpMenuModel);
            }
        }

    }
}
