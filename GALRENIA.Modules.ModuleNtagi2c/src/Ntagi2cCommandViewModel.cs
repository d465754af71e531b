using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Provides an easy way to bind each item in a list of filter commands 
    /// to a UI control including WPF's TreeView control.
    /// </summary>
    public class Ntagi2cCommandViewModel : INotifyPropertyChanged
    {
        #region Data Members
        /// <summary>
        /// The children are fixed when the object is built. Later changes to the command's Children
        /// are not reflected.
        /// </summary>
        private readonly ReadOnlyCollection<Ntagi2cCommandViewModel> m_children;
        private readonly Ntagi2cCommandViewModel m_parent;
        private readonly Ntagi2cCommand m_ntagi2cCommand;
        private bool m_isExpanded;
        private bool m_isSelected;
        #endregion
        #region Constructor

        /// <summary>
        /// Initialize a new instance of Ntagi2cCommandViewModel
        /// </summary>
        /// <param name="command">Command instance to be bound</param>
        public Ntagi2cCommandViewModel(Ntagi2cCommand command)
            : this(command, null)
        {
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Children of this command instance
        /// </summary>
        public ReadOnlyCollection<Ntagi2cCommandViewModel> Children
        {
            get { return m_children; }
        }


        /// <summary>
        /// Name of the module
        /// </summary>
        public string Name
        {
            get { return m_ntagi2cCommand.Name; }
        }

         public Uri Image
        {
            get { return m_ntagi2cCommand.Image; }
        }


        /// <summary>
        /// Store and notify the Expanded status of a the command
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

                
                // Expanding a node expands every ancestor in turn, so a nested match becomes
                // visible. This runs even when the value did not change. Collapsing never
                // propagates.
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
        /// Check if a given command has the Filter text
        /// </summary>
        public bool NameContainsText(string text)
        {
            // An empty or null filter matches nothing, not everything.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(this.Name))
                return false;

            // A case-insensitive substring match using the invariant culture, e.g. "key" matches
            // "KeyStore".
            return this.Name.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) > -1;
        }

               
        /// <summary>
        /// Get the Parent of this command instance 
        /// </summary>
        public Ntagi2cCommandViewModel Parent
        {
            get { return m_parent; }
        }
        /// <summary>
        /// The private constructor links each child to its parent. It builds the whole subtree
        /// recursively at construction.
        /// </summary>
        private Ntagi2cCommandViewModel(Ntagi2cCommand command, Ntagi2cCommandViewModel parent)
        {
            m_ntagi2cCommand = command;
            m_parent = parent;

            m_children =


    new ReadOnlyCollection<Ntagi2cCommandViewModel>(
        (from child in m_ntagi2cCommand.Children
         select new Ntagi2cCommandViewModel(child, this))
        .ToList<Ntagi2cCommandViewModel>());
        }

        #endregion
        #region INotifyPropertyChanged Support

        /// <summary>
        /// INotifyPropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// This function notifies when there is a change
        /// in the property
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // INotifyPropertyChanged Support
    }
}
