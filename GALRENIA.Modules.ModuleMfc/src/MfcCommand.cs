using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// A node in the MIFARE Classic command hierarchy
    /// </summary>
    public class MfcCommand
    {
        #region Fields

        /// <summary>
        /// A collection of command category Children
        /// </summary>
        private readonly List<MfcCommand> m_children = new List<MfcCommand>();

        /// <summary>
        /// Image URI for command
        /// </summary>
        private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", UriKind.Relative);

        #endregion

        #region Children

        /// <summary>
        /// A collection of the associated Mfc-Commands of this Category
        /// </summary>
        public List<MfcCommand> Children
        {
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
        /// Gets/sets the Mfc-Command category image
        /// </summary>
        public Uri Image
        {
            get { return this.m_image; }
            set { this.m_image = value; }
        }

        #endregion
    }
}
