/*
 * A dockable document that serves as the SAM command named TAM Authentication. It keeps the
 * content built from its XAML and does not use the container it is given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for ICODeDNATAM.xaml
    /// </summary>
    public partial class ICODeDNATAM : DocumentContent, ISamCommand
    {
        public ICODeDNATAM(IUnityContainer container)
        {
            InitializeComponent();
        }

        public string CommandName
        {
            get { return @"TAM Authentication"; }
        }

        public DateTime LastActivationTime { get; set; }
    }
}
