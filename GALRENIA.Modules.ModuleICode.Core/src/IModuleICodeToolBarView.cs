/*
 * A write-only Model property through which implementers receive an
 * IModuleICodeToolBarPresenterModel; there is no getter.
 */
namespace GALRENIA.Modules.ModuleICode.Core
{
  public interface IModuleICodeToolBarView
  {
    IModuleICodeToolBarPresenterModel Model { set; }
  }
}
