using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    /// <summary>
    /// Payload is untyped, so a wrong cast fails only at runtime.
    /// </summary>
    public class RfResetEvent : CompositePresentationEvent<object>
    {
    }
}
