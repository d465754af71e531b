using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Base of the Ultralight page's models (the toolbar's and one per tree entry): the command
    /// name the model is known by, change notification for the bound views, and the save and
    /// restore of its settings.
    /// </summary>
    public abstract class BaseModel : UserControl, INotifyPropertyChanged
    {
        #region Data Members

        private readonly string m_commandName;
        private PropertyChangedEventHandler m_propertyChangedEvent;

        #endregion

        #region Constructor

        public BaseModel(string commandName, IUnityContainer container)
        {
            m_commandName = commandName;
        }

        #endregion

        public string CommandName
        {
            get { return m_commandName; }
        }

        public abstract void Execute();
        public abstract void Serialize(Stream stream, IFormatter formatter);
        public abstract void Deserialize(Stream stream, IFormatter formatter);

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { m_propertyChangedEvent += value; }
            remove { m_propertyChangedEvent -= value; }
        }

        protected void Notify(string propertyName)
        {
            if (m_propertyChangedEvent != null)
            {
                m_propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
