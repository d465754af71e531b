/*
 * Exposes a single get-only command and no bound values.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
  public interface IResetAuthenticationModel
  {
    ICommand Cmd_ResetAuthCommand { get; }
  }
}
