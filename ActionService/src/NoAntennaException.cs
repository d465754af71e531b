/*
 * Serializable exception type with no extra data, offering the standard message, inner-exception
 * and serialization constructors.
 */
using System;

namespace ActionService
{
    [Serializable]
    public class NoAntennaException : Exception
    {
        public NoAntennaException()
        {
        }

        public NoAntennaException(string message)
            : base(message)
        {
        }

        public NoAntennaException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime calls this constructor when it rebuilds the exception from serialized data;
        /// it only passes info and context on to the base class.
        /// </summary>
        protected NoAntennaException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
