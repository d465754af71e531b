using System.Windows;
using System.Windows.Input;
using GALRENIA.Model;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Contract for the low-level ISO 14443-A layer 3 screen, one command per button.
    /// </summary>
    public interface IISO14443AL3Model
    {
        ICommand RFResetCommand { get; }
        ICommand RequestACommand { get; }
        ICommand AnticollisionCommand { get; }
        /// <summary>
        /// The numbered anticollision and select commands are separate entries, so the view binds
        /// each one to its own button.
        /// </summary>
        ICommand AnticollisionCommand1 { get; }
        ICommand AnticollisionCommand2 { get; }
        ICommand SelectCommand { get; }
        ICommand SelectCommand1 { get; }
        ICommand SelectCommand2 { get; }
        ICommand ActivateIdleCommand { get; }
        ICommand HaltCommand { get; }
        ICommand WakeupCommand { get; }
        ICommand ActivateCardCommand { get; }
        ICommand ExchangeCommand { get; }
        /// <summary>
        /// Clears the result list shown on this screen.
        /// </summary>
        ICommand ClearListCommand { get; }
    }
}
