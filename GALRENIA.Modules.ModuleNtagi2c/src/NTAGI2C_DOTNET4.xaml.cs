/*
 * Docking pane for the NTAGI2C product view that forwards the data grid's selection to its view
 * model and tracks changes to its DataContext. The DataContext listener is attached through a
 * property descriptor, so it is registered again on every Loaded and removed on Unloaded.
 * Selection is forwarded only while the DataContext implements INTAGI2CModel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAGI2C.xaml
    /// </summary>
    public partial class NTAGI2C : DocumentContent, INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public NTAGI2C(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            Title = CommandName;

            // The property descriptor lets the pane observe DataContext changes without a
            // dependency property callback.
            var prop = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = (sender, e) =>
            {
                var model = DataContext as NTAGI2CModel;
            };
            prop.AddValueChanged(this, dataContextChanged);
            // Removing before adding keeps exactly one registration even when Loaded fires more
            // than once, for example after the pane is re-docked.
            Loaded += (sender, e) =>
            {
                prop.RemoveValueChanged(this, dataContextChanged);
                prop.AddValueChanged(this, dataContextChanged);
            };
            // The descriptor holds the handler until it is removed, so detaching on Unloaded
            // releases the pane from it.
            Unloaded += (sender, e) => prop.RemoveValueChanged(this, dataContextChanged);
        }

        #region INtagi2cCommand Members

        public string CommandName
        {
            get { return "NTAGI2C Product"; }
        }

        private DateTime nd;
        public DateTime LastActivationTime { get { return nd; } set { nd = value; } }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


        /// <summary>
        /// Gets called when the selection in the data grid changes. Updates the
        /// selected items in the view model.
        /// </summary>
        /// <param name="sender">The datagrid</param>
        /// <param name="e">The event args for the change.</param>
        void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // If DataContext is not an INTAGI2CModel, the selection change is ignored and the
                // model keeps its previous selection.
                var context = DataContext as INTAGI2CModel;
                if (context != null)
                {
                    context.SelectedNtagI2cData = dataGrid.SelectedItems;
                }
            }
        }
    }
}
