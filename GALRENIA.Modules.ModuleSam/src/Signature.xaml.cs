/*
 * Declares the PKI-Signatures SAM command page. Its constructor keeps the container and replaces
 * the content with a text block built from Title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Log;
using GALRENIA.Resources;
using GALRENIA.Modules.Navigator;
using Microsoft.Practices.Unity;
using AvalonDock;

namespace GALRENIA.Modules.ModuleSam
{
    public partial class Signature : DocumentContent, ISamCommand
    {
        private readonly IUnityContainer m_container;
        public Signature(IUnityContainer container)
        {
            InitializeComponent();
            this.m_container = container;
            Content = null;
            Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        #region Properties

        public String CommandName
        {
            get { return "PKI-Signatures"; }
        }

        /// <summary>
        /// Nothing in this class reads or writes this value.
        /// </summary>
        public DateTime LastActivationTime { get; set; }

        #endregion
    }
}
