/*
 * Declares the contract for a set-configuration view. Three string collections each come with one
 * selected string, and two selection commands and Cmd_SetConfiguration are exposed alongside
 * thirteen nullable flags. Unlike the other model interfaces, it has no List of selected rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface ISetConfigurationModel
    {
        /// <summary>
        /// This name also appears on ISecurityModel, so an implementer of both interfaces returns
        /// one shared command.
        /// </summary>
        ICommand ChangeRadioButtonSelectionCommandSetConf { get; }
        ICommand ChangeRadioButtonSelectionCommandIsoRndId { get; }
        
        ICommand Cmd_SetConfiguration { get; }
        /// <summary>
        /// Each collection is paired with a single Selected string, not a List, so only one value
        /// is chosen at a time; this interface does not require that value to be in the collection.
        /// </summary>
        ObservableCollection<string> SetDefaultKeyValues { get; set; }
        string SelectedSetDefaultKeyValues { get; set; }

        ObservableCollection<string> UserATSValues { get; set; }
        string SelectedUserATSValues { get; set; }

        ObservableCollection<string> UserSAKValues { get; set; }
        string SelectedUserSAKValues { get; set; }

        /// <summary>
        /// All thirteen flags are Nullable&lt;Boolean&gt;, so null is a third state beside true and
        /// false, and readers must handle it explicitly.
        /// </summary>
        Nullable<Boolean> SetPiccConfig { get; set; }
        Nullable<Boolean> SetDefaultKeyVer { get; set; }
        Nullable<Boolean> SetUserATS { get; set; }
        Nullable<Boolean> SetUserSAK { get; set; }
        Nullable<Boolean> SetSecMsgConf { get; set; }

        Nullable<Boolean> IsActErCodeBlndngChkd { get; set; }
        Nullable<Boolean> IsSetPrxChkd { get; set; }
        Nullable<Boolean> IsEnbRndIdChkd { get; set; }
        Nullable<Boolean> IsEnbNRndIdChkd { get; set; }
        Nullable<Boolean> IsDisCmdFmtChkd { get; set; }
        Nullable<Boolean> IsDisEv1MsgChkd { get; set; }
        Nullable<Boolean> IsDisD40MsgChkd { get; set; }
        Nullable<Boolean> IsISORndIdChkd { get; set; }
    }
}
