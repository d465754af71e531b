using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleISOlayers.Core
{
    /// <summary>
    /// Published with an empty object after a toolbar "Activate Card" (RATS and PPS) brought a
    /// card into ISO14443-4.
    /// </summary>
    public class RATSPPSEvent : CompositePresentationEvent<object>
    {
    }
}
