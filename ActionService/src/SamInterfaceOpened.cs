/*
 * Holds an event that tells subscribers a SAM interface has been opened. A private lock serializes
 * adding and removing handlers, and derived classes raise the event through OnInterfaceOpened.
 */
using System;

namespace ActionService
{
    public class SamInterfaceOpened
    {
        private EventHandler<SamInterfaceOpenedEventArgs> m_SamInterfaceOpenedEvent;
        
        private readonly object m_eventLock = new object();
   
        public event EventHandler<SamInterfaceOpenedEventArgs> SamInterfaceOpenedEvent
        {
            add
            {
                lock (m_eventLock)
                {
                    m_SamInterfaceOpenedEvent += value;
                }
            }
            remove
            {
                lock (m_eventLock)
                {
                    m_SamInterfaceOpenedEvent -= value;
                }
            }
        }

        protected virtual void OnInterfaceOpened(SamInterfaceOpenedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed by
            // another thread between the check and the call cannot turn the call into a
            // NullReferenceException.
            EventHandler<SamInterfaceOpenedEventArgs> handler = m_SamInterfaceOpenedEvent;

            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
