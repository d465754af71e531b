/*
 * Holds a card password string with its ID and type, and raises PropertyChanged from each property
 * setter so that bound views refresh; the constructor sets fields directly without raising events.
 */
using System;
using System.ComponentModel;


namespace GALRENIA.Modules.ModuleICode
{
    [Serializable()]
    public class SLIX_S_CardPassword : INotifyPropertyChanged
    {
        string m_pwdID;
        string m_passwd;
        string m_pwdType;

        public SLIX_S_CardPassword(string id, string pwdType, string passwd)
        {
            m_pwdID = id;
            m_pwdType = pwdType;
            m_passwd = passwd;
        }
        public string PwdID { get { return m_pwdID; } set { m_pwdID = value; if (PropertyChanged != null)     PropertyChanged(this, new PropertyChangedEventArgs("PwdID")); } }
        public string Passwd { get { return m_passwd; } set {
            // Passwd returns early on an equal value and raises no event, whereas PwdID and
            // PwdType notify on every assignment.
            if (m_passwd == value) return;
            m_passwd = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Passwd")); } }
        public string PwdType { get { return m_pwdType; } set { m_pwdType = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("PwdType")); } }

        /// <summary>
        /// Keeps event subscribers out of the serialized object graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
