/*
 * Declares an event with a boolean payload, published and subscribed through the Composite event
 * aggregator.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.KeyStore.Core
{
    public class AppKeyStoreClosedEvent : CompositePresentationEvent<bool>
    {
    }
}
