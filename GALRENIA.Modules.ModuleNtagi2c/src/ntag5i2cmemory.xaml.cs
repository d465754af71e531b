/*
 * A dockable document pane for the "NTAG5 Link Memory" command that passes the rows selected in
 * its data grid to the memory model held in its DataContext. The constructor wires the grid's
 * SelectionChanged event to that hand-off. It also manages a DataContext change subscription:
 * attached at construction, re-attached on Loaded and detached on Unloaded. CommandName and
 * LastActivationTime serve the host's command interface.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using AvalonDock;




namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for ntag5i2cmemory.xaml
    /// </summary>
    public partial class NTAG5I2CMemory : DocumentContent , INtagi2cCommand
    {
        readonly IUnityContainer m_container;
        public NTAG5I2CMemory(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;
           // Every selection change in _DataGrid goes through DataGrid_SelectionChanged to the
           // model.
           _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);

            this.Title = "NTAG5 Link Memory ";

            PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate
            {

                NTAG5GPIOMemoryModel uc = this.DataContext as NTAG5GPIOMemoryModel;

            };
            dpd.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Remove then add keeps a single subscription across repeated loads and after an
                // Unloaded.
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };

        }
        #region INtagi2cCommand Members

        public string CommandName
        {
            get
            {
                // Matches the Title set in the constructor, trailing space included.
                return "NTAG5 Link Memory ";
            }
        }

        #endregion

        #region INtagi2cCommand Members

        private DateTime m_lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return m_lastActivationTime; }
            set { m_lastActivationTime = value; }
        }

        #endregion

        /// <summary>
        /// Assigns the grid's current SelectedItems to the model's SelectedPlutusData. If the
        /// sender is not a DataGrid, or DataContext does not implement INTAG5GPIOMemoryModel, the
        /// selection is not passed on.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dgr = sender as DataGrid;
            if (dgr != null)
            {
                // The cast is to the interface, so any DataContext implementing
                // INTAG5GPIOMemoryModel receives the selection; the change handler above casts to
                // the concrete NTAG5GPIOMemoryModel instead.
                INTAG5GPIOMemoryModel ucr = this.DataContext as INTAG5GPIOMemoryModel;
                if (ucr != null)
                {
                    ucr.SelectedPlutusData = dgr.SelectedItems;
                }

            }
        }

       

        
    }
}
