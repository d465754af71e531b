/*
 * Code-behind for a document pane with two data grids, a block-number combo box and a key-store
 * control, all bound to an SL3 view model. Selection in each grid is copied into the model.
 * Picking a hexadecimal block reference in the combo box selects the matching group of rows in the
 * first grid, and selecting rows there sets the combo box back. Each handler of this pair is
 * detached while the other changes the selection, so they do not trigger each other. In the second
 * grid the new-item placeholder row gets its own template; it is swapped to an ordinary row on
 * click and restored after an add. The Delete key in that grid is handled so that at least one row
 * always remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using System.Linq;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleMfp
{
    public partial class SL3 : DocumentContent, IMfpCommand
    {
        #region Member
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Template for the placeholder row of _DataGrid2, loaded once in the constructor;
        /// construction fails if the resource is missing, so the row handlers can rely on it being
        /// set.
        /// </summary>
        private ControlTemplate m_newRowControlTemplate;
        /// <summary>
        /// Stays null until the first row of _DataGrid2 loads, then keeps that row's template for
        /// turning the placeholder back into an ordinary row.
        /// </summary>
        private ControlTemplate m_defaultRowControlTemplate;
        #endregion Member

        #region Constructors

        public SL3(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;

            m_newRowControlTemplate = _DataGrid.FindResource("NewRow_ControlTemplate") as ControlTemplate;
            if (m_newRowControlTemplate == null)
            {
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");
            }

            _DataGrid2.LoadingRow += DataGrid2_LoadingRow;
            _DataGrid2.UnloadingRow += DataGrid2_UnloadingRow;
            _DataGrid2.RowEditEnding += DataGrid2_RowEditEnding;

            _DataGrid2.PreviewKeyDown += DataGrid2_PreviewKeyDown;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;

            // watch dataContext
            DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(FrameworkElement)).AddValueChanged(this, (sender, e) =>
                                         {
                                             // Runs on each DataContext change; a KeyStoreChanged
                                             // handler is attached only when the new context is an
                                             // SL3Model.
                                             var s3CModel = DataContext as SL3Model;
                                             if (s3CModel != null) 
                                                 s3CModel.KeyStoreChanged += (sender2, e2) =>
                                                     {
                                                         // The key store items already shown are updated in
                                                         // place, property by property, from the event's
                                                         // container, matched by position, rather than being
                                                         // replaced.
                                                         var myNewKeyStoreContainer =
                                                             _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList
                                                                 ();
                                                         var newKeyStoreContainer =
                                                             e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                                                         
                                                         // Lists of different length are not reconciled at
                                                         // all, so the control keeps its old values.
                                                         if (newKeyStoreContainer.Count != myNewKeyStoreContainer.Count)
                                                             return;

                                                         for(int i=0; i<newKeyStoreContainer.Count;i++)
                                                         {
                                                             // Each property is written only when it differs from
                                                             // the incoming value.
                                                             if(!myNewKeyStoreContainer[i].KeyNrAndName.Equals(newKeyStoreContainer[i].KeyNrAndName))
                                                                 myNewKeyStoreContainer[i].KeyNrAndName =
                                                                 newKeyStoreContainer[i].KeyNrAndName;
                                                             if(myNewKeyStoreContainer[i].Va != newKeyStoreContainer[i].Va)
                                                                 myNewKeyStoreContainer[i].Va = newKeyStoreContainer[i].Va;
                                                             if(myNewKeyStoreContainer[i].Vb != newKeyStoreContainer[i].Vb)
                                                                 myNewKeyStoreContainer[i].Vb = newKeyStoreContainer[i].Vb;
                                                             if(myNewKeyStoreContainer[i].Vc != newKeyStoreContainer[i].Vc)
                                                                 myNewKeyStoreContainer[i].Vc = newKeyStoreContainer[i].Vc;
                                                         }
                                                     };
                                         });

            // The pane's content is cleared and then replaced with the text block that
            // NavigatorModule builds from Title.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #endregion Constructors

        #region Properties and Attributes
        public string CommandName
        {
            get { return "Security Level 3"; }
        }

        public DateTime LastActivationTime { get; set; }
        #endregion Properties and Attributes

        #region Methods

        /// <summary>
        /// Copies the first grid's selection into SelectedMifareData. The block-number code
        /// detaches only _DataGrid_SelectionChanged, not this handler, so the model also follows
        /// selections made in code.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var dataContext = DataContext as ISL3Model;
                if (dataContext != null)
                    dataContext.SelectedMifareData = dataGrid.SelectedItems;
            }
        }

        private void DataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var dataContext = DataContext as ISL3Model;
                if (dataContext != null)
                    dataContext.SelectedMifareSpecialData = dataGrid.SelectedItems;
            }
        }

        /// <summary>
        /// The first row to load supplies the default template. Any row holding the placeholder
        /// gets the new-row template and is laid out again at once.
        /// </summary>
        private void DataGrid2_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (m_defaultRowControlTemplate == null)
            {
                m_defaultRowControlTemplate = e.Row.Template;
            }

            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = m_newRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        /// <summary>
        /// Before a placeholder row unloads, its template goes back to the default, so the
        /// container does not keep the new-row look if WPF reuses it for a data row.
        /// </summary>
        private void DataGrid2_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                if (e.Row.Template != m_defaultRowControlTemplate)
                {
                    e.Row.Template = m_defaultRowControlTemplate;
                    e.Row.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// While a new item is being added, resetting the placeholder's template is queued at
        /// ApplicationIdle priority. It then runs after the grid has finished committing and
        /// regenerating rows, not during the edit.
        /// </summary>
        void DataGrid2_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource) as IEditableCollectionView;
            if (view.IsAddingNew)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Windows.Threading.DispatcherOperationCallback(ResetNewItemTemplate), _DataGrid2);
            }
        }

        /// <summary>
        /// Dispatcher callback: takes the last row of _DataGrid2 and gives it the new-row template
        /// if it does not already have it. The argument is ignored, and null is returned because
        /// the callback signature requires a value.
        /// </summary>
        private object ResetNewItemTemplate(object arg)
        {
            var row = _DataGrid2.GetRow(_DataGrid2.Items.Count - 1);
            if (row.Template != m_newRowControlTemplate)
            {
                row.Template = m_newRowControlTemplate;
                row.UpdateLayout();
            }

            return null;
        }

        private void DataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Works on the container of the current item; if no row is realized, the key is left
            // to the grid.
            var row = (DataGridRow)_DataGrid2.ItemContainerGenerator.ContainerFromItem(_DataGrid2.CurrentItem);
            if(row == null) return;
            
            // lösche den im itemsSource, d.h. wenn selecteditems.last = null!, als abbruchkriterium
            if (e.Key == Key.Delete && !row.IsEditing )
            {
                var itemssSource = _DataGrid2.ItemsSource as IList<MifareData>;
                int lastSpecIndex = (sender as DataGrid).SelectedItems.Count - 1;

                // The selection has one more entry than the source list. For example, with 3 items
                // and 4 selected entries, lastSpecIndex is 3, and the entry at index 2 is reset to
                // defaults and dropped from the selection before the grid's own Delete runs on the
                // rest.
                if (itemssSource != null && lastSpecIndex == itemssSource.Count)
                {
                    IList mItemsSource = (sender as DataGrid).SelectedItems;
                    ((MifareData) mItemsSource[lastSpecIndex - 1]).SetDefaultValues();
                    mItemsSource.RemoveAt(lastSpecIndex - 1);
                    e.Handled = false;
                }
                    // prevent from deleting the last item!
                else if (itemssSource != null && itemssSource.Count <= 1)
                    e.Handled = true;
                else
                {
                    // Every source item is selected. For example, 3 items and 3 entries give
                    // lastSpecIndex 2, and the last selected entry is reset and taken out of the
                    // selection, so it survives the deletion with default values. Other partial
                    // selections are deleted by the grid unchanged.
                    if (itemssSource != null && lastSpecIndex == itemssSource.Count - 1)
                    {
                        IList mItemsSource = (sender as DataGrid).SelectedItems;
                        ((MifareData) mItemsSource[lastSpecIndex]).SetDefaultValues();
                        mItemsSource.RemoveAt(lastSpecIndex);
                    }
                }
            }
            else
            {
                // Keys other than Delete, and Delete during an edit, pass on to the grid.
                e.Handled = false;
            }
        }

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;
            if (row.Item == CollectionView.NewItemPlaceholder)
            {
                if (row.Template == m_newRowControlTemplate)
                {
                    // Clicking the placeholder swaps in the default template, makes the row
                    // current, focuses its first cell and calls BeginEdit, so a single click
                    // starts adding a new item.
                    row.Template = m_defaultRowControlTemplate;
                    row.UpdateLayout();
                    
                    _DataGrid2.CurrentItem = row.Item;
                    // get first cell
                    var cell = _DataGrid2.GetCell(_DataGrid2.Items.IndexOf(row.Item), 0);
                    // focus the cell
                    cell.Focus();
                    // begin editing
                    _DataGrid2.BeginEdit();
                }
            }
        }

        private void cmbxBlockNr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmbb = sender as ComboBox;
            if (cmbb != null)
            {
                var mifareTableData = DataContext as ISL3Model;
                if (mifareTableData != null && mifareTableData.MifareData.Count > 0 && cmbb.SelectedValue != null)
                {
                    int blockNr = cmbb.SelectedValue.ToString().StringToInt(MaskType.HexaDecimal);
                    // Only references 0x4000–0x403F and 0x4040–0x404F map to a block; any other
                    // value leaves -1 and nothing is selected.
                    int desiredBlockNr = -1;
                    
                    // Does not take the blockNrs out of the keyDataTable2 descending to find out to what sector the block belongs...(lol) 
                    if (blockNr >= 16384 && blockNr <= 16447)
                    {
                        // Each pair of references covers one 4-block group. For example, 0x4005
                        // (16389) gives 5/2 = 2 by integer division, so block 8. The division is
                        // already integral before the cast, so Truncate changes nothing.
                        double x = Math.Truncate((double) ((blockNr - 16384)/2));
                        desiredBlockNr = (int) (x*4);
                    }
                    else if (blockNr >= 16448 && blockNr <= 16463)
                    {
                        #region desiredBlockNr calc
                        // Pairs from 0x4040 map to 16-block groups starting at block 128. For
                        // example, 0x4043 (16451) gives 3/2 = 1, so block 128 + 16 = 144.
                        double x = Math.Truncate((double) ((blockNr - 16448)/2));
                        desiredBlockNr = 128 + ((int)x)*16;
                        #endregion
                    }

                    if (desiredBlockNr != -1)
                    {
                        // Clearing leaves only the new group selected. This clear still notifies
                        // both selection handlers, because neither has been detached yet.
                        _DataGrid.SelectedItem = null;

                        // block list is ordered by ascending block number: 0,4,... 128, 144 ...
                        for (int i = mifareTableData.MifareData.Count, k = 0; k < i; k++)
                        {
                            // Rows are matched on their Block text, which must equal the
                            // four-digit uppercase hex form; for example, block 144 must read
                            // "0090".
                            if (mifareTableData.MifareData[k].Block.Equals(string.Format("{0:X4}", desiredBlockNr)))
                            {
                                // Detached while rows are added, so the selection changes do not
                                // set the combo box back and re-enter this method.
                                cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                                _DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;
                                if (blockNr >= 16384 && blockNr <= 16447)
                                {
                                    // The group is taken as the 4 or 16 rows starting at index k,
                                    // which relies on the list holding a group's blocks
                                    // consecutively.
                                    for (int j = k; j < k + 4; j++)
                                    {
                                        _DataGrid.SelectedItems.Add(mifareTableData.MifareData[j]);
                                    }
                                }
                                else if (blockNr >= 16448 && blockNr <= 16463)
                                {
                                    for (int j = k; j < k + 16; j++)
                                    {
                                        _DataGrid.SelectedItems.Add(mifareTableData.MifareData[j]);
                                    }
                                }

                                _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                                cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;

                                // Hm...??? Try to scroll, but only 1 block per row! Schade ;)
                                if (_DataGrid.SelectedItems.Count > 0)
                                {
                                    // Scrolling to the last item first means the second, minimal
                                    // scroll comes from below, which tends to leave the group's
                                    // first row at the top of the view.
                                    _DataGrid.ScrollIntoView(_DataGrid.Items[i - 1]);
                                    _DataGrid.UpdateLayout();
                                    _DataGrid.ScrollIntoView(_DataGrid.SelectedItems[0]);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverse mapping from rows to a combo box reference. It reads SelectedMifareData, which
        /// DataGrid_SelectionChanged fills from this grid, and uses only its first entry.
        /// </summary>
        private void _DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmbb = sender as DataGrid;
            if (cmbb != null)
            {
                var mifareTableData = DataContext as ISL3Model;
                if (mifareTableData.SelectedMifareData.Count > 0)
                {
                    // Alle Items mit min Block < 128 zeigen die Block Referenz 0x4000h oder
                    // 0x4004h....

                    var firstSelectedData =
                        mifareTableData.SelectedMifareData.OfType<MifareData>().ElementAt(0);

                    int mifareTableBlock = firstSelectedData.Block.StringToInt(MaskType.HexaDecimal);
                    // Blocks below 128 form 4-block groups whose reference steps by 2 from 0x4000.
                    if (mifareTableBlock < 128)
                    {
                        double x = (mifareTableBlock/4); // ==> 2
                        double xd = Math.Truncate(x); //    ==> 2
                        int blockRefNr = ((int) xd*2); // ==> 4

                        // Both handlers are detached so that setting the value does not re-run the
                        // row selection and replace the user's own selection.
                        cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                        _DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectedValue = "40" + string.Format("{0:X2}", blockRefNr);
                        _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;
                    }
                        // Wenn größer 127, dann zeigen alle Items des Mifare Blocks eine
                        // Block Referenz ab 0x4040
                    else
                    {
                        // From block 128 on, 16-block groups step by 2 from 0x4040. For example,
                        // block 150 gives 22/16 = 1, so blockRefNr is 66, shown as "4042".
                        double x = (mifareTableBlock - 128)/16;
                        int xd = (int) Math.Truncate(x); // --> 0
                        int blockRefNr = 64 + xd*2; // --> 64

                        cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                        _DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectedValue = "40" + string.Format("{0:X2}", blockRefNr);
                        _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;
                    }
                }
            }
        }
        #endregion Methods
    }
}
