/*
 * Provides a WPF TextBox that filters typing, clipboard commands and focus loss according to a
 * Mask of HEX, DATA or ASCII. The dependency properties all share one static change callback,
 * which copies their values into private fields; the input overrides, the LostFocus handler and
 * the Copy/Paste/Cut handlers read those fields rather than the properties. In HEX mode the text
 * is kept as hex digits after a marker prefix and capped at two digits per byte. DATA mode
 * rebuilds a signed number on every keystroke and clamps it to MinimumValue/MaximumValue. ASCII
 * mode caps the text at one character per byte. Switching Mask between HEX and ASCII converts the
 * current text between the two forms, and the clipboard bindings only take effect once
 * OnApplyTemplate has run.
 */
using System;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using System.Globalization;


using System.Windows.Controls.Primitives;

using System.Text.RegularExpressions;

using System.Text;


using GALRENIA.Resources;

using System.Windows.Threading;



namespace GALRENIA.Modules.ControlsAndUtilities.Controls

{
    public class ASCiiHexTextBoxData : TextBox

    {

        #region DependenceProperties



        /// <summary>
        /// Lower clamp for DATA input, mirrored into m_MinValue by OnPropertyChanged; the default
        /// int.MinValue leaves the lower side effectively open.
        /// </summary>
        public static DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(int), typeof(ASCiiHexTextBoxData), new FrameworkPropertyMetadata(int.MinValue, OnPropertyChanged));



        public int MinimumValue

        {

            get { return (int)GetValue(MinimumValueProperty); }

            set { SetValue(MinimumValueProperty, value); }

        }



