/*
 * Document pane for the MAM authentication command: it loads its XAML layout and, through
 * ISamCommand, exposes a fixed command name and a settable last-activation time.
 */
using System;
using System.Windows.Threading;
using ActionService;
using AvalonDock;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ICODeDNAMAM.xaml
    /// </summary>
    public partial class ICODeDNAMAM : DocumentContent, ISamCommand
    {
        public ICODeDNAMAM(IUnityContainer container)
        {
            InitializeComponent();
        }

        public string CommandName
        {
            get { return "MAM Authentication"; }
        }

        public DateTime LastActivationTime
        {
            get; set;
        }
    }
}
