/*
 * Presents an NTAG210U product as a dockable document whose DataGrid selection is pushed into the
 * view model found in DataContext. The constructor hooks grid selection and a DataContext change
 * listener. That listener is attached again on each Loaded and detached on Unloaded. The control
 * also reports a fixed command name and stores a last activation time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Practices.Unity;
using AvalonDock;
using System.Security.Cryptography; // md5,sha*
using Microsoft.Win32;
namespace GALRENIA.Modules.ModuleNtagi2c {
    /// <summary>
    /// Interaction logic for NTAG210U.xaml
    /// </summary>
    public partial class NTAG210U : DocumentContent, INtagi2cCommand {
        private readonly IUnityContainer m_container;

        /// <summary>

        /// Constructor.

        /// </summary>
        /// <param name="container">Unity container.</param>

        public NTAG210U( IUnityContainer container ) {
            InitializeComponent();            

            m_container = container;

            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;

            // The descriptor for DataContext lets this element subscribe to changes of its own
            // DataContext value.
            DependencyPropertyDescriptor dpd =
                  DependencyPropertyDescriptor.FromProperty( DataContextProperty,
                  typeof( FrameworkElement ));

            EventHandler dataContextChanged = delegate {
                NTAG210UModel buh = DataContext as NTAG210UModel;
            };
            dpd.AddValueChanged(this, dataContextChanged);
            Loaded += delegate
            {
                // Removing before adding keeps a single subscription even though the constructor
                // already added one.
                dpd.RemoveValueChanged(this, dataContextChanged);
                dpd.AddValueChanged(this, dataContextChanged);
            };
            // Detaching on unload drops the descriptor's reference to this control while it is
            // off-screen.
            Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };
        }
        #region INtagi2cCommand Members

        public string CommandName {
            get { return "NTAG210U Product"; }
        }

        private DateTime _LastActivationTime;

        public DateTime LastActivationTime {
            get { return _LastActivationTime; }
            set { _LastActivationTime = value; }
        }

        #endregion
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
        }

        private void DataGrid_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
            DataGrid grid = sender as DataGrid;

            if ( grid != null ) {
                // Selection is ignored when DataContext does not implement INTAG210UModel.
                INTAG210UModel model = DataContext as INTAG210UModel;

                if ( model != null )
                    model.SelectedMifareUltralightData = grid.SelectedItems; 
            }
        }
    }
}
