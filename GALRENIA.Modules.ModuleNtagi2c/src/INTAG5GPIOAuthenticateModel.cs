/*
 * Exposes only commands, seven of them: authenticate, challenge, buffer read, config read and
 * write, and parameter request and select. The interface shares no state between them.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INTAG5GPIOAuthenticateModel
    {
        ICommand Cmd_Plutus_Authenticate { get; }
        ICommand Cmd_Plutus_Challenge { get; }
        ICommand Cmd_Plutus_ReadBuffer { get; }
        ICommand Cmd_Plutus_ReadConfig { get; }
        ICommand Cmd_Plutus_WriteConfig { get; }
        ICommand Cmd_Plutus_ParameterRequest { get; }
        ICommand Cmd_Plutus_ParameterSelect { get; }
    }
}