        /// <summary>
        /// Upper clamp for DATA input, mirrored into m_MaxValue; e.g. with 100 here, typing a digit
        /// that makes "150" rewrites the text to "100".
        /// </summary>
        public static DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(int), typeof(ASCiiHexTextBoxData), new FrameworkPropertyMetadata(int.MaxValue, OnPropertyChanged));



        public int MaximumValue

        {

            get { return (int)GetValue(MaximumValueProperty); }

            set { SetValue(MaximumValueProperty, value); }

        }



        /// <summary>
        /// The metadata gives no default, so the property starts at 0. The callback only runs on a
        /// real change, so the limit fields keep their initial 32 and 8 until NumberOfBytes is set
        /// to a non-zero value.
        /// </summary>
        public static DependencyProperty NumberOfBytesProperty = DependencyProperty.Register("NumberOfBytes", typeof(int), typeof(ASCiiHexTextBoxData), new FrameworkPropertyMetadata(OnPropertyChanged));



        public int NumberOfBytes

        {

            get { return (int)GetValue(NumberOfBytesProperty); }

            set { SetValue(NumberOfBytesProperty, value); }

        }



        /// <summary>
        /// Default HEX matches the initial m_MaskType, so fields and property agree before any
        /// change.
        /// </summary>
        public static DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(MaskType), typeof(ASCiiHexTextBoxData), new FrameworkPropertyMetadata(MaskType.HEX, OnPropertyChanged));



        public MaskType Mask

        {

            get { return (MaskType)GetValue(MaskProperty); }

            set { SetValue(MaskProperty, value); }

        }



        /// <summary>
        /// When false, the LostFocus handler leaves the text unpadded.
        /// </summary>
        public static DependencyProperty AutoCompleteProperty = DependencyProperty.Register("AutoComplete", typeof(bool), typeof(ASCiiHexTextBoxData), new FrameworkPropertyMetadata(true, OnPropertyChanged));



        public bool AutoComplete

        {

            get { return (bool)GetValue(AutoCompleteProperty); }

            set { SetValue(AutoCompleteProperty, value); }

        }



        /// <summary>
        /// Read once by the Initialized handler in the constructor, which skips writing the marker
        /// when this is true.
        /// </summary>
        public static DependencyProperty UseInDataGridProperty = DependencyProperty.Register("UseInDataGrid", typeof(bool), typeof(ASCiiHexTextBoxData), new FrameworkPropertyMetadata(false, OnPropertyChanged));



        public bool UseInDataGrid

        {

            get { return (bool)GetValue(UseInDataGridProperty); }

            set { SetValue(UseInDataGridProperty, value); }

        }



        #endregion



        #region Fields



        private readonly string HEX_MARKER = "";

        /// <summary>
        /// Every caret and length check in HEX mode is offset by this count, so that the digits
        /// after the marker are what gets limited.
        /// </summary>
        private readonly int HEX_MARKER_LENGTH;



        /// <summary>
        /// Maximum number of hex digits after the marker; OnPropertyChanged sets it to
        /// NumberOfBytes * 2, e.g. 4 bytes allow 8 digits.
        /// </summary>
        private int m_NumberOfAllowedHexBits = 32;

        /// <summary>
        /// Maximum text length in ASCII mode and the Space limit outside HEX mode; set to
        /// NumberOfBytes, one character per byte.
        /// </summary>
        private int m_NumberOfAllowsASCiiBits = 8;

        private bool m_AutoComplete = true;

        private bool m_UseInDataGrid = false;

        private int m_MaxValue = Int32.MaxValue;

        private int m_MinValue = int.MinValue;

        private MaskType m_MaskType = MaskType.HEX;



        #endregion



        #region Constructor





        /// <summary>
        /// Initialized fires after the properties set in XAML are applied, so m_UseInDataGrid
        /// already reflects a UseInDataGrid value given there when the handler checks it.
        /// </summary>
        public ASCiiHexTextBoxData()

        {

            this.Initialized += (sender, e) =>

            {

                if (!m_UseInDataGrid)

                {

                    this.Text = HEX_MARKER;

                }

            }; this.LostFocus += ASCiiHexTextBox_LostFocus;

        }



        /// <summary>
        /// The bindings added here mark their routed events handled, so they replace the TextBox's
        /// built-in Copy, Paste and Cut for this control.
        /// </summary>
        public override void OnApplyTemplate()

        {

            base.OnApplyTemplate();



            CommandBinding copyBinding = new CommandBinding(ApplicationCommands.Copy, ExecuteCopy, CanExecuteCopy);

            CommandBinding pasteBinding = new CommandBinding(ApplicationCommands.Paste, ExecutePaste, CanExecutePaste);

            CommandBinding cutBinding = new CommandBinding(ApplicationCommands.Cut, ExecuteCut, CanExecuteCut);



            this.CommandBindings.Add(copyBinding);

            this.CommandBindings.Add(pasteBinding);

            this.CommandBindings.Add(cutBinding);

        }



        #endregion



        #region Methods





        #region OverwritingMethods



        /// <summary>
        /// Filters keys that do not reach OnPreviewTextInput. In HEX mode, system keys (Alt
        /// combinations) and Space are swallowed, and Delete only passes when the caret lies
        /// between the end of the marker and the end of the text. In the other masks, Space passes
        /// only while the text is shorter than NumberOfBytes.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)

        {

            TextBox tb = (TextBox)e.OriginalSource;

            int selectionStart = tb.SelectionStart;



            if (m_MaskType == MaskType.HEX)

            {

                if (e.Key == Key.System)

                {

                    e.Handled = true;

                }

                else if (e.Key == Key.Delete)

                {

                    // Delete removes the character after the caret, so it is allowed only when
                    // that character is a hex digit and not part of the marker or past the end.
                    if (selectionStart >= HEX_MARKER_LENGTH && selectionStart < (tb.Text.Length))

                    {

                        e.Handled = false;

                    }

                    else

                    {

                        // A Delete outside the digit range moves the caret just after the marker
                        // and is not applied.
                        tb.Select(HEX_MARKER_LENGTH, 0);

                        e.Handled = true;

                    }

                }

                else if (e.Key == Key.Back)

                {

                    e.Handled = false;

                }

                else if (e.Key == Key.Space)

                {

                    e.Handled = true;

                }

            }

            else if (e.Key == Key.Space)

            {

                // This branch applies to every non-HEX mask, DATA included; e.g. with 8 bytes and
                // 8 characters already typed, Space is blocked.
                if (tb.Text.Length < m_NumberOfAllowsASCiiBits)

                {

                    e.Handled = false;

                }

                else

                {

                    e.Handled = true;

                }

            }

            else if (e.Key == Key.Delete)

            {

                e.Handled = false;

            }



            base.OnPreviewKeyDown(e);

        }



        /// <summary>
        /// Decides, per typed character, whether the TextBox may insert it (Handled false) or not.
        /// DATA mode always inserts the character itself and then marks the event handled.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)

        {

            TextBox textBox = e.OriginalSource as TextBox;

            int selectionStart = textBox.SelectionStart;

            char character;



            // Char.TryParse fails unless e.Text is exactly one character, so multi-character
            // compositions return here with Handled untouched and reach the TextBox unfiltered.
            if (!Char.TryParse(e.Text, out character))

            {

                return;

            }



            if (m_MaskType == MaskType.HEX)

            {

                if (IsHexChar(character))

                {

                    // With a selection, the selected digits are removed first, so the length check
                    // below measures the text as it will be before the typed digit replaces them.
                    if (textBox.SelectionLength != 0)

                    {

                        if (selectionStart < HEX_MARKER_LENGTH)

                        {

                            // A selection that starts inside the marker is cut from the end of the
                            // marker, with its length shortened by the part lying inside the
                            // marker, so the marker itself survives.
                            textBox.Text = textBox.Text.Remove(HEX_MARKER_LENGTH, textBox.SelectionLength - (selectionStart == 0 ? 2 : 1));

                            textBox.Select(HEX_MARKER_LENGTH, 0);

                        }

                        else

                        {

                            textBox.Text = textBox.Text.Remove(selectionStart, textBox.SelectionLength);

                            textBox.Select(selectionStart, 0);

                        }



                        // The typed digit is allowed only if, after removing the selection, the
                        // digits are still below the two-per-byte limit.
                        if (textBox.Text.Length < m_NumberOfAllowedHexBits + HEX_MARKER_LENGTH)

                        {

                            e.Handled = false;

                        }

                        else

                        {

                            e.Handled = true;

                        }

                    }

                    else

                    {

                        if (textBox.Text.Length < m_NumberOfAllowedHexBits + HEX_MARKER_LENGTH)

                        {

                            // A caret at or before the end of the marker is moved just past it, so
                            // new digits never land inside the prefix.
                            if (selectionStart <= HEX_MARKER_LENGTH)

                            {

                                textBox.Select(HEX_MARKER_LENGTH, 0);

                            }

                            e.Handled = false;

                        }

                        else

                        {

                            e.Handled = true;

                        }

                    }

                }

                else

                {

                    e.Handled = true;

                }

            }

            else if (m_MaskType == MaskType.DATA)

            {

                // Only a lone negative sign or digits pass IsSymbolValid; anything else is
                // rejected through Handled.
                Boolean isSymbolValid = IsSymbolValid(e.Text);



                e.Handled = !isSymbolValid;



                // From here the new text is built by hand: the selection is removed, the symbol is
                // applied at caretIndex, and the result is parsed, clamped and normalised before
                // being written back in one assignment.
                if (isSymbolValid)

                {

                    int caretIndex = textBox.CaretIndex;

                    String text = textBox.Text;

                    bool isDecimalEntered = false;

                    int numOfSymbolsAdded = 0;



                    if (textBox.SelectionLength > 0)

                    {

                        text = text.Substring(0, textBox.SelectionStart) + text.Substring(textBox.SelectionStart + textBox.SelectionLength);

                        caretIndex = textBox.SelectionStart;

                    }



                    int index;

                    // Applies when the typed text equals the culture's decimal separator: every
                    // existing separator is removed, with the caret shifted left for each one
                    // before it, so that only the newly typed one remains.
                    if (e.Text == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)

                    {

                        while (true)

                        {

                            index = text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);



                            if (index == -1)

                            {

                                break;

                            }



                            text = text.Substring(0, index) + text.Substring(index + 1);



                            if (caretIndex > index)

                            {

                                caretIndex--;

                            }

                        }



                        // A separator typed at the start gets a leading zero, e.g. ".5" becomes
                        // "0.5"; the same happens right after a leading negative sign, e.g. "-.5"
                        // becomes "-0.5".
                        if (caretIndex == 0)

                        {

                            text = "0" + text;

                            caretIndex++;

                        }

                        else if (caretIndex == 1 && ("" + text[0]) == NumberFormatInfo.CurrentInfo.NegativeSign)

                        {

                            text = NumberFormatInfo.CurrentInfo.NegativeSign + "0" + text.Substring(1);

                            caretIndex++;

                        }



                        // A separator typed at the end appends separator plus "0", and
                        // numOfSymbolsAdded later selects that "0" so the next digit overwrites
                        // it.
                        if (caretIndex == text.Length)

                        {

                            numOfSymbolsAdded = 1;

                            isDecimalEntered = true;

                            text = text + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0";

                            caretIndex++;

                        }

                    }

                    else if (e.Text == NumberFormatInfo.CurrentInfo.NegativeSign)

                    {

                        // isDecimalEntered is reused here to stop the generic insertion below,
                        // because the sign is placed by toggling rather than inserted at the
                        // caret.
                        isDecimalEntered = true;



                        // The sign toggles: if the current text already has one, every occurrence
                        // is removed; otherwise one is prepended to the current text, e.g. "42"
                        // becomes "-42" and caret 1 becomes 2.
                        if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))

                        {

                            text = text.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, string.Empty);

                            if (caretIndex != 0)

                                caretIndex--;

                        }

                        else

                        {

                            text = NumberFormatInfo.CurrentInfo.NegativeSign + textBox.Text;

                            caretIndex++;

                        }

                    }



                    // Ordinary digits are inserted at the caret, e.g. "12" with caret 1 and "5"
                    // typed gives "152" with caret 2.
                    if (!isDecimalEntered)

                    {

                        text = text.Substring(0, caretIndex) + e.Text + (caretIndex < textBox.Text.Length ? text.Substring(caretIndex) : string.Empty);

                        caretIndex++;

                    }



                    double dValue = 0.0;

                    // Parsing uses the current culture. Text that fails to parse collapses to "0".
                    if (Double.TryParse(text, out dValue))

                    {

                        // int limits widen to double here; a clamped value replaces the whole
                        // text, e.g. min 0 and "-7" become "0".
                        double validatedValue = ValidateLimits(m_MinValue, m_MaxValue, dValue);



                        if (dValue != validatedValue)

                        {

                            text = validatedValue.ToString();

                        }

                        else if (dValue == 0.0 && !text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))

                        {

                            text = "0";

                        }

                    }

                    else

                    {

                        text = "0";

                    }



                    // Strips leading zeros unless the next character is the separator, moving the
                    // caret left for each one, e.g. "0012" with caret 3 becomes "12" with caret 1,
                    // while "0.5" is kept.
                    while (text.Length > 1 && text[0] == '0' && ("" + text[1]) != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)

                    {

                        text = text.Substring(1);

                        if (caretIndex > 0)

                            caretIndex--;

                    }



                    // The same stripping after a leading negative sign, e.g. "-05" becomes "-5",
                    // with the caret never moved before the sign.
                    while (text.Length > 2 && ("" + text[0]) == NumberFormatInfo.CurrentInfo.NegativeSign && text[1] == '0' && ("" + text[2]) != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)

                    {

                        text = NumberFormatInfo.CurrentInfo.NegativeSign + text.Substring(2);

                        if (caretIndex > 1)

                            caretIndex--;

                    }



                    // Clamping or stripping can make the text shorter than the computed caret,
                    // e.g. "1500" clamped to "100", so the caret is bounded to the new length.
                    if (caretIndex > text.Length)

                    {

                        caretIndex = text.Length;

                    }



                    textBox.Text = text;

                    textBox.CaretIndex = caretIndex;

                    textBox.SelectionStart = caretIndex;

                    // Selects the auto-appended "0" after a trailing separator; in every other
                    // case this is 0 and nothing is selected.
                    textBox.SelectionLength = numOfSymbolsAdded;

                    // The text was already written above, so the TextBox must not insert the
                    // character a second time.
                    e.Handled = true;

                }

            }

            else if (m_MaskType == MaskType.ASCII)

            {

                // IsChar accepts Unicode letters, digits and whitespace. Only the caret position
                // is compared with NumberOfBytes, so with 8 bytes, caret positions 0 to 7 accept a
                // character.
                if (IsChar(character))

                {

                    if (selectionStart >= 0 && selectionStart < m_NumberOfAllowsASCiiBits)

                    {

                        e.Handled = false;

                    }

                    else

                    {

                        e.Handled = true;

                    }

                }

                else

                {

                    e.Handled = true;

                }

            }



            base.OnPreviewTextInput(e);

        }



        #endregion



        #region EventsMethods



        /// <summary>
        /// Shared by all six dependency properties; each branch copies the new value into the field
        /// the handlers read.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)

        {

            ASCiiHexTextBoxData asciiBox = (ASCiiHexTextBoxData)sender;



            if (e.Property == NumberOfBytesProperty)

            {

                // Two hex digits per byte and one character per byte, e.g. 4 gives 8 hex digits
                // and 4 ASCII characters.
                asciiBox.m_NumberOfAllowedHexBits = (int)e.NewValue * 2;

                asciiBox.m_NumberOfAllowsASCiiBits = (int)e.NewValue;

            }



            if (e.Property == MaskProperty)

            {

                asciiBox.m_MaskType = (MaskType)e.NewValue;

                if (asciiBox.m_MaskType == MaskType.HEX)

                {

                    // Switching to HEX re-encodes the current text through ASCIIToHex, e.g. "AB"
                    // becomes "0x4142"; an empty text just receives the marker.
                    if (asciiBox.Text != string.Empty)

                    {

                        asciiBox.Text = asciiBox.ASCIIToHex(asciiBox.Text);

                    }

                    else

                    {

                        asciiBox.Text = asciiBox.HEX_MARKER;

                    }

                }

                // Switching to ASCII removes the first two characters when the text starts with
                // the marker and then decodes the digit pairs; switching to DATA leaves the text
                // unchanged.
                if (asciiBox.m_MaskType == MaskType.ASCII && asciiBox.Text != string.Empty)

                {

                    asciiBox.Text = asciiBox.Text.StartsWith(asciiBox.HEX_MARKER) ? asciiBox.Text.Remove(0, 2) : asciiBox.Text;

                    asciiBox.Text = asciiBox.HexToASCII(asciiBox.Text);

                }

            }



            if (e.Property == AutoCompleteProperty)

            {

                asciiBox.m_AutoComplete = (bool)e.NewValue;

            }



            if (e.Property == UseInDataGridProperty)

            {

                asciiBox.m_UseInDataGrid = (bool)e.NewValue;

            }



            if (e.Property == MaximumValueProperty)

            {

                asciiBox.m_MaxValue = (int)e.NewValue;

            }



            if (e.Property == MinimumValueProperty)

            {

                asciiBox.m_MinValue = (int)e.NewValue;

            }

        }



        /// <summary>
        /// Pads the text with trailing "0" characters up to full length when AutoComplete is on;
        /// DATA text is never padded.
        /// </summary>
        private void ASCiiHexTextBox_LostFocus(object sender, RoutedEventArgs e)

        {

            if (!m_AutoComplete)

            {

                return;

            }



            ASCiiHexTextBoxData textBox = sender as ASCiiHexTextBoxData;

            TextBox textBoxInside = e.OriginalSource as TextBox;



            if (textBox == null || textBoxInside == null)

            {

                return;

            }



            // HEX pads to the digit limit plus the marker length, so with 4 bytes the digits after
            // the marker are filled up to 8.
            if (textBox.m_MaskType == MaskType.HEX && textBoxInside.Text.Length < textBox.m_NumberOfAllowedHexBits + textBox.HEX_MARKER_LENGTH)

            {

                for (int i = textBoxInside.Text.Length; i < textBox.m_NumberOfAllowedHexBits + textBox.HEX_MARKER_LENGTH; i++)

                {

                    textBoxInside.Text += "0";

                }

            }



            // ASCII pads to NumberOfBytes, e.g. "AB" with 4 bytes becomes "AB00".
            if (textBox.m_MaskType == MaskType.ASCII && textBoxInside.Text.Length < textBox.m_NumberOfAllowsASCiiBits)

            {

                for (int i = textBoxInside.Text.Length; i < textBox.m_NumberOfAllowsASCiiBits; i++)

                {

                    textBoxInside.Text += "0";

                }

            }

        }



        #endregion



        #region HelpMethods



        /// <summary>
        /// Strips all whitespace and a leading literal "0x", then requires every remaining
        /// character to be a hex digit; an empty or whitespace-only string passes.
        /// </summary>
        private bool IsHexString(string str)

        {

            str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", "");



            if (str.StartsWith("0x"))

            {

                str = str.Remove(0, 2);

            }



            foreach (char c in str)

            {

                if (!IsHexChar(c))

                {

                    return false;

                }

            }



            return true;

        }



        /// <summary>
        /// Accepts 0-9, A-F and a-f; the hex branch of OnPreviewTextInput rejects everything else.
        /// </summary>
        private bool IsHexChar(char character)

        {

            if ((character >= 'A' && character <= 'F') ||

                (character >= 'a' && character <= 'f') ||

                (character >= '0' && character <= '9'))

            {

                return true;

            }

            else

            {

                return false;

            }

        }



        /// <summary>
        /// Char.IsLetterOrDigit is Unicode-aware, so non-Latin letters and digits pass as well as
        /// ASCII ones.
        /// </summary>
        private bool IsChar(char character)

        {

            if (Char.IsLetterOrDigit(character) || Char.IsWhiteSpace(character))

            {

                return true;

            }

            else

            {

                return false;

            }

        }



        /// <summary>
        /// Decodes consecutive two-digit hex pairs into characters, e.g. "4142" gives "AB"; an odd
        /// trailing digit is ignored because the loop stops before it, and a non-hex pair makes
        /// int.Parse throw.
        /// </summary>
        private string HexToASCII(string hexString)

        {

            if (hexString.StartsWith(HEX_MARKER))

            {

                hexString = hexString.Remove(0, HEX_MARKER_LENGTH);

            }



            var sb = new StringBuilder();

            for (var i = 0; i <= hexString.Length - 2; i += 2)

            {

                sb.Append(Convert.ToString(Convert.ToChar(int.Parse(hexString.Substring(i, 2), NumberStyles.HexNumber))));

            }



            return sb.ToString();

        }



        /// <summary>
        /// Encodes each character's code as lower-case hex with at least two digits after a "0x"
        /// prefix, e.g. "Az" gives "0x417a"; codes above 0xFF produce more digits.
        /// </summary>
        private string ASCIIToHex(string asciiString)

        {

            string hex = "0x";

            foreach (char c in asciiString)

            {

                int tmp = c;

                hex += String.Format("{0:x2}", Convert.ToUInt32(tmp.ToString()));

            }



            return hex;

        }



        /// <summary>
        /// In HEX mode copying needs a selection, and a selection that starts inside the marker is
        /// trimmed to start after it before the copy runs. ASCII always allows copy. In DATA mode
        /// CanExecute keeps its default false while the event is still marked handled, so copying
        /// is disabled there.
        /// </summary>
        private void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)

        {

            TextBox textBox = e.OriginalSource as TextBox;

            if (textBox == null)

            {

                e.CanExecute = false;

                e.Handled = true;

                return;

            }



            int selectionStart = textBox.SelectionStart;



            if (this.Mask == MaskType.HEX)

            {

                if (textBox.SelectionLength != 0)

                {

                    if (selectionStart < HEX_MARKER_LENGTH)

                    {

                        textBox.Select(HEX_MARKER_LENGTH, textBox.SelectionLength - (selectionStart == 0 ? 2 : 1));

                        e.CanExecute = true;

                    }

                    else

                    {

                        e.CanExecute = true;

                    }

                }

                else

                {

                    e.CanExecute = false;

                }

            }

            else if (this.Mask == MaskType.ASCII)

            {

                e.CanExecute = true;

            }



            e.Handled = true;

        }



        /// <summary>
        /// Copies SelectedText, so the trimming done in CanExecuteCopy decides what reaches the
        /// clipboard.
        /// </summary>
        private void ExecuteCopy(object sender, ExecutedRoutedEventArgs e)

        {

            TextBox textBox = e.OriginalSource as TextBox;



            if (textBox == null)

            {

                e.Handled = true;

                return;

            }



            Clipboard.SetText(textBox.SelectedText);

            e.Handled = true;

        }



        /// <summary>
        /// Enables paste only for clipboard text that fits the mask, and in HEX mode moves the
        /// selection or caret out of the marker first. DATA mode is left with CanExecute false.
        /// </summary>
        private void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)

        {

            // Any exception from clipboard access or the checks is swallowed, leaving CanExecute
            // at its default false.
            try

            {

                if (!Clipboard.ContainsText())

                {

                    e.CanExecute = false;

                    e.Handled = true;

                    return;

                }



                TextBox textBox = e.OriginalSource as TextBox;



                if (textBox == null)

                {

                    e.CanExecute = false;

                    e.Handled = true;

                    return;

                }



                string clipboardText = Clipboard.GetText();



                if (this.Mask == MaskType.HEX)

                {

                    if (!IsHexString(clipboardText))

                    {

                        e.CanExecute = false;

                        e.Handled = true;

                        return;

                    }



                    int selectionStart = textBox.SelectionStart;



                    if (textBox.SelectionLength != 0)

                    {

                        if (selectionStart < HEX_MARKER_LENGTH)

                        {

                            // A selection that covers nothing but marker characters moves the
                            // caret after the marker and disables the paste.
                            if (textBox.SelectionLength <= HEX_MARKER_LENGTH)

                            {

                                if (textBox.SelectedText == "0x" || textBox.SelectedText == "0" || textBox.SelectedText == "x")

                                {

                                    textBox.Select(HEX_MARKER_LENGTH, 0);

                                    e.CanExecute = false;

                                    e.Handled = true;

                                    return;

                                }

                            }

                            // Otherwise the selection is moved to start after the marker and
                            // shortened by the part that lay inside it.
                            textBox.Select(HEX_MARKER_LENGTH, textBox.SelectionLength - (selectionStart == 0 ? HEX_MARKER_LENGTH : HEX_MARKER_LENGTH - 1));

                            e.CanExecute = true;

                        }

                        else

                        {

                            e.CanExecute = true;

                        }

                    }

                    else

                    {

                        if (selectionStart < HEX_MARKER_LENGTH)

                        {

                            textBox.Select(HEX_MARKER_LENGTH, 0);

                            e.CanExecute = true;

                        }

                        else

                        {

                            e.CanExecute = true;

                        }

                    }

                }

                else if (this.Mask == MaskType.ASCII)

                {

                    // The paste is enabled if any run of letters or digits occurs anywhere in the
                    // clipboard text, e.g. "a-b" passes, and the text itself is not filtered
                    // afterwards.
                    Regex regexObj = new Regex(@"\s?[A-Za-z0-9]+");

                    MatchCollection matchesFound = regexObj.Matches(clipboardText);



                    if (matchesFound.Count > 0)

                    {

                        e.CanExecute = true;

                    }

                    else

                    {

                        e.CanExecute = false;

                    }

                }



                e.Handled = true;

            }

            catch (Exception)

            {



            }

        }



        /// <summary>
        /// Inserts only as much clipboard text as still fits within the limit, then places the
        /// caret after the inserted part. When nothing fits, the text is left as it is, and marking
        /// the event handled still stops the default paste.
        /// </summary>
        private void ExecutePaste(object sender, ExecutedRoutedEventArgs e)

        {

            TextBox textBox = e.OriginalSource as TextBox;



            if (textBox == null)

            {

                e.Handled = true;

                return;

            }



            string clipboardText = Clipboard.GetText();

            int selectionStart = textBox.SelectionStart;



            if (this.Mask == MaskType.HEX)

            {

                // Whitespace and a leading "0x" are removed to match what IsHexString validated,
                // so only the digits get inserted.
                clipboardText = System.Text.RegularExpressions.Regex.Replace(clipboardText, @"\s", "");



                if (clipboardText.StartsWith("0x"))

                {

                    clipboardText = clipboardText.Remove(0, 2);

                }



                if (textBox.SelectionLength != 0)

                {

                    // Room left once the selection is gone: limit + selected length − current
                    // length. E.g. with the text at the limit and 3 characters selected, the room
                    // is 3, and clipboard "ABCDE" inserts "ABC".
                    int byteNumDiff = (m_NumberOfAllowedHexBits + HEX_MARKER_LENGTH) + textBox.SelectionLength - (textBox.Text.Length);

                    if (byteNumDiff > 0)

                    {

                        this.Text = this.Text.Remove(selectionStart, textBox.SelectionLength);

                        this.Text = this.Text.Insert(selectionStart, clipboardText.Substring(0, byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff));

                        textBox.Select(selectionStart + (byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff), 0);

                    }

                }

                else

                {

                    // Without a selection the room is the limit minus the current length; a
                    // non-positive value means the text is full.
                    int byteNumDiff = (m_NumberOfAllowedHexBits + HEX_MARKER_LENGTH) - textBox.Text.Length;

                    if (byteNumDiff > 0)

                    {

                        this.Text = textBox.Text.Insert(selectionStart, clipboardText.Substring(0, byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff));

                        textBox.Select(selectionStart + (byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff), 0);

                    }

                }

            }

            else if (this.Mask == MaskType.ASCII)

            {

                if (textBox.SelectionLength != 0)

                {

                    // The same room calculation for ASCII, against NumberOfBytes with no marker:
                    // e.g. 8 bytes, 6 characters and 2 selected give a room of 4.
                    int byteNumDiff = (m_NumberOfAllowsASCiiBits) - (textBox.Text.Length - textBox.SelectionLength);

                    if (byteNumDiff > 0)

                    {

                        this.Text = this.Text.Remove(selectionStart, textBox.SelectionLength);

                        this.Text = this.Text.Insert(selectionStart, clipboardText.Substring(0, byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff));

                        textBox.Select(selectionStart + (byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff), 0);

                    }

                }

                else

                {

                    int byteNumDiff = (m_NumberOfAllowsASCiiBits) - textBox.Text.Length;

                    if (byteNumDiff > 0)

                    {

                        this.Text = textBox.Text.Insert(selectionStart, clipboardText.Substring(0, byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff));

                        textBox.Select(selectionStart + (byteNumDiff > clipboardText.Length ? clipboardText.Length : byteNumDiff), 0);

                    }

                }

            }



            e.Handled = true;

        }



        /// <summary>
        /// Mirrors CanExecuteCopy: in HEX mode a selection that covers only marker characters is
        /// refused and one reaching into the marker is trimmed; ASCII always allows cut, and DATA
        /// keeps CanExecute false.
        /// </summary>
        private void CanExecuteCut(object sender, CanExecuteRoutedEventArgs e)

        {

            TextBox textBox = e.OriginalSource as TextBox;

            if (textBox == null)

            {

                e.CanExecute = false;

                return;

            }



            int selectionStart = textBox.SelectionStart;



            if (this.Mask == MaskType.HEX)

            {

                if (textBox.SelectionLength != 0)

                {

                    if (selectionStart < HEX_MARKER_LENGTH)

                    {

                        if (textBox.SelectionLength <= 2)

                        {

                            if (textBox.SelectedText == "0x" || textBox.SelectedText == "0" || textBox.SelectedText == "x")

                            {

                                textBox.Select(HEX_MARKER_LENGTH, 0);

                                e.CanExecute = false;

                                e.Handled = true;

                                return;

                            }

                        }



                        textBox.Select(HEX_MARKER_LENGTH, textBox.SelectionLength - (selectionStart == 0 ? 2 : 1));

                        e.CanExecute = true;

                    }

                    else

                    {

                        e.CanExecute = true;

                    }

                }

                else

                {

                    e.CanExecute = false;

                }

            }

            else if (this.Mask == MaskType.ASCII)

            {

                e.CanExecute = true;

            }



            e.Handled = true;

        }



        /// <summary>
        /// Puts the current selection on the clipboard and then removes it from the text, after
        /// CanExecuteCut has already trimmed it out of the marker.
        /// </summary>
        private void ExecuteCut(object sender, ExecutedRoutedEventArgs e)

        {

            TextBox textBox = e.OriginalSource as TextBox;



            if (textBox == null)

            {

                e.Handled = true;

                return;

            }



            string tmpString = textBox.Text.Substring(textBox.SelectionStart, textBox.SelectionLength);

            Clipboard.SetText(tmpString);

            textBox.Text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength);

            e.Handled = true;

        }



        /// <summary>
        /// True for exactly the culture's negative sign or for a string of Char.IsDigit characters,
        /// which includes non-ASCII decimal digits; an empty string also returns true.
        /// </summary>
        private bool IsSymbolValid(String str)

        {

            if (str == NumberFormatInfo.CurrentInfo.NegativeSign)

            {

                return true;

            }



            foreach (char c in str)

            {

                if (!Char.IsDigit(c))

                {

                    return false;

                }

            }



            return true;

        }



        /// <summary>
        /// Returns min when value is below min, otherwise max when value is above max, otherwise
        /// value, e.g. min 0, max 100 and value 150 give 100. Double.Equals treats NaN as equal to
        /// NaN, so a NaN bound switches that side's check off.
        /// </summary>
        private double ValidateLimits(double min, double max, double value)

        {

            if (!min.Equals(double.NaN) && value < min)

            {

                return min;

            }

            else if (!max.Equals(double.NaN) && value > max)

            {

                return max;

            }



            return value;

        }



        #endregion



        #endregion

    }

}
