/*
 * View for the General page, reported as a SAM command whose CommandName is the GetVersion enum
 * name. It only loads its XAML and keeps the container.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleSam
{
	public partial class General : ISamCommand
	{
		private readonly IUnityContainer m_container;
		public General(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
		}

		#region ICommand Members

		public string CommandName
		{
			get { return enSamCommands.GetVersion.ToString(); }
		}

		public DateTime LastActivationTime { get; set; }

		#endregion
	}
}
