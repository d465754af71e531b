using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ProfileManager.Core
{
    /// <summary>
    /// The payload is a string; publishers and subscribers must agree on its meaning.
    /// Requests that the key file be saved; the payload is the target file path.
    /// Payload is the key file path; subscribers receive the same string the publisher passes.
    /// </summary>
    public class SaveKeyFileEvent : CompositePresentationEvent<string> { }

    /// <summary>
    /// Published when a key file is selected; the payload is that file's path, and subscribers get
    /// it through the shared event aggregator.
    /// </summary>
    public class KeyFileSelectedEvent : CompositePresentationEvent<string> { }
    /// <summary>
    /// The object payload carries no type, so subscribers must cast it.
    /// </summary>
    public class SamLoadedEvent : CompositePresentationEvent<object> { }
    public class OpenProfileEvent : CompositePresentationEvent<object> { }
    /// <summary>
    /// Signals that the open profile should close; the object payload carries no information
    /// subscribers need.
    /// Payload type is object since closing needs no data; publishers may pass null.
    /// </summary>
    public class CloseProfileEvent : CompositePresentationEvent<object> { }
}
