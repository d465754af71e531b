/*
 * Code-behind for a document pane with two data grids, a key-store list and two block-number combo
 * boxes, all bound to a view model taken from DataContext. Grid selections are pushed into the
 * view model as they change. A second grid shows a custom template on its new-item placeholder
 * row, restores the default template when the row is unloaded, and swaps templates back when an
 * edit or click adds an item. The two combo boxes and the first grid keep each other in step by
 * converting between block numbers and sector addresses. While one updates the other, the handlers
 * involved are detached to stop them re-triggering each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.PageManager;
using GALRENIA.Resources;
using GALRENIA.Modules.KeyStore;
using Fasterflect;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for SL1_EV1_DOTNET4.xaml
    /// </summary>
    public partial class SL1EV1 : DocumentContent, IMfpCommand, IMfpProductName
    {
        /// <summary>
        /// Fallback returned by CommandName on every page other than the one whose ID is "Plus".
        /// </summary>
        private const string Mfc_Header_Data = "Data Processing";

        private readonly IUnityContainer m_container;
        /// <summary>
        /// Template for the second grid's new-item placeholder row; the constructor throws if it is
        /// not a ControlTemplate, so every handler can rely on it being set.
        /// </summary>
        private ControlTemplate m_newRowControlTemplate = null;
        /// <summary>
        /// Captured from the first row the second grid loads, so placeholder rows can be given
        /// their normal look again later.
        /// </summary>
        private ControlTemplate m_defaultRowControlTemplate = null;

        public SL1EV1(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);
            _DataGrid2.SelectionChanged += new SelectionChangedEventHandler(DataGrid2_SelectionChanged);

            // Looked up through the first grid's resources, though the template is applied only to
            // rows of the second grid.
            m_newRowControlTemplate = _DataGrid.FindResource("NewRow_ControlTemplate") as ControlTemplate;
            if (m_newRowControlTemplate == null)
            {
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");
            }

            // LoadingRow and UnloadingRow work as a pair: one swaps the placeholder row's template
            // in, the other swaps it back.
            _DataGrid2.LoadingRow += DataGrid2_LoadingRow;
            _DataGrid2.UnloadingRow += DataGrid2_UnloadingRow;
            _DataGrid2.RowEditEnding += DataGrid2_RowEditEnding;
            _DataGrid2.PreviewKeyDown += DataGrid2_PreviewKeyDown;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;
            // DataContext has no CLR change event here, so its property descriptor is watched; a
            // KeyStoreChanged handler is added each time DataContext becomes an SL1EV1Model, and
            // nothing is added for other values.
            PropertyDescriptor dataContextProperty = TypeDescriptor.GetProperties(this)["DataContext"];
            dataContextProperty.AddValueChanged(this, (sender, e) => {
                SL1EV1Model model = this.DataContext as SL1EV1Model;
                if (model == null)
                {
                    return;
                }
                // Copies changed values from the event's container onto the items the key-store
                // control already shows, instead of replacing them.
                model.KeyStoreChanged += (sender2, e2) => {
                    var viewModelItems = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                    var keyStoreModelItems = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                    // Items are paired by position, so the update is skipped entirely when the two
                    // lists differ in length.
                    if (keyStoreModelItems.Count != viewModelItems.Count)
                    {
                        return;
                    }

                    for(int i = 0; i < keyStoreModelItems.Count; i++)
                    {
                        // Only values that differ are assigned, so matching items are left
                        // untouched.
                        if (!viewModelItems[i].KeyNrAndName.Equals(keyStoreModelItems[i].KeyNrAndName)){
                            viewModelItems[i].KeyNrAndName = keyStoreModelItems[i].KeyNrAndName;
                        }
                        if (viewModelItems[i].Va != keyStoreModelItems[i].Va)
                        {
                            viewModelItems[i].Va = keyStoreModelItems[i].Va;
                        }
                        if (viewModelItems[i].Vb != keyStoreModelItems[i].Vb)
                        {
                            viewModelItems[i].Vb = keyStoreModelItems[i].Vb;
                        }
                        if (viewModelItems[i].Vc != keyStoreModelItems[i].Vc)
                        {
                            viewModelItems[i].Vc = keyStoreModelItems[i].Vc;
                        }
                    }

                };
            });
            // reset the content of current view
            this.Content = null;
            // Replaces the pane content with a text block built from the Title.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            PageManager.PageManager pageManager = m_container.Resolve<PageManager.PageManager>();
        }

        #region IMfpCommand Members

        public string CommandName
        {
            get
            {
                var pageManager = m_container.Resolve<PageManager.PageManager>();
                // Page IDs are compared ignoring case, so "plus" or "PLUS" also gives the Security
                // Level 1 name.
                if (pageManager.CurrentPage.ID.Equals("Plus", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The returned text keeps its trailing space.
                    return "Security Level 1 ";
                }
                else
                {
                    return Mfc_Header_Data;
                }
            }
        }

        // For the Status bar updater
        public DateTime LastActivationTime { get; set; }

        // End of status bar updater members

        #endregion

        #region IMfpProductName Members

        public string ProductName
        {
            get { return "MFP EV1"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Receive selections in the datagrid view.
        /// Datagrid view do not expose the selected items in the proper manner.
        /// Selection changed needs to be monitored and natified to the viewmodel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var viewModel = this.DataContext as ISL1EV1Model;
                if (viewModel != null)
                {
                    // Hands over the grid's live SelectedItems list, not a copy, so the view model
                    // sees later selection changes through the same reference.
                    viewModel.SelectedMifareClassicData = dataGrid.SelectedItems;
                }
            }
        }
        private void DataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var viewModel = this.DataContext as ISL1EV1Model;
                if (viewModel != null)
                {
                    // Same hand-over as for the first grid, but into SelectedMifareSpecialData.
                    viewModel.SelectedMifareSpecialData = dataGrid.SelectedItems;
                }
            }
        }

        private void DataGrid2_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Only the first loaded row's template is kept, and it is taken before any swap below,
            // so it is the grid's normal row template.
            if (m_defaultRowControlTemplate == null)
            {
                m_defaultRowControlTemplate = e.Row.Template;
            }

            // Only the new-item placeholder row gets the special template; UpdateLayout makes the
            // swap show at once.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = m_newRowControlTemplate;

                e.Row.UpdateLayout();
            }
        }

        private void DataGrid2_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Restores the normal template on a placeholder row that is unloaded, so a reused row
            // container does not keep the placeholder look.
            if ((e.Row.Item == CollectionView.NewItemPlaceholder) && (e.Row.Template != m_defaultRowControlTemplate))
            {
                e.Row.Template = m_defaultRowControlTemplate;

                e.Row.UpdateLayout();
            }
        }

        private void DataGrid2_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var currentView = CollectionViewSource.GetDefaultView(((DataGrid)sender).ItemsSource) as IEditableCollectionView;

            // A new item is being committed and a fresh placeholder row will follow; the template
            // reset is queued at ApplicationIdle so it runs after the grid has built that row.
            if (currentView.IsAddingNew)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(ResetNewItemTemplate), _DataGrid2);
            }
        }

        #region ResetNewItemTemplate

        private object ResetNewItemTemplate(object arg)
        {
            // The placeholder is the last item, so the last row is taken as the one to re-style.
            DataGridRow row = DataGridHelpers.GetRow(_DataGrid2, _DataGrid2.Items.Count - 1);

            if (row.Template != m_newRowControlTemplate)
            {
                row.Template = m_newRowControlTemplate;

                row.UpdateLayout();
            }

            // DispatcherOperationCallback needs a return value; the result is not used.
            return null;
        }

        #endregion

        private void DataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With no row container for the current item there is nothing to check, and the key is
            // left to the grid.
            DataGridRow row = (DataGridRow)_DataGrid2.ItemContainerGenerator.ContainerFromItem(_DataGrid2.CurrentItem);
            if (row == null) return;
            if (e.Key == Key.Delete && (!row.IsEditing))
            {
                var c = _DataGrid2.ItemsSource as IList<MifareData>;
                // curIndex is one less than the number of selected items, and the branches below
                // compare it with the item count of the bound list.
                var curIndex = (sender as DataGrid).SelectedItems.Count - 1;
                // One more item is selected than the list holds; the last real selected entry is
                // reset to defaults and taken out of the selection, and the key is left unhandled
                // so the grid deletes the rest.
                if (c != null && curIndex == c.Count)
                {
                    var dataList = (sender as DataGrid).SelectedItems;
                    //set default values
                    (dataList[curIndex - 1] as MifareData).SetDefaultValues();
                    //remove and reset index
                    dataList.RemoveAt(curIndex - 1);
                    e.Handled = false;
                    return;
                }
                else if (c != null && c.Count <= 1)
                {
                    e.Handled = true;
                    return;
                }
                else if (c != null && curIndex == c.Count - 1)
                {
                    var dataList = (sender as DataGrid).SelectedItems;
                    //set default values
                    (dataList[curIndex] as MifareData).SetDefaultValues();
                    //remove and reset index
                    dataList.RemoveAt(curIndex);
                    return;
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Clicking a placeholder row that shows the new-row template turns it back into a normal
        /// row, makes it current, focuses its first cell and starts editing, which begins adding a
        /// new item.
        /// </summary>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;

            if ((row.Item == CollectionView.NewItemPlaceholder) && (row.Template == m_newRowControlTemplate))
            {
                row.Template = m_defaultRowControlTemplate;

                row.UpdateLayout();

                _DataGrid2.CurrentItem = row.Item;

                // Column 0 is the cell that gets focus, so editing starts in the first column.
                DataGridCell cell = DataGridHelpers.GetCell(_DataGrid2, _DataGrid2.Items.IndexOf(row.Item), 0);

                cell.Focus();

                _DataGrid2.BeginEdit();
            }
        }
        #endregion

        private void cmbxBlockNr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            if (cbx != null)
            {
                var viewModel = this.DataContext as ISL1EV1Model;
                // Rows are compared with the selected value as strings, so the selected value must
                // use the same text form as the rows' Block values.
                if (viewModel != null && viewModel.MifareClassicData.Count > 0)
                {                    
                    foreach (var comboItem in viewModel.MifareClassicData)
                    {
                        // Rows are only matched when the combo has a selected value.
                        if (cbx.SelectedValue != null && comboItem.Block.Equals(cbx.SelectedValue.ToString()))
                        {
                            // Only the first matching row is selected and scrolled into view.
                            _DataGrid.SelectedItem = comboItem;                            
                            _DataGrid.ScrollIntoView(comboItem);
                            break;
                        }
                    }
                }
            }

        }

        private void cmbxBlockNr_Mfp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            if (cbx != null)
            {
                var viewModel = this.DataContext as ISL1EV1Model;
                if (viewModel != null && viewModel.MifareClassicData.Count > 0 && cbx.SelectedValue != null)
                {
                    // The selected value is read as hex and mapped to the block number of the
                    // first block in its sector.
                    var sectorAdress = HexStringConverter.StringToInt(cbx.SelectedValue.ToString(), MaskType.HEX);
                    int selectedAddr = -1;
                    
                    //account for addr of sector trailers
                    
                    //sector 0-31
                    if(sectorAdress >= 0x4000 && sectorAdress <= 0x403F)
                    {
                        // The division is integer division done before the cast, so odd addresses
                        // round down: 0x4006 and 0x4007 both give 3, so selectedAddr is 12.
                        double div = Math.Truncate((double)((sectorAdress - 0x4000) / 2));
                        selectedAddr = (int)div * 4;
                    }
                    //sector 32-39
                    else if (sectorAdress >= 0x4040 && sectorAdress <= 0x404F)
                    {
                        double div = Math.Truncate((double)((sectorAdress - 0x4040) / 2));
                        // Each even address in this range is one 16-block sector from block 128
                        // on: 0x4042 gives 1, so selectedAddr is 128 + 16 = 144.
                        selectedAddr = 128 + (int)div  * 16;
                    }
                    
                    // Values outside both ranges leave -1, and nothing is selected.
                    if (selectedAddr != -1)
                    {
                        // Clearing the selection first means only the chosen sector remains
                        // selected.
                        _DataGrid.SelectedItem = null;
                        //get one object of current sector
                        for (int i = 0, count = viewModel.MifareClassicData.Count; i < count; i++)
                        {
                            // Blocks are matched as four uppercase hex digits, so block 12 must
                            // appear as "000C" and block 144 as "0090".
                            if (viewModel.MifareClassicData[i].Block.Equals(string.Format("{0:X4}", selectedAddr)))
                            {
                                //unregistered events
                                cmbxBlockNr_MFP.SelectionChanged -= this.cmbxBlockNr_Mfp_SelectionChanged;
                                // Adding rows to SelectedItems raises SelectionChanged; with both
                                // handlers detached, the grid cannot set the combo box and the
                                // combo box cannot re-enter this method.
                                _DataGrid.SelectionChanged -= this._DataGrid_SelectionChanged;
                                //go through sector                    
                                if (sectorAdress >= 0x4000 && sectorAdress <= 0x403F)
                                {
                                    // A sector here is 4 rows from index i on, so the list must
                                    // hold them all.
                                    for (int j = i; j < i + 4; j++)
                                    {
                                        _DataGrid.SelectedItems.Add(viewModel.MifareClassicData[j]);
                                    }
                                }
                                else if (sectorAdress >= 0x4040 && sectorAdress <= 0x404F)
                                {
                                    // A sector here is 16 rows from index i on, so the list must
                                    // hold them all.
                                    for (int j = i; j < i + 16; j++)
                                    {
                                        _DataGrid.SelectedItems.Add(viewModel.MifareClassicData[j]);
                                    }
                                }

                                //re-register events
                                _DataGrid.SelectionChanged += this._DataGrid_SelectionChanged;
                                cmbxBlockNr_MFP.SelectionChanged += this.cmbxBlockNr_Mfp_SelectionChanged;
                                //scrolling MUST occur after events have been re-registered else infinite loop will occur
                                if (_DataGrid.SelectedItems.Count > 0)
                                {
                                    // Scrolling to the last item first means the next
                                    // ScrollIntoView moves up to the sector's first selected row.
                                    _DataGrid.ScrollIntoView(_DataGrid.Items[count-1]);
                                    _DataGrid.UpdateLayout();
                                    _DataGrid.ScrollIntoView(_DataGrid.SelectedItems[0]);
                                }
                                // Only the first block that matches the sector start is used.
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void _DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                var viewModel = this.DataContext as ISL1EV1Model;
                // Reads the selection the view model holds, not the grid's argument; an empty
                // selection leaves the combo box alone.
                if (viewModel.SelectedMifareClassicData.Count > 0)
                {
                    // Only the first selected item decides the sector.
                    var dataItem = (viewModel.SelectedMifareClassicData.OfType<MifareData>()).ElementAt(0);

                    var dataAsInt = HexStringConverter.StringToInt(dataItem.Block, MaskType.HEX);
                    
                    if (dataAsInt < 128) {
                        // For blocks below 128, sectors have 4 blocks and sector n is shown as
                        // 0x4000 + 2n: block 13 gives 3, so val is 6 and "4006" is selected.
                        var d = (double)dataAsInt / 4;
                        var nearestInt = (int)Math.Truncate(d);

                        int val = nearestInt * 2;

                        // The combo box is set with both handlers detached, so this change does
                        // not re-run the sector selection above.
                        cmbxBlockNr_MFP.SelectionChanged -= this.cmbxBlockNr_Mfp_SelectionChanged;
                        _DataGrid.SelectionChanged -= this._DataGrid_SelectionChanged;
                        cmbxBlockNr_MFP.SelectedValue = "40" + string.Format("{0:X2}", val);
                        _DataGrid.SelectionChanged += this._DataGrid_SelectionChanged;
                        cmbxBlockNr_MFP.SelectionChanged += this.cmbxBlockNr_Mfp_SelectionChanged;
                    }
                    else
                    {
                        // Integer division happens before the value reaches the double, so block
                        // 144 gives (144 - 128) / 16 = 1 and val 0x42, which selects "4042".
                        double d = (dataAsInt - 128) / 16;
                        var nearestInt = (int)Math.Truncate(d);
                        var val = 0x40 + (nearestInt * 2);
                        cmbxBlockNr_MFP.SelectionChanged -= this.cmbxBlockNr_Mfp_SelectionChanged;
                        _DataGrid.SelectionChanged -= this._DataGrid_SelectionChanged;
                        cmbxBlockNr_MFP.SelectedValue = "40" + string.Format("{0:X2}", val);
                        _DataGrid.SelectionChanged += this._DataGrid_SelectionChanged;
                        cmbxBlockNr_MFP.SelectionChanged += this.cmbxBlockNr_Mfp_SelectionChanged;
                    }
                }
            }
        }

        private void cboCommitReaderId_LostFocus(object sender, RoutedEventArgs e)
        {
            
            // The commit button is enabled only when the text is exactly 32 characters long; any
            // other length, including empty, disables it.
            if (cboCommitReaderId.Text.Length == 32)
            {
                btnCommitReaderID.IsEnabled = true;
            }
            else
            {
                btnCommitReaderID.IsEnabled = false;
            }

        }
    }
}
