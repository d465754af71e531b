/*
 * Hosts the NTAG 413 DNA key-change page as a dockable document; its tab title is copied from the
 * fixed command name, and it reports a fixed product name through INtagProductName.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG413DNA_ChangeKey.xaml: the NTAG 413 DNA "Change Key " page.
    /// </summary>
    public partial class NTAG413DNA_ChangeKey : DocumentContent, INtagi2cCommand, INtagProductName
    {
        public NTAG413DNA_ChangeKey(IUnityContainer container)
        {
            InitializeComponent();
            Title = CommandName;
        }

        public string CommandName
        {
            get { return "Change Key "; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "NTAG413DNA"; }
        }
    }
}
