// Stand-in for Unity 2.0 (Microsoft.Practices.Unity): the old container, handing the work on to
// the served Unity 5.11.10 package. It keeps Unity 2's lifetime rule that the program relies on.
using System;

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// The container. It answers IUnityContainer with itself, so constructors that take the
    /// container get this one.
    /// </summary>
    /// <remarks>
    /// Unity 2 kept a mapping's lifetime on the mapped-to key (TTo, name): after
    /// RegisterType&lt;IX, X&gt;(name, singleton), Resolve&lt;X&gt;(name) returns the same instance
    /// as Resolve&lt;IX&gt;(name), and two interfaces mapped to (X, name) share it. Unity 5 keeps the
    /// lifetime on the registration, so the lifetime is registered on (TTo, name) and TFrom is
    /// mapped to it.
    /// </remarks>
    public class UnityContainer : IUnityContainer
    {
        #region Fields

        private readonly global::Unity.IUnityContainer m_inner = new global::Unity.UnityContainer();

        #endregion

        #region Constructors

        public UnityContainer()
        {
            m_inner.RegisterInstance(typeof(IUnityContainer), null, this,
                new global::Unity.Lifetime.ExternallyControlledLifetimeManager());
        }

        #endregion

        #region Registration

        public IUnityContainer RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            m_inner.RegisterType(typeof(TFrom), typeof(TTo), null, null);
            return this;
        }

        public IUnityContainer RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager) where TTo : TFrom
        {
            return RegisterType<TFrom, TTo>(null, lifetimeManager);
        }

        public IUnityContainer RegisterType<TFrom, TTo>(string name, LifetimeManager lifetimeManager) where TTo : TFrom
        {
            m_inner.RegisterType(typeof(TTo), typeof(TTo), name, lifetimeManager.CreateTypeLifetime());
            if (typeof(TFrom) != typeof(TTo))
            {
                m_inner.RegisterType(typeof(TFrom), typeof(TTo), name, null);
            }
            return this;
        }

        public IUnityContainer RegisterInstance<TInterface>(TInterface instance)
        {
            m_inner.RegisterInstance(typeof(TInterface), null, instance,
                new global::Unity.Lifetime.ContainerControlledLifetimeManager());
            return this;
        }

        #endregion

        #region Resolution

        public T Resolve<T>(params ResolverOverride[] overrides)
        {
            return (T)Resolve(typeof(T), null, overrides);
        }

        public T Resolve<T>(string name, params ResolverOverride[] overrides)
        {
            return (T)Resolve(typeof(T), name, overrides);
        }

        public object Resolve(Type t, string name, params ResolverOverride[] overrides)
        {
            return m_inner.Resolve(t, name, overrides);
        }

        #endregion
    }
}
