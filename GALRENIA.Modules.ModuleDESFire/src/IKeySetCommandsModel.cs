/*
 * Holds init, finalize and roll key-set commands beside three plain List option sources for key
 * set number, version and key type, each with a selected string, plus one nullable flag.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IKeySetCommandsModel
  {
    ICommand Cmd_InitKeySetCommand { get; }
    ICommand Cmd_FinalizeKeySetCommand { get; }
    ICommand Cmd_RollKeySetCommand { get; }

    #region Bindings
    List<string> KeySetNoList { get; set; }
    string SelectedKeySetNo { get; set; }

    List<string> KeySetVerList { get; set; }
    string SelectedKeySetVer { get; set; }

    List<string> KeyTypeList { get; set; }
    string SelectedKeyType { get; set; }

    bool? IsSecAppIdChecked { get; set; }

    #endregion

  }
}
