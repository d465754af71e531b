/*
 * Toolbar view that takes its DataContext from the presenter model's toolbar model through a
 * write-only Model property.
 */
using System.Windows.Controls;

using GALRENIA.Modules.ModuleICode.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ModuleICodeToolBarView.xaml
    /// </summary>
    public partial class ModuleICodeToolBarView : UserControl, IModuleICodeToolBarView
    {
        public ModuleICodeToolBarView()
        {
            InitializeComponent();
        }

        #region IModuleICodeToolBarView Members

        public IModuleICodeToolBarPresenterModel Model
        {
            set
            {
                // This casts to the concrete ModuleICodeToolBarPresenterModel; a null value or any
                // other type makes the cast null, and this line then throws
                // NullReferenceException.
                this.DataContext = (value as ModuleICodeToolBarPresenterModel).ICodeToolBarModel;
            }
        }
        #endregion
    }
}
