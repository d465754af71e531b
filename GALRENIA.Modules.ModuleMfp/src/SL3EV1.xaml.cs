using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;
using System.ComponentModel;
using System.Windows.Data;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

namespace GALRENIA.Modules.ModuleMfp {
    //###################################################################################
    /// <summary>Interaction logic for SL3EV1.xaml</summary>
    public partial class SL3EV1 : DocumentContent, IMfpCommand, IMfpProductName {
        
        private readonly IUnityContainer m_container;
        private ControlTemplate m_newRowControlTemplate;
        //The ControlTemplate stored here is ALWAYS referring to the NON-NewItemRow style.
        //It is asigned back to the Row when it ISN't the new row to be editted.
        private ControlTemplate m_defaultRowControlTemplate;
        
        public string CommandName {
            get { return "Security Level 3 "; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName {
            get { return "MFP EV1"; }
        }

        //-----------------------------------------------------------------------------------
        /// <summary>C'tor for SL3EV1 command for Mifare EV1 (MFP)</summary>
        public SL3EV1(IUnityContainer container) {

            InitializeComponent();
            m_container = container;

            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;

            // Get existing 'NewRow_ControlTemplate' from whichever Resource file its declared in.
            m_newRowControlTemplate = (ControlTemplate)_DataGrid.FindResource("NewRow_ControlTemplate");
            // FindResource throws when the key is missing, so this check only runs if the resource
            // exists but is null.
            if (m_newRowControlTemplate == null) {
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");
            }
            //--------- Handles the rows asigned back with our template every time we add a new item.
            _DataGrid2.LoadingRow += DataGrid2_LoadingRow;
            //------------ Intercepts the Row items on their way out.
            _DataGrid2.UnloadingRow += DataGrid2_UnloadingRow;
            //---------------------- Final hook to us after the Edit to the Database is done.
            _DataGrid2.RowEditEnding += DataGrid2_RowEditEnding;
            //------------------------------ Assign an event handler for the Keyboard.
            _DataGrid2.PreviewKeyDown += DataGrid2_PreviewKeyDown;

            // This handler is also attached a few lines above, so it runs twice for each selection
            // change.
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;

            #region Key store synchronization
            // Each time the DataContext changes to an SL3EV1Model, a new KeyStoreChanged handler
            // is added; earlier models keep theirs.
            TypeDescriptor.GetProperties(this)["DataContext"]
                .AddValueChanged(this, (sender, e) => {
                    SL3EV1Model sl3ev1Model = this.DataContext as SL3EV1Model;
                    if (sl3ev1Model == null)
                        return;
                    sl3ev1Model.KeyStoreChanged += ((sender2, e2) => {
                        List<KeyStoreSWModel> myKeyStore = _KeyStoreCtrl.Items.OfType<KeyStoreSWModel>().ToList();
                        List<KeyStoreSWModel> newKeyStoreValues3 = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                        // Entries are matched by position, so a store whose length changed is not
                        // synced at all.
                        if (newKeyStoreValues3.Count != myKeyStore.Count)
                            return;
                        for (int i = 0; i < newKeyStoreValues3.Count; i++) {
                            // Each field is written only when it differs, so unchanged entries
                            // raise no change notifications.
                            if (!myKeyStore[i].KeyNrAndName.Equals(newKeyStoreValues3[i].KeyNrAndName)) {
                                myKeyStore[i].KeyNrAndName = newKeyStoreValues3[i].KeyNrAndName;
                            }

                            if (myKeyStore[i].Va != newKeyStoreValues3[i].Va) {
                                myKeyStore[i].Va = newKeyStoreValues3[i].Va;
                            }

                            if (myKeyStore[i].Vb != newKeyStoreValues3[i].Vb) {
                                myKeyStore[i].Vb = newKeyStoreValues3[i].Vb;
                            }

                            if (myKeyStore[i].Vc != newKeyStoreValues3[i].Vc) {
                                myKeyStore[i].Vc = newKeyStoreValues3[i].Vc;
                            }
                        }
                    });

                });
            #endregion

            // Don't bind content to a textblock in xaml because it will be bound normally and will then not refresh
            // Therefore ... resetting it to nothing, refreshes the page again
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }
        #region DataGrid selection bindings
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null) {
                ISL3EV1Model myDataContext = this.DataContext as ISL3EV1Model;
                if (myDataContext != null) {
                    myDataContext.SelectedMifareData = dataGrid.SelectedItems; //binding for ViewModel
                }
            }
        }
        private void DataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null) {
                ISL3EV1Model myDataContext = this.DataContext as ISL3EV1Model;
                if (myDataContext != null) {
                    myDataContext.SelectedMifareSpecialData = dataGrid.SelectedItems; //binding for ViewModel
                }
            }
        }
        #endregion

        #region DataGrid2 Editable new row routines (for reads)

        // Whenever a new DataGridRow is loaded in this instance of the DataGrid2 (such as when we call Items.Add()),
        // it is given our original NewRow_ControlTemplate
        private void DataGrid2_LoadingRow(object sender, DataGridRowEventArgs e) {
            // The first row ever loaded supplies the normal template; that row must not be the
            // placeholder yet, or the new-row template would be kept as the default.
            if (m_defaultRowControlTemplate == null) {
                m_defaultRowControlTemplate = e.Row.Template;
            }

            // Only the placeholder row gets the new-row template; UpdateLayout applies the swap at
            // once.
            if (e.Row.Item == CollectionView.NewItemPlaceholder) {
                e.Row.Template = m_newRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        // Intercept the row as it is unloaded and re-asign the original Control_Template
        private void DataGrid2_UnloadingRow(object sender, DataGridRowEventArgs e) {
            // Recycled containers would otherwise keep the new-row template when reused for a real
            // item.
            if (e.Row.Item == CollectionView.NewItemPlaceholder && m_defaultRowControlTemplate != e.Row.Template) {

                e.Row.Template = m_defaultRowControlTemplate;
                e.Row.UpdateLayout();
            }

        }

        // Set the new Row back to the NewRow template after we add it.
        private void DataGrid2_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e) {

            // Throws if the grid has no ItemsSource or its default view is not editable, since the
            // casts are not checked.
            IEditableCollectionView items = System.Windows.Data.CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource) as IEditableCollectionView;
            // If a new row has been added, we need to reset the Template back to the way it was.
            if (items.IsAddingNew) {
                // Deferred to ApplicationIdle so the new placeholder row exists by the time the
                // template is reset; BeginInvoke returns at once and runs it after the commit.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (System.Windows.Threading.DispatcherOperationCallback)this.ResetNewItemTemplate, this._DataGrid2);
            }
        }

        // Replace the NewItemTemplate (which is applied automatically) with our own NewItemTemplate
        // Where we define everything we can edit in the NewItemTemplate, they will be read-only in the actual template
        private object ResetNewItemTemplate(object arg) {
            // Assumes the placeholder is the last item in the grid; GetRow may give null if that
            // row has not been generated, and the cast does not check it.
            DataGridRow row = (DataGridRow)GALRENIA.Modules.ControlsAndUtilities.Utilities.DataGridHelpers.GetRow(this._DataGrid2, this._DataGrid2.Items.Count - 1);
            if (row.Template != m_newRowControlTemplate) {
                row.Template = m_newRowControlTemplate;
                row.UpdateLayout();
            }
            return null;
        }

        /// <summary>
        /// Event to suppress DataRowGrid2 DeleteKey event wenn new row template is selected
        /// </summary>
        private void DataGrid2_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Delete is only handled when the current item has a row container; otherwise the key
            // passes through unchanged.
            DataGridRow dgr = (DataGridRow)this._DataGrid2.ItemContainerGenerator.ContainerFromItem(_DataGrid2.CurrentItem);
            if (dgr == null) return;
            
            if (e.Key == Key.Delete && !dgr.IsEditing) {       // Check Focus & key

                IList<MifareData> lstMdata = this._DataGrid2.ItemsSource as IList<MifareData>;
                int lastElementNr = ((DataGrid)sender).SelectedItems.Count - 1;
                // When user selected NewItemPlaceholer then reset the values of the previous used line
                if (lstMdata != null && lastElementNr == lstMdata.Count) {
                    IList mi = ((DataGrid)sender).SelectedItems;
                    ((MifareData)mi[(lastElementNr - 1)]).SetDefaultValues();
                    mi.RemoveAt(lastElementNr - 1);
                    e.Handled = false;
                }
                // Dont remove last line ( only one is everytime visible )
                else if (lstMdata != null && lstMdata.Count <= 1) {
                    e.Handled = true;
                }
                // When user selects an existing line (no NewItemPlaceholer) then reset the
                // selected line 
                else if (lstMdata != null && lastElementNr == lstMdata.Count - 1) {                    
                    IList mi = ((DataGrid)sender).SelectedItems;
                    ((MifareData)mi[lastElementNr]).SetDefaultValues();
                    mi.RemoveAt(lastElementNr);
                }
            }
            else {
                e.Handled = false;
            }
        }
        #endregion

        #region DataGrid2 Functions
        // Since we have intercepted the Buttonbar from begin visible on the newrow,
        // we do need this functionality to start the BeginEdit().
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DataGridRow dataGridRow = sender as DataGridRow;
            // Only a click on the placeholder still showing the new-row template starts editing;
            // other rows keep normal click behaviour.
            if (dataGridRow.Item == CollectionView.NewItemPlaceholder
                && dataGridRow.Template == m_newRowControlTemplate) {
                // Assign it back to regular template before we BeginEdit()
                dataGridRow.Template = m_defaultRowControlTemplate;
                dataGridRow.UpdateLayout();

                this._DataGrid2.CurrentItem = dataGridRow.Item;

                // Get first cell in the Row and give it focus
                DataGridCell gridCell = GALRENIA.Modules.ControlsAndUtilities.Utilities.DataGridHelpers.GetCell(this._DataGrid2,
                                   this._DataGrid2.Items.IndexOf(dataGridRow.Item), 0);
                // Focus on the first cell makes BeginEdit act on that cell rather than a cell left
                // current elsewhere.
                gridCell.Focus();
                this._DataGrid2.BeginEdit();
            }
        }
        #endregion

        //-----------------------------------------------------------------------------------
        /// <summary>
        /// Selection of dataGrid when FA has been selected (ComboBox) this value is selected
        /// in the dataGrid
        /// </summary>
        private void cmbxBlockNr_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cmbx = sender as ComboBox;
            if (cmbx != null) {
                ISL3EV1Model myDataContext = this.DataContext as ISL3EV1Model;
                if (myDataContext != null && myDataContext.MifareData.Count > 0 && cmbx.SelectedValue != null) {
                    int selValue = HexStringConverter.StringToInt(cmbx.SelectedValue.ToString(), MaskType.Hex);
                    int selectBlock = -1;
                    // Addresses 0x4000..0x403F map two per sector onto 4-block sectors, e.g.
                    // 0x4006 gives (6/2)*4 = block 12. Integer division runs before the cast, so
                    // Truncate has nothing left to cut.
                    if (selValue >= 0x4000 && selValue <= 0x403F) {
                        double tempValue = Math.Truncate((Double)((selValue - 0x4000) / 2));
                        selectBlock = ((int)tempValue) * 4;                        
                    }
                    else if (selValue >= 0x4040 && selValue <= 0x404F) {
                        double tempValue = Math.Truncate((Double)((selValue - 0x4040) / 2));
                        selectBlock = 0x80 + ((int)tempValue) * 16;
                    }

                    // Find row and select it 
                    if (selectBlock != -1) {
                        //deselect all items
                        this._DataGrid.SelectedItem = null;                        
                        // i holds the row count and val the index; the first row whose Block text
                        // equals the start block as four upper-case hex digits wins.
                        for(int i = myDataContext.MifareData.Count, val = 0; val < i; val++){
                            if (myDataContext.MifareData[val].Block.Equals(String.Format("{0:X4}", selectBlock))) {
                                // Both handlers are detached while rows are added, so selecting
                                // rows here does not write the combo box back and loop between the
                                // two handlers.
                                cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                                this._DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;
                                //select all items in range
                                if (selValue >= 0x4000 && selValue <= 0x403F) {
                                    // Assumes the four (or sixteen) rows of a sector follow the
                                    // start row in order; fewer rows after it would index past the
                                    // end of MifareData.
                                    for (int j = val; j < val + 4; j++) {
                                        this._DataGrid.SelectedItems.Add(myDataContext.MifareData[j]);
                                    }
                                }
                                else if (selValue >= 0x4040 && selValue <= 0x404F) {
                                    for (int j = val; j < val + 16; j++) {
                                        this._DataGrid.SelectedItems.Add(myDataContext.MifareData[j]);
                                    }
                                }
                                this._DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                                cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;    

                                if(this._DataGrid.SelectedItems.Count > 0)
                                {
                                    // Scrolling to the last row first and then to the first
                                    // selected row leaves the sector near the top of the view
                                    // instead of the bottom.
                                    this._DataGrid.ScrollIntoView(this._DataGrid.Items[i - 1]);
                                    this._DataGrid.UpdateLayout();
                                    this._DataGrid.ScrollIntoView(this._DataGrid.SelectedItems[0]);
                                }

                                break;
                            }
                        }
                    }

                }
            }
        }
        //-----------------------------------------------------------------------------------
        /// <summary>
        /// Select comboBox item depends on selected value in dataGrid
        /// </summary>
        private void _DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            DataGrid myGrid = sender as DataGrid;
            if (myGrid != null) {
                ISL3EV1Model myDataContext = this.DataContext as ISL3EV1Model;
                // Only the first selected row decides the combo value, so a selection spanning
                // several sectors shows the sector of that first row.
                if (myDataContext.SelectedMifareData.Count > 0) {
                    MifareData md = myDataContext.SelectedMifareData.OfType<MifareData>().ElementAt(0);
                    int blockNr = HexStringConverter.StringToInt(md.Block, MaskType.Hex);
                    // Reverse of the combo mapping: block 12 gives 12/4 = 3, times 2 = 6, so the
                    // value is "4006"; block 0x90 gives (0x10/16) = 1, 0x40 + 2 = 0x42, so "4042".
                    if (blockNr < 0x80) {
                        double tempValue = (blockNr) / 4;
                        int tmp = (int)Math.Truncate(tempValue);
                        int tmp2 = tmp * 2;

                        //CMBX event will be executed too
                        cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                        this._DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;
                        // The value is built as "40" plus two hex digits to match the combo item
                        // text; it always lands on the even address of each pair.
                        cmbxBlockNr.SelectedValue = "40" + String.Format("{0:X2}", tmp2);
                        this._DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;    
                    }
                    else {
                        double tempValue = (blockNr - 0x80) / 16;
                        int tmp = (int)Math.Truncate(tempValue);
                        int tmp2 = 0x40 + tmp * 2;

                        //CMBX event will be executed too
                        cmbxBlockNr.SelectionChanged -= cmbxBlockNr_SelectionChanged;
                        this._DataGrid.SelectionChanged -= _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectedValue = "40" + String.Format("{0:X2}", tmp2);
                        this._DataGrid.SelectionChanged += _DataGrid_SelectionChanged;
                        cmbxBlockNr.SelectionChanged += cmbxBlockNr_SelectionChanged;    
                    }
                }
            }
        }

        private void cboCommitReaderId_LostFocus(Object sender, RoutedEventArgs e) {
            // The commit button is enabled only when the reader ID text is exactly 32 characters
            // long; any other length disables it again.
            if (this.cboCommitReaderId.Text.Length == 32) this.btnCommitReaderID.IsEnabled = true;
            else this.btnCommitReaderID.IsEnabled = false;
        }
    }
}
