using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG413DNANDEF.xaml: the NTAG 413 DNA "NDEF Write" page: a URI written as the NDEF message.
    /// </summary>
    public partial class NTAG413DNANDEF : DocumentContent, INtagi2cCommand, INtagProductName
    {
        public NTAG413DNANDEF(IUnityContainer container)
        {
            InitializeComponent();
            Title = CommandName;
        }

        public string CommandName
        {
            get { return "NDEF Write"; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "NTAG413DNA"; }
        }
    }
}
