using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore.Core;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The software key store: registers the one shared KeyStoreSwModelContainer that every module
    /// clones its keys from, its editor model, and the "Key Store" page.
    /// </summary>
    [Module(ModuleName = "ModuleKeyStoreModule")]
    [ModuleDependency("PageManagerModule")]
    public class ModuleKeyStoreModule : IModule
    {
        private readonly IUnityContainer m_container;

        public ModuleKeyStoreModule(IUnityContainer container)
        {
            m_container = container;
        }

        public void Initialize()
        {
            RegisterViewsAndServices();

            // Resolving builds the singletons: the editor model fills the store and subscribes to
            // the key file events, the presenter adds the page to the page manager.
            m_container.Resolve<KeystoreModel>();
            m_container.Resolve<IModuleKeyStorePresenterModel>();
        }

        private void RegisterViewsAndServices()
        {
            // One instance under both names, so the SAM commands that resolve the interface mark
            // the same entries the pages clone.
            var keyStore = new KeyStoreSwModelContainer();
            m_container.RegisterInstance(keyStore);
            m_container.RegisterInstance<IKeyStoreSwModelContainer>(keyStore);

            m_container.RegisterType<KeystoreModel, KeystoreModel>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleKeyStoreView, ModuleKeyStoreView>(new ContainerControlledLifetimeManager());
            m_container.RegisterType<IModuleKeyStorePresenterModel, ModuleKeyStorePresenterModel>(new ContainerControlledLifetimeManager());
        }
    }
}
