using System.Windows.Controls;


namespace GALRENIA.Modules.Menu
{
	/// <summary>
	/// Interaction logic for HelpMenuControl.xaml
	/// </summary>
	public partial class HelpMenuControl : MenuItem
	{
		/// <summary>
		/// MenuItem subclass whose markup sets nothing, so it behaves as a plain MenuItem.
		/// </summary>
		public HelpMenuControl()
		{
			this.InitializeComponent();
		}
	}
}
