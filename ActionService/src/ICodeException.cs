/*
 * An exception that can carry a Status_t value, offering the standard exception constructors plus
 * one that builds the exception from a status.
 */
using System;
using BraviNor;

namespace ActionService
{
    [Serializable]
    public class ICodeException : Exception
    {
        public Status_t Status { get; set; }

        public ICodeException() { }

        /// <summary>
        /// The status's ToString text becomes the message; the other constructors leave Status at
        /// its default value.
        /// </summary>
        public ICodeException(Status_t status) : base(status.ToString())
        {
            Status = status;
        }

        public ICodeException(string message) : base(message) { }

        public ICodeException(string message, Exception inner) : base(message, inner) { }
        protected ICodeException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    }
}
