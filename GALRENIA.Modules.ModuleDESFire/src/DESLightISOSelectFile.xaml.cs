/*
 * Sets up the DES Light select view as a dockable document with a fixed title, and stores the
 * injected container. The command members report that same name, the product label and a settable
 * activation time.
 */
using System;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;

#region Using Directives
using BraviNor;
using System;
using System.Windows;
using GALRENIA.Modules.ModuleRwd.Core;
using System.Windows.Controls;
#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for DESLightISOSelectFile.xaml
    /// </summary>
    public partial class DESLightISOSelectFile : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

       
        public DESLightISOSelectFile(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // The trailing space is part of the string, and CommandName returns the same text.
            this.Title = "Select ";
        }

        #region IDESFireCommand Members

        public string CommandName
        {
            get { return "Select "; }
        }

        public DateTime LastActivationTime
        {
            // This stays DateTime.MinValue until a caller sets it.
            get;
            set;
        }


        public string ProductName
        {
            get { return "DES Light"; }
        }

        #endregion

   
    }
}
