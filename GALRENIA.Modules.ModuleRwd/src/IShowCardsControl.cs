/*
 * Declares one call that hands over a list of card UID strings for display.
 */
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleRwd
{
    public interface IShowCardsControl
    {
        void DisplayUIDs(IList<string> uids);
    }
}
