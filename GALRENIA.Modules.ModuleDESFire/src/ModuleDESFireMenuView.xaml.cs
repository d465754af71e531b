/*
 * WPF user control whose bindings resolve against the menu model taken from the presenter model
 * assigned to it.
 */
using System.Windows;
using System.Windows.Controls;
using GALRENIA.Modules.ModuleDESFire.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for ModuleDESFireMenuView.xaml
	/// </summary>
	public partial class ModuleDESFireMenuView : UserControl, IModuleDESFireMenuView
	{
		public ModuleDESFireMenuView()
		{
			InitializeComponent();
		}

		public IModuleDESFireMenuPresenterModel Model
		{
			set
			{
				// Value must be a ModuleDESFireMenuPresenterModel; otherwise the cast yields null
				// and this access throws.
				DataContext = (value as ModuleDESFireMenuPresenterModel).DESFireMenuModel;
			}
		}
	}
}
