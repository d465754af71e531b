/*
 * A node of the Ultralight command tree: a name, an icon and a child list that callers fill in
 * place, since Children returns the list itself.
 */
using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Contianer for a command in the Ultralight command tree
    /// </summary>
    public class UlcCommand
    {
        private readonly List<UlcCommand> m_children = new List<UlcCommand>();
        /// <summary>
        /// Each node starts with the same relative resource image until Image is set.
        /// </summary>
        private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", UriKind.Relative);

        public List<UlcCommand> Children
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
