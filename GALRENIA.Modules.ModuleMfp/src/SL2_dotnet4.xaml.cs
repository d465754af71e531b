/*
 * Code-behind for a Security Level 2 command view that keeps two data grids, a block combo box and
 * a key store list in step with an SL2 model taken from DataContext. Selection changes in both
 * grids are handed to the model as the grids' own SelectedItems lists. The first grid and the
 * combo box map to each other through hex values. Combo values 4000 to 403F stand for groups of
 * four blocks below 128, and 4040 to 404F for groups of sixteen blocks from 128 up. Each side
 * detaches both handlers while it updates the other, so a change does not bounce back. The second
 * grid gives its new-item placeholder a separate template, switched as rows load, unload, finish
 * editing or are clicked. Its Delete handling holds back one item when every item is selected.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.Navigator;
using Binding = System.Windows.Data.Binding;
using System.ComponentModel;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for SL2_dotnet4.xaml
    /// </summary>
    public partial class SL2 : IMfpCommand
    {
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Template for the placeholder row of the second grid; looked up once in the constructor.
        /// </summary>
        private ControlTemplate m_newRowControlTemplate;
        /// <summary>
        /// Holds the template of the first row the second grid loads and is used to restore
        /// placeholder rows; null until a row has loaded.
        /// </summary>
        private ControlTemplate m_defaultRowControlTemplate;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">IUnityContainer</param>
        public SL2(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();

            // _DataGrid_SelectionChanged also handles the first grid and is detached and
            // reattached by the combo code. This handler stays attached throughout, so the model's
            // selection keeps updating even while the combo drives the grid.
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;


            m_newRowControlTemplate =
              (ControlTemplate)_DataGrid.FindResource("NewRow_ControlTemplate");
            if (m_newRowControlTemplate == null)
            {
                throw new NullReferenceException(
                "Unable to find NewRow_ControlTemplate from the resources.");
            }

            _DataGrid2.LoadingRow += DataGrid2_LoadingRow;
            _DataGrid2.UnloadingRow += DataGrid2_UnloadingRow;
            _DataGrid2.RowEditEnding += DataGrid2_RowEditEnding;
            _DataGrid2.PreviewKeyDown += DataGrid2_PreviewKeyDown;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;

            // Runs on each DataContext change. When the new context is an SL2Model, a handler is
            // subscribed to its KeyStoreChanged event.
            DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(SL2)).AddValueChanged(
            this, (sender, e) =>
            {
                //enable synchronisation between datagrid keystore container and SecurityManager keystore
                SL2Model model1 = this.DataContext as SL2Model;
                if (model1 == null)
                    return;
                model1.KeyStoreChanged += (sender2, e2) =>
                {
                    List<KeyStoreSWModel> ListA = this._KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    List<KeyStoreSWModel> ListB = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                    // Entries are matched by position, so an update applies only when both lists
                    // hold the same number of KeyStoreSWModel items. Otherwise the displayed list
                    // is left as it is.
                    if (ListB.Count != ListA.Count) return;
                    for (int i = 0; i < ListB.Count; i++)
                    {
                        // Each property is assigned only when its value differs.
                        if (!ListA[i].KeyNrAndName.Equals(ListB[i].KeyNrAndName))
                            ListA[i].KeyNrAndName = ListB[i].KeyNrAndName;
                        if (ListA[i].Va != ListB[i].Va)
                            ListA[i].Va = ListB[i].Va;
                        if (ListA[i].Vb != ListB[i].Vb)
                            ListA[i].Vb = ListB[i].Vb;
                        if (ListA[i].Vc != ListB[i].Vc)
                            ListA[i].Vc = ListB[i].Vc;

                    }
                };
            });

            // Replaces the content set up by the XAML with a text block built from Title.
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        /// <summary>
        /// Returns the CommandName value
        /// </summary>
        public string CommandName
        {
            get { return "Security Level 2"; }
        }

        /// <summary>
        /// Time when the command has been activated last time
        /// </summary>
        public DateTime LastActivationTime { get; set; }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            if (datagrid != null)
            {
                ISL2Model model = this.DataContext as ISL2Model;
                if (model != null)
                {
                    // Passes the grid's SelectedItems list itself, not a snapshot of the current
                    // items.
                    model.SelectedMifareClassicData = datagrid.SelectedItems;
                }
            }
        }
        
        private void DataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            if (datagrid != null)
            {
                ISL2Model model = this.DataContext as ISL2Model;
                if (model != null)
                {
                    model.SelectedMifareSpecialData = datagrid.SelectedItems;
                }
            }
        }

        /// <summary>
        /// RowLoading event delegate. Sets the new row control template to the placeholder row.
        /// </summary>
        /// <param name="sender">Row to load</param>
        /// <param name="e">Event arguments</param>
        void DataGrid2_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (m_defaultRowControlTemplate == null)
                m_defaultRowControlTemplate = e.Row.Template;

            // NewItemPlaceholder is the empty row the grid shows for adding an item. It gets the
            // new-row template, and a layout pass makes the change show at once.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = m_newRowControlTemplate;
                e.Row.UpdateLayout();
            }

        }

        /// <summary>
        /// RowUnloading event delegate. Sets the placeholder row template back to the default one.
        /// </summary>
        /// <param name="sender">Row to unload</param>
        /// <param name="e">Event arguments</param>
        void DataGrid2_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Only a placeholder row that still carries a different template is reset, so it
            // unloads with the default template.
            if (e.Row.Item == CollectionView.NewItemPlaceholder &&
              e.Row.Template != m_defaultRowControlTemplate)
            {
                e.Row.Template = m_defaultRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        /// <summary>
        /// RowEditEnding event delegate. Checks if new member was added and calls ResetNewItemTemplate.
        /// </summary>
        /// <param name="sender">DataGrid</param>
        /// <param name="e">Event arguments</param>
        void DataGrid2_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            //Reset the row's template to NewItemTemplate 
            IEditableCollectionView icv =
            CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource)
              as IEditableCollectionView;
            // Runs only when the edit is adding a new item. It is deferred to ApplicationIdle
            // priority so it runs after the grid has finished ending the edit.
            if (icv.IsAddingNew)
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                    new DispatcherOperationCallback(ResetNewItemTemplate), _DataGrid2);

        }

        /// <summary>
        /// Dispatcher delegate. Sets the new row template to the last row.
        /// </summary>
        /// <param name="arg">Datagrid</param>
        /// <returns>null</returns>
        private object ResetNewItemTemplate(object arg)
        {
            // Takes the last row, which is the placeholder when the grid offers a new-item row.
            // The argument passed by the dispatcher is not used; _DataGrid2 is read directly.
            DataGridRow row = _DataGrid2.GetRow(_DataGrid2.Items.Count - 1);

            if (row.Template != m_newRowControlTemplate)
            {
                row.Template = m_newRowControlTemplate;
                row.UpdateLayout();
            }

            return null;
        }

        /// <summary>
        /// PreviewKeyDown event delegate. Disables delete of last member.
        /// </summary>
        /// <param name="sender">Datagrid</param>
        /// <param name="e">Event arguments</param>
        private void DataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Uses the container of the current item. If none has been generated, the key is left
            // to the grid.
            DataGridRow row = (DataGridRow)_DataGrid2.ItemContainerGenerator.ContainerFromItem(
              _DataGrid2.CurrentItem);

            if (row == null)
                return;

            if (e.Key == Key.Delete && !row.IsEditing)
            {
                IList<MifareData> ItemSource = _DataGrid2.ItemsSource as IList<MifareData>;            
                // selectedRows is one less than the selection count. With three items, selecting
                // all three plus the placeholder gives 4 - 1 = 3, equal to Count, so the first
                // branch runs. Selecting only the three gives 2, equal to Count - 1, so the third
                // branch runs.
                int selectedRows = (sender as DataGrid).SelectedItems.Count - 1;

                // is last item selected?
                if (ItemSource != null && selectedRows == ItemSource.Count)
                {
                    // The entry at index selectedRows - 1 in SelectedItems is reset to its default
                    // values and deselected, so the grid deletes the others and that item remains.
                    IList datagridsource = (sender as DataGrid).SelectedItems;

                    //set old values
                    ((MifareData)datagridsource[selectedRows - 1]).SetDefaultValues();

                    datagridsource.RemoveAt(selectedRows - 1);
                    e.Handled = false;

                }

                    //are there more members left
                else if (ItemSource != null && ItemSource.Count <= 1)
                {
                    // With one item or none in the list, Delete is swallowed and nothing is
                    // removed.
                    e.Handled = true;
                }

                    //are we at last valid member?
                else if (ItemSource != null && selectedRows == ItemSource.Count - 1)
                {
                    // Works like the first branch but uses index selectedRows, the last entry of a
                    // selection holding every item. Handled stays false, so the remaining items
                    // are deleted.
                    IList datagridsource = (sender as DataGrid).SelectedItems;

                    //set old values
                    ((MifareData)datagridsource[selectedRows]).SetDefaultValues();

                    datagridsource.RemoveAt(selectedRows);
                }
            }
            else
            {
                // Any other key, or Delete while the row is editing, passes on to the grid.
                e.Handled = false;
            }


        }


        /// <summary>
        /// Sets the member access row to edit. 
        /// </summary>
        /// <param name="sender">DataGrid Row</param>
        /// <param name="e">Event arguments</param>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            DataGridRow row = sender as DataGridRow;
            if (row.Item == CollectionView.NewItemPlaceholder &&
                row.Template == m_newRowControlTemplate)
            {
                // Clicking the placeholder while it shows the new-row template switches it to the
                // default template, makes it current, focuses its first cell and starts editing.
                // The click thus begins adding an item.
                row.Template = m_defaultRowControlTemplate;
                row.UpdateLayout();

                _DataGrid2.CurrentItem = row.Item;

                //Set focus to cell
                DataGridCell cell = _DataGrid2.GetCell(_DataGrid2.Items.IndexOf(row.Item), 0);
                cell.Focus();


                _DataGrid2.BeginEdit();
            }
        }

        private void cmbxBlockNr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {     
            ComboBox cmbx = sender as ComboBox;
            if (cmbx != null)
            {
                ISL2Model model = this.DataContext as ISL2Model;
                if (model != null)
                {
                    if (model.MifareClassicData.Count > 0 && cmbx.SelectedValue != null)
                    {
                        // Combo values are hex strings. Two consecutive values map to each block
                        // group: 4000 to 403F (16384 to 16447) for four-block groups, and 4040 to
                        // 404F (16448 to 16463) for sixteen-block groups from block 128.
                        int SelectedCmbxBlock = HexStringConverter.StringToInt(cmbx.SelectedValue.ToString(), MaskType.MaskHex);

                        int selectedBlock = -1;

                        // user data = selectedcmbx - 16384
                        if (SelectedCmbxBlock >= 16384 && SelectedCmbxBlock <= 16447)
                        {
                            // Integer division pairs the values. 4003 (16387) gives 3 / 2 = 1,
                            // times 4 = block 4, the same block as 4002.
                            double globalBlockNr = (double)(Math.Truncate((double)((SelectedCmbxBlock - 16384) / 2)) *4);
                            selectedBlock = (int)globalBlockNr ;
                        }
                        else if (SelectedCmbxBlock >= 16448 && SelectedCmbxBlock <= 16463)
                        {
                            double globalBlockNr = (double)(Math.Truncate((double)((SelectedCmbxBlock - 16448) / 2))*16);
                            // For 404F (16463): 15 / 2 = 7, times 16 = 112, plus 128 = block 240.
                            selectedBlock = (int)globalBlockNr+128;
                        }


                        // Values outside both ranges leave selectedBlock at -1, and the grid is
                        // not changed.
                        if (selectedBlock != -1)
                        {
                            _DataGrid.SelectedItem = null;
                            int n = model.MifareClassicData.Count;
                            for (int i = 0; i < n; i++)
                            {
                                // Rows are matched on their Block text as four uppercase hex
                                // digits, so block 240 must read "00F0".
                                if (model.MifareClassicData[i].Block.Equals(string.Format("{0:X4}", selectedBlock)))
                                {

                                    // Both handlers are detached while rows are added. Otherwise
                                    // _DataGrid_SelectionChanged would write a combo value back
                                    // and re-enter this method.
                                    cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                                    _DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;

                                    if (SelectedCmbxBlock >= 16384 && SelectedCmbxBlock <= 16447)
                                    {
                                        // Selects the four (below, sixteen) consecutive rows
                                        // starting at the match. This expects a group's rows to
                                        // follow each other in the list.
                                        for (int j = i; j < i + 4; j++)
                                        {
                                            _DataGrid.SelectedItems.Add(model.MifareClassicData[j]);
                                        }
                                    }
                                    else if (SelectedCmbxBlock >= 16448 && SelectedCmbxBlock <= 16463)
                                    {
                                        for (int j = i; j < i + 16; j++)
                                        {
                                            _DataGrid.SelectedItems.Add(model.MifareClassicData[j]);
                                        }
                                    }

                                    _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                                    cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;
                                        

                                    if (_DataGrid.SelectedItems.Count > 0)
                                    {
                                        // Scrolls to the last row first, so the next scroll comes
                                        // back up to the first selected row and puts it near the
                                        // top of the grid.
                                        _DataGrid.ScrollIntoView(model.MifareClassicData[n - 1]);
                                        _DataGrid.UpdateLayout();

                                        _DataGrid.ScrollIntoView(_DataGrid.SelectedItems[0]);
                                        // Only the first matching row is used; the loop ends on
                                        // either branch.
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void _DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            if (datagrid != null)
            {
                ISL2Model model = this.DataContext as ISL2Model;

                if(model != null && model.SelectedMifareClassicData.Count>0)
                {
                    
                    // Uses the first entry of the model's selection list, which
                    // DataGrid_SelectionChanged sets to this grid's selected items.
                    MifareData selectedMifData =model.SelectedMifareClassicData.OfType<MifareData>().ElementAt(0);

                    int mifBlock = HexStringConverter.StringToInt(selectedMifData.Block, MaskType.MaskHex);

                    double globalBlockNr, tmp;
                    int selectedBlock;


                    // Reverse of the combo mapping: block 20 gives group 5 and combo value "400A";
                    // block 144 gives 32 + 1 = 33, doubled to "4042".
                    if (mifBlock < 128)
                    {
                        // Block 7 gives 7 / 4 = 1, doubled to 2, so the combo shows "4002", the
                        // first of the two values for that group.
                        globalBlockNr = mifBlock / 4;
                        tmp = Math.Truncate(globalBlockNr);
                        selectedBlock = (int)tmp * 2;

                        // Detached while the combo value is set, so cmbxBlockNr_SelectionChanged
                        // does not reselect the whole group and replace the user's selection.
                        this.cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                        _DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;

                        cmbxBlockNr.SelectedValue = "40" + string.Format("{0:X2}",selectedBlock);

                        _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;
                    }
                    else
                    {
                        // Block 255 gives 127 / 16 = 7, plus 32 = 39, doubled to 78 = 4E. The
                        // combo then shows "404E", which maps back to block 240, the start of that
                        // group.
                        globalBlockNr = (mifBlock - 128) / 16;
                        tmp = Math.Truncate(globalBlockNr);
                        selectedBlock = (int)tmp + 32;

                        int offset=selectedBlock*2;


                        this.cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                        _DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;

                        cmbxBlockNr.SelectedValue = "40" + string.Format("{0:X2}", offset);


                        _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;
                    }
                }
            }
        }
    }
}
