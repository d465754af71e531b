/*
 * A Prism event type with no members; publishers and subscribers share an object payload.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleNtagi2c.Core
{
    public class GetNFCCounterEvent : CompositePresentationEvent<object>
    {
    }
}
