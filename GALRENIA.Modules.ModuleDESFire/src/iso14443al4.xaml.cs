/*
 * A dockable document panel, built from its XAML markup, that reports a fixed command name and
 * product name through the interfaces it implements.
 */
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleDESFire.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class ISO14443AL4 : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        public ISO14443AL4(IUnityContainer container)
        {
            // Creates the controls declared in the paired XAML markup, so it must run before any
            // of them are touched.
            InitializeComponent();
        }

        public System.DateTime LastActivationTime { get; set; }

        public string CommandName
        {
            // A constant, so every instance reports the same name.
            get { return "ISO14443A Layer 4"; }
        }
        
        public string ProductName
        {
            get { return "DES";}
        }
    }
}
