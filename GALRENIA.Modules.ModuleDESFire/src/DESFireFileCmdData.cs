/*
 * Holds a block string and a value string for a file command and raises PropertyChanged when
 * either is set through its property. Constructors write the fields directly, while
 * SetDefaultValues goes through the properties so listeners see the reset.
 */
using System;
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class DESFireFileCmdData : INotifyPropertyChanged
    {
	    #region Constants ------------------------------------------------------
	    private const string DEFAULT_BLOCK = "000000";
        private const string DEFAULT_VALUE = "00000000000000000000000000000000";
        #endregion

        #region Member Variables -----------------------------------------------
        private string m_block;
        private string m_value;
        #endregion

        #region Constructors ---------------------------------------------------
        public DESFireFileCmdData()
	        : this(DEFAULT_BLOCK, DEFAULT_VALUE)
        {}
        /// <summary>
        /// Fields are written directly, so no PropertyChanged is raised during construction.
        /// </summary>
        public DESFireFileCmdData(string block, string value)
        {
            m_block = block;
            m_value = value;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one leaves m_block null.
        /// </summary>
        public DESFireFileCmdData( string value)
        {
			m_value = value;
        }
		#endregion

        #region Public Functions -----------------------------------------------
        /// <summary>
        /// Block notifies every time, but Value notifies only if it was not already the default.
        /// </summary>
        public void SetDefaultValues()
        {
            this.Block = DEFAULT_BLOCK;
            this.Value = DEFAULT_VALUE;
        }
        #endregion
        #region Public Properties ----------------------------------------------
        public string Block
        {
            get
            {
                return m_block;
            }
            set
            {
                // Block raises PropertyChanged even when the new string equals the old one.
                m_block = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Block"));
            }
        }
        public string Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // String == compares contents, so assigning an equal string raises no event.
                if (m_value == value)
                    return;
                m_value = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
        #endregion
        #region Public Events --------------------------------------------------
        /// <summary>
        /// Keeps subscribers out of serialized state.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
