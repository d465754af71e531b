using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Listener class to catch actions globaly
    /// </summary>
    public class ActionListener : IActionListener
    {
        /// <summary>
        /// Held for the listener's lifetime but never read by any member of this class.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// The container is stored as given; no null check is done here.
        /// </summary>
        public ActionListener(IUnityContainer container)
        {
            m_container = container;
        }

        /// <summary>
        /// Method called silently
        /// </summary>
        /// <param name="sender"> Caller </param>
        /// <param name="e"> Arguments </param>
        public void Update(object sender, EventArgs e)
        {
        }
    }
}
