/*
 * Code-behind for the "Get Version" view of the MFP EV1 product: it builds the XAML content, sets
 * the window title and returns fixed command and product names through IMfpCommand and
 * IMfpProductName.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;


namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for GetVersionEV1.xaml
    /// </summary>
    public partial class GetVersionEV1 : IMfpCommand,IMfpProductName
    {
        private readonly IUnityContainer m_container;
        

               
        public GetVersionEV1(IUnityContainer container)
        {
            m_container = container;
            InitializeComponent();
            Title = "Get Version";
           
        }

        /// <summary>
        /// The same text is the key under which ModuleMfpModule registers IGetVersionEV1Model.
        /// </summary>
        public string CommandName
        {
            get { return "Get Version"; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "MFP EV1"; }
        }
    }
}
