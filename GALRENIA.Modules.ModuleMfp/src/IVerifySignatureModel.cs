/*
 * Declares a model that reads a signature and verifies it against a public key chosen from a
 * string list. The result is exposed as a status string and a WPF Visibility value.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;


namespace GALRENIA.Modules.ModuleMfp
{
	public interface IVerifySignatureModel
	{
		ObservableCollection<string> PublicKeyList { get; set; }

		string PublicKeySelectedValue { get; set; }

		string VerifySigStatus { get; set; }

		/// <summary>
		/// A System.Windows.Visibility, so the status display can be Visible, Hidden or Collapsed.
		/// </summary>
		Visibility SigStatusVis { get; set; }

		#region ICommands

		ICommand Cmd_VerifySignatureCommand { get; }

		ICommand Cmd_ReadSignatureCommand { get; }
		#endregion ICommands
	}
}
