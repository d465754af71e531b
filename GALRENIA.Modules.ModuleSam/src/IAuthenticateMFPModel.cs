using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleSam.Core;
using BraviNor;

namespace GALRENIA.Modules.ModuleSam
{
/// <summary>
/// Contract for MIFARE Plus authentication, which runs as a first or following part 1 and then part
/// 2.
/// </summary>
public interface IAuthenticateMFPModel
{
    // DiversifyAuth   ---Checkbox value
    Nullable<bool> DiversifyAuth { get; set; }
    // KDF   ---Checkbox value
    Nullable<bool> NO_KDF       { get; set; }
    /// <summary>
    /// NO_KDF, SL2_KDF and SL3_KDF appear to form one radio group switched by
    /// ChangeRadioButtonSelectionCommand.
    /// </summary>
    Nullable<bool> SL2_KDF      { get; set; }
    Nullable<bool> SL3_KDF      { get; set; }

    // DivInput drop list items
    ObservableCollection<String> DivInputList { get; set; }
    // Selected DivInput drop list item
    String SelectedDivInput { get; set; }
    // RndB drop list items
    ObservableCollection<String> RndBList { get; set; }
    // Selected RndB drop list item
    String SelectedRndB { get; set; }
    // KeyNumbers
    Dictionary<string, byte> KeyNumbers { get; }
    // Selected Key Number
    KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
    // KeyVersions
    Dictionary<string, byte> KeyVersions { get; }
    // Selected Key Version
    KeyValuePair<string, byte> SelectedKeyVersion { get; set; }
    // RndAB drop list items
    ObservableCollection<String> RndABList { get; set; }
    // Selected RndAB drop list item
    String SelectedRndAB { get; set; }


    //DivInput mask value
    MaskType DivInputMask { get; set; }
    // RndB   mask value
    MaskType RndBMask     { get; set; }
    // RndAB  mask value
    MaskType RndABMask    { get; set; }
    
    // Provides the COMMAND property for command "Part1"First
    ICommand Cmd_SAM_AuthenticateMfpPart1FirstCommand{ get;}

    // Provides the COMMAND property for command "Part1"Following
    ICommand Cmd_SAM_AuthenticateMfpPart1FollowingCommand{ get;}

    // Provides the COMMAND property for command "Part2"
    ICommand Cmd_SAM_AuthenticateMfpPart2Command{ get;}

    /// <summary>
    /// Keeps the key derivation options exclusive when one is chosen.
    /// </summary>
    ICommand ChangeRadioButtonSelectionCommand
    {
        get;
    }
}

}
