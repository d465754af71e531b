using System.Collections.ObjectModel;
using System.Linq;

namespace GALRENIA.Modules.KeyStore
{
    public static class KeyStoreHelpers
    {
        #region Class Methods

        /// <summary>
        /// The entry of keyStore that a page's selection stands for. The command models call it
        /// from their SelectedKey getters with the page's current selection, the selection read back
        /// from the workspace cache, and their latest copy of the store. An entry of keyStore itself
        /// is kept; otherwise the entry with the same key number is taken, with the same key version
        /// selected; without either, the first entry. Also callable as current.GetSelectedKey(...).
        /// </summary>
        public static IKeyStoreSWModel GetSelectedKey(this IKeyStoreSWModel current, IKeyStoreSWModel deserialized,
                                                      ObservableCollection<IKeyStoreSWModel> keyStore)
        {
            IKeyStoreSWModel wanted = current ?? deserialized;
            if (keyStore == null || (wanted != null && keyStore.Contains(wanted)))
            {
                return wanted;
            }

            IKeyStoreSWModel match = wanted == null ? null : keyStore.FirstOrDefault(key => key.KeyNr == wanted.KeyNr);
            var swMatch = match as KeyStoreSWModel;
            if (swMatch != null)
            {
                swMatch.SelectedKeyVersion = wanted.SelectedKeyVersion;
            }
            return match ?? keyStore.FirstOrDefault();
        }

        #endregion
    }
}
