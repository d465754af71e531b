using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using System.Windows;
using System.Windows.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleSam.Core;
using BraviNor;

namespace GALRENIA.Modules.ModuleSam
{
/// <summary>
/// Contract for changing a PICC key, from the current key to a new number and version, with
/// diversification of the old key, the new key or both.
/// </summary>
public interface IChangeKeyPICCModel
{
    // Change Master Key   ---Checkbox value
    Nullable<bool> ChangeMasterKey        { get; set; }
    // Current Key is diversified ---Checkbox value
    Nullable<bool> CurrentKeyIsDiversified { get; set; }
    // Value for Encryption Rounds enabled
    Nullable<bool> TWOEncryptionRounds1      { get; set; }
    /// <summary>
    /// One or two rounds applies to the current key and is used only while EncryptionRounds1Enabled
    /// is true.
    /// </summary>
    Nullable<bool> ONEEncryptionRounds1      { get; set; }
    Nullable<bool> EncryptionRounds1Enabled  { get; set; }
    // Diversify new key      ---Checkbox value
    Nullable<bool> DiversifyNewKey        { get; set; }
    // Value for Encryption Rounds enabled
    Nullable<bool> TWOEncryptionRounds      { get; set; }
    /// <summary>
    /// Same round choice for the new key, used only while EncryptionRoundsEnabled is true.
    /// </summary>
    Nullable<bool> ONEEncryptionRounds      { get; set; }
    Nullable<bool> EncryptionRoundsEnabled  { get; set; }
    // Use CMAC diversification   ---Checkbox value
    Nullable<bool> CMACDiv                { get; set; }
    /// <summary>
    /// Greys out the CMAC option when diversification does not apply.
    /// </summary>
    Nullable<bool> IsEnabledCMACDiv       { get; set; }

    // DF KEY No drop list items
    ObservableCollection<String> DFKeyNoList { get; set; }
    // Selected DF KEY No  drop list item
    String SelectedDFKeyNo { get; set; }
    // KEY No drop list items
    ObservableCollection<String> KeyNoList   { get; set; }
    // Selected KEY No  drop list item
    String SelectedCurKeyNo     { get; set; }
    // New Key No
    String SelectedNewKeyNo     { get; set; }
    // Key VersionNo. drop list items
    ObservableCollection<String> KeyVList    { get; set; }
    // Selected Key VersionNo.  drop list item
    String SelectedCurKeyV     { get; set; }
    // New Key Version
    String SelectedNewKeyV     { get; set; }

    // DivInput      drop list items
    ObservableCollection<String> DivInputList { get; set; }
    // Selected DivInput Key Type  drop list item
    String SelectedDivInput { get; set; }

    //DivInput      mask value
    MaskType DivInputMask { get; set; }

    // Provides the COMMAND property for command "ChangeKeyPICC"
    ICommand Cmd_SAM_ChangeKeyPICCCommand
    {
        get;
    }
    /// <summary>
    /// The first command serves the round group for the new key and the second the group for the
    /// current key.
    /// </summary>
    ICommand ChangeRadioButtonSelectionCommand
    {
        get;
    }
    ICommand ChangeRadioButtonSelectionCommand1
    {
        get;
    }
    }
}
