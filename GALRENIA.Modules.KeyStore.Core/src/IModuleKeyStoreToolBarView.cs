/*
 * Defines a toolbar view contract that gets its presenter model through a write-only setter.
 */
namespace GALRENIA.Modules.KeyStore.Core
{
    public interface IModuleKeyStoreToolBarView
    {
        #region Instance Properties

        IModuleKeyStoreToolBarPresenterModel Model { set; }

        #endregion
    }
}
