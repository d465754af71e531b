/*
 * Exception that can carry a Status_t code alongside the usual message, inner-exception and
 * serialization constructors.
 */
using System;
using BraviNor;

namespace ActionService
{
    [Serializable]
    public class IsoLayersException : Exception
    {
        public IsoLayersException()
        { }

        /// <summary>
        /// The status's ToString() text becomes the message, and the code is kept in Status.
        /// </summary>
        public IsoLayersException(Status_t status) : base(status.ToString())
        {
            Status = status;
        }

        public IsoLayersException(string message) : base(message)
        { }

        public IsoLayersException(string message, Exception inner) : base(message, inner)
        { }

        protected IsoLayersException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Holds the default Status_t value unless the Status_t constructor or a caller sets it.
        /// </summary>
        public Status_t Status { get; set; }
    }
}
