/*
 * Returns a freshly built tree of MfpCommand nodes whose names come from MfpCommandNames
 * constants. The root has two branch nodes. The first branch holds six leaves. The second holds
 * eleven children, and the last of those is a Utilities node with a single leaf. Only the root,
 * the two branches and Utilities get an Image, each set to a relative resource URI. The tree has
 * no state, and no other code here is needed before the call. Node order in each Children
 * collection follows the written order, because a collection initializer calls Add once per
 * element in sequence.
 */
using System;
using System.Windows;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Builds the fixed command tree: a root with two product branches, each holding its security
    /// levels and tools.
    /// </summary>
    public static class MfpCommandsDatabase
    {
        /// <summary>
        /// The whole tree is one nested object-initializer expression, so one call creates 21
        /// MfpCommand objects and four Uri objects. Each Uri is built with UriKind.Relative in the
        /// "/Assembly;component/path" resource form, so nothing here checks that the image exists;
        /// it is only resolved when something loads it. The two branches list different leaves, for
        /// example SL2 appears only under the first branch, so adding or reordering a node means
        /// editing that branch's initializer by hand.
        /// </summary>
        public static MfpCommand GetMfpCommands()
        {
            // A new tree is built on every call, so callers get no shared instances.
            return new MfpCommand
                       {
                           Name = MfpCommandNames.Mfp_Header,
                           Image = new Uri(@"/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
                           Children =
                               {
                                   new MfpCommand
                                       {
                                           // Children are added through collection initializers,
                                           // so Children must already be non-null after the
                                           // MfpCommand constructor runs.
                                           Name = MfpCommandNames.Mfp_Header_OldMFPTree,
                                           Image = new Uri(@"/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                           Children =
                                               {
                                                   new MfpCommand()
                                                       {
                                                           // Leaf nodes carry no Image and show whatever
                                                           // default MfpCommand uses.
                                                           Name = MfpCommandNames.Mfp_Header_SL0
                                                       },
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.Mfp_Header_SL1
                                                       },
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.Mfp_Header_SL2
                                                       },                                                                                                     
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.Mfp_Header_VirtualCard
                                                       },                                                   
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.Mfp_Header_SL3
                                                       },
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.Mfp_Header_CheckSecurityLevel
                                                       }
                                               }
                                       },
                                   new MfpCommand
                                       {
                                           Name = MfpCommandNames.Mfp_Header_MFPEV1Tree,
                                           Image = new Uri(@"/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                           Children =
                                               {
                                                   new MfpCommand()
                                                       {
                                                           // The EV1 leaves use names with a trailing space,
                                                           // which keeps them distinct from the older branch's
                                                           // same-looking labels.
                                                           Name = MfpCommandNames.MfpEv1_Header_SL0
                                                       },
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEv1_Header_SL1
                                                       },                                                                                                                           
                                                   new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEv1_Header_SL3
                                                       },
                                                   new MfpCommand
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_VirtualCard
                                                       },
                                                    new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEv1_Header_SSAuth
                                                       },
                                                    new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_GetVersion 
                                                       },
                                                    new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_DecryptReaderId 
                                                       },
           
                                                     new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_TMITMV
                                                       },
                                                    new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_CheckSecurityLevel
                                                       },

                                                    new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_Originality_Check
                                                       },
                                                    new MfpCommand()
                                                       {
                                                           Name = MfpCommandNames.MfpEV1_Header_Utilities,
                                                           Image = new Uri(@"/GALRENIA.Resources;component/Images/sam-node.png", UriKind.Relative),
                                                           Children =
                                                            {
                                                                new MfpCommand()
                                                                {
                                                                    // The only child of Utilities; its name is the
                                                                    // CommandName that UtilitiesSetConfig returns.
                                                                    Name = MfpCommandNames.MfpEV1_Header_SetConf
                                                                }      
                                                            }
                                                       }     
                                               }
                                       }
                               }
                       };
        }
    }
}
