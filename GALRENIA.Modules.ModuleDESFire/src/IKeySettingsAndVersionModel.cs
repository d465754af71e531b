/*
 * Declares a DESFireSecurityData collection with a multi-item selection list and five get-only key
 * commands. Six of these members also appear with the same types on IKeysAndKeySettingModel, so
 * one class implementing both can satisfy each with a single member.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic; 
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IKeySettingsAndVersionModel
  {
    ObservableCollection<DESFireSecurityData> DesSecurityData { get; set; }
    List<DESFireSecurityData> SelectedDesSecurityData { get; set; }

    ICommand Cmd_DESGetKeyVerCommand { get; }
    ICommand Cmd_DESChangeKeySettingsCommand { get; }
    ICommand Cmd_DESGetKeySettingsCommand { get; }
    ICommand ChangeRadioButtonSelectionIsMasterKey { get; }
    ICommand Cmd_DESChangeKeyCommand { get; }

  }
}
