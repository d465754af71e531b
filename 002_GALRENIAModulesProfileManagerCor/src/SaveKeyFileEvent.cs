using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ProfileManager.Core
{
    /// <summary>
    /// Requests that the key file be saved; the payload is the target file path.
    /// </summary>
    public class SaveKeyFileEvent : CompositePresentationEvent<string>
    {
    }
}
