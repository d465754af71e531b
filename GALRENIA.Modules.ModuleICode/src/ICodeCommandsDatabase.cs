/*
 * Builds the fixed command tree for the ICODE module: a root node with an image, then one level of
 * chip families, most of which hold a memory child and a security-settings child.
 */
using System;

namespace GALRENIA.Modules.ModuleICode
{
    public static class ICodeCommandsDatabase
    {
        public static ICodeCommand GetICodeCommands()
        {
            // Each call builds a new tree, so a caller can change the returned nodes without
            // affecting later calls.
            var ret = new ICodeCommand()
            {
                Name = "ICODE",
                Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                Children =
                                {
                                    new ICodeCommand(){Name = "Inventory"},

                                    new ICodeCommand(){Name = "ICODE SLI(X) ",Children = {new ICodeCommand(){Name = "ICODE SLI(X) Memory " },new ICodeCommand(){Name = "ICODE SLIX Security Settings" }} },
                                    new ICodeCommand(){Name = "ICODE SLI(X)-L ",Children = {new ICodeCommand(){Name = "ICODE SLI(X)-L memory" },new ICodeCommand(){Name = "ICODE SLI(X)-L Security Settings" }} },
                                    new ICodeCommand(){Name = "ICODE SLI(X)-S ",Children = {new ICodeCommand(){Name = "ICODE SLI(X)-S Memory " },new ICodeCommand(){Name = "ICODE SLI(X)-S Security Settings" }} },
                                    new ICodeCommand(){Name = "ICODE SLIX2 ",Children = {new ICodeCommand(){Name = "ICODE SLIX2 Memory " },new ICodeCommand(){Name = "ICODE SLIX2 Security Settings" }} },
                                    new ICodeCommand(){Name = "ICODE DNA ",Children = {new ICodeCommand(){Name = "ICODE DNA Memory " }} },
                                }
            };
            return ret;
        }

    }
}
