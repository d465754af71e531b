/*
 * Builds a fixed catalog of commands as a three-level tree of SamCommand objects and returns it
 * from a single static method. The root holds one node, which holds ten group nodes, and each
 * group holds its leaf commands, forty leaves in all. The only inputs are literal names and two
 * image paths, so every call yields a tree with the same shape and contents. Nothing is read from
 * disk or settings and nothing is kept between calls. Callers get the whole tree at once and walk
 * it themselves through each node's Children.
 */
using System;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// The class is static and declares no fields, so it cannot be instantiated and holds no cached
    /// tree. Each caller gets its own result from GetSamCommands, and two callers never share nodes
    /// through this class. To add a group or a leaf, add another initializer block in the method
    /// body. Nothing else in this file registers or looks up commands, so nothing else here needs
    /// to change to match.
    /// </summary>
    public static class SamCommandsDatabase
    {
        /// <summary>
        /// Returns a new object graph on every call, because every node is created with new inside
        /// the return expression. Renaming a node or adding to a Children collection in one result
        /// therefore does not affect the result of a later call. Each call builds 52 SamCommand
        /// objects: the root, the "SAM AV1/AV2" node, ten groups and forty leaves. It also creates
        /// twelve Uri objects, one for each non-leaf node. Calling it again to refresh a view
        /// rebuilds all of these rather than reusing any.
        /// </summary>
        public static SamCommand GetSamCommands()
        {
            // Object initializers run after the constructor. Name and Image are assigned first,
            // and then each entry in a Children block is passed to Add on the collection that
            // Children already returns. The blocks use "Children = { ... }" without new, so they
            // never replace that collection. If SamCommand ever left Children null, the first Add
            // would throw NullReferenceException when this method runs, not at compile time. Each
            // inner node is fully built before it is added, so a group already holds its leaves
            // when it joins its parent. The order written here is the order of the Add calls.
            return new SamCommand
                {
                    Name = "MIFARE SAM",
                    Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                    Children =
                        {
                            new SamCommand
                                {
                                    // This node is the root's only child, and every group hangs
                                    // below it. Code that starts at the root must go down two
                                    // levels to reach a group and three to reach a leaf. Its name
                                    // also contains a slash. It shares sam-node.png with the ten
                                    // groups; only the root uses sam-root.png. A separate family
                                    // of commands would sit beside this node as another entry in
                                    // the root's Children, with its own groups beneath it, and
                                    // code that assumes a single child here would then miss that
                                    // family.
                                    Name = "SAM AV1/AV2",
                                    Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                    Children =
                                        {
                                            new SamCommand
                                                {
                                                    // Every group follows the same pattern. It has a
                                                    // Name, the shared folder image, and a list of leaf
                                                    // commands. Leaves set only Name, so any Image they
                                                    // show comes from SamCommand's own default and not
                                                    // from this file. Names are not unique: "Data
                                                    // Processing" appears under Offline Crypto, MIFARE
                                                    // Classic and MIFARE DESFire. Anything that finds or
                                                    // acts on a command by Name alone will not tell
                                                    // these apart without also checking the parent
                                                    // group. Some names contain a slash, a comma or
                                                    // spaces ("Lock/Unlock", "VirtualCard,
                                                    // ProximityCheck"). Any code that splits names, or
                                                    // turns them into paths or keys, has to allow for
                                                    // these characters. The image URIs are relative WPF
                                                    // resource references in the
                                                    // "/Assembly;component/path" form. They point into
                                                    // the GALRENIA.Resources assembly, which must be
                                                    // referenced and must contain sam-root.png and
                                                    // sam-node.png under Images. A wrong path is not
                                                    // caught here, because creating a Uri does not load
                                                    // the resource. The error only shows up when WPF
                                                    // tries to load the image.
                                                    Name = "Authentication",
                                                    Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "AuthenticateHost" },
                                                            new SamCommand
                                                                { Name = "ISOAuthentication" },
                                                            new SamCommand
                                                                { Name = "KillAuthentication" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "SAM Configuration",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "Exchange" },
                                                            new SamCommand
                                                                { Name = "GetVersion" },
                                                            new SamCommand
                                                                { Name = "PowerSaving" },
                                                            new SamCommand
                                                                { Name = "DisableCrypto" },
                                                            new SamCommand
                                                                { Name = "Lock/Unlock" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "SAM Key Management",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "KeyEntryManagement" },
                                                            new SamCommand
                                                                { Name = "KUCEntryManagement" },
                                                            new SamCommand
                                                                { Name = "DumpKeys" },
                                                            new SamCommand
                                                                { Name = "LoadInitVector" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "PKI Key Management",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "GenerateKeyPair" },
                                                            new SamCommand
                                                                { Name = "ImportKey" },
                                                            new SamCommand
                                                                { Name = "ExportKey" },
                                                            new SamCommand
                                                                { Name = "UpdateKeyEntry" },
                                                            new SamCommand
                                                                { Name = "PKI-Signatures" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "Offline Crypto",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "ActivateOfflineKey" },
                                                            new SamCommand
                                                                { Name = "OfflineChangeDisableKey" },
                                                            new SamCommand
                                                                { Name = "OfflineChangeKUC" },
                                                            new SamCommand
                                                                { Name = "Data Processing" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "X-Card Activation",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "MFRC52X Control" },
                                                            new SamCommand
                                                                { Name = "ISO14443A-3" },
                                                            new SamCommand
                                                                { Name = "ISO14443A-4" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "MIFARE Classic",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "ChangeKeyMIFARE" },
                                                            new SamCommand
                                                                { Name = "AuthenticateMIFARE" },
                                                            new SamCommand
                                                                { Name = "Data Processing" },
                                                            new SamCommand
                                                                { Name = "X-Data Processing" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "MIFARE Ultralight",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "X-Ultralight" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "MIFARE DESFire",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "ChangeKeyPICC" },
                                                            new SamCommand
                                                                { Name = "SelectApplication" },
                                                            new SamCommand
                                                                { Name = "AuthenticatePICC" },
                                                            new SamCommand
                                                                { Name = "Data Processing" },
                                                            new SamCommand
                                                                { Name = "X-DESFire Data Processing" },
                                                        }
                                                },
                                            new SamCommand
                                                {
                                                    Name = "MIFARE Plus",
                                                     Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                    Children =
                                                        {
                                                            new SamCommand
                                                                { Name = "ChangeKeyMFP" },
                                                            new SamCommand
                                                                { Name = "AuthenticateMFP" },
                                                            new SamCommand
                                                                { Name = "Data Processing MFP" },
                                                            new SamCommand
                                                                { Name = "X-Data Processing MFP" },
                                                            new SamCommand
                                                                { Name = "VirtualCard, ProximityCheck" },
                                                            new SamCommand
                                                                { Name = "X-Mode VirtualCard, ProximityCheck" },
                                                        }
                                                },
                                        }
                                }
                        }
                };
        }

    }
}
