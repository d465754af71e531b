/*
 * Document pane for the SAM command "ChangeKeyPICC": it swaps its XAML content for a Title-based
 * message block and reports its command name and last activation time through ISamCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ChangeKeyPICC.xaml
    /// </summary>
    public partial class ChangeKeyPICC : DocumentContent, ISamCommand
    {

        public ChangeKeyPICC(IUnityContainer container)
        {
            InitializeComponent();
            // Any content loaded from XAML is discarded in favour of the message block.
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get
            {
                return "ChangeKeyPICC";
            }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
