using System;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// The listener every protocol model attaches at construction. This module has no macro
    /// recorder, so a click has nothing to be recorded in.
    /// </summary>
    public class ActionListener : IActionListener
    {
        private readonly IUnityContainer m_container;

        public ActionListener(IUnityContainer container)
        {
            m_container = container;
        }

        public void Update(object sender, EventArgs e)
        {
        }
    }
}
