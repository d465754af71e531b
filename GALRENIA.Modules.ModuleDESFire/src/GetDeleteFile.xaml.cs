/*
 * Docked document for listing DESFire file IDs and settings and for deleting files. Row selection
 * in the file-ID grid is pushed into the view model, and the Get buttons preselect the first row
 * of their grids. A navigation button opens a file-access document on the DESFire module view,
 * chosen from the file-type text. As in the sibling documents, the XAML content is replaced at
 * construction by a title-based message element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for GetDeleteFile.xaml
    /// </summary>
    public partial class GetDeleteFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        public GetDeleteFile(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Get File [IDs, Settings], Delete File " ;
            // Only grdFileId feeds the model here; grdISOFileID gets no selection handler in this
            // code.
            this.grdFileId.SelectionChanged += DataGrid1_SelectionChanged;         
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);            
        }
               
        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Get File [IDs, Settings], Delete File " ; }
        }

        public DateTime LastActivationTime { get; set; }
        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion

        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            if (dg != null)
            {
                IGetDeleteFileModel v = DataContext as IGetDeleteFileModel;
                if (v != null)
                {
                    // Replaces the model's selection with a new list of the selected
                    // DESFireAppData rows, dropping items of any other type. Nothing happens if
                    // DataContext is not an IGetDeleteFileModel.
                    v.SelectedDesAppData = dg.SelectedItems.OfType<DESFireAppData>().ToList();

                    // Setting SelectedIndex to 0 from btnGetFileId_Click lands here, so the
                    // highlighted first row is also scrolled into view.
                    if (grdFileId.SelectedIndex == 0)
                    grdFileId.ScrollIntoView(grdFileId.SelectedItem);
                }
                
            }
        }
        //Highlight 1st row
        private void btnGetFileId_Click(object sender, RoutedEventArgs e)
        {
            grdFileId.SelectedIndex = 0;
        }

        private void btnISOFileID_Click(object sender, RoutedEventArgs e)
        {
            grdISOFileID.SelectedIndex = 0;
        }

        private void BtnToEV2FileAccessPage_Click(object sender, RoutedEventArgs e)
        {
            if (txtFileType.Text != null)
            {
                // The view is resolved on every click before the file type is checked, so it is
                // resolved even when no branch matches.
                ModuleDESFireView lModule = m_container.Resolve<ModuleDESFireView>();
                System.Type type = lModule.GetType();
                // Branches are tested in the order Data, Record, Value, and the first substring
                // hit wins. For example, "Linear Record" opens "Record File Access ", and text
                // containing none of the three opens nothing. The non-public
                // CreateOrSelectDocument is reached by reflection, and the titles are passed
                // exactly as written, trailing spaces included.
                if (txtFileType.Text.Contains("Data"))

                    type.InvokeMember("CreateOrSelectDocument", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, lModule,
                                          new object[] { "Data File Access " });

                else if (txtFileType.Text.Contains("Record"))
                    type.InvokeMember("CreateOrSelectDocument", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, lModule,
                                          new object[] { "Record File Access " });

                else if (txtFileType.Text.Contains("Value"))
                    type.InvokeMember("CreateOrSelectDocument", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, lModule,
                                          new object[] { "Value File Access " });

            }
        }
    }
}
