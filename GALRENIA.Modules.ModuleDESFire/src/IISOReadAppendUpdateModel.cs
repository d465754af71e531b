/*
 * Carries three get-only record commands and the values beside them: two SFid option lists with
 * selected strings, a record number list, a length, three nullable flags, reference control text
 * and record data text.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IISOReadAppendUpdateModel
  {
    ICommand Cmd_DESISOReadRecordsCommand { get; }
    ICommand Cmd_DESISOUpdateRecordCommand { get; }
    ICommand Cmd_DESISOAppendRecordCommand { get; }

    #region Bindings
    ObservableCollection<string> ISORecordFileSFid { get; set; }
    string SelectedISOInsRecordFileSFid { get; set; }
    ObservableCollection<string> ISOInsRecordFileSFid { get; set; }
    string SelectedISORecordFileSFid { get; set; }
    ObservableCollection<string> ISORecordNo { get; set; }
    string SelectedISORecordNo { get; set; }
    /// <summary>
    /// The length is a string, so any parsing and range checks fall to the implementation.
    /// </summary>
    string ISORecordFileLength { get; set; }
    bool? ISORecordReadAllfromP1 { get; set; }

    bool? ExtendedLengthAPDUChkd { get; set; }
    bool? IsreferenceControlChkd { get; set; }
    string ReferenceControl { get; set; }

    string ISOCommandRecordData { get; set; }

    #endregion

  }
}
