/*
 * Declares one callback taking a sender and event arguments, like the usual .NET event handler.
 */
using System;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public interface IActionListener
    {
        void Update(Object sender, EventArgs e);
    }
}
