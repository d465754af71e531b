/*
 * Hosts the TagTamper page's view and names it: the fixed command name, trailing spaces included,
 * also serves as the document title, and the product name ties the page to the NTAG424DNA
 * TagTamper.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNATT_ISOReadUpdateBinary.xaml: the NTAG 424 DNA TagTamper "Read Update Binary  " page.
    /// </summary>
    public partial class NTAG424DNATT_ISOReadUpdateBinary : DocumentContent, INtagi2cCommand, INtagProductName
    {
        public NTAG424DNATT_ISOReadUpdateBinary(IUnityContainer container)
        {
            InitializeComponent();
            // Title copies CommandName, so changing the name changes the title too.
            Title = CommandName;
        }

        public string CommandName
        {
            get { return "Read Update Binary  "; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "NTAG424DNA TagTamper"; }
        }
    }
}
