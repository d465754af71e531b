/*
 * Hosts an AvalonDock document pane that shows SLI(X) memory in a data grid and passes the grid's
 * selected rows to the model set as DataContext. The constructor wires grid selection and a
 * DataContext change listener, which is re-attached on Loaded and detached on Unloaded.
 * CommandName returns the same text as the pane's Title.
 */
namespace GALRENIA.Modules.ModuleICode
{
    #region References
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using AvalonDock;
    using Microsoft.Practices.Unity;
    #endregion

    /// <summary>
    /// Class : ICodeSLIXMemory
    /// </summary>  
    public partial class ICodeSLIXMemory : DocumentContent, IICodeCommand
    {
        #region Private Fields

        /// <summary>
        /// Unity Container.
        /// </summary>
        private readonly IUnityContainer m_container;
        #endregion

        #region Public Fields
        /// <summary>
        /// Inventory data
        /// </summary>
        public ICodeInventoryData m_IcodeInvData = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ICodeSLIXMemory" /> class.
        /// </summary>
        /// <param name="container">The Unity container.</param>
        public ICodeSLIXMemory(IUnityContainer container)
        {
            // InitializeComponent must run first, because it creates _DataGrid, which is used
            // below.
            this.InitializeComponent();

            m_container = container;

            Title = "ICODE SLI(X) Memory ";
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;

            // The property descriptor lets the control observe DataContext changes without
            // subclassing.
            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextHandler =
                (s, o) => { IICodeSLIXMemoryModel model = DataContext as IICodeSLIXMemoryModel; };
            dataContextDescriptor.AddValueChanged(this, dataContextHandler);
            Loaded += (s, e) =>
            {
                // Removing before adding keeps a single registration when the pane is loaded
                // again, since AddValueChanged would otherwise stack duplicates.
                dataContextDescriptor.RemoveValueChanged(this, dataContextHandler);
                dataContextDescriptor.AddValueChanged(this, dataContextHandler);
            };
            // Detaching here drops the descriptor's reference to this control while it is
            // unloaded.
            Unloaded += (s, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextHandler);

        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>The name of the command.</value>
        public string CommandName
        {
            get
            {
                // Matches the Title set in the constructor, including the trailing space.
                return "ICODE SLI(X) Memory ";
            }
        }
        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            if (dg != null)
            {
                // When DataContext is null or not an IICodeSLIXMemoryModel, the selection is
                // ignored.
                var model = DataContext as IICodeSLIXMemoryModel;
                if (model != null)
                {
                    // Handing over SelectedItems gives the model every selected row, not just the
                    // first.
                    model.SelectedSLIXData = dg.SelectedItems;
                }

            }
        }

        /// <summary>
        /// Reads m_IcodeInvData, which stays null until a caller assigns it.
        /// </summary>
        public void AssignValues()
        {
            var selectedRecord = this.m_IcodeInvData;
        }
    }
}
