using System;
using System.Linq;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.ModuleDESFire;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_GetKeyVersion.xaml: the "Get Key Version" page. The NTAG 424 DNA and the 424 DNA TagTamper
    /// pages share it; the host gives the page name and the product.
    /// </summary>
    public partial class NTAG424DNA_GetKeyVersion : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly string m_commandName;
        private readonly string m_productName;

        public NTAG424DNA_GetKeyVersion(IUnityContainer container, string commandName, string productName)
        {
            InitializeComponent();
            m_commandName = commandName;
            m_productName = productName;
            Title = commandName;
        }

        public string CommandName
        {
            get { return m_commandName; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return m_productName; }
        }

        /// <summary>
        /// The rows selected in the grid are the keys Get Key Version asks for.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            INTAG424DNAGetKeyVersionModel model = DataContext as INTAG424DNAGetKeyVersionModel;
            if (model != null)
            {
                model.SelectedKeyVersionData = _DataGrid.SelectedItems.OfType<DESFireSecurityData>().ToList();
            }
        }
    }
}
