/*
 * Holds the inputs for reading or writing a data file: a file ID picked from DataFileAccessFileID,
 * plus offset, length and data kept as strings. Parsing and range checks fall to the implementer.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG424DNADataAccessModel
    {
        ObservableCollection<string> DataFileAccessFileID { get; set; }
        string SelectedDataFileAccessFileID { get; set; }
        string DataFileAccessOffset { get; set; }
        string DataFileAccessLength { get; set; }
        string DataFileAccessData { get; set; }
        ICommand Cmd_ReadDataCommand { get; }
        ICommand Cmd_WriteDataCommand { get; }
    }
}
