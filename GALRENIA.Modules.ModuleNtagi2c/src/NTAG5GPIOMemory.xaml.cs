/*
 * Code-behind for the NTAG5 GPIO memory view, where row selection in _DataGrid flows one way into
 * the view model. On each SelectionChanged, the grid's SelectedItems is handed to the model's
 * SelectedPlutusData. The view also watches DataContext changes through a property-descriptor
 * subscription that is renewed on each Loaded and removed on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Microsoft.Practices.Unity;

using GALRENIA.Modules.PageManager.Core;
using System.Windows.Controls.Primitives;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ControlsAndUtilities;
using System.Media;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5GPIOMemory : INtagi2cCommand
    {
        readonly IUnityContainer m_container;                 
       
        public NTAG5GPIOMemory(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Subscribed only after InitializeComponent, because _DataGrid exists only once the
            // XAML has been loaded.
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            // Show content selected in tree.
            Title = "NTAG5 GPIO Memory " ;

            var dpd = TypeDescriptor.GetProperties(this)["DataContext"];

            EventHandler dataContextChanged = (sender, e) =>
            {
                var model = this.DataContext as NTAG5GPIOMemoryModel;
            };
            dpd.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };
        }

        #region Properties

        public string CommandName
        {
            get { return "NTAG5 GPIO Memory "; }
        }

        DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get => m_lastActivationTime;
            set => m_lastActivationTime = value;
        }
        #endregion // #region Properties

        /// <summary>
        /// DataGrid.SelectedItems is read-only and cannot be bound from XAML, so the multi-row
        /// selection reaches the model through this handler instead.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                // Casts to the interface, so the selection is ignored when DataContext is unset or
                // does not implement INTAG5GPIOMemoryModel.
                INTAG5GPIOMemoryModel model = this.DataContext as INTAG5GPIOMemoryModel;
                if (model != null)
                {
                    model.SelectedPlutusData = grid.SelectedItems;


                }
            }
        }

    }
}
