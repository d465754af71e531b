/*
 * Holds one SLIX card password entry (an identifier, a type and the password text) as a
 * serializable object that raises PropertyChanged when its properties are set, so bound views can
 * refresh. The subscriber delegate is excluded from serialization, so a deserialized instance
 * starts with no listeners.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using GALRENIA.Modules.ModuleICode;
using GALRENIA.Modules.ModuleICode.Core;

using System.ComponentModel;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
    [Serializable]
    public class SLIXCardPassword : INotifyPropertyChanged
    {
        private string m_pwdID;
        private string m_passwd;
        private string m_pwdType;
        /// <summary>
        /// Fields are assigned directly, so constructing an instance raises no change event.
        /// </summary>
        public SLIXCardPassword( string id, string pwdType, string passwd )
        {
            this.m_pwdID   = id;
            this.m_pwdType = pwdType;
            this.m_passwd  = passwd;
        }

        public string PwdID
        {
            get { return this.m_pwdID; }
            set
            {
                this.m_pwdID = value;
                if (this.ph != null)
                    this.ph(this, new PropertyChangedEventArgs("PwdID"));
            }
        }

        public string Passwd
        {
            get { return this.m_passwd; }
            set
            {
                // Only Passwd skips unchanged values; PwdID and PwdType raise the event on every
                // set, even when the value is equal.
                if (this.m_passwd == value)
                    return;
                this.m_passwd = value;
                if (this.ph != null)
                    this.ph(this, new PropertyChangedEventArgs("Passwd"));
            }
        }

        public string PwdType
        {
            get { return this.m_pwdType; }
            set
            {
                this.m_pwdType = value;
                if (this.ph != null)
                    this.ph(this, new PropertyChangedEventArgs("PwdType"));
            }
        }

        #region INotifyPropertyChanged Members
        [NonSerialized]
        private PropertyChangedEventHandler ph;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Reads the current delegate, combines it with the new handler, and retries if another
            // thread replaced the field in between, so concurrent subscriptions are not lost.
            add    { PropertyChangedEventHandler ph; do { ph = this.ph; } while (System.Threading.Interlocked.CompareExchange(ref this.ph, (PropertyChangedEventHandler)Delegate.Combine(ph, value), ph) != ph); }
            remove { PropertyChangedEventHandler ph; do { ph = this.ph; } while (System.Threading.Interlocked.CompareExchange(ref this.ph, (PropertyChangedEventHandler)Delegate.Remove (ph, value), ph) != ph); }
        }
        #endregion
    }

}
