namespace GALRENIA.Modules.KeyStore.Core
{
    /// <summary>
    /// The key store toolbar presenter, as IModuleKeyStoreToolBarView receives it.
    /// </summary>
    public interface IModuleKeyStoreToolBarPresenterModel
    {
    }
}
