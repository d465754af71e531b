using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// An entry of the ICODE command tree: its name (the document it opens), icon and children.
    /// </summary>
    public class ICodeCommand
    {
        private readonly List<ICodeCommand> m_children = new List<ICodeCommand>();
        private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", UriKind.Relative);

        public List<ICodeCommand> Children
        {
            get { return m_children; }
        }

        public string Name { get; set; }

        public Uri Image
        {
            get { return m_image; }
            set { m_image = value; }
        }
    }
}
