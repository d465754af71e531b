/*
 * Represents one bindable row of card data: block, data and lock-status strings plus a highlight
 * brush and a lock-bytes visibility for display. The constructors chain down to the five-argument
 * one, and SetDefaultValues restores the same defaults through the property setters so each change
 * is announced. Changing Data or LockStatus to a new value clears the highlight to transparent,
 * and the display-only state is kept out of serialization.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleICode
{
    [Serializable]
    public class SLIX_L_CardData : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults used by the parameterless constructor and again by SetDefaultValues.
        /// </summary>
        private const string DEFAULT_BLOCK = "0000";
        private const string DEFAULT_DATA = "00000000";
        private const string DEFAULT_STATUS = "UnLocked";
        [NonSerialized]
        private readonly Brush DEFAULT_BCK_COLOR = Brushes.Transparent;


        private string m_block;
        private string m_data;
        private string m_status;
        /// <summary>
        /// Brush, visibility and command are marked NonSerialized, so a serialized copy carries
        /// only block, data and status.
        /// </summary>
        [NonSerialized]
        private Brush m_color;
        [NonSerialized]
        private Visibility m_LockBytes = Visibility.Collapsed;

        [NonSerialized]
        private RelayCommand m_LockBytesCommand;

        public SLIX_L_CardData()
            : this(DEFAULT_BLOCK, DEFAULT_DATA, DEFAULT_STATUS, Brushes.Transparent)
        {
        }

        public SLIX_L_CardData(string block, string data, string status, Brush color)
            : this(block, data, status, color, false)
        {
        }

        public SLIX_L_CardData(
            string block,
            string data,
            string status,
            Brush color,
            bool lockBytes)
        {
            m_block = block;
            m_data = data;
            m_status = status;
            m_color = color;

            // Maps the flag to Visible or Collapsed, the only two values the constructors set.
            m_LockBytes = lockBytes ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Block
        {
            get
            {
                return m_block;
            }
            set
            {
                // No equality guard here, so every assignment raises PropertyChanged, unlike Data
                // and LockStatus.
                m_block = value;
                OnPropertyChanged("Block");
            }
        }

        public string Data
        {
            get
            {
                return m_data;
            }
            set
            {
                if (m_data == value)
                    return;

                m_data = value;
                // Runs only when the value actually changes, so writing the same data keeps an
                // existing highlight.
                Color = Brushes.Transparent; //Remove colors - reset
                OnPropertyChanged("Data");
            }
        }

        public string LockStatus
        {
            get
            {
                return m_status;
            }
            set
            {
                if (m_status == value)
                    return;

                m_status = value;
                Color = Brushes.Transparent; //Remove colors - reset
                OnPropertyChanged("LockStatus");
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
                OnPropertyChanged("Color");
            }
        }

        public Visibility LockBytes
        {
            get
            {
                return m_LockBytes;
            }
            set
            {
                m_LockBytes = value;
                OnPropertyChanged("LockBytes");
            }
        }

        public ICommand LockBytesCommand
        {
            get
            {
                return m_LockBytesCommand
                    ?? (m_LockBytesCommand =
                        new RelayCommand(Execute_LockBytesCommand));
            }
        }

        public void SetDefaultValues()
        {
            Block = DEFAULT_BLOCK;
            Data = DEFAULT_DATA;
            LockStatus = DEFAULT_STATUS;
            // Data and LockStatus clear the colour only if they differed from the defaults; Block
            // and LockBytes notify on every call.
            LockBytes = Visibility.Collapsed;
        }

        #region INotifyPropertyChanged Interface Members

        /// <summary>
        /// The field target applies NonSerialized to the event's backing delegate, keeping
        /// subscribers out of the serialized object graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // The local copy guards against the last handler unsubscribing between the null check
            // and the call.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Event Handling

        #region Command Event Handlers

        private void Execute_LockBytesCommand(object arg)
        {
        }

        #endregion

        #endregion
    }
}
