/*
 * Pairs the read and update binary commands with offset, length, an SFid list with its selection,
 * an extended-length flag and data, with every numeric input held as text for the implementation
 * to parse.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IISOReadUpdateBinaryModel
  {
    ICommand Cmd_DESISOReadBinaryCommand { get; }
    ICommand Cmd_DESISOUpdateBinaryCommand { get; }

    #region Bindings

    string ISOBinaryFileOffset { get; set; }
    string ISOBinaryFileLength { get; set; }

    ObservableCollection<string> ISOBinaryFileSFid { get; set; }
    string SelectedISOBinaryFileSFid { get; set; }

    bool? ExtendedLengthAPDUChkd { get; set; }

    string ISOCommandBinaryData { get; set; }

    #endregion

  }
}
