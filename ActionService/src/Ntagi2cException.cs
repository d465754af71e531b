/*
 * Exception that can carry a Status_t code, with the usual message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;
using BraviNor;

namespace ActionService
{
    [Serializable()]
    public class Ntagi2cException : Exception
    {
        /// <summary>
        /// Only the Status_t constructor sets this; the other constructors leave it at its type's
        /// default.
        /// </summary>
        public Status_t Status { get; set; }

        public Ntagi2cException() : base() {}

        /// <summary>
        /// The message is the status's ToString text, so Message and Status describe the same code.
        /// </summary>
        public Ntagi2cException(Status_t status) : base(status.ToString())
        {
            Status = status;
        }

        public Ntagi2cException(string message) : base(message) { }

        public Ntagi2cException(string message, System.Exception inner) : base(message, inner) { }

        protected Ntagi2cException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
