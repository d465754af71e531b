/*
 * Serializable exception that can carry a Status_t value alongside the usual message and inner
 * exception.
 */
using System;
using BraviNor;

namespace ActionService
{
    [Serializable]
    public class MfpException : Exception
    {
        public Status_t Status { get; set; }

        public MfpException()
        {

        }

        /// <summary>
        /// Only this constructor assigns Status, and it uses the status's ToString text as the
        /// message; the other constructors leave Status at its type's default.
        /// </summary>
        public MfpException(Status_t status)
            : base (status.ToString())
        {
            Status = status;
        }

        public MfpException(string message)
            : base(message)
        {
        }

        public MfpException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected MfpException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
