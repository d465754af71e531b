/*
 * Base for the reader page models. On construction each instance subscribes its own ActionListener
 * to its Click event, so raising OnClick hands the model to the macro recorder under the command
 * name given to the constructor. Subclasses supply Execute, Serialize and Deserialize, and raise
 * PropertyChanged through Notify so their bindings refresh.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Windows.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using System.IO;
using GALRENIA.Resources;
using ActionService;

namespace GALRENIA.Modules.ModuleRwd
{
    public abstract class BaseModel : UserControl, INotifyPropertyChanged
    {
        readonly ActionListener m_actionListener;
        
        string m_commandName;
        protected System.Windows.Threading.Dispatcher m_dispatcher;
        private PropertyChangedEventHandler m_propertyChangedEvent;


        public abstract void Execute();

        public abstract void Serialize(Stream stream, IFormatter formatter);

        public abstract void Deserialize(Stream stream, IFormatter formatter);


        public BaseModel(string commandName, IUnityContainer container)
        {
            // Captures the dispatcher of the constructing thread, so a model built on the UI
            // thread keeps that thread's dispatcher for later use by subclasses.
            this.m_dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // The listener must exist before Attach below subscribes its Update method.
            this.m_actionListener = new ActionListener(container);

            this.m_commandName = commandName;

            Attach(m_actionListener);
        }

        ~BaseModel()
        {
            Detach(m_actionListener);
        }

        public string CommandName
        {
            get
            {
                return this.m_commandName;
            }
        }

        public event EventHandler<EventArgs> Click;



        public virtual void OnClick(EventArgs e)
        {
            // Click is null when no handler is attached, for example after Detach removed the only
            // listener, so the check avoids invoking a null delegate.
            if (Click != null) Click(this, e);
        }

        public void Attach(ActionListener listener)
        {
            Click += listener.Update;
        }

        public void Detach(ActionListener listener)
        {
            Click -= listener.Update;
        }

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

        protected void Notify(string propertyName)
        {
            if (m_propertyChangedEvent != null)
            {
                // The event is raised synchronously on the calling thread, and the null check
                // skips raising it when nothing is subscribed.
                m_propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        [Conditional("Debug")]
        protected void ConfirmOnUIThread()
        {
        }

        [Conditional("Debug")]
        private void ConfirmPropertyName(string propertyName)
        {
        }
    }
}
