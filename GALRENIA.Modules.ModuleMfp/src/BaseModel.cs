using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Base of the MIFARE Plus command models (and the Classic page's data model): clicks reach the
    /// module's ActionListener, which hands the model to the macro recorder; property changes are
    /// raised through Notify; the presenter saves and restores each model through Serialize and
    /// Deserialize.
    /// </summary>
    public abstract class BaseModel : UserControl, INotifyPropertyChanged
    {
        private readonly ActionListener m_actionListener;
        private string m_commandName;

        /// <summary>
        /// A dispatcher provided to derived classes to dispatch calls to the
        /// actual GUI thread.
        /// </summary>
        protected Dispatcher m_dispatcher = Dispatcher.CurrentDispatcher;
        private event PropertyChangedEventHandler m_propertyChangedEvent;

        public BaseModel(string commandName, IUnityContainer container)
        {
            m_actionListener = new ActionListener(container);
            m_commandName = commandName;

            Attach(m_actionListener);
        }

        ~BaseModel()
        {
            Detach(m_actionListener);
        }

        /// <summary>
        /// The name the model is registered under, which is also its command-tree entry.
        /// </summary>
        public string CommandName
        {
            get { return m_commandName; }
        }

        public abstract void Execute();

        public abstract void Serialize(Stream stream, IFormatter formatter);

        public abstract void Deserialize(Stream stream, IFormatter formatter);

        #region Events

        public event EventHandler<EventArgs> Click;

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
        /// propertyName should match a public property name, or bindings will not refresh.
        /// </summary>
        protected void Notify(string propertyName)
        {
            if (m_propertyChangedEvent != null)
                m_propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
