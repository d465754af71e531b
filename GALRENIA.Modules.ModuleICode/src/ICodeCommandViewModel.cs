/*
 * Wraps an ICodeCommand tree in a parallel tree of bindable nodes, built in full when the root is
 * constructed. Each node keeps a back-reference to its parent, which IsExpanded uses to open every
 * ancestor. Name and Image are read from the wrapped command each time they are asked for.
 * IsExpanded and IsSelected raise PropertyChanged only when their value changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// An ICODE command as the tree shows it: expanded and selected state, parent and children.
    /// </summary>
    public class ICodeCommandViewModel : INotifyPropertyChanged
    {
        #region Data Members

        private readonly ReadOnlyCollection<ICodeCommandViewModel> m_children;
        private readonly ICodeCommandViewModel m_parent;
        private readonly ICodeCommand m_command;
        private bool m_isExpanded;
        private bool m_isSelected;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds a root node, which has no parent.
        /// </summary>
        public ICodeCommandViewModel(ICodeCommand command)
            : this(command, null)
        {
        }

        private ICodeCommandViewModel(ICodeCommand command, ICodeCommandViewModel parent)
        {
            m_command = command;
            m_parent = parent;
            // Calls the private constructor for each child, which in turn wraps that child's
            // children, so the whole subtree exists before this returns; a command with no
            // children gets an empty collection.
            m_children = new ReadOnlyCollection<ICodeCommandViewModel>(
                (from child in m_command.Children select new ICodeCommandViewModel(child, this)).ToList());
        }

        #endregion

        #region Properties

        public ReadOnlyCollection<ICodeCommandViewModel> Children
        {
            get { return m_children; }
        }

        public string Name
        {
            get { return m_command.Name; }
        }

        public Uri Image
        {
            get { return m_command.Image; }
        }

        public ICodeCommandViewModel Parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Expanding an entry expands its parents too, so a nested match shows.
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
                // This check sits outside the change guard, so setting true on a node that is
                // already expanded still walks up the tree. For example, expanding a grandchild
                // sets its parent and then the root, stopping at the root whose parent is null.
                if (m_isExpanded && m_parent != null)
                    m_parent.IsExpanded = true;
            }
        }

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
        /// Case-insensitive substring match; an empty text matches nothing.
        /// </summary>
        public bool NameContainsText(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Name))
                return false;
            // IndexOf returns -1 when there is no match. For example, Name "ICODE SLIX2 Memory"
            // and text "slix" match at index 6, so the result is true.
            return Name.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) > -1;
        }

        #endregion

        #region INotifyPropertyChanged Support

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
