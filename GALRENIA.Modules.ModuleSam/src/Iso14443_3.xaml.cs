/*
 * A dock document page for the "ISO14443A-3" SAM command, exposed through ISamCommand. The
 * constructor clears its content and then replaces it with a text block built from the page title.
 */
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
	/// <summary>
	/// Interaction logic for Iso14443_3.xaml
	/// </summary>
	public partial class ISO14443_3 : DocumentContent, ISamCommand
	{
		readonly IUnityContainer m_container;

		public ISO14443_3(IUnityContainer container)
		{
			InitializeComponent();

			m_container = container;

			Content = null; //due to redraw
			Content = GALRENIA.Modules.Navigator.NavigatorModule.CreateTxtBlockWithMsg(Title);
		}

		public string CommandName
		{
			get { return "ISO14443A-3"; }
		}

		public System.DateTime LastActivationTime { get; set; }
	}
}
