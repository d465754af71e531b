/*
 * Restricts text entry in the value file access view to hexadecimal characters. Typed text and
 * pasted text both go through ValidateTextInput, which rejects anything that matches the non-hex
 * pattern. The key-down handlers block the space key separately. In the constructor, the view's
 * Content is replaced by a text block built from its title.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
	/// <summary>
	/// Interaction logic for EV1ValueFileAccess.xaml
	/// </summary>
	public partial class EV1ValueFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
	{
	    
	    private readonly IUnityContainer m_container;

		/// <summary>
		/// Matches any single character outside 0-9, a-f and A-F, so one match anywhere makes the
		/// input invalid.
		/// </summary>
		string mInvalidCharPattern = "[^0-9a-fA-F]";

		#region CTOR

		public EV1ValueFileAccess(IUnityContainer container)
		{
			InitializeComponent();
			m_container = container;
			Title = "Value File Access";
			Content = null;
			Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
		}

		#endregion

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}

		#region IDESFireCommand Members

		/// <summary>
		/// Gets the Command's display name.
		/// </summary>
		public string CommandName
		{
			get { return "Value File Access"; }
		}

		/// <summary>
		/// Gets or sets the last time it was used to activate the card or went to parking state.
		/// </summary>
		public DateTime LastActivationTime { get; set; }

		#endregion

		private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Space is blocked here because a WPF TextBox does not pass a typed space through
			// PreviewTextInput, so the hex check would never see it.
			if (e.Key == Key.Space)
			{
				e.Handled = true;
			}
		}


		#region IDesfireProductName Members

		public string ProductName
		{
			get { return "DES EV1"; }
		}

		#endregion

		private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (!ValidateTextInput(e.Text))
			{
				e.Handled = true;
			}
		}

		private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
		{
			var text = e.DataObject.GetData(DataFormats.Text) as string; // the variable-length string.

			if (!ValidateTextInput(text))
			{
				e.CancelCommand();
			}
		}

		/// <summary>
		/// Returns false for null, as when the pasted data has no text format. Otherwise it returns
		/// true only if no non-hex character is found: "1aF" passes, "1G" fails on G, and an empty
		/// string passes.
		/// </summary>
		private bool ValidateTextInput(string aTextInput)
		{
			if (aTextInput == null) return false;

			Match result = Regex.Match(aTextInput, mInvalidCharPattern);

			return (((result == null) || (!result.Success)));
		}

		private void TextBoxPreviewTextInputRec(object sender, TextCompositionEventArgs e)
		{
			if (!ValidateTextInput(e.Text))
			{
				e.Handled = true;
			}
		}

		private void TextBoxPreviewKeyDownRec(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Space)
			{
				e.Handled = true;
			}
		}
	}
}
