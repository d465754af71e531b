using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ProfileManager.Core
{
    /// <summary>
    /// The payload is a string; publishers and subscribers must agree on its meaning.
    /// </summary>
    public class SaveKeyFileEvent : CompositePresentationEvent<string> { }

    public class KeyFileSelectedEvent : CompositePresentationEvent<string> { }
    /// <summary>
    /// The object payload carries no type, so subscribers must cast it.
    /// </summary>
    public class SamLoadedEvent : CompositePresentationEvent<object> { }
    public class OpenProfileEvent : CompositePresentationEvent<object> { }
    public class CloseProfileEvent : CompositePresentationEvent<object> { }
}
