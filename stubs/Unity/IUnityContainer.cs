// Stand-in for Unity 2.0 (Microsoft.Practices.Unity): the old container interface, with the call
// shapes the program uses. UnityContainer hands the work on to the served Unity 5.11.10 package.
using System;

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// The dependency-injection container as the program sees it: type mappings, named or not,
    /// transient or singleton, and resolution with constructor injection.
    /// </summary>
    public interface IUnityContainer
    {
        /// <summary>
        /// Maps TFrom to TTo; each resolution builds a new TTo.
        /// </summary>
        IUnityContainer RegisterType<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// Maps TFrom to TTo with the given lifetime.
        /// </summary>
        IUnityContainer RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager) where TTo : TFrom;

        /// <summary>
        /// Maps TFrom to TTo under a name with the given lifetime.
        /// </summary>
        IUnityContainer RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager) where TTo : TFrom;

        /// <summary>
        /// Registers an existing object as the singleton of TInterface.
        /// </summary>
        IUnityContainer RegisterInstance<TInterface>(TInterface instance);

        /// <summary>
        /// Resolves the default registration of T.
        /// </summary>
        T Resolve<T>(params ResolverOverride[] overrides);

        /// <summary>
        /// Resolves the registration of T under a name.
        /// </summary>
        T Resolve<T>(string name, params ResolverOverride[] overrides);

        /// <summary>
        /// Resolves the registration of a type under a name.
        /// </summary>
        object Resolve(Type t, string name, params ResolverOverride[] overrides);
    }
}
