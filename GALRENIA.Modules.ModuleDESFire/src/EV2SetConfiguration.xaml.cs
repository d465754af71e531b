/*
 * A dockable document page for the DES EV2 Set Configuration command that shows only a text block
 * with its title. The interface properties return fixed command and product names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for EV2SetConfiguration.xaml
	/// </summary>
	public partial class EV2SetConfiguration : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
	{
		private readonly IUnityContainer m_container;

		public EV2SetConfiguration(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;

			Title = "Set Configuration ";
			// Content is replaced after InitializeComponent, so whatever the XAML placed there is
			// dropped in favour of a message block built from Title.
			this.Content = null;
			this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
		}

		#region IDESFireCommand Members

		public string CommandName
		{
			get { return "Set Configuration "; }
		}
		#endregion

		#region IDesFireProductName Members

		public string ProductName
		{
			get { return "DES EV2"; }
		}

		#endregion

		#region IActivity Members

		public DateTime LastActivationTime
		{
			get;
			set;
		}
		#endregion

	}
}
