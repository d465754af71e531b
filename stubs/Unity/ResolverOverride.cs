// Stand-in for Unity 2.0 (Microsoft.Practices.Unity): the old name of a resolver override, passed
// on as it is to the served Unity 5.11.10 package.
namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// Overrides a value the container would inject during one resolution.
    /// </summary>
    public abstract class ResolverOverride : global::Unity.Resolution.ResolverOverride
    {
        protected ResolverOverride(string name)
            : base(name)
        {
        }
    }
}
