/*
 * Builds the whole command tree in one nested object initializer and hands back its root. The
 * three DNA families repeat many of the same commands, and the names differ only in their trailing
 * spaces. For example, "Authentication " (one space) sits under NTAG413DNA, "Authentication"
 * (none) under NTAG424DNA, and "Authentication  " (two) under NTAG424DNA TagTamper. That TagTamper
 * string is the one the TagTamper Authentication screen returns as its CommandName. Since the tree
 * sets only Name, Image and Children, the exact spacing of a name is all that tells these entries
 * apart, and it has to be kept when a name is edited.
 */
using System;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Builds the command tree: the root "NTAG", one node per tag product family, and, for
    /// NTAG413DNA, NTAG424DNA and NTAG424DNA TagTamper, a level of group nodes whose leaves are
    /// single commands.
    /// </summary>
    public static class Ntagi2cCommandsDatabase
    {
        /// <summary>
        /// Returns a newly built tree on every call, so callers never share nodes and a change made
        /// to one result does not show in another. Only the three DNA families have children; the
        /// other families are leaves with neither image nor children. Family roots use sam-root.png
        /// and group nodes sam-node.png; command leaves set no image.
        /// </summary>
        public static Ntagi2cCommand GetNtagi2cCommands()
        {
            // Each nested Children = { ... } has no new, so it adds to the collection the node
            // already holds after construction. Each DNA family has seven groups. NTAG424DNA adds
            // "Encryption Verification " and "Get CardUID" to the NTAG413DNA set, and TagTamper
            // also adds "Get TT Status". The group names of NTAG413DNA come from
            // Ntagi2cCommandNames constants, while the other two families spell theirs out. The
            // TagTamper groups and most TagTamper leaves add one more trailing space than their
            // NTAG424DNA counterparts, so "Read NFC Counter" becomes "Read NFC Counter  ".
            Ntagi2cCommand NtagCmd = new Ntagi2cCommand()
            {
                Name = "NTAG",
                Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                Children =
                {
                        new Ntagi2cCommand() {Name = "NTAG203 Product"},
                        new Ntagi2cCommand() {Name = "NTAG21x Product"},
                        new Ntagi2cCommand() {Name = "NTAG210U Product"},
                        new Ntagi2cCommand() {Name = "NTAG213 Tag Tamper"},
                        new Ntagi2cCommand() {Name = "NTAGI2C Product"},
                        new Ntagi2cCommand() {Name = "NTAGI2C Plus Product"},
                        new Ntagi2cCommand() {Name = "NTAG NDEF Message R/W"},
                        new Ntagi2cCommand() { Name = "NTAG413DNA",Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png",UriKind.Relative),Children =
                            {
                                new Ntagi2cCommand(){Name = Ntagi2cCommandNames.Ntag413_ISOSupport_Header , Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),Children =
                                    {
                                        new Ntagi2cCommand() {Name = "Select "},
                                         new Ntagi2cCommand() {Name = "Read & Update Binary "}
                                    }
                                 },
                                 new Ntagi2cCommand(){ Name=Ntagi2cCommandNames.Ntag413_SecurityCommands_Header,Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative), Children=
                                    {
                                         new Ntagi2cCommand() {Name = "Authentication "}
                                    }
                                 },
                                 new Ntagi2cCommand(){ Name=Ntagi2cCommandNames.Ntag413_DataMgmt_Header,Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative), Children =
                                    {
                                         new Ntagi2cCommand() {Name = "Data Access "},
                                         new Ntagi2cCommand() {Name = "NDEF Write"},
                                         new Ntagi2cCommand() {Name = "CMAC Verification"}
                                     }
                                 },
                                 new Ntagi2cCommand(){ Name=Ntagi2cCommandNames.Ntag413_FileMgmt_Header,Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative), Children =
                                    {
                                         new Ntagi2cCommand() {Name = "Get & Change File Settings "},
                                         new Ntagi2cCommand() {Name = "Read NFC Counter "}
                                    }
                                 },
                                 new Ntagi2cCommand(){ Name=Ntagi2cCommandNames.Ntag413_KeyMgmt_Header,Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative), Children=
                                    {
                                         new Ntagi2cCommand() {Name = "Change Key "},
                                         new Ntagi2cCommand() {Name = "Get Key Version "}
                                    }
                                 },
                                 new Ntagi2cCommand(){ Name=Ntagi2cCommandNames.Ntag413_Originality_Check_Header,Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative), Children = 
                                   {
                                         new Ntagi2cCommand() {Name = "Read Signature"}
                                    }
                                 },
                                 new Ntagi2cCommand(){ Name=Ntagi2cCommandNames.Ntag413_MemConfMgmt_Header,Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative), Children =
                                    {
                                         new Ntagi2cCommand() {Name = "Set Configuration "},
                                         new Ntagi2cCommand() {Name = "Get Version "}
                                     }
                                 }
                            }
                        },
                       new Ntagi2cCommand() { Name = "NTAG424DNA",Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png",UriKind.Relative),Children=
                            {
                                new Ntagi2cCommand() { Name="ISO 7816-4 Support",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Select"},
                                        new Ntagi2cCommand(){ Name="Read Update Binary"}
                                    }
                                },
                                new Ntagi2cCommand() { Name="Security Management",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Authentication"}
                                    }
                                },
                                new Ntagi2cCommand() { Name="Data Management",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Data Access"},
                                        new Ntagi2cCommand(){ Name="NDEF Write "},
                                        new Ntagi2cCommand(){ Name="CMAC Verification "},
                                        new Ntagi2cCommand(){ Name="Encryption Verification "}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="File Management",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Get/Change File Settings"},
                                        new Ntagi2cCommand(){ Name="Read NFC Counter"}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="Key Management",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Change Key"},
                                        new Ntagi2cCommand(){ Name="Get Key Version"}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="Originality Check",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Read/Verify Signature "}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="Memory & Config Management ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Set Configuration"},
                                        new Ntagi2cCommand(){ Name="Get Version"},
                                        new Ntagi2cCommand(){ Name="Get CardUID"}
                                    }
                                }
                            }
                        },
                        new Ntagi2cCommand() { Name="NTAG424DNA TagTamper",Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png",UriKind.Relative),Children=
                            {
                                new Ntagi2cCommand() { Name="ISO 7816-4 Support ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Select  "},
                                        new Ntagi2cCommand(){ Name="Read Update Binary  "}
                                    }
                                },
                                new Ntagi2cCommand() { Name="Security Management ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Authentication  "}
                                    }
                                },
                                new Ntagi2cCommand() { Name="Data Management ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Data Access  "},
                                        new Ntagi2cCommand(){ Name="NDEF Write  "},
                                        new Ntagi2cCommand(){ Name="CMAC Verification  "},
                                        new Ntagi2cCommand(){ Name="Encryption Verification  "}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="File Management ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Get/Change File Settings  "},
                                        new Ntagi2cCommand(){ Name="Read NFC Counter  "},
                                        new Ntagi2cCommand(){ Name="Get TT Status"}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="Key Management ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Change Key  "},
                                        new Ntagi2cCommand(){ Name="Get Key Version  "}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="Originality Check ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Read/Verify Signature  "}
                                    }
                                },
                                new Ntagi2cCommand(){ Name="Memory & Config Management  ",Image = new Uri("/GALRENIA.Resources;component/Images/sam-node.png",UriKind.Relative),Children=
                                    {
                                        new Ntagi2cCommand(){ Name="Set Configuration  "},
                                        new Ntagi2cCommand(){ Name="Get Version  "},
                                        new Ntagi2cCommand(){ Name="Get CardUID  "}
                                    }
                                }
                            }
                        }
                    }
            };
            // Only the root is returned, and every family, group and command is reached by walking
            // Children down from it.
            return (NtagCmd);
        }
    }
}
