/*
 * Dockable document page for the ULCAuthenticatePICC SAM command that shows only a text block,
 * with X-Ultralight as its CommandName.
 */
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ULCAuthenticatePICC.xaml
    /// </summary>
    public partial class ULCAuthenticatePICC : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;

        #region  ISamCommand Members

        public ULCAuthenticatePICC(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            this.Content = null;
            // Title is not set in this constructor, so the message uses whatever Title holds after
            // InitializeComponent.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get
            {
                return "X-Ultralight";
            }
        }

        public System.DateTime LastActivationTime { get; set; }
        #endregion
    }
}
