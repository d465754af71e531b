namespace GALRENIA.Modules.ModuleSam
{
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


/// <summary>
/// Contract for changing a MIFARE Plus key in two parts, with an optional diversification input and
/// the key data.
/// </summary>
public interface IChangeKeyMFPModel
{
    // Use diversified authentication and Checkbox value
   System.Nullable<Boolean> DiversifyAuthentication { get; set; }

    // KeyNumbers
   Dictionary<string, byte> KeyNumbers { get; }
    // Selected Key Number
   KeyValuePair<string, byte> SelectedKeyNumber { get; set; }
    // KeyVersions
   Dictionary<string, byte> KeyVersions { get; }
    // Selected Key Version
   KeyValuePair<string, byte> SelectedKeyVersion { get; set; }

    // List of blocks
   List<String> BlockList { get; set; }
    // Selected MIFARE Block
   String SelectedMifareBlock { get; set; }

    // Division Input drop list items
   ObservableCollection<String> DivInpList { get; set; }
    // Selected Division Input item
   String SelectedDivInp { get; set; }

   /// <summary>
   /// Limits what can be typed as diversification input.
   /// </summary>
   MaskType DivInputMask { get; set; }

    // Data drop list items
   ObservableCollection<String> DataList { get; set; }
    // Selected Data drop list item
   String SelectedData { get; set; }

   /// <summary>
   /// Limits the key data typed into the data field.
   /// </summary>
   MaskType DataMask { get; set; }
    
    // Provides the COMMAND property for command "ChangeKeyPart1"
   ICommand ChangeKeyPart1Command
   {
       // Part 2 completes the change and follows a successful part 1.
       get;
   }

    ICommand ChangeKeyPart2Command
    {
        get;
    }
	
	
}

}     // end of namespace
