/*
 * A write-only Model property through which implementers receive an IModuleICodePresenterModel; it
 * cannot be read back.
 */
namespace GALRENIA.Modules.ModuleICode.Core
{
  public interface IModuleICodeView
  {
    IModuleICodePresenterModel Model { set; }
  }
}
