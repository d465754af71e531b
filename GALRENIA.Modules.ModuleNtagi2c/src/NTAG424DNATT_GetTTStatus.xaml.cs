/*
 * A dockable page whose command and product names are fixed literals, unlike the shared 424 DNA
 * pages that take both from their host.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_GetTTStatus.xaml: the NTAG 424 DNA TagTamper "Get TT Status" page.
    /// </summary>
    public partial class NTAG424DNATT_GetTTStatus : DocumentContent, INtagi2cCommand, INtagProductName
    {
        public NTAG424DNATT_GetTTStatus(IUnityContainer container)
        {
            InitializeComponent();
            // The tab title reuses the CommandName literal, so both show the same text.
            Title = CommandName;
        }

        public string CommandName
        {
            get { return "Get TT Status"; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            // This product name differs from the plain "NTAG424DNA" name.
            get { return "NTAG424DNA TagTamper"; }
        }
    }
}
