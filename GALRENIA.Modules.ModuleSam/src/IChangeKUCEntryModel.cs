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
/// Contract for changing and reading a key usage counter; each update check box decides whether its
/// value is sent.
/// </summary>
public interface IChangeKUCEntryModel
{
    // UpdateLimit         ---Checkbox value
    Nullable<bool> UpdateLimit           { get; set; }
    // UpdateKeyNoCKUC     ---Checkbox value
    Nullable<bool> UpdateKeyNoCKUC       { get; set; }
    // UpdateKeyVCKUC      ---Checkbox value
    Nullable<bool> UpdateKeyVCKUC        { get; set; }
    // IsPlain materail    ---Checkbox value
    Nullable<bool> IsPlain        { get; set; }


    // SAM UIDs    drop list items
    ObservableCollection<String> SamUidList { get; set; }
    // Selected SAM UID  drop list item
    String SelectedSamUid { get; set; }
    // Reference No KUC drop list items
    ObservableCollection<String> RefNoKUC   { get; set; }
    // Selected Reference No KUC drop list item
    String SelectedRefNoKUC     { get; set; }
    // Limit  Value list items
    ObservableCollection<String> Limit       { get; set; }
    // Selected Limit Value list item
    String SelectedLimit  { get; set; }
    //Key No C  list items
    ObservableCollection<String> KeyNoCKUC     { get; set; }
    // Selected Key No C items
    String  SelectedKeyNoCKUC { get; set; }
    // Key V C items
    ObservableCollection<String> KeyVCKUC    { get; set; }
    // Key V C items
    String SelectedKeyVCKUC  { get; set; }


    // Offline Cryptogram list items
    ObservableCollection<String> OfflineCryptogramList       { get; set; }
    // Selected Offline Cryptogram 
    String SelectedOfflineCryptogram      { get; set; }
    // Current counter Value  
    String CurVal      { get; set; }

    // set limit mask value
    MaskType LimitMask     { get; set; }
    // Cur Val mask value
    MaskType CurValMask { get; set; }
    // Offline Cryptogram mask value
    MaskType OfflineCryptogramMask      { get; set; }

    // Provides the COMMAND property for command "ChangeKeyUsageCounter"
    ICommand Cmd_SAM_ChangeKeyUsageCounterCommand
    {
        // Uses the selected reference number with the limit, CKUC key number and version; the
        // checked update boxes pick which of these change.
        get;
    }

    // Provides the COMMAND property for command "GetKeyUsageCounter"
    ICommand Cmd_SAM_GetKeyUsageCounterCommand
    {
        // Reads the counter named by SelectedRefNoKUC; CurVal is the field that shows a counter
        // value.
        get;
    }

    }
}
