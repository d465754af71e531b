// Stand-in for Unity 2.0 (Microsoft.Practices.Unity): lifetime managers, each handing on to the
// matching lifetime of the served Unity 5.11.10 package.
namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// How long an object the container builds lives.
    /// </summary>
    public abstract class LifetimeManager
    {
        /// <summary>
        /// The Unity 5 lifetime that does the work for one registration.
        /// </summary>
        internal abstract global::Unity.Lifetime.ITypeLifetimeManager CreateTypeLifetime();
    }

    /// <summary>
    /// One instance per registration, kept by the container (a singleton).
    /// </summary>
    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        internal override global::Unity.Lifetime.ITypeLifetimeManager CreateTypeLifetime()
        {
            return new global::Unity.Lifetime.ContainerControlledLifetimeManager();
        }
    }
}
