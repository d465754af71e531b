using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Interaction logic for MICORE.xaml: RF field, reader keys and the register table of the
    /// MICORE model, which is the DataContext.
    /// </summary>
    public partial class MICORE : DocumentContent, IRwdCommand
    {
        public MICORE(IUnityContainer container)
        {
            InitializeComponent();
        }

        #region IRwdCommand Members
        public string CommandName
        {
            get { return "MICORE 1, 2"; }
        }

        public System.DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// The register commands act on the rows selected in the table.
        /// </summary>
        private void Registers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = DataContext as IMICOREModel;
            if (model != null)
                model.SelectedReadWriteRegisterData = Registers.SelectedItems;
        }

        /// <summary>
        /// Key A and key B of the download are picked in the SynchronizeKey dialog.
        /// </summary>
        private void SelectKeys_Click(object sender, RoutedEventArgs e)
        {
            var model = DataContext as IMICOREModel;
            if (model != null)
                new SynchronizeKey(model) { Owner = Window.GetWindow(this) }.ShowDialog();
        }
    }
}
