/*
 * Declares one callback with the standard event-handler signature, so implementers can subscribe
 * to events.
 */
using System;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IActionListener
    {
        void Update(object sender, EventArgs e);
    }
}
