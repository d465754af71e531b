using System.Windows.Input;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Layer 3 commands for type A and B cards; the numbered anticollision and select commands sit
    /// beside the plain ones, one for each cascade level. It is the contract for the low-level
    /// ISO 14443-A layer 3 screen, one command per button.
    /// </summary>
    public interface IISO14443AL3Model
    {
        // Reset
        ICommand RFResetCommand { get; }

        // REQUEST A
        ICommand RequestACommand { get; }

        /// Anticollision
        ICommand AnticollisionCommand { get; }

        /// Anticollision
        /// The numbered anticollision and select commands are separate entries, so the view binds
        /// each one to its own button.
        ICommand AnticollisionCommand1 { get; }

        /// Anticollision
        ICommand AnticollisionCommand2 { get; }

        /// Select
        ICommand SelectCommand { get; }

        /// Select
        ICommand SelectCommand1 { get; }

        /// Select
        ICommand SelectCommand2 { get; }
        
        // HLTA
        ICommand ActivateIdleCommand { get; }

        // HLTB
        ICommand HaltCommand { get; }

        // REQUEST B
        ICommand WakeupCommand { get; }

        // Command activate card
        ICommand ActivateCardCommand { get; }

        // Exchange command
        ICommand ExchangeCommand { get; }

        // Clear command lists: clears the result list shown on this screen.
        ICommand ClearListCommand { get; }

    }
}
