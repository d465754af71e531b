/*
 * A dockable document page for the GPIO reset and clear event detection register command, with a
 * fixed command name and title. A DataContext change listener is attached in the constructor,
 * removed on unload and attached again on each load.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;
using ActionService;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using BraviNor;
using AvalonDock;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	/// <summary>
	/// Interaction logic for GPIO_ResetClearEventDetection.xaml
	/// </summary>
	public partial class GPIO_ResetClearEventDetection : DocumentContent, INtagi2cCommand
	{
		private readonly IUnityContainer m_container;

		public string CommandName
		{
			get
			{
				return "GPIO Reset & Clear Event Detection Register Settings";
			}
		}
		public GPIO_ResetClearEventDetection(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			// The DataContext property descriptor reports value changes on this control to
			// handlers added through AddValueChanged.
			PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
			EventHandler dataContextHandler = (sender, e) =>
			{
				NTAG5EditConfigurationModel dc = DataContext as NTAG5EditConfigurationModel;
			};
			dpd.AddValueChanged(this, dataContextHandler);
			// The Unloaded handler is registered before the Loaded handler, but the order does not
			// matter because each reacts to a separate event.
			Unloaded += (s, e) => dpd.RemoveValueChanged(this, dataContextHandler);
			// Calling remove then add keeps a single subscription even when the constructor
			// already attached one and this is the first load.
			Loaded += (s, e) =>
			{
				dpd.RemoveValueChanged(this, dataContextHandler);
				dpd.AddValueChanged(this, dataContextHandler);
			};

			this.Title = "GPIO Reset & Clear Event Detection Register Settings";
		}

		public DateTime LastActivationTime
		{
			get;
			set;
		}

	}
}
