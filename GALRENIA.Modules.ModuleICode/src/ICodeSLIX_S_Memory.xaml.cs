/*
 * A docked SLI(X)-S memory page. Whenever its _DataGrid selection changes, the selected rows are
 * handed to the data context, but only when that context implements IICodeSLIX_S_MemoryModel. A
 * DataContext change handler is registered through the property descriptor: it is added in the
 * constructor, re-added on Loaded and removed on Unloaded. A public inventory-data field can be
 * set by other code.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeSLIX_S_Memory.xaml
    /// </summary>
    public partial class ICodeSLIX_S_Memory : DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;

        public ICodeInventoryData m_IcodeInvData;

        public ICodeSLIX_S_Memory(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // The selection handler is wired here in code rather than in the markup, so it is
            // attached for every instance as soon as the component tree exists.
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            Title = "ICODE SLI(X)-S Memory ";

            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = (sender, e) =>
            {
                var model = DataContext;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += (sender, e) =>
            {
                // Removing first prevents a second registration, because the constructor has
                // already added the handler and Loaded can fire again after an Unloaded.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // The descriptor keeps the handler registered until it is removed, so detaching on
            // Unloaded keeps an unloaded page from staying attached.
            Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
        }

        #region IICodeCommand

        public string CommandName { get { return "ICODE SLI(X)-S Memory "; } }

        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid view = sender as DataGrid;
            if (view != null)
            {
                var model = DataContext as IICodeSLIX_S_MemoryModel;
                if (model != null)
                {
                    // The grid's SelectedItems list is assigned as a whole, so the model receives
                    // every selected row, not just the row that was clicked.
                    model.SelectedSLIX_S_Data = view.SelectedItems;
                }
            }
        }

        public void AssignValues()
        {
            ICodeInventoryData obj = m_IcodeInvData;
        }
    }
}
