using System.Windows.Input;
using GALRENIA.Resources;
namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Binding surface for the layer 3 panel; the view's buttons bind to these names, so renaming
    /// one silently unbinds its button.
    /// </summary>
    public interface IISO14443AL3Model
    {
        /// <summary>
        /// Gets the RFResetCommand command.
        /// </summary>
        ICommand RFResetCommand { get; }

        /// <summary>
        /// Gets the RequestACommand command.
        /// </summary>
        ICommand RequestACommand { get; }

        /// <summary>
        /// Gets the AnticollisionCommand command.
        /// </summary>
        ICommand AnticollisionCommand { get; }

        /// <summary>
        /// Gets the AnticollisionCommand1 command.
        /// </summary>
        ICommand AnticollisionCommand1 { get; }

        /// <summary>
        /// Gets the AnticollisionCommand2 command.
        /// </summary>
        ICommand AnticollisionCommand2 { get; }

        /// <summary>
        /// Gets the SelectCommand command.
        /// </summary>
        ICommand SelectCommand { get; }

        /// <summary>
        /// Gets the SelectCommand1 command.
        /// </summary>
        ICommand SelectCommand1 { get; }

        /// <summary>
        /// Gets the SelectCommand2 command.
        /// </summary>
        ICommand SelectCommand2 { get; }

        /// <summary>
        /// Gets the ActivateIdleCommand command.
        /// </summary>
        ICommand ActivateIdleCommand { get; }

        /// <summary>
        /// Gets the HaltCommand command.
        /// </summary>
        ICommand HaltCommand { get; }

        /// <summary>
        /// Gets the wakeup command.
        /// </summary>
        ICommand WakeupCommand { get; }

        /// <summary>
        /// Gets the ActivateCardCommand command.
        /// </summary>
        ICommand ActivateCardCommand { get; }

        /// <summary>
        /// Gets the ExchangeCommand command.
        /// </summary>
        ICommand ExchangeCommand { get; }

        /// <summary>
        /// Gets the ClearListCommand command.
        /// </summary>
        ICommand ClearListCommand { get; }
       
    }
}
