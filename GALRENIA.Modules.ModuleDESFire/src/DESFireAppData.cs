using System;
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Data for a ModuleDESFire App 
    /// </summary>
    public class DESFireAppData : INotifyPropertyChanged
    {
        #region private variables
        private const String DEFAULT_FILEID = "000000";

        private String m_fileID;
        #endregion

        #region ctor
        /// <summary>
        /// Constructor with default values
        /// </summary>
        public DESFireAppData()
            : this(DEFAULT_FILEID)
        {
        }

        /// <summary>
        /// Constructor with exact values
        /// </summary>
        /// <param name="fileID">FileID of the desfire app</param>
        public DESFireAppData(String fileID)
        {
            // Sets the field directly, so no change notification is raised here.
            m_fileID = fileID;
        }

        /// <summary>
        /// Set the values to the default values
        /// </summary>
        public void SetDefaultValues()
        {
            // Goes through the property so bound elements are notified, but only when the
            // identifier actually differs.
            FileID = DEFAULT_FILEID;
        }
        #endregion

        #region properties
        /// <summary>
        /// ID of the desfire app
        /// </summary>
        public String FileID
        {
            get { return m_fileID; }
            set
            {
                // String equality compares content, so assigning an equal identifier raises no
                // notification.
                if (m_fileID == value) return;
                m_fileID = value;
                // Copying the handler to a local keeps a subscriber that detaches on another
                // thread after the null check from causing a call through null.
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                if (handler != null) handler(this, new PropertyChangedEventArgs("FileID"));
            }
        }
        #endregion

        #region data binding support
        /// <summary>
        /// Keeps subscribed handlers out of binary serialization.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Property Changed Event for all properties
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { PropertyChangedEvent += value; }
            remove { PropertyChangedEvent -= value; }
        }
      #endregion
   }
}
