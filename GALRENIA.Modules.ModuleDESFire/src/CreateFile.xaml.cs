/*
 * Hosts the Create File command as a dockable document for the "DES EV2" product. The constructor
 * loads the XAML view, keeps the Unity container, sets the tab title and then hides a fixed set of
 * controls. CommandName and ProductName return constant strings, and LastActivationTime is a plain
 * settable property.
 */
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for CreateFile.xaml
    /// </summary>
    public partial class CreateFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container = null;

        public CreateFile(IUnityContainer container)
        {
            InitializeComponent();

            m_container = container;
            Title = "Create File ";
            // These assignments run after InitializeComponent, so they override whatever
            // visibility the XAML gives these controls, and every one starts hidden.
            this.button9.Visibility = Visibility.Hidden;

            this.groupBox12.Visibility = Visibility.Hidden;
            this.groupBox13.Visibility = Visibility.Hidden;

            this.TMACFileGroupBox.Visibility = Visibility.Hidden;
            this.label3.Visibility = Visibility.Hidden;
            this.aSCiiHexTextBox6.Visibility = Visibility.Hidden;
            this.button2.Visibility = Visibility.Hidden;
            this.button3.Visibility = Visibility.Hidden;
            this.activTMIToolTip.Visibility = Visibility.Hidden;
            this.deactivTMIToolTip.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Name of teh command this document content focuses.
        /// </summary>
        public string CommandName
        {
            get
            {
                // Matches the Title set in the constructor, including the trailing space.
                return "Create File ";
            }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get
            {
                return "DES EV2";
            }
        }
    }
}
