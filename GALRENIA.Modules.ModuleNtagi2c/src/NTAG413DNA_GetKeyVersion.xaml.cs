/*
 * Shows the NTAG413DNA Get Key Version command as a dockable document and reports its command and
 * product names. Whenever the selection in its data grid changes, the selected rows are copied
 * into the view model found in DataContext. The nested settings class prepares five key number
 * rows, numbered 00 to 04, and resolves the named Ntagi2cProvider from the container when it is
 * built.
 */
using System;
using System.Linq;
using GALRENIA.Modules.ModuleDESFire;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG413DNA_GetKeyVersion.xaml
    /// </summary>
    public partial class NTAG413DNA_GetKeyVersion : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;
        #region INtagi2CCommand Members
        public string CommandName
        {
            get { return "Get Key Version "; }
        }

        private DateTime lastActivationTime;
        public DateTime LastActivationTime
        {
            get { return lastActivationTime; }
            set { lastActivationTime = value; }
        }
        #endregion

        #region INtagProductName Members

        public string ProductName { get { return "NTAG413DNA"; } }
        #endregion

        public NTAG413DNA_GetKeyVersion(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            // The title is used twice: once as the document title and once as the text passed to
            // CreateTxtBlockWithMsg.
            this.Title = "Get Key Version ";

            this.Content = null;
            // Content is cleared and then set to the element NavigatorModule.CreateTxtBlockWithMsg
            // builds from the title, replacing whatever InitializeComponent placed there.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
            _DataGrid.SelectionChanged += new SelectionChangedEventHandler(DataGrid_SelectionChanged);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // If DataContext does not implement INTAG413DNAGetKeyVersionModel, the selection
                // change is ignored.
                var vm = this.DataContext as INTAG413DNAGetKeyVersionModel;
                if (vm != null)
                {
                    // OfType drops any selected item that is not DESFireSecurityData, and ToList
                    // builds a new list, so the model receives a snapshot rather than the grid's
                    // live collection. An empty selection yields an empty list.
                    vm.SelectedKeyVersionData = dataGrid.SelectedItems.OfType<DESFireSecurityData>().ToList();
                }
            }
        }

        public class NTAG413DNASettings : INotifyPropertyChanged
        {
            private readonly IProvider m_provider;
            private readonly IUnityContainer m_container;

            private NTAG413DNA_GetKeyVersion m_parent;

            private ObservableCollection<DESFireSecurityData> m_KeyNumData;

            public NTAG413DNASettings(IUnityContainer container, NTAG413DNA_GetKeyVersion obj)
            {
                m_container = container;
                // Looks up the IProvider registered under the name Ntagi2cProvider. If that
                // registration is absent, Unity's resolution error propagates out of this
                // constructor.
                m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
                m_parent = obj;

                this.m_KeyNumData = new ObservableCollection<DESFireSecurityData>();
                // The index runs from 0 to 4 inclusive, so five rows are added. With the X2
                // format, index 3 becomes "03" and 4 becomes "04", each paired with the text
                // "???".
                for (int index = 0; index <= 4; index++)
                {
                    string hex = string.Format("{0:X2}", index);
                    this.m_KeyNumData.Add(new DESFireSecurityData(hex, "???"));
                }
            }


            public ObservableCollection<DESFireSecurityData> KeyNumData
            {
                get { return m_KeyNumData; }
                // Replacing the whole collection raises PropertyChanged so that bindings switch to
                // the new instance. Adds and removals inside the collection are reported by
                // ObservableCollection itself.
                set { this.m_KeyNumData = value; OnPropertyChanged("KeyNumData"); }
            }

            #region INotifyPropertyChanged Members
            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string propertyName)
            {
                // PropertyChanged is null when no listener is attached, so the check prevents a
                // NullReferenceException.
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion INotifyPropertyChanged Members
        }
    }
}
