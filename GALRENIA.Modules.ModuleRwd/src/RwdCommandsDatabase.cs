using System;

namespace GALRENIA.Modules.ModuleRwd
{
    public static class RwdCommandsDatabase
    {
        /// <summary>
        /// Builds a new tree on every call, so callers never share instances. Each leaf name is
        /// the CommandName of the document it opens and the name its model is registered under.
        /// </summary>
        public static RwdCommand GetRwdCommands()
        {
            return new RwdCommand
                        {
                            Name = "Readers",
                            Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                            Children =
                                {
                                    new RwdCommand { Name = "MICORE 1, 2" },
                                    new RwdCommand { Name = "RD701 Register Set (RC632)" },
                                    new RwdCommand { Name = "RD710 Register Set (RC523)" },
                                    new RwdCommand { Name = "PCSC" },
                                    new RwdCommand { Name = "Show Cards" },
                                    new RwdCommand { Name = "KeyStore" },
                                },
                        };
        }
    }
}
