namespace GALRENIA.Modules.KeyStore.Core
{
    /// <summary>
    /// The key store page presenter, as IModuleKeyStoreView receives it.
    /// </summary>
    public interface IModuleKeyStorePresenterModel
    {
    }
}
