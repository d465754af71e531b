using System.Windows.Input;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// ISO15693 raw exchange: the request flags byte is built from the flag settings and sent in
    /// front of the command bytes.
    /// </summary>
    public interface IISO15693Model
    {
        // Exchange command
        ICommand ExchangeCommand { get; }
    }
}
