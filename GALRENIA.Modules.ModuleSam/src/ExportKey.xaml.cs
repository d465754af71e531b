/*
 * Dockable document page for the ExportKey SAM command that shows only a text message. The
 * constructor keeps the Unity container, sets the title and builds the content from it, while
 * CommandName and LastActivationTime supply the ISamCommand members.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ExportKey.xaml
    /// </summary>
    public partial class ExportKey : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;

        #region  ISamCommand Members

        public ExportKey(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Title has to be set before the content is built below, because the message text is
            // taken from it.
            this.Title = "ExportKey";
            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get
            {
                return "ExportKey";
            }
        }

        public System.DateTime LastActivationTime { get; set; }
        #endregion
    }
}
