/*
 * Declares the record-file contract: read, write, update and clear record commands, commit and
 * abort, a chaining radio command and three transaction commands, with inputs held as text or
 * nullable flags. The members from Cmd_DESCommitReaderIdCommand onward share names and types with
 * IValueFileAccessModel, so a class implementing both satisfies them once.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IRecordFileAccessModel
  {
    ICommand Cmd_DESReadRecordCommand { get; }
    ICommand Cmd_DESWriteRecordCommand { get; }
    ICommand Cmd_DESUpdateRecordCommand { get; }
    ICommand Cmd_DESClearRecordCommand { get; }
    ICommand Cmd_DESCommitCommand { get; }
    ICommand Cmd_DESAbortCommand { get; }
    ICommand ChangeRadioButtonSelectionCommandChaining { get; }

    ICommand Cmd_DESCommitReaderIdCommand { get; }
    ICommand Cmd_DESGetTMICommand { get; }
    ICommand Cmd_DESCalculateTMVCommand { get; }

    ObservableCollection<string> RecordFileAccessFileID { get; set; }
    string SelectedRecordFileAccessFileID { get; set; }

    string SelectedFileCmdRecordCommType { get; set; }

    /// <summary>
    /// Offset, record count, record number and length are strings, so parsing and range checks fall
    /// to the implementation.
    /// </summary>
    string RecordFileAccessOffset { get; set; }
    string RecordFileNoofRecords { get; set; }
    string RecordNo { get; set; }
    string RecordFileLength { get; set; }

    bool? IsSecApIdChkd { get; set; }

    string RecFileAccessData { get; set; }

    /// <summary>
    /// The two chaining flags are independent properties, and the interface does not keep them
    /// exclusive.
    /// </summary>
    bool? NativeChainingOpt { get; set; }
    bool? ISOIECChaining { get; set; }

    bool? IsReturnTMACChkd { get; set; }

    bool? IsDivChkd { get; set; }
    string TMACCounter { get; set; }
    string TMACValue { get; set; }
    ObservableCollection<string> TransactionMACReaderID { get; set; }
    string SelectedTransactionMACReaderID { get; set; }
    string TMIValue { get; set; }
    string DataFilDiversificationVal { get; set; }
    string TMACCounterUti { get; set; }
    string TMACInput { get; set; }
    string UIDValue { get; set; }
    string TMVValue { get; set; }

  }
}
