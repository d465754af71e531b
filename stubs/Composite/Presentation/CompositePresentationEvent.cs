// Stand-in for Prism 2 (Composite Application Library), namespace
// Microsoft.Practices.Composite.Presentation.Events: the event with a payload, delivered on the
// publisher's thread, the UI thread or a background thread, to subscribers held strongly or weakly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>
    /// The thread a subscriber's handler runs on.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// An event carrying a payload of type TPayload. Subscribers that are not kept alive are held
    /// through a weak reference and dropped once they have been collected.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread,
            bool keepSubscriberReferenceAlive = false)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            Subscription subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive);
            lock (m_subscriptions)
            {
                m_subscriptions.Add(subscription);
            }
        }

        public virtual void Publish(TPayload payload)
        {
            List<KeyValuePair<Action<TPayload>, ThreadOption>> handlers = new List<KeyValuePair<Action<TPayload>, ThreadOption>>();
            lock (m_subscriptions)
            {
                for (int i = m_subscriptions.Count - 1; i >= 0; i--)
                {
                    Action<TPayload> action = m_subscriptions[i].GetAction();
                    if (action == null)
                    {
                        m_subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        handlers.Insert(0, new KeyValuePair<Action<TPayload>, ThreadOption>(action, m_subscriptions[i].ThreadOption));
                    }
                }
            }

            foreach (KeyValuePair<Action<TPayload>, ThreadOption> handler in handlers)
            {
                Action<TPayload> action = handler.Key;
                switch (handler.Value)
                {
                    case ThreadOption.UIThread:
                        UIThread.Invoke(delegate { action(payload); });
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(delegate { action(payload); });
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }

        /// <summary>
        /// One subscriber: the handler itself, or its target held weakly and its method.
        /// </summary>
        private sealed class Subscription
        {
            private readonly Action<TPayload> m_action;
            private readonly WeakReference m_target;
            private readonly MethodInfo m_method;

            public Subscription(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            {
                ThreadOption = threadOption;
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    m_action = action;
                }
                else
                {
                    m_target = new WeakReference(action.Target);
                    m_method = action.Method;
                }
            }

            public ThreadOption ThreadOption { get; private set; }

            /// <summary>
            /// The handler, or null once a weakly held subscriber has been collected.
            /// </summary>
            public Action<TPayload> GetAction()
            {
                if (m_action != null)
                {
                    return m_action;
                }
                object target = m_target.Target;
                if (target == null)
                {
                    return null;
                }
                return (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, m_method);
            }
        }
    }

    /// <summary>
    /// Runs a call through the WPF application's dispatcher, asynchronously as Prism 2 did. Where
    /// there is no application (or no WPF at all, as in headless tests) the call runs directly.
    /// </summary>
    internal static class UIThread
    {
        private static bool s_noWpf;

        public static void Invoke(Action action)
        {
            if (!s_noWpf)
            {
                try
                {
                    if (BeginInvokeOnApplication(action))
                    {
                        return;
                    }
                }
                catch (IOException)
                {
                    // The WPF assemblies cannot be loaded here.
                    s_noWpf = true;
                }
            }
            action();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool BeginInvokeOnApplication(Action action)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return false;
            }
            application.Dispatcher.BeginInvoke(action);
            return true;
        }
    }
}
