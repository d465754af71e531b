using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Diagnostics;
using System.Windows.Controls;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Serializable class that holds Properties of ICode AES Cards' Memory Data with notifying 
    /// of the changes made to its Properties when added to Data Containers like Datagrids. 
    /// </summary>
    [Serializable]
    public class AESCardData : INotifyPropertyChanged
    {
        /// <summary>
        /// Row highlight shown by the grid; not serialized, so after deserialization it is null
        /// until Color is set again.
        /// </summary>
        [NonSerialized]
        private Brush m_color;
        [NonSerialized]
        private Brush DEFAULT_BCK_COLOR = Brushes.Transparent;
        private string m_block;
        private string m_data;
        private string m_status;
        /// <summary>
        /// Controls whether the lock-bytes element is shown; Collapsed unless a constructor asks
        /// for it.
        /// </summary>
        [NonSerialized]
        private Visibility m_LockBytes = Visibility.Collapsed;
        [NonSerialized]
        private RelayCommand m_LockBytesCommand;

        /// <summary>
        /// Defaults restored by the parameterless constructor and by SetDefaultValues.
        /// </summary>
        private const string DEFAULT_BLOCK = "0000";
        private const string DEFAULT_DATA = "00000000";
        private const string DEFAULT_STATUS = "UnLocked";

        /// <summary>
        /// Default constructor for the Serialization functionality of the caller class
        /// and list instantiates complete User Memory of a Tag if this application used in future
        /// </summary>
        public AESCardData()
            : this(DEFAULT_BLOCK, DEFAULT_DATA, DEFAULT_STATUS, Brushes.Transparent)
        {
        }

        /// <summary>
        /// Shorthand constructor that keeps LockBytes collapsed.
        /// </summary>
        public AESCardData(string block, string data, string status, Brush color)
            : this(block, data, status, color, false)
        {
        }
        /// <summary>
        /// This constructor is used to set all the properties of a memory data item that includes
        /// Block, Data and LockStatus.To be Used depending upon the future versions.
        /// </summary>
        public AESCardData(string block, string data, string status, Brush color, bool lockBytes)
        {
            m_block = block;
            m_data = data;
            m_status = status;
            m_color = color;
            // The bool is stored as a Visibility so a binding can use it without a converter.
            m_LockBytes = lockBytes ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Updates/ Retrieves Block of a memory data item
        /// </summary>
        public string Block
        {
            get
            {
                return m_block;
            }
            set
            {
                m_block = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Block"));
                }
            }
        }

        /// <summary>
        /// Updates/ Retrieves Data of a memory data item
        /// </summary>
        public string Data
        {
            get
            {
                return m_data;
            }
            set
            {
                // Assigning an equal value raises no event and leaves the highlight as it is.
                if (m_data != value)
                {
                    m_data = value;
                    // Any real change to the data clears the highlight, and Color raises its own
                    // "Color" event before the "Data" event.
                    Color = Brushes.Transparent;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Data"));
                }
            }
        }

        /// <summary>
        /// Updates/ Retrieves LockState of a memory data item
        /// </summary>
        public string LockStatus
        {
            get
            {
                return m_status;
            }
            set
            {
                // Same rule as Data: only a real change clears the highlight and notifies.
                if (m_status != value)
                {
                    m_status = value;
                    Color = Brushes.Transparent;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("LockStatus"));
                }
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
                // Raises the event even when the brush is unchanged.
                m_color = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Color"));
                }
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
                // Raises the event on every assignment, even with an unchanged value.
                m_LockBytes = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("LockBytes"));
                }
            }
        }

        public ICommand LockBytesCommand
        {
            get
            {
                // Created once on first access, so bindings share one command instance; not
                // serialized.
                return m_LockBytesCommand ?? (m_LockBytesCommand = new RelayCommand(new Action<object>(Execute_LockBytesCommand)));
            }
        }
        /// <summary>
        /// Updates/Initialises all the properties of the Memory Data Item to the Default Values.
        /// </summary>
        public void SetDefaultValues()
        {
            Block = DEFAULT_BLOCK;
            // Goes through the setters, so a changed Data or LockStatus also clears the highlight,
            // while Block and LockBytes always notify.
            Data = DEFAULT_DATA;
            LockStatus = DEFAULT_STATUS;
            LockBytes = Visibility.Collapsed;
        }
       
        /// <summary>
        /// This event is raised whenever change to provide notifications of
        /// changes to Data Properties.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only writes a debug trace; the command does not touch the tag.
        /// </summary>
        private void Execute_LockBytesCommand(object arg)
        {
            Debug.WriteLine("LockBytes");
        }
    }
}
