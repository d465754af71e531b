// Stand-in for Prism 2 (Composite Application Library), namespace Microsoft.Practices.Composite.Events:
// the event aggregator that hands out one shared instance of each event type.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>
    /// Base of every event the aggregator hands out.
    /// </summary>
    public abstract class EventBase
    {
    }

    /// <summary>
    /// Gives publishers and subscribers the same event object, found by its type.
    /// </summary>
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    /// <summary>
    /// Creates each event type on first request and returns that instance from then on.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> m_events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (m_events)
            {
                EventBase existing;
                if (!m_events.TryGetValue(typeof(TEvent), out existing))
                {
                    existing = new TEvent();
                    m_events.Add(typeof(TEvent), existing);
                }
                return (TEvent)existing;
            }
        }
    }
}
