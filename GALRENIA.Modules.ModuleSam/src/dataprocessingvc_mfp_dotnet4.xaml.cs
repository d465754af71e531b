using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using System.Windows;

using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaktionslogik für dataprocessingvc_mfp_dotnet4.xaml
    /// </summary>
    public partial class DataProcessingVC_MFP : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor.
        /// Created the visual Content
        /// </summary>
        public DataProcessingVC_MFP(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // The designed XAML content is discarded here; only a message block built from Title
            // stays visible.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region implementation of ISamCommand

        public string CommandName
        {
            // Name under which this window appears in the SAM command list.
            get { return "VirtualCard, ProximityCheck"; }
        }

        /// <summary>
        /// Zuletzt Zeitpunkt, wann dieses Fenster aktiviert wurde.
        /// Benötigt, um alle DocumentContents oder Pane in den KeyStore-Werkzeugen
        /// nach Aktivierung­reihenfolge (ZOrder) anzuordnen.
        /// </summary>
        public System.DateTime LastActivationTime
        {
            get;
            set;
        }

        #endregion
    }
}
