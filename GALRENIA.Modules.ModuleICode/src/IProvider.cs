/*
 * Runs commands chosen by string name, with or without outgoing ICodeData, returning ICodeData,
 * and exposes settable selection and button state.
 */
using ActionService;

namespace GALRENIA.Modules.ModuleICode
{
    public interface IProvider
    {
        bool CanExecuteICodeCommand();
        string SelectedUid { get; set; }
        string SelStatus { get; set; }
        string SelUII { get; set; }
        bool EnableButtonFlag { get; set; }
        ICodeData ExecuteICodeCommand(string commandName);
        ICodeData ExecuteICodeCommand(string commandName, ICodeData sendData);
    }
}
