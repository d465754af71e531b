using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using AvalonDock;

using Microsoft.Practices.Unity;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;




namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for MFP_DataAccess.xaml
    /// </summary>
    public partial class MFP_DataAccess : DocumentContent, ISamCommand
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">DI-Container.</param>
        public MFP_DataAccess(IUnityContainer container)
        {
            this.InitializeComponent();

            this.m_container = container;

            // FindResource throws if the key is missing, so the null check below only covers a
            // resource that resolves to null.
            this.m_newRowControlTemplate = (ControlTemplate)this._DataGrid.FindResource("NewRow_ControlTemplate");

            if (this.m_newRowControlTemplate == null)
            {
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");
            }

            // The handlers are attached after the template lookup so LoadingRow never runs without
            // the new-row template.
            _DataGrid.LoadingRow += new EventHandler<DataGridRowEventArgs>(DataGrid_LoadingRow);
            _DataGrid.UnloadingRow += new EventHandler<DataGridRowEventArgs>(DataGrid_UnloadingRow);
            _DataGrid.RowEditEnding += new EventHandler<DataGridRowEditEndingEventArgs>(DataGrid_RowEditEnding);
            _DataGrid.PreviewKeyDown += DataGrid_PreviewKeyDown;
            _DataGrid.SelectionChanged +=new SelectionChangedEventHandler(DataGrid_SelectionChanged);

            // Replaces the XAML content with a message block built from the title, so the grid
            // laid out in XAML is not what is displayed.
            this.Content = null;
            this.Content = GALRENIA.Modules.Navigator.NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        #endregion Constructor



        #region ISamCommand

        /// <summary>
        /// Gets the name of the command. This name is shown in Navigator.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "X-Data Processing MFP";
            }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion ISamCommand




        #region Private



        private readonly IUnityContainer m_container;
        private ControlTemplate m_newRowControlTemplate;
        private ControlTemplate m_defaultRowControlTemplate;

        #region EventHandler-Methods.

        /// <summary>
        /// The first loaded row is a normal data row, so its template is cached once and reused to
        /// restore placeholder rows.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (this.m_defaultRowControlTemplate == null)
            {
                //
                // Get the ControlTemplate which will be used for normal rows from the
                // first row loaded (which of course will be normal row) to avoid logic
                // for identifying the control template class and hard coding the template  
                // name etc.
                //
                this.m_defaultRowControlTemplate = e.Row.Template;
            }

            // The new-item placeholder row gets the "click to add" template instead of empty
            // cells.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                //
                // Change the control template for the row used for Inserting the new item
                //
                e.Row.Template = this.m_newRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        private void DataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Restores the default template on the placeholder before it is unloaded, so recycled
            // rows do not keep the custom template.
            if (e.Row.Item == CollectionView.NewItemPlaceholder
                && e.Row.Template != this.m_defaultRowControlTemplate)
            {
                //
                // Reset the ControlTemplate for New Item row to normal to avoid leaking UI elements
                // when many new items are added to the IList
                // this will be reset to the custom control template for new item row when
                // InitializeNewItem() event is raised or when the row is loaded (the datagrid got
                // new ItemsSource etc.)
                //
                e.Row.Template = this.m_defaultRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        /// <summary>
        /// Wired through DataRow_Style in XAML. A click on the placeholder swaps back to the
        /// editable template, then makes the row current, focuses its first cell and starts
        /// editing, in that order.
        /// </summary>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;
            if (row.Item == CollectionView.NewItemPlaceholder
                && row.Template == this.m_newRowControlTemplate)
            {
                //
                // Set the normal control template for Edit
                //
                row.Template = this.m_defaultRowControlTemplate;
                row.UpdateLayout();

                //
                // Select the item
                //
                _DataGrid.CurrentItem = row.Item;

                //
                // Focus the first cell for editing
                //
                DataGridCell firstCell = _DataGrid.GetCell(_DataGrid.Items.IndexOf(row.Item), 0);
                // Throws if the first cell was not found.
                firstCell.Focus();

                //
                // BeginEdit
                //
                _DataGrid.BeginEdit();
            }
        }

        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Throws if the items source has no editable default view.
            IEditableCollectionView items =
                CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource)
                as IEditableCollectionView;

            if (items.IsAddingNew)
            {
                //
                // The UI element responsible for adding the new item is the DataGridRow (in default ControlTemplate)
                // is  the DataGridRow, when the RowEditEnding event handler is called, the DataGridRow is being
                //unloaded and cannot change the template to the default one after the execution of the handler. Also
                // trying to change the template of the row in UnloadingRow handler will leak UI elements. For this
                // reason the Dispatcher is used to execute the delegate when DataGridRow is disconnected from the UI
                // elements and will not leak the UI elements, also the Loading event is not handled because the
                // DataGridRow can be re-used when view changes and the TextBox representing the new item placeholder
                // will be missing from the UI.
                //
                Dispatcher.BeginInvoke(
                    DispatcherPriority.ApplicationIdle,
                    new DispatcherOperationCallback(ResetNewItemTemplate),
                    _DataGrid);
            }
        }

        private object ResetNewItemTemplate(Object arg)
        {
            // The new-item placeholder is always the last item while CanUserAddRows is true.
            DataGridRow row = _DataGrid.GetRow(_DataGrid.Items.Count - 1);

            if (row.Template != this.m_newRowControlTemplate)
            {
                //
                // This call will set the sample control template for the row in new item position
                //
                row.Template = this.m_newRowControlTemplate;
                row.UpdateLayout();
            }
            return null;
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // No row is current, so there is nothing to delete and the key is passed on.
            var dataGridRow = (DataGridRow)_DataGrid.ItemContainerGenerator.ContainerFromItem(_DataGrid.CurrentItem);
            if (dataGridRow == null)
            {
                return;
            }
            if (e.Key == Key.Delete && !dataGridRow.IsEditing)
            {
                IList<MifareData> itemSource = _DataGrid.ItemsSource as IList<MifareData>;
                // i is the number of selected items minus one, so i equals Count when the
                // selection holds one more item than the source, which means the placeholder is
                // also selected.
                int i = (sender as DataGrid).SelectedItems.Count - 1;

                if (itemSource != null && i == itemSource.Count)
                {
                    IList selected = (sender as DataGrid).SelectedItems;
                    // The last real selected item is reset to defaults and removed from the
                    // selection; the key is left unhandled so the grid deletes the rest.
                    var uiElement = selected[i-1] as MifareData;
                    uiElement.SetDefaultValues();
                    selected.RemoveAt(i - 1);
                    e.Handled = false;
                }
                else if (itemSource != null && itemSource.Count <= 1)
                {
                    // Swallows Delete when at most one item remains, so the list never becomes
                    // empty.
                    e.Handled = true;
                }
                else if (itemSource != null && i == itemSource.Count -1)
                {
                    IList selected = (sender as DataGrid).SelectedItems;
                    var uiElement = selected[i] as MifareData;
                    uiElement.SetDefaultValues();
                    selected.RemoveAt(i);
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            if (dg != null)
            {
                // Pushes the live SelectedItems list, not a copy, to the model on every selection
                // change.
                var model = this.DataContext as IMFP_DataAccessModel;
                if (model != null) model.SelectedMifareData = dg.SelectedItems;
            }
        }



        #endregion EventHandler-Methods.

        #endregion Private
    }
}
