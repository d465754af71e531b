/*
 * Holds one row of card memory for a WPF view: block, data and lock status strings, plus a
 * background brush and the visibility of lock-byte controls. Setters raise PropertyChanged so
 * bound controls refresh, and changing Data or LockStatus also resets the brush to transparent.
 * Only the three strings are serialized, so after deserialization the brush, visibility and
 * command start from default values.
 */
using System;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    [Serializable]
    public class PlutusCardData : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The parameterless constructor and SetDefaultValues both use these defaults.
        /// </summary>
        private const string DEFAULT_BLOCK = "0000";
        private const string DEFAULT_DATA = "00000000";
        private const string DEFAULT_STATUS = "UnLocked";

        private string m_block;
        private string m_data;
        private string m_status;

        [NonSerializedAttribute]
        private Brush DEFAULT_BCK_COLOR = Brushes.Transparent;

        [NonSerializedAttribute]
        private Brush m_color;
        [NonSerializedAttribute]
        private Visibility m_LockBytes = Visibility.Collapsed;

        [NonSerializedAttribute]
        private RelayCommand m_LockBytesCommand;

        public PlutusCardData() : this(DEFAULT_BLOCK, DEFAULT_DATA, DEFAULT_STATUS, Brushes.Transparent)
        {
        }

        public PlutusCardData(string block, string data, string status, Brush color) : this(block, data, status, color, false)
        {
        }

        /// <summary>
        /// A true lockBytes shows the lock-byte controls. A false one collapses them, so they take
        /// no layout space.
        /// </summary>
        public PlutusCardData(string block, string data, string status, Brush color, bool lockBytes)
        {
            m_block = block;
            m_data = data;
            m_status = status;
            m_color = color;
            m_LockBytes = lockBytes ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        }

        public string Block
        {
            get { return m_block; }
            set
            {
                m_block = value;
                // Block, Color and LockBytes notify even when the value is unchanged, unlike Data
                // and LockStatus.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Block"));
                }
            }

        }

        public string Data
        {
            get { return m_data; }
            set
            {
                if (m_data == value) return;
                m_data = value;
                // This goes through the Color property rather than the field, so bindings also
                // learn that the highlight was cleared.
                Color = Brushes.Transparent;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Data"));
            }
        }

        public string LockStatus
        {
            get { return m_status; }
            set
            {
                if (m_status == value) return;
                m_status = value;
                Color = Brushes.Transparent;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LockStatus"));
            }
        }

        public Brush Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Color"));

                }
            }
        }

        public Visibility LockBytes
        {
            get { return m_LockBytes; }
            set
            {
                m_LockBytes = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LockBytes"));
                }
            }
        }

        public ICommand LockBytesCommand
        {
            get
            {
                // The command is built on first read and then cached, so every binding shares one
                // instance. It is rebuilt on demand after deserialization.
                return m_LockBytesCommand ?? (m_LockBytesCommand = new RelayCommand(Execute_LockBytesCommand));
            }
        }

        /// <summary>
        /// The values pass through the setters, so bindings are notified. Color turns transparent
        /// only if Data or LockStatus actually differed from the defaults.
        /// </summary>
        public void SetDefaultValues()
        {
            Block = DEFAULT_BLOCK;
            Data = DEFAULT_DATA;
            LockStatus = DEFAULT_STATUS;
            LockBytes = Visibility.Collapsed;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The field: target puts NonSerialized on the generated delegate field, so subscribers are
        /// not serialized with the row.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged Members
        #region Events
        /// <summary>
        /// The command only writes a debug trace and changes no state.
        /// </summary>
        private void Execute_LockBytesCommand(object arg)
        {
            Debug.WriteLine("LockBytes");
        }
        #endregion
    }
}
