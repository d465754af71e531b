/*
 * Dockable document titled NTAG5 boost Memory that shows memory rows in a data grid and passes the
 * grid's current selection to its view model. Like the other command documents, it keeps the Unity
 * container and reports its command name and last activation time. It also attaches a DataContext
 * change listener that is re-registered on Loaded and removed on Unloaded.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG5I2CActiveMemory.xaml
    /// </summary>
    public partial class NTAG5I2CActiveMemory : DocumentContent, INtagi2cCommand
    {
        private readonly IUnityContainer m_container;

        public NTAG5I2CActiveMemory(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            // _DataGrid only exists after InitializeComponent, so this subscription must come
            // after that call.
            _DataGrid.SelectionChanged += _DataGrid_SelectionChanged;

            Title = "NTAG5 boost Memory ";

            

            System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate (object sender, EventArgs e)
            {
                NTAG5GPIOMemoryModel vm = DataContext as NTAG5GPIOMemoryModel;

            };
            descriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing and then adding means repeated Loaded events still leave one
                // registration, and Unloaded detaches it so the descriptor lets go of this
                // control.
                descriptor.RemoveValueChanged(this, dataContextChanged);
                descriptor.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { descriptor.RemoveValueChanged(this, dataContextChanged); };

        }

        #region INtagi2cCommand
        public string CommandName
        {
            get
            {
                return "NTAG5 boost Memory ";
            }
        }
        #endregion
        #region IRwdCommandContainer
        public DateTime LastActivationTime { get; set; }
        #endregion

        private void _DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var grid = sender as System.Windows.Controls.DataGrid;
            if (grid != null)
            {
                // The cast targets the INTAG5GPIOMemoryModel interface. If the DataContext does
                // not implement it, or the sender is not a DataGrid, the selection change is
                // ignored.
                INTAG5GPIOMemoryModel vm = DataContext as INTAG5GPIOMemoryModel;

                if (vm != null)
                {
                    // The view model receives a reference to the grid's own SelectedItems list,
                    // not a copy, and it is reassigned on every selection change.
                    vm.SelectedPlutusData = grid.SelectedItems;
                }
            }
        }
    }
}
