/*
 * Holds one row of ICode inventory data for WPF binding. The six-argument constructor fills
 * number, label type, UID, state and user memory. The No, State, UID, UserMemory and LabelType
 * setters store the value and then raise PropertyChanged with the property's own name, so a bound
 * view refreshes. The two-string constructor sets only the block and value fields, so UID,
 * LabelType and UserMemory stay null and No is 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
/* **************************************************************** */
//  Purpose : store the ICode data to binding the ICodeControlView.xaml
/* **************************************************************** */
namespace GALRENIA.Modules.ModuleICode
{
    public class ICodeInventoryData : INotifyPropertyChanged
    {
        private ICodeInventoryModel.State m_State;
        private string m_UID;
        /// <summary>
        /// This field is public, so writing it directly bypasses the LabelType setter and raises no
        /// change notification.
        /// </summary>
        public string m_LabelType;
        private List<string> m_UserMemory;
        private int m_No;
        [NonSerialized]
        private Brush DEFAULT_BCK_COLOR = Brushes.Transparent;
        /// <summary>
        /// Starts as an empty list, so HeaderColumnList is never null unless a caller assigns null.
        /// </summary>
        private List<int> iHeaderCount = new List<int>();
        private string m_block;
        private string m_value;

        public ICodeInventoryData(string block, string value)
        {
            this.m_block = block;
            this.m_value = value;
        
        }

        public ICodeInventoryData(int No, string LabelType, string UID, ICodeInventoryModel.State State,
                              bool Choice, List<string> Memory)
        {

            this.m_No = No;
            this.m_LabelType = LabelType;
            this.m_UID = UID;
            this.m_State = State;
            // The caller's list reference is stored, not copied, so later changes to that list
            // appear through UserMemory without any notification.
            this.m_UserMemory = Memory;
        }

        public List<int> HeaderColumnList
        {
            get { return iHeaderCount; }
            // Unlike the other setters, this one raises no PropertyChanged, so a bound view does
            // not see a replaced list.
            set { iHeaderCount = value; }
        }


        public int No
        {
            get { return m_No; }
            set
            {
                m_No = value;
                NotifyPropertyChanged("No");
            }
        }


        public ICodeInventoryModel.State State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                NotifyPropertyChanged("State");
            }

        }


        public string UID
        {
            get { return m_UID; }
            set
            {
                m_UID = value;
                NotifyPropertyChanged("UID");
            }
        }

        public List<string> UserMemory
        {
            get { return m_UserMemory; }
            // Only replacing the whole list notifies; adding or removing items in the current list
            // does not.
            set
            {
                m_UserMemory = value;
                NotifyPropertyChanged("UserMemory");
            }
            

        }

        public string LabelType
        {
            get { return m_LabelType; }
            set
            {
                m_LabelType = value;
                NotifyPropertyChanged("LabelType");
            }           

        }


      
        /// <summary>
        ///  Contains Property Changed Event used for updating 
        ///  the datagrid once a property has been changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Sets the Property name of the proterty that has been changed
        /// and notify datagridview to update
        /// </summary>
        /// <param name="PropertyName"></param>
        private void NotifyPropertyChanged(String PropertyName)
        {
            // With no subscribers the event is null, and the check skips the call.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
            }
           
        }

      
        
    }

}
