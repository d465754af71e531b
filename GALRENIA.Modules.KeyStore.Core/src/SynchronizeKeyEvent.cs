/*
 * Declares an aggregator event whose payload is a SynchronizeKeyEventArgs.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.KeyStore.Core
{
    public class SynchronizeKeyEvent : CompositePresentationEvent<SynchronizeKeyEventArgs>
    {
    }
}
