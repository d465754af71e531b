/*
 * Toolbar user control that loads its markup, hides four of its controls, and receives its
 * presenter model only as its data context.
 */
using System.Windows.Controls;
using BraviNor.KeyStore;
using GALRENIA.Modules.ModuleSam.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ModuleSamToolBarView.xaml
    /// </summary>
    public partial class ModuleSamToolBarView : UserControl, IModuleSamToolBarView
    {
        public ModuleSamToolBarView()
        {
            InitializeComponent();

            // Hidden keeps the space these controls take in the layout, unlike Collapsed.
            BtnActivateIdle.Visibility = System.Windows.Visibility.Hidden;
            BtnRCInit.Visibility = System.Windows.Visibility.Hidden;
            BtnRFControl.Visibility = System.Windows.Visibility.Hidden;
            aSCiiHexComboBox3.Visibility = System.Windows.Visibility.Hidden;
        }

        #region IModuleSamToolBarView Implementation

        public IModuleSamToolBarPresenterModel Model
        {
            set
            {
                // Write-only: bindings reach the model only through DataContext.
                DataContext = value;
            }
        }

        #endregion
    }
}
