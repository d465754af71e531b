/*
 * A dockable document view that binds to a view model and passes the data grid's selected rows to
 * it. When its template is applied, it hides two buttons and two tooltips and moves the remaining
 * button and tooltip into the freed positions. Its command name and product name are fixed
 * strings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1AppGetSelDel.xaml
    /// </summary>
    public partial class EV1AppGetSelDel : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        #region Fields

        readonly IUnityContainer m_container;

        #endregion

        #region Constructors

        public EV1AppGetSelDel(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "App [Get, Select & Delete]";

            // Subscribed after InitializeComponent, because the grid field is only set once the
            // XAML has loaded.
            this._DataGrid1.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(DataGrid1_SelectionChanged);
        }

        #endregion

        #region Properties

        public string CommandName
        {
            get { return "App [Get, Select & Delete]"; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// When the DataContext is not an IUIDAndAppIDModel, the selection change is ignored.
        /// </summary>
        private void DataGrid1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                IUIDAndAppIDModel viewModel = DataContext as IUIDAndAppIDModel;
                if (viewModel != null)
                {
                    // Rows that are not DESFirePICCData are filtered out, and a new list is built
                    // on every change, so an empty selection gives an empty list.
                    viewModel.SelectedDesPICCData = dataGrid.SelectedItems.OfType<DESFirePICCData>().ToList();
                }
            }
        }
        #endregion

        public override void OnApplyTemplate()
        {
          base.OnApplyTemplate();

          // The margin is copied before button4 is hidden. Hidden still reserves layout space, so
          // button3 sits where button4 was.
          this.button3.Margin = this.button4.Margin;

          this.button4.Visibility = System.Windows.Visibility.Hidden;
          this.button2.Visibility = System.Windows.Visibility.Hidden;

          // The same repositioning is done for the tooltips: the select tooltip takes over the
          // delete tooltip's margin.
          this.selectAppToolTip.Margin = this.deleteAppToolTip.Margin;
          this.deleteAppToolTip.Visibility = System.Windows.Visibility.Hidden;
          this.getAppIDsToolTip.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
