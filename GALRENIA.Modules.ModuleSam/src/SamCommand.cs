using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Represents a SAM command node in the command tree.
    /// </summary>
    public class SamCommand
    {
        /// <summary>
        /// This command's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The URI to this command's image.
        /// </summary>
        public Uri Image { get { return m_image; } set { m_image = value; } }
        /// <summary>
        /// Every node starts with the shared command icon from the resources assembly until Image
        /// is set.
        /// </summary>
        private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", UriKind.Relative);

        /// <summary>
        /// The commands below this command.
        /// </summary>
        public List<SamCommand> Children            
        {
            get {return m_children;}
        }
        /// <summary>
        /// Created with the node, so Children is never null; callers add nodes to this list
        /// directly.
        /// </summary>
        readonly List<SamCommand> m_children = new List<SamCommand>();
    }
}
