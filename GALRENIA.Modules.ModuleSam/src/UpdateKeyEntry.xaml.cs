/*
 * Page for the SAM UpdateKeyEntry command. The constructor sets the title from the command enum
 * and replaces the XAML content with a text block built from that title.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
	public partial class UpdateKeyEntry : ISamCommand
	{
		readonly IUnityContainer m_container;

		public UpdateKeyEntry(IUnityContainer container)
		{
			this.InitializeComponent();
			m_container = container;
			Title = enSamCommands.UpdateKeyEntry.ToString();
			Content = null;
			Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
		}

		#region ICommand Members

		public string CommandName
		{
			get { return enSamCommands.UpdateKeyEntry.ToString(); }
		}

		public DateTime LastActivationTime { get; set; }

		#endregion
	}
}
