using System;
using System.Collections.ObjectModel;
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
/// Contract for changing and reading back MIFARE Classic keys, plus a raw exchange to write data to
/// the card.
/// </summary>
public interface IChangeKeyMifareModel
{
    // Support MIFARE Classic (MF1) style PICCs
    Nullable<bool> MIFAREKeyA { get; set; }
    Nullable<bool> MIFAREKeyB { get; set; }
    /// <summary>
    /// Each key A or key B can be diversified on its own, using the selected UID and
    /// diversification block.
    /// </summary>
    Nullable<bool> DiversifyKeyA { get; set; }
    Nullable<bool> DiversifyKeyB { get; set; }
    Nullable<bool> Encrypt { get; set; }

    // KeyNo drop list items
    ObservableCollection<String> KeyNoList { get; set; }
    // Selected KeyNo item
    String SelectedKeyNo { get; set; }

    // KeyV drop list items
    ObservableCollection<String> KeyVList { get; set; }
    // Selected KeyV item
    String SelectedKeyVA { get; set; }
    /// <summary>
    /// Key A and key B keep separate versions, both taken from KeyVList.
    /// </summary>
    String SelectedKeyVB { get; set; }

    // AccessConditions drop list items
    ObservableCollection<String> AccessConditionsList { get; set; }
    // Selected AccessConditions item
    String SelectedAccessCondition { get; set; }

    // UID drop list items
    ObservableCollection<String> MifareStandardUIDList { get; set; }
    // Selected UID item
    String SelectedMifareStandardUID { get; set; }

    // DiversificationBlockList drop list items
    ObservableCollection<String> DiversificationBlockList { get; set; }
    // Selected DiversificationBlock item
    String SelectedDiversificationBlock { get; set; }

    // Access Conditions mask value
    MaskType AccessConditionsMask { get; set; }

    // UID mask value
    MaskType MifareUidMask { get; set; }

    // Provides the COMMAND property for command "SAM_ChangeKeyMIFARE"
    ICommand Cmd_SAM_ChangeKeyMIFARE_ChangingCommand
    {
        get;
    }

    // Provides the COMMAND property for command "SAM_RetrieveKeyMIFARE"
    ICommand Cmd_SAM_RetrieveKeyMIFARE_ChangingCommand
    {
        get;
    }

    /// <summary>
    /// Switches the change and retrieve modes.
    /// </summary>
    ICommand ChangeRadioButtonSelectionCommand1
    {
        get;
    }

    //Raw Exchange
    // Data drop list items
    ObservableCollection<String> DataList { get; set; }
    // Selected Data item
    String SelectedData { get; set; }

    /// <summary>
    /// Expected byte length of the raw exchange data.
    /// </summary>
    int NumberOfBytes { get; set; }

    // Provides the COMMAND property for exchange write
    ICommand RawExchange_CmdWrite
    {
        get;
    }
    /// <summary>
    /// Encrypts the data before the raw write is sent.
    /// </summary>
    Nullable<bool> EncSndData
    {
        get; set;
    }

    /// <summary>
    /// Decrypts the card response after the raw write.
    /// </summary>
    Nullable<bool> DecRcvData
    {
        get; set;
    }

}

}
