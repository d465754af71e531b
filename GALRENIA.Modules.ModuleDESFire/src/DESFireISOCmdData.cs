/*
 * Holds a block string and a value string and raises PropertyChanged when either is set through
 * its property. Constructors write the fields directly, so no event fires during construction,
 * while SetDefaultValues goes through the setters and can notify. Subscribers live in one delegate
 * field that the event accessors update without locks.
 */
using System;
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// the data and block for the command set with, read
    /// </summary>
    public class DESFireISOCmdData : INotifyPropertyChanged
    {
        public DESFireISOCmdData() : this(DEFAULT_BLOCK, DEFAULT_VALUE)
        {
        }

        public DESFireISOCmdData(string block, string value)
        {
            this.block = block;
            this.value = value;
        }

        /// <summary>
        /// Block stays null with this constructor.
        /// </summary>
        public DESFireISOCmdData(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Kept out of serialized form so subscribers are not carried with the data.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler ph;

        private const string DEFAULT_BLOCK = "0000";
        private const string DEFAULT_VALUE = "????";

        public void SetDefaultValues()
        {
            // Block notifies on every assignment, but Value notifies only when the text changes.
            Block = DEFAULT_BLOCK;
            Value = DEFAULT_VALUE;
        }

        #region properties

        private string block; public string Block
        {
            get { return block; }
            set
            {
                block = value;
                OnPropertyChanged("Block");
            }
        }


        private string value; public string Value
        {
            get { return value; }
            set
            {
                // String equality compares content, so assigning equal text, or null over null,
                // raises no event.
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
                else
                { return; }
            }
        }

        #endregion

        #region Notify Property

        private void OnPropertyChanged(string propertyName)
        {
            // The local copy means a handler removed by another thread between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = ph;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = ph;
                PropertyChangedEventHandler tmp;
                // Combines onto a snapshot and publishes it only if ph still holds that snapshot;
                // if another thread changed ph meanwhile, it retries with the newer list so no
                // handler is lost.
                do
                {
                    tmp = handler;
                    PropertyChangedEventHandler n = (PropertyChangedEventHandler)Delegate.Combine(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ph, n, tmp);
                } while (handler != tmp);
            }
            remove
            {
                PropertyChangedEventHandler handler = ph;
                PropertyChangedEventHandler tmp;
                do
                {
                    tmp = handler;
                    // Removing the last handler leaves ph null.
                    PropertyChangedEventHandler n = (PropertyChangedEventHandler)Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ph, n, tmp);
                } while (handler != tmp);
            }
        } 
        #endregion
    }
}
