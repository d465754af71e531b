using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for RegisterControl.xaml: one row of a register set, bound to its
    /// RegisterModel.
    /// </summary>
    public partial class RegisterControl : UserControl
    {
        /// <summary>
        /// The container the register rows reach the reader provider through; the register set
        /// models set it before they build their rows.
        /// </summary>
        public static IUnityContainer Container { get; set; }

        public RegisterControl()
        {
            InitializeComponent();
        }
    }
}
