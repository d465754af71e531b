/*
 * Code-behind for a docked document page that shows the file IDs and settings of a DES Light card.
 * Selecting rows in the file ID grid pushes the selected MFMatchAppData items into the view model
 * held in DataContext. Two buttons only move a grid's selection to its first row, which for the
 * file ID grid runs that same handler whenever the selection actually changes. A third button
 * resolves the module view from the Unity container and, by reflection, asks it to open or select
 * a file access page chosen by the text of the file type box.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightGetFile.xaml
    /// </summary>
    public partial class DESLightGetFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Kept only so the file access button can resolve the module view later.
        /// </summary>
        private readonly IUnityContainer m_container;

        public DESLightGetFile(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = " Get File [IDs, Settings] ";


            // Only the file ID grid is wired here, so selections in the ISO file ID grid do not
            // reach the view model through this handler.
            grdFileId.SelectionChanged += DataGrid1_SelectionChanged;
        }

        void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg != null)
            {
                IDESLightGetFileModel vmodel = DataContext as IDESLightGetFileModel;
                if (vmodel != null)
                {
                    // Replaces the view model's selection with a new list on each change; rows
                    // that are not MFMatchAppData are dropped by OfType.
                    vmodel.SelectedDESLightAppData = dg.SelectedItems.OfType<MFMatchAppData>().ToList();
                    // When the first row is selected, as the Get File ID button does, that row is
                    // scrolled into view.
                    if (grdFileId.SelectedIndex == 0)
                    {
                        grdFileId.ScrollIntoView(grdFileId.SelectedItem);
                    }
                }
            }
        }
        #region IDesFireCommand Members

        public string CommandName
        {
            get
            {
                // Same text as the Title set in the constructor, with the leading and trailing
                // spaces included.
                return " Get File [IDs, Settings] ";
            }
        }

        //requires to get selected module view when more than one commands
        //are opened like GetCardUid and ChangeKeySetting in Desfire
        public DateTime LastActivationTime { get; set; }

        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get
            {
                return "DES Light";
            }
        }
        #endregion

        private void btnGetFileId_Click(object sender, RoutedEventArgs e)
        {
            grdFileId.SelectedIndex = 0;
        }

        private void btnISOFileID_Click(object sender, RoutedEventArgs e)
        {
            grdISOFileID.SelectedIndex = 0;
        }

        private void BtnToDESLightFileAccessPage_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in the order Data, Record, Value, so the first match wins; text
            // matching none of them does nothing.
            if (txtFileType.Text != null)
            {
                ModuleDESFireView tempData = m_container.Resolve<ModuleDESFireView>();
                Type type = tempData.GetType();

                if (txtFileType.Text.Contains("Data"))
                {
                    // CreateOrSelectDocument is not public, so it is called through InvokeMember
                    // with the NonPublic and Instance flags; the string argument names the page,
                    // spaces included.
                    type.InvokeMember("CreateOrSelectDocument", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, tempData, new object[] { " Data File Access " });
                }
                else if (txtFileType.Text.Contains("Record"))
                {
                    type.InvokeMember("CreateOrSelectDocument", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, tempData, new object[] { " Record File Access " });
                }
                else if (txtFileType.Text.Contains("Value"))
                {
                    type.InvokeMember("CreateOrSelectDocument", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, tempData, new object[] { " Value File Access " });
                }
            }
        }
    }
}
