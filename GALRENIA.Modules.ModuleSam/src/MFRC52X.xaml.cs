/*
 * A dockable document that serves as the SAM command named MFRC52X Control, built around two data
 * grids whose selections are handed to an IMFRC52XModel taken from the DataContext. The second
 * grid, which holds RegisterData, draws its new-item placeholder row with the
 * NewRow_ControlTemplate resource. Clicking that row switches it to the default template and
 * starts an edit. After an added row is committed, an idle dispatcher pass restores the
 * placeholder's new-row look. Pressing Delete outside edit mode resets values on selected rows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for MFRC52X.xaml
    /// </summary>
    public partial class MFRC52X : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;
        private ControlTemplate m_newRowControlTemplate;
        /// <summary>
        /// Set lazily by the first LoadingRow to that row's template; null until a row has loaded.
        /// </summary>
        private ControlTemplate m_defaultRowControlTemplate;

        public MFRC52X(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            m_newRowControlTemplate = (ControlTemplate)_DataGrid1.FindResource("NewRow_ControlTemplate");
            if (m_newRowControlTemplate == null)
                throw new NullReferenceException("Unable to find NewRow_ControlTemplate from the resources.");

            _DataGrid1.SelectionChanged += DataGrid1_SelectionChanged;

            _DataGrid2.LoadingRow += DataGrid2_LoadingRow;
            _DataGrid2.UnloadingRow += DataGrid2_UnloadingRow;
            _DataGrid2.RowEditEnding += DataGrid2_RowEditEnding;
            _DataGrid2.PreviewKeyDown += DataGrid2_PreviewKeyDown;
            _DataGrid2.SelectionChanged += DataGrid2_SelectionChanged;

            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return @"MFRC52X Control"; }
        }

        public DateTime LastActivationTime { get; set; }

        #region SAM_IAM DataGrid2 UI/TemplateHandling

        /// <summary>
        /// The default template is cached before any placeholder is restyled, so even a placeholder
        /// loaded first gives up its original template.
        /// </summary>
        private void DataGrid2_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (m_defaultRowControlTemplate == null)
                m_defaultRowControlTemplate = e.Row.Template;

            if (e.Row.Item == CollectionView.NewItemPlaceholder)
            {
                e.Row.Template = m_newRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        /// <summary>
        /// Puts the default template back on a placeholder row that is being unloaded, so the
        /// container does not keep the new-row look if it is reused.
        /// </summary>
        private void DataGrid2_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            if (e.Row.Item == CollectionView.NewItemPlaceholder && e.Row.Template != m_defaultRowControlTemplate)
            {
                e.Row.Template = m_defaultRowControlTemplate;
                e.Row.UpdateLayout();
            }
        }

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGrid lDataGrid2 = _DataGrid2;
            var lObservable = lDataGrid2.ItemsSource as ObservableCollection<RegisterData>;
            // Caps the list at 31 rows: at Count 31 a click on the placeholder does nothing, while
            // at Count 30 the click still opens a new row.
            if (lObservable != null && lObservable.Count >= 31)
                return;
            
            var lrow = sender as DataGridRow;
            // Acts only while the placeholder still shows the new-row template, so clicks on
            // ordinary rows fall through.
            if (lrow.Item == CollectionView.NewItemPlaceholder && lrow.Template == m_newRowControlTemplate)
            {
                lrow.Template = m_defaultRowControlTemplate;
                lrow.UpdateLayout();

                // The template is swapped first so the row has real cells; then the first cell is
                // focused and the edit begins.
                _DataGrid2.CurrentItem = lrow.Item;
                DataGridCell cell = DataGridHelpers.GetCell(_DataGrid2, _DataGrid2.Items.IndexOf(lrow.Item), 0);
                cell.Focus();
                _DataGrid2.BeginEdit();
            }
        }

        private void DataGrid2_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            var lcollection = CollectionViewSource.GetDefaultView((sender as DataGrid).ItemsSource) as IEditableCollectionView;

            // The reset is deferred to ApplicationIdle because the commit is still under way when
            // this event fires.
            if (lcollection.IsAddingNew)
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(ResetNewItemTemplate), _DataGrid2);
        }

        object ResetNewItemTemplate(object arg)
        {
            // The placeholder is taken to be the last row. With 5 data rows plus the placeholder,
            // Count is 6, so index 5 is used.
            var lrow = DataGridHelpers.GetRow(_DataGrid2, _DataGrid2.Items.Count - 1);
            if (lrow.Template != m_newRowControlTemplate)
            {
                lrow.Template = m_newRowControlTemplate;
                lrow.UpdateLayout();
            }
            return null;
        }

        private void DataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridRow lRow = (DataGridRow)(_DataGrid2.ItemContainerGenerator.ContainerFromItem(_DataGrid2.CurrentItem));
            if (lRow == null)
                return;

            if (e.Key == Key.Delete && lRow.IsEditing == false)
            {
                ObservableCollection<RegisterData> lDataList = _DataGrid2.ItemsSource as ObservableCollection<RegisterData>;
                int lindex = (sender as DataGrid).SelectedItems.Count - 1;

                // This case applies when the selection has one more item than the list. For
                // example, with 3 list items and 4 selected, lindex is 3, and the selected item at
                // index 2 gets default register and data values and is deselected.
                if (lDataList != null && lindex == lDataList.Count)
                {
                    var litemList = (sender as DataGrid).SelectedItems;
                    ((RegisterData)litemList[lindex - 1]).SetDefaultRegisterValue();
                    ((RegisterData)litemList[lindex - 1]).SetDefaultDataValue();
                    litemList.RemoveAt(lindex -1);
                    e.Handled = false;
                }
                else if (lDataList != null && lDataList.Count <= 1)
                {
                    e.Handled = true;
                    return;
                }
                else if (lDataList != null && lindex == lDataList.Count - 1)
                {
                    var litemList = (sender as DataGrid).SelectedItems;
                    ((RegisterData)litemList[lindex]).SetDefaultRegisterValue();
                    ((RegisterData)litemList[lindex]).SetDefaultDataValue();
                    litemList.RemoveAt(lindex);
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Passes the selection on as SelectedReadWriteRegisterData. If the DataContext is not an
        /// IMFRC52XModel, nothing is passed.
        /// </summary>
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid lgrid = sender as DataGrid;
            if (lgrid != null)
            {
                IMFRC52XModel lsamIAMMFRC52XModel = this.DataContext as IMFRC52XModel;
                if (lsamIAMMFRC52XModel != null)
                    lsamIAMMFRC52XModel.SelectedReadWriteRegisterData = lgrid.SelectedItems;
            }
        }

        /// <summary>
        /// Same as the handler above for _DataGrid2, feeding SelectedRegisterLoadData.
        /// </summary>
        private void DataGrid2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid lgrid = sender as DataGrid;
            if (lgrid != null)
            {
                IMFRC52XModel lsamIAMMFRC52XModel = this.DataContext as IMFRC52XModel;
                if (lsamIAMMFRC52XModel != null)
                    lsamIAMMFRC52XModel.SelectedRegisterLoadData = lgrid.SelectedItems;
            }
        }


        #endregion
    }
}
