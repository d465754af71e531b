/*
 * A docked document view for the NTAG424DNA Get/Change File Settings command that helps fill in
 * SDM offsets. As the caret moves in Url_txtbox, its position is turned into a three-byte hex
 * value in reversed byte order and shown in Offset. A button click then copies that Offset text
 * into one field of the settings model, chosen by the button's Name. The model is resolved from
 * the Unity container on each click, under the same name that CommandName returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using Fasterflect;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleNtagi2c
{
  /// <summary>
  /// Interaction logic for NTAG424DNA_GetChangeFileSettings.xaml
  /// </summary>
  public partial class NTAG424DNA_GetChangeFileSettings : DocumentContent, INtagi2cCommand, INtagProductName
  {
    private readonly IUnityContainer m_container;

    public NTAG424DNA_GetChangeFileSettings(IUnityContainer container)
    {
      this.InitializeComponent();
      this.m_container = container;
      Title = "Get/Change File Settings";
    }

    public string CommandName
    {
      get
      {
        return "Get/Change File Settings";
      }
    }

    private DateTime lastActivationTime;

    public DateTime LastActivationTime
    {
      get
      {
        return lastActivationTime;
      }

      set
      {
        lastActivationTime = value;
      }
    }

    public string ProductName
    {
      get
      {
        return "NTAG424DNA";
      }
    }

    private void Url_txtbox_SelectionChanged(object sender, RoutedEventArgs e)
    {
      // The offset is the caret index plus 7, so SelectionStart 0 gives 7. That value is formatted
      // as hex, split into bytes, reversed and joined again, and Remove(6) keeps only the first
      // six hex characters, which is three bytes.
      string val = HexStringConverter.IntToString2(this.Url_txtbox.SelectionStart + 7, MaskType.AsciiHexChar);
      byte[] data = HexStringConverter.StringToByteArray(val, MaskType.AsciiHexChar);
      Array.Reverse(data);
      val = HexStringConverter.ByteArrayToString2(data, MaskType.AsciiHexChar);
      val = val.Remove(6);
      this.Offset.Text = val;
    }

    //Copy offset to appropriate textbox
    private void Copy_Offset(object sender, RoutedEventArgs e)
    {
      // An empty Offset leaves the model unchanged.
      if (this.Offset.Text != "")
      {
        Button b = (Button)sender;
        var name = b.Name;
        // This name has to match the one the model was registered under, or Resolve fails.
        var model = m_container.Resolve<INTAG424DNAGetChangeFileSettingsModel>("Get/Change File Settings");

        // The button's Name selects the model field to set; any name not listed is ignored, and
        // the text is copied without further checks.
        switch (name)
        {
            case "VCUID":
                model.VCUIDOffset = Offset.Text;
                break;
            case "NFC_Counter":
                model.SDMReadCounter = Offset.Text;
                break;
            case "ENC_Length":
                model.SDMENCLEN = Offset.Text;
                break;
            case "MAC_Input":
                model.SDMMACInput = Offset.Text;
                break;
            case "MAC":
                model.SDMMAC = Offset.Text;
                break;
            case "ENC":
                model.SDMENC = Offset.Text;
                break;
            case "PICC_Data":
                model.PICCDataOffset = Offset.Text;
                break;
            case "Ctr_Limit":
                model.SDMReadCounterLimit = Offset.Text;
                break;
            default:
                break;
        }
      }
    }
  }
}
