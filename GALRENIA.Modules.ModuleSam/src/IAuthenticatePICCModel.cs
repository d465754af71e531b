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
/// Contract for PICC authentication, in native or ISO form, each as part 1 then part 2, with an
/// optional application selection first.
/// </summary>
public interface IAuthenticatePICCModel
{
    // DiversifyAuth             ---Checkbox
    Nullable<bool> DiversifyAuth         { get; set; }
    // Select by Key Entry No.   ---Checkbox
    Nullable<bool> SelectionByKeyEntryNumber { get; set; }
    // Select by DES Key No.     ---Checkbox
    Nullable<bool> SelectionByDESKeyNumber   { get; set; }
    // Diversify two rounds    ---Checkbox
    Nullable<bool> DivTwo                { get; set; }
    // Diversify one round     ---Checkbox
    Nullable<bool> DivOne                { get; set; }
    // Use CMAC Diversify key  ---Checkbox
    Nullable<bool> CMACDiv               { get; set; }

    // KeyNumbers
    Dictionary<string, byte> KeyNumbers { get; }
    // Selected Key Number
    KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
    // KeyVersions
    Dictionary<string, byte> KeyVersions { get; }
    // Selected Key Version
    KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

    // DivInput drop list items
    ObservableCollection<String> DivInputList { get; set; }
    // Selected DivInput drop list item
    String SelectedDivInput { get; set; }

    // RndB drop list items
    ObservableCollection<String> RndBList { get; set; }
    // Selected RndB drop list item
    String SelectedRndB { get; set; }

    // RndAB drop list items
    ObservableCollection<String> RndABList { get; set; }
    // Selected RndAB drop list item
    String SelectedRndAB { get; set; }

    // Application ID drop list items
    ObservableCollection<String> ApplicationIDList { get; set; }
    // Selected Application ID drop list item
    String SelectedApplicationID { get; set; }

    //DivInput   mask value
    MaskType DivInputMask { get; set; }
    //RndMask    mask value
    MaskType RndMask      { get; set; }
    //RndBMask   mask value
    MaskType RndBMask     { get; set; }
    //RndABMask  mask value
    MaskType RndABMask    { get; set; }
    //AppIDMask  mask value
    MaskType AppIdMask    { get; set; }
    
    // Provides the COMMAND property for command "Part1"
    ICommand Cmd_SAM_AuthenticatePICC_Part1Command{ get;}

    // Provides the COMMAND property for command "Part2"
    ICommand Cmd_SAM_AuthenticatePICC_Part2Command{ get;}

    // Provides the COMMAND property for command "SelectApplication"
    ICommand Cmd_SAM_SelectApplicationCommand{ get;}

    // Provides the COMMAND property for command "IsoPart1"
    ICommand Cmd_SAM_IsoAuthenticatePICC_Part1Command{ get;}

    // Provides the COMMAND property for command "IsoPart2"
    ICommand Cmd_SAM_IsoAuthenticatePICC_Part2Command{ get;}

    /// <summary>
    /// Serves the key selection group, by key entry number or by DES key number.
    /// </summary>
    ICommand ChangeRadioButtonSelectionCommand
    {
        get;
    }
    /// <summary>
    /// Serves the diversification group of one round or two rounds.
    /// </summary>
    ICommand ChangeRadioButtonSelectionCommand1
    {
        get;
    }
}
}
