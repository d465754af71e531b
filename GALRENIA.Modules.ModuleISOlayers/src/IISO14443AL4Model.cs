using System.Windows.Input;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Layer 4 commands; the two combined commands chain a layer 3 activation with RATS in a single
    /// action. It is the contract for the ISO 14443-A layer 4 screen.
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

        // HLTA-RATS. The two activate commands differ only in name, Idle against Wakeup, and both
        // are combined with GetATS.
        ICommand ActivateIdleGetATSCommand { get; }

        // RATSB-RATS
        ICommand ActivateWakeupGetATSCommand { get; }
    }
}
