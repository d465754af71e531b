/*
 * Pairs a get command and a set command with separate option lists, selected strings and value
 * strings, so the chosen get option and the chosen set option are held independently.
 */
using System.Windows.Input; 
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IGetSetConfigModel
  {
    ICommand Cmd_GetConfigCommand { get; }
    ICommand Cmd_SetConfigCommand { get; }

    #region Bindings

    ObservableCollection<string> SetConfigOption { get; set; }
    string SelectedSetConfigOption { get; set; }

    ObservableCollection<string> GetConfigOption { get; set; }
    string SelectedGetConfigOption { get; set; }

    string GetConfigVal { get; set; }
    string SetConfigVal { get; set; }

    #endregion

  }
}
