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
/// Contract for MIFARE authentication, run in two parts; Part2 uses values returned by Part1.
/// </summary>
public interface IAuthenticateMifareModel
{

    // Block Number drop list items
    ObservableCollection<String> BlockNoList { get; set; }
    // Selected Block Number drop list item
    String SelectedBlockNo { get; set; }

    // KeyNumbers
    Dictionary<string, byte> KeyNumbers { get; }
    // Selected Key Number
    KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
    // KeyVersions
    Dictionary<string, byte> KeyVersions { get; }
    // Selected Key Version
    KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

    // Key A ---Checkbox value
    Nullable<bool> KeyA { get; set; }
    // Key B ---Checkbox value
    Nullable<bool> KeyB { get; set; }

    // UID drop list items
    ObservableCollection<String> MifareUIDList { get; set; }
    // Selected Mifare UID drop list item
    String SelectedMifareUID { get; set; }

    // Use Diversify Block No. ---Checkbox value
    Nullable<bool> UseDivBlockNo    { get; set; }

    // Diversify Block No. drop list items
    ObservableCollection<String> DivBlockList { get; set; }
    // Selected Diversify Block No.  drop list item
    String SelectedDivBlock { get; set; }

    // RndB drop list items
    ObservableCollection<String> RBList { get; set; }
    // Selected RndB drop list item
    String SelectedRB { get; set; }

    //Token BA drop list items
    ObservableCollection<String> TokenBAList { get; set; }
    // Selected Token BA drop list item
    String SelectedTokeBA { get; set; }


    //MifareUid   mask value
    MaskType MifareUidMask { get; set; }
    //BlockNo     mask value
    MaskType BlockNoMask   { get; set; }
    //DivBlockNo  mask value
    MaskType DivBlockNoMask { get; set; }
    // RB         mask value
    MaskType RBMask           { get; set; }
    //TokenBA    mask value
    MaskType TokenBAMask      { get; set; }
    
    // Provides the COMMAND property for command "Part1"
    ICommand Cmd_SAM_AuthenticateMifarePart1Command{ get;}

    // Provides the COMMAND property for command "Part2"
    ICommand Cmd_SAM_AuthenticateMifarePart2Command{ get;}

    /// <summary>
    /// Switches the Key A and Key B options so that only one is set.
    /// </summary>
    ICommand ChangeRadioButtonSelectionCommand
    {
        get;
    }
}

}
