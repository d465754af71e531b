/*
 * WPF view that implements ISamCommand under the name "KillAuthentication". The constructor loads
 * the XAML, then replaces its content with a text block made from its Title, so only that message
 * is displayed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for KillAuthentication.xaml
    /// </summary>
    public partial class Kill_Authentication : ISamCommand
    {
        public Kill_Authentication(IUnityContainer container)
        {
            InitializeComponent();
            Content = null;

            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return "KillAuthentication"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
