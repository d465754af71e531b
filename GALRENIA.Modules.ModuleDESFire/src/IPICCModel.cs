/*
 * Declares what a view model must expose for the DesPICC region. It holds an observable collection
 * of DESFirePICCData rows, a List for the selected rows, four CreateApp flags, one CreateApp
 * crypto-mode command and nine Cmd_DES commands. The flags and the crypto-mode command share the
 * CreateApp prefix with Cmd_DESCreateAppCommand, but the interface itself does not link them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleDESFire
{
    public interface IPICCModel
    {
        #region DesPICC

        ObservableCollection<DESFirePICCData> DesPICCData
        {
            get;
            set;
        }


        List<DESFirePICCData> SelectedDesPICCData
        {
            get;
            set;
        }


        /// <summary>
        /// Each of these four flags is Nullable&lt;Boolean&gt;, so it can be true, false or null;
        /// code reading one must choose how to treat null, for example GetValueOrDefault(), which
        /// yields false.
        /// </summary>
        Nullable<Boolean> CreateAppConfigChange
        {
            get;
            set;
        }

        Nullable<Boolean> CreateAppCreateDelWOMasterKey
        {
            get;
            set;
        }

        Nullable<Boolean> CreateAppFreeDirListWOMasterKey
        {
            get;
            set;
        }

        Nullable<Boolean> CreateAppAllowMasterKeyChange
        {
            get;
            set;
        }

        /// <summary>
        /// This command is the only one here without the Cmd_DES prefix, and like the others it has
        /// only a getter.
        /// </summary>
        ICommand CreateAppCryptoModeSelectCommand
        {
            get;
        }

        ICommand Cmd_DESGetAppIDsCommand
        {
            get;
        }
        ICommand Cmd_DESSelectAppCommand
        {
            get;
        }
        ICommand Cmd_DESDeleteAppCommand
        {
            get;
        }
        ICommand Cmd_DESCreateAppCommand
        {
            get;
        }
        ICommand Cmd_DESFormatPICCCommand
        {
            get;
        }
        ICommand Cmd_DESFreeMemCommand
        {
            get;
        }
        ICommand Cmd_DESGetCardUIDCommand
        {
            get;
        }
        ICommand Cmd_DESGetVersionCommand
        {
            get;
        }
        ICommand Cmd_DESGetDFNamesCommand
        {
            get;
        }

        #endregion
    }
}
