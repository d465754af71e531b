using System;
using System.Collections.Generic;


namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// A node in the reader command hierarchy
    /// </summary>
    public class RwdCommand
    {
        #region Fields

        /// <summary>
        /// A collection of command category Children
        /// </summary>
        private readonly List<RwdCommand> m_children = new List<RwdCommand>();

        /// <summary>
        /// Image URI for command
        /// </summary>
        private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", UriKind.Relative);

        #endregion

        #region Public Methods
        
        /// <summary>
        /// RwdCommand Constructor
        /// </summary>
        public RwdCommand()
        {
        }

        #endregion

        #region Children

        /// <summary>
        /// A collection of the associated Rwd-Commands of this Category
        /// </summary>
        public List<RwdCommand> Children
        {
            // The list is created once; add and remove children in place.
            get { return this.m_children; }
        }
        #endregion

        #region Name

        /// <summary>
        /// Gets/sets the name of this instance.
        /// </summary>
        public string Name { get; set; }
        #endregion

        #region Image

        /// <summary>
        /// Gets/sets the Rwd-Command category image
        /// </summary>
        public Uri Image
        {
            // Every node starts with the same command icon from the resources assembly until Image
            // is set.
            get { return this.m_image; }
            set { this.m_image = value; }
        }

        #endregion
    }
}
