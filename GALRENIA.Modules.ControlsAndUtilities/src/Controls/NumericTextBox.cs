using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
	public class NumericTextBox : TextBox
	{
		private int m_maxInputLength = 3;

		public int MaxInputLength
		{
			get { return m_maxInputLength; }
			set { m_maxInputLength = value; }
		}

		public static DependencyProperty MaxDigitsProperty;
		static NumericTextBox()
		{
			MaxDigitsProperty = DependencyProperty.Register("MaxDigits",
				typeof (int), typeof (NumericTextBox),
				new FrameworkPropertyMetadata(OnNumberOfDigitsChanged));
		}

		public int MaxDigits
		{
			get { return (int) GetValue(MaxDigitsProperty); }
			set { SetValue(MaxDigitsProperty, value); }
		}

		/// <summary>
		/// MaxDigits drives MaxInputLength; setting MaxInputLength directly does not update
		/// MaxDigits.
		/// </summary>
		public static void OnNumberOfDigitsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var tb = (NumericTextBox) sender;
			tb.MaxInputLength = (int) e.NewValue;
		}

		// Suppress copying, cutting and pasting in the Text Box
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// CanExecute is always false, so menu entries and keyboard shortcuts for these
			// commands are disabled too.
			var copy = new CommandBinding(ApplicationCommands.Copy, null, SuppressCommand);
			var paste = new CommandBinding(ApplicationCommands.Paste, null, SuppressCommand);
			var cut = new CommandBinding(ApplicationCommands.Cut, null, SuppressCommand);
			CommandBindings.AddRange(new[] { copy, cut, paste });
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Key.System is reported while Alt is held, so Alt combinations are swallowed.
			if (e.Key == Key.System || e.Key == Key.Space)
			{
				e.Handled = true;
			}
			base.OnPreviewKeyDown(e);
		}

		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			base.OnPreviewTextInput(e);

			char c;
			// TryParse fails unless the text is exactly one character, so multi-character input is
			// rejected whole.
			if (!char.TryParse(e.Text,out c))
			{
				e.Handled = true;
				return;
			}

			if (!char.IsControl(c) && !char.IsDigit(c))
			{
				e.Handled = true;
				return;
			}

			int current = SelectionStart;
			//Delete the Highlighted text
			if ((SelectionLength != 0))
			{
				// The selection is removed before the length check, so a full box accepts a digit
				// over a selection. With a limit of 3 and "2" selected in "123", "13" remains and
				// the digit goes in.
				Text = Text.Remove(current, SelectionLength);
				Select(current, 0);
				if (Text.Length < m_maxInputLength)
				{
					e.Handled = false;
				}
				else
				{
					e.Handled = true; //sets the handled property to indicator that the character
					//should not be processed as per the input
				}
			}
			else if (Text.Length < m_maxInputLength)
			{
				e.Handled = false; //sets the handled property to indicator that the character
				//should be processed as per the input
			}
			else
			{
				e.Handled = true; //sets the handled property to indicator that the character
				//should not be processed as per the input
			}
		}

		private void SuppressCommand(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			e.Handled = true;
		}
	}
}
