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
/// Contract for the offline key activation view; an optional diversification input comes from an
/// editable list, with a mask on what can be typed.
/// </summary>
public interface IActivateOfflineKeyModel
{
    // DiversifyKey ---Checkbox value
    Nullable<bool> DiversifyKey { get; set; }
    // drop list items
    ObservableCollection<String> DivInpList { get; set; }
    // Selected drop list item
    String SelectedDivInp { get; set; }
    //DivInput mask value
    MaskType DivInputMask { get; set; }
    // Provides the COMMAND property for command "ActivateOfflineKey"
    ICommand Cmd_SAM_ActivateOfflineKeyCommand{ get;}
}

}
