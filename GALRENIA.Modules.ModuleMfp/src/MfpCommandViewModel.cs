using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Provides an easy way to bind each item in the tree of MIFARE Plus commands
    /// to a UI control including WPF's TreeView control.
    /// </summary>
    public class MfpCommandViewModel : INotifyPropertyChanged
    {
        #region Data Members
        private readonly ReadOnlyCollection<MfpCommandViewModel> m_children;
        private readonly MfpCommandViewModel m_parent;
        private readonly MfpCommand m_mfpCommand;
        private bool m_isExpanded;
        private bool m_isSelected;
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a new instance of MfpCommandViewModel
        /// </summary>
        /// <param name="command">Command instance to be bound</param>
        public MfpCommandViewModel(MfpCommand command)
            : this(command, null)
        {
        }

        /// <summary>
        /// Links each child to its parent; the whole subtree is built at construction.
        /// </summary>
        private MfpCommandViewModel(MfpCommand command, MfpCommandViewModel parent)
        {
            m_mfpCommand = command;
            m_parent = parent;

            m_children = new ReadOnlyCollection<MfpCommandViewModel>(
                (from child in m_mfpCommand.Children
                 select new MfpCommandViewModel(child, this))
                .ToList<MfpCommandViewModel>());
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Children of this command instance
        /// </summary>
        public ReadOnlyCollection<MfpCommandViewModel> Children
        {
            get { return m_children; }
        }

        /// <summary>
        /// Name of the command: the tree caption, which is also the name its model is registered
        /// under.
        /// </summary>
        public string Name
        {
            get { return m_mfpCommand.Name; }
        }

        public Uri Image
        {
            get { return m_mfpCommand.Image; }
        }

        /// <summary>
        /// Store and notify the Expanded status of a the command; expanding a node expands its
        /// ancestors too.
        /// </summary>
        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                if (m_isExpanded != value)
                {
                    m_isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                if (m_isExpanded && m_parent != null)
                {
                    m_parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Store and notify if this command instance
        /// has been selected or not
        /// </summary>
        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                if (m_isSelected != value)
                {
                    m_isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Get the Parent of this command instance
        /// </summary>
        public MfpCommandViewModel Parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Check if the command's name is the searched text: case and the spaces around either
        /// do not count, so "security level 0" finds the MFP and the MFP EV1 entry.
        /// </summary>
        public bool NameEquallsText(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(this.Name))
                return false;

            return this.Name.Trim().Equals(text.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        #region INotifyPropertyChanged Support

        /// <summary>
        /// INotifyPropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // INotifyPropertyChanged Support
    }
}
