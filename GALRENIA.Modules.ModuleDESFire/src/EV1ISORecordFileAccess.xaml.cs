/*
 * DES EV1 pane for ISO record read and append, restricting its text boxes to hexadecimal input.
 * Space presses are swallowed at key-down, and typed or pasted text is rejected if it has any
 * non-hex character. When the record box loses focus, odd-length text gets a trailing "0" so that
 * it is made of whole byte pairs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using System.Text.RegularExpressions;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Log;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using AvalonDock;



namespace GALRENIA.Modules.ModuleDESFire
{
  /// <summary>
  /// Interaction logic for EV1ISORecordFileAccess.xaml
  /// </summary>
  public partial class EV1ISORecordFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
  {
    private readonly IUnityContainer m_container;

    public EV1ISORecordFileAccess(IUnityContainer container)
    {
      this.InitializeComponent();

      m_container = container;
      // Title is set before Content, because Content is then replaced by a text block built from
      // it.
      this.Title = "Record [ISO Read & Append]";

      this.Content = null;
      this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);

    }

    public String CommandName
    {
      get
      {
        return "Record [ISO Read & Append]";
      }
    }

    public DateTime LastActivationTime { get; set; }

    public string ProductName
    {
      get { return "DES EV1"; }
    }

    /// <summary>
    /// Matches any single character outside 0-9, a-f and A-F, and one match anywhere rejects the
    /// whole input.
    /// </summary>
    string mInvalidCharPattern = @"[^0-9a-fA-F]";

    /// <summary>
    /// Spaces are blocked here at key level, apart from the text check in ValidateTextInput.
    /// </summary>
    private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Space)
      {
        e.Handled = true;
      }
    }

    private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      if (!ValidateTextInput(e.Text))
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Non-text clipboard data gives null, which ValidateTextInput rejects, so the paste is
    /// cancelled.
    /// </summary>
    private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
    {
      // Check whether the type of data being pasted is a string
      string text = e.DataObject.GetData(DataFormats.Text) as string;
      if (!ValidateTextInput(text))
      {
        e.CancelCommand();
      }
    }

    /// <summary>
    /// Null returns false. An empty string has nothing to match, so it returns true.
    /// </summary>
    private bool ValidateTextInput(string aTextInput)
    {
      if (aTextInput == null)
        return false;

      // Match against invalid character in the string
      Match match = Regex.Match(aTextInput, mInvalidCharPattern);
      return match.Success == false;
    }


    #region ISO RECORD CTRL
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

    /// <summary>
    /// Pads to an even number of hex digits, for example "ABC" becomes "ABC0", so the record data
    /// is whole bytes.
    /// </summary>
    private void TextBoxLostFocusRec(object sender, RoutedEventArgs e)
    {
      if ((ISORecTextBox.Text.Length % 2) != 0)
      {
        ISORecTextBox.Text = ISORecTextBox.Text.Insert(ISORecTextBox.Text.Length, "0");
      }
    }
    #endregion

    #region ISO File Select

    private void TextBoxPreviewTextInputSelFile(object sender, TextCompositionEventArgs e)
    {
      if (!ValidateTextInput(e.Text))
      {
        e.Handled = true;
      }
    }

    private void TextBoxPreviewKeyDownSelFile(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Space)
      {
        e.Handled = true;
      }
    }

    #endregion

  }
}
