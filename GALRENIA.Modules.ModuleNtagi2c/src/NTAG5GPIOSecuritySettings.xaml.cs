/*
 * A dockable document page for NTAG5 GPIO security settings, with a fixed command name and a title
 * that the constructor sets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	/// <summary>
	/// Interaction logic for NTAG5GPIOSecuritySettings.xaml
	/// </summary>
	public partial class NTAG5GPIOSecuritySettings : DocumentContent, INtagi2cCommand
	{
		private readonly IUnityContainer m_container;

		public string CommandName
		{
			get
			{
				return "NTAG5 GPIO Security Settings";
			}
		}

		public NTAG5GPIOSecuritySettings(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			this.Title = "NTAG5 GPIO Security Settings";
		}

		/// <summary>
		/// Nothing here sets this value; it holds whatever time a caller last assigned.
		/// </summary>
		public DateTime LastActivationTime
		{
			get;
			set;
		}

	}
}
