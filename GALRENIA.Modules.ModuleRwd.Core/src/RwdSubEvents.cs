/*
 * Declares five Prism composite events, each with an untyped object payload; since none adds
 * members, only the class type tells them apart when fetched from the event aggregator.
 */
using Microsoft.Practices.Composite.Presentation.Events;

namespace GALRENIA.Modules.ModuleRwd.Core
{
    public class CloseAllDocsEvent : CompositePresentationEvent<object>
    {
    }

    public class RwdTreeViewChangeEvent : CompositePresentationEvent<object>
    {
    }

    public class ShowKeyStoreEvent : CompositePresentationEvent<object>
    {
    }

    public class GetUIDEvent : CompositePresentationEvent<object>
    {
    }

    public class FieldOffEvent : CompositePresentationEvent<object>
    {
    }
}
