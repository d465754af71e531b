using System.Windows.Input;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Layer 4 commands; the two combined commands chain a layer 3 activation with RATS in a single
    /// action.
    /// </summary>
    public interface IISO14443AL4Model
    {
        // RATS
        ICommand GetATSCommand { get; }

        // PPS
        ICommand PPSCommand { get; }

        // Command activate card
        ICommand ActivateCardCommand { get; }

        // Deselect command
        ICommand DeselectCommand { get; }

        // Exchange command
        ICommand ExchangeCommand { get; }

        // HLTA-RATS
        ICommand ActivateIdleGetATSCommand { get; }

        // RATSB-RATS
        ICommand ActivateWakeupGetATSCommand { get; }
    }
}
