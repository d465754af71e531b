/*
 * A docked inventory page that copies the grid's current selection into its data context whenever
 * that selection changes. This happens only when the context implements IICodeInventoryModel. It
 * also watches DataContext changes through a property descriptor, attaching that handler on
 * construction, re-attaching it on Loaded and detaching it on Unloaded.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using System.Windows.Controls;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Interaction logic for ICodeInventory.xaml
    /// </summary>
    public partial class ICodeInventory : DocumentContent, IICodeCommand
    {
        private readonly IUnityContainer m_container;

        public ICodeInventory(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            InventoryGrid.SelectionChanged += DataGrid_SelectionChanged;
            // The DataContext descriptor lets a plain EventHandler be hooked to value changes of
            // this one property without overriding the dependency property's metadata.
            PropertyDescriptor dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            System.EventHandler dataContextChanged = (sender, e) =>
            {
                var model = DataContext;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += (sender, e) =>
            {
                // Removing before adding keeps exactly one registration, since the constructor has
                // already added the handler and a page can be loaded again after being unloaded.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // The descriptor holds the handler until it is removed, so detaching on Unloaded stops
            // an unloaded page from staying registered.
            Unloaded += (sender, e) => dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
            Title = "Inventory";
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid view = sender as DataGrid;
            if (view != null)
            {
                // If the context is not the inventory model, for example while it is still null,
                // the selection change is ignored.
                var model = DataContext as IICodeInventoryModel;
                if (model != null)
                {
                    model.ICodeInventorySelectedRowData = view.SelectedItems;
                }
            }
        }
        #region IICodeCommand
        public string CommandName { get { return "Inventory"; } }
        #endregion
    }
}
