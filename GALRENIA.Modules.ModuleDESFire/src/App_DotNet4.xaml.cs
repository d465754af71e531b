/*
 * A docked document view for application commands whose code-behind copies the grid's row
 * selection into its data context. The constructor builds the XAML and then hooks the grid's
 * selection event. On each change the handler writes the selected rows to the model, if the
 * DataContext implements IAppModel. The command and product names are fixed strings.
 */
using Microsoft.Practices.Unity;
using System.Linq;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for App_DotNet4.xaml
    /// </summary>
    public partial class App : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
    {
         readonly IUnityContainer m_container;

		public App(IUnityContainer container) {
			InitializeComponent();
			m_container = container;
            // The handler can only be attached after InitializeComponent, because _DataGrid1 is
            // created there.
            _DataGrid1.SelectionChanged += DataGrid1_SelectionChanged;
            
		}

        public System.DateTime LastActivationTime { get; set; }

        public string CommandName
        {
            get
            {
                return "Application Commands";
            }
        }

        /// <summary>
        /// Флаг, указывающий конфигурацию библиотеки DESFireReader.
        /// Необходимо для оправданий вызова разных методов, но с одинаковыми названиями в используемых конфигурациях 
        /// </summary>
        public string ProductName
        {
            get
            {
                return "DES";
            }
        }

        private void Row_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            if (dg != null)
            {
                var desFireAppModelModel = DataContext as IAppModel;

                if (desFireAppModelModel != null)
                {
                    // OfType drops rows that are not DESFireAppData, and a fresh list replaces the
                    // previous one on each change, so clearing the selection gives an empty list.
                    desFireAppModelModel.SelectedDesAppData = dg.SelectedItems.OfType<DESFireAppData>().ToList();
                }
            }
        }

    }
}
