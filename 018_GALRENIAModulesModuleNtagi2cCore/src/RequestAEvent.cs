using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    /// <summary>
    /// Publishers and subscribers share nothing but this type and an object.
    /// </summary>
    public class RequestAEvent : CompositePresentationEvent<object>
    {
    }
}
