// Stand-in for Unity 2.0 (Microsoft.Practices.Unity): the old name of the error the container
// raises when a resolution fails (the served Unity 5.11.10 package's error is its inner exception).
using System;

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// Thrown when the container cannot build the requested type.
    /// </summary>
    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(string typeRequested, string nameRequested, string message, Exception innerException)
            : base(message, innerException)
        {
            TypeRequested = typeRequested;
            NameRequested = nameRequested;
        }

        /// <summary>
        /// The name of the type that was asked for.
        /// </summary>
        public string TypeRequested { get; private set; }

        /// <summary>
        /// The registration name that was asked for, or null.
        /// </summary>
        public string NameRequested { get; private set; }
    }
}
