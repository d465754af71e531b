using ActionService;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The Ultralight page's card access ("UlcProvider"): a command is chosen by its name.
    /// </summary>
    public interface IProvider
    {
        /// <summary>
        /// Whether a reader is open that the Ultralight commands can run on.
        /// </summary>
        bool CanExecuteUlcCommand();
        UlcData ExecuteUlcCommand(string commandName);
        UlcData ExecuteUlcCommand(string commandName, UlcData sendData);
        /// <summary>
        /// As the overload without showMessage, which passes true.
        /// </summary>
        UlcData ExecuteUlcCommand(string commandName, UlcData sendData, bool showMessage);
    }
}
