/*
 * Document pane for the SAM command named "AuthenticatePICC": after its XAML is loaded, its
 * content is replaced with a message text block built from its Title, and it exposes the command
 * name and a settable last-activation time for ISamCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for AuthenticatePICC_DotNet4.xaml
    /// </summary>
    public partial class AuthenticatePICC : DocumentContent, ISamCommand
    {

        public AuthenticatePICC(IUnityContainer container)
        {
            InitializeComponent();
            // Replaces whatever content InitializeComponent loaded with a text block that
            // NavigatorModule builds from the current Title.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get
            {
                return "AuthenticatePICC";
            }
        }

        public DateTime LastActivationTime { get; set; }

        private void btnSendPart2_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSendPart1_Click(object sender, RoutedEventArgs e)
        {
           
        }
    }
}
