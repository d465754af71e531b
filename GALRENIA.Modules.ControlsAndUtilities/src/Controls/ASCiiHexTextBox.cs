/*
 * Implements a WPF text box that limits input to one of three formats chosen by Mask: hex digits
 * kept behind a leading "0x" marker, a short run of ASCII-style letters, digits and whitespace, or
 * a signed integer clamped to a range. Property changes pass through OnPropertyChanged into
 * private fields, and the key, text-input, clipboard and focus handlers read those fields or the
 * Mask property. OnPreviewKeyDown keeps deletions and the caret out of the marker, and
 * OnPreviewTextInput filters and caps each typed character. The Copy, Paste and Cut bindings added
 * in OnApplyTemplate trim selections that reach into the marker. Switching Mask rewrites the text
 * between hex and ASCII, and losing focus pads short text with '0' when AutoComplete is on.
 */
namespace GALRENIA.Modules.ControlsAndUtilities.Controls
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using GALRENIA.Resources;

    /// <summary>
    /// Provides an input control for Hex and ASCII Values
    /// </summary>
    public class ASCiiHexTextBox : TextBox
    {
        #region Dependency Properties

        /// <summary>
        /// Every property registers OnPropertyChanged, which copies the new value into a matching
        /// private field; the handlers read those fields rather than the properties. The limits
        /// default to the full Int32 range, so no clamping happens until they are set.
        /// </summary>
        public static DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(int), typeof(ASCiiHexTextBox), new FrameworkPropertyMetadata(Int32.MinValue, OnPropertyChanged));
        public static DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(int), typeof(ASCiiHexTextBox), new FrameworkPropertyMetadata(Int32.MaxValue, OnPropertyChanged));
        /// <summary>
        /// No default is given, so NumberOfBytes starts at 0 and its callback has not run; until it
        /// is set, the caps stay at the constructor's 32 hex digits and 8 ASCII characters. Setting
        /// it to 4 allows 8 hex digits after the marker and 4 ASCII characters.
        /// </summary>
        public static DependencyProperty NumberOfBytesProperty = DependencyProperty.Register("NumberOfBytes", typeof(int), typeof(ASCiiHexTextBox), new FrameworkPropertyMetadata(OnPropertyChanged));
        /// <summary>
        /// A change of Mask does more than store it: the callback also converts the current text
        /// between the hex and ASCII forms.
        /// </summary>
        public static DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(MaskType), typeof(ASCiiHexTextBox), new FrameworkPropertyMetadata(MaskType.Hex, OnPropertyChanged));
        public static DependencyProperty AutoCompleteProperty = DependencyProperty.Register("AutoComplete", typeof(bool), typeof(ASCiiHexTextBox), new FrameworkPropertyMetadata(true, OnPropertyChanged));
        public static DependencyProperty UseInDataGridProperty = DependencyProperty.Register("UseInDataGrid", typeof(bool), typeof(ASCiiHexTextBox), new FrameworkPropertyMetadata(false, OnPropertyChanged));
       
        #endregion

        #region Properties

        /// <summary>
        /// Lower bound used only in Int32 mode; a typed value below it is replaced by this number.
        /// </summary>
        public int MinimumValue
        {
            get 
            {
                return (int)this.GetValue(ASCiiHexTextBox.MinimumValueProperty);
            }
            set
            {
                this.SetValue(ASCiiHexTextBox.MinimumValueProperty, value);
            }
        }

        /// <summary>
        /// Upper bound used only in Int32 mode; a typed value above it is replaced by this number.
        /// </summary>
        public int MaximumValue
        {
            get
            {
                return (int)this.GetValue(ASCiiHexTextBox.MaximumValueProperty);
            }
            set
            {
                this.SetValue(ASCiiHexTextBox.MaximumValueProperty, value);
            }
        }

        /// <summary>
        /// Sets the length cap: hex mode allows twice this many digits after the marker, ASCII mode
        /// this many characters.
        /// </summary>
        public int NumberOfBytes
        {
            get { return (int)this.GetValue(ASCiiHexTextBox.NumberOfBytesProperty); }
            set { this.SetValue(ASCiiHexTextBox.NumberOfBytesProperty, value); }
        }

        public MaskType Mask
        {
            get { return (MaskType)this.GetValue(ASCiiHexTextBox.MaskProperty);  }
            set { this.SetValue(ASCiiHexTextBox.MaskProperty, value); }
        }

        /// <summary>
        /// When true, leaving the box pads short text with '0' up to the cap of the current mask.
        /// </summary>
        public bool AutoComplete
        {
            get { return (bool)this.GetValue(ASCiiHexTextBox.AutoCompleteProperty); }
            set { this.SetValue(ASCiiHexTextBox.AutoCompleteProperty, value); }
        }

        /// <summary>
        /// Read only by the Initialized handler, which then leaves the text alone instead of
        /// writing the marker.
        /// </summary>
        public bool UseInDataGrid
        {
            get { return (bool)this.GetValue(ASCiiHexTextBox.UseInDataGridProperty); }
            set { this.SetValue(ASCiiHexTextBox.UseInDataGridProperty, value); }
        }

        #endregion

        #region Constant Members

        /// <summary>
        /// The marker text and its length; several handlers also use the literal "0x" and the
        /// number 2, so these values must stay in step with them.
        /// </summary>
        private readonly string HEX_MARKER;
        private readonly int HEX_MARKER_LENGTH;

        #endregion
        
        #region Data Members

        /// <summary>
        /// Number of hex digits allowed after the marker; the text length cap in hex mode is this
        /// plus HEX_MARKER_LENGTH.
        /// </summary>
        private int m_NumberOfAllowedHexBits;
        /// <summary>
        /// Maximum text length in ASCII mode.
        /// </summary>
        private int m_NumberOfAllowsASCiiBits;
        /// <summary>
        /// These fields mirror the dependency properties and are written only by OnPropertyChanged
        /// and, for some of them, the constructor.
        /// </summary>
        private bool m_AutoComplete;
        private bool m_UseInDataGrid;
        private int m_MaxValue;
        private int m_MinValue;
        private MaskType m_MaskType;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Sets the mirror fields to the registered defaults, because OnPropertyChanged fires only
        /// on a change; the hex and ASCII caps start at 32 digits and 8 characters rather than
        /// being derived from NumberOfBytes.
        /// </summary>
        public ASCiiHexTextBox()
        {
            this.HEX_MARKER = "0x";
            this.HEX_MARKER_LENGTH = 2;
            this.m_NumberOfAllowedHexBits = 32;
            this.m_NumberOfAllowsASCiiBits = 8;
            this.m_AutoComplete = true;
            this.m_MaxValue = Int32.MaxValue;
            this.m_MinValue = Int32.MinValue;
            this.m_MaskType = MaskType.Hex;

            // The box starts with the marker only after initialization, only in hex mode and only
            // outside a data grid. There the cell value supplies the text.
            this.Initialized += delegate(object sender, EventArgs e) 
            {
                if (!this.m_UseInDataGrid && this.m_MaskType == MaskType.Hex)
                {
                    this.Text = HEX_MARKER;
                }
            };

            // Subscribes the padding handler; it runs on every focus loss and returns at once when
            // AutoComplete is off.
            this.LostFocus += new RoutedEventHandler(ASCiiHexTextBox_LostFocus);
        }

        #endregion

        #region Overridden Methods
        /// <summary>
        /// Called when the template's tree is generated.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Routes the standard Copy, Paste and Cut commands through the handlers below, which
            // keep clipboard edits out of the hex marker and within the length caps.
            CommandBinding copyBinding = new CommandBinding(ApplicationCommands.Copy, this.ExecuteCopy, this.CanExecuteCopy);
            CommandBinding pasteBinding = new CommandBinding(ApplicationCommands.Paste, this.ExecutePaste, this.CanExecutePaste);
            CommandBinding cutBinding = new CommandBinding(ApplicationCommands.Cut, this.ExecuteCut, this.CanExecuteCut);
            
            this.CommandBindings.Add(copyBinding);
            this.CommandBindings.Add(pasteBinding);
            this.CommandBindings.Add(cutBinding);
        }

        /// <summary>
        /// Invoked before KeyDown event occurs.
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            TextBox textBox = (TextBox)e.OriginalSource;
            int selectionStart = textBox.SelectionStart;

            // In hex mode the keys below keep the caret and deletions behind the two-character
            // marker; other keys pass on unchanged to the base handler.
            if (this.m_MaskType == MaskType.Hex)
            {
                // Keys reported as Key.System, such as Alt combinations, are swallowed in hex
                // mode.
                if (e.Key == Key.System)
                {
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    // Delete is allowed only with the caret on a digit after the marker; at or
                    // before the marker, or at the end, the caret jumps to just after the marker
                    // and the key is dropped. With "0xAB" and the caret at 1, the caret moves to 2
                    // and nothing is removed.
                    if (selectionStart >= this.HEX_MARKER_LENGTH && selectionStart < textBox.Text.Length)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        textBox.Select(this.HEX_MARKER_LENGTH, 0);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Back)
                {
                    // Backspace with the caret at or before index 2 would eat into the marker, so
                    // it is handled here instead of by the TextBox.
                    if (selectionStart <= this.HEX_MARKER_LENGTH)
                    {
                        if (textBox.SelectionLength == 0)
                        {
                            // With no selection the caret is only moved past the marker; for
                            // "0xAB" with the caret at 2, nothing is deleted.
                            textBox.Select(this.HEX_MARKER_LENGTH, 0);
                            e.Handled = true;
                        }
                        else
                        {
                            //
                            // Handle Case: Control.Back on "0x" - 
                            // remove ASCii char but keep "0x", 
                            // because Back: remove ASCii char first
                            // and then "0x".
                            //
                            if (textBox.SelectedText.StartsWith("0x"))
                            {
                                // A selection from index 0 covers the whole marker, so only its
                                // part after the marker is removed. Selecting all of "0xABCD"
                                // removes 4 characters from index 2 and leaves "0x".
                                textBox.Text = textBox.Text.Remove(this.HEX_MARKER_LENGTH, textBox.SelectedText.Length - this.HEX_MARKER_LENGTH);
                            }
                            else if (selectionStart < this.HEX_MARKER_LENGTH && (textBox.SelectedText.StartsWith("x") || textBox.SelectedText.StartsWith("0")))
                            {
                                // A selection from index 1 includes only the "x", so one character
                                // is taken off its length. Selecting "xAB" in "0xABCD" removes 2
                                // characters from index 2 and leaves "0xCD".
                                textBox.Text = textBox.Text.Remove(this.HEX_MARKER_LENGTH, textBox.SelectedText.Length - (this.HEX_MARKER_LENGTH - 1));
                            }
                            else
                            {
                                // With the marker in place, the remaining case is a selection
                                // starting exactly at index 2, which lies wholly after the marker
                                // and is removed as it is.
                                textBox.Text = textBox.Text.Remove(this.HEX_MARKER_LENGTH, textBox.SelectedText.Length);
                            }

                            // The caret is put back after the marker and the key is consumed, so
                            // the TextBox does not delete a second time.
                            textBox.Select(this.HEX_MARKER_LENGTH, 0);
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        // Past the marker, Backspace is left to the TextBox.
                        e.Handled = false;
                    }
                }
                else if (e.Key == Key.Space)
                {
                    // Space at or before the marker only moves the caret past it; after the marker
                    // the key is not handled here.
                    if (selectionStart <= this.HEX_MARKER_LENGTH)
                    {
                        textBox.Select(this.HEX_MARKER_LENGTH, 0);
                        e.Handled = true;
                    }
                }
            }
            else
            {
                // This branch also runs in Int32 mode, where the same ASCII length test decides
                // whether Space goes through.
                if (e.Key == Key.Space)
                {
                    if (textBox.Text.Length < this.m_NumberOfAllowsASCiiBits)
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
                    // Outside hex mode Delete is always left to the TextBox.
                    e.Handled = false;
                }
            }

            // The base handler runs in every case, with Handled as set above.
            base.OnPreviewKeyDown(e);
        }
        #endregion

        #region Callbacks

        /// <summary>
        /// Count the NumberOfAllowedHexBits and NumberOfAllowsASCiiBits whenever 
        /// a dependency property is changed - NumberOfBytes
        /// </summary>
        /// <param name="sender">Who raised this event.</param>
        /// <param name="e">Event data</param>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Shared static callback for all six properties; it tests which property changed and
            // copies the new value into the matching field of the instance.
            ASCiiHexTextBox source = (ASCiiHexTextBox)sender;
            if (e.Property == NumberOfBytesProperty)
            {
                // Each byte is two hex digits, so NumberOfBytes 3 allows 6 digits after the marker
                // and 3 ASCII characters.
                source.m_NumberOfAllowedHexBits = ((int)e.NewValue) * 2;
                source.m_NumberOfAllowsASCiiBits = (int)e.NewValue;
            }
            if (e.Property == MaskProperty)
            {
                source.m_MaskType = (MaskType)e.NewValue;
                
                // Switching to Int32 leaves the text unchanged; only Hex and ASCII rewrite it.
                if (source.m_MaskType == MaskType.Hex)
                {
                    // Non-empty text is read as characters and converted to marker-prefixed hex,
                    // so "AB" becomes "0x4142"; any text, including digits left from Int32 mode,
                    // is treated this way. Empty text becomes the bare marker.
                    if (source.Text != string.Empty)
                    {
                        source.Text = source.ASCIIToHex(source.Text);
                    }
                    else
                    {
                        source.Text = source.HEX_MARKER;
                    }
                }

                if (source.m_MaskType == MaskType.ASCII)
                {
                    if (source.Text != string.Empty)
                    {
                        // The marker is dropped and the rest read as hex pairs, so "0x4142"
                        // becomes "AB"; a pair that isn't hex makes int.Parse in HexToASCII throw
                        // a FormatException.
                        source.Text = source.Text.StartsWith(source.HEX_MARKER) ? source.Text.Remove(0, 2) : source.Text;
                        source.Text = source.HexToASCII(source.Text);
                    }
                }
            }
            if (e.Property == AutoCompleteProperty)
            {
                source.m_AutoComplete = (bool)e.NewValue;
            }
            if (e.Property == UseInDataGridProperty)
            {
                source.m_UseInDataGrid = (bool)e.NewValue;
            }
            if (e.Property == MaximumValueProperty)
            {
                source.m_MaxValue = (int)e.NewValue;
            }
            if (e.Property == MinimumValueProperty)
            {
                source.m_MinValue = (int)e.NewValue;
            }
        }

        #endregion

        #region Event Handlers
        
        private void ASCiiHexTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Padding appends '0' characters, not zero bytes, at the end of the text.
            if (!this.m_AutoComplete)
                return;

            ASCiiHexTextBox textBox = sender as ASCiiHexTextBox;
            TextBox currentTextBox = e.OriginalSource as TextBox;

            if (textBox == null || currentTextBox == null)
                return;

            // Hex text is filled up to the marker plus the allowed digits: with NumberOfBytes 2,
            // "0xA" becomes "0xA000". Text already at or over the cap is left alone.
            if (textBox.m_MaskType == MaskType.Hex)
            {
                if (currentTextBox.Text.Length < textBox.m_NumberOfAllowedHexBits + textBox.HEX_MARKER_LENGTH)
                {
                    for (int i = currentTextBox.Text.Length; i < textBox.m_NumberOfAllowedHexBits + textBox.HEX_MARKER_LENGTH; i++)
                    {
                        currentTextBox.Text += "0";
                    }
                }
            }
            else if (textBox.m_MaskType == MaskType.ASCII)
            {
                // ASCII text is padded the same way to the character cap, so with NumberOfBytes 3,
                // "a" becomes "a00". Int32 mode is not padded.
                if (currentTextBox.Text.Length < textBox.m_NumberOfAllowsASCiiBits)
                {
                    for (int i = currentTextBox.Text.Length; i < textBox.m_NumberOfAllowsASCiiBits; i++)
                    {
                        currentTextBox.Text += "0";
                    }
                }
            }
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Whitespace anywhere is ignored and one leading "0x" is allowed; every other character
        /// must be a hex digit. An empty or whitespace-only string, or a bare "0x", counts as hex.
        /// </summary>
        private bool IsHexString(string str)
        {
            str = Regex.Replace(str, @"\s", "");

            if (str.StartsWith("0x"))
            {
                str = str.Remove(0, 2);
            }

            foreach (char character in str)
            {
                if (!IsHexChar(character))
                    return false;
            }

            return true;
        }

        private bool IsHexChar(char character)
        {
            // Only ASCII hex digits pass; digits from other scripts are rejected.
            if ((character >= 'A' && character <= 'F') || // upper case Hex
                (character >= 'a' && character <= 'f') || // lower case hex
                (character >= '0' && character <= '9'))  // Digits
            {
                return true;
            }
            return false;
        }
        
        private bool IsChar(char character)
        {
            // Accepts any Unicode letter, digit or whitespace, so accented letters pass while
            // punctuation and symbols do not.
            if (char.IsLetterOrDigit(character) || char.IsWhiteSpace(character))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the text as consecutive two-digit hex pairs after an optional marker and turns
        /// each into the character with that code. An odd trailing digit is dropped, so "414" gives
        /// "A"; a pair that isn't hex makes int.Parse throw.
        /// </summary>
        private string HexToASCII(string hexString)
        {
            if (hexString.StartsWith(this.HEX_MARKER))
            {
                hexString = hexString.Remove(0, this.HEX_MARKER_LENGTH);
            }

            StringBuilder strB = new StringBuilder();
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                strB.Append(Convert.ToString(Convert.ToChar(int.Parse(hexString.Substring(i, 2), NumberStyles.HexNumber))));
            }
            return strB.ToString();
        }

        /// <summary>
        /// Writes each character's code as lowercase hex of at least two digits after the marker,
        /// so "Az" gives "0x417a". The trip through tmp.ToString and Convert.ToUInt32 yields the
        /// same code; codes above 0xFF give more than two digits.
        /// </summary>
        private string ASCIIToHex(string asciiString)
        {
            string strHex = "0x";
            foreach (char c in asciiString)
            {
                int tmp = c;
                strHex += String.Format("{0:x2}", (uint)Convert.ToUInt32(tmp.ToString()));
            }
            return strHex;
        }

        private void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Hex mode allows Copy only with a selection. ASCII mode always allows it; in Int32
            // mode CanExecute is never set and stays false, so Copy is unavailable there.
            TextBox target = e.OriginalSource as TextBox;

            if (target == null)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }

            int selectionStart = target.SelectionStart;

            if (Mask == MaskType.Hex)
            {
                if (target.SelectionLength != 0)
                {
                    // A selection starting inside the marker is trimmed to begin at index 2, so
                    // selecting "0xAB" in "0xABCD" copies "AB".
                    if (selectionStart < 2)
                    {
                        // Math.Max keeps the length from going negative when only the "0" is
                        // selected, which leaves an empty selection at index 2.
                        target.Select(2, Math.Max(0, target.SelectionLength - (selectionStart == 0 ? 2 : 1)));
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
            else if (Mask == MaskType.ASCII)
            {
                e.CanExecute = true;
            }
            e.Handled = true;
        }

        private void ExecuteCopy(object sender, ExecutedRoutedEventArgs e)
        {
            TextBox target = e.OriginalSource as TextBox;

            if (target == null)
            {
                e.Handled = true;
                return;
            }

            // Copies the selection as CanExecuteCopy left it, so in hex mode the copied text
            // starts after the marker.
            Clipboard.SetText(target.SelectedText);

            e.Handled = true;
        }

        private void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste needs text on the clipboard, and in hex mode that text must pass IsHexString;
            // a rejected clipboard disables the command.
            if (!Clipboard.ContainsText())
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }

            TextBox target = e.OriginalSource as TextBox;

            if (target == null)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }

            string text = Clipboard.GetText();

            if (Mask == MaskType.Hex)
            {
                if (this.IsHexString(text) == false)
                {
                    e.CanExecute = false;
                    e.Handled = true;
                    return;
                }

                int selectionStart = target.SelectionStart;

                if (target.SelectionLength != 0)
                {
                    if (selectionStart < 2)
                    {
                        // A selection lying only within the marker ("0x", "0" or "x") collapses to
                        // a caret after it and disables Paste, leaving the marker intact.
                        if (target.SelectionLength <= 2)
                        {
                            if (target.SelectedText == "0x" || target.SelectedText == "0" || target.SelectedText == "x")
                            {
                                target.Select(2, 0);
                                e.CanExecute = false;
                                e.Handled = true;
                                return;
                            }
                        }
                        // A selection crossing into the digits is trimmed to start at index 2, the
                        // same way as for Copy.
                        target.Select(2, target.SelectionLength - (selectionStart == 0 ? 2 : 1));
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = true;
                    }
                }
                else
                {
                    // With no selection the caret is moved out of the marker when needed; Paste is
                    // then enabled either way.
                    if (selectionStart < 2)
                    {
                        target.Select(2, 0);
                        e.CanExecute = true;
                    }
                    e.CanExecute = true;
                }
            }
            else if (Mask == MaskType.ASCII)
            {
                // ASCII paste is enabled when the clipboard holds at least one run of ASCII
                // letters or digits anywhere; other characters around it do not block it. Int32
                // mode leaves CanExecute false.
                Regex regex = new Regex(@"\s?[A-Za-z0-9]+");
                MatchCollection mc = regex.Matches(text);
                if (mc.Count > 0)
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

        private void ExecutePaste(object sender, ExecutedRoutedEventArgs e)
        {
            TextBox target = e.OriginalSource as TextBox;

            if (target == null)
            {
                e.Handled = true;
                return;
            }

            string text = Clipboard.GetText();
            int selectionStart = target.SelectionStart;

            if (Mask == MaskType.Hex)
            {
                // Whitespace and a leading marker are stripped so only digits are inserted.
                text = Regex.Replace(text, @"\s", "");

                if (text.StartsWith("0x"))
                {
                    text = text.Remove(0, 2);
                }

                if (target.SelectionLength != 0)
                {
                    // Room left once the selection is gone: cap plus marker length, minus the text
                    // that stays. With 8 digits allowed, "0x12345678" and 2 characters selected,
                    // the room is 2, so pasting "ABCD" puts "AB" in place of the selection with
                    // the caret after it. With no room the text and selection stay as they are.
                    int numToBePastedFromClipboard = this.m_NumberOfAllowedHexBits + this.HEX_MARKER_LENGTH + target.SelectionLength - target.Text.Length;

                    if (numToBePastedFromClipboard > 0)
                    {
                        this.Text = this.Text.Remove(selectionStart, target.SelectionLength);
                        this.Text = this.Text.Insert(selectionStart, text.Substring(0, numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard));
                        target.Select(selectionStart + (numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard), 0);
                    }
                }
                else
                {
                    // Without a selection the room is the cap minus the current length; the pasted
                    // text is cut to it and inserted at the caret.
                    int numToBePastedFromClipboard = this.m_NumberOfAllowedHexBits + this.HEX_MARKER_LENGTH - target.Text.Length;
                    if (numToBePastedFromClipboard > 0)
                    {
                        this.Text = target.Text.Insert(selectionStart, text.Substring(0, numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard));
                        target.Select(selectionStart + (numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard), 0);
                        
                    }
                }
            }
            else if (Mask == MaskType.ASCII)
            {
                if (target.SelectionLength != 0)
                {
                    // ASCII paste uses the same room calculation without the marker and inserts
                    // the clipboard text as it is, apart from that cut.
                    int numToBePastedFromClipboard = this.m_NumberOfAllowsASCiiBits - (target.Text.Length - target.SelectionLength);
                    if (numToBePastedFromClipboard > 0)
                    {
                        this.Text = this.Text.Remove(selectionStart, target.SelectionLength);
                        this.Text = this.Text.Insert(selectionStart, text.Substring(0, numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard));
                        target.Select(selectionStart + (numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard), 0);
                    }
                }
                else
                {
                    int numToBePastedFromClipboard = this.m_NumberOfAllowsASCiiBits - target.Text.Length;
                    if (numToBePastedFromClipboard > 0)
                    {
                        this.Text = target.Text.Insert(selectionStart, text.Substring(0, numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard));
                        target.Select(selectionStart + (numToBePastedFromClipboard > text.Length ? text.Length : numToBePastedFromClipboard), 0);
                    }
                }
            }
           
            e.Handled = true;
        }

        private void CanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
        {
            TextBox target = e.OriginalSource as TextBox;

            if (target == null)
            {
                e.CanExecute = false;
                return;
            }

            int selectionStart = target.SelectionStart;

            // Cut follows the Paste selection rules: no selection disables it, a selection within
            // the marker collapses after it and disables it, and one crossing the marker is
            // trimmed to start at index 2.
            if (Mask == MaskType.Hex)
            {
                if (target.SelectionLength != 0)
                {
                    if (selectionStart < 2)
                    {
                        if (target.SelectionLength <= 2)
                        {
                            if (target.SelectedText == "0x" || target.SelectedText == "0" || target.SelectedText == "x")
                            {
                                target.Select(2, 0);
                                e.CanExecute = false;
                                e.Handled = true;
                                return;
                            }
                        }

                        target.Select(2, target.SelectionLength - (selectionStart == 0 ? 2 : 1));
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
            else if (Mask == MaskType.ASCII)
            {
                e.CanExecute = true;
            }
            
            e.Handled = true;
        }

        private void ExecuteCut(object sender, ExecutedRoutedEventArgs e)
        {
            TextBox target = e.OriginalSource as TextBox;

            if (target == null)
            {
                e.Handled = true;
                return;
            }

            // Copies and removes exactly the selection that CanExecuteCut left, so in hex mode the
            // marker stays.
            string text = target.Text.Substring(target.SelectionStart, target.SelectionLength);

            Clipboard.SetText(text);

            target.Text = target.Text.Remove(target.SelectionStart, target.SelectionLength);

            e.Handled = true;
        }

        /// <summary>
        /// Accepts the culture's negative sign on its own, or a string made only of decimal digits.
        /// </summary>
        private bool IsSymbolValid(string str)
        {
            if (str == NumberFormatInfo.CurrentInfo.NegativeSign)
            {
                return true;
            }

            foreach (char character in str)
            {
                if (!Char.IsDigit(character))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Clamps value into [min, max]: with max 100, 250 returns 100. A NaN bound turns off that
        /// side's check, because Double.NaN.Equals(Double.NaN) is true; the int limits passed in
        /// Int32 mode are never NaN.
        /// </summary>
        private double ValidateLimits(double min, double max, double value)
        {
            if (!min.Equals(Double.NaN))
            {
                if (value < min)
                {
                    return min;
                }
            }
            if (!max.Equals(Double.NaN))
            {
                if (value > max)
                {
                    return max;
                }
            }
            return value;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Every typed character passes through here first; setting Handled stops the TextBox
            // from inserting it.
            TextBox textBox = e.OriginalSource as TextBox;
            int selectionStart = textBox.SelectionStart;


            char inputChar;
            // Input that is not exactly one character returns at once, leaving Handled unchanged
            // and skipping the base call.
            if (!Char.TryParse(e.Text, out inputChar))
            {
                return;
            }

            if (this.m_MaskType == MaskType.Hex)
            {
                // Only hex digits are accepted in hex mode; anything else is dropped.
                if (IsHexChar(inputChar))
                {
                    if (textBox.SelectionLength != 0)
                    {
                        // Typing over a selection first removes it, sparing the marker the same
                        // way Backspace does, then lets the character in only while there is room.
                        if (selectionStart < 2)
                        {
                            // From index 0 both marker characters are taken off the removed
                            // length, from index 1 only the "x"; Math.Max guards a selection that
                            // lies inside the marker.
                            textBox.Text = textBox.Text.Remove(2, Math.Max(0, textBox.SelectionLength - (selectionStart == 0 ? 2 : 1)));
                            textBox.Select(2, 0);
                        }
                        else
                        {
                            textBox.Text = textBox.Text.Remove(selectionStart, textBox.SelectionLength);
                            textBox.Select(selectionStart, 0);
                        }

                        // The cap is tested after the removal, so replacing 2 digits in a full box
                        // leaves room for the new one.
                        if (textBox.Text.Length < this.m_NumberOfAllowedHexBits + this.HEX_MARKER_LENGTH)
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
                        if (textBox.Text.Length < this.m_NumberOfAllowedHexBits + this.HEX_MARKER_LENGTH)
                        {
                            // A caret at or before the marker is first moved past it, so typing
                            // "C" with the caret at 0 in "0xAB" gives "0xCAB".
                            if (selectionStart <= this.HEX_MARKER_LENGTH)
                            {
                                textBox.Select(this.HEX_MARKER_LENGTH, 0);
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
            else if (this.m_MaskType == MaskType.Int32)
            {
                // Int32 mode accepts only digits or the negative sign. The new text is built and
                // clamped here, then written back with Handled set, so the TextBox never inserts
                // the character itself.
                bool isValid = IsSymbolValid(e.Text);

                e.Handled = !isValid;

                if (isValid)
                {
                    // Récupération des informations de la TextBox
                    int selectionIndex = textBox.CaretIndex;
                    string tempText = textBox.Text;
                    bool isTextSelected = false;
                    short selectionLengthTemp = 0;

                    // A selection is cut out of the working copy and the caret placed where it
                    // began, so the typed character replaces it.
                    if (textBox.SelectionLength > 0)
                    {
                        tempText = tempText.Substring(0, textBox.SelectionStart) + tempText.Substring(textBox.SelectionStart + textBox.SelectionLength);
                        selectionIndex = textBox.SelectionStart;
                    }

                    // Prise en compte du séparateur de décimale
                    if (e.Text == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    {
                        int decimalPointIndex;
                        while (true)
                        {
                            decimalPointIndex = tempText.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                            if (decimalPointIndex == -1)
                            {
                                break;
                            }
                            tempText = tempText.Substring(0, decimalPointIndex) + tempText.Substring(decimalPointIndex + 1);
                            if (selectionIndex > decimalPointIndex)
                            {
                                selectionIndex--;
                            }
                        }

                        if (selectionIndex == 0)
                        {
                            tempText = "0" + tempText;
                            selectionIndex++;
                        }
                        else if (selectionIndex == 1 && (string.Empty + tempText[0] == NumberFormatInfo.CurrentInfo.NegativeSign))
                        {
                            tempText = NumberFormatInfo.CurrentInfo.NegativeSign + "0" + tempText.Substring(1);
                            selectionIndex++;
                        }

                        if (selectionIndex == tempText.Length)
                        {
                            selectionLengthTemp = 1;
                            isTextSelected = true;
                            tempText += NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0";
                            selectionIndex++;
                        }
                    }
                    else if (e.Text == NumberFormatInfo.CurrentInfo.NegativeSign)
                    {
                        // The negative sign toggles: it is removed if present and prefixed
                        // otherwise, with the caret shifted to match, and no character is
                        // inserted. Typing it into an empty box gives "-", which does not parse
                        // and becomes "0".
                        isTextSelected = true;

                        if (textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))
                        {
                            tempText = tempText.Replace(NumberFormatInfo.CurrentInfo.NegativeSign, string.Empty);
                            if (selectionIndex != 0)
                                selectionIndex--;
                        }
                        else
                        {
                            tempText = NumberFormatInfo.CurrentInfo.NegativeSign + textBox.Text;
                            selectionIndex++;
                        }
                    }

                    // Insérer le caractère
                    if (!isTextSelected)
                    {
                        // The typed digit is spliced in at the caret and the caret moved past it.
                        tempText = tempText.Substring(0, selectionIndex) + e.Text + (selectionIndex < textBox.Text.Length ? tempText.Substring(selectionIndex) : string.Empty);
                        selectionIndex++;
                    }

                    double tempDouble = 0;
                    // The candidate is parsed and clamped: with MaximumValue 100, typing "0" after
                    // "50" gives 500, which is replaced by "100". A zero without a decimal
                    // separator, such as "00" or "-0", collapses to "0", and text that fails to
                    // parse becomes "0".
                    if (double.TryParse(tempText, out tempDouble))
                    {
                        double result = ValidateLimits(m_MinValue, m_MaxValue, tempDouble);

                        if (tempDouble != result)
                        {
                            tempText = result.ToString();
                        }
                        else if (tempDouble == 0 && !tempText.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                        {
                            tempText = "0";
                        }
                    }
                    else
                    {
                        tempText = "0";
                    }

                    // Suppression du "0" placé en première position si c'est non utile
                    if (tempText.Length > 1 && tempText[0] == '0' && string.Empty + tempText[1] != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                    {
                        while (tempText.Length > 1 && tempText[0] == '0' && string.Empty + tempText[1] != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                        {
                            tempText = tempText.Substring(1);
                            if (selectionIndex > 0)
                            {
                                selectionIndex--;
                            }
                        }
                    }

                    // Suppression du "0" qui est après le signe négatif s'il n'est pas utile
                    if (tempText.Length > 2 && (string.Empty + tempText[0] == NumberFormatInfo.CurrentInfo.NegativeSign && tempText[1] == '0' && string.Empty + tempText[2] != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                    {
                        // The same stripping after a leading sign turns "-05" into "-5"; the caret
                        // is not moved left of the sign.
                        while (tempText.Length > 2 && (string.Empty + tempText[0] == NumberFormatInfo.CurrentInfo.NegativeSign && tempText[1] == '0' && string.Empty + tempText[2] != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                        {
                            tempText = NumberFormatInfo.CurrentInfo.NegativeSign + tempText.Substring(2);
                            if (selectionIndex > 1)
                            {
                                selectionIndex--;
                            }
                        }
                    }

                    // The caret is kept within the new text, which can be shorter after clamping
                    // or stripping.
                    if (selectionIndex > tempText.Length)
                    {
                        selectionIndex = tempText.Length;
                    }

                    // Caret and selection are set after Text because assigning Text replaces the
                    // content they point into.
                    textBox.Text = tempText;
                    textBox.CaretIndex = selectionIndex;
                    textBox.SelectionStart = selectionIndex;
                    textBox.SelectionLength = selectionLengthTemp;

                    // L'événement a été traité
                    e.Handled = true;
                }
            }
            else if (this.m_MaskType == MaskType.ASCII)
            {
                // ASCII mode accepts letters, digits and whitespace as IsChar defines them, and
                // only while the text is shorter than the cap.
                char character = '0';
                if (!Char.TryParse(e.Text, out character))
                {
                    return;
                }
                if (IsChar(character))
                {
                    if (textBox.Text.Length < this.m_NumberOfAllowsASCiiBits)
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

            // The base handler still runs, with Handled deciding whether the TextBox inserts the
            // character.
            base.OnPreviewTextInput(e);
        }
        #endregion
    }
}
