/*
 * Exposes selection state and a named-command runner. One overload sends no data and the other
 * sends a Ntagi2cData payload, and both return Ntagi2cData. CanExecuteNtagi2cCommand gives a
 * yes/no gate.
 */
using ActionService;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface IProvider
    {
        bool? IsAppSelected { get; set; }
        string SelectedUid { get; set; }
        string SelStatus { get; set; }
        string NFCCounter { get; set; }
        bool CanExecuteNtagi2cCommand();
        Ntagi2cData ExecuteNtagi2cCommand(string commandName);
        Ntagi2cData ExecuteNtagi2cCommand(string commandName, Ntagi2cData sendData);
    }
}
