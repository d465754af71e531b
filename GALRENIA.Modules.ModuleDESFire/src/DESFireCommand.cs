/*
 * Holds one node of a command tree: a display name, an icon URI and a list of child nodes that
 * callers fill through the read-only Children property, so nodes can nest to any depth.
 */
using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Contianer for a command in the DESFire Command Tree
    /// </summary>
    public class DESFireCommand
    {
        private readonly List<DESFireCommand> m_children = new List<DESFireCommand>();
        /// <summary>
        /// Every node starts with the same relative pack URI into the resources assembly, and
        /// setting Image replaces it for that node only.
        /// </summary>
        private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", UriKind.Relative);

        public List<DESFireCommand> Children
        {
            get { return m_children; }
        }

        public String Name
        {
            get;
            set;
        }
        public Uri Image
        {
            get
            {
                return m_image;
            }
            set
            {
                m_image = value;
            }
        }
    }
}
