/*
 * Declares a model for the SSAuth operation, driven by one command over a grid of SSAuthData rows.
 * It holds two parallel sets of inputs, each with a diversification flag, a selected key and a
 * diversification input list with its selection. Flags choose between individual keys and a
 * default key, and a block list picks the target block.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleMfp
{
    public interface ISSAuthModel
    {
        ObservableCollection<SSAuthData> DatagridData { get; set; }

        List<SSAuthData> SelectedSSAUTHRow { get; set; }

        bool? DiversifyAuthentication { get; set; }

        /// <summary>
        /// The "1"-suffixed members form a second, independent set beside DiversifyAuthentication,
        /// DivInputList and SelectedDivInput.
        /// </summary>
        bool? DiversifyAuthentication1 { get; set; }

        bool? UseIndividualKeys { get; set; }

        bool? UseDefaultKey { get; set; }

        KeyStoreSwModelContainer KeyStoreModel { get; set; }

        IKeyStoreSWModel SelectedKey { get; set; }
        /// <summary>
        /// A second selected key taken from the same KeyStoreModel container as SelectedKey.
        /// </summary>
        IKeyStoreSWModel MSSelectedKey { get; set; }        

        ObservableCollection<string> DivInputList { get; set; }

        string SelectedDivInput { get; set; }

        ObservableCollection<string> DivInputList1 { get; set; }

        string SelectedDivInput1 { get; set; }

        List<string> MifareBlockList { get; set; }

        string SelectedMifareBlock { get; set; }
        #region ICommands
        ICommand Cmd_SSAuth { get; }
        #endregion ICommands
    }
}
