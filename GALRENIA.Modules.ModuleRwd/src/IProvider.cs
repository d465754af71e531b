/*
 * Declares readiness checks and execution of a command by name, with or without data to send.
 */
using ActionService;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IProvider
    {
        bool CanExecuteRwdCommand();

        bool CanExecutePCSCCommands();

        RwdData ExecuteRwdCommand(string commandName);

        RwdData ExecuteRwdCommand(string commandName, RwdData sendData);

    }
}
