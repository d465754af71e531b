/*
 * WPF view that implements ISamCommand under the name "ISOAuthentication". The constructor loads
 * the XAML and then swaps all of it for a text block made from its Title, so only that message is
 * displayed, and the container argument is not kept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ModuleSam.MacroRecorder;

namespace GALRENIA.Modules.ModuleSam
{    
    /// <summary>
    /// Interaction logic for ISOAuthentication.xaml
    /// </summary>
    public partial class IsoAuthentication : ISamCommand
    {
        public IsoAuthentication(IUnityContainer container)
        {
            InitializeComponent();
            Content = null;

            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName        
        {
            get { return "ISOAuthentication"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
