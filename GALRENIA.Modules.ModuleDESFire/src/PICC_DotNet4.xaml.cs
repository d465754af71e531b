/*
 * A docked document view for PICC commands whose code-behind keeps the model's selected PICC rows
 * in step with its grid. The constructor loads the XAML, stores the container and subscribes to
 * the grid's selection changes. The handler writes the selection to the model only when the
 * DataContext implements IPICCModel. CommandName and ProductName return fixed strings.
 */
using System.Linq;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for PICC_DotNet4.xaml
    /// </summary>
    public partial class PICC : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
    {
         readonly IUnityContainer m_container;

		public PICC(IUnityContainer container) {
			InitializeComponent();
			m_container = container;
            // The handler is attached after InitializeComponent, which creates _DataGrid1.
            _DataGrid1.SelectionChanged += new SelectionChangedEventHandler(DataGrid1_SelectionChanged);
		}

        public System.DateTime LastActivationTime { get; set; }

        public string CommandName
        {
            get
            {
                return "PICC Commands";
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

        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            if (dg != null)
            {
                var desFirePICCModel = DataContext as IPICCModel;

                if (desFirePICCModel != null)
                {
                    // Only DESFirePICCData rows are kept, and the whole selection is rebuilt as a
                    // new list on every change rather than updated with the change's added or
                    // removed items.
                    desFirePICCModel.SelectedDesPICCData = dg.SelectedItems.OfType<DESFirePICCData>().ToList();
                }
            }
        }

    }
}
