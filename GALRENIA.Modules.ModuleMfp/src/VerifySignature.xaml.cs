using System;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GALRENIA.Modules.Navigator;
using System.Xml.Serialization;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Interaction logic for VerifySignature.xaml
    /// </summary>
    public partial class VerifySignature : IMfpCommand, IMfpProductName
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">IUnityContainer</param>
        public VerifySignature(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
      
            // The dock tab title matches the CommandName shown in navigation.
            Title = "Originality Check";
            
        }

        /// <summary>
        /// Returns the CommandName value.
        /// </summary>
        public string CommandName
        {
            get { return "Originality Check"; }
        }

        /// <summary>
        /// Time when the command has been activated last time.
        /// </summary>
        public DateTime LastActivationTime { get; set; }


        public string ProductName
        {
            // Fixed product name used by IMfpProductName to tie this view to one card type.
            get { return "MFP EV1"; }
        }


    }
}
