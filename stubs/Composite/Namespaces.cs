// Stand-in for Prism 2 (Composite Application Library): anchors for the Prism 2 namespaces the
// program imports but takes no type from, so that their `using` lines still compile.
namespace Microsoft.Practices.Composite
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Practices.Composite.Presentation
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Microsoft.Practices.Composite.Logging
{
    internal static class NamespaceAnchor
    {
    }
}
