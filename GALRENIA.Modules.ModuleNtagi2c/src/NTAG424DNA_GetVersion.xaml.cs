/*
 * A dockable document page for the Get Version command of the NTAG424DNA product. It exposes the
 * product name and the command name as fixed strings and sets its title once in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using ActionService;
using GALRENIA.History;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	/// <summary>
	/// Interaction logic for NTAG424DNA_GetVersion.xaml
	/// </summary>
	public partial class NTAG424DNA_GetVersion : AvalonDock.DocumentContent, INtagProductName, INtagi2cCommand
	{
		private readonly IUnityContainer m_container;

		/// <summary>
		/// The product name is a constant that sits alongside the command name, so a caller can
		/// tell which product the page belongs to.
		/// </summary>
		public string ProductName
		{
			get
			{
				return "NTAG424DNA";
			}
		}

		public string CommandName
		{
			get
			{
				return "Get Version";
			}
		}

		public NTAG424DNA_GetVersion(IUnityContainer container)
		{
			// The container is stored before the XAML is initialized, but nothing in the
			// constructor reads it.
			m_container = container;
			InitializeComponent();
			this.Title = "Get Version";
		}

		/// <summary>
		/// This value stays at its default until a caller assigns it.
		/// </summary>
		public DateTime LastActivationTime
		{
			get;
			set;
		}

	}

}
