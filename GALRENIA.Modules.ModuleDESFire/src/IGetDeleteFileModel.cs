/*
 * Declares the bindable surface for listing, deleting and inspecting files: four get-only
 * commands, two parallel DESFireAppData collections each with its own selection list, and one
 * string or nullable flag per file-settings field. Every settings value is text or a nullable
 * bool, so any formatting or parsing is left to the implementation.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IGetDeleteFileModel
  {
    ICommand Cmd_DESGetFileIDsCommand { get; }
    ICommand Cmd_DESGetISOFileIDsCommand { get; }
    ICommand Cmd_DESDeleteFileCommand { get; }
    ICommand Cmd_DESGetFileSettingsCommand { get; }


    #region Bindings
    ObservableCollection<DESFireAppData> DesAppData { get; set; }
    /// <summary>
    /// The selection is a List rather than a single item, so it can hold several rows; a List
    /// raises no change events, so adding to it in place is not observable through this type.
    /// </summary>
    List<DESFireAppData> SelectedDesAppData { get; set; }

    ObservableCollection<DESFireAppData> DesAppData1 { get; set; }
    List<DESFireAppData> SelectedDesAppData1 { get; set; }
    
    bool? IsSecAppIdChecked { get; set; }

    List<string> GetFileSettingsFileIDList { get; set; }
    string SelectedGetFileSettingsFileID { get; set; }

    string GetFileSettingsFileType { get; set; }
    string GetFileSettingsCommType { get; set; }
    string GetFileSettingsReadAccess { get; set; }
    string GetFileSettingsWriteAccess { get; set; }

    string GetFileSettingsReadWriteAccess { get; set; }
    string GetFileSettingsChangeAccess { get; set; }
    string GetFileSettingsFileSize { get; set; }
    string GetFileSettingsRecordSize { get; set; }
    string GetFileSettingsMaxRecords { get; set; }
    string GetFileSettingsCurrentRecords { get; set; }

    string GetFileSettingsLowerLimit { get; set; }
    string GetFileSettingsUpperLimit { get; set; }
    string GetFileSettingsLimitedCreditValue { get; set; }
    bool? GetFileLtdCredit { get; set; }
    bool? GetFileFreeGetVal { get; set; }

    #endregion

  }
}
