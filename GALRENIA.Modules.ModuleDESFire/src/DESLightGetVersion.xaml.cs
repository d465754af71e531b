/*
 * A dockable document page for the DES Light GetVersion command. The constructor loads its XAML
 * and sets the tab title, and the interface properties return fixed command and product names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for GetVersion.xaml
	/// </summary>
	public partial class DESLightGetVersion : AvalonDock.DocumentContent, IDESFireCommand, IDesfireProductName
    {
		private readonly IUnityContainer m_container;

		public DESLightGetVersion(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			
			// The title uses the same padded text that CommandName returns.
			Title = " GetVersion  ";
		}

		#region IDESFireCommand Members

		public string CommandName
		{
			get { return " GetVersion  "; }
		}
		#endregion

		#region IDesFireProductName Members

		public string ProductName
		{
			get { return "DES Light"; }
		}

		#endregion

		#region IActivity Members

		/// <summary>
		/// This auto-property has no logic of its own, so its value is whatever a caller last
		/// assigned.
		/// </summary>
		public DateTime LastActivationTime
		{
			get;
			set;
		}
		#endregion

	}
}
