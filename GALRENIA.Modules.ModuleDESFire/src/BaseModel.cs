/*
 * Provides an abstract WPF user-control base for commands that run, serialize themselves, raise
 * property-change notifications and route a Click event to an ActionListener built from the Unity
 * container. The constructor wires that listener up, so every derived instance reports clicks to
 * it with no further setup.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using System.Windows.Threading;
using System.Diagnostics;

namespace GALRENIA.Modules.ModuleDESFire
{
    public abstract class BaseModel : UserControl, INotifyPropertyChanged, IBaseModel
    {
        #region - Public and Private Members -


        /// <summary>
        /// Created once per instance. The same object is attached in the constructor and detached
        /// in the finalizer, so both touch one subscription.
        /// </summary>
        private readonly ActionListener m_actionListener;
        private string m_commandName;
        /// <summary>
        /// Captured from the constructing thread. Dispatcher.CurrentDispatcher creates a dispatcher
        /// for that thread if it has none, so building off the UI thread yields a non-UI
        /// dispatcher.
        /// </summary>
        protected Dispatcher m_dispatcher;
        public abstract void Execute();
        /// <summary>
        /// The caller supplies the formatter, so it chooses the wire format the derived command
        /// writes and later reads back.
        /// </summary>
        public abstract void Serialize(Stream stream, IFormatter formatter);
        public abstract void Deserialize(Stream stream, IFormatter formatter);
        #endregion

        #region - Construction -
        public BaseModel(string commandName, IUnityContainer container)
        {

            m_dispatcher = Dispatcher.CurrentDispatcher;
            m_actionListener = new ActionListener(container);
            m_commandName = commandName;
            this.Attach(m_actionListener);
        }

        ~BaseModel()
        {
            this.Detach(m_actionListener);
        }
        #endregion
        #region - Properties -
        public string CommandName
        {
            get { return m_commandName; }
        }
        #endregion

        #region - Events -

        #region - INotifyPropertyChanged -
        /// <summary>
        /// Backing delegate for the explicit accessors. Notify checks it for null, so raising with
        /// no subscribers does nothing.
        /// </summary>
        private PropertyChangedEventHandler m_propertyChangedEvent = null;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propertyChangedEvent += value; }
            remove { m_propertyChangedEvent -= value; }
        }

        protected void Notify(string propertyName)
        {
            if (m_propertyChangedEvent != null)
                m_propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region - Click -
        public event EventHandler<EventArgs> Click;
        /// <summary>
        /// Raises Click only when a handler is attached. With the constructor's subscription in
        /// place, this reaches the listener's Update.
        /// </summary>
        public virtual void OnClick(EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }
        #endregion


        #endregion

        #region - Methods -

        #region - Event Listeners -

        /// <summary>
        /// Each call adds another subscription, so attaching the same listener twice makes Update
        /// run twice per click. Each Detach removes one.
        /// </summary>
        public void Attach(ActionListener listener)
        {
            this.Click += listener.Update;
        }

        public void Detach(ActionListener listener)
        {
            this.Click -= listener.Update;
        }
        #endregion
        #region - Threading -
        /// <summary>
        /// Calls compile away unless the exact symbol "Debug" is defined.
        /// </summary>
        [Conditional("Debug")]
        protected void ConfirmOnUIThread()
        {
        }
        #endregion

        #region - Debugging -
        [Conditional("Debug")]
        private void ConfirmPropertyName(string propertyName)
        {
        }
        #endregion
        #endregion
    }
}
