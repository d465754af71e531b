/*
 * Contract for the view model behind host authentication. It exposes a software key store and the
 * chosen key, nullable flags for checkboxes and radio buttons, the diversification input list with
 * its selected value and input mask, and commands for running the authentication and for reacting
 * to radio-button changes.
 */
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
using GALRENIA.Modules.KeyStore;
using BraviNor;


namespace GALRENIA.Modules.ModuleSam
{
public interface IAuthenticateHostModel
{
    // Sw Key Section
    KeyStoreSwModelContainer KeyStoreModel
    {
        get;
    }
    /// <summary>
    /// KeyStoreModel is read-only, while SelectedComboBoxItem is read-write, which lets a two-way
    /// combo box binding write the user's choice back.
    /// </summary>
    IKeyStoreSWModel SelectedComboBoxItem
    {
        get; set;
    }    
    /// <summary>
    /// Nullable&lt;bool&gt; lets a bound checkbox or radio button hold a third, indeterminate state
    /// besides checked and unchecked.
    /// </summary>
    Nullable<bool> DiversifyKey { get; set; }
    Nullable<bool> GenerateSessionKey { get; set; }
    Nullable<bool> UseSecretKey { get; set; }
    Nullable<bool> DiversifyTwoRound { get; set; }
    Nullable<bool> DiversifyOneRound { get; set; }
    Nullable<bool> LogicalChannelForCMAC { get; set; }
    Nullable<bool> UseCMACDiversification { get; set; }
    Nullable<bool> AV2ComModePlain { get; set; }
    Nullable<bool> AV2ComModeMac { get; set; }
    Nullable<bool> AV2ComModeEnc { get; set; }

    // drop list items
    ObservableCollection<String> DivInpList { get; set; }
    // Selected drop list item
    String SelectedDivInp { get; set; }
    //DivInput mask value
    MaskType DivInputMask { get; set; }

    // Provides the COMMAND property for command "AuthenticateHost"
    ICommand Cmd_SAM_AuthenticateHostCommand{ get;}

    // Provides COMMAND property used for EventHandler

    ICommand ChangeRadioButtonSelectionCommand
    {
        get;
    }
    ICommand ChangeRadioButtonSelectionCommand1
    {
        get;
    }
    ICommand ChangeRadioButtonSelectionCommand2
    {
        get;
    }
    }

}
