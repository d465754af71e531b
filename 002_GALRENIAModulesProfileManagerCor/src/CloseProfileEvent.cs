using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ProfileManager.Core
{
    /// <summary>
    /// Signals that the open profile should close; the object payload carries no information
    /// subscribers need.
    /// </summary>
    public class CloseProfileEvent : CompositePresentationEvent<object>
    {
    }
}
