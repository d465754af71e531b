/*
 * Builds a fixed MIFARE Ultralight command tree: one root node with an image resource URI and
 * three child nodes, one for each Ultralight variant.
 */
using System;

namespace GALRENIA.Modules.ModuleUlc
{
    public static class UlcCommandsDatabase
    {
        /// <summary>
        /// Each call creates new node objects, so separate callers never share one tree.
        /// </summary>
        public static UlcCommand GetUlcCommands()
        {
            UlcCommand root = new UlcCommand
            {
                Name = "MIFARE Ultralight",
                Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),

                Children =
            {
                 new UlcCommand { Name = "Ultralight "},
                 new UlcCommand { Name = "Ultralight EV1" },       
                 new UlcCommand { Name = "Ultralight NANO" }
                              
            }
            };
            return root;
        }
    }
}
