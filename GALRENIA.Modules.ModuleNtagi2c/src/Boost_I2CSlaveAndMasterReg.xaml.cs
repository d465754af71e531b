/*
 * A dockable document page for the boost I2C slave and master register command that reports a
 * fixed command name and title. While the page is loaded, it keeps a listener on changes to its
 * own DataContext.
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
	/// Interaction logic for Boost_I2CSlaveAndMasterReg.xaml
	/// </summary>
	public partial class Boost_I2CSlaveAndMasterReg : DocumentContent, INtagi2cCommand
	{
		private readonly IUnityContainer m_container;

		public string CommandName
		{
			get
			{
				return "Boost I2C Slave and Master Register Settings";
			}
		}

		public Boost_I2CSlaveAndMasterReg(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			// Going through the DataContext property descriptor lets the control watch its own
			// DataContext. The descriptor keeps the handler referenced until RemoveValueChanged is
			// called.
			PropertyDescriptor dpd = TypeDescriptor.GetProperties(this)["DataContext"];
			EventHandler dataContextChanged = (sender, e) =>
			{
				NTAG5EditConfigurationModel dc = DataContext as NTAG5EditConfigurationModel;
			};
			dpd.AddValueChanged(this, dataContextChanged);
			// Removing before adding leaves exactly one subscription, whether the handler came
			// from the constructor or from an earlier load after an unload.
			Loaded += delegate
			{
				dpd.RemoveValueChanged(this, dataContextChanged);
				dpd.AddValueChanged(this, dataContextChanged);
			};
			// Detaching on unload means the descriptor stops holding this page while it is off
			// screen.
			Unloaded += delegate { dpd.RemoveValueChanged(this, dataContextChanged); };

			this.Title = "Boost I2C Slave and Master Register Settings";
		}

		public DateTime LastActivationTime	{	get;	set;	}
		
	}
}
