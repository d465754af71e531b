/*
 * Exception that can carry a Status_t value alongside the usual message and inner exception.
 */
namespace ActionService
{
    using System;
    using BraviNor;

    [Serializable]
    public class UlcException : Exception
    {
        /// <summary>
        /// Left at its default value by every constructor except the one taking a status.
        /// </summary>
        public Status_t Status { get; set; }
        public UlcException()
        {
        }
        /// <summary>
        /// The message is the status's text form, so the status shows in both Message and Status.
        /// </summary>
        public UlcException(Status_t status)
            : base(status.ToString())
        {
            this.Status = status;
        }
        public UlcException(string message)
            : base(message)
        {
        }
        public UlcException(string message, Exception inner)
            : base(message, inner)
        {
        }
        protected UlcException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
