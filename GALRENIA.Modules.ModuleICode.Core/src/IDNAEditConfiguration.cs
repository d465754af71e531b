/*
 * Declares one parameterless void method that implementers must provide for callers to invoke.
 */
namespace GALRENIA.Modules.ModuleICode.Core
{
  public interface IDNAEditConfiguration
  {
    void ShowDNAEditConfiguration();
  }
}
