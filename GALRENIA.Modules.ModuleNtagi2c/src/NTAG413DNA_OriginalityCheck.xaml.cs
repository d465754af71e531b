/*
 * Hosts a dockable page for reading and verifying a signature, marked as a command and as
 * belonging to the NTAG413DNA product. Only the injected container and fixed strings are set up
 * here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using AvalonDock;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Resources;
using System.IO.Ports;
using System.Windows.Controls.Primitives;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG413DNA_OriginalityCheck.xaml
    /// </summary>
    public partial class NTAG413DNA_OriginalityCheck : DocumentContent, INtagi2cCommand, INtagProductName
    {
        readonly IUnityContainer m_container;


        public NTAG413DNA_OriginalityCheck(IUnityContainer container)
        {

            InitializeComponent();
            this.m_container = container;
            // The tab title is its own literal with a trailing space and differs from CommandName,
            // so the two must be edited separately.
            Title = "Read/Verify Signature ";
        }

        public string CommandName
        {
            get { return "Read Signature"; }
        }

        public DateTime LastActivationTime { get; set; }
        #region INTAG424DNA_ProductName Interface
        public string ProductName
        {
            get { return "NTAG413DNA"; }
        }
        #endregion
    }
}
