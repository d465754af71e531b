/*
 * Holds one address and word pair as strings, plus a display brush, and raises PropertyChanged
 * from each setter so bound views can refresh. Only the two strings are kept by serialization,
 * because the brush and the event's subscribers are excluded from it. A deserialized instance
 * therefore has a null Color and no listeners until they are set again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
namespace GALRENIA.Modules.ModuleICode
{
    [Serializable]
    public class ILTData : INotifyPropertyChanged
    {
        #region Constructor

        private const string DEFAULT_ADDRESS = "00";
        private const string DEFAULT_WORD = "0000";

        private string m_address;
        private string m_word;
        [NonSerialized]
        private Brush m_color;

        public ILTData()
            : this(DEFAULT_ADDRESS, DEFAULT_WORD, System.Drawing.Brushes.Transparent)
        {

        }

        [NonSerialized]
        private Brush DEFAULT_BCK_COLOR = System.Drawing.Brushes.Transparent;

        public ILTData(string address, string word, Brush color)
        {
            m_address = address;
            m_word = word;
            m_color = color;
        }
        #endregion

        #region Properties
        public string Address
        {
            get
            {
                return m_address;
            }
            set
            {
                m_address = value;
                // Unlike Word, Address raises its notification even when the new value equals the
                // old one.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Address"));
            }
        }
        public string Word
        {
            get
            {
                return m_word;
            }
            set
            {
                // An unchanged word returns early, so neither the color reset nor the Word
                // notification happens.
                if (m_word == value)
                    return;
                m_word = value;
                // This goes through the Color setter, so listeners get a Color notification before
                // the Word one.
                Color = System.Drawing.Brushes.Transparent;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Word"));
            }
        }

        public Brush Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Color"));
            }
        }


        #endregion

        /// <summary>
        /// The color is reset only if the current word differs from "0000".
        /// </summary>
        public void SetDefaultValues()
        {
            Address = DEFAULT_ADDRESS;
            Word = DEFAULT_WORD;

        }
        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
