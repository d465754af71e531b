using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    /// <summary>
    /// Marker event with an object payload; the event type itself is the signal.
    /// </summary>
    public class ActivateIdleEvent : CompositePresentationEvent<object>
    {
    }
}
