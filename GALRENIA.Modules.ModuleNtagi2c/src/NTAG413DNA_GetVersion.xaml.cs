/*
 * Code-behind for the NTAG413DNA "Get Version" document pane. The constructor loads the XAML,
 * keeps the container and sets the title. The class then exposes a fixed command name, a fixed
 * product name and a settable activation time.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using NdefLibrary.Ndef;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.StatusBar;
using Fasterflect;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using System.Windows.Controls;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.StatusBar.Core;
using System.Windows.Markup;
namespace GALRENIA.Modules.ModuleNtagi2c
{
	/// <summary>
	/// Interaction logic for NTAG413DNA_GetVersion.xaml
	/// </summary>
	public partial class NTAG413DNA_GetVersion : AvalonDock.DocumentContent, INtagProductName, INtagi2cCommand
	{
            
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Backing field for LastActivationTime; it stays DateTime.MinValue until a caller sets it.
        /// </summary>
        DateTime m_LastActivateTime;

        #region Constructor / Destructor of Class
        public NTAG413DNA_GetVersion(IUnityContainer container)
		{
			this.InitializeComponent();

			m_container = container;
            this.Title = "Get Version ";
		}

       
        #endregion

        #region Abstract Methods implemented

        public string CommandName
        {
            get
            {
                // Includes the trailing space so it matches Title exactly.
                return "Get Version ";
            }
        }
        #endregion Abstract Methods implemented

        #region LastAcitvationTime
        public DateTime LastActivationTime
        {
            get { return m_LastActivateTime; }
            set { m_LastActivateTime = value; }
        }

        #endregion LastAcitvationTime

        /// <summary>
        /// Fixed product name, the same value returned by NTAG413DNA_ISOReadUpdateBinary.
        /// </summary>
        public string ProductName
        {
            get { return "NTAG413DNA"; }
        }
    }
}
