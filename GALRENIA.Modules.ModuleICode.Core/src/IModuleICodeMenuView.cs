/*
 * Declares a write-only Model property, so implementers are handed their menu presenter model but
 * cannot return it.
 */
namespace GALRENIA.Modules.ModuleICode.Core
{
  public interface IModuleICodeMenuView
  {
    IModuleICodeMenuPresenterModel Model { set; }
  }
}
