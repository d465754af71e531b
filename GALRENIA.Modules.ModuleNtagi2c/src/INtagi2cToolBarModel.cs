/*
 * Exposes six reader commands: reset, field off, field on, idle activation, card activation and
 * RATS/PPS. The interface shares no state between them.
 */
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public interface INtagi2cToolBarModel
    {
        ICommand ResetCommand { get; }
        ICommand FieldOffCommand { get; }
        ICommand FieldOnCommand { get; }
        ICommand ActivateIdleCommand { get; }
        ICommand ActivateCardCommand { get; }
        ICommand RATSPPSCommand { get; }
    }
}
