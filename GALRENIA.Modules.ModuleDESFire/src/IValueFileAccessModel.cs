/*
 * Declares the value-file contract: get value, credit, debit, limited credit, commit and abort
 * commands, three transaction commands, a file ID list, a value string and nullable option flags.
 * The value is text, so its parsing and range checks fall to the implementation.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IValueFileAccessModel
  {
    ICommand Cmd_DESCommitReaderIdCommand { get; }
    ICommand Cmd_DESGetTMICommand { get; }
    ICommand Cmd_DESCalculateTMVCommand { get; }
    ICommand Cmd_DESGetValueCommand { get; }
    ICommand Cmd_DESCreditCommand { get; }
    ICommand Cmd_DESDebitCommand { get; }
    ICommand Cmd_DESLimitedCreditCommand { get; }
    ICommand Cmd_DESCommitCommand { get; }
    ICommand Cmd_DESAbortCommand { get; }

    ObservableCollection<string> ValueFileAccessFileID { get; set; }

    string SelectedValueFileAccessFileID { get; set; }

    string ValueFileValue { get; set; }

    string SelectedFileCmdValueCommType { get; set; }
    bool? IsSecApIdChkd { get; set; }

    bool? IsReturnTMACChkd { get; set; }
    bool? ExtendedLengthAPDUChkd { get; set; }

    /// <summary>
    /// These transaction members match IRecordFileAccessModel's in name and type, so one class
    /// implementing both serves both interfaces with a single set.
    /// </summary>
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
