/*
 * Document pane for the SAM command "GenerateKeyPair": it sets its Title, then shows a message
 * block built from that Title in place of its XAML content, and reports its name and activation
 * time via ISamCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using BraviNor;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for GenerateKeyPair_DotNet4.xaml
    /// </summary>
    public partial class GenerateKeyPair : DocumentContent, ISamCommand
    {

        public GenerateKeyPair(IUnityContainer container)
        {
            InitializeComponent();
            // Title must be set before the next lines, because the message block is created from
            // Title.
            Title = "GenerateKeyPair";
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get
            {
                return "GenerateKeyPair";
            }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
