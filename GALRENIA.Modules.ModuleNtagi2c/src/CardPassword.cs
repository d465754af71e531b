/*
 * Holds one password entry (a number string, a password string and a description) as a
 * serializable object that reports changes to bindings. The parameterless constructor and
 * SetDefaultValues use the same default constants, and SetDefaultValues goes through the setters
 * so that each change is announced.
 */
using System;
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    [Serializable]
    public class CardPassword : INotifyPropertyChanged
    {
        #region Private Consts
        private const string DEFAULT_SNO = "0000";
        private const string DEFAULT_PASSWD = "00000000";
        private const string DEFAULT_DESCRIPTION = "";
        #endregion

        #region private fields
        private string m_sno;
        private string m_passwd;
        private string m_description;
        #endregion

        #region constructor
        public CardPassword() : this(DEFAULT_SNO, DEFAULT_PASSWD, DEFAULT_DESCRIPTION) { }

        public CardPassword(string sno, string passwd, string description)
        {
            m_sno = sno;
            m_passwd = passwd;
            m_description = description;
        }
        #endregion

        #region public properties
        public string SNO
        {
            get { return m_sno; }
            set
            {
                m_sno = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SNO"));
                }
            }
        }
        public string Passwd
        {
            get { return m_passwd; }
            set
            {
                // Assigning the current password again returns early without raising
                // PropertyChanged, whereas SNO and Description notify on every assignment.
                if (m_passwd == value)
                    return;
                m_passwd = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Passwd"));
            }
        }
        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Description"));
                }
            }
        }
        #endregion

        public void SetDefaultValues()
        {
            SNO = DEFAULT_SNO;
            Passwd = DEFAULT_PASSWD;
            Description = DEFAULT_DESCRIPTION;
        }
        #region INotifyPropertyChanged members
        /// <summary>
        /// The handler list is excluded from serialization, so a deserialized copy starts with no
        /// subscribers and listeners are not written into the stream.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
