/*
 * Document pane for the SAM command "ImportKey": it sets its Title, shows a message block built
 * from it instead of the XAML content, and reports its command name and activation time through
 * ISamCommand.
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
    /// Interaction logic for ImportKey_DotNet4.xaml
    /// </summary>
    public partial class ImportKey : DocumentContent, ISamCommand
    {

        public ImportKey(IUnityContainer container)
        {
            InitializeComponent();
            // Set first so the message created below reads "ImportKey".
            Title = "ImportKey";
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public string CommandName
        {
            get
            {
                return "ImportKey";
            }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
