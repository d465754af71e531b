using System.Collections.Generic;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The shared software key store as the container hands it out.
    /// </summary>
    public interface IKeyStoreSwModelContainer
    {
        #region Instance Properties

        IEnumerable<IKeyStoreSWModel> KeyData { get; }

        #endregion
    }
}
