/*
 * Holds a send flag plus a register and a data value as text for a bound view, raising
 * PropertyChanged after every property set so the bindings refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Interop;

namespace GALRENIA.Modules.ModuleSam
{
    [Serializable()]
    public class RegisterData : INotifyPropertyChanged
    {
        private bool m_send = false;
        /// <summary>
        /// Both values start as the text "0x00", and no setter checks the format, so any string is
        /// stored as given.
        /// </summary>
        private string m_register = "0x00";
        private string m_data =  "0x00";

        public RegisterData()
        {
        }

        public RegisterData(bool send, string register, string data)
        {
            m_send = send;
            m_register = register;
            m_data = data;
        }

        public bool Send
        {
            get { return m_send; }
            // The notification fires on every set, even when the new value equals the old one.
            set
            {
                m_send = value;
                OnPropertyChanged("Send");
            }
        }

        public string Register
        {
            get { return m_register; }
            set 
            { 
                m_register = value;
                OnPropertyChanged("Register");

            }
        }

        public string Data
        {
            get { return m_data; }
            set
            {
                m_data = value;
                OnPropertyChanged("Data");

            }
        }

        public void SetDefaultRegisterValue()
        {
            // Assigning through the property rather than the field makes the view see the reset.
            Register  = "0x00";
        }

        public void SetDefaultDataValue()
        {
            Data = "0x00";
        }

        /// <summary>
        /// The field target keeps the event's delegate, and so its subscribers, out of
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
