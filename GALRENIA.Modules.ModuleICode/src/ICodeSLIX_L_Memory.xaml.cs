namespace GALRENIA.Modules.ModuleICode
{
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Practices.Unity;




    using GALRENIA.Resources;

    using GALRENIA.Modules.ControlsAndUtilities.Controls;

    #region documentation
    /// <summary>
    /// Interaction logic for ICodeSLIX_L_Memory.xaml
    /// </summary>
    #endregion documentation
    public partial class ICodeSLIX_L_Memory : IICodeCommand
    {
        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">The DI container.</param>
        public ICodeSLIX_L_Memory(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            // The handler is hooked up after InitializeComponent, because _DataGrid is only
            // created by that call.
            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);

            // Set View title.
            this.Title = "ICODE SLI(X)-L memory";
        }

        #endregion constructors

        #region properties

        #region interface IICodeCommand implementation

        /// <summary>
        /// Command's name.
        /// </summary>
        public string CommandName
        {
            get
            {
                // This string matches the view title set in the constructor, so changing one means
                // changing the other to keep them the same.
                return "ICODE SLI(X)-L memory";
            }
        }

        #endregion interface IICodeCommand implementation

        #endregion properties

        #region methods

        /// <summary>
        /// Handles the SelectionChanged event of the data grid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            // The cast checks let the handler return quietly when the sender is not a DataGrid or
            // when no IICodeSLIX_L_MemoryModel has been set as DataContext yet.
            if (null != grid)
            {
                IICodeSLIX_L_MemoryModel model = DataContext as IICodeSLIX_L_MemoryModel;
                if (null != model)
                {
                    // The model receives the grid's live SelectedItems collection rather than a
                    // copy taken at this moment.
                    model.SelectedSLIX_L_Data = grid.SelectedItems;
                }
            }
        }

        /// <summary>
        /// Assign values to dependency properties for data biding on data grid.
        /// </summary>
        public void AssignValues() {
        }

        #endregion methods

        #region fields

        /// <summary>
        /// DI container reference.
        /// </summary>
        private readonly IUnityContainer m_container;

        public ICodeInventoryData m_IcodeInvData;

        #endregion fields
    }
}
