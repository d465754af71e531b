using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
	public partial class SelectApplication : ISamCommand
	{
		public SelectApplication(IUnityContainer container)
		{
			InitializeComponent();

			// Title is not set in this constructor, so the message is built from whatever Title
			// holds after InitializeComponent.
			Content = null;
			Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
		}

		#region ICommand Members

		/// <summary>
		/// Gets the name of the command.
		/// </summary>
		/// <value>The name of the command.</value>
		public string CommandName
		{
			// The command name comes from the enum, so it changes if the enum member is renamed.
			get { return enSamCommands.SelectApplication.ToString(); }
		}

		/// <summary>
		/// Zeit der Aktivierung der Operation.
		/// </summary>
		/// <value>Letzte Aktivierungszeit.</value>
		public DateTime LastActivationTime { get; set; }

		#endregion
	}
}
