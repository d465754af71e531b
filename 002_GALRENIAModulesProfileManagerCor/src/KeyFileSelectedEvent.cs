using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ProfileManager.Core
{
    /// <summary>
    /// Published when a key file is selected; the payload is that file's path, and subscribers get
    /// it through the shared event aggregator.
    /// </summary>
    public class KeyFileSelectedEvent : CompositePresentationEvent<string>
    {
    }
}
