using System.Windows.Controls;


namespace GALRENIA.Modules.Menu
{
	/// <summary>
	/// Interaction logic for FieldOnButton.xaml
	/// </summary>
	public partial class FieldOnButton : Button
	{
		/// <summary>
		/// Button subclass whose markup sets nothing, so it behaves as a plain Button.
		/// </summary>
		public FieldOnButton()
		{
			this.InitializeComponent();
		}
	}
}
