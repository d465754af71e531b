/*
 * Hosts the NTAG203 product view as a dockable document and passes the rows selected in its data
 * grid to the view model in DataContext. The constructor wires the grid selection handler and a
 * DataContext-change listener whose subscription follows the control's lifecycle: it is added at
 * construction, re-added on each Loaded and removed on Unloaded.
 */
using AvalonDock;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using GALRENIA.Modules.ModuleNtagi2c;
using GALRENIA.Modules.ModuleNtagi2c.Core;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG203 : DocumentContent, INtagi2cCommand
    {
        #region Private Instance Variable
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Backing field for LastActivationTime; it holds DateTime.MinValue until a caller sets it.
        /// </summary>
        private DateTime lastActivationTime;
        #endregion

        #region Constructor
        public NTAG203(IUnityContainer container)
        {
            this.InitializeComponent();
            m_container = container;

            // Update UI when selection changes, except when this triggered the 
            // selection changed by databinding

            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);
            Title = "NTAG203 Product";
            // The descriptor and delegate are kept in locals so that the later Remove calls match
            // the same handler instance that was added.
            var dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            EventHandler dataContextChanged = delegate(object sender, EventArgs e)
            {
                NTAG203Model model = this.DataContext as NTAG203Model;
            };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps a single subscription, because the constructor has
                // already added one, while a reload after Unloaded still gets the handler back.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Detaching on unload stops the descriptor's handler registration from outliving this
            // control's time in the visual tree.
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };

        }
        #endregion

        #region INtag203Command Memebers
        public string CommandName { get { return "NTAG203 Product"; } }

        public DateTime LastActivationTime { get { return lastActivationTime; } set { lastActivationTime = value; } }
        #endregion

        #region Protected Instance Methods
        /// <summary>
        /// Called when the System.Windows.FrameworkElement.Template
        ///     property changes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // This runs after InitializeComponent, so this margin replaces any margin set in
            // markup.
            groupBox3.Margin = new Thickness(6, 6, 6, 6);
        }
        #endregion

        #region MifareUltralight DataGrid Events
        // Update when programmatically selected

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // If the DataContext is null or does not implement INTAG203Model, the selection is
                // not passed on.
                INTAG203Model model = this.DataContext as INTAG203Model;
                if (model != null)
                {
                    //
                    //	Update the selected items for the UI
                    //
                    model.SelectedMifareUltralightData = dataGrid.SelectedItems;
                }
            }
        }
        #endregion
    }
}
