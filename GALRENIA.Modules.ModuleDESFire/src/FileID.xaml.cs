/*
 * Hosts the DESFire file-listing document, which starts out showing only a text block made from
 * its title. Rows selected in the grid are copied into the data context's file model as
 * DESFireAppData items. A button opens the matching data, record or value file-access document
 * through the main DESFire view, which is resolved from the Unity container.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Get All File IDs
    /// </summary>
    public partial class FileID : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Needed by BtnToEV1FileAccessPage_Click to resolve the shared ModuleDESFireView.
        /// </summary>
        private readonly IUnityContainer m_container;

        public FileID(IUnityContainer container)
        {
            // Required to initialize variables
            InitializeComponent();

            m_container = container;

            Title = "Get File [IDs, Settings], Delete File";
            // Attached in code, so every selection change updates the model.
            _DataGrid1.SelectionChanged += new SelectionChangedEventHandler(DataGrid1_SelectionChanged);

            Content = null;

            // Replaces the XAML content with a text block built from the title, so it runs after
            // Title is set.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);


        }

        #region IDESFireCommand Members
        public string CommandName
        {
            get { return "Get File [IDs, Settings], Delete File"; }
        }
        #endregion

        public DateTime LastActivationTime { get; set; }
        public string ProductName
        {
            get { return "DES EV1"; }
        }             

        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Do Nothing
        }
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
                // Does nothing if the sender is not a DataGrid or the DataContext does not
                // implement IFileIDModel.
                var dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    var fileModel = this.DataContext as IFileIDModel;
                    if (fileModel != null)
                    {
                        // OfType skips rows that are not DESFireAppData. The model receives a new
                        // list on each change, and an empty list when nothing is selected.
                        fileModel.SelectedDesAppData = dataGrid.SelectedItems.OfType<DESFireAppData>().ToList();
                    }
                }            
        }

        private void BtnToEV1FileAccessPage_Click(object sender, RoutedEventArgs e)
        {
            if (AppGetFileType != null)
            {
                // The view is resolved from the container instead of being created here, so the
                // new document opens in the view the container supplies.
                ModuleDESFireView desfireView = m_container.Resolve<ModuleDESFireView>();

                Type t = desfireView.GetType();

                if (AppGetFileType.Text.Contains("Data"))
                {
                    // CreateOrSelectDocument is non-public, so it is called by reflection with the
                    // document name as its only argument. If that method is renamed or its
                    // signature changes, this call fails at run time, not at compile time.
                    t.InvokeMember("CreateOrSelectDocument", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, desfireView, new Object[] { "Data File Access" });
                    return;
                }
                // The checks run in order and the first match returns. For example, text
                // containing both "Data" and "Record" opens "Data File Access". Text that matches
                // none of the three does nothing.
                if (AppGetFileType.Text.Contains("Record"))
                {
                    t.InvokeMember("CreateOrSelectDocument", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, desfireView, new Object[] { "Record File Access" });
                    return;
                }
                if (AppGetFileType.Text.Contains("Value"))
                {
                    t.InvokeMember("CreateOrSelectDocument", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, desfireView, new Object[] { "Value File Access" });
                    return;
                }
            }
        }
    }
}
