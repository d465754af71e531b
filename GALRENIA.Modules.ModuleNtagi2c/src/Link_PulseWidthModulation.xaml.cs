/*
 * A dockable document page for the link pulse width modulation and configuration command, showing
 * a fixed name and title. It ties a DataContext change listener to the control's lifetime:
 * attached on construction, removed on unload, and reattached on load without duplicating.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	/// <summary>
	/// Interaction logic for Link_PulseWidthModulation.xaml
	/// </summary>
	public partial class Link_PulseWidthModulation : DocumentContent, INtagi2cCommand
	{
		private readonly IUnityContainer m_container;

		public string CommandName
		{
			get
			{
				return "Link Pulse Width Modulation & Configuration Settings";
			}
		}

		public Link_PulseWidthModulation(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			// The descriptor for DataContext lets the page observe changes to its own DataContext.
			PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
			EventHandler dataContextChanged = (sender, e) =>
			{
				NTAG5EditConfigurationModel dc = DataContext as NTAG5EditConfigurationModel;
			};
			dpd.AddValueChanged(this, dataContextChanged);
			// Removing first means repeated loads never stack more than one subscription of the
			// same handler.
			Loaded += delegate
			{
				dpd.RemoveValueChanged(this, dataContextChanged);
				dpd.AddValueChanged(this, dataContextChanged);
			};
			Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };

			this.Title = "Link Pulse Width Modulation & Configuration Settings";
		}
		/// <summary>
		/// Only the caller sets this value; nothing in this class assigns it.
		/// </summary>
		public DateTime LastActivationTime	{	get;	set;	}


	}
}
