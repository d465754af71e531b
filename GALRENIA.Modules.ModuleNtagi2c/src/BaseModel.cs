/*
 * Serves as the abstract base for WPF user controls that act as commands. The constructor records
 * the creating thread's dispatcher, builds an ActionListener from the Unity container and
 * subscribes that listener's Update method to the control's Click event, so any later OnClick call
 * reaches it. Subclasses supply Execute, Serialize and Deserialize. They call Notify to raise
 * PropertyChanged for bindings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// A BaseModel that supports events.
    /// </summary>
    public abstract class BaseModel : UserControl, INotifyPropertyChanged
    {
        private readonly ActionListener m_actionListener;
        private string m_commandName;
        protected Dispatcher m_dispatcher;
        private PropertyChangedEventHandler m_propertyChangedEvent;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandName">Command name.</param>
        public BaseModel(string commandName, IUnityContainer container)
        {
            // Captured first so that ConfirmOnUIThread can compare later callers against the
            // thread that built the control.
            m_dispatcher = Dispatcher.CurrentDispatcher;

            m_actionListener = new ActionListener(container);
            m_commandName = commandName;
            // Subscribes this control's own listener to Click; the finalizer removes the same
            // instance again.
            Attach(m_actionListener);
        }

        ~BaseModel()
        {
            // Runs on the finalizer thread when the object is collected, and removes from this
            // instance's own Click list the handler added in the constructor.
            Detach(m_actionListener);
        }

        public string CommandName
        {
            get { return m_commandName; }
        }

        #region Events

        public abstract void Execute();
        public abstract void Serialize(Stream stream, IFormatter formatter);
        public abstract void Deserialize(Stream stream, IFormatter formatter);

        /// <summary>
        /// Backing delegate for Click. The explicit add and remove accessors combine handlers into
        /// it, and null means there are no subscribers.
        /// </summary>
        private EventHandler<EventArgs> m_clickEvent;

        public event EventHandler<EventArgs> Click
        {
            add
            {
                m_clickEvent += value;
            }
            remove
            {
                m_clickEvent -= value;
            }
        }

        /// <summary>
        /// Invokes every Click handler synchronously on the calling thread, passing this control as
        /// sender; with no handlers it does nothing.
        /// </summary>
        public virtual void OnClick(EventArgs e)
        {
            if (m_clickEvent != null)
            {
                m_clickEvent.Invoke(this, e);
            }
        }

        /// <summary>
        /// Attaching the same listener twice adds Update twice, so one click then calls it twice;
        /// Detach removes one occurrence.
        /// </summary>
        public void Attach(ActionListener listener)
        {
            Click += listener.Update;
        }

        public void Detach(ActionListener listener)
        {
            Click -= listener.Update;
        }

        #endregion

        #region INotifyPropertyChanged memebers

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                m_propertyChangedEvent += value;
            }
            remove
            {
                m_propertyChangedEvent -= value;
            }
        }

        /// <summary>
        /// Raises PropertyChanged with the given name on the calling thread; the name is not
        /// checked against the real properties here.
        /// </summary>
        protected void Notify(string propertyName)
        {
            if (m_propertyChangedEvent != null)
            {
                m_propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Debug helpers

        /// <summary>
        /// Calls to this method are kept only in builds that define a symbol spelled exactly Debug;
        /// otherwise the compiler drops them.
        /// </summary>
        [Conditional("Debug")]
        protected void ConfirmOnUIThread()
        {
            Debug.Assert(Dispatcher.CurrentDispatcher == m_dispatcher,
                    "Call must be made on UI thread.");
        }


        [Conditional("Debug")]
        private void ConfirmPropertyName(string propertyName)
        {
            Debug.Assert(GetType().GetProperty(propertyName) != null,
                 "Property " + propertyName + " is not a valid name.");
        }

        #endregion
    }
}
