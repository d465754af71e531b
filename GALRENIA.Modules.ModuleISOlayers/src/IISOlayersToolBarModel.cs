using System.Windows.Input;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Toolbar shortcuts; field on and field off have no counterpart in the layer models.
    /// </summary>
    public interface IISOlayersToolBarModel
    {
        // RF-RESET
        ICommand ResetCommand { get; }

        // Field off
        ICommand FieldOffCommand { get; }

        // Field on 
        ICommand FieldOnCommand { get; }

        // Activate Idle
        ICommand ActivateIdleCommand { get; }

        // command activate card
        ICommand ActivateCardCommand { get; }

        // RATS-PPS
        ICommand RATSPPSCommand { get; }

}
}
