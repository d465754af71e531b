/*
 * Pairs one get-only command with an observable collection of DelInfoData rows and a slot number
 * kept as plain text.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IGetDelegatedInfoModel
  {
    ICommand Cmd_DESGetDelegatedInfoCommand { get; }

    #region Bindings
    ObservableCollection<DelInfoData> DelgtInfoData { get; set; }

        string DamSlotNo { get; set; }

    #endregion

  }
}
