/*
 * Holds a DESFirePICCData collection with a multi-item List selection, three get-only application
 * commands and a nullable flag beside them.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IUIDAndAppIDModel
  {
    ObservableCollection<DESFirePICCData> DesPICCData { get; set; }
    List<DESFirePICCData> SelectedDesPICCData { get; set; }

    ICommand Cmd_DESGetAppIDsCommand { get; }
    ICommand Cmd_DESSelectAppCommand { get; }
    ICommand Cmd_DESDeleteAppCommand { get; }
    
    bool? IsAppSelected { get; set; }

  }
}
