/*
 * Builds a fixed tree of DESFire command nodes in memory: one root, three product branches beneath
 * it, groups of commands beneath each branch, and leaf commands beneath nearly every group. The
 * whole tree comes from one nested object initializer inside a single static method, which returns
 * the root. Nothing is cached, so each call creates a new set of node and Uri objects. The root,
 * branches and groups get a Name and an Image given as a relative pack URI into the
 * GALRENIA.Resources assembly, while leaves set only a Name.
 */
using System;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Has no fields and keeps no state between calls. A caller that edits the returned tree, by
    /// renaming nodes or by adding and removing children, changes only its own copy, because the
    /// next call to GetDESFireCommands rebuilds every node from the literals below. A change that
    /// every caller should see has to be made in these literals rather than on a returned tree.
    /// </summary>
    public static class DESFireCommandsDatabase
    {
        /// <summary>
        /// Returns the root "MIFARE DESFire" node whose Children hold, in this order, "DESFire
        /// Light" with 8 groups, "DESFire EV1" with 6 groups and "DESFire EV2" with 10 groups.
        /// Order inside every Children collection follows the order of the initializers, because
        /// each entry is added in sequence, so moving a block of text moves the node. Whitespace is
        /// part of each Name: "Authentication" under EV1, "Authentication " under EV2 and "
        /// Authentication " under Light are three different strings. Trimming or adding a space
        /// changes which string a node carries.
        /// </summary>
        public static DESFireCommand GetDESFireCommands()
        {
            // Writing Children = { ... } without new is a collection initializer on an existing
            // member: C# calls Add on the collection that the Children getter returns instead of
            // assigning a new collection. Every node built here therefore depends on
            // DESFireCommand providing a non-null Children collection as soon as it is
            // constructed. If that getter returned null, the first child Add would throw a
            // NullReferenceException and no tree would be returned. The same pattern is used at
            // every level, from the three branches down to the single-leaf groups.
            DESFireCommand result =
                new DESFireCommand
                    {
                        Name = "MIFARE DESFire",
                        Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                        Children =
                            {
                                new DESFireCommand
                                    {
                                        // The Light branch uses sam-root.png like the root above,
                                        // whereas EV1, EV2 and every group node use sam-node.png.
                                        // Leaves such as "Select " give no Image at all and keep
                                        // whatever value DESFireCommand starts with. Many Light
                                        // group and leaf names carry a leading or trailing space,
                                        // for example " Get Key Version " and "Utilities ". They
                                        // therefore do not equal the similarly worded EV1 and EV2
                                        // strings, even where the visible text is the same.
                                        Name = "DESFire Light",
                                        Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                                        Children =
                                            {
                                                new DESFireCommand
                                                    {
                                                        // Light groups hold between one and four leaves.
                                                        // Selection, Transaction Management and Originality
                                                        // Check have one each, Data Management has four, and
                                                        // Security Management, Memory & Configuration
                                                        // Management, File Management and Utilities have
                                                        // three each. A group with one leaf still uses a
                                                        // collection initializer with a single entry, so
                                                        // adding a leaf means adding one more initializer
                                                        // inside these braces.
                                                        Name = "Selection",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children = {new DESFireCommand {Name = "Select "}}
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Security Management ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand
                                                                    {Name = " Authentication "},
                                                                new DESFireCommand
                                                                    {Name = " Get Key Version "},
                                                                new DESFireCommand
                                                                    {Name = " Change Key "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Memory & Configuration Management ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = " GetVersion  "},
                                                                new DESFireCommand
                                                                    {Name = " Set Configuration "},
                                                                new DESFireCommand {Name = " Get Card UID "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "File Management ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand
                                                                    {
                                                                        // A Name split over two lines is still a single
                                                                        // string literal, because the line break sits
                                                                        // outside the quotes. The value is " Create/Delete
                                                                        // Transaction MAC File ", with one space at each
                                                                        // end. The Transaction Management group below holds
                                                                        // one leaf, " Transaction Commands", whose leading
                                                                        // space matters: DESLightTransactionModel passes
                                                                        // exactly that string, space included, to its base
                                                                        // constructor. Renaming either one means changing
                                                                        // both to keep them equal.
                                                                        Name =
                                                                            " Create/Delete Transaction MAC File "
                                                                    },
                                                                new DESFireCommand
                                                                    {Name = " Get File [IDs, Settings] "},
                                                                new DESFireCommand
                                                                    {Name = " Change File Settings "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Data Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = " Data File Access "},
                                                                new DESFireCommand {Name = " Value File Access "},
                                                                new DESFireCommand {Name = " Record File Access "},
                                                                new DESFireCommand
                                                                    {Name = " ISO Read & Update Binary "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Transaction Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand
                                                                    {Name = " Transaction Commands"}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Utilities ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand
                                                                    {Name = " GetConfig & SetConfig "},
                                                                new DESFireCommand
                                                                    {Name = " Reset Authentication "},
                                                                new DESFireCommand
                                                                    {Name = " Decrypt Reader ID "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Originality Check ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children = {new DESFireCommand {Name = " Read Signature "}}
                                                    }
                                            }
                                    },
                                new DESFireCommand
                                    {
                                        Name = "DESFire EV1",
                                        Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                        Children =
                                            {
                                                new DESFireCommand
                                                    {
                                                        // EV1 names carry no leading or trailing spaces,
                                                        // except the group "ISO 7816-4 Support ", whose
                                                        // trailing space makes it differ from the EV2 group
                                                        // "ISO 7816-4 Support". Several EV1 child lists end
                                                        // with a comma after their last initializer; C#
                                                        // accepts a trailing comma in a collection
                                                        // initializer and adds no element for it. The EV1
                                                        // leaf "GetVersion", with no spaces, is the same
                                                        // string EV1GetVersionModel passes to its base
                                                        // constructor, so the two should be renamed
                                                        // together.
                                                        Name = "Security Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Authentication"},
                                                                new DESFireCommand {Name = "Keys & Key Settings"},
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Application Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand
                                                                    {Name = "App [Get, Select & Delete]"},
                                                                new DESFireCommand {Name = "Create Application"},
                                                                new DESFireCommand {Name = "Get DF Names"},
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Memory & Conf Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Free Mem"},
                                                                new DESFireCommand {Name = "Set Configuration"},
                                                                new DESFireCommand {Name = "GetVersion"},
                                                                new DESFireCommand {Name = "Get Card UID"},
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "File Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Create File"},
                                                                new DESFireCommand
                                                                    {
                                                                        Name =
                                                                            "Get File [IDs, Settings], Delete File"
                                                                    },
                                                                new DESFireCommand {Name = "Change File Settings"}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Data & Transaction Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Data File Access"},
                                                                new DESFireCommand {Name = "Value File Access"},
                                                                new DESFireCommand {Name = "Record File Access"}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "ISO 7816-4 Support ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "ISO Authentication"},
                                                                new DESFireCommand {Name = "ISO Select File"},
                                                                new DESFireCommand {Name = "Read & Update Binary"},
                                                                new DESFireCommand
                                                                    {Name = "Record [ISO Read & Append]"}
                                                            }
                                                    }
                                            }
                                    },
                                new DESFireCommand
                                    {
                                        Name = "DESFire EV2",
                                        Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                        Children =
                                            {
                                                new DESFireCommand
                                                    {
                                                        // EV2 reuses the six EV1 group titles, three of them
                                                        // with different whitespace, and adds four more:
                                                        // Virtual Card Commands, Proximity Check Commands,
                                                        // Utilities and Originality Check. Where an EV2 leaf
                                                        // shares its title with an EV1 leaf, the EV2 string
                                                        // ends in a space, and "GetVersion  " ends in two.
                                                        // The EV2 Utilities and Originality Check leaves
                                                        // repeat the Light titles without their surrounding
                                                        // spaces. Virtual Card Commands and Proximity Check
                                                        // Commands set no Children, which makes them the
                                                        // only groups in the tree without leaves.
                                                        Name = "Security Management ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Authentication "},
                                                                new DESFireCommand {Name = "Keys & KeySet "},
                                                                new DESFireCommand {Name = "Change Key "},
                                                                new DESFireCommand {Name = "KeySet commands"},
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Application Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand
                                                                    {Name = "App [Get, Select & Delete] "},
                                                                new DESFireCommand {Name = "Create Application "},
                                                                new DESFireCommand
                                                                    {Name = "Create Delegated Application"},
                                                                new DESFireCommand {Name = "Get DF Names "},
                                                                new DESFireCommand {Name = "Get Delegated Info"},
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Memory & Conf Management ",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Free Mem & Format"},
                                                                new DESFireCommand {Name = "Set Configuration "},
                                                                new DESFireCommand {Name = "GetVersion  "},
                                                                new DESFireCommand {Name = "Get Card UID "},
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "File Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Create File "},
                                                                new DESFireCommand
                                                                    {
                                                                        Name =
                                                                            "Get File [IDs, Settings], Delete File "
                                                                    },
                                                                new DESFireCommand {Name = "Change File Settings "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Data & Transaction Management",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "Data File Access "},
                                                                new DESFireCommand {Name = "Value File Access "},
                                                                new DESFireCommand {Name = "Record File Access "}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "ISO 7816-4 Support",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "ISO Authentication "},
                                                                new DESFireCommand {Name = "ISO Select File "},
                                                                new DESFireCommand {Name = "Read & Update Binary "},
                                                                new DESFireCommand
                                                                    {
                                                                        Name = "Record [ISO Read Append & Update] "
                                                                    }
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Virtual Card Commands",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative)
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Proximity Check Commands",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative)
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Utilities",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children =
                                                            {
                                                                new DESFireCommand {Name = "GetConfig & SetConfig"},
                                                                new DESFireCommand
                                                                    {Name = "Reset Authentication"},
                                                                new DESFireCommand {Name = "Decrypt Reader ID"}
                                                            }
                                                    },
                                                new DESFireCommand
                                                    {
                                                        Name = "Originality Check",
                                                        Image =
                                                            new Uri(
                                                            "/GALRENIA.Resources;component/Images/sam-node.png",
                                                            UriKind.Relative),
                                                        Children = {new DESFireCommand {Name = "Read Signature"}}
                                                    }
                                            }
                                    }
                            }
                    };

            // Only the root is handed back, and every other node is reached through Children. Each
            // initializer creates its own object, so no node or Uri is shared between two parents
            // or between two calls. A caller may therefore attach the returned tree wherever it
            // needs without affecting another copy.
            return result;
        }
    }
}
