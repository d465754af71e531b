using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_OriginalityCheck.xaml: the "Read/Verify Signature" page. The NTAG 424 DNA and the 424 DNA TagTamper
    /// pages share it; the host gives the page name and the product.
    /// </summary>
    public partial class NTAG424DNA_OriginalityCheck : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly string m_commandName;
        private readonly string m_productName;

        public NTAG424DNA_OriginalityCheck(IUnityContainer container, string commandName, string productName)
        {
            InitializeComponent();
            m_commandName = commandName;
            m_productName = productName;
            Title = commandName;
        }

        public string CommandName
        {
            get { return m_commandName; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return m_productName; }
        }
    }
}
