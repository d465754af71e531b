/*
 * Code-behind for a view holding a grid of MifareData rows and a key store control, exposed as an
 * IMfpCommand with a fixed name. The constructor wires grid events and, once the DataContext
 * becomes an SL0Model, copies key store changes from the model into the items already shown in
 * _KeyStoreCtrl. The grid's new-item placeholder row uses its own template until clicked. A click
 * switches it to the normal template and starts an edit. After an added row is committed, the last
 * row gets the placeholder template back at idle priority. Delete presses are filtered so the last
 * remaining row is reset rather than removed, and each selection change is pushed to the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Threading;

using Microsoft.Practices.Unity;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for SL0.xaml
    /// </summary>
    public partial class SL0 : IMfpCommand
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Template for the new-item placeholder row, loaded once in the constructor.
        /// </summary>
        private ControlTemplate m_newRowControlTemplate;
        /// <summary>
        /// Template of the first row the grid loads, captured in DataGrid_LoadingRow and used to
        /// put placeholder rows back to their normal look.
        /// </summary>
        private ControlTemplate m_defaultRowControlTemplate;

        public SL0(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            m_newRowControlTemplate = (ControlTemplate)_DataGrid.FindResource("NewRow_ControlTemplate");
            if (m_newRowControlTemplate == null)
            {
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");
            }

            _DataGrid.LoadingRow += DataGrid_LoadingRow;
            _DataGrid.UnloadingRow += DataGrid_UnloadingRow;
            _DataGrid.RowEditEnding += DataGrid_RowEditEnding;
            _DataGrid.PreviewKeyDown += DataGrid_PreviewKeyDown;
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;

            // Runs after each DataContext change; only an SL0Model gets a KeyStoreChanged handler.
            TypeDescriptor.GetProperties(this)["DataContext"].
                AddValueChanged(this, delegate
                {
                    // DataContext changed
                    var sl0Model = this.DataContext as SL0Model;
                    if (sl0Model == null) return;
                    sl0Model.KeyStoreChanged += delegate(object sender2, KeyStoreChangedEventArgs e2)
                    {
                        var listOfItems = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                        var listOfSelectedItems = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                        // Items are paired by position, so nothing is copied when the counts
                        // differ, e.g. 4 shown against 3 in the event.
                        if (listOfSelectedItems.Count != listOfItems.Count) return;

                        for (int i = 0; i < listOfSelectedItems.Count; i++)
                        {
                            // Each value is assigned only when it differs, so unchanged values are
                            // not reassigned.
                            if (!listOfItems[i].KeyNrAndName.Equals(listOfSelectedItems[i].KeyNrAndName))
                                listOfItems[i].KeyNrAndName = listOfSelectedItems[i].KeyNrAndName;
                            if (listOfItems[i].Va != listOfSelectedItems[i].Va)
                                listOfItems[i].Va = listOfSelectedItems[i].Va;
                            if (listOfItems[i].Vb != listOfSelectedItems[i].Vb)
                                listOfItems[i].Vb = listOfSelectedItems[i].Vb;
                            if (listOfItems[i].Vc != listOfSelectedItems[i].Vc)
                                listOfItems[i].Vc = listOfSelectedItems[i].Vc;
                        }
                    };
                });
            OriginalityCheck.Visibility = System.Windows.Visibility.Collapsed;
            separator4.Visibility = System.Windows.Visibility.Collapsed;
        }

        #region IMfpCommand implementation

        public string CommandName
        {
            get { return "Security Level 0"; }
        }

        public DateTime LastActivationTime
        { get; set; }

        #endregion

        #region row handling

        /// <summary>Occurs when row is loading</summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                // The first loaded row still carries the grid's normal template, which becomes the
                // default for restoring rows.
                if (m_defaultRowControlTemplate == null)
                {
                    m_defaultRowControlTemplate = e.Row.Template;
                }

                // UpdateLayout makes the swapped template take effect at once.
                if (e.Row.Item == CollectionView.NewItemPlaceholder)
                {
                    e.Row.Template = m_newRowControlTemplate;
                    e.Row.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception Error: {0}", ex.Message);
            }
        }

        private void DataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Puts the default template back on the placeholder row as it unloads, so the row does
            // not keep the new-row look.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                if (e.Row.Template != m_defaultRowControlTemplate)
                {
                    e.Row.Template = m_defaultRowControlTemplate;
                    e.Row.UpdateLayout();
                }
            }
        }

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;
            // Acts only while the placeholder still shows the new-row template. Restoring the
            // default reveals its cells, the cell in column 0 gets focus, and BeginEdit on the
            // placeholder starts adding an item.
            if (row.Item == CollectionView.NewItemPlaceholder &&
                row.Template == m_newRowControlTemplate)
            {
                row.Template = m_defaultRowControlTemplate;
                row.UpdateLayout();

                _DataGrid.CurrentItem = row.Item;
                DataGridCell cell = DataGridHelpers.GetCell(_DataGrid, _DataGrid.Items.IndexOf(row.Item), 0);
                cell.Focus();

                _DataGrid.BeginEdit();
            }
        }

        /// <summary>
        /// Occurs when row editing is ending.
        /// </summary>
        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var editableItems = CollectionViewSource.GetDefaultView(((DataGrid)sender).ItemsSource) as
                                   IEditableCollectionView;

            // IsAddingNew is true when the ending edit belongs to a freshly added item.
            if (editableItems.IsAddingNew)
            {
                // Deferred to ApplicationIdle so the committed row and the new placeholder are
                // laid out before ResetNewItemTemplate fetches the last row.
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(ResetNewItemTemplate), _DataGrid);
            }
        }

        private object ResetNewItemTemplate(object arg)
        {
            // The last row is taken to be the new-item placeholder. The callback's return value is
            // null.
            DataGridRow row = DataGridHelpers.GetRow(_DataGrid, (_DataGrid.Items.Count - 1));

            if (row.Template != m_newRowControlTemplate)
            {
                row.Template = m_newRowControlTemplate;
                row.UpdateLayout();
            }

            return null;
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridRow row = (DataGridRow)(_DataGrid.ItemContainerGenerator.ContainerFromItem(_DataGrid.CurrentItem));
            if (row == null)
            {
                return;
            }

            // Only a Delete outside cell editing is filtered; any other key passes through
            // unhandled.
            if (e.Key == Key.Delete && !row.IsEditing)
            {
                IList<MifareData> mifareDataCollection = _DataGrid.ItemsSource as IList<MifareData>;

                // One less than the selection count, compared with the collection count to see
                // whether every data row is selected.
                int indexLastSelectedItem = (sender as DataGrid).SelectedItems.Count - 1;

                // With 3 items and 4 selected rows, the index is 3. The selected entry at position
                // 2 is reset and dropped from the selection, and the key is left unhandled so the
                // grid deletes the rest.
                if (mifareDataCollection != null
                    && indexLastSelectedItem == mifareDataCollection.Count)
                {
                    IList itemsList = (sender as DataGrid).SelectedItems;

                    ((MifareData)itemsList[indexLastSelectedItem - 1]).SetDefaultValues();

                    itemsList.RemoveAt(indexLastSelectedItem - 1);
                    e.Handled = false;
                }
                else if (mifareDataCollection != null
                    && mifareDataCollection.Count <= 1)
                {
                    e.Handled = true;
                }
                else if (mifareDataCollection != null
                         && indexLastSelectedItem == mifareDataCollection.Count - 1)
                {
                    IList itemsList = (sender as DataGrid).SelectedItems;

                    ((MifareData)itemsList[indexLastSelectedItem]).SetDefaultValues();

                    itemsList.RemoveAt(indexLastSelectedItem);
                }
            }
            else
            {
                e.Handled = false;
            }
        }
        #endregion

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var sl0Model = this.DataContext as ISL0Model;
                if (sl0Model != null)
                {
                    // Pushes a fresh list of the selected MifareData items, skipping any selected
                    // entry that is not a MifareData.
                    sl0Model.SelectedMifareData = dataGrid.SelectedItems.OfType<MifareData>().ToList();
                }
            }
        }
    }
}
