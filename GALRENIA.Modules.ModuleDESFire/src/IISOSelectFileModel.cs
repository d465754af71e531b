/*
 * Offers a select command and a radio-button command beside the selection inputs: four nullable
 * mode flags, a no-FCI flag, an extended-length flag, a FID list with its selection, DF name text
 * and data text.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IISOSelectFileModel
  {
    ICommand ChangeRadioButtonSelectionSelectFile { get; }
    ICommand Cmd_DESISOSelectFileCommand { get; }

    #region Bindings
    bool? SelectFileByFID { get; set; }
    bool? SelectFileEFDF { get; set; }
    bool? SelectFileByDFName { get; set; }
    bool? SelectFileFIDEFDF { get; set; }
    bool? ReturnNoFCI { get; set; }
    bool? ExtendedLengthAPDUChkd { get; set; }
    ObservableCollection<string> SelectFileFID { get; set; }
    string SelectedSelectFileFID { get; set; }
    string SelectFileDFName { get; set; }
    string ISOCommandSelectFileData { get; set; }

    #endregion

  }
}
