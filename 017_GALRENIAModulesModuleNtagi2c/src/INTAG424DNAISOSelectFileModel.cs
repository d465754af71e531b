using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Contract for the ISO Select File panel of the 424 DNA pages; the selection flags are
    /// nullable for the radio buttons.
    /// </summary>
    public interface INTAG424DNAISOSelectFileModel
    {
        bool? SelectFileByFID { get; set; }
        bool? SelectFileByEFDF { get; set; }
        bool? SelectFileByDFName { get; set; }
        bool? SelectFileByChildDF { get; set; }
        bool? SelectFileByParentDF { get; set; }
        bool? SelectFileUseISODFHexName { get; set; }
        bool? SelectFileUseISODFName { get; set; }
        ObservableCollection<string> SelectFileFID { get; set; }
        string SelectedSelectFileFID { get; set; }
        string SelectFileDFName { get; set; }
        string SelectFileDFHexName { get; set; }
        bool? ReturnNoFCI { get; set; }
        bool? ExtendedLengthAPDUChkd { get; set; }
        string ISOCommandSelectFileData { get; set; }
        ICommand Cmd_ISOSelectFileCommand { get; }
    }
}
