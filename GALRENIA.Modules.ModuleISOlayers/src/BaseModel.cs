/*
 * Abstract WPF control base that routes its Click event to an ActionListener built from the Unity
 * container. It also raises property-change notifications and declares abstract hooks for
 * execution and stream serialization. The constructor attaches the listener and the finalizer
 * detaches it, so derived classes only call OnClick to reach the listener and Notify to raise
 * PropertyChanged. The protected dispatcher belongs to the thread that created the instance, so
 * derived code can marshal work back to that thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.History;
using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public abstract class BaseModel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once per instance from the container passed to the constructor, and both
        /// attached and detached through this same reference.
        /// </summary>
        private readonly ActionListener m_actionListener;
        private string m_commandName;

        /// <summary>
        /// A dispatcher provided to derived classes to dispatch calls to the
        /// actual GUI thread.
        /// </summary>
        protected Dispatcher m_dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Private backing delegate for the public PropertyChanged event, whose explicit accessors
        /// add and remove handlers here.
        /// </summary>
        private event PropertyChangedEventHandler m_propertyChangedEvent;

        public BaseModel(string commandName, IUnityContainer container)
        {
            m_actionListener = new ActionListener(container);
            m_commandName = commandName;

            Attach(m_actionListener);
        }

        ~BaseModel()
        {
            // Removing a new delegate works because delegates with the same target and method
            // compare equal, so the handler added in the constructor is the one removed.
            Detach(m_actionListener);
        }

        public string CommandName
        {
            get { return m_commandName; }
        }

        public abstract void Execute();
        #region Events

        public event EventHandler<EventArgs> Click;
        /// <summary>
        /// Does nothing when no handler is attached, such as after the finalizer has run.
        /// </summary>
        public virtual void OnClick(EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        #endregion

        #region Listener
        public void Attach(ActionListener listener)
        {
            Click += new EventHandler<EventArgs>(listener.Update);
        }

        public void Detach(ActionListener listener)
        {
            Click -= new EventHandler<EventArgs>(listener.Update);
        }
        #endregion

        #region INotifyPropertyChanged Interface

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propertyChangedEvent += value; }
            remove { m_propertyChangedEvent -= value; }
        }

        /// <summary>
        /// Raises the event with the given name, and does nothing when no handler is subscribed.
        /// </summary>
        protected void Notify(string propertyName)
        {
            if (m_propertyChangedEvent != null)
                m_propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Calls to this method are dropped at compile time unless a symbol spelled exactly "Debug"
        /// is defined.
        /// </summary>
        [Conditional("Debug")]
        private void ConfirmPropertyName(string propertyName)
        {
        }

        [Conditional("Debug")]
        protected void ConfirmOnUIThread()
        {
        }

        public abstract void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter);
        public abstract void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter);
    }
}
