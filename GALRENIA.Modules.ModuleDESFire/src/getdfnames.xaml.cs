#region Using Directives

using System;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;
#endregion

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for GetDFNames.xaml
	/// </summary>
	public partial class GetDFNames : DocumentContent, IDESFireCommand, IDesfireProductName
	{

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// 
		private readonly IUnityContainer m_container;
		/// <summary>
		/// Shows only a text block with the title in place of the XAML content, so the grid and
		/// button defined there are never displayed.
		/// </summary>
		public GetDFNames(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			this.Title = CommandName;
			// Content is cleared before the message block is set.
			this.Content = null;
			this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);

		}
		#region IDESFireCommand Members
		/// <summary>
		/// Gets the name of the command.
		/// </summary>
		/// <value>The name of the command.</value>
		public string CommandName
		{
			get
			{
				return "Get DF Names ";
			}
		}

		/// <summary>
		/// Gets/Sets the last Activation Time.
		/// </summary>
		/// <value>The last activation time.</value>
		public DateTime LastActivationTime { get; set; }

		public string ProductName
		{
			get { return "DES EV2"; }
		}
		#endregion
	}
}
