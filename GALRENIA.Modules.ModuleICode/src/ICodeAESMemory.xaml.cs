using System;
using System.ComponentModel;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.History;
using GALRENIA.Log;
namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Callback taking a lock flag and a block number.
    /// </summary>
    public delegate void SetLockCellDelegate(bool lockCell, int block);
    /// <summary>
    /// This class is used to handle the Code AES Memory Commands and
    /// their execution. The class manages all the CommandTypes
    /// related to the Memory Bank and also handles the corresponding events
    /// </summary>
    public partial class ICodeAESMemory : DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;

        #region Member variables

      
        /// <summary>
        /// Inventory data for the tag; AssignValues does nothing while it is null.
        /// </summary>
        public ICodeInventoryData m_IcodeInvData;

        #endregion

        public ICodeAESMemory(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            Title = "ICODE AES Memory ";

            // Watches every DataContext change on this view; the handler only casts the new
            // context and keeps nothing.
            DependencyPropertyDescriptor dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(FrameworkElement.DataContextProperty, GetType());
            EventHandler dataContextChanged = (sender, e) =>
            {
                var model = DataContext as ICodeAESMemoryModel;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += (sender, e) =>
            {
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);

        }

        #region IICodeCommand members
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string CommandName
        {
            get { return "ICODE AES Memory "; }
        }

        #endregion

        /// <summary>
        /// Sends the grid's current selection to the view model each time it changes, so the model
        /// always holds the live SelectedItems list.
        /// </summary>
        void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // Does nothing when the DataContext does not implement IICodeAESMemoryModel.
                var vm = DataContext as IICodeAESMemoryModel;
                if (vm != null)
                {     
                    vm.SelectedAESData = dataGrid.SelectedItems;
                }
            }
        }
        /// <summary>
        /// This method is used to assign the values corresponding to the user memory data.
        /// </summary>
        public void AssignValues()
        {
            // Takes no action whether or not inventory data is set.
            if (m_IcodeInvData != null)
            {
            }
        }
    }
}
