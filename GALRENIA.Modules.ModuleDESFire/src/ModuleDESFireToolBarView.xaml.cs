/*
 * Code-behind for the DESFire toolbar control. The constructor builds the XAML content and hides
 * the authentication label and text box. Assigning Model points DataContext at the presenter
 * model's DESFireToolBarModel, so the bindings resolve against it.
 */
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using GALRENIA.Modules.ModuleDESFire.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for ModuleDESFireToolBarView.xaml
    /// </summary>    
    public partial class ModuleDESFireToolBarView : UserControl, IModuleDESFireToolBarView
    {
        public static string installationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
        public string logFilePath;
        /// <summary>
        /// Removes the first CODE_BASE_PREFIX_LENGTH characters from the CodeBase-derived
        /// directory; it is set for each instance from the static path, which is computed once per
        /// type.
        /// </summary>
        public string directory = installationPath.Remove(0,GALRENIA.Resources.Constants.CODE_BASE_PREFIX_LENGTH) ;
    
        /// <summary>
        /// Constructs the toolbar view
        /// </summary>
        public ModuleDESFireToolBarView()
        {            
            InitializeComponent();
            lblAuthTo.Visibility = System.Windows.Visibility.Hidden;
            txtDESFireAuthTo.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Sets the model
        /// </summary>
        public IModuleDESFireToolBarPresenterModel Model
        {
            set
            {
                // Expects a ModuleDESFireToolBarPresenterModel; for any other implementation the
                // cast yields null and reading DESFireToolBarModel throws.
                DataContext = (value as ModuleDESFireToolBarPresenterModel).DESFireToolBarModel;
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
