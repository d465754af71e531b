/*
 * Pairs a capability check with one call that takes and returns CardTypeBData.
 */
namespace ActionService
{
    public interface ITypeBDao
    {
        bool CanExecuteCommands();
        CardTypeBData ApplyPrtocolSettings(CardTypeBData sendData);
    }
}
