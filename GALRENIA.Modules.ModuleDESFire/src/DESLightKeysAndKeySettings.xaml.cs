/*
 * Hosts the DES Light key version view as a dockable document. The constructor hooks the grid's
 * SelectionChanged so that the selected rows are pushed into the view model. It also attaches a
 * DataContext change listener whose registration follows the control's Loaded and Unloaded
 * lifetime. Selection only flows one way, from the grid into the model.
 */
using Microsoft.Practices.Unity;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for KeysAndKeySettings.xaml
    /// </summary>
    public partial class DESLightKeysAndKeySettings : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container = null;

        public DESLightKeysAndKeySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " Get Key Version ";
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            DependencyPropertyDescriptor dpd =
                DependencyPropertyDescriptor.FromProperty(DataContextProperty,
                                                          typeof(DESLightKeysAndKeySettings));

            EventHandler dataContextHandler = (sender, arg) =>
            {
                var dataCtx = DataContext;
            };
            dpd.AddValueChanged(this, dataContextHandler);
            // Detaching on Unloaded stops the descriptor from holding a reference to this control
            // after it leaves the visual tree.
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextHandler); };
            Loaded += delegate
            {
                // Removing before adding keeps a single registration, because the constructor has
                // already attached the handler before the first Loaded fires. A repeated Loaded
                // does not stack copies either.
                dpd.RemoveValueChanged(this, dataContextHandler);
                dpd.AddValueChanged(this, dataContextHandler);
            };
        }


        /// <summary>
        /// Name of teh command this document content focuses.
        /// </summary>
        public string CommandName
        {
            get
            {
                return " Get Key Version ";
            }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get
            {
                return "DES Light";
            }
        }


        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid != null)
            {
                // If the DataContext does not implement IDESLightKeysAndKeySettingModel, the
                // selection change is ignored.
                var dataContext = this.DataContext as IDESLightKeysAndKeySettingModel;
                if (dataContext != null)
                {
                    // OfType drops any selected item that is not DESFireSecurityData, and ToList
                    // hands the model a new list on each change. Clearing the selection therefore
                    // assigns an empty list, not null.
                    dataContext.SelectedDESLightSecurityData = grid.SelectedItems.OfType<DESFireSecurityData>().ToList();
                }
            }
        }

    }
}
