/*
 * Exposes reset, activate and ATS commands, an IID option list with its selected string, and one
 * nullable flag.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IVirtualCardModel
  {
    ObservableCollection<string> IIDContainer { get; set; }
    string SelectedIID { get; set; }

    bool? VCISOExternalAuthenticateEnableDisable { get; set; }

    ICommand Cmd_RfReset { get; }
    ICommand Cmd_ActivateIdle { get; }
    ICommand Cmd_GetATS { get; }

  }
}
