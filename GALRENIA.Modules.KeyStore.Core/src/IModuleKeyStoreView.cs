/*
 * Defines a view contract that gets its presenter model through a write-only setter, with no
 * getter.
 */
namespace GALRENIA.Modules.KeyStore.Core
{
    public interface IModuleKeyStoreView
    {
        #region Instance Properties

        IModuleKeyStorePresenterModel Model { set; }

        #endregion
    }
}
