/*
 * Code-behind for the NTAG213 Tag Tamper document pane. It copies the selected rows of its two
 * data grids into matching properties of the DataContext model, one grid for data and one for
 * passwords. The constructor hides the keystore and diversification controls and places the key
 * and password controls at fixed margins. It also watches DataContext changes through a property
 * descriptor whose registration follows the view's Loaded and Unloaded events.
 */
using System;
using System.ComponentModel;
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.StatusBar;
using GALRENIA.Modules.StatusBar.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using NdefLibrary.Ndef;
using System.Security.Cryptography.X509Certificates;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG213TT_dotNet4.xaml
    /// </summary>
    public partial class NTAG213TT : AvalonDock.DocumentContent, INtagi2cCommand
    {
        /// <summary>
        /// Container passed in at construction and kept for the life of the view.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Backing field for LastActivationTime; it stays DateTime.MinValue until a caller sets it.
        /// </summary>
        DateTime m_LastActivateTime;

        #region Constructor / Destructor of Class

        public NTAG213TT(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;

            // Each grid feeds its own model property, so selecting in one grid never changes the
            // other grid's selection on the model.
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _PassWdAuthDataGrid.SelectionChanged += PasswdGrid_SelectionChanged;

            this.Title = "NTAG213 Tag Tamper";

            // A descriptor for DataContextProperty on this view type lets the handler below run
            // whenever this view's DataContext value changes.
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(FrameworkElement.DataContextProperty, typeof(NTAG213TT));
            EventHandler dataContextChanged = delegate(object sender, EventArgs e)
            {
                NTAG213TTModel model = this.DataContext as NTAG213TTModel;
            };
            dpd.AddValueChanged(this, dataContextChanged);
            // Removing before adding on every Loaded leaves exactly one registration, even when
            // the pane is loaded again after being unloaded.
            Loaded += delegate
            {
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            // The registration is dropped while the view is unloaded and restored by the Loaded
            // handler above.
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };

            // These keystore and diversification controls start hidden, and nothing in this class
            // shows them again.
            lblRefkeyNum.Visibility = Visibility.Hidden;
            lblRefkeyVersion.Visibility = Visibility.Hidden;
            cboRefkeyNum.Visibility = Visibility.Hidden;
            cboRefkeyVersion.Visibility = Visibility.Hidden;
            keystoreslider.Visibility = Visibility.Hidden;
            lblSWkeystore.Visibility = Visibility.Hidden;
            lblHWkeystore.Visibility = Visibility.Hidden;

            cboDiversifyAuth.Visibility = Visibility.Hidden;
            cbDiversifyAuth.Visibility = Visibility.Hidden;

            // Thickness is (left, top, right, bottom) in device-independent units, with only left
            // and top set, so each control sits at a fixed offset from its container's top-left
            // corner.
            lblkey.Margin = new System.Windows.Thickness(14, 24, 0, 0);
            dockpwd.Margin = new System.Windows.Thickness(14, 46, 0, 0);
            pwdAuth.Margin = new System.Windows.Thickness(262, 102, 0, 0);
            tooltipPwdAuth.Margin = new System.Windows.Thickness(358, 103, 0, 0);
            lblpack.Margin = new System.Windows.Thickness(395, 81, 0, 0);
            txtpack.Margin = new System.Windows.Thickness(395, 102, 0, 0);
        }

        #endregion


        #region Abstract Methods implemented

        /// <summary>
        /// Returns the same text set as Title in the constructor.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "NTAG213 Tag Tamper";
            }
        }

        #endregion

        #region LastAcitvationTime

        public DateTime LastActivationTime
        {
            get { return m_LastActivateTime; }
            set { m_LastActivateTime = value; }
        }

        #endregion LastAcitvationTime
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Passes the grid's live SelectedItems list, not a copy of it, to the model. If the
        /// DataContext does not implement INTAG213TTModel, the selection is silently ignored.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if(dataGrid != null)
            {
                INTAG213TTModel model = this.DataContext as INTAG213TTModel;
                if(model != null)
                {
                    model.SelectedMifareUltralightData = dataGrid.SelectedItems;
                }
            }
        }

        /// <summary>
        /// Same pattern as DataGrid_SelectionChanged, but it fills the password selection property
        /// instead.
        /// </summary>
        private void PasswdGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                INTAG213TTModel model = this.DataContext as INTAG213TTModel;
                if (model != null)
                {
                    model.SelectedMifareUltralightPasswd = dataGrid.SelectedItems;
                }
            }
        }
    }
}
