/*
 * Defines the "Get Card UID" command page for the DES EV1 product; its constructor loads the XAML
 * layout, then swaps the page content for a text block built from the title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

using Microsoft.Win32;
using BraviNor;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1GetCardUID.xaml
    /// </summary>
    public partial class EV1GetCardUid : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Assigned once in the constructor from the injected container.
        /// </summary>
        private readonly IUnityContainer m_container;

        #region IDESFireCommand Members
        public string CommandName
        {
            get
            {
                // Same string as the Title set in the constructor, so change both together.
                return "Get Card UID";
            }
        }

        /// <summary>
        /// Auto-property; it holds DateTime.MinValue until a caller sets it.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion

        /// <summary>
        /// Page for reading the card UID.
        /// </summary>
        public EV1GetCardUid(IUnityContainer container)
        {
            InitializeComponent();
            this.m_container = container;
            this.Title = "Get Card UID";
            // Clearing Content before assigning makes the placeholder text block replace the
            // loaded layout.
            this.Content = null;
            // The text block is built from Title, so Title must be set before this line runs.
            this.Content = Navigator.NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }
    }
}
