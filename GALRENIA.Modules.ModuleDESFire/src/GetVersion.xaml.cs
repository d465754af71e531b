/*
 * Sets up a DES EV2 GetVersion command page: it reports a fixed command and product name and sets
 * its Title to the command text.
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
using GALRENIA.Log;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for GetVersion.xaml
    /// </summary>
    public partial class GetVersion : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        #region IDESFireCommand Members
        public string CommandName
        {
            get
            {
                // The trailing spaces are part of the name and match the Title set in the
                // constructor exactly.
                return "GetVersion  ";
            }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion
        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion


        /// <summary>
        /// InitializeComponent runs before the Title is set, so the XAML-declared content exists
        /// first.
        /// </summary>
        public GetVersion(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            this.Title = "GetVersion  ";
        }
    }
}
