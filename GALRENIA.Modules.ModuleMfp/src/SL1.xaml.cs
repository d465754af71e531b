/*
 * Code-behind for a docked document view with two data grids and a key store control, all bound to
 * a model taken from DataContext, whose layout changes with the current page. The constructor
 * wires the grid events and loads a new-row control template from resources. Whenever DataContext
 * changes, it subscribes to the model's KeyStoreChanged event so the keys shown in _KeyStoreCtrl
 * are updated in place. OnApplyTemplate runs after construction, resolves PageManager from the
 * Unity container, and hides or moves controls for the "Classic" or "Plus" page. The _DataGrid2
 * handlers swap row templates so the new-item placeholder row looks different, and restore the
 * default template when the row unloads or editing starts there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using AvalonDock;
using System.Windows.Controls.Primitives;
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for SL1.xaml
    /// </summary>
    public partial class SL1 : DocumentContent, IMfpCommand
    {
        /// <summary>
        /// Becomes the Title on the "Classic" page, and is what CommandName returns for any page
        /// other than "Plus".
        /// </summary>
        private const string Mfc_Header_Data = @"Data Processing";
        /// <summary>
        /// Kept from the constructor; PageManager is resolved from it each time the page ID is
        /// needed, so each check sees the page current at that moment.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Loaded once from _DataGrid's resources and put on _DataGrid2's new-item placeholder row.
        /// </summary>
        private ControlTemplate m_newRowControlTemplate;
        /// <summary>
        /// Captured lazily from the first row that _DataGrid2 loads, before any swap, so the
        /// placeholder row can get its normal template back later.
        /// </summary>
        private ControlTemplate m_defaultRowControlTemplate;

        public SL1(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            
            // _DataGrid selection feeds the SL1 model interface; _DataGrid2 selection feeds the
            // SL3 model interface.
            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);
            _DataGrid2.SelectionChanged += new SelectionChangedEventHandler(DataGrid2_SelectionChanged);

            // FindResource throws if the key is missing, so the null check below catches a
            // resource that exists but is not a ControlTemplate.
            m_newRowControlTemplate = _DataGrid.FindResource("NewRow_ControlTemplate") as ControlTemplate;
            if (m_newRowControlTemplate == null)
            {
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");
            }

            _DataGrid2.LoadingRow += new EventHandler<DataGridRowEventArgs>(DataGrid2_LoadingRow);
            _DataGrid2.UnloadingRow += new EventHandler<DataGridRowEventArgs>(DataGrid2_UnloadingRow);
            _DataGrid2.RowEditEnding += new EventHandler<DataGridRowEditEndingEventArgs>(DataGrid2_RowEditEnding);
            _DataGrid2.PreviewKeyDown += new KeyEventHandler(DataGrid2_PreviewKeyDown);
            _DataGrid2.SelectionChanged += new SelectionChangedEventHandler(DataGrid2_SelectionChanged);
            // Runs on every DataContext change; each new SL1Model that is assigned gets its own
            // KeyStoreChanged handler.
            DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(SL1)).AddValueChanged(this, delegate
                            {
                                SL1Model model = DataContext as SL1Model;
                                if (model == null)
                                {
                                    return;
                                }

                                model.KeyStoreChanged += (sender, e) =>
                                {
                                    // Both lists keep only KeyStoreSWModel items: what the control
                                    // shows now and what the event's container holds.
                                    List<GALRENIA.Modules.KeyStore.KeyStoreSWModel> swkeys = _KeyStoreCtrl.Items.OfType<GALRENIA.Modules.KeyStore.KeyStoreSWModel>().ToList();
                                    List<GALRENIA.Modules.KeyStore.KeyStoreSWModel> mfkeys = e.KeyStoreContainer.OfType<GALRENIA.Modules.KeyStore.KeyStoreSWModel>().ToList();

                                    // Keys are matched by index, so when the counts differ nothing
                                    // is synced.
                                    if (mfkeys.Count != swkeys.Count)
                                    {
                                        return;
                                    }

                                    // The order is not going to change if there are as many keys
                                    for (int i = 0; i < mfkeys.Count; i++)
                                    {
                                        
                                        // Each property is written only when it differs; e.g. if
                                        // only Vb differs at index 2, swkeys[2].Vb is the only
                                        // assignment made.
                                        if(!swkeys[i].KeyNrAndName.Equals(mfkeys[i].KeyNrAndName))
                                        {
                                            swkeys[i].KeyNrAndName = mfkeys[i].KeyNrAndName;
                                        }

                                        if (swkeys[i].Va != mfkeys[i].Va)
                                        {
                                            swkeys[i].Va = mfkeys[i].Va;
                                        }

                                        if (swkeys[i].Vb != mfkeys[i].Vb)
                                        {
                                            swkeys[i].Vb = mfkeys[i].Vb;
                                        }

                                        if (swkeys[i].Vc != mfkeys[i].Vc)
                                        {
                                            swkeys[i].Vc = mfkeys[i].Vc; 
                                        }
                                    }
                                };
                            });

            // For the "Plus" module the designed content is replaced by a text block that
            // NavigatorModule builds from Title.
            if (NavigatorModule.moduleName.Equals("Plus"))
            {
                Content = null;
                Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The page is checked here rather than in the constructor; it runs after construction,
            // once the template is applied.
            PageManager.PageManager manager = m_container.Resolve<PageManager.PageManager>();
            // The "Classic" layout hides the authentication, PCD capability, diversification and
            // hardware key controls and compacts groupBox1. Later Margin and Height assignments
            // replace earlier ones, so btnMFAuth ends at (7,64), button2 at (7,93) and groupBox1
            // at 140.
            if (manager.CurrentPage.ID.Equals("Classic", StringComparison.InvariantCultureIgnoreCase))
            {
                btnFollowAuth.Visibility = Visibility.Hidden;
                layer4Box.Visibility = Visibility.Hidden;
                btnResetAuth.Visibility = Visibility.Hidden; 
                _BlockKeyNoLabel.Content = "BlockNo"; 
                _PcdCaps.Visibility = Visibility.Hidden;
                _PcdCaps_Label.Visibility = Visibility.Hidden;
                _UsePcdCaps_Label.Visibility = Visibility.Hidden;
                cbDiversifyAuth.Visibility = Visibility.Hidden;
                cmbxDivInp.Visibility = Visibility.Hidden;
                btnFirstAuth.Visibility = Visibility.Hidden; 
                groupBox5.Visibility = Visibility.Hidden;
                expKeyBlkDes.Visibility = Visibility.Hidden;
                firstAuthToolTip.Visibility = Visibility.Hidden;
                followAuthToolTip.Visibility = Visibility.Hidden;
                this.Title = Mfc_Header_Data;
                groupBox1.Height = 165;
                btnMFAuth.Margin = new Thickness(6, 89, 0, 0);
                button2.Margin = new Thickness(6, 114, 0, 0);
                label8.Visibility = Visibility.Hidden;
                HW_KeyNo.Visibility = Visibility.Hidden;
                label_HWKeyVer.Visibility = Visibility.Hidden;
                HW_KeyVer.Visibility = Visibility.Hidden;
                label1.Margin = new Thickness(104, 1, 0, 0);
                _KeyStoreCtrl.Margin = new Thickness(104, 21, 97, 0);
                btnMFAuth.Margin = new Thickness(7, 64, 0, 0);
                button2.Margin = new Thickness(7, 93, 0, 0);
                _KeyStoreCtrl.IsEnabled = true;
                groupBox1.Height = 140;
                MFCSlider.Visibility = Visibility.Hidden;
                labelHW.Visibility = Visibility.Hidden;
                labelSW.Visibility = Visibility.Hidden;
                SL1Model model = DataContext as SL1Model;
                // ToList builds a new list, so the Remove calls below act on it; e.g. an entry
                // five characters long is dropped by the filter.
                model.MifareBlockList = model.MifareBlockList.Where(item => item.Length <= 4).ToList();
                model.MifareBlockList.Remove("9000");
                model.MifareBlockList.Remove("9001");
                model.MifareBlockList.Remove("9002");
                model.MifareBlockList.Remove("9003");
                model.MifareBlockList.Remove("9004");
            }
            else if (manager.CurrentPage.ID.Equals("Plus", StringComparison.InvariantCultureIgnoreCase))
            {
                // The "Plus" layout only hides groupBox0, btnMfcPerso and comboBox0.
                groupBox0.Visibility = Visibility.Hidden;
                btnMfcPerso.Visibility = Visibility.Hidden;
                comboBox0.Visibility = Visibility.Hidden;
            }
        }
        public string CommandName
        {
            get
            {
                // Resolved on every get, so the name follows the current page: "Plus" gives
                // "Security Level 1", and any other page gives the header.
                PageManager.PageManager manager = m_container.Resolve<PageManager.PageManager>();
                if (manager.CurrentPage.ID.Equals("Plus", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "Security Level 1";
                }
                else
                {
                    return Mfc_Header_Data;
                }
            }
        }
        public DateTime LastActivationTime
        {
            get;
            set;
        }

        /// <summary>
        /// Hands the model the grid's SelectedItems collection itself, not a copy; nothing happens
        /// if DataContext is not an ISL1Model.
        /// </summary>
        void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                ISL1Model sl1Model = DataContext as ISL1Model;
                if (sl1Model != null)
                {
                    sl1Model.SelectedMifareClassicData = grid.SelectedItems;
                }
            }
        }

        /// <summary>
        /// Selects and scrolls to the first MifareData whose Block string equals the selected
        /// value's string. The break ignores later matches, and a null selection does nothing.
        /// </summary>
        void cmbxBlockNr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null && comboBox.SelectedValue != null)
            {
                ISL1Model sl1Model = DataContext as ISL1Model;
                if (sl1Model != null)
                {
                    if (sl1Model.MifareClassicData.Count > 0)
                    {
                        foreach (MifareData data in sl1Model.MifareClassicData)
                        {
                            if (data.Block.Equals(comboBox.SelectedValue.ToString()))
                            {
                                _DataGrid.SelectedItem = data;
                                _DataGrid.ScrollIntoView(data);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the first grid, but through ISL3Model and SelectedMifareSpecialData.
        /// </summary>
        void DataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                ISL3Model sl3Model = DataContext as ISL3Model;
                if (sl3Model != null)
                {
                    sl3Model.SelectedMifareSpecialData = grid.SelectedItems;
                }
            }
        }

        private void DataGrid2_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The first row loaded still has the grid's own template, which is why it is captured
            // before any swap.
            if (m_defaultRowControlTemplate == null)
            {
                m_defaultRowControlTemplate = e.Row.Template;
            }

            // Notice whether the row is the data grid's NewItemPlaceholder row; if it is,
            // then let's set the row's Template to the newRowControlTemplate.
            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = m_newRowControlTemplate;
                // UpdateLayout makes the swapped template take effect immediately.
                e.Row.UpdateLayout();
            }
        }

        private void DataGrid2_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Notice whether the row is the data grid's NewItemPlaceholder row; if it is,
            // then let's restore it's Template back to the default control template.
            if (e.Row.Item == CollectionView.NewItemPlaceholder && e.Row.Template != m_defaultRowControlTemplate)
            {
                e.Row.Template = m_defaultRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        private void DataGrid2_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // IsAddingNew is true when the row being committed is a newly added item rather than
            // an existing one.
            IEditableCollectionView view = CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource) as IEditableCollectionView;

            if (view.IsAddingNew)
            {
                // Deferred to ApplicationIdle so the grid can finish committing the new item and
                // generate the next placeholder row before its template is set.
                this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(ResetNewItemTemplate), _DataGrid2);
            }
        }

        private object ResetNewItemTemplate(object arg)
        {
            // Treats the last item as the placeholder row, so its row is found at index
            // Items.Count - 1.
            DataGridRow row = DataGridHelpers.GetRow(_DataGrid2, _DataGrid2.Items.Count - 1);
            if (row.Template != m_newRowControlTemplate)
            {
                row.Template = m_newRowControlTemplate;
                row.UpdateLayout();
            }
            return null;
        }

        private void DataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Works only when the current item has a generated row; otherwise the key is left
            // untouched.
            DataGridRow editingRow = _DataGrid2.ItemContainerGenerator.ContainerFromItem(_DataGrid2.CurrentItem) as DataGridRow;
            if (editingRow == null) return;
            
            if (e.Key == Key.Delete && !editingRow.IsEditing)
            {
                IList<MifareData> dataSource =  _DataGrid2.ItemsSource as IList<MifareData>;
                // selItems is one less than the selection count. With 3 data items and 4 selected
                // rows (all rows plus the placeholder), selItems is 3 and the first branch resets
                // and deselects the row at selection index 2, then lets Delete proceed.
                int selItems = (sender as DataGrid).SelectedItems.Count - 1; 
                if (dataSource != null && selItems == dataSource.Count)
                {
                    IList selectedRows = (sender as DataGrid).SelectedItems;
                    ((MifareData)selectedRows[selItems - 1]).SetDefaultValues();
                    selectedRows.RemoveAt(selItems - 1);
                    e.Handled = false;
                }
                else if (dataSource != null && dataSource.Count <= 1)
                {
                    e.Handled = true;
                }
                else if (dataSource != null && selItems == dataSource.Count - 1)
                {
                    IList selectedRows = (sender as DataGrid).SelectedItems;
                    ((MifareData)selectedRows[selItems]).SetDefaultValues();
                    selectedRows.RemoveAt(selItems);
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// A click on the placeholder row while it shows the new-row template restores the default
        /// template, makes the row current, focuses its first cell and starts editing it.
        /// </summary>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;
            if (row.Item == CollectionView.NewItemPlaceholder && row.Template == m_newRowControlTemplate)
            {
                row.Template = m_defaultRowControlTemplate;
                row.UpdateLayout();
                _DataGrid2.CurrentItem = row.Item;
                DataGridCell cell = DataGridHelpers.GetCell(_DataGrid2, _DataGrid2.Items.IndexOf(row.Item), 0);
                cell.Focus();
                _DataGrid2.BeginEdit();
            }
        }
    }
}
