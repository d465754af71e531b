using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaktionslogik für mifareclassic_dotnet4.xaml
    /// </summary>
    public partial class MifareClassic : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor.
        /// Created the visual Content
        /// </summary>
        public MifareClassic(IUnityContainer container)
        {
            // Must run first, because the named elements such as _DataGrid exist only after the
            // XAML is loaded.
            InitializeComponent();
            m_container = container;
            // Keeps the view model's selection in step with the grid rows.
            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);
            // The content loaded from the XAML is dropped and replaced by a message block built
            // from Title.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region implementation of ISamCommand

        public string CommandName
        {
            get { return "X-Data Processing"; }
        }

        /// <summary>
        /// Zuletzt Zeitpunkt, wann dieses Fenster aktiviert wurde.
        /// Benötigt, um alle DocumentContents oder Pane in den KeyStore-Werkzeugen
        /// nach Aktivierungreihenfolge (ZOrder) anzuordnen.
        /// </summary>
        public System.DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// A multi-row selection is handed over as the grid's SelectedItems list; if the sender is
        /// not a DataGrid, or the DataContext is not an IMifareClassicModel, nothing happens.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //data of the selected row are stored in the ViewModel !
            DataGrid dteDataGrid = sender as DataGrid;
            if (dteDataGrid != null)
            {
                IMifareClassicModel v_VM = DataContext as IMifareClassicModel;

                if (v_VM != null)
                {
                    // This passes the grid's own collection rather than a snapshot, so later
                    // selection changes can show through it.
                    v_VM.SelectedMifareClassicData = dteDataGrid.SelectedItems;
                }
            }
        }
    }
}
