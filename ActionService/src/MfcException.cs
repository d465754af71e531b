/*
 * An exception that carries a Status_t code and, when built from one, uses that code's text as its
 * message.
 */
using System;
using BraviNor;

namespace ActionService
{
    [Serializable]
    public class MfcException : Exception
    {
        /// <summary>
        /// Keeps its default value unless the Status_t constructor is used.
        /// </summary>
        public Status_t Status { get; set; }

        public MfcException()
        {}

        public MfcException(Status_t status) : base(status.ToString())
        {
            Status = status;
        }

        public MfcException(string message) : base(message)
        {}

        public MfcException(string message, Exception inner) : base(message, inner)
        {}

        /// <summary>
        /// Lets the runtime serialization machinery rebuild the exception.
        /// </summary>
        protected MfcException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context )
            : base(info, context) 
        {}
    }
}
