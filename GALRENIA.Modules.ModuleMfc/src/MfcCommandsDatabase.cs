/*
 * Builds a new command tree for the MIFARE Classic menu on each call: a root node with a relative
 * resource image and two child nodes, Data Processing and the originality check, that carry only a
 * name.
 */
using System;

namespace GALRENIA.Modules.ModuleMfc
{
    public static class MfcCommandsDatabase
    {
        public static MfcCommand GetMfcCommands()
        {
            return new MfcCommand
                        {
                            Name = "MIFARE Classic",
                            Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                            Children =
                                {
                                    new MfcCommand { Name = "Data Processing" },
                                    new MfcCommand { Name = "Originality Check ( MFC1C14_x )" },
                                },
                        };
        }
    }
}
