/*
 * Document pane for NTAG21x commands that pushes the selected rows of two data grids into whatever
 * view model sits in its DataContext. The constructor hides the reference-key, keystore and
 * diversification controls and gives the remaining key, password and PACK fields fixed positions.
 * A DataContext change handler stays attached only while the control is loaded. The pane also
 * reports a constant command name and holds an activation time that callers set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using AvalonDock;
using Microsoft.Win32;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The user controls used for NTAG21x command sets.
    /// 
    /// This module provides an user controls for displaying and configuring various parameters of NTAG21x Product.
    /// </summary>
    public partial class NTAG21x : DocumentContent, INtagi2cCommand
    {
        readonly IUnityContainer m_container;

        public NTAG21x(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;

            // Each grid gets its own handler because its selection fills a different property on
            // the view model.
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            _PassWdAuthDataGrid.SelectionChanged += PasswdGrid_SelectionChanged;

            Title = "NTAG21x Product";

            var dataContextDescriptor = DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(NTAG21x));
            EventHandler dataContextChanged = delegate
                {
                    var vm = DataContext as NTAG21xModel;
                };
            dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps a repeated Loaded from registering the handler
                // twice.
                dataContextDescriptor.RemoveValueChanged(this, dataContextChanged);
                dataContextDescriptor.AddValueChanged(this, dataContextChanged);
            };
            // Detaching on Unloaded stops the property descriptor from holding a reference to this
            // control after it leaves the tree.
            Unloaded += delegate { dataContextDescriptor.RemoveValueChanged(this, dataContextChanged); };

            // Nothing else shown here makes these controls visible again.
            lblRefkeyNum.Visibility = Visibility.Hidden;
            lblRefkeyVersion.Visibility = Visibility.Hidden;
            cboRefkeyNum.Visibility = Visibility.Hidden;
            cboRefkeyVersion.Visibility = Visibility.Hidden;
            keystoreslider.Visibility = Visibility.Hidden;
            lblSWkeystore.Visibility = Visibility.Hidden;
            lblHWkeystore.Visibility = Visibility.Hidden;
            cboDiversifyAuth.Visibility = Visibility.Hidden;
            cbDiversifyAuth.Visibility = Visibility.Hidden;

            // Thickness(left, top, 0, 0) places each element at an absolute offset, for example
            // the PACK box at 395 across and 102 down.
            lblkey.Margin = new Thickness(14, 24, 0, 0);
            dockpwd.Margin = new Thickness(14, 46, 0, 0);
            pwdAuth.Margin = new Thickness(262, 102, 0, 0);
            tooltipPwdAuth.Margin = new Thickness(358, 103, 0, 0);
            lblpack.Margin = new Thickness(395, 81, 0, 0);
            txtpack.Margin = new Thickness(395, 102, 0, 0);
        }
        #region INtagi2cCommand Members

        public string CommandName
        {
            // Same text as the Title set in the constructor.
            get { return "NTAG21x Product"; }
        }

        private DateTime lx;
        public DateTime LastActivationTime { get => lx; set => lx = value; }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tempGrid = sender as DataGrid;
            if (tempGrid != null)
            {
                // If DataContext is null or does not implement INTAG21xModel, the selection is
                // ignored.
                var vm = DataContext as INTAG21xModel;
                if (vm != null)
                {
                    // The whole current SelectedItems list is assigned on every change, not only
                    // the rows added or removed in e.
                    vm.SelectedMifareUltralightData = tempGrid.SelectedItems;
                }
            }
        }
        private void PasswdGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tempGrid = sender as DataGrid;
            if (tempGrid != null)
            {
                var vm = DataContext as INTAG21xModel;
                if (vm != null)
                {
                    vm.SelectedMifareUltralightPasswd = tempGrid.SelectedItems;
                }
            }
        }
     }
}
