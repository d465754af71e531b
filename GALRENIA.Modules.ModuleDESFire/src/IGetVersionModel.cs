/*
 * Holds one get-only command beside an observable collection of DESFirePICCData rows.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IGetVersionModel
  {
    ICommand Cmd_DESGetVersionCommand { get; }

    #region Bindings

    ObservableCollection<DESFirePICCData> GetVerData { get; set; }

    #endregion
  }

}
